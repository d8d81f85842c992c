using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The robot and gear manager and what it opens (P-22..P-29), robot info and the dictionary (P-30, P-31).</summary>
public class RobotGearTests : GameTest
{
	static csGameInfoController Info { get { return csGameInfoController.GetGameInfoController(); } }

	static int Gold { get { return csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD); } }

	static int Gem { get { return csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM); } }

	static string SystemText { get { return csPlayGameController.GetPlayGameController().mPopupController.mSystemText.text; } }

	static string Label(string _key) { return LO.UILabelString(_key); }

	/// <summary>The play scene of a player past the tutorial: Robo_01 (C), gears Gear_C_1..5 (pids 1..5), 3000 gold, 20 gems.</summary>
	static void Play()
	{
		PlayerPrefs.SetString("TutorialState", "Y");
		PlayerPrefs.SetString("ProduceTuto", "Y");
		Run("scene ScenePlay", "wait 1");
	}

	static void SetGold(int _gold) { csCashItemInfoManager.GetInstance().SetItemCount("CashStateType_GOLD", _gold); }

	static void AddRobot(string _key, string _grade, int _level, int _count)
	{
		Info.SaveCreateRobotInfo(new Dictionary<string, string>() { { "Key", _key }, { "Level", _level.ToString() }, { "AddSkillKey", "None" },
			{ "Grade", _grade }, { "Origin", _grade }, { "BattleState", "N" }, { "RefresehTime", "0" }, { "BrokenState", "N" }, { "Count", _count.ToString() },
			{ "Equip_1", "N" }, { "Equip_2", "N" }, { "Equip_3", "N" }, { "Equip_4", "N" }, { "Equip_5", "N" } }, true);
	}

	static void SetRobot(string _key, string _field, string _value) { Info.SetRobotInfo(_key, _field, _value, true); }

	static void SetGear(string _pid, string _field, string _value)
	{
		Dictionary<string, string> gear = Info.GetGearInfo(_pid);
		gear[_field] = _value;
		Info.SetGearInfo(gear);
	}

	/// <summary>P-22's opener: the menu button, then the manager on a tab.</summary>
	static csPopupRobotGearManager Manager(string _tab = "Robot")
	{
		Run("press csPlayGameController.ButtonActionMenu", "press csMenuPopup.ButtonAction" + _tab);
		return (csPopupRobotGearManager)Start.Find("csPopupRobotGearManager");
	}

	/// <summary>Taps the manager's list cell _index.</summary>
	static void Select(int _index)
	{
		Run("press csPopupManagerItemListSlot#" + _index + ".ButtonActionSelect");
	}

	// ---------------------------------------------------------------- P-22 manager, P-23 gear slots

	[Fact]
	public void P22_ManagerShowsTheSelectedRobotOrGear()
	{
		Play();
		AddRobot("Robo_101", "A", 0, 0);
		csPopupRobotGearManager manager = Manager();
		Assert.Equal("Huez", manager.mRobotInfoMgr.mNameText.text);
		Assert.Equal("N", PlayerPrefs.GetString("RobotNewIconState"));

		Select(1);
		Assert.False(manager.mRobotInfoMgr.gameObject.activeSelf);
		Assert.Equal("Goldie", manager.mRobotFluInfo.mRobotNameText.text);

		Run("press csPopupRobotGearManager.ButtonActionTapGear");
		Assert.Equal("Scoop C-1 (+0)", manager.mGearInfoMgr.mNameText.text);
		Select(1);
		Assert.Equal("Sensor C-2 (+0)", manager.mGearInfoMgr.mNameText.text);
		Assert.Equal(Label("Text989") + " <color=#D49F5BFF>5</color> / 30", manager.mItemCountText.text);

		Run("press csPopupRobotGearManager.ButtonActionClose");
		Assert.Null(Start.Find("csPopupRobotGearManager"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void P23_GearSlotsAreBoughtForTenGemsUpToForty()
	{
		Play();
		csPopupRobotGearManager manager = Manager("Gear");
		Run("press csPopupRobotGearManager.ButtonActionSlotUpgrade");
		Assert.True(manager.mSlotPopup.activeSelf);
		Assert.Equal("34", manager.mNextCountText.text);

		Run("press csPopupRobotGearManager.ButtonActionSlotBuy");
		Assert.Equal("1", PlayerPrefs.GetString("GearSlotCount"));
		Assert.Equal(10, Gem);
		Assert.False(manager.mSlotPopup.activeSelf);
		Assert.EndsWith("/ 34", manager.mItemCountText.text);

		csCashItemInfoManager.GetInstance().SetItemCount("CashStateType_GEM", 9);
		Run("press csPopupRobotGearManager.ButtonActionSlotUpgrade", "press csPopupRobotGearManager.ButtonActionSlotBuy");
		Assert.Equal("1", PlayerPrefs.GetString("GearSlotCount"));
		Run("press csPopupController.ButtonActionNoticeOk");
		Assert.NotNull(Start.Find("csShopController"));

		PlayerPrefs.SetString("GearSlotCount", "40");
		Run("press csPopupRobotGearManager.ButtonActionSlotUpgrade");
		Assert.False(manager.mSlotPopup.activeSelf);
		Assert.Equal(Label("Text1217"), SystemText);
	}

	// ---------------------------------------------------------------- P-24 level-up

	static csPopupRobotUpgrade Upgrade() { return (csPopupRobotUpgrade)Start.Find("csPopupRobotUpgrade"); }

	/// <summary>The level-up button, the scan animation's end, the white flash's end.</summary>
	static void LevelUp()
	{
		Run("press csPopupRobotUpgrade.ButtonActionUpgrade", "press csPopupRobotUpgrade.Listener ScanEnd", "press csPopupRobotUpgrade.Listener WhiteFlashEnd");
	}

	[Fact]
	public void P24_LevelUpSpendsCopiesAndGoldAndShowsTheDonePopup()
	{
		Play();
		SetRobot("Robo_01", "Count", "2");
		csPopupRobotGearManager manager = Manager();
		Run("press csPopupRobotInfoManager.ButtonActionUpgrade");
		Assert.Equal("95%", Upgrade().mPerText.text);
		Assert.Equal("300", Upgrade().mGoldCount.text);

		LevelUp();

		Assert.Equal("1", Info.GetRobotInfo("Robo_01", "Level"));
		Assert.Equal("0", Info.GetRobotInfo("Robo_01", "Count"));
		Assert.Equal(2700, Gold);
		csPopupRobotUpgrade upgrade = manager.mRobotInfoMgr.mUpgradePopup;
		Assert.True(upgrade.mDonePopup.activeSelf);
		Assert.Equal(Label("Text393"), upgrade.mDoneTitle.text);
		Assert.Equal("1", manager.mRobotInfoMgr.mLevelText.text);
		Run("press csPopupRobotGearManager.ButtonActionClose");
		Assert.False(upgrade.mDonePopup.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void P24_FailedLevelUpKeepsTheLevelButStillCostsGoldAndChips()
	{
		Play();
		// Level 15 of a C robot fails 96 times in 100; it needs 31 copies, 85 chips and 300 x 16 gold.
		SetRobot("Robo_01", "Level", "15");
		SetRobot("Robo_01", "Count", "31");
		Info.AddEtcMaterialInfo("Mat_R_1", 85);
		SetGold(5000);
		Manager();
		Run("press csPopupRobotInfoManager.ButtonActionUpgrade");
		Assert.Equal("4%", Upgrade().mPerText.text);

		LevelUp();

		Assert.Equal("15", Info.GetRobotInfo("Robo_01", "Level"));
		Assert.Equal("31", Info.GetRobotInfo("Robo_01", "Count"));
		Assert.Equal(200, Gold);
		Assert.Equal(0, Info.GetEtcMaterialCount("Mat_R_1"));
		Assert.Equal(Label("Text1324"), ((csPopupRobotGearManager)Start.Find("csPopupRobotGearManager")).mRobotInfoMgr.mUpgradePopup.mDoneTitle.text);
	}

	[Fact]
	public void P24_LevelUpShortOfCopiesIsRefusedWithItsOwnMessage()
	{
		Play();
		AddRobot("Robo_04", "B", 1, 5);
		Manager();
		// Robo_04 has the copies but lacks 28 chips; Robo_01 has the chips (none at level 0) but not its 2 copies.
		Select(1);
		Run("press csPopupRobotInfoManager.ButtonActionUpgrade", "press csPopupRobotUpgrade.ButtonActionUpgrade");
		Assert.Equal(Label("Text1296"), SystemText);
		Run("press csPopupRobotUpgrade.ButtonActionClose");

		Select(0);
		Run("press csPopupRobotInfoManager.ButtonActionUpgrade", "press csPopupRobotUpgrade.ButtonActionUpgrade");

		Assert.Equal(Label("Text1383"), SystemText);
		Assert.False(Upgrade().mScanObj.activeSelf);
		Assert.Equal("0", Info.GetRobotInfo("Robo_01", "Level"));
		Assert.Equal(3000, Gold);
	}

	[Fact]
	public void P24_GoldRobotLevelUpTakesNeitherCopiesNorChips()
	{
		Play();
		AddRobot("Robo_101", "A", 1, 3);
		Info.AddEtcMaterialInfo("Mat_R_2", 100);
		SetGold(10000);
		csPopupRobotGearManager manager = Manager();
		// The robot shown before needs 2 copies.
		Run("press csPopupRobotInfoManager.ButtonActionUpgrade", "press csPopupRobotUpgrade.ButtonActionClose");
		Select(1);

		Run("press csPopupRobotFluInfo.ButtonActionUpgrade");
		Assert.Equal("125", Upgrade().mCurrValue.text);
		LevelUp();

		Assert.Equal("2", Info.GetRobotInfo("Robo_101", "Level"));
		Assert.Equal("3", Info.GetRobotInfo("Robo_101", "Count"));
		Assert.Equal(100, Info.GetEtcMaterialCount("Mat_R_2"));
		Assert.Equal(6000, Gold);
		Assert.Equal("2", manager.mRobotFluInfo.mRobotLevel.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
