/*
 * Drives the play scene's popups as a returning player would. PopupSceneTest.Play writes the
 * default and given saves, signs in to the game server, loads the play scene and fires the map
 * intro's events. Each test then presses named buttons and animation events and reads saves,
 * currencies, energy, server mails and the system message. State lives in PlayerPrefs, the secure
 * save and the server, so ServerMails fetches before it reads. The asserted sums start from 3000
 * gold, 20 gems and 200 energy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The play scene as a returning player finds it: tutorial and first guide done, the map unlocked, already
/// here today, signed in to the stand-in server; saves given as key, value pairs go in first.
/// </summary>
public abstract class PopupSceneTest : GameTest
{
	/// <summary>
	/// Saves must come in key, value pairs and are written after the defaults, so a test can
	/// override one, as DailyDungeonType 2 overrides ALL.
	/// </summary>
	protected static void Play(params string[] saves)
	{
		// ServerDate: already here today, so no attendance board on the way in.
		string[] start = { "TutorialState", "Y", "FirstGuideState", "Y", "FirstMapEventState", "Y", "DailyDungeonType", "ALL",
			"ServerDate", DateTime.Now.ToString("yyyy-MM-dd") };
		for (int i = 0; i < start.Length; i += 2) PlayerPrefs.SetString(start[i], start[i + 1]);
		for (int i = 0; i < saves.Length; i += 2) PlayerPrefs.SetString(saves[i], saves[i + 1]);
		// The sign-in the intro scene makes (csLoginController.LoginDoneListener keeps the token).
		csSolrofenHttpManager.GetInstance().CheckPlayerLogin((result, status) =>
			csSolrofenHttpManager.GetInstance().SetPlayerAccessToken(result.GetField("result").GetField("ACCESSTOKEN").str));
		// The map intro's animation events end the map change that opens the scene.
		Run("wait 0.1", "scene ScenePlay", "wait 0.5", "press csMapObjController.MapNameObjOn", "press csMapObjController.TimeScale",
			"press csMapObjController.MainUiOn");
	}

	protected static T Find<T>() where T : MonoBehaviour
	{
		// Looks the component up by its type's name; tests treat a null result as the popup being
		// closed.
		return (T)Start.Find(typeof(T).Name);
	}

	protected static string SystemText()
	{
		csPopupController popups = Find<csPopupController>();
		// Returns null when the system message box is hidden, so asserting a message also asserts
		// that it is showing.
		return popups.mSystemObj.activeSelf ? popups.mSystemText.text : null;
	}

	/// <summary>The mails on the server, as the client fetches them.</summary>
	protected static List<Dictionary<string, string>> ServerMails()
	{
		// Asks the server for the list and waits a tenth of a second for the answer before reading
		// what the client stored.
		csMailController.GetMailController().GetFromServerMail();
		Run("wait 0.1");
		return csMailController.GetMailController().GetServerMailInfo();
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

/// <summary>Map, mining, dungeon, area info, story chooser, menu, mail, attendance, achievements and reset.</summary>
public class MapMailTests : PopupSceneTest
{
	[Fact]
	public void MapMovesToAnOpenedMap()
	{
		// Map02 is opened by save and INFO=1 picks it. The map popup stops time while it is open
		// and closes after the move.
		Play("MapOpenState_02", "Y");
		Run("press csPlayGameController.ButtonActionMap");
		csMapPopup map = Find<csMapPopup>();
		Assert.Equal(0, Time.timeScale);

		Run("press csMapPopup.Listener AnimEnd");
		Run("press csMapPopup.Listener ButtonAction INFO=1");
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

		// INFO=2 is still locked and INFO=0 is the current map; each shows a message and leaves
		// the map and the popup as they were.
		Run("press csMapPopup.Listener ButtonAction INFO=2");
		Assert.Equal("Reach 30 ounces in Old Factory to open.", SystemText());

		Run("press csMapPopup.Listener ButtonAction INFO=0");
		Assert.Equal("You are already on this map.", SystemText());
		Assert.Equal("Map01", csGameInfoController.GetGameInfoController().GetCurrentMapKey());
		Assert.True(map.gameObject.activeSelf);
	}

	[Fact]
	public void MiningRobotBringsChipsAndStartsAgain()
	{
		Play();
		Run("press csPlayGameController.ButtonActionMap", "press csMapPopup.Listener AnimEnd",
			"press csMapPopup.ButtonActionShowInfo 01", "press csMapRobotList.ButtonActionSelect");
		// Selecting the first robot for Map01 starts mining with an 1800 s run, stored with a
		// Time_ prefix.
		Assert.Equal("Ing", Save("MapMiningState_01"));
		Assert.Equal("Robo_01", Save("MapSettingRobot_01"));
		Assert.Equal("Time_1800", Save("MapMiningMaxTime_01"));

		csMapTime countdown = Find<csMapPopup>().mTimeController[0];
		Run("wait 2");
		// 1800 − 2 = 1798 s, shown as 29 min 58 s.
		Assert.Equal("00 : 29 : 58", countdown.mTimeText.text);

		// Back half an hour later (the countdown takes up the stored start when the map reopens).
		PlayerPrefs.SetString("MapMiningStartTime_01", "Time_" + (csTimerCheckedUtill.GetTimerUtill().GetTime() - 1800));
		Run("press csMapPopup.ButtonActionClose", "press csMapPopup.ButtonActionClose", "press csPlayGameController.ButtonActionMap");
		Assert.Equal("End", Save("MapMiningState_01"));
		int chips = int.Parse(Save("MapReward_Count_01"));
		// Claiming adds the MapReward_Count_01 chips to Mat_C_100 and starts the next run at once;
		// taking the robot off then writes N.
		Run("press csMapPopup.ButtonActionGetReward 01");

		Assert.Equal(chips, csGameInfoController.GetGameInfoController().GetEtcMaterialCount("Mat_C_100"));
		Assert.Equal("Ing", Save("MapMiningState_01"));
		Run("press csMapPopup.ButtonActionShowInfo 01", "press csMapInfoPopup.ButtonActionUnRobot");
		Assert.Equal("N", Save("MapSettingRobot_01"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void MiningTakesOneRobotAMapAllows()
	{
		Play("MapOpenState_06", "Y");
		Run("press csPlayGameController.ButtonActionMap", "press csMapPopup.Listener AnimEnd",
			"press csMapPopup.ButtonActionShowInfo 06", "press csMapRobotList.ButtonActionSelect");
		// Map06 refuses the default robot and stores nothing; on Map01 a second select on the same
		// map hits the one-robot limit.
		Assert.Equal("This robot cannot mine here.", SystemText());
		Assert.Equal("", Save("MapSettingRobot_06"));

		Run("press csMapPopup.ButtonActionShowInfo 01", "press csMapRobotList.ButtonActionSelect", "press csMapRobotList.ButtonActionSelect");
		Assert.Equal("A robot is already mining here.", SystemText());
	}

	[Fact]
	public void PickerEndsARechargeForEnergy()
	{
		Play();
		// R marks the robot as recharging; ending it from the picker costs 10 energy, so 200
		// becomes 190.
		csGameInfoController.GetGameInfoController().SetRobotInfo("Robo_01", "BattleState", "R", true, true);
		Run("press csPlayGameController.ButtonActionMap", "press csMapPopup.Listener AnimEnd",
			"press csMapPopup.ButtonActionShowInfo 01", "press csMapRobotList.ButtonActionRefreshTouch");

		Assert.Equal("N", csGameInfoController.GetGameInfoController().GetRobotInfo("Robo_01", "BattleState"));
		Assert.Equal("190", csPlayGameController.GetPlayGameController().GetCurrentEnergy());

		// Short of energy: the offer of the missing energy, rounded up to tens.
		csGameInfoController.GetGameInfoController().SetRobotInfo("Robo_01", "BattleState", "R", true, true);
		PlayerPrefs.SetString("CurrentEnergy", "Energy_3");
		Run("press csMapPopup.ButtonActionShowInfo 01", "press csMapRobotList.ButtonActionRefreshTouch");
		csPopupController popups = Find<csPopupController>();
		Assert.True(popups.mEnergyObj.activeSelf);
		// With 3 energy against the 10 needed, 7 are missing and round up to an offer of 10, and
		// the robot stays at R.
		Assert.Equal("10", popups.mEnergyText.text);
		Assert.Equal("R", csGameInfoController.GetGameInfoController().GetRobotInfo("Robo_01", "BattleState"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void DailyDungeonCostsEnergyAndMovesIn()
	{
		Play("DailyDungeonType", "2");
		Run("press csPlayGameController.ButtonActionMap", "press csMapPopup.Listener AnimEnd",
			"press csMapPopup.ButtonActionTap Dun", "press csMapPopup.Listener AnimEnd",
			"press csMapDungeon.ShowPoup 2", "press csMapDungeon.ButtonActionMoveMap 1");

		// Dungeon 2, stage 1 takes 10 energy (200 to 190), records the dungeon and the map left
		// (1), moves to Map03 and destroys the map popup.
		Assert.Equal("190", csPlayGameController.GetPlayGameController().GetCurrentEnergy());
		Assert.Equal("Y", Save("DungeonState"));
		Assert.Equal("Dun_2_1", Save("DungeonKey"));
		Assert.Equal("1", Save("DungeonAgoMapKey"));
		Assert.Equal("Map03", csGameInfoController.GetGameInfoController().GetCurrentMapKey());
		Assert.False(Find<csMapPopup>() != null);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void DungeonOpensOnItsDayAndNeedsTheStageEnergy()
	{
		Play("DailyDungeonType", "2");
		PlayerPrefs.SetString("CurrentEnergy", "Energy_12");
		Run("press csPlayGameController.ButtonActionMap", "press csMapPopup.Listener AnimEnd",
			"press csMapPopup.ButtonActionTap Dun", "press csMapPopup.Listener AnimEnd");
		csMapDungeon dungeon = Find<csMapDungeon>();

		Run("press csMapDungeon.ShowPoup 1");
		// With DailyDungeonType 2, dungeon 1 is closed and its popup stays shut.
		Assert.Equal("This dungeon is closed today.", SystemText());
		Assert.False(dungeon.mPopup.activeSelf);

		// Stage 2 (15 energy) is still covered; stage 1 costs 10, more than is left after it.
		Run("press csMapDungeon.ShowPoup 2");
		Assert.False(dungeon.mPopupCover[0].activeSelf);
		Assert.True(dungeon.mPopupCover[1].activeSelf);
		Run("press csMapDungeon.ButtonActionMoveMap 2");
		// Stage 2 asks more than the 12 energy held, so nothing is spent and no dungeon starts.
		Assert.Equal("Not enough energy.", SystemText());
		Assert.Equal("N", Save("DungeonState"));
		Assert.Equal("12", csPlayGameController.GetPlayGameController().GetCurrentEnergy());
	}

	[Fact]
	public void AreaInfoShowsTheMapsJunkAndMaterials()
	{
		Play();
		Run("press csPlayGameController.ButtonActionAreaData");
		csPopupAreaInfo area = Find<csPopupAreaInfo>();

		Assert.Equal("Junkyard", area.mMapName.text);
		Assert.Equal("Oper_material_01", area.mGetMatImage[0].sprite.name);
		// Material slot 0 shows a fixed image, and slot 3 shows the Oper_ image named by the
		// material table for Mat_S_01.
		Assert.Equal("Oper_" + csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, "Mat_S_01", "ImageName"), area.mGetMatImage[3].sprite.name);
		// The first close shuts only the inner popup; a second close shuts the area info.
		Run("press csPopupAreaInfo.ButtonActionPopup", "press csPopupAreaInfo.ButtonActionClose");
		Assert.False(area.mPopup.activeSelf);
		Assert.True(area.gameObject.activeSelf);
		Run("press csPopupAreaInfo.ButtonActionClose");
		Assert.False(area.gameObject.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void StoryChooserEntersAnEpisode()
	{
		Play("StoryScene_01_3", "Y");
		Run("press csPlayGameController.ButtonActionStoryPopup");
		csStoryPopup story = Find<csStoryPopup>();
		// With StoryScene_01_3 saved, map 1's entry popup opens with row 1 unlocked and row 2
		// locked.
		Run("press csStoryPopup.Listener ButtonAction INFO=1");
		Assert.True(story.mStoryEnterPopup.activeSelf);
		Assert.False(story.mEnterLockObj[1].activeSelf);
		Assert.True(story.mEnterLockObj[2].activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);

		// Closing the list relocks its rows, so another map shows only its own open episodes.
		Run("press csStoryPopup.ButtonActionClose", "press csStoryPopup.Listener ButtonAction INFO=2");
		Assert.True(story.mEnterLockObj[1].activeSelf);
		Run("press csStoryPopup.ButtonActionClose", "press csStoryPopup.Listener ButtonAction INFO=1");

		// Entering episode 2 loads the story scene in manual mode with Scene1 at index 2.
		Run("press csStoryPopup.Listener Enter INFO=2");
		Run("wait 0.1");

		Assert.Equal("SceneStorymode", PlayerLoop.SceneName);
		Assert.Equal("Manual", Save("StoryModeMoveState"));
		Assert.Equal("Scene1", Save("StoryType"));
		Assert.Equal("2", Save("StoryIndex"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void StoryChooserNamesWhereALockedMapOpens()
	{
		Play();
		Run("press csPlayGameController.ButtonActionStoryPopup");
		Run("press csStoryPopup.Listener Disable INFO=3");

		// INFO=3 is a locked map; the message names the map and the ounces that open it.
		Assert.Equal("Reach 1 ounces in Harbor to unlock.", SystemText());
	}

	[Fact]
	public void MenuSwitchesSoundAndOpensTheMail()
	{
		Play();
		Run("press csPlayGameController.ButtonActionMenu", "press csMenuPopup.ButtonActionBgm");
		// Turning BGM off writes N and hides the on marker; Mail then replaces the menu with the
		// mailbox.
		Assert.Equal("N", Save("BgmState"));
		Assert.False(Find<csMenuPopup>().mBgmOnObj.activeSelf);

		Run("press csMenuPopup.ButtonActionMail");
		Assert.Null(Find<csMenuPopup>());
		Assert.NotNull(Find<csMailPopupController>());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void MenuInADungeonLeavesIt()
	{
		Play();
		Run("press csPlayGameController.ButtonActionMap", "press csMapPopup.Listener AnimEnd",
			"press csMapPopup.ButtonActionTap Dun", "press csMapPopup.Listener AnimEnd",
			"press csMapDungeon.ShowPoup 1", "press csMapDungeon.ButtonActionMoveMap 1");
		Run("press csPlayGameController.ButtonActionMenu");
		// Inside a dungeon the menu asks to leave; OK clears the dungeon state and returns to
		// Map01, where the dungeon was entered.
		Assert.Equal("Leave the dungeon?", Find<csPopupController>().mNoticeDec.text);

		Run("press csPopupController.ButtonActionNoticeOk");

		Assert.Equal("N", Save("DungeonState"));
		Assert.Equal("Map01", csGameInfoController.GetGameInfoController().GetCurrentMapKey());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	/// <summary>Opens the mailbox from the menu and waits for the list the server sends.</summary>
	static List<csMailList> OpenMail()
	{
		Run("press csPlayGameController.ButtonActionMenu", "press csMenuPopup.ButtonActionMail", "wait 1");
		return MailRows();
	}

	static List<csMailList> MailRows()
	{
		// Rows are read from the scroll view's items, so they reflect what the mailbox last
		// listed.
		return Find<csMailPopupController>().mScroll.GetItemList().Select(row => row.GetComponent<csMailList>()).ToList();
	}

	static void SendMail(string type, string key, string count, string grade = "C", string type2 = "")
	{
		Dictionary<string, string> mail = new Dictionary<string, string>()
			{ { "Type", type }, { "Bonus", "N" }, { "Key", key }, { "Count", count }, { "Grade", grade }, { "Type2", type2 } };
		// Every local mail gets the same two text keys. Type chooses how it is granted, and Type2
		// carries the extra value some kinds need.
		csMailController.GetMailController().SendLocalMail(mail, "Text1124", "Text1274");
	}

	[Fact]
	public void MailIsReadClaimedAndDeleted()
	{
		Play();
		// The first run's mails: 100 Soline and a robot.
		List<csMailList> rows = OpenMail();
		Assert.Equal(2, rows.Count);
		csMailList soline = rows.Single(row => row.mMailInfo["Type"] == "Soline");
		Assert.Equal("x100", soline.mItemCount.text);
		soline.ButtonActionRead();
		Assert.True(Find<csMailPopupController>().mReadPopup.activeSelf);
		Run("press csMailPopupController.ButtonActionGetItem", "wait 2");

		// The Soline mail's 100 added to the 20 starting gems gives 120.
		Assert.Equal(120, Cash(GEM));
		rows = MailRows();
		Assert.Equal("Robot", rows.Single().mMailInfo["Type"]);

		// A mail opened and closed is read, on the server too, and can be thrown away from its row.
		rows[0].ButtonActionRead();
		Run("press csMailPopupController.ButtonActionClose");
		Assert.Equal("Y", ServerMails().Single()["Read"]);
		rows[0].ButtonActionDelete();
		Run("wait 2");
		Assert.Empty(MailRows());
		// Deleting the robot mail grants nothing, so Robo_101 never appears.
		Assert.Null(csGameInfoController.GetGameInfoController().GetRobotInfo("Robo_101"));

		// Claim all.
		SendMail("Gold", "Gold", "500");
		SendMail("Energy", "Energy", "50");
		PlayerPrefs.SetString("CurrentEnergy", "Energy_100");
		Run("press csMailPopupController.ButtonActionClose");
		Assert.Equal(2, OpenMail().Count);
		// With energy set to 100, claim all adds 500 gold (3000 to 3500) and 50 energy (to 150)
		// and empties the list.
		Run("press csMailPopupController.ButtonActionAllRead", "wait 2");

		Assert.Empty(MailRows());
		Assert.Equal(3500, Cash(GOLD));
		Assert.Equal("150", csPlayGameController.GetPlayGameController().GetCurrentEnergy());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void MailClaimGrantsEachKindItsWay()
	{
		Play();
		SendMail("Robot", "Robo_01", "2", "C", "C");
		SendMail("Gear", "Gear_C_2", "1");
		SendMail("Mat", "Mat_C_01", "5");
		SendMail("Box", "Box6", "2", "A", "6");
		OpenMail();
		Run("press csMailPopupController.ButtonActionAllRead", "wait 2");

		csGameInfoController info = csGameInfoController.GetGameInfoController();
		// Robot mail for Robo_01 raises its count to 2, the first-run robot mail adds Robo_101 at
		// grade A, 5 Mat_C_01 on top of 40 gives 45, and the Soline mail brings gems to 120.
		Assert.Equal("2", info.GetRobotInfo("Robo_01", "Count"));
		Assert.Equal("A", info.GetRobotInfo("Robo_101", "Grade"));
		Assert.Equal(6, info.GetGearCount());
		Assert.Equal(45, info.GetMaterialCount("Mat_C_01"));
		Assert.Equal(120, Cash(GEM));
		// Claim all leaves boxes: a box opens from its own mail, into one reward mail per box.
		csMailList box = MailRows().Single();
		Assert.Equal("Box", box.mMailInfo["Type"]);
		box.ButtonActionRead();
		Run("press csMailPopupController.ButtonActionGetItem", "wait 2");
		// The box mail of count 2 opens two boxes, and the server then holds one Mat mail per box.
		Assert.Equal(2, Find<csShopBoxOpen>().GetBoxInfo(false).Count);
		Assert.Equal(new[] { "Mat", "Mat" }, ServerMails().Select(mail => mail["Type"]));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void MaterialMailWaitsForStorageRoom()
	{
		Play();
		// 378 more materials leave too little room for 5 Mat_C_01. The count stays at 40, and the
		// mail stays beside the two first-run ones.
		csGameInfoController.GetGameInfoController().AddMaterialInfo("Mat_C_02", 378);
		SendMail("Mat", "Mat_C_01", "5");
		OpenMail().Single(row => row.mMailInfo["Type"] == "Mat").ButtonActionRead();
		Run("press csMailPopupController.ButtonActionGetItem", "wait 2");

		Assert.Equal("Storage is full.", SystemText());
		Assert.Equal(40, csGameInfoController.GetGameInfoController().GetMaterialCount("Mat_C_01"));
		Assert.Equal(3, MailRows().Count);
	}

	[Fact]
	public void AttendanceStampsTheDayTheServerCounts()
	{
		Play("LoginRewardState", "Y");
		csAttendPopup attend = Find<csAttendPopup>();
		// Opening the board sets the reward state to N and both counts to 1 at once, before the
		// stamp appears.
		Assert.Equal("N", Save("LoginRewardState"));
		Assert.Equal("Count_1", Save("LoginTotalCount"));
		Assert.Equal("Count_1", Save("LoginCntCount"));
		Assert.StartsWith("1 ", attend.mContinuityLoginText.text);

		// The stamp comes a moment later; closing waits for it.
		Assert.False(attend.mCheckObjList[0].activeSelf);
		// This close comes before the stamp and is ignored. After 1.5 s the day-1 stamp is on and
		// the next close works, while the streak board stays unstamped.
		Run("press csAttendPopup.ButtonActionClose");
		Assert.True(attend.gameObject.activeSelf);
		Run("wait 1.5", "press csAttendPopup.ButtonActionClose");
		Assert.True(attend.mCheckObjList[0].activeSelf);
		Assert.False(attend.mContinuityCheckList[0].activeSelf);
		Assert.False(attend.gameObject.activeSelf);

		// A monthly pack from the operator's Inapp mail shows its start and pays on each of the next
		// 15 days, when that day's attendance board closes.
		SendMail("Inapp", "quaretra_package_contract", "1");
		OpenMail().Single(row => row.mMailInfo["Type"] == "Inapp").ButtonActionRead();
		Run("press csMailPopupController.ButtonActionGetItem", "wait 2");
		csPopupPayment payment = Find<csPopupPayment>();
		Assert.True(payment.mStartObj.activeSelf);
		Assert.Equal("15", payment.mDayText.text);
		Run("press csPopupPayment.ButtonActionClose", "press csMailPopupController.ButtonActionClose", "wait 0.1");
		for (int day = 1; day <= 16; day++)
		{
			// The new day the intro's sign-in sees.
			PlayerPrefs.SetString("ServerDate", DateTime.Now.AddDays(day).ToString("yyyy-MM-dd"));
			PlayerPrefs.SetString("LoginRewardState", "Y");
			PlayerPrefs.SetString("Month_Pack_State_Get_Today", "Y");
			// MainUiOn reopens the board for the new date, 1.6 s lets the stamp and the pack
			// payment land, and closing ends that day.
			Run("press csMapObjController.MainUiOn", "wait 1.6", "press csAttendPopup.ButtonActionClose", "wait 0.1");
			// Days 1 to 15 each add 10 gems to the 20 start: day 3 gives 50, and days 15 and 16
			// both give 170.
			Assert.Equal(Math.Min(day, 15) * 10 + 20, Cash(GEM));
			Assert.Equal(day <= 15, Find<csPopupPayment>() != null);
			if (day <= 15) Run("press csPopupPayment.ButtonActionClose", "wait 0.1");
		}
		// Once the 15 days are paid, the pack state is N and no payment popup shows.
		Assert.Equal("N", Save("Month_Pack_State"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void AttendanceStampWaitsForTheServersAnswer()
	{
		Play();
		// The answer comes 2 s after the board opens (here: a 2 s frame), later than the stamp delay.
		PlayerPrefs.SetString("LoginRewardState", "Y");
		// A 2 s frame makes the server's answer arrive after the stamp delay; the finally block
		// restores the frame length.
		float frame = PlayerLoop.FrameTime;
		PlayerLoop.FrameTime = 2f;
		try { Run("press csMapObjController.MainUiOn"); }
		finally { PlayerLoop.FrameTime = frame; }
		Run("wait 2");

		csAttendPopup attend = Find<csAttendPopup>();
		Assert.True(attend.mCheckObjList[0].activeSelf);
		Assert.False(attend.mContinuityCheckList[0].activeSelf);
	}

	[Fact]
	public void AttendanceFifthDayInARowStampsTheStreakBoard()
	{
		// On the server: nine days of play, the last four in a row up to yesterday.
		Start.Stop();
		// The game is stopped before the file is written, and the reboot reads it. The user has a
		// 4-day streak ending yesterday and 9 days in all, matching the client saves given to
		// Play.
		File.WriteAllText(Path.Combine(DataPath, "server", "gameserver.json"), "{\"nextUserId\":1001,\"nextMailNo\":0,\"users\":{\"1001\":{"
			+ "\"USER_ID\":\"1001\",\"AUTH_TYPE\":\"guest\",\"AUTH_ID\":\"testUID\",\"ACCESSTOKEN\":\"t1001\",\"NICK\":\"P\",\"DATA_VERSION\":\"0\","
			+ "\"userdata\":{},\"mail\":[],\"hunt\":{},\"products\":{},\"connect\":{\"LAST\":\"" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")
			+ "\",\"CNT\":4,\"CNT_TOTAL\":9}}}}");
		Start.Boot(DataPath);
		Play("LoginRewardState", "Y", "LoginCntCount", "Count_4", "LoginTotalCount", "Count_9");
		csAttendPopup attend = Find<csAttendPopup>();
		// Nine stamps show before (slot 8 on, slot 9 off). Today becomes the tenth day and the
		// fifth in a row, which stamps the first slot of the streak board.
		Assert.True(attend.mCheckObjList[8].activeSelf);
		Assert.False(attend.mCheckObjList[9].activeSelf);
		Assert.False(attend.mContinuityCheckList[0].activeSelf);

		Run("wait 1.6");

		Assert.True(attend.mCheckObjList[9].activeSelf);
		Assert.True(attend.mContinuityCheckList[0].activeSelf);
		Assert.False(attend.mContinuityCheckList[1].activeSelf);
		Assert.Equal("Count_5", Save("LoginCntCount"));
		Assert.Equal("Count_10", Save("LoginTotalCount"));
	}

	[Fact]
	public void AchievementRewardsPayAndRaiseTheLevel()
	{
		Play();
		PlayerPrefs.SetString("Achieve_1_1_Value", "5");
		Run("press csPlayGameController.ButtonActionMenu", "press csMenuPopup.ButtonActionLog", "press csLogPopup.ButtonActionReward 1", "wait 0.1");

		// Slot 1 of the Junkyard: 500 gold and a box by mail.
		Assert.Equal(3500, Cash(GOLD));
		// The box comes as a server mail with Type2 3, the slot's level goes from 1 to 2, and the
		// all-achievements value counts this claim.
		Assert.Contains(ServerMails(), mail => mail["Type"] == "Box" && mail["Type2"] == "3");
		Assert.Equal("2", Save("Achieve_1_1_Level"));
		Assert.Equal("1", Save("Achieve_ALl_Value"));

		PlayerPrefs.SetString("Achieve_ALl_Value", "5");
		// With the all-achievements value at 5, claiming all on tab 0 gives one Mat_SS_01 and
		// raises that level to 2.
		Run("press csLogPopup.BUttonActionTap 0", "press csLogPopup.ButtonActionAllReward");
		Assert.Equal(1, csGameInfoController.GetGameInfoController().GetEtcMaterialCount("Mat_SS_01"));
		Assert.Equal("2", Save("Achieve_ALl_Level"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void AchievementNotReachedOrAtTheTopPaysNothing()
	{
		Play("Achieve_2_3_Level", "10");
		Run("press csPlayGameController.ButtonActionMenu", "press csMenuPopup.ButtonActionLog", "press csLogPopup.ButtonActionReward 2");
		// Reward 2 has no progress and is refused. On tab 1, slot 3 at level 10 is at the top and
		// shows Max, and gold stays at 3000.
		Assert.Equal("Not achieved yet.", SystemText());

		Run("press csLogPopup.BUttonActionTap 1", "press csLogPopup.ButtonActionReward 3");
		Assert.Equal("Already at the maximum level.", SystemText());
		Assert.Equal("Max", Find<csLogPopup>().mButtonText[2].text);
		Assert.Equal(3000, Cash(GOLD));
	}

	[Fact]
	public void ResetSendsOuncesBackForAJackpot()
	{
		Play("MAX_PLAYER_OUNCE_Map01", "20", "MapOpenState_02", "Y", "MAX_PLAYER_OUNCE_Map02", "10");
		// Map01's 20 and Map02's 10 make 30 ounces, enough for a first reset once it is confirmed.
		Run("press csPlayGameController.ButtonActionMenu", "press csMenuPopup.ButtonActionReset", "press csPopupReset.ButtonActionReset");
		Assert.Equal("Reset all ounces for a jackpot?", Find<csPopupController>().mNoticeDec.text);
		Run("press csPopupController.ButtonActionNoticeOk");

		// 30 ounces: 30^1.8 + 30 × 250 gold, 30 energy, one box.
		int gold = (int)(Mathf.Pow(30, 1.8f) + 30 * 250);
		// 30^1.8 ≈ 455.8, plus 7500, truncates to 7955 gold, so the balance is 10955; energy is
		// 200 + 30 = 230.
		Assert.Equal(3000 + gold, Cash(GOLD));
		Assert.Equal("230", csPlayGameController.GetPlayGameController().GetCurrentEnergy());
		Assert.Equal("1", Save("TotalResetCount"));
		// After the reset the two opened maps total 2 ounces, and the box arrives as one Box13
		// mail.
		Assert.Equal(2, csGameInfoController.GetGameInfoController().GetTotalOunce());
		Assert.Single(ServerMails(), mail => mail["Key"] == "Box13");

		// The result closes after both reveals, into the first map.
		Run("press csPopupReset.ButtonActionResetEnd");
		// The result stays open until both item reveals have ended.
		Assert.NotNull(Find<csPopupReset>());
		Run("press csPopupReset.Listener ItemOpenEnd", "press csPopupReset.Listener ItemOpenEnd", "press csPopupReset.ButtonActionResetEnd");
		Assert.Null(Find<csPopupReset>());
		Assert.Equal("Map01", csGameInfoController.GetGameInfoController().GetCurrentMapKey());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void ResetAfterAnAdDoublesTheJackpot()
	{
		Play("MAX_PLAYER_OUNCE_Map01", "150");
		// The ad route resets with no confirmation and doubles the gold and energy: 200 + 2 × 150
		// = 500 energy.
		Run("press csPlayGameController.ButtonActionMenu", "press csMenuPopup.ButtonActionReset", "press csPopupReset.ButtonActionAd");

		int gold = (int)(Mathf.Pow(150, 1.8f) + 150 * 250);
		Assert.Equal(3000 + 2 * gold, Cash(GOLD));
		Assert.Equal("500", csPlayGameController.GetPlayGameController().GetCurrentEnergy());
		// 150 ounces earn a second box; both come in one mail.
		Assert.Equal("2", ServerMails().Single(mail => mail["Key"] == "Box13")["Count"]);
		// Map01's maximum drops to 1 ounce.
		Assert.Equal("1", Save("MAX_PLAYER_OUNCE_Map01"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void ResetNeedsThirtyOuncesMoreEachTime()
	{
		Play("MAX_PLAYER_OUNCE_Map01", "39", "TotalResetCount", "1");
		Run("press csPlayGameController.ButtonActionMenu", "press csMenuPopup.ButtonActionReset", "press csPopupReset.ButtonActionReset");

		// With one reset done, 39 ounces fall short: the popup shows 40 needed, and no
		// confirmation opens.
		Assert.Equal("Not enough ounces for a reset.", SystemText());
		Assert.Equal("40'Oz", Find<csPopupReset>().mNeedOunce.text);
		Assert.False(Find<csPopupController>().mNoticeObj.activeSelf);
	}
}
