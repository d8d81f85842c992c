using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The play scene: start of play, the HUD and its buttons, and the field's timed and
/// scene-wide jobs.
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

	/// <summary>The day the intro's login saw, so the clock opens no new day.</summary>
	static void LoggedInToday()
	{
		Save.SetString("ServerDate", System.DateTime.Now.ToString("yyyy-MM-dd"));
		Save.SetString("LoginRewardState", "N");
	}

	/// <summary>The map background's intro animation: its events, as the clip sends them.</summary>
	static void MapIntro()
	{
		Run("press csMapObjController.MapNameObjOn", "press csMapObjController.TimeScale", "press csMapObjController.MainUiOn");
	}

	// ------------------------------------------------------------------ start of play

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

	[Fact]
	public void OldSaveIsMigratedOnce()
	{
		Save.SetString("IsFirst_Inited_Ver_1", "Y");
		Save.SetString("StorageSlotBuyCount", "Count_3");
		Save.SetString("Achieve_ALl_Level", "4");
		Save.SetString("MAX_PLAYER_OUNCE_Map02", "26");
		Save.SetString("StoryScene_02_11", "Y");
		csGameInfoController.GetGameInfoController().SaveCreateRobotInfo(new Dictionary<string, string>() { { "Key", "Robo_01" },
			{ "Level", "0" }, { "Grade", "C" }, { "BattleState", "N" }, { "Count", "2" } }, true);

		OpenPlay();
		Run("scene ScenePlay", "wait 0.2");

		// Twice started, once applied: 500 + 200 per bought slot; 35 SS chips at level 4; each map's
		// record is its best ounce less one.
		Assert.Equal("Count_1100", Save.GetString("StorageSlotMaxCount"));
		Assert.Equal(35, csGameInfoController.GetGameInfoController().GetEtcMaterialCount("Mat_SS_01"));
		Assert.Equal("25", Save.GetString("Achieve_2_1_Value"));
		// Story 2-11 seen: five more copies of the first robot.
		Assert.Equal("7", csGameInfoController.GetGameInfoController().GetRobotInfo("Robo_01", "Count"));
		Assert.Equal(0, Gold);
	}

	// ------------------------------------------------------------------ map entry

	[Fact]
	public void MapIntroNamesTheMapThenShowsTheGuideOnce()
	{
		LoggedInToday();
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

	/// <summary>After the guide, one popup at most, the first whose save flag is up (a bought area pack's reward: ShopTests P58).</summary>
	[Theory]
	[InlineData("LoginRewardState", "Y", "csAttendPopup")]
	[InlineData("MapOpenMsgState", "W", "Text1289")]
	public void MapEntryShowsTheFirstPendingNotice(string _key, string _value, string _shown)
	{
		Save.SetString("FirstGuideState", "Y");
		LoggedInToday();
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

	// ------------------------------------------------------------------ quit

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
		Run("press csPopupController.ButtonActionNoticeCancel");
		Assert.DoesNotContain(LO.UILabelString("Text1452"), Run("show"));
		Run("key Escape");
		Assert.True(Popups.mNoticeObj.activeSelf);
		Assert.False(PlayerLoop.QuitRequested);

		Run("press csPopupController.ButtonActionNoticeOk");
		Assert.True(PlayerLoop.QuitRequested);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ footer

	[Fact]
	public void FooterCyclesRobotsMenuSkills()
	{
		OpenPlay();

		// Only the chosen bar shows: the robot list, the menu buttons, then the skill bar.
		GameObject robots = Play.mBottomRobotListController.gameObject, skills = Play.mBottomSkillController.gameObject;
		Assert.True(robots.activeInHierarchy);
		Assert.False(skills.activeInHierarchy);
		Run("press csPlayGameController.ButtonActionFooterButtonChange");
		Assert.True(Play.mMenuButtonListObj.activeSelf);
		Assert.False(robots.activeInHierarchy);
		Run("press csPlayGameController.ButtonActionFooterButtonChange");
		Assert.True(skills.activeInHierarchy);
		Assert.False(Play.mMenuButtonListObj.activeSelf);
		Run("press csPlayGameController.ButtonActionFooterButtonChange");
		Assert.True(robots.activeInHierarchy);
		Assert.False(skills.activeInHierarchy);
		Assert.Equal("Robot", Play.mBottomListState);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ camera views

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

	// ------------------------------------------------------------------ house scroll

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

	// ------------------------------------------------------------------ cash and energy display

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

	// ------------------------------------------------------------------ info buttons

	[Fact]
	public void InfoButtonsShowRaDayAndNextStory()
	{
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();
		Assert.False(Popups.mGuideImage.gameObject.activeInHierarchy);

		Run("press csPlayGameController.ButtonActionRA");
		Assert.Equal(LO.UILabelString("Text1492"), Popups.mSystemText.text);
		Assert.True(Popups.mSystemText.gameObject.activeInHierarchy);

		Run("press csPlayGameController.ButtonActionDayPopup");
		Assert.True(Play.mDayPopupObj.activeSelf);

		// Story 1-1 is seen on the first start, so the next one is at ounce 2 of map 1.
		Run("press csPlayGameController.ButtonActionNextStoryIndex");
		Assert.Equal("NEXTSTORY\n1 - 2 <color=#0CC4E1FF>Ounce</color>", Play.mNextStoryText.text);
		Assert.True(Play.mNextStoryText.gameObject.activeInHierarchy);
		Run("wait 3.1");
		Assert.False(Play.mNextStoryPopup.activeSelf);
		// The closed panels' texts are off the screen.
		Assert.DoesNotContain("NEXTSTORY", Run("show"));
		Assert.DoesNotContain(LO.UILabelString("Text1492"), Run("show"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ map change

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

	// ------------------------------------------------------------------ dungeon run

	/// <summary>Enters stage 1 of dungeon 1 from the map popup, on a day all dungeons are open.</summary>
	static void EnterDungeon()
	{
		Save.SetString("FirstMapEventState", "Y");
		Save.SetString("DailyDungeonType", "ALL");
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();
		MoveIntoDungeon();
	}

	static void MoveIntoDungeon()
	{
		Run("press csPlayGameController.ButtonActionMap", "press csMapPopup.Listener AnimEnd", "press csMapPopup.ButtonActionTap Dun",
			"press csMapDungeon.ShowPoup 1", "press csMapDungeon.ButtonActionMoveMap 1");
		MapIntro();
	}

	static void BreakDungeonBoss()
	{
		Junk.GetJunkList().Single().GetComponent<csJunkBase>().HitDamage(null, 1000000);
	}

	static void BreakLittles(int _count)
	{
		foreach (GameObject little in Junk.GetJunkList().Take(_count).ToList())
		{
			little.GetComponent<csJunkBase>().HitDamage(null, 1000000);
		}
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
		BreakLittles(8);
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
	public void BreaksOfAFailedDungeonDoNotCountInTheNext()
	{
		EnterDungeon();
		BreakDungeonBoss();
		BreakLittles(3);
		Run("wait 62", "press csPopupController.ButtonActionDungeonFailOk");

		MoveIntoDungeon();
		BreakDungeonBoss();
		BreakLittles(5);
		Assert.False(Popups.mDungeonClearObj.activeSelf);
		BreakLittles(3);
		Assert.True(Popups.mDungeonClearObj.activeSelf);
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

	// ------------------------------------------------------------------ radioactivity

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

	// ------------------------------------------------------------------ tongs and wait basket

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

	// ------------------------------------------------------------------ effects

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
		// The effect's prefab is missing: its failed load is logged, and a blank object stands in.
		Assert.Contains("The prefab Resources/FX_C/FX_idle_Regen could not be loaded.", PlayerLoop.Log);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ the clock

	static csTimerCheckedUtill Timer { get { return csTimerCheckedUtill.GetTimerUtill(); } }

	static int SavedTime(string _key)
	{
		return int.Parse(Save.GetString(_key).Replace("Time_", string.Empty));
	}

	/// <summary>
	/// The intro's guest login: the session token, and the clock's first day phase as the login's
	/// date check sets it (csLoginController.OneDayDataSetting → DaySetting).
	/// </summary>
	static void LogIn(bool _day = true, int _phase = 1800)
	{
		Run("scene SceneIntro", "wait 0.1", "press csLoginController.ButtonActoinLoginGuest", "wait 0.5");
		Timer.DaySetting(_day, _phase);
		Run("wait 0.1");
	}

	/// <summary>Runs long waits in coarser frames.</summary>
	static void WaitLong(float _seconds)
	{
		float frame = PlayerLoop.FrameTime;
		PlayerLoop.FrameTime = 10f;
		try
		{
			PlayerLoop.Run(_seconds);
		}
		finally
		{
			PlayerLoop.FrameTime = frame;
		}
	}

	/// <summary>Logged in, on the field past the map intro.</summary>
	static void OnTheField()
	{
		LogIn();
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();
	}

	[Fact]
	public void EnergyRefillsOneEvery120Seconds()
	{
		OnTheField();

		Play.SubEnergy(10);
		Assert.Equal(Timer.GetTime() + 120, SavedTime("EnergyEndTime"));
		Run("wait 110");
		Assert.Equal("190", Play.GetCurrentEnergy());
		Assert.True(Play.mEnergyTime.gameObject.activeSelf);
		Assert.StartsWith("00:", Play.mEnergyTime.text);

		Run("wait 15");
		Assert.Equal("191", Play.GetCurrentEnergy());
		Assert.InRange(SavedTime("EnergyEndTime") - Timer.GetTime(), 115, 120);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	/// <summary>The energy due while away comes in full and the next keeps its place.</summary>
	[Fact]
	public void EnergyDueWhileAwayComesOnReturn()
	{
		OnTheField();
		// Left with 100 energy; the next refill was due 250 s ago.
		Save.SetString("CurrentEnergy", "Energy_100");
		Save.SetString("EnergyEndTime", "Time_" + (Timer.GetTime() - 250));

		Run("scene ScenePlay", "wait 0.2");
		// Due at -250, -130 and -10; the next at +110.
		Assert.Equal("103", Play.GetCurrentEnergy());
		Assert.InRange(SavedTime("EnergyEndTime") - Timer.GetTime(), 105, 112);
		Run("wait 115");
		Assert.Equal("104", Play.GetCurrentEnergy());
	}

	[Fact]
	public void ClockTicksIntoTheSaveAndRetriesAnUnansweredRequest()
	{
		string host = PlayerLoop.HostMap["gamedb1.example"];
		PlayerLoop.HostMap["gamedb1.example"] = "127.0.0.1:9";
		Timer.GetTime();
		Run("wait 1");
		Assert.Equal(0, Timer.GetTime());

		// The request is asked again every 30 s.
		PlayerLoop.HostMap["gamedb1.example"] = host;
		Run("wait 30");
		Assert.True(Timer.GetTime() > 1000000000);
		int start = Timer.GetTime();

		Run("wait 5");
		Assert.InRange(SavedTime("ServerTime") - start, 4, 5);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	/// <summary>A running buff survives a return to the field.</summary>
	[Fact]
	public void BuffDoublesTheRefillAndOutlastsAReturn()
	{
		OnTheField();

		Run("press csPlayGameController.ButtonActionBuff 0");
		Assert.Equal("180:00", Popups.mBuffText.text);
		Run("press csPopupController.ButtonActionBuffStart");
		Assert.Equal("Ui_Icon_Buff2_On", Play.mBuff_0_Image.sprite.name);
		Assert.Equal("Y", Save.GetString("Buff_0"));

		Run("wait 10", "scene ScenePlay", "wait 2");
		Assert.True(Timer.GetBuffState("0"));
		Assert.Equal("Y", Save.GetString("Buff_0"));
		Assert.Equal("Ui_Icon_Buff2_On", Play.mBuff_0_Image.sprite.name);
		MapIntro();

		Play.SubEnergy(10);
		Run("wait 125");
		Assert.Equal("192", Play.GetCurrentEnergy());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void BuffEndsAfterAnHourAndCoolsDownHalfAnHourMore()
	{
		OnTheField();
		Run("press csPlayGameController.ButtonActionBuff 1", "press csPopupController.ButtonActionBuffStart");

		WaitLong(3610);
		Assert.False(Timer.GetBuffState("1"));
		Assert.Equal("N", Save.GetString("Buff_1"));
		Assert.Equal("Ui_Icon_Buff1_Off", Play.mBuff_1_Image.sprite.name);
		Assert.Equal("Y", Save.GetString("Buff_1_CoolState"));
		Assert.StartsWith("29:", Timer.BuffTimeTextGet("1"));
		// Start refuses while the cooldown runs.
		Run("press csPlayGameController.ButtonActionBuff 1", "press csPopupController.ButtonActionBuffStart");
		Assert.False(Timer.GetBuffState("1"));
		Assert.Equal("N", Save.GetString("Buff_1"));

		WaitLong(1810);
		Assert.Equal("N", Save.GetString("Buff_1_CoolState"));
		Run("press csPlayGameController.ButtonActionBuff 1", "press csPopupController.ButtonActionBuffStart");
		Assert.True(Timer.GetBuffState("1"));
	}

	[Fact]
	public void DayTurnsToNightAndBackEvery1800Seconds()
	{
		LogIn(true, 5);
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();
		Assert.Equal("Ui_Icon_Day_On", Play.mDayIcon.sprite.name);

		Run("wait 6");
		Assert.False(Timer.GetDayState());
		Assert.Equal("Ui_Icon_Night_On", Play.mDayIcon.sprite.name);
		Assert.Equal("Ui_Icon_Night_On", Play.mRightDayIcon.sprite.name);
		Assert.True(Play.mDayPopupObj.activeSelf);

		// With a popup open the panel waits for the player.
		Play.mDayPopupObj.SetActive(false);
		Run("press csPlayGameController.ButtonActionShop 0");
		WaitLong(1810);
		Assert.True(Timer.GetDayState());
		Assert.Equal("Ui_Icon_Day_On", Play.mDayIcon.sprite.name);
		Assert.False(Play.mDayPopupObj.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void ZoneCountdownEndOpensANewDay()
	{
		LogIn();
		string today = System.DateTime.Now.ToString("yyyy-MM-dd");
		// The clock's first answer starts the zone countdown: open now, or waiting for 12:00 / 18:00.
		Assert.Contains(Timer.EnergyZoneState(), new[] { "Y", "W" });
		OpenPlay();
		Save.SetString("ServerDate", "2000-01-01");
		Save.SetString("LoginRewardState", "N");

		Timer.EnergyZoneWaitStart(2);
		Run("wait 3");

		Assert.Equal(today, Save.GetString("ServerDate"));
		Assert.Equal("Y", Save.GetString("LoginRewardState"));
		Assert.Contains(Timer.EnergyZoneState(), new[] { "Y", "W" });
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void RobotsStandInTheEnergyZoneOnlyOnItsMapAndOunce()
	{
		LogIn();
		OpenPlay();
		Save.SetString("EnergyZoneMap", "1");
		Save.SetString("EnergyZoneOunce", "1");

		Timer.EnergyZoneStart(60);
		Assert.True(Timer.EnergyZoneMapState());
		csGameInfoController.GetGameInfoController().SetCurrentOunce(2);
		Assert.False(Timer.EnergyZoneMapState());
	}

	/// <summary>A trial device mail: rail speed for 15 minutes and the CCTV for 30 on the clock, robot 24 for a day on the server.</summary>
	[Fact]
	public void TrialDevicesRunOutOnTheirClocks()
	{
		OnTheField();
		foreach (string[] trial in new[] { new[] { "0", "1" }, new[] { "1", "1" }, new[] { "2", "24" } })
		{
			Dictionary<string, string> mail = new Dictionary<string, string>() { { "Type", "Machine" }, { "Bonus", "N" }, { "Key", trial[0] },
				{ "Count", "1" }, { "Grade", "A" }, { "Type2", trial[1] } };
			csMailController.GetMailController().SendLocalMail(mail, "Text1331", "Text1496");
		}
		Run("press csPlayGameController.ButtonActionMenu", "press csMenuPopup.ButtonActionMail", "wait 1", "press csMailPopupController.ButtonActionAllRead", "wait 1");

		Assert.Equal("Y", Save.GetString("ShopDevice_1_TimeState"));
		// The CCTV check on a breakdown reads this switch.
		Assert.Equal("Y", Save.GetString("ShopDevice_1"));
		Assert.Equal("Ui_CCTV", Play.mCctvImage.sprite.name);
		Run("press csUiRightController.ButtonActionRailSpeedUp", "press csUiRightController.ButtonActionRailSpeedUp");
		Assert.Equal("x6", Play.mUiRightController.mRailSpeedText.text);
		Assert.Equal("Y", Save.GetString("ShopDevice_2"));
		Assert.Contains(Play.mBottomRobotListController.GetItemList(), r => r.GetComponent<csBottomRobotList>().mRobotKey == "Robo_24");

		// The server still runs robot 24 at its minute checks; the CCTV trial ends at 1800 s.
		WaitLong(1810);
		Assert.Equal("N", Save.GetString("ShopDevice_1"));
		Assert.Equal("N", Save.GetString("ShopDevice_1_TimeState"));
		Assert.Equal("x2", Play.mUiRightController.mRailSpeedText.text);
		Assert.NotNull(csGameInfoController.GetGameInfoController().GetRobotInfo("Robo_24"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void EndedServerTrialsAreTakenBackAtStart()
	{
		LogIn();
		OpenPlay();
		// The operator's mail gives robot 24 for a term of 0 hours: the server's term has ended at once.
		MailDevice("2", "0");
		Assert.Equal("Y", Save.GetString("ShopDevice_2"));
		Assert.NotNull(csGameInfoController.GetGameInfoController().GetRobotInfo("Robo_24"));

		Run("scene ScenePlay", "wait 0.5");
		Assert.Equal("N", Save.GetString("ShopDevice_2"));
		Assert.Null(csGameInfoController.GetGameInfoController().GetRobotInfo("Robo_24"));
		Assert.Equal("N", Save.GetString("ShopDeviceServerState"));
		Assert.Equal("Ui_CCTV2", Play.mCctvImage.sprite.name);
		Assert.DoesNotContain(Play.mBottomRobotListController.GetItemList(), r => r.GetComponent<csBottomRobotList>().mRobotKey == "Robo_24");
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ robots back after a story

	/// <summary>Entering a story notes the robots on the field.</summary>
	[Fact]
	public void RobotsOnTheFieldComeBackAfterAStory()
	{
		Save.SetString("PrologueState", "Y");
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();
		csBottomRobotList slot = Play.mBottomRobotListController.GetItemList()[0].GetComponent<csBottomRobotList>();
		slot.RobotBattle(new Vector3(-2, -1, -1));
		string energy = Play.GetCurrentEnergy();

		Run("press csPlayGameController.ButtonActionStoryPopup");
		csStoryPopup story = (csStoryPopup)Start.Find("csStoryPopup");
		story.Listener("ButtonAction", Info("1"));
		story.Listener("Enter", Info("1"));
		Run("wait 0.5");
		Assert.Equal("SceneStorymode", PlayerLoop.SceneName);
		Assert.Equal("Robo_01", Save.GetString("StoryModeRobotKey_0"));

		// The episode's end goes through the loading scene back to the field.
		Run("scene SceneLoading", "wait 3.5");
		Assert.Equal("ScenePlay", PlayerLoop.SceneName);
		MapIntro();

		GameObject robot = csRobotController.GetRobotController().mRobotContainer.Single();
		Assert.Equal("Robo_01", robot.GetComponent<csRobotBase>().mRobotKey);
		Assert.Equal(energy, Play.GetCurrentEnergy());
		Assert.Equal("N", Save.GetString("StoryModeEndRobotRefresh"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ badges

	[Fact]
	public void BadgesShowWhatIsNewUntilItsScreenIsSeen()
	{
		Save.SetString("FirstMapEventState", "Y");
		Save.SetString("Achieve_1_3_Value", "4");
		csGameInfoController.GetGameInfoController().SetCurrentOunce(9);
		OpenPlay();
		MapIntro();
		Popups.ButtonActionGuideClose();
		csNewIconController badges = csNewIconController.GetNewIconController();
		// The first start brought a robot, gear and materials.
		Assert.True(badges.mRobotIcon.activeSelf && badges.mGearIcon.activeSelf && badges.mStorageIcon.activeSelf);
		Assert.False(badges.mMapIcon.activeSelf || badges.mLogIcon.activeSelf);

		Run("press csPlayGameController.ButtonActionShowStorage");
		Assert.False(badges.mStorageIcon.activeSelf);
		Assert.Equal("N", Save.GetString("StorageNewIconState"));
		Popups.mCurrentPopup.GetComponent<csPopupBase>().ButtonActionClose(false);

		// Ten breaks bring the boss; breaking it reaches ounce 10, which opens map 2, and is the fifth boss
		// defeated, the goal of the third log row.
		for (int i = 0; i < 60 && csGameInfoController.GetGameInfoController().GetCurrentOunce() == "9"; i++)
		{
			Run("wait 1");
			foreach (GameObject junk in Junk.GetJunkList())
			{
				junk.GetComponent<csJunkBase>().HitDamage(null, 100000000);
			}
		}
		Assert.Equal("Y", Save.GetString("MapOpenState_02"));
		Assert.True(badges.mMapIcon.activeSelf);
		Assert.True(badges.mLogIcon.activeSelf);

		Run("press csPlayGameController.ButtonActionMap");
		Assert.False(badges.mMapIcon.activeSelf);
		Assert.Equal("N", Save.GetString("MapNewIconState"));
		Popups.mCurrentPopup.GetComponent<csPopupBase>().ButtonActionClose(false);
		Run("press csPlayGameController.ButtonActionMenu", "press csMenuPopup.ButtonActionLog");
		Assert.False(badges.mLogIcon.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ first-play tutorial

	static csTutorialController Tutorial { get { return Play.mTutorialController; } }

	/// <summary>Taps the dialogue's next button until the tutorial reaches an action step.</summary>
	static void ReadOn(string _until)
	{
		for (int i = 0; i < 30 && Tutorial.mTutorialIndex != _until; i++)
		{
			if (Tutorial.mDialogueObj.activeSelf)
			{
				Run("press csTutorialController.ButtonActionNext");
			}
			else
			{
				Run("wait 0.5");
			}
		}
		Assert.Equal(_until, Tutorial.mTutorialIndex);
	}

	/// <summary>The tutorial robot's two swings on its target, as its attack clip reports them.</summary>
	static void TwoSwings()
	{
		Run("wait 3", "press csRobotTutorial.Listener AttackTiming", "press csRobotTutorial.Listener AttackEnd",
			"wait 1.1", "press csRobotTutorial.Listener AttackTiming", "press csRobotTutorial.Listener AttackEnd");
	}

	static string ScreenPoint(Camera _camera, Vector3 _world)
	{
		Vector3 p = _camera.WorldToScreenPoint(_world);
		return ((int)p.x).ToString() + " " + ((int)p.y).ToString();
	}

	[Fact]
	public void FirstPlayTutorialWalksThroughTheField()
	{
		OpenPlay(false);
		MapIntro();
		Assert.Equal("T_1_1", Tutorial.mTutorialIndex);
		Assert.Equal("Welcome to the junkyard!", Tutorial.mDiaText.text);
		Assert.False(Popups.mGuideObj.activeSelf);

		ReadOn("T_1_9");
		Assert.Equal(2, Tutorial.mJunkContainer.Count);
		// The robot is dragged from its slot, the list's first on the bottom strip, onto the field.
		Run("drag 136 57 640 500");
		Assert.Equal("T_1_10", Tutorial.mTutorialIndex);
		TwoSwings();
		ReadOn("T_1_13");

		// The robot is dragged onto the second monster.
		Camera field = Play.mCameraController.GetComponent<Camera>();
		Run("tap " + ScreenPoint(field, Tutorial.mJunkContainer[1].transform.position),
			"press csRobotTutorial.Listener InGameTouchBegan", "press csRobotTutorial.Listener InGameTouchMoved");
		Assert.Equal("T_1_14", Tutorial.mTutorialIndex);
		TwoSwings();
		ReadOn("T_1_16");
		TwoSwings();
		// The third round breaks the second monster and fills the robot; the tutorial's own button, unlocked now, goes on.
		Assert.True(Tutorial.mJunkContainer[1] == null);
		Run("press csTutorialController.ButtonActionNext");
		ReadOn("T_1_19");
		// Tapping the materials the arrow points at.
		Run("press csTutorialController.TouchEnd");
		ReadOn("T_1_23");
		// The robot's full-cargo icon unloads it.
		Run("press csRobotEnergyProgress.ButtonActionState");
		Assert.Equal("T_1_25", Tutorial.mTutorialIndex);
		Assert.Equal(50, csGameInfoController.GetGameInfoController().GetMaterialCount("Mat_C_01"));
		Assert.True(Popups.mMatRewardPopup.gameObject.activeSelf);

		ReadOn("T_1_28");
		Assert.False(Popups.mMatRewardPopup.gameObject.activeSelf);
		// Pressing the robot and letting go on open ground brings up its state button.
		Run("tap 50 650", "press csRobotTutorial.Listener InGameTouchBegan", "press csRobotTutorial.Listener InGameTouchMoved");
		ReadOn("T_1_33");
		GameObject robot = Tutorial.mRobotObj;

		Run("press csTutorialController.ButtonActionNext");
		Assert.Equal("Y", Save.GetString("TutorialState"));
		Assert.False(Play.GetTutorialState());
		Assert.True(robot == null);
		Assert.Empty(Object.FindObjectsOfType<csJunkTutorial>());
		Assert.True(Tutorial.mTopRightObj.activeSelf);
		// The field starts over with its intro, now with junk on the rail.
		MapIntro();
		Assert.True(Popups.mGuideObj.activeSelf);
		Run("wait 3");
		Assert.NotEmpty(Junk.mJunkContainer);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ production tutorial

	[Fact]
	public void ProductionTutorialBuildsAFreeRobot()
	{
		OnTheField();

		Run("press csPlayGameController.ButtonActionShowProduct");
		Assert.Equal("T_2_1", Tutorial.mTutorialIndex);
		Assert.True(Play.GetTutorialState());
		ReadOn("T_2_4");
		Run("press csPopupProduce.ButtonActionOperate");
		ReadOn("T_2_7");
		Run("press csPopupMakeItem.ButtonActionPlusFirst");
		ReadOn("T_2_13");
		// The first robot job starts free.
		Run("press csPopupMakeItem.ButtonActionOperate");
		Assert.Equal("Y", Save.GetString("ProductRobotState"));
		ReadOn("T_2_23");
		// ... and finishes at once without gems.
		Run("press csPopupProduce.ButtonActionGemDone");
		Assert.NotNull(csGameInfoController.GetGameInfoController().GetRobotInfo("Robo_21"));
		ReadOn("T_2_28");
		Run("press csPopupProduceDone.ButtonActionTouch");
		ReadOn("T_2_39");

		Run("press csTutorialController.ButtonActionNext");
		Assert.Equal("Y", Save.GetString("ProduceTuto"));
		Assert.False(Play.GetTutorialState());
		Assert.Null(Start.Find("csPopupMakeItem"));
		Assert.Equal(3000, Gold);
		Assert.Equal(40, csGameInfoController.GetGameInfoController().GetMaterialCount("Mat_C_01"));
		Assert.Equal(20, csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ debug buttons

	[Fact]
	public void DebugButtonsAddCashAndLog()
	{
		OpenPlay();

		Run("press csPlayGameController.ButtonActionTestGold", "press csPlayGameController.ButtonActionTestSoline");
		Assert.Equal(103000, Gold);
		Assert.Equal("103000", Play.mGoldText.text);
		Assert.Equal("1020", Play.mLeftSolineText.text);

		// The test popup button: ShopTests.P60.
		Run("press csPlayGameController.ButtonActionTest1");
		Assert.Contains("ButtonActionTest1", PlayerLoop.Log);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
