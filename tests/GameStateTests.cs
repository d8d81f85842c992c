/*
 * Exercises the saved inventory controller and the currency manager directly, without scenes. Each
 * test calls their methods on a fresh first-run save and asserts counts, slot order and save
 * flags. The first test also restarts the game on the same data folder to check what a reload
 * keeps.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>The saved inventory: robots, materials, map progress and the storage cap.</summary>
public class GameInfoControllerTests : GameTest
{
	/// <summary>
	/// Builds a level-0, grade-C robot record that is neither deployed nor broken, so records
	/// differ only by key.
	/// </summary>
	static Dictionary<string, string> Robot(string key)
	{
		return new Dictionary<string, string>() { { "Key", key }, { "Level", "0" }, { "AddSkillKey", "None" }, { "Grade", "C" },
			{ "Origin", "C" }, { "BattleState", "N" }, { "RefresehTime", "0" }, { "BrokenState", "N" }, { "Count", "0" } };
	}

	[Fact]
	public void RobotCreateUpdateRemoveSurvivesRestart()
	{
		csGameInfoController info = csGameInfoController.GetGameInfoController();
		info.SaveCreateRobotInfo(Robot("Robo_07"), true);
		info.SaveCreateRobotInfo(Robot("Robo_09"), true);
		info.SetRobotInfo("Robo_07", "Level", "3");
		info.RemoveRobotInfo("Robo_09");
		info.SetRobotInfo("Robo_07", "BattleState", "Y", false, true);

		// Stopping and booting again on the same folder makes the reads below come from what was
		// written to disk.
		Start.Stop();
		Start.Boot(DataPath);
		// Clearing the cached controller makes the reads below go through one fetched after the
		// restart.
		csGameInfoController._instance = null;
		info = csGameInfoController.GetGameInfoController();

		Assert.Equal(1, info.GetRobotCount());
		Assert.Equal("3", info.GetRobotInfo("Robo_07", "Level"));
		Assert.Null(info.GetRobotInfo("Robo_09"));
		// A robot that was on the field when the game stopped is back in its slot.
		Assert.Equal("N", info.GetRobotInfo("Robo_07", "BattleState"));
	}

	[Fact]
	public void DeployedRobotMovesToTheEndOfTheSlotList()
	{
		csGameInfoController info = csGameInfoController.GetGameInfoController();
		info.SaveCreateRobotInfo(new List<Dictionary<string, string>>() { Robot("Robo_01"), Robot("Robo_02") }, true);

		// Deploying Robo_01 out of [Robo_01, Robo_02] leaves Robo_02 at slot 0, so slot indexes
		// shift when a robot goes out.
		info.SetRobotInfo("Robo_01", "BattleState", "Y", false, true);

		Assert.Equal("Robo_02", info.GetRobotKey(0));
		Assert.Equal("Robo_01", info.GetRobotKey(1));
	}

	[Fact]
	public void MaterialOverdrawIsRefused()
	{
		csGameInfoController info = csGameInfoController.GetGameInfoController();
		info.AddMaterialInfo("Mat_C_01", 40);

		// Asking 41 of the 40 held is refused as a whole rather than clamped to zero.
		info.SubMaterialInfo("Mat_C_01", 41);
		Assert.Equal(40, info.GetMaterialCount("Mat_C_01"));

		// Taking exactly all 40 removes the material kind too, so the kind count falls to 0.
		info.SubMaterialInfo("Mat_C_01", 40);
		Assert.Equal(0, info.GetMaterialCount("Mat_C_01"));
		Assert.Equal(0, info.GetMaterialTypeCount());
	}

	[Fact]
	public void EveryStoredKindCountsAgainstTheStorageCap()
	{
		csGameInfoController info = csGameInfoController.GetGameInfoController();
		info.AddMaterialInfo("Mat_C_01", 300);
		info.AddCoreMaterialInfo("Mat_S_01", 100);
		info.AddEtcMaterialInfo("Mat_R_1", 50);
		info.AddBluePrint(new Dictionary<string, string>() { { "Key", "Robot_C" }, { "Type", "Robot" }, { "ItemKey", "Robo_02" }, { "Count", "50" } });

		// 300 materials + 100 core + 50 other + 50 blueprints = 500: each kind adds its full count
		// to the total.
		Assert.Equal(500, info.AllMaterialCount());
	}

	[Fact]
	public void TenOuncesOnTheFirstMapOpenTheSecond()
	{
		csGameInfoController info = csGameInfoController.GetGameInfoController();
		// Nine ounces on Map01 is one short of the ten that open Map02.
		info.SetCurrentOunce(9, true);
		Assert.NotEqual("Y", csPlayerSecure.GetInstance().GetString("MapOpenState_02"));

		info.SetCurrentOunce(10, true);
		// A lower ounce set afterwards leaves the recorded maximum of 10 in place.
		info.SetCurrentOunce(4);

		Assert.Equal(10, info.GetMaxOunce("Map01"));
		Assert.Equal("Y", csPlayerSecure.GetInstance().GetString("MapOpenState_02"));
		Assert.Equal("Map02", info.GetMaxMapKey());
		Assert.Equal("Y", csPlayerSecure.GetInstance().GetString("MapOpenMsgState"));
		Assert.Equal("Y", csPlayerSecure.GetInstance().GetString("FirstMapEventState"));
	}
}

/// <summary>The two currencies.</summary>
public class CashItemInfoManagerTests : GameTest
{
	[Fact]
	public void OverdrawIsRefusedAndCurrenciesAreApart()
	{
		csCashItemInfoManager cash = csCashItemInfoManager.GetInstance();
		cash.AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, 3000);

		// 3001 asked of 3000 is refused and the balance stays; 1000 then leaves 2000 gold, while
		// gems stay at 0.
		cash.SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, 3001);
		Assert.Equal(3000, cash.GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD));

		cash.SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, 1000);
		Assert.Equal(2000, cash.GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD));
		Assert.Equal(0, cash.GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM));
	}
}
