using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The play field (jobs G-1..G-19): robots deployed from the bottom list working the junk the rail
/// brings, their cargo, battery and breakdowns, bosses and ounces, the rail and its machines, the
/// turret and the devices. Each test opens the play scene for a player past the first-play tutorial.
/// </summary>
public class FieldTests : GameTest
{
	static csPlayerSecure Save { get { return csPlayerSecure.GetInstance(); } }
	static csGameInfoController Info { get { return csGameInfoController.GetGameInfoController(); } }
	static csPlayGameController Play { get { return csPlayGameController.GetPlayGameController(); } }
	static csJunkController Junk { get { return csJunkController.GetJunkController(); } }
	static List<GameObject> Robots { get { return csRobotController.GetRobotController().mRobotContainer; } }
	static int Energy { get { return int.Parse(Play.GetCurrentEnergy()); } }

	/// <summary>
	/// Opens the play scene past the first guide; the map background's intro animation then hands
	/// the screen over (its events, as the clip sends them).
	/// </summary>
	static void OpenField()
	{
		Save.SetString("TutorialState", "Y");
		Save.SetString("FirstGuideState", "Y");
		Run("scene ScenePlay", "wait 0.2", "press csMapObjController.MainUiOn", "press csMapObjController.TimeScale");
	}

	/// <summary>Owns another robot (grade C unless given), as production or the mail would add it.</summary>
	static void Own(string _key, string _grade = "C", string _skill = "None")
	{
		Info.SaveCreateRobotInfo(new Dictionary<string, string>() { { "Key", _key }, { "Level", "0" }, { "AddSkillKey", _skill }, { "Grade", _grade },
			{ "Origin", _grade }, { "BattleState", "N" }, { "RefresehTime", "0" }, { "BrokenState", "N" }, { "Count", "0" },
			{ "Equip_1", "N" }, { "Equip_2", "N" }, { "Equip_3", "N" }, { "Equip_4", "N" }, { "Equip_5", "N" } }, true);
	}

	/// <summary>
	/// Drags the first slot of the bottom robot list (the first ready robot: robots owned before the
	/// first start come before the seeded Robo_01) up onto the field.
	/// </summary>
	static csRobotBase Deploy(string _key = "Robo_01")
	{
		Run("drag 640 360 640 500");
		GameObject robot = csRobotController.GetRobotController().GetRobotObjectFromPid(_key);
		return robot == null ? null : robot.GetComponent<csRobotBase>();
	}

	/// <summary>The robot's appear animation ends: it starts working.</summary>
	static void Begin(csRobotBase _robot)
	{
		_robot.Listener("StartAnimEnd");
	}

	/// <summary>One swing of the attack animation: its hit and end events, then the attack delay.</summary>
	static void Swing(csRobotBase _robot)
	{
		_robot.Listener("AttackTiming");
		_robot.Listener("AttackEnd");
		Run("wait 1.1");
	}

	/// <summary>
	/// The finger goes down on the robot, moves and lifts at a world point; the robot's touch events
	/// (from the touch area the scene puts on it) arrive as it goes down and moves.
	/// </summary>
	static void DragRobot(csRobotBase _robot, Vector3 _to)
	{
		Camera camera = Play.mCameraController.GetComponent<Camera>();
		PlayerLoop.Drag(camera.WorldToScreenPoint(_robot.transform.position), camera.WorldToScreenPoint(_to));
		PlayerLoop.Frame();
		_robot.Listener("InGameTouchBegan");
		PlayerLoop.Frame();
		_robot.Listener("InGameTouchMoved");
		Run("wait 0.3");
	}

	/// <summary>Waits until the robot stands at its target and swings.</summary>
	static void WaitForAttack(csRobotBase _robot)
	{
		for (int i = 0; i < 40 && _robot.mCurrentRobotStatus != csRobotBase.RobotStatus.RobotStatus_Attacking; i++)
		{
			Run("wait 0.5");
		}
	}

	/// <summary>Waits until the rail and tongs have put junk on the field.</summary>
	static List<GameObject> FieldJunk(int _count = 1)
	{
		for (int i = 0; i < 60 && Junk.GetJunkList().Count < _count; i++)
		{
			Run("wait 1");
		}
		return Junk.GetJunkList();
	}

	// ------------------------------------------------------------------ G-1 deploy a robot

