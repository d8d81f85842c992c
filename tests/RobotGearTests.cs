/*
 * Drives the play scene through scripted presses to test the robot and gear manager: list
 * selection, gear slot purchase, robot level-up, tuning, gear reinforce, equipping, skills,
 * selling the gold robot, robot info, the dictionary and a device upgrade at its top level. Every
 * test starts with Play() and then edits saved state through the game info controller helpers
 * before opening the popup, so the views are built from the edited state. Assertions read UI text,
 * PlayerPrefs and saved records afterwards. Many tests end by checking that PlayerLoop.Exceptions
 * is empty, so an exception thrown during any press fails them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The robot and gear manager and what it opens, robot info and the dictionary.</summary>
public class RobotGearTests : GameTest
{
	/// <summary>
	/// Looked up on each access instead of being cached, so it always reads the controller
	/// GetGameInfoController returns at that moment.
	/// </summary>
	static csGameInfoController Info { get { return csGameInfoController.GetGameInfoController(); } }

	/// <summary>
	/// Spending is checked through this count. For example, a start of 3000 gold minus a 300 gold
	/// level-up gives the 2700 asserted below.
	/// </summary>
	static int Gold { get { return csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD); } }

	/// <summary>
	/// Starts at 20, so one 10-gem slot purchase leaves 10.
	/// </summary>
	static int Gem { get { return csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM); } }

	/// <summary>
	/// Refusal and notice messages are checked by comparing this label with Label(key), not with
	/// literal text.
	/// </summary>
	static string SystemText { get { return csPlayGameController.GetPlayGameController().mPopupController.mSystemText.text; } }

	/// <summary>
	/// Resolves a localized UI string by key, so assertions compare against the text the key maps
	/// to.
	/// </summary>
	static string Label(string _key) { return LO.UILabelString(_key); }

	/// <summary>The play scene of a player past the tutorial: Robo_01 (C), gears Gear_C_1..5 (pids 1..5), 3000 gold, 20 gems.</summary>
	static void Play()
	{
		// Both flags are written before the scene command, so the scene loads with the tutorial
		// already treated as done.
		PlayerPrefs.SetString("TutorialState", "Y");
		PlayerPrefs.SetString("ProduceTuto", "Y");
		Run("scene ScenePlay", "wait 1");
	}

	/// <summary>
	/// Overwrites the gold count rather than adding to it, so later gold assertions are exact
	/// differences from this value.
	/// </summary>
	static void SetGold(int _gold) { csCashItemInfoManager.GetInstance().SetItemCount("CashStateType_GOLD", _gold); }

	/// <summary>
	/// Adds a robot record with no added skill, no equipped gear and Origin equal to Grade; _count
	/// is the number of spare copies that level-up consumes.
	/// </summary>
	static void AddRobot(string _key, string _grade, int _level, int _count)
	{
		Info.SaveCreateRobotInfo(new Dictionary<string, string>() { { "Key", _key }, { "Level", _level.ToString() }, { "AddSkillKey", "None" },
			{ "Grade", _grade }, { "Origin", _grade }, { "BattleState", "N" }, { "RefresehTime", "0" }, { "BrokenState", "N" }, { "Count", _count.ToString() },
			{ "Equip_1", "N" }, { "Equip_2", "N" }, { "Equip_3", "N" }, { "Equip_4", "N" }, { "Equip_5", "N" } }, true);
	}

	/// <summary>
	/// Changes a single field of a saved robot record.
	/// </summary>
	static void SetRobot(string _key, string _field, string _value) { Info.SetRobotInfo(_key, _field, _value, true); }

	/// <summary>
	/// Edits one field of a gear record by pid.
	/// </summary>
	static void SetGear(string _pid, string _field, string _value)
	{
		// The whole record is read first because SetGearInfo takes the full dictionary; writing
		// only the changed field would lose the others.
		Dictionary<string, string> gear = Info.GetGearInfo(_pid);
		gear[_field] = _value;
		Info.SetGearInfo(gear);
	}

	/// <summary>The manager's opener: the menu button, then the manager on a tab.</summary>
	static csPopupRobotGearManager Manager(string _tab = "Robot")
	{
		// _tab is appended to the menu button name, so "Gear" presses
		// csMenuPopup.ButtonActionGear. The found popup is returned for assertions on its panels.
		Run("press csPlayGameController.ButtonActionMenu", "press csMenuPopup.ButtonAction" + _tab);
		return (csPopupRobotGearManager)Start.Find("csPopupRobotGearManager");
	}

	/// <summary>Taps the manager's list cell _index.</summary>
	static void Select(int _index)
	{
		// _index is the zero-based list cell, so Select(1) presses
		// csPopupManagerItemListSlot#1.ButtonActionSelect, the second cell.
		Run("press csPopupManagerItemListSlot#" + _index + ".ButtonActionSelect");
	}

	// ---------------------------------------------------------------- manager, gear slots

	[Fact]
	public void ManagerShowsTheSelectedRobotOrGear()
	{
		Play();
		// A second robot gives the robot list a cell 1 to select.
		AddRobot("Robo_101", "A", 0, 0);
		csPopupRobotGearManager manager = Manager();
		// The first cell, Robo_01, is shown in the robot info panel when the manager opens.
		Assert.Equal("Huez", manager.mRobotInfoMgr.mNameText.text);
		Assert.Equal("N", PlayerPrefs.GetString("RobotNewIconState"));

		// Cell 1 is the gold robot, which is shown in the mRobotFluInfo panel instead of the robot
		// info panel.
		Select(1);
		Assert.False(manager.mRobotInfoMgr.gameObject.activeSelf);
		Assert.Equal("Goldie", manager.mRobotFluInfo.mRobotNameText.text);

		Run("press csPopupRobotGearManager.ButtonActionTapGear");
		// The gear tab opens on cell 0, gear pid 1.
		Assert.Equal("Scoop C-1 (+0)", manager.mGearInfoMgr.mNameText.text);
		Select(1);
		Assert.Equal("Sensor C-2 (+0)", manager.mGearInfoMgr.mNameText.text);
		// 5 gears owned out of 30 slots, with the count wrapped in a color tag.
		Assert.Equal(Label("Text989") + " <color=#D49F5BFF>5</color> / 30", manager.mItemCountText.text);

		Run("press csPopupRobotGearManager.ButtonActionClose");
		Assert.Null(Start.Find("csPopupRobotGearManager"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void GearSlotsAreBoughtForTenGemsUpToForty()
	{
		Play();
		csPopupRobotGearManager manager = Manager("Gear");
		// The popup shows the capacity after one purchase, 34 instead of 30.
		Run("press csPopupRobotGearManager.ButtonActionSlotUpgrade");
		Assert.True(manager.mSlotPopup.activeSelf);
		Assert.Equal("34", manager.mNextCountText.text);

		Run("press csPopupRobotGearManager.ButtonActionSlotBuy");
		// One purchase sets the stored slot count to 1, takes 10 gems (20 to 10) and raises the
		// capacity shown to 34.
		Assert.Equal("1", PlayerPrefs.GetString("GearSlotCount"));
		Assert.Equal(10, Gem);
		Assert.False(manager.mSlotPopup.activeSelf);
		Assert.EndsWith("/ 34", manager.mItemCountText.text);

		// Nine gems is one short of the price, so the purchase is refused and the stored count
		// stays 1.
		csCashItemInfoManager.GetInstance().SetItemCount("CashStateType_GEM", 9);
		Run("press csPopupRobotGearManager.ButtonActionSlotUpgrade", "press csPopupRobotGearManager.ButtonActionSlotBuy");
		Assert.Equal("1", PlayerPrefs.GetString("GearSlotCount"));
		// Accepting the short-of-gems notice opens the shop.
		Run("press csPopupController.ButtonActionNoticeOk");
		Assert.NotNull(Start.Find("csShopController"));

		// With the stored count at 40, the upgrade button shows the Text1217 message and does not
		// open the purchase popup.
		PlayerPrefs.SetString("GearSlotCount", "40");
		Run("press csPopupRobotGearManager.ButtonActionSlotUpgrade");
		Assert.False(manager.mSlotPopup.activeSelf);
		Assert.Equal(Label("Text1217"), SystemText);
	}

	// ---------------------------------------------------------------- level-up

	static csPopupRobotUpgrade Upgrade() { return (csPopupRobotUpgrade)Start.Find("csPopupRobotUpgrade"); }

	/// <summary>The level-up button, the scan animation's end, the white flash's end.</summary>
	static void LevelUp()
	{
		// The presses run in this order: the upgrade button starts the scan, and the two listener
		// events deliver the ends of the scan and flash animations, so the result is applied
		// without waiting for them.
		Run("press csPopupRobotUpgrade.ButtonActionUpgrade", "press csPopupRobotUpgrade.Listener ScanEnd", "press csPopupRobotUpgrade.Listener WhiteFlashEnd");
	}

	[Fact]
	public void LevelUpSpendsCopiesAndGoldAndShowsTheDonePopup()
	{
		Play();
		// Two copies are what a level-0 C robot needs for its first level.
		SetRobot("Robo_01", "Count", "2");
		csPopupRobotGearManager manager = Manager();
		Run("press csPopupRobotInfoManager.ButtonActionUpgrade");
		// The first level of a C robot shows a 95% chance and a cost of 300 gold.
		Assert.Equal("95%", Upgrade().mPerText.text);
		Assert.Equal("300", Upgrade().mGoldCount.text);

		LevelUp();

		// A success raises the level to 1, uses both copies (2 to 0) and takes 300 gold (3000 to
		// 2700).
		Assert.Equal("1", Info.GetRobotInfo("Robo_01", "Level"));
		Assert.Equal("0", Info.GetRobotInfo("Robo_01", "Count"));
		Assert.Equal(2700, Gold);
		csPopupRobotUpgrade upgrade = manager.mRobotInfoMgr.mUpgradePopup;
		Assert.True(upgrade.mDoneTitle.gameObject.activeInHierarchy);
		// Text393 is the success title of the done popup.
		Assert.Equal(Label("Text393"), upgrade.mDoneTitle.text);
		Assert.Equal("1", manager.mRobotInfoMgr.mLevelText.text);
		Run("press csPopupRobotGearManager.ButtonActionClose");
		// Closing the manager also hides the level-up done popup.
		Assert.False(upgrade.mDonePopup.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void FailedLevelUpKeepsTheLevelButStillCostsGoldAndChips()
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
		// A failure keeps the level and all 31 copies.
		Assert.Equal("31", Info.GetRobotInfo("Robo_01", "Count"));
		// 5000 minus 300 x 16 = 4800 leaves 200 gold, and all 85 chips are gone.
		Assert.Equal(200, Gold);
		Assert.Equal(0, Info.GetEtcMaterialCount("Mat_R_1"));
		// Text1324 is the failure title; Text393 is the success title.
		Assert.Equal(Label("Text1324"), ((csPopupRobotGearManager)Start.Find("csPopupRobotGearManager")).mRobotInfoMgr.mUpgradePopup.mDoneTitle.text);
	}

	[Fact]
	public void LevelUpShortOfCopiesIsRefusedWithItsOwnMessage()
	{
		Play();
		// A B robot at level 1 with 5 copies, placed in list cell 1.
		AddRobot("Robo_04", "B", 1, 5);
		Manager();
		// Robo_04 has the copies but lacks 28 chips; Robo_01 has the chips (none at level 0) but not its 2 copies.
		Select(1);
		Run("press csPopupRobotInfoManager.ButtonActionUpgrade", "press csPopupRobotUpgrade.ButtonActionUpgrade");
		// Text1296 is the refusal when chips are short.
		Assert.Equal(Label("Text1296"), SystemText);
		Run("press csPopupRobotUpgrade.ButtonActionClose");

		Select(0);
		Run("press csPopupRobotInfoManager.ButtonActionUpgrade", "press csPopupRobotUpgrade.ButtonActionUpgrade");

		// Text1383 is the refusal when copies are short. The scan is not started, and the level
		// and the 3000 gold are untouched.
		Assert.Equal(Label("Text1383"), SystemText);
		Assert.False(Upgrade().mScanObj.activeSelf);
		Assert.Equal("0", Info.GetRobotInfo("Robo_01", "Level"));
		Assert.Equal(3000, Gold);
	}

	[Fact]
	public void GoldRobotLevelUpTakesNeitherCopiesNorChips()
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
		// mCurrValue shows 125 for the gold robot at level 1.
		Assert.Equal("125", Upgrade().mCurrValue.text);
		LevelUp();

		Assert.Equal("2", Info.GetRobotInfo("Robo_101", "Level"));
		// Copies (3) and Mat_R_2 chips (100) are unchanged; only gold is spent, 10000 to 6000.
		Assert.Equal("3", Info.GetRobotInfo("Robo_101", "Count"));
		Assert.Equal(100, Info.GetEtcMaterialCount("Mat_R_2"));
		Assert.Equal(6000, Gold);
		Assert.Equal("2", manager.mRobotFluInfo.mRobotLevel.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ---------------------------------------------------------------- tuning, reinforce

	static csPopupRobotTuning Tuning() { return (csPopupRobotTuning)Start.Find("csPopupRobotTuning"); }

	[Fact]
	public void TuningRaisesTheGradeForMaterialsChipsAndGold()
	{
		Play();
		// Mat_B_01 and Mat_B_02 get 100 each, and Mat_B_03 gets 99, one short.
		for (int i = 1; i <= 3; i++) Info.AddMaterialInfo("Mat_B_0" + i, i == 3 ? 99 : 100);
		Info.AddEtcMaterialInfo("Mat_R_1", 30);
		csPopupRobotGearManager manager = Manager();
		Run("press csPopupRobotInfoManager.ButtonActionTuning", "press csPopupRobotTuning.ButtonActionTuning");
		// Text1448 is the refusal for short materials, and the grade stays C.
		Assert.Equal(Label("Text1448"), SystemText);
		Assert.Equal("C", Info.GetRobotInfo("Robo_01", "Grade"));

		Info.AddMaterialInfo("Mat_B_03", 1);
		// The tuning popup is closed and opened again so that it reads the topped-up material
		// count.
		Run("press csPopupRobotTuning.ButtonActionClose", "press csPopupRobotInfoManager.ButtonActionTuning", "press csPopupRobotTuning.ButtonActionTuning");
		// Tuning from C to B resets the level to 0 and uses all materials, all 30 chips and all
		// 3000 gold.
		Assert.Equal("B", Info.GetRobotInfo("Robo_01", "Grade"));
		Assert.Equal("0", Info.GetRobotInfo("Robo_01", "Level"));
		Assert.Equal(0, Info.GetMaterialCount("Mat_B_02"));
		Assert.Equal(0, Info.GetEtcMaterialCount("Mat_R_1"));
		Assert.Equal(0, Gold);

		// The scan's end closes the tuning popup and shows the done panel with its RARE flag and
		// label.
		Run("press csPopupRobotTuning.Listener ScanEnd");
		Assert.Null(Tuning());
		Assert.True(manager.mRobotTuningDone.gameObject.activeSelf);
		Assert.True(manager.mRobotTuningDone.mRare.activeSelf);
		Assert.StartsWith("<color=#1cbdff>RARE</color>", manager.mRobotTuningDone.mGradeName.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void TuningACRobotAfterABRobotNeedsAHundredOfEach()
	{
		Play();
		AddRobot("Robo_04", "B", 0, 0);
		Manager();
		Select(1);
		Run("press csPopupRobotInfoManager.ButtonActionTuning");
		// The count text reads x<needed>(<owned>). The B robot needs 200 of the first material.
		Assert.Equal("x200(0)", Tuning().mMatCount[0].text);
		Run("press csPopupRobotTuning.ButtonActionClose");

		Select(0);
		Run("press csPopupRobotInfoManager.ButtonActionTuning");

		// After the B robot's popup, the C robot's popup shows its own need of 100 rather than the
		// earlier 200.
		Assert.Equal("x100(0)", Tuning().mMatCount[0].text);
	}

	/// <summary>The gear tab's reinforce button on gear _pid, then the reinforce button and the scan's end.</summary>
	static csPopupRobotGearManager Reinforce(string _pid)
	{
		csPopupRobotGearManager manager = Manager("Gear");
		// Pid N is taken to be in cell N-1. This holds for the five starting gears, pids 1 to 5.
		Select(int.Parse(_pid) - 1);
		// Opens the reinforce popup (a csPopupRobotTuning), presses its button, then delivers the
		// scan's end so the result is applied.
		Run("press csPopupGearInfoManager.ButtonActionReinforce", "press csPopupRobotTuning.ButtonActionTuning", "press csPopupRobotTuning.Listener ScanEnd");
		return manager;
	}

	[Fact]
	public void ReinforceAddsALevelForGold()
	{
		Play();
		// A robot level-up first (300 gold), whose result closes with no next level-up to offer.
		SetRobot("Robo_01", "Count", "2");
		Manager();
		Run("press csPopupRobotInfoManager.ButtonActionUpgrade");
		LevelUp();
		// Two closes: the first closes the level-up result and the second closes the manager,
		// before Reinforce opens it again on the gear tab.
		Run("press csPopupRobotGearManager.ButtonActionClose", "press csPopupRobotGearManager.ButtonActionClose");

		csPopupRobotGearManager manager = Reinforce("2");

		Assert.Equal("1", Info.GetGearInfo("2", "Level"));
		// 3000 minus 300 for the robot level-up minus 100 for the reinforce leaves 2600.
		Assert.Equal(2600, Gold);
		Assert.Null(Tuning());
		Assert.True(manager.mRobotInfoMgr.mTuningPopup.mUpTitle.gameObject.activeInHierarchy);
		Assert.Equal(Label("Text393"), manager.mRobotInfoMgr.mTuningPopup.mUpTitle.text);

		// Closing the result offers the next level at once.
		Run("key Escape");
		Assert.False(manager.mRobotInfoMgr.mTuningPopup.mUpgradeDone.activeSelf);
		Assert.Equal("Sensor C-2 (+1)", manager.mGearInfoMgr.mNameText.text);
		Assert.Equal("Sensor C-2<color=#1AAFECFF>(+1)</color>", Tuning().mCurrName.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void FailedReinforceKeepsTheLevelButStillCostsChipsAndGold()
	{
		Play();
		// A B gear at +30 fails 99 times in 100 and costs 5 + 2 x 30 gear chips and 31 times its price.
		SetGear("2", "Key", "Gear_B_2");
		SetGear("2", "Grade", "B");
		SetGear("2", "Level", "30");
		Info.AddEtcMaterialInfo("Mat_C_100", 65);
		// The price is read from the gear table, so 31 times it is exactly the gold this attempt
		// costs.
		int price = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, "Gear_B_2", "UpgradePrice"));
		SetGold(price * 31);

		csPopupRobotGearManager manager = Reinforce("2");

		Assert.Equal("30", Info.GetGearInfo("2", "Level"));
		// A failure keeps +30 but spends all 65 chips and all the gold.
		Assert.Equal(0, Info.GetEtcMaterialCount("Mat_C_100"));
		Assert.Equal(0, Gold);
		Assert.Equal(Label("Text1324"), manager.mRobotInfoMgr.mTuningPopup.mUpTitle.text);
	}

	/// <summary>
	/// By the 5 + 2 x level rule, +1 needs 7 chips. Six chips with plenty of gold fails on chips
	/// (Text1450); seven chips with no gold fails on gold (Text1265).
	/// </summary>
	[Theory]
	[InlineData(6, 10000, "Text1450")]
	[InlineData(7, 0, "Text1265")]
	public void ReinforceShortOfChipsOrGoldIsRefused(int _chips, int _gold, string _text)
	{
		Play();
		SetGear("2", "Grade", "B");
		SetGear("2", "Level", "1");
		Info.AddEtcMaterialInfo("Mat_C_100", _chips);
		SetGold(_gold);

		Reinforce("2");

		Assert.Equal(Label(_text), SystemText);
		Assert.Equal("1", Info.GetGearInfo("2", "Level"));
		// A refusal, unlike a failed attempt, leaves the chips unchanged.
		Assert.Equal(_chips, Info.GetEtcMaterialCount("Mat_C_100"));
	}

	// ---------------------------------------------------------------- gear list and equipping, skills

	static void AddGear(string _key, string _grade, string _type)
	{
		// Each added gear gets a fresh pid from CreateGearPrivateKey and starts unequipped at
		// level 0 with no skill. GearType is a string such as "1".
		Info.AddGearInfo(new Dictionary<string, string>() { { "PidKey", Info.CreateGearPrivateKey() }, { "Key", _key }, { "Grade", _grade }, { "Level", "0" },
			{ "Equip", "N" }, { "EquipRobotKey", "N" }, { "SkillType", "NULL" }, { "GearType", _type } });
	}

	[Fact]
	public void EmptySlotListsTheGearOfItsTypeByGradeAndEquipsThePick()
	{
		Play();
		AddGear("Gear_B_3", "B", "1");
		AddGear("Gear_A_3", "A", "1");
		csPopupRobotGearManager manager = Manager();

		// Slot 0 takes gear type 1 (drills): Gear_C_3 (pid 3) and the two above.
		Run("press csPopupRobotInfoManager.ButtonActionGear 0");
		csPopupGearPopupList list = manager.mRobotInfoMgr.mGearListPopup;
		Assert.True(list.gameObject.activeInHierarchy);
		Assert.Equal(Label("Text442"), list.mTitleText.text);
		// The default tab lists all three drills, starting with pid 3, so index 3 is past the end
		// and returns null.
		Assert.Equal("3", list.GetGearInfo(0)["PidKey"]);
		Assert.Null(list.GetGearInfo(3));
		// The Uni, Rare and Nor tabs filter by grade A, B and C, each holding one drill here.
		Run("press csPopupGearPopupList.TapUni");
		Assert.Equal("Gear_A_3", list.GetGearInfo(0)["Key"]);
		Assert.Null(list.GetGearInfo(1));
		Run("press csPopupGearPopupList.TapRare");
		Assert.Equal("Gear_B_3", list.GetGearInfo(0)["Key"]);
		Run("press csPopupGearPopupList.TapNor");
		Assert.Equal("Gear_C_3", list.GetGearInfo(0)["Key"]);
		Assert.False(list.mDisableCover[3].activeSelf);
		Assert.True(list.mDisableCover[0].activeSelf);

		Run("press csPopupGearPopupList.ButtonActionClose");
		Assert.False(list.gameObject.activeSelf);

		// Picking the unique drill (the Uni tab's only cell) and equipping it.
		Run("press csPopupRobotInfoManager.ButtonActionGear 0", "press csPopupGearPopupList.TapUni");
		// The pid is read while the list still holds the unique drill, so it can be checked after
		// equipping.
		string pid = list.GetGearInfo(0)["PidKey"];
		Run("press csPopupGearItemListSlot.ButtonActionSelect");
		Assert.False(list.gameObject.activeSelf);
		Assert.True(manager.mGearEquipSetting.mEquipButton.activeInHierarchy);
		Run("press csPopupGearEquipSetting.ButtonActionEquip");
		// Equipping writes three places: the robot's Equip_1 for slot 0, and the gear's Equip and
		// EquipRobotKey, each set to the robot key.
		Assert.Equal(pid, Info.GetRobotInfo("Robo_01", "Equip_1"));
		Assert.Equal("Robo_01", Info.GetGearInfo(pid, "Equip"));
		Assert.Equal("Robo_01", Info.GetGearInfo(pid, "EquipRobotKey"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void EquippedGearIsChangedOrTakenOff()
	{
		Play();
		// An equipped state is set up by hand in the same three fields the equip button writes, so
		// the manager shows it as equipped.
		SetRobot("Robo_01", "Equip_1", "3");
		SetGear("3", "Equip", "Robo_01");
		SetGear("3", "EquipRobotKey", "Robo_01");
		csPopupRobotGearManager manager = Manager();
		Assert.Equal("Gear_03", manager.mRobotInfoMgr.mGearImage[0].sprite.name);

		Run("press csPopupRobotInfoManager.ButtonActionGear 0");
		csPopupGearEquipSetting equip = manager.mGearEquipSetting;
		Assert.True(equip.gameObject.activeInHierarchy);
		Assert.True(equip.mEquipedButtons.activeSelf);
		Assert.Equal("Drill C-3 (+0)", equip.mNameText.text);
		// Change lists the drills; closing the list comes back to the equipped gear.
		Run("press csPopupGearEquipSetting.ButtonActionChange");
		Assert.False(equip.gameObject.activeSelf);
		Run("press csPopupGearPopupList.ButtonActionClose");
		Assert.True(equip.gameObject.activeSelf);

		Run("press csPopupGearEquipSetting.ButtonActionUnEquip");

		// Unequip clears the robot slot and the gear back to "N", and the slot shows the plus icon
		// again.
		Assert.Equal("N", Info.GetRobotInfo("Robo_01", "Equip_1"));
		Assert.Equal("N", Info.GetGearInfo("3", "Equip"));
		Assert.False(equip.gameObject.activeSelf);
		Assert.Equal("Ui_Icon_Plus2", manager.mRobotInfoMgr.mGearImage[0].sprite.name);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void GearAndRobotSkillsAreAddedAndRerolled()
	{
		Play();
		csPopupRobotGearManager manager = Manager();
		Run("press csPopupRobotInfoManager.ButtonActionSkill");
		Assert.True(manager.mRobotSkillInfo.mAddObj.activeSelf);
		// AddClose dismisses the add panel without assigning a skill, so AddSkillKey stays "None".
		Run("press csPopupRobotGearManager.Listener AddClose");
		Assert.False(manager.mRobotSkillInfo.mAddObj.activeSelf);
		Assert.Equal("None", Info.GetRobotInfo("Robo_01", "AddSkillKey"));
		Run("press csPopupRobotInfoManager.ButtonActionSkill", "press csPopupRobotGearManager.Listener AddOk");
		Assert.StartsWith("Skill_", Info.GetRobotInfo("Robo_01", "AddSkillKey"));
		// Once a skill is assigned, the same button opens the info panel instead of the add panel.
		Run("press csPopupRobotInfoManager.ButtonActionSkill");
		Assert.True(manager.mRobotSkillInfo.mInfoObj.activeSelf);
		Run("press csPopupRobotGearManager.Listener InfoClose");
		Assert.False(manager.mRobotSkillInfo.mInfoObj.activeSelf);

		// The gear tab opens on gear pid 1, whose SkillType receives the assigned skill.
		Run("press csPopupRobotGearManager.ButtonActionTapGear", "press csPopupGearInfoManager.ButtonActionSkill");
		Assert.True(manager.mGearInfoMgr.mAddObj.activeSelf);
		Run("press csPopupRobotGearManager.Listener AddOk");
		string skill = Info.GetGearInfo("1", "SkillType");
		Assert.StartsWith("Skill_", skill);
		Assert.Equal(skill, manager.mGearInfoMgr.mSkillText.text);
		Run("press csPopupGearInfoManager.ButtonActionSkill");
		Assert.True(manager.mGearInfoMgr.mInfoObj.activeSelf);
		// InfoOk closes the gear's info panel, and the gear still has a Skill_ key afterwards.
		Run("press csPopupRobotGearManager.Listener InfoOk");
		Assert.False(manager.mGearInfoMgr.mInfoObj.activeSelf);
		Assert.StartsWith("Skill_", Info.GetGearInfo("1", "SkillType"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ---------------------------------------------------------------- selling the gold robot

	[Fact]
	public void SellingTheGoldRobotPaysItsPriceAndDropsIt()
	{
		Play();
		// A level 3 gold robot with no copies, placed in list cell 1.
		AddRobot("Robo_101", "A", 3, 0);
		Manager();
		Select(1);

		Run("press csPopupRobotFluInfo.Listener BuyAccept");

		// Selling deletes the robot record, pays 5000 gold (3000 to 8000) and clears cell 1's
		// selection key.
		Assert.Null(Info.GetRobotInfo("Robo_101"));
		Assert.Equal(8000, Gold);
		Assert.Equal("", ((csPopupManagerItemListSlot)Start.Find("csPopupManagerItemListSlot#1")).mSelectKey);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ---------------------------------------------------------------- robot info, dictionary

	[Fact]
	public void RobotInfoFromTheFieldShowsTheOwnedGrade()
	{
		Play();
		SetRobot("Robo_01", "Grade", "B");

		// The field's robot info button takes the robot key as its argument.
		Run("press csPlayGameController.ButtonActionRobotInfo Robo_01");

		csDictionaryRobotInfo info = (csDictionaryRobotInfo)Start.Find("csDictionaryRobotInfo");
		Assert.Equal("Huez", info.mNameText.text);
		// Ui_Box_Chara2 is the background for the owned grade B, matching the dictionary entry for
		// Robo_B_01.
		Assert.Equal("Ui_Box_Chara2", info.mBgImage.sprite.name);
		Assert.Equal("50 G", info.mLoadageText.text);
		// Escape closes the robot info popup.
		Run("key Escape");
		Assert.Null(Start.Find("csDictionaryRobotInfo"));
	}

	[Fact]
	public void DictionaryListsRobotsAndMaterialsByGrade()
	{
		Play();
		Run("press csPlayGameController.ButtonActionDictionary");
		csDictionaryRobot dictionary = (csDictionaryRobot)Start.Find("csDictionaryRobot");
		csDictionaryRobotList row = (csDictionaryRobotList)Start.Find("csDictionaryRobotList");
		Assert.Equal("Huez", row.mItemName[0].text);

		// Table order: Robo_C_01, Robo_B_01, Robo_A_01, Robo_C_02 ...
		Run("press csDictionaryRobotList.ButtonActionSelect 1");
		csDictionaryRobotInfo info = (csDictionaryRobotInfo)Start.Find("csDictionaryRobotInfo");
		Assert.Equal("Ui_Box_Chara2", info.mBgImage.sprite.name);
		Run("key Escape");

		// The C tab keeps only C robots, so cell 1 is the second C robot.
		Run("press csDictionaryRobot.ButtonActionTap C");
		Assert.Equal("Bolt", ((csDictionaryRobotList)Start.Find("csDictionaryRobotList")).mItemName[1].text);
		// The Mat type with the S tab lists materials; cell 0 is the first of them.
		Run("press csDictionaryRobot.ButtonActionType Mat", "press csDictionaryRobot.ButtonActionTap S", "press csDictionaryRobotList.ButtonActionSelect 0");
		Assert.True(dictionary.mMatInfo.gameObject.activeSelf);
		Assert.Equal("Core 1", dictionary.mMatInfo.mNameText.text);
		Assert.Equal("Core", dictionary.mMatInfo.mTypeText.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ---------------------------------------------------------------- the device upgrade at its top level

	[Fact]
	public void DeviceAtMaxLevelSaysSoWhateverElseIsShort()
	{
		// Auto Unloader at its max level 10; a next level would need 50 of each material, 40 owned.
		Play();
		// Device 1_1 is marked as placed at Level_10 before the shelf's DeviceClick listener opens
		// its info.
		PlayerPrefs.SetString("Device_1_1", "Play");
		PlayerPrefs.SetString("Device_1_1_Level", "Level_10");
		((csShelfController)Start.Find("csShelfController")).Listener("DeviceClick", new Dictionary<string, string>() { { "INFO", "1" } });
		Run("press csDeviceInfo.ButtonActionDevelopPoupp");

		// At max level, the develop button shows the Text1451 message instead of opening the
		// material purchase popup, even though materials are also short.
		Run("press csDeviceInfo.ButtonActionDevelop");

		Assert.Equal(Label("Text1451"), SystemText);
		Assert.False(((csDeviceInfo)Start.Find("csDeviceInfo")).mPopupMatBuy.gameObject.activeSelf);
		// The stored level stays Level_10.
		Assert.Equal("Level_10", PlayerPrefs.GetString("Device_1_1_Level"));
	}
}
