using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The play scene: start of play, the HUD and its buttons (P-1..P-9), and the field's timed and
/// scene-wide jobs (G-20..G-34).
/// </summary>
public class PlayTests : GameTest
{
	static csPlayerSecure Save { get { return csPlayerSecure.GetInstance(); } }
	static csPlayGameController Play { get { return (csPlayGameController)Start.Find("csPlayGameController"); } }
	static csPopupController Popups { get { return Play.mPopupController; } }
	static int Gold { get { return csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD); } }

	/// <summary>A player past the first-play tutorial opens the play scene.</summary>
	static void OpenPlay(bool _tutorialDone = true)
	{
		if (_tutorialDone)
		{
			Save.SetString("TutorialState", "Y");
		}
		Run("scene ScenePlay", "wait 0.2");
	}

	/// <summary>The map background's intro animation: its events, as the clip sends them.</summary>
	static void MapIntro()
	{
		Run("press csMapObjController.MapNameObjOn", "press csMapObjController.TimeScale", "press csMapObjController.MainUiOn");
	}

	// ------------------------------------------------------------------ P-1 start of play

	[Fact]
	public void FirstStartSeedsThePlayerOnce()
	{
		OpenPlay(false);

		Assert.Equal(3000, Gold);
		Assert.Equal("Energy_200", Save.GetString("CurrentEnergy"));
		Assert.Equal("Y", Save.GetString("MapOpenState_01"));
		Assert.Equal(5, csGameInfoController.GetGameInfoController().GetGearCount());
		Assert.Equal(40, csGameInfoController.GetGameInfoController().GetMaterialCount("Mat_C_01"));
		Assert.Equal("3000", Play.mGoldText.text);
		// The seeded robot stands in the bottom list.
		Assert.Equal("Robo_01", Play.mBottomRobotListController.GetItemList().Single().GetComponent<csBottomRobotList>().mRobotKey);

		// A later start seeds nothing again.
		Run("scene ScenePlay", "wait 0.2");
		Assert.Equal(3000, Gold);
		Assert.Equal(1, csGameInfoController.GetGameInfoController().GetRobotCount());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ P-2 map entry

	[Fact]
	public void MapIntroNamesTheMapThenShowsTheGuideOnce()
	{
		OpenPlay();
		Assert.Equal(0f, Time.timeScale);

		Run("press csMapObjController.MapNameObjOn");
		Assert.True(Play.mMapNameObj.activeSelf);
		Assert.Equal("Junkyard", Play.mMapNameText.text);

		Run("press csMapObjController.TimeScale", "press csMapObjController.MainUiOn", "press csMapObjController.Listener AnimEnd");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Play.mMapNameObj.activeSelf);
		Assert.True(Popups.mMainUiCanvas.activeSelf);
		Assert.True(Popups.mGuideObj.activeSelf);
		Assert.Equal("Y", Save.GetString("FirstGuideState"));

		// The next entry goes on to the next popup in line.
		Popups.ButtonActionGuideClose();
		Save.SetString("MapOpenMsgState", "Y");
		Save.SetString("MapOpenNameKey", "Text517");
		Run("press csMapObjController.MainUiOn");
		Assert.False(Popups.mGuideObj.activeSelf);
		Assert.Equal(LO.UILabelString("Text1076").Replace("[VALUE]", "Old Factory"), Popups.mSystemText.text);
		Assert.Equal("N", Save.GetString("MapOpenMsgState"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	/// <summary>After the guide, one popup at most, the first whose save flag is up.</summary>
	[Theory]
	[InlineData("LoginRewardState", "Y", "csAttendPopup")]
	[InlineData("AreaRewardState", "Y", "csShopAreaReward")]
	[InlineData("MapOpenMsgState", "W", "Text1289")]
	public void MapEntryShowsTheFirstPendingNotice(string _key, string _value, string _shown)
	{
		Save.SetString("FirstGuideState", "Y");
		Save.SetString("MapOpenMsgState", "Y");
		Save.SetString(_key, _value);
		OpenPlay();
		MapIntro();

		if (_shown.StartsWith("Text"))
		{
			Assert.Equal(LO.UILabelString(_shown).Replace("[VALUE]", ""), Popups.mSystemText.text);
		}
		else
		{
			Assert.NotNull(Start.Find(_shown));
			Assert.False(Popups.mSystemObj.activeSelf);
		}
		Assert.False(Popups.mGuideObj.activeSelf);
	}

	// ------------------------------------------------------------------ P-3 quit

	[Fact]
	public void BackKeyAsksBeforeQuitting()
	{
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();

		Run("key Escape");
		Assert.True(Popups.mNoticeObj.activeSelf);
		Assert.Equal(LO.UILabelString("Text1452"), Popups.mNoticeDec.text);

		// Cancel closes the notice and arms the back key again.
		Run("press csPopupController.ButtonActionNoticeCancel", "key Escape");
		Assert.True(Popups.mNoticeObj.activeSelf);
		Assert.False(PlayerLoop.QuitRequested);

		Run("press csPopupController.ButtonActionNoticeOk");
		Assert.True(PlayerLoop.QuitRequested);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ P-4 footer

	[Fact]
	public void FooterCyclesRobotsMenuSkills()
	{
		OpenPlay();

		Run("press csPlayGameController.ButtonActionFooterButtonChange");
		Assert.True(Play.mMenuButtonListObj.activeSelf);
		Assert.False(Play.mRobotListObj.activeSelf);
		Run("press csPlayGameController.ButtonActionFooterButtonChange");
		Assert.True(Play.mSkillButtonListObj.activeSelf);
		Assert.False(Play.mMenuButtonListObj.activeSelf);
		Run("press csPlayGameController.ButtonActionFooterButtonChange");
		Assert.True(Play.mRobotListObj.activeSelf);
		Assert.False(Play.mSkillButtonListObj.activeSelf);
		Assert.Equal("Robot", Play.mBottomListState);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ P-5 camera views

	[Fact]
	public void CameraMovesToRailHouseAndBack()
	{
		OpenPlay();
		MapIntro();
		csCameraController camera = Play.mCameraController;

		Run("press csPlayGameController.ButotnActionCameraViewRight", "press csPlayGameController.Listener RailMove");
		Assert.True(Play.mRightUiObj.activeSelf);
		Assert.Equal(csCameraController.CameraViewStatus.CameraViewStatus_Right, camera.GetCameraViewStatus());
		Assert.Equal("Y", Save.GetString("RailTutoTip"));

		Run("wait 2", "press csPlayGameController.ButtonActionCameraViewCenter", "press csPlayGameController.Listener RailMove",
			"wait 2", "press csPlayGameController.ButtonActionCameraViewLeft", "press csPlayGameController.Listener HouseMove");
		// The house pauses the field.
		Assert.True(Play.mLeftUiObj.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Y", Save.GetString("HouseTutoTip"));

		Run("press csPlayGameController.ButtonActionCameraViewCenter", "press csPlayGameController.Listener HouseMove");
		Assert.True(Play.mCenterUiObj.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(csCameraController.CameraViewStatus.CameraViewStatus_Center, camera.GetCameraViewStatus());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ P-6 house scroll

	[Fact]
	public void HouseShortcutsScrollAndOpen()
	{
		OpenPlay();

		Run("press csPlayGameController.ButtonActionDictionary");
		Assert.Equal(new Vector2(-195, 0), Play.mLeftScrollObj.anchoredPosition);
		Assert.NotNull(Popups.mCurrentPopup.GetComponent<csDictionaryRobot>());

		Run("press csPlayGameController.ButtonActionStoryPopup");
		Assert.Equal(new Vector2(-483, 0), Play.mLeftScrollObj.anchoredPosition);
		Assert.NotNull(Popups.mCurrentPopup.GetComponent<csStoryPopup>());

		Run("press csPlayGameController.ButtonActionMachine");
		Assert.Equal(new Vector2(480, 0), Play.mLeftScrollObj.anchoredPosition);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ P-7 cash and energy display

	[Fact]
	public void EnergyShownAgainstItsCap()
	{
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();

		Run("press csPlayGameController.ButtonActionEnergyPower");
		Assert.Equal(LO.UILabelString("Text1078"), Popups.mSystemText.text);
		Assert.True(Play.mFullEnergyEffect.activeSelf);

		Play.SubEnergy(50);
		Assert.Equal("<color=#47E992FF>150</color><color=#BAD0C3FF>/200</color>", Play.mEnergyText.text);
		Assert.False(Play.mFullEnergyEffect.activeSelf);
		Run("wait 4", "press csPlayGameController.ButtonActionEnergyPower");
		Assert.False(Popups.mSystemObj.activeSelf);

		// Above the cap the count turns red.
		Play.AddEnergy(100, true);
		Play.AddEnergy(10);
		Assert.Equal("<color=#FF4B21FF>250</color><color=#BAD0C3FF>/200</color>", Play.mRightEnergyText.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void EnergyBelowTheCapMayOvershootAndAShortfallSpendsNothing()
	{
		OpenPlay();
		Play.SubEnergy(5);

		Play.AddEnergy(10);
		Assert.Equal("205", Play.GetCurrentEnergy());

		Assert.Equal(95, Play.SubEnergy(300));
		Assert.Equal("205", Play.GetCurrentEnergy());
	}

	// ------------------------------------------------------------------ P-8 info buttons

	[Fact]
	public void InfoButtonsShowRaDayAndNextStory()
	{
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();

		Run("press csPlayGameController.ButtonActionRA");
		Assert.Equal(LO.UILabelString("Text1492"), Popups.mSystemText.text);

		Run("press csPlayGameController.ButtonActionDayPopup");
		Assert.True(Play.mDayPopupObj.activeSelf);

		// Story 1-1 is seen on the first start, so the next one is at ounce 2 of map 1.
		Run("press csPlayGameController.ButtonActionNextStoryIndex");
		Assert.Equal("NEXTSTORY\n1 - 2 <color=#0CC4E1FF>Ounce</color>", Play.mNextStoryText.text);
		Assert.True(Play.mNextStoryPopup.activeSelf);
		Run("wait 3.1");
		Assert.False(Play.mNextStoryPopup.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ G-20 map change

	static Dictionary<string, string> Info(string _value)
	{
		return new Dictionary<string, string>() { { "INFO", _value } };
	}

	static csJunkController Junk { get { return csJunkController.GetJunkController(); } }

	[Fact]
	public void MovingMapSwapsTheFieldAndReplaysTheIntro()
	{
		Save.SetString("FirstMapEventState", "Y");
		Save.SetString("MapOpenState_02", "Y");
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();

		Run("press csPlayGameController.ButtonActionMap");
		((csMapPopup)Start.Find("csMapPopup")).Listener("ButtonAction", Info("1"));
		Run("wait 0.1");

		Assert.Equal("Map02", csGameInfoController.GetGameInfoController().GetCurrentMapKey());
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Old Factory", Junk.mMapName.text);
		Assert.Equal("Map02", csSoundDelegater.mCurrentBGM);
		csMapObjController background = (csMapObjController)Start.Find("csMapObjController");
		Assert.Equal("Text517", background.mMapName);
		Assert.Same(background.mTurretTransform, csTurretController.GetTurretController().mCreateTransform);
		Assert.False(Play.mCenterUiObj.activeSelf);

		MapIntro();
		Assert.Equal("Old Factory", Play.mMapNameText.text);
		Assert.True(Play.mCenterUiObj.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ G-21 dungeon run

	/// <summary>Enters stage 1 of dungeon 1 from the map popup, on a day all dungeons are open.</summary>
	static void EnterDungeon()
	{
		Save.SetString("FirstMapEventState", "Y");
		Save.SetString("DailyDungeonType", "ALL");
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();
		Run("press csPlayGameController.ButtonActionMap", "press csMapPopup.Listener AnimEnd", "press csMapPopup.ButtonActionTap Dun",
			"press csMapDungeon.ShowPoup 1", "press csMapDungeon.ButtonActionMoveMap 1");
		MapIntro();
	}

	[Fact]
	public void DungeonBossBreaksIntoEightAndTheirEndClearsTheStage()
	{
		EnterDungeon();
		Assert.Equal("Y", Save.GetString("DungeonState"));
		Assert.Equal("Dun_1_1", Save.GetString("DungeonKey"));
		Assert.Equal("190", Play.GetCurrentEnergy());
		GameObject boss = Junk.GetJunkList().Single();
		Assert.Equal("Jun31", boss.name);
		Run("wait 1.1");
		Assert.Equal("00:59", Junk.mDungeonTime.text);

		boss.GetComponent<csJunkBase>().HitDamage(null, 1000000);
		Assert.Equal(8, Junk.GetJunkList().Count);
		foreach (GameObject little in Junk.GetJunkList())
		{
			little.GetComponent<csJunkBase>().HitDamage(null, 1000000);
		}
		Assert.True(Popups.mDungeonClearObj.activeSelf);

		Run("press csPopupController.ButtonActionDungeonClearOk");
		Assert.Equal("N", Save.GetString("DungeonState"));
		Assert.Equal("2", Save.GetString("Dun_1_OpenLevel"));
		Assert.Equal(1, csGameInfoController.GetGameInfoController().GetEtcMaterialCount("Mat_R_1"));
		Assert.Equal("Map01", csGameInfoController.GetGameInfoController().GetCurrentMapKey());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void DungeonTimeOutFailsTheRun()
	{
		EnterDungeon();

		Run("wait 62");
		Assert.True(Popups.mDungeonFailObj.activeSelf);
		Assert.Empty(Junk.GetJunkList());

		Run("press csPopupController.ButtonActionDungeonFailOk");
		Assert.Equal("N", Save.GetString("DungeonState"));
		Assert.Equal("1", Save.GetString("Dun_1_OpenLevel"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void MenuInADungeonLeavesIt()
	{
		EnterDungeon();

		Run("press csPlayGameController.ButtonActionMenu");
		Assert.Equal(LO.UILabelString("Text1223"), Popups.mNoticeDec.text);
		Run("press csPopupController.ButtonActionNoticeOk");

		Assert.Equal("N", Save.GetString("DungeonState"));
		Assert.Empty(Junk.GetJunkList());
		Assert.Equal(0f, Time.timeScale);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void StartAfterAnUnfinishedDungeonReturnsToTheMapBefore()
	{
		Save.SetString("DungeonState", "Y");
		Save.SetString("DungeonAgoMapKey", "2");
		csGameInfoController.GetGameInfoController().SetCurrentMapKey(4, "1");

		OpenPlay();

		Assert.Equal("Map02", csGameInfoController.GetGameInfoController().GetCurrentMapKey());
		Assert.Equal("N", Save.GetString("DungeonState"));
	}

	// ------------------------------------------------------------------ G-22 radioactivity

	[Fact]
	public void RadioactivityFollowsTheOunceOfTheMap()
	{
		csGameInfoController.GetGameInfoController().SetCurrentMapKey(2, "30");
		OpenPlay();

		// 30^0.9 = 21.4, cut to 21, plus 5 on map 2.
		Assert.Equal(26, Junk.mRAvalue);
		Assert.Equal("26", Junk.mRAText.text);
		Assert.Equal("26", Junk.mRARightText.text);
	}

	// ------------------------------------------------------------------ G-33 tongs and wait basket

	[Fact]
	public void TongsFillTheFieldAndAFullBasketStopsTheRail()
	{
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();
		csTongsController tongs = Play.mTongsController;
		csRailController rail = Play.mRailController;

		// Junk rides in every 2 s; the tongs lift one a second while fewer than five are in play.
		Run("wait 9");
		Assert.NotEmpty(Junk.GetJunkList());
		Run("wait 40");
		Assert.Equal(5, Junk.GetJunkList().Count);
		Assert.Equal(5, tongs.mWaitJunk.Count);
		Assert.Equal(0f, rail.mSpeed);
		Assert.Equal(LO.UILabelString("Text1088"), rail.mWarningText.text);

		// Breaking one makes room: the tongs lift the next and the rail runs again.
		Junk.GetJunkList()[0].GetComponent<csJunkBase>().HitDamage(null, 1000000);
		Assert.Equal(2f, rail.mSpeed);
		Assert.Equal(4, tongs.mWaitJunk.Count);
		Run("wait 1.1");
		Assert.Equal(5, Junk.GetJunkList().Count);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ G-34 effects

	[Fact]
	public void DeployedRobotArrivesInAnEffect()
	{
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();

		// The end of a drag from the robot's slot onto the field.
		csBottomRobotList slot = Play.mBottomRobotListController.GetItemList()[0].GetComponent<csBottomRobotList>();
		slot.RobotBattle(new Vector3(-2, -1, -1));

		Transform effect = csEffectCreateController.GetEffectController().mFieldTransform.Cast<Transform>().Single(t => t.name == "FX_idle_Regen");
		Assert.Equal(Vector3.one, effect.localScale);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ P-9 debug buttons

	[Fact]
	public void DebugButtonsAddCashAndShowTheTestPopup()
	{
		OpenPlay();

		Run("press csPlayGameController.ButtonActionTestGold", "press csPlayGameController.ButtonActionTestSoline");
		Assert.Equal(103000, Gold);
		Assert.Equal("103000", Play.mGoldText.text);
		Assert.Equal("1020", Play.mLeftSolineText.text);

		Run("press csPlayGameController.ButtonActionShowPopup", "press csPlayGameController.ButtonActionTest1");
		Assert.Equal("TEST", Popups.mTestText.text);
		Assert.True(Popups.mTestObj.activeSelf);
		Assert.Contains("ButtonActionTest1", PlayerLoop.Log);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
