using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The play scene as a returning player finds it: tutorial and first guide done, the map unlocked, signed
/// in to the stand-in server; saves given as key, value pairs go in first.
/// </summary>
public abstract class PlayTest : GameTest
{
	protected static void Play(params string[] saves)
	{
		string[] start = { "TutorialState", "Y", "FirstGuideState", "Y", "FirstMapEventState", "Y", "DailyDungeonType", "ALL" };
		for (int i = 0; i < start.Length; i += 2) PlayerPrefs.SetString(start[i], start[i + 1]);
		for (int i = 0; i < saves.Length; i += 2) PlayerPrefs.SetString(saves[i], saves[i + 1]);
		// The sign-in the intro scene makes (csLoginController.LoginDoneListener keeps the token).
		csSolrofenHttpManager.GetInstance().CheckPlayerLogin((result, status) =>
			csSolrofenHttpManager.GetInstance().SetPlayerAccessToken(result.GetField("result").GetField("ACCESSTOKEN").str));
		// The map's animation events end the map change that opens the scene.
		Run("wait 0.1", "scene ScenePlay", "wait 1", "press csMapObjController.MainUiOn", "press csMapObjController.TimeScale");
	}

	protected static T Find<T>() where T : MonoBehaviour
	{
		return (T)Start.Find(typeof(T).Name);
	}

	/// <summary>What a scene button sends with its tag.</summary>
	protected static Dictionary<string, string> Info(string info)
	{
		return new Dictionary<string, string>() { { "INFO", info } };
	}

	protected static string SystemText()
	{
		csPopupController popups = Find<csPopupController>();
		return popups.mSystemObj.activeSelf ? popups.mSystemText.text : null;
	}

	protected static string Save(string key)
	{
		return csPlayerSecure.GetInstance().GetString(key);
	}

	protected static int Cash(csCashItemInfoManager.CashStateType type)
	{
		return csCashItemInfoManager.GetInstance().GetItemCountCash(type);
	}

	protected const csCashItemInfoManager.CashStateType GOLD = csCashItemInfoManager.CashStateType.CashStateType_GOLD;
	protected const csCashItemInfoManager.CashStateType GEM = csCashItemInfoManager.CashStateType.CashStateType_GEM;
}

/// <summary>Map, mining, dungeon, area info, story chooser, menu, mail, attendance, achievements and reset (P-32..P-42).</summary>
public class MapMailTests : PlayTest
{
	[Fact]
	public void P32_MapMovesToAnOpenedMap()
	{
		Play("MapOpenState_02", "Y");
		Run("press csPlayGameController.ButtonActionMap");
		csMapPopup map = Find<csMapPopup>();
		Assert.Equal(0, Time.timeScale);

		Run("press csMapPopup.Listener AnimEnd");
		map.Listener("ButtonAction", Info("1"));
		Run("wait 0.1");

		Assert.Equal("Map02", csGameInfoController.GetGameInfoController().GetCurrentMapKey());
		Assert.False(map.gameObject.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void MapMoveIsRefusedForALockedMapAndTheCurrentOne()
	{
		Play();
		Run("press csPlayGameController.ButtonActionMap", "press csMapPopup.Listener AnimEnd");
		csMapPopup map = Find<csMapPopup>();

		map.Listener("ButtonAction", Info("2"));
		Assert.Equal("Reach 30 ounces in Old Factory to open.", SystemText());

		map.Listener("ButtonAction", Info("0"));
		Assert.Equal("You are already on this map.", SystemText());
		Assert.Equal("Map01", csGameInfoController.GetGameInfoController().GetCurrentMapKey());
		Assert.True(map.gameObject.activeSelf);
	}

	[Fact]
	public void P33_MiningRobotBringsChipsAndStartsAgain()
	{
		Play();
		Run("press csPlayGameController.ButtonActionMap", "press csMapPopup.Listener AnimEnd",
			"press csMapPopup.ButtonActionShowInfo 01", "press csMapRobotList.ButtonActionSelect");
		Assert.Equal("Ing", Save("MapMiningState_01"));
		Assert.Equal("Robo_01", Save("MapSettingRobot_01"));
		Assert.Equal("Time_1800", Save("MapMiningMaxTime_01"));

		csMapTime countdown = Find<csMapPopup>().mTimeController[0];
		Run("wait 2");
		Assert.Equal("00 : 29 : 58", countdown.mTimeText.text);

		// Back half an hour later (the countdown takes up the stored start when the map reopens).
		PlayerPrefs.SetString("MapMiningStartTime_01", "Time_" + (csTimerCheckedUtill.GetTimerUtill().GetTime() - 1800));
		Run("press csMapPopup.ButtonActionClose", "press csMapPopup.ButtonActionClose", "press csPlayGameController.ButtonActionMap");
		Assert.Equal("End", Save("MapMiningState_01"));
		int chips = int.Parse(Save("MapReward_Count_01"));
		Run("press csMapPopup.ButtonActionGetReward 01");

		Assert.Equal(chips, csGameInfoController.GetGameInfoController().GetEtcMaterialCount("Mat_C_100"));
		Assert.Equal("Ing", Save("MapMiningState_01"));
		Run("press csMapPopup.ButtonActionShowInfo 01", "press csMapInfoPopup.ButtonActionUnRobot");
		Assert.Equal("N", Save("MapSettingRobot_01"));
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
