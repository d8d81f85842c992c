/*
 * Drives the play scene through the game's own button handlers, sending command strings to Run,
 * then checks popup text, PlayerPrefs save keys and inventory counts for storage, the production
 * screen's timed jobs, collecting finished jobs and the crafting popups. Each test starts from
 * Play, or from Collect, which calls Play. Play writes the tutorial-done flags and any key/value
 * saves before the scene loads, so the scene reads them as it starts. The static helpers reach
 * gold, gems, the system message and localized labels through the game's singletons. Tests that
 * change a Product table row or PlayerLoop.FrameTime put the old value back in a finally block, so
 * later tests see the original data.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Storage, the production screen and crafting, opened from the play scene.</summary>
public class ProductionTests : GameTest
{
	/// <summary>
	/// Fetched through GetGameInfoController on every access rather than cached, so each read goes
	/// to the controller of the scene loaded by the current test.
	/// </summary>
	static csGameInfoController Info { get { return csGameInfoController.GetGameInfoController(); } }

	/// <summary>
	/// Tests read this after an action to work out the gold spent. For example, the robot craft
	/// takes Play's 3000 down to 2000, a cost of 1000.
	/// </summary>
	static int Gold { get { return csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD); } }

	/// <summary>
	/// GemFinishCostsThePriceOfTheBlocksLeftAndCollects sets the gem count directly and reads it
	/// back here to see what a gem finish cost.
	/// </summary>
	static int Gem { get { return csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM); } }

	/// <summary>
	/// Tests compare this against Label(key) rather than literal text, so the check follows
	/// whatever the current localization returns.
	/// </summary>
	static string SystemText { get { return csPlayGameController.GetPlayGameController().mPopupController.mSystemText.text; } }

	static string Label(string _key) { return LO.UILabelString(_key); }

	/// <summary>The play scene of a player past both tutorials: Robo_01, 40 each of Mat_C_01..03, 3000 gold, 20 gems.</summary>
	static void Play(params string[] _saves)
	{
		// Marks the main tutorial as done.
		PlayerPrefs.SetString("TutorialState", "Y");
		// Marks the production tutorial as done. Without this flag, opening the production screen
		// starts tutorial T_2_1, as FirstOpeningStartsTheProductionTutorial shows.
		PlayerPrefs.SetString("ProduceTuto", "Y");
		// _saves is read as key/value pairs: entry i is a key and entry i + 1 is its value, so
		// callers pass an even number of strings.
		for (int i = 0; i < _saves.Length; i += 2) PlayerPrefs.SetString(_saves[i], _saves[i + 1]);
		// The saves are written before the scene loads so its startup picks them up. The wait then
		// gives the scene one second of game time to settle.
		Run("scene ScenePlay", "wait 1");
	}

	static void SetGold(int _gold)
	{
		// Uses the state type's name as a string, not the enum that Gold reads with. Call it after
		// Play, so it replaces the scene's starting 3000.
		csCashItemInfoManager.GetInstance().SetItemCount("CashStateType_GOLD", _gold);
	}

	/// <summary>
	/// Start.Find looks the popup up by type name. Tests assert null on it to show that the
	/// production screen has closed.
	/// </summary>
	static csPopupProduce Produce() { return (csPopupProduce)Start.Find("csPopupProduce"); }

	/// <summary>
	/// Returns null once the crafting popup is closed, which
	/// OperateOpensCraftingOnTheSlotAndBackReturnsToIt and the robot list test rely on.
	/// </summary>
	static csPopupMakeItem Craft() { return (csPopupMakeItem)Start.Find("csPopupMakeItem"); }

	// ---------------------------------------------------------------- storage

	[Fact]
	public void StorageListsEachTabAndShowsTheSelectedItem()
	{
		Play();
		// Adds 3 cores and a 7-piece robot blueprint so the Core and Blue tabs have an entry to
		// select.
		Info.AddCoreMaterialInfo("Mat_S_01", 3);
		Info.AddBluePrint(new Dictionary<string, string>() { { "Key", "Robot_B" }, { "Type", "Robot" }, { "ItemKey", "Robo_04" }, { "Count", "7" } });

		Run("press csPlayGameController.ButtonActionShowStorage");
		csPopupStorage storage = (csPopupStorage)Start.Find("csPopupStorage");
		// 130 equals the three starting materials at 40 each (120), plus 3 cores, plus 7 blueprint
		// pieces.
		Assert.Equal("130 / 500", storage.mStorageCountText.text);
		// Opening storage selects the first entry of the default tab.
		Assert.Equal("Iron C", storage.mInfoName.text);
		Run("press csPopupStorageItemList#2.ButtonActionSelect");
		Assert.Equal("Copper C", storage.mInfoName.text);
		Assert.Equal("x40", storage.mInfoCount.text);

		// The tab name follows the handler name as its argument.
		Run("press csPopupStorage.ButtonActionTap Core");
		Assert.Equal("Core 1", storage.mInfoName.text);
		Assert.Equal("x3", storage.mInfoCount.text);
		Run("press csPopupStorage.ButtonActionTap Blue");
		Assert.Equal("Crane", storage.mInfoName.text);
		Assert.Equal("x7", storage.mInfoCount.text);
		// Opening storage sets the storage new-item flag to "N".
		Assert.Equal("N", PlayerPrefs.GetString("StorageNewIconState"));
		// Exceptions thrown by handlers during Run are gathered here, so a handler that throws
		// fails the test even when the asserted fields look right.
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ---------------------------------------------------------------- production screen

	/// <summary>The robot slot's operate button, the crafting popup's, back on the production screen.</summary>
	static void StartRobotJob()
	{
		// With Play's stock the job starts. Cancel's test shows what it spends: 20 Mat_C_01 and
		// 1000 gold.
		Run("press csPlayGameController.ButtonActionShowProduct", "press csPopupProduce.ButtonActionOperate", "press csPopupMakeItem.ButtonActionOperate");
	}

	[Fact]
	public void RunningJobCountsUpAndIsReadyAtItsEnd()
	{
		Play();
		StartRobotJob();
		csPopupProduce produce = Produce();
		// The job has just started, so progress reads 0%.
		Assert.Equal("0%", produce.mProceedingPerText.text);
		// 600 s left: four started blocks of 180 s at the robot row's GemPrice 2.
		Assert.Equal("8", produce.mGemPriceText.text);

		// Ten minutes in half-second frames (the countdown ticks on whole seconds).
		PlayerLoop.FrameTime = 0.5f;
		// The finally block puts the frame time back to 1/30 s even if an assertion fails, so
		// later tests run at the normal step.
		try
		{
			// 300 s is half of the 600 s job. The 48–50 range allows for the countdown's
			// whole-second ticks. With 300 s left the price is two 180 s blocks at 2 gems, giving
			// the 4 checked below.
			Run("wait 300");
			// "Y" is the running state of the robot slot.
			Assert.Equal("Y", PlayerPrefs.GetString("ProductRobotState"));
			Assert.InRange(int.Parse(produce.mProceedingPerText.text.TrimEnd('%')), 48, 50);
			Assert.Equal("4", produce.mGemPriceText.text);

			// 310 s more gives 610 s in all, past the 600 s end.
			Run("wait 310");
		}
		finally { PlayerLoop.FrameTime = 1f / 30f; }
		// At its end the slot turns "Complete", and the running slot's operate button gives way to
		// the complete button.
		Assert.Equal("Complete", PlayerPrefs.GetString("ProductRobotState"));
		Assert.True(produce.mCompleteButton.activeSelf);
		Assert.False(produce.mIngOperateButton.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void FirstOpeningStartsTheProductionTutorial()
	{
		// Only TutorialState is set, so ProduceTuto stays unset, unlike in Play.
		PlayerPrefs.SetString("TutorialState", "Y");
		Run("scene ScenePlay", "wait 1");

		Run("press csPlayGameController.ButtonActionShowProduct");

		Assert.True(csPlayGameController.GetPlayGameController().GetTutorialState());
		Assert.Equal("T_2_1", csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex);
	}

	[Fact]
	public void OperateOpensCraftingOnTheSlotAndBackReturnsToIt()
	{
		// Index 3 opens the screen on the material slot; CollectDeliversEachKindOfJob uses slot 3
		// for materials and slot 2 for blueprints.
		Play("ProduceSelectIndex", "3");
		Run("press csPlayGameController.ButtonActionShowProduct");
		Assert.Equal(Label("Text460"), Produce().mInfoText.text);
		// A swipe to the right brings the slot before, blueprints.
		Swipe("csPopupProduce", 300);
		Assert.Equal(Label("Text461"), Produce().mInfoText.text);

		Run("press csPopupProduce.ButtonActionOperate");
		// Operate closes the production screen while crafting is open.
		Assert.Null(Produce());
		Assert.Equal(Label("Text539"), Craft().mTitleText.text);
		// The slot reached by the swipe is saved as the selected index.
		Assert.Equal("2", PlayerPrefs.GetString("ProduceSelectIndex"));

		// Back reopens the production screen on the slot it left from.
		Run("press csPopupMakeItem.ButtonActionBack");
		Assert.Null(Craft());
		Assert.Equal(Label("Text461"), Produce().mInfoText.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void GemFinishCostsThePriceOfTheBlocksLeftAndCollects()
	{
		Play();
		StartRobotJob();
		// 100 s into the 600 s job.
		Run("wait 100");
		csCashItemInfoManager.GetInstance().SetItemCount("CashStateType_GEM", 5);

		// About 500 s left: three blocks of 180 s at 2 gems, more than the 5 owned.
		Run("press csPopupProduce.ButtonActionGemDone");
		// With too few gems the finish is refused and the job keeps running.
		Assert.Equal(Label("Text1216"), SystemText);
		Assert.Equal("Y", PlayerPrefs.GetString("ProductRobotState"));

		csCashItemInfoManager.GetInstance().SetItemCount("CashStateType_GEM", 20);
		// The second press asks for confirmation, and the notice's OK confirms it. The finish
		// takes 6 gems, so 20 − 6 = 14.
		Run("press csPopupProduce.ButtonActionGemDone", "press csPopupController.ButtonActionNoticeOk");
		Assert.Equal(14, Gem);
		Assert.Equal("N", PlayerPrefs.GetString("ProductRobotState"));
		// The finished robot is collected at once, so the robot list grows from Robo_01 alone to
		// two keys.
		Assert.Equal(2, Info.GetRobotCount());
		Assert.True(Produce().mProduceDone.gameObject.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void CancelIdlesTheSlotAndRefundsNothing()
	{
		Play();
		StartRobotJob();

		// Cancelling right after the start.
		Run("press csPopupProduce.ButtonActionCancel");

		Assert.Equal("N", PlayerPrefs.GetString("ProductRobotState"));
		Assert.True(Produce().mOperateButton.activeSelf);
		// 40 − 20 = 20 Mat_C_01 and 3000 − 1000 = 2000 gold show that the recipe's cost stays
		// spent.
		Assert.Equal(20, Info.GetMaterialCount("Mat_C_01"));
		Assert.Equal(2000, Gold);
		Assert.Equal(1, Info.GetRobotCount());
	}

	// ---------------------------------------------------------------- collect

	/// <summary>Opens the production screen on a slot whose job has finished and collects it.</summary>
	static csPopupProduceDone Collect(int _slot, params string[] _saves)
	{
		// The slot index is written after Play's scene load. The production screen reads it when
		// it opens.
		Play(_saves);
		PlayerPrefs.SetString("ProduceSelectIndex", _slot.ToString());
		Run("press csPlayGameController.ButtonActionShowProduct", "press csPopupProduce.ButtonActionComplete");
		// The done popup stays reachable through this field after later presses, which
		// CollectedRobotIsNewOrACopyAndOpensInTheCapsule uses.
		return Produce().mProduceDone;
	}

	static int RobotsAndCopies()
	{
		int all = 0;
		// Each robot key counts as one, plus its Count field of extra copies. Robo_01 with Count
		// "0" gives 1. One more draw gives 2 whether it adds a new key (1 + 1) or a copy (one key
		// with Count "1"), so the tally does not tell which happened.
		for (int i = 0; i < Info.GetRobotCount(); i++) all += 1 + int.Parse(Info.GetRobotInfo(Info.GetRobotKey(i), "Count"));
		return all;
	}

	[Fact]
	public void CollectedRobotIsNewOrACopyAndOpensInTheCapsule()
	{
		// Normal odds at 100% make every draw grade normal.
		csPopupProduceDone done = Collect(0, "ProductRobotState", "Complete", "ProductRobotNorPer", "Per_100", "ProductRobotRarePer", "Per_0",
			"ProductRobotUniPer", "Per_0");
		Assert.Equal(2, RobotsAndCopies());
		// Pressing Complete again after closing draws another robot, taking the tally to 3.
		Run("press csPopupProduceDone.ButtonActionClose", "press csPopupProduce.ButtonActionComplete");
		Assert.Equal(3, RobotsAndCopies());
		Assert.Equal("NORMAL", done.mGradeName.text);

		// Touching the capsule, then the listener's OpenDone event, switches the popup from the
		// capsule to the info panel.
		Run("press csPopupProduceDone.ButtonActionTouch", "press csPopupProduceDone.Listener OpenDone");
		Assert.True(done.mInfoObj.activeSelf);
		Assert.False(done.mCapsuleObj.activeSelf);
		// Close hides the whole done popup.
		Run("press csPopupProduceDone.ButtonActionClose");
		Assert.False(done.gameObject.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	static Dictionary<string, string> ProductRow(string _key)
	{
		// Tests that write into this row restore the old value in a finally block.
		return csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Product, _key);
	}

	[Fact]
	public void RobotDrawLeavesOutShopRobotsNotBought()
	{
		// Robo_02 is sold in the shop; a produce flag alone does not make it a candidate.
		Collect(0, "ProductRobotState", "Complete", "ProductRobotNorPer", "Per_100", "ProductRobotRarePer", "Per_0", "ProductRobotUniPer", "Per_0",
			"Produce_Robot_Robo_C_02", "Y");
		// Twenty more draws after Collect's first one.
		for (int i = 0; i < 20; i++) Run("press csPopupProduce.ButtonActionComplete");

		Assert.Null(Info.GetRobotInfo("Robo_02"));
		// 1 starting robot + 1 from Collect + 20 draws = 22.
		Assert.Equal(22, RobotsAndCopies());
	}

	[Fact]
	public void RobotTypeDrawOnADISRowTakesEveryType()
	{
		// A three-value row weighs types D, I and S: here half D (Robo_A_09, opened by its produce
		// flag), half I (Robo_A_15).
		Dictionary<string, string> row = ProductRow("Robot_01");
		// Kept so the finally block can restore the row.
		string sort = row["ASortPer"];
		row["ASortPer"] = "50-50-0";
		try
		{
			// Unique odds at 100% make every draw grade A.
			Collect(0, "ProductRobotState", "Complete", "ProductRobotNorPer", "Per_0", "ProductRobotRarePer", "Per_0", "ProductRobotUniPer", "Per_100",
				"Produce_Robot_Robo_A_09", "Y");
			for (int i = 0; i < 10; i++) Run("press csPopupProduce.ButtonActionComplete");
		}
		finally { row["ASortPer"] = sort; }

		Assert.Equal("A", Info.GetRobotInfo("Robo_09", "Grade"));
		Assert.Equal("A", Info.GetRobotInfo("Robo_15", "Grade"));
	}

	[Fact]
	public void CollectedRobotBlueprintUnlocksItsRobotForCraftingAndTheDraw()
	{
		// Slot 2 finishes a robot blueprint job for Robo_07.
		Collect(2, "ProductBluePrintState", "Complete", "ProductBluePrintKey", "Robo_07", "ProductBluePrintType", "Robot",
			"ProductRobotNorPer", "Per_100", "ProductRobotRarePer", "Per_0", "ProductRobotUniPer", "Per_0");
		Run("press csPopupProduceDone.ButtonActionClose");
		OpenCraft(0);
		Run("press csPopupMakeItem.ButtonActionRobotList");
		// Index 4 is the same entry that RobotListUnlocksBoughtAndProducedRobotsOnly expects to
		// unlock for Robo_07.
		Assert.False(((csOperateRobotList)Start.Find("csOperateRobotList")).mLockObjList[4].activeSelf);

		// Robo_07 (grade C) now joins the grade-C draw.
		PlayerPrefs.SetString("ProduceSelectIndex", "0");
		Run("press csPlayGameController.ButtonActionShowProduct");
		for (int i = 0; i < 20; i++) Run("press csPopupProduce.ButtonActionComplete");
		// Checks that Robo_07's Count field has moved off "0".
		Assert.NotEqual("0", Info.GetRobotInfo("Robo_07", "Count"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Theory]
	[InlineData(1, "Gear", "ProductGearState", "ProductGearKey", "Gear_02")]
	[InlineData(2, "Blueprint", "ProductBluePrintState", "ProductBluePrintKey", "Robo_04")]
	[InlineData(3, "Material", "ProductMaterialState", "ProductMaterialKey", "Mat_B_02")]
	[InlineData(3, "Energy", "ProductMaterialState", "ProductMaterialKey", "Energy")]
	[InlineData(4, "ExGear", "ProductExGearState", "ProductExGearKey", "Gear_S_27")]
	public void CollectDeliversEachKindOfJob(int _slot, string _kind, string _stateKey, string _itemKey, string _item)
	{
		// The saves for every kind are passed together. All-rare gear odds and a material count of
		// 5 are the values the gear and material branches check.
		csPopupProduceDone done = Collect(_slot, _stateKey, "Complete", _itemKey, _item, "ProductGearNorPer", "Per_0", "ProductGearRarePer", "Per_100",
			"ProductGearUniPer", "Per_0", "ProductBluePrintType", "Robot", "ProductMaterialCount", "Count_5");

		// Collecting puts the slot's state back to "N".
		Assert.Equal("N", PlayerPrefs.GetString(_stateKey));
		Assert.True(done.gameObject.activeSelf);
		if (_kind == "Gear")
		{
			// The collected gear is expected at gear index 5.
			Dictionary<string, string> gear = Info.GetGearInfo(Info.GetGearPid(5));
			Assert.Equal("B", gear["Grade"]);
			Assert.Equal("2", gear["GearType"]);
		}
		else if (_kind == "Blueprint")
		{
			Assert.Equal("B", Info.GetRobotInfo("Robo_04", "Grade"));
		}
		else if (_kind == "Material")
		{
			Assert.Equal(5, Info.GetMaterialCount("Mat_B_02"));
		}
		else if (_kind == "Energy")
		{
			Assert.Equal("205", csPlayGameController.GetPlayGameController().GetCurrentEnergy());
		}
		else
		{
			Assert.Equal("Gear_S_27", Info.GetGearInfo(Info.GetGearPid(5))["Key"]);
			Assert.Equal("S", Info.GetGearInfo(Info.GetGearPid(5))["Grade"]);
		}
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void WithStorageFullTheResultGoesToTheMail()
	{
		// Signs in first so the overflow is delivered as mail through the server data checked
		// below.
		SignIn();
		// 120 held + 400 collected = 520, more than the 500 slots.
		csPopupProduceDone done = Collect(3, "ProductMaterialState", "Complete", "ProductMaterialKey", "Mat_B_02", "ProductMaterialCount", "Count_400",
			"StorageSlotMaxCount", "Count_500");

		// Nothing is added to storage.
		Assert.Equal(0, Info.GetMaterialCount("Mat_B_02"));
		Assert.Equal(Label("Text1326"), SystemText);
		Assert.Equal("Y", PlayerPrefs.GetString("MenuNewIconState"));
		// The mail entry carries the item key and count in the server's JSON file.
		Assert.Contains("\"Key\":\"Mat_B_02\",\"Count\":\"400\"", File.ReadAllText(Path.Combine(DataPath, "server", "gameserver.json")));
		Assert.True(done.gameObject.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ---------------------------------------------------------------- crafting

	static void OpenCraft(int _mode)
	{
		// The mode picks the crafting kind, as the tests use it: 0 robot, 1 gear, 2 blueprint, 3
		// material or energy, 4 event gear.
		Run("press csPlayGameController.ButtonActionShowGearOperate " + _mode);
	}

	/// <summary>The bonus slot's picker: the tab, then the first row's material at the slider amount.</summary>
	static void PickBonus(string _slotButton, string _tab, int _count)
	{
		// The tab name is appended to the handler name without a space, for example
		// ButtonActionTapCore.
		Run("press csPopupMakeItem." + _slotButton, "press csOperateMaterialPopup.ButtonActionTap" + _tab);
		// The slider value is set directly. Then SliderCount runs so the popup takes up the amount
		// before OK.
		Craft().mMaterialPopup.mCountSlider.value = _count;
		Run("press csOperateMaterialPopup.SliderCount", "press csOperateMaterialPopup.ButtonActionOk");
	}

	[Fact]
	public void RobotCraftTakesMaterialsGoldAndBonusAndSavesTheRaisedOdds()
	{
		Play();
		// 5 cores, so 2 can be spent and 3 stay.
		Info.AddCoreMaterialInfo("Mat_S_01", 5);
		OpenCraft(0);

		// Core 1 adds 1 % rare and 0.3 % unique a piece; two of them leave 100 - 11 - 1.6 normal.
		PickBonus("ButtonActionPlusFirst", "Core", 2);
		Assert.Equal("87.4%", Craft().mGradePerText[0].text);
		Run("press csPopupMakeItem.ButtonActionOperate");

		Assert.Equal("Y", PlayerPrefs.GetString("ProductRobotState"));
		// The odds are saved as "Per_"-prefixed strings for the draw when the job is collected.
		Assert.Equal("Per_87.4", PlayerPrefs.GetString("ProductRobotNorPer"));
		Assert.Equal("Per_11", PlayerPrefs.GetString("ProductRobotRarePer"));
		Assert.Equal("Per_1.6", PlayerPrefs.GetString("ProductRobotUniPer"));
		// The bonus material's key is saved with the job.
		Assert.Equal("Mat_S_01", PlayerPrefs.GetString("Operate_Robot_Add_Key_0"));
		// 5 − 2 = 3 cores.
		Assert.Equal(3, Info.GetCoreMaterialCount("Mat_S_01"));
		// The recipe takes 20 Mat_C_02, leaving 40 − 20 = 20.
		Assert.Equal(20, Info.GetMaterialCount("Mat_C_02"));
		Assert.Equal(2000, Gold);
		// A successful craft returns to the production screen.
		Assert.NotNull(Produce());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void BonusPickerCoveredWithoutCoresOpensOnceThereAreSome()
	{
		Play();
		OpenCraft(0);
		Run("press csPopupMakeItem.ButtonActionPlusFirst");
		// With no cores the picker is covered.
		Assert.True(Craft().mMaterialPopup.mSelectCover.activeSelf);
		Run("press csOperateMaterialPopup.ButtonActionClose");

		// Reopening the picker after adding cores shows the new stock without reopening crafting.
		Info.AddCoreMaterialInfo("Mat_S_01", 5);
		PickBonus("ButtonActionPlusFirst", "Core", 2);
		Assert.False(Craft().mMaterialPopup.mSelectCover.activeSelf);
		Assert.Equal("87.4%", Craft().mGradePerText[0].text);
	}

	[Fact]
	public void RobotCraftShortOfMaterialsOffersThemAndShortOfGoldSaysSo()
	{
		Play();
		// Leaves 10 Mat_C_03.
		Info.SubMaterialInfo("Mat_C_03", 30);
		OpenCraft(0);
		Run("press csPopupMakeItem.ButtonActionOperate");
		csOperateMatSale sale = Craft().mMatSalePopup;
		Assert.True(sale.gameObject.activeSelf);
		// A single entry is shown, for the one material that is short.
		Assert.Equal("x10", sale.mItemCount[0].text);
		Assert.False(sale.mItemObj[1].activeSelf);

		// The shop button closes the offer and opens the shop.
		Run("press csOperateMatSale.ButtonActionShop");
		Assert.False(sale.gameObject.activeSelf);
		Assert.NotNull(Start.Find("csShopController"));

		// Restores 40 Mat_C_03, so only gold is short: 999 against the 1000 the craft costs.
		Info.AddMaterialInfo("Mat_C_03", 30);
		SetGold(999);
		OpenCraft(0);
		Run("press csPopupMakeItem.ButtonActionOperate");
		Assert.Equal(Label("Text1265"), SystemText);
		// The state key is never written, so it reads "".
		Assert.Equal("", PlayerPrefs.GetString("ProductRobotState"));
		// A refused craft takes no materials.
		Assert.Equal(40, Info.GetMaterialCount("Mat_C_01"));
		Assert.Equal(999, Gold);
	}

	[Fact]
	public void GearCraftTakesTheBonusMaterialOnceAndSavesItsOdds()
	{
		Play();
		OpenCraft(1);
		PickBonus("ButtonActionPlusFirst", "Nor", 5);
		Run("press csPopupMakeItem.ButtonActionOperate");

		Assert.Equal("Y", PlayerPrefs.GetString("ProductGearState"));
		Assert.Equal("Gear_01", PlayerPrefs.GetString("ProductGearKey"));
		// Gear jobs save "Time_300".
		Assert.Equal("Time_300", PlayerPrefs.GetString("ProductGearEndTime"));
		// Iron C adds 0.1 % rare a piece: 80-17-3 becomes 79.5-17.5-3.
		Assert.Equal("Per_79.5", PlayerPrefs.GetString("ProductGearNorPer"));
		Assert.Equal("Per_17.5", PlayerPrefs.GetString("ProductGearRarePer"));
		// 10 for the recipe and 5 as the bonus.
		Assert.Equal(25, Info.GetMaterialCount("Mat_C_01"));
		// The gear recipe takes 10 Mat_C_02, leaving 30.
		Assert.Equal(30, Info.GetMaterialCount("Mat_C_02"));
		// 3000 − 2500 = 500 gold.
		Assert.Equal(2500, Gold);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	static void AddBluePrint(string _key, string _type, string _item, int _count)
	{
		Info.AddBluePrint(new Dictionary<string, string>() { { "Key", _key }, { "Type", _type }, { "ItemKey", _item }, { "Count", _count.ToString() } });
	}

	[Fact]
	public void BlueprintOfTheChosenGradeSpendsItsPiecesAndGold()
	{
		Play();
		AddBluePrint("Gear_B", "Gear", "Gear_B_1", 25);
		OpenCraft(2);
		// Picks the gear blueprint type and then grade B.
		Run("press csPopupMakeItem.ButtonActionBlueType Gear", "press csOperateBluePrintPopup.ButtonActionSelectGrade B");
		// 25 owned against 20 needed.
		Assert.Equal("25/20", Craft().mBluePrintController.mDrawCount.text);

		Run("press csPopupMakeItem.ButtonActionOperate");

		Assert.Equal("Y", PlayerPrefs.GetString("ProductBluePrintState"));
		Assert.Equal("Gear_B_1", PlayerPrefs.GetString("ProductBluePrintKey"));
		Assert.Equal("Gear", PlayerPrefs.GetString("ProductBluePrintType"));
		Assert.Equal("Time_1200", PlayerPrefs.GetString("ProductBluePrintEndTime"));
		// 25 − 20 = 5 pieces left.
		Assert.Equal("5", Info.GetBluePrintItemCount("Gear_B_1"));
		// The blueprint costs 1000 gold.
		Assert.Equal(2000, Gold);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Theory]
	[InlineData(5, 3000, "Text1383")]
	[InlineData(10, 999, "Text1265")]
	public void BlueprintShortageNamesWhatIsShort(int _pieces, int _gold, string _text)
	{
		Play();
		AddBluePrint("Robot_C", "Robot", "Robo_01", _pieces);
		SetGold(_gold);
		OpenCraft(2);

		Run("press csPopupMakeItem.ButtonActionOperate");

		Assert.Equal(Label(_text), SystemText);
		Assert.Equal("", PlayerPrefs.GetString("ProductBluePrintState"));
		// A refused craft leaves the pieces as they were.
		Assert.Equal(_pieces.ToString(), Info.GetBluePrintItemCount("Robo_01"));
	}

	[Fact]
	public void MaterialBatchTakesGoldAndMaterialsForTheChosenCount()
	{
		Play();
		OpenCraft(3);
		csOperateMatPopup mat = Craft().mMaterialController;
		// Iron B: 10 Iron C and 100 gold each; 40 Iron C make at most 4.
		Assert.Equal("4", mat.mCountMaxText.text);
		// Three steps up and one down settle on 2, which at 100 gold each shows 200.
		Run("press csOperateMatPopup.ButtonActionCountUp", "press csOperateMatPopup.ButtonActionCountUp", "press csOperateMatPopup.ButtonActionCountUp",
			"press csOperateMatPopup.ButtonActionCountDown");
		Assert.Equal("200", Craft().mGoldText.text);

		Run("press csPopupMakeItem.ButtonActionOperate");

		Assert.Equal("Mat_B_01", PlayerPrefs.GetString("ProductMaterialKey"));
		Assert.Equal("Count_2", PlayerPrefs.GetString("ProductMaterialCount"));
		Assert.Equal("Time_120", PlayerPrefs.GetString("ProductMaterialEndTime"));
		// 2 × 10 = 20 Iron C taken from 40.
		Assert.Equal(20, Info.GetMaterialCount("Mat_C_01"));
		// 3000 − 200 = 2800.
		Assert.Equal(2800, Gold);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void MaterialBatchIsBoundByTheGoldOwned()
	{
		Play();
		SetGold(250);
		OpenCraft(3);
		// 40 Iron C would make 4; 250 gold pays for 2.
		Assert.Equal("2", Craft().mMaterialController.mCountMaxText.text);
		// Three steps up stop at the maximum of 2.
		Run("press csOperateMatPopup.ButtonActionCountUp", "press csOperateMatPopup.ButtonActionCountUp", "press csOperateMatPopup.ButtonActionCountUp");

		Run("press csPopupMakeItem.ButtonActionOperate");

		Assert.Equal("Count_2", PlayerPrefs.GetString("ProductMaterialCount"));
		// 250 − 2 × 100 = 50.
		Assert.Equal(50, Gold);
	}

	[Fact]
	public void MaterialBatchOfTwoMaterialsIsBoundAndPaidByEach()
	{
		Dictionary<string, string> row = ProductRow("Mat_B_01");
		string need = row["NeedMaterial"], value = row["MaterialValue"];
		// Makes the row ask for two materials, taking 10 of the first and 20 of the second per
		// unit.
		row["NeedMaterial"] = "Mat_C_01-Mat_C_02";
		row["MaterialValue"] = "10-20";
		try
		{
			Play();
			OpenCraft(3);
			// 40 Iron C cover 4, 40 Plastic C only 2.
			Assert.Equal("2", Craft().mMaterialController.mCountMaxText.text);
			Run("press csOperateMatPopup.ButtonActionCountUp", "press csOperateMatPopup.ButtonActionCountUp", "press csOperateMatPopup.ButtonActionCountUp");
			Run("press csPopupMakeItem.ButtonActionOperate");
		}
		finally { row["NeedMaterial"] = need; row["MaterialValue"] = value; }

		Assert.Equal("Count_2", PlayerPrefs.GetString("ProductMaterialCount"));
		// 40 − 2 × 10 = 20 and 40 − 2 × 20 = 0.
		Assert.Equal(20, Info.GetMaterialCount("Mat_C_01"));
		Assert.Equal(0, Info.GetMaterialCount("Mat_C_02"));
	}

	[Fact]
	public void GradeAMaterialShortageAfterAGoldShortageSaysMaterials()
	{
		Play();
		SetGold(999);
		OpenCraft(0);
		Run("press csPopupMakeItem.ButtonActionOperate");
		// This message must not carry over to the next refusal.
		Assert.Equal(Label("Text1265"), SystemText);

		// Iron A needs 10 Iron B, of which there are none; 999 gold covers its 300.
		OpenCraft(3);
		// Switches the material row to grade A before operating.
		Run("press csOperateMatPopup.ButtonActionGradeA", "press csPopupMakeItem.ButtonActionOperate");
		Assert.Equal(Label("Text1383"), SystemText);
	}

	/// <summary>A swipe over a carousel: the touch lands, its event trigger reports TouchBegan, the finger moves by _dx.</summary>
	static void Swipe(string _target, float _dx)
	{
		// The drag moves horizontally from 640,360 to 640 + _dx, and the target's listener gets
		// TouchBegan so the carousel registers the touch. A positive _dx is a swipe to the right.
		Run("drag 640 360 " + (640 + _dx) + " 360 " + _target + ".Listener TouchBegan");
	}

	[Fact]
	public void GradeAEnergyIsBoundAndPaidByItsMaterialsWithoutGold()
	{
		Play();
		// Three each of Mat_A_01 to Mat_A_06.
		for (int i = 1; i <= 6; i++) Info.AddMaterialInfo("Mat_A_0" + i, 3);
		SetGold(0);
		OpenCraft(3);
		// A swipe to the right goes back from the first entry to the last, energy.
		Swipe("csPopupMakeItem", 300);
		Assert.Equal("<color=#608394FF>" + Label("Text381") + "</color>", Craft().mMatListNameText[0].text);
		Run("press csOperateMatPopup.ButtonActionGradeA");
		// Three of each material allow 3 energy, with no gold at all.
		Assert.Equal("3", Craft().mMaterialController.mCountMaxText.text);

		Run("press csOperateMatPopup.ButtonActionCountUp", "press csOperateMatPopup.ButtonActionCountUp", "press csPopupMakeItem.ButtonActionOperate");

		Assert.Equal("Energy", PlayerPrefs.GetString("ProductMaterialKey"));
		Assert.Equal("Count_2", PlayerPrefs.GetString("ProductMaterialCount"));
		// Each unit takes one of each material: 3 − 2 = 1.
		Assert.Equal(1, Info.GetMaterialCount("Mat_A_01"));
		Assert.Equal(1, Info.GetMaterialCount("Mat_A_06"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void ExGearDrawsTwoMaterialsOnceAndMakesAnEventGear()
	{
		Play("ExEventKey", "2");
		OpenCraft(4);
		// The two material keys are drawn when crafting opens and saved, one of grade B and one of
		// grade A.
		string b = PlayerPrefs.GetString("ExmNeedMatKey_0"), a = PlayerPrefs.GetString("ExmNeedMatKey_1");
		Assert.StartsWith("Mat_B_0", b);
		Assert.StartsWith("Mat_A_0", a);
		Run("press csPopupMakeItem.ButtonActionOperate");
		csOperateMatSale sale = Craft().mMatSalePopup;
		// Nothing of either is held, so the full 50 and 30 are offered.
		Assert.Equal("x50", sale.mItemCount[0].text);
		Assert.Equal("x30", sale.mItemCount[1].text);
		Assert.False(sale.mItemObj[2].activeSelf);

		Run("press csPopupMakeItem.ButtonActionClose", "press csPopupMakeItem.ButtonActionClose");
		Info.AddEtcMaterialInfo("Mat_SS_01", 1);
		// Adds exactly what the two drawn keys need, so reopening must keep the same keys.
		Info.AddMaterialInfo(b, 50);
		Info.AddMaterialInfo(a, 30);
		// The event gear takes all 5000 gold.
		SetGold(5000);
		OpenCraft(4);
		Run("press csPopupMakeItem.ButtonActionOperate");

		Assert.Equal("Y", PlayerPrefs.GetString("ProductExGearState"));
		// Event 2 makes one of Gear_S_31..35.
		Assert.InRange(int.Parse(PlayerPrefs.GetString("ProductExGearKey").Replace("Gear_S_", "")), 31, 35);
		// Crafting sets the drawn-key state to "N".
		Assert.Equal("N", PlayerPrefs.GetString("ExGearMatKeyState"));
		Assert.Equal(0, Info.GetEtcMaterialCount("Mat_SS_01"));
		Assert.Equal(0, Info.GetMaterialCount(b));
		Assert.Equal(0, Info.GetMaterialCount(a));
		Assert.Equal(0, Gold);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void GearBlueprintCarouselNamesEachSlotsGear()
	{
		Play();
		OpenCraft(2);
		Run("press csPopupMakeItem.ButtonActionBlueType Gear");

		string blueprint = "<color=#608394FF>" + Label("Text431") + "</color>";
		Assert.Equal("Scoop C-1" + blueprint, Craft().mMatListNameText[0].text);
		Assert.Equal("Sensor C-2" + blueprint, Craft().mMatListNameText[1].text);
		Assert.Equal("Battery C-24" + blueprint, Craft().mMatListNameText[4].text);
		// No gear blueprint pieces are held against 10 needed.
		Assert.Equal("0/10", Craft().mBluePrintController.mDrawCount.text);
	}

	[Fact]
	public void RobotListUnlocksBoughtAndProducedRobotsOnly()
	{
		// Robo_13 bought in the shop (its package), Robo_07 made producible; Robo_02 (a shop robot) only flagged.
		Play("Produce_Robot_Robo_C_07", "Y", "Produce_Robot_Robo_C_02", "Y");
		// Makes store purchases succeed, so the package buy below completes.
		StorePays();
		// The short wait lets the purchase finish before the shop closes.
		Run("press csPlayGameController.ButtonActionShop 0", "press csShopPackage.ButtonActionBuy quaretra_package_electronic", "wait 0.1",
			"press csShopController.ButtonActionClose");
		OpenCraft(0);

		Run("press csPopupMakeItem.ButtonActionRobotList");

		List<GameObject> locks = ((csOperateRobotList)Start.Find("csOperateRobotList")).mLockObjList;
		// Entries 6 and 4 unlock for the bought and the producible robot. Entries 1 and 0 stay
		// locked, so a produce flag alone unlocks nothing.
		Assert.False(locks[6].activeSelf);
		Assert.False(locks[4].activeSelf);
		Assert.True(locks[1].activeSelf);
		Assert.True(locks[0].activeSelf);
		Run("press csPopupMakeItem.ButtonActionClose");
		// Close shuts the robot list only, and crafting stays open.
		Assert.Null(Start.Find("csOperateRobotList"));
		Assert.NotNull(Craft());
	}

	[Fact]
	public void MaterialCardAndGradeSwitch()
	{
		Play();
		OpenCraft(3);
		Run("press csPopupMakeItem.ButtonActionMatInfoPopup 0");
		csDictionaryInfo card = Craft().mMatInfoPopup;
		Assert.True(card.gameObject.activeInHierarchy);
		Assert.Equal("Iron C", card.mNameText.text);
		Assert.Equal("x40", card.mCountText.text);

		// Close shuts the info card first and leaves crafting open.
		Run("press csPopupMakeItem.ButtonActionClose");
		Assert.False(card.gameObject.activeSelf);
		// Grade A swaps the first row's image to the grade A material.
		Run("press csPopupMakeItem.ButtonActionGrade A");
		Assert.Equal("Oper_material_13", Craft().mMatListImage[0].sprite.name);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