	[Fact]
	public void G1_DraggingASlotDeploysTheRobotForItsEnergy()
	{
		OpenField();

		csRobotBase robot = Deploy();

		Assert.Equal("Robo_01", robot.mRobotKey);
		Assert.Equal(190, Energy);
		Assert.Equal("Y", Info.GetRobotInfo("Robo_01", "BattleState"));
		Assert.Equal("1", csRobotController.GetRobotController().mRobotBattelCountText.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ G-2 robots work

	[Fact]
	public void G2_RobotWalksToJunkAndBreaksItOnItsAttackEvents()
	{
		OpenField();
		FieldJunk();
		csRobotBase robot = Deploy();

		Begin(robot);
		WaitForAttack(robot);
		GameObject target = robot.mJunkTarget;
		for (int i = 0; i < 12 && target != null; i++)
		{
			Swing(robot);
		}

		Assert.True(target == null);
		Assert.Equal(1, robot.mCurrentLoadage);
		Assert.StartsWith("Mat_C_0", robot.mMaterialKeyList.Single());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void G2_BufferRobotChargesTheRobotItBuffs()
	{
		Own("Robo_03");
		OpenField();
		csRobotBase buffer = Deploy("Robo_03");
		csRobotBase worker = Deploy();
		Begin(worker);
		Run("wait 3");

		Begin(buffer);
		float before = worker.mWorkingTime;
		buffer.Listener("AttackTiming");

		// A fifth of the buffer's hit (10) goes into the worker's battery.
		Assert.Equal(before + 2f, worker.mWorkingTime, 3);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void G2_ScavengerPicksUpMaterialLeftOnTheField()
	{
		Own("Robo_22", "A");
		OpenField();
		// Junk broken by no robot (a rail machine, the turret) leaves its material on the field.
		FieldJunk()[0].GetComponent<csJunkBase>().HitDamage(null, 1000);
		int stored = Info.AllMaterialCount();
		Run("wait 0.1");
		Assert.Single(Junk.mMaterialList);

		csRobotBase scavenger = Deploy("Robo_22");
		Begin(scavenger);
		Run("wait 6");

		Assert.Empty(Junk.mMaterialList);
		Assert.Equal(stored + 1, Info.AllMaterialCount());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ G-3 cargo and unloading

	/// <summary>Fills the robot's cargo as its kills would (one map material each).</summary>
	static void Fill(csRobotBase _robot)
	{
		while (_robot.mCurrentLoadage < _robot.mLoadageValue)
		{
			_robot.MaterialSave("Mat_C_01", 1);
		}
	}

	[Fact]
	public void G3_TappingAFullRobotsIconUnloadsItIntoStorage()
	{
		OpenField();
		csRobotBase robot = Deploy();
		Fill(robot);
		Assert.Equal("Robot_State_Full", robot.mRobotEnergyProgress.mStateObj.sprite.name);

		robot.mRobotEnergyProgress.ButtonActionState();

		Assert.Equal(40 + 30, Info.GetMaterialCount("Mat_C_01"));
		Assert.Equal("30", Save.GetString("Achieve_1_5_Value"));
		Assert.True(Play.mPopupController.mMatRewardPopup.gameObject.activeSelf);
		Assert.Equal(0, robot.mCurrentLoadage);
		Assert.False(robot.mRobotEnergyProgress.mStateObj.gameObject.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void G3_CargoTakesOnlyTheRobotsMaterialsUpToItsCapacity()
	{
		OpenField();
		csRobotBase robot = Deploy();

		robot.MaterialSave("Mat_C_04", 1);
		Assert.Equal(0, robot.mCurrentLoadage);

		for (int i = 0; i < 29; i++)
		{
			robot.MaterialSave("Mat_C_02", 1);
		}
		robot.MaterialSave("Mat_C_03", 2);

		// Of the last two only one fits.
		Assert.Equal(30, robot.mCurrentLoadage);
		Assert.Equal(new[] { 29, 1 }, robot.mMaterialCountList);
		Assert.Equal("Robot_State_Full", robot.mRobotEnergyProgress.mStateObj.sprite.name);
	}

	[Fact]
	public void G3_WithNoStorageRoomTheLoadIsDropped()
	{
		// The seed fills the 120 storage places this save allows.
		Save.SetString("StorageSlotMaxCount", "Count_120");
		OpenField();
		csRobotBase robot = Deploy();
		Fill(robot);

		robot.mRobotEnergyProgress.ButtonActionState();

		Assert.Equal(40, Info.GetMaterialCount("Mat_C_01"));
		Assert.Equal(0, robot.mCurrentLoadage);
		Assert.Equal(LO.UILabelString("Text1327"), Play.mPopupController.mSystemText.text);
	}

	[Fact]
	public void G3_GoldRobotCarriesGoldFromItsHits()
	{
		Own("Robo_101", "A");
		OpenField();
		FieldJunk();
		csRobotBase robot = Deploy("Robo_101");
		Begin(robot);
		WaitForAttack(robot);

		robot.Listener("AttackTiming");
		Assert.Equal(3, robot.mCurrentLoadage);
		Assert.Empty(robot.mMaterialKeyList);
		// Its later hits fill it up.
		while (robot.mCurrentLoadage < robot.mLoadageValue)
		{
			robot.GoldSave();
		}
		Assert.Equal("Robot_State_Gold", robot.mRobotEnergyProgress.mStateObj.sprite.name);

		robot.mRobotEnergyProgress.ButtonActionState();

		Assert.Equal(3000 + 102, csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD));
		Assert.Equal(0, robot.mCurrentLoadage);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ G-4 retarget by tap

	[Fact]
	public void G4_DraggingARobotOntoJunkMakesItTheTarget()
	{
		OpenField();
		FieldJunk(2);
		csRobotBase robot = Deploy();
		Begin(robot);
		GameObject other = Junk.GetJunkList().First(j => j != robot.mJunkTarget);

		DragRobot(robot, other.transform.position);

		Assert.Same(other, robot.mJunkTarget);
		Assert.NotNull(Start.Find("csTargetAim"));
		WaitForAttack(robot);
		Assert.Same(other, robot.mJunkTarget);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void G4_ScavengerSentOntoJunkGoesBackToCollecting()
	{
		Own("Robo_22", "A");
		OpenField();
		FieldJunk();
		csRobotBase scavenger = Deploy("Robo_22");
		Begin(scavenger);
		GameObject junk = Junk.GetJunkList()[0];

		DragRobot(scavenger, junk.transform.position);
		Assert.Same(junk, scavenger.mJunkTarget);
		Run("wait 6");

		// It reached the junk and, with no material there, looks for one again.
		Assert.NotEqual(csRobotBase.RobotStatus.RobotStatus_Attacking, scavenger.mCurrentRobotStatus);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
