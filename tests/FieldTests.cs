using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The play field: robots deployed from the bottom list working the junk the rail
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
		// The back key closes the popup the map entry may open (the day's attendance, once stamped).
		if (Play.mPopupController.mCurrentPopup != null)
		{
			Run("wait 2", "key Escape");
		}
	}

	/// <summary>Signs in and opens the field, then takes a device (0 rail speed, 1 CCTV) from the operator's mail.</summary>
	static void OpenFieldWithDevice(string _key)
	{
		SignIn();
		OpenField();
		MailDevice(_key);
		Run("key Escape");
	}

	/// <summary>Owns another robot (grade C unless given), as production or the mail would add it.</summary>
	static void Own(string _key, string _grade = "C", string _skill = "None", string _gearPid = "N")
	{
		Info.SaveCreateRobotInfo(new Dictionary<string, string>() { { "Key", _key }, { "Level", "0" }, { "AddSkillKey", _skill }, { "Grade", _grade },
			{ "Origin", _grade }, { "BattleState", "N" }, { "RefresehTime", "0" }, { "BrokenState", "N" }, { "Count", "0" },
			{ "Equip_1", _gearPid }, { "Equip_2", "N" }, { "Equip_3", "N" }, { "Equip_4", "N" }, { "Equip_5", "N" } }, true);
	}

	/// <summary>Drags the robot's own row of the bottom robot list (on the strip along the screen's bottom) up onto the field.</summary>
	static csRobotBase Deploy(string _key = "Robo_01")
	{
		csBottomRobotList row = Play.mBottomRobotListController.GetItemList().Select(r => r.GetComponent<csBottomRobotList>()).First(r => r.mRobotKey == _key);
		Vector3 from = row.mUiCam.WorldToScreenPoint(row.transform.position);
		Run("drag " + (int)from.x + " " + (int)from.y + " 640 500");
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
		PlayerLoop.Drag(camera.WorldToScreenPoint(_robot.transform.position), camera.WorldToScreenPoint(_to), 1);
		PlayerLoop.Frame();
		_robot.Listener("InGameTouchBegan");
		PlayerLoop.Frame();
		_robot.Listener("InGameTouchMoved");
		Run("wait 0.1");
	}

	/// <summary>A tap on the working robot: the finger goes down and lifts on it.</summary>
	static void TapRobot(csRobotBase _robot)
	{
		DragRobot(_robot, _robot.transform.position);
	}

	/// <summary>Seeds the random numbers so that the coming rolls, drawn as the given code draws them, go its way.</summary>
	static void Seed(System.Func<bool> _rolls)
	{
		int seed = 0;
		do
		{
			UnityEngine.Random.InitState(++seed);
		}
		while (!_rolls());
		UnityEngine.Random.InitState(seed);
	}

	/// <summary>The next breakdown roll (0..100) comes out under the robot's 1 % trouble chance.</summary>
	static void UnluckyRoll()
	{
		Seed(() => UnityEngine.Random.Range(0f, 100f) < 1f);
	}

	/// <summary>Waits until the robot stands at its target and swings.</summary>
	static void WaitForAttack(csRobotBase _robot)
	{
		for (int i = 0; i < 40 && _robot.mCurrentRobotStatus != csRobotBase.RobotStatus.RobotStatus_Attacking; i++)
		{
			Run("wait 0.5");
		}
	}

	/// <summary>The junk's HP bar: its HP left as a share of its maximum.</summary>
	static float Health(csJunkBase _junk)
	{
		return _junk.mJunkEnergyProgress.GetComponentInChildren<UnityEngine.UI.Image>().fillAmount;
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

	// ------------------------------------------------------------------ deploy a robot

	[Fact]
	public void DraggingASlotDeploysTheRobotForItsEnergy()
	{
		OpenField();

		csRobotBase robot = Deploy();

		Assert.Equal("Robo_01", robot.mRobotKey);
		Assert.Equal(190, Energy);
		Assert.Equal("Y", Info.GetRobotInfo("Robo_01", "BattleState"));
		Assert.Equal("1", csRobotController.GetRobotController().mRobotBattelCountText.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void WithoutEnoughEnergyTheRobotStaysAndEnergyIsOffered()
	{
		OpenField();
		Save.SetString("CurrentEnergy", "Energy_4");

		Assert.Null(Deploy());

		Assert.Equal("N", Info.GetRobotInfo("Robo_01", "BattleState"));
		Assert.Equal(4, Energy);
		// The 6 missing, offered as 10.
		Assert.True(Play.mPopupController.mEnergyObj.activeSelf);
		Assert.Equal("10", Play.mPopupController.mEnergyText.text);
	}

	[Fact]
	public void EachOpenedMapAllowsOneMoreRobotOnTheField()
	{
		Save.SetString("MapOpenState_02", "Y");
		foreach (string key in new[] { "Robo_02", "Robo_07", "Robo_11", "Robo_13" })
		{
			Own(key);
		}
		OpenField();
		Assert.Equal("/4", csRobotController.GetRobotController().mRobotMaxBattleCount.text);

		// Each from its own row, the later rows first.
		foreach (string key in new[] { "Robo_13", "Robo_11", "Robo_07", "Robo_02" })
		{
			Assert.NotNull(Deploy(key));
		}
		int energy = Energy;

		Assert.Null(Deploy());
		Assert.Equal(energy, Energy);
		Assert.Equal(LO.UILabelString("Text1079"), Play.mPopupController.mSystemText.text);
	}

	// ------------------------------------------------------------------ robots work

	[Fact]
	public void RobotWalksToJunkAndBreaksItOnItsAttackEvents()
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

	[Theory]
	[InlineData(false, 10)]
	[InlineData(true, 13)]
	public void HitIsThePowerAndThirtyPercentMoreOnACritical(bool _critical, int _damage)
	{
		OpenField();
		FieldJunk();
		csRobotBase robot = Deploy();
		Begin(robot);
		WaitForAttack(robot);
		csJunkBase junk = robot.mJunkTarget.GetComponent<csJunkBase>();

		// The hit's rolls: the 1 % breakdown, then the critical chance (AI 100 gives 7.9 %).
		Seed(() => UnityEngine.Random.Range(0f, 100f) >= 1f && UnityEngine.Random.Range(0f, 100f) < 7.9f == _critical);
		robot.Listener("AttackTiming");

		Assert.Equal((float)(junk.mMaxHP - _damage) / junk.mMaxHP, Health(junk), 4);
	}

	[Fact]
	public void BufferRobotChargesTheRobotItBuffs()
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
	public void TowerRobotAttacksJunkInRangeFromWhereItStands()
	{
		Own("Robo_09", "A");
		OpenField();
		FieldJunk();
		csRobotBase tower = Deploy("Robo_09");
		Vector3 stand = tower.transform.localPosition;
		Begin(tower);
		Run("wait 2");

		Assert.True(tower.mIsTowerType);
		Assert.Equal(csRobotBase.RobotStatus.RobotStatus_Attacking, tower.mCurrentRobotStatus);
		Assert.Equal(stand, tower.transform.localPosition);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void ScavengerPicksUpMaterialLeftOnTheField()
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

	// ------------------------------------------------------------------ cargo and unloading

	/// <summary>Fills the robot's cargo as its kills would (one map material each).</summary>
	static void Fill(csRobotBase _robot)
	{
		while (_robot.mCurrentLoadage < _robot.mLoadageValue)
		{
			_robot.MaterialSave("Mat_C_01", 1);
		}
	}

	[Fact]
	public void TappingAFullRobotsIconUnloadsItIntoStorage()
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
	public void CargoTakesOnlyTheRobotsMaterialsUpToItsCapacity()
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
	public void ReloadedRobotCountsItsCapacityBonusOnce()
	{
		Own("Robo_02", "C", "Skill_5");
		OpenField();
		csRobotBase robot = Deploy("Robo_02");
		Assert.Equal(30 + 6, robot.mLoadageValue);

		// As the tuning and upgrade popups reload a robot on the field.
		robot.RefreshRobotInfo(true);

		Assert.Equal(30 + 6, robot.mLoadageValue);
	}

	[Fact]
	public void WithNoStorageRoomTheLoadIsDropped()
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
	public void GoldRobotCarriesGoldFromItsHits()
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

	// ------------------------------------------------------------------ retarget by tap

	[Fact]
	public void DraggingARobotOntoJunkMakesItTheTarget()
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
	public void JunkTappedWhileTheRobotAttacksWaitsForTheSwing()
	{
		OpenField();
		FieldJunk(2);
		csRobotBase robot = Deploy();
		Begin(robot);
		WaitForAttack(robot);
		GameObject target = robot.mJunkTarget;
		GameObject other = Junk.GetJunkList().First(j => j != target);

		DragRobot(robot, other.transform.position);

		Assert.Same(target, robot.mJunkTarget);
		Assert.Same(other, robot.mNextJunkTarget);
	}

	[Fact]
	public void ScavengerSentOntoJunkGoesBackToCollecting()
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

	// ------------------------------------------------------------------ robot state button

	[Fact]
	public void StateButtonSendsTheRobotBackToItsSlot()
	{
		OpenField();
		csRobotBase robot = Deploy();
		Begin(robot);
		TapRobot(robot);
		Assert.NotNull(robot.mStateButton);
		Run("press csRobotStateButton.ButtonActionInfo");
		Assert.Same(Play.mRobotInfo.gameObject, Play.mPopupController.mCurrentPopup);
		Run("key Escape");

		Run("press csRobotStateButton.ButtonActionToSlot");

		Assert.Empty(Robots);
		Assert.Equal("T", Info.GetRobotInfo("Robo_01", "BattleState"));
		csBottomRobotList slot = Play.mBottomRobotListController.GetItemList()[0].GetComponent<csBottomRobotList>();
		Assert.True(slot.mCompleteObj.activeSelf);
		Assert.Equal("0", csRobotController.GetRobotController().mRobotBattelCountText.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void RobotWithoutBatteryComesBackReady()
	{
		Own("Robo_101", "A");
		OpenField();
		csRobotBase robot = Deploy("Robo_101");
		Run("press csPopupController.ButtonActionGuideClose");
		Begin(robot);
		TapRobot(robot);

		Run("press csRobotStateButton.ButtonActionToSlot");

		Assert.Equal("T", Info.GetRobotInfo("Robo_101", "BattleState"));
	}

	[Theory]
	[InlineData("Robo_02", "C", "Skill_2", csRobotSkillController.SkillValueType.AllAtt)]
	[InlineData("Robo_02", "C", "Skill_6", csRobotSkillController.SkillValueType.Loadage)]
	[InlineData("Robo_02", "C", "Skill_9", csRobotSkillController.SkillValueType.HitDamage)]
	[InlineData("Robo_02", "C", "Skill_7", csRobotSkillController.SkillValueType.TimeAttSpeed)]
	[InlineData("Robo_02", "C", "Skill_8", csRobotSkillController.SkillValueType.TimeAttAdd)]
	[InlineData("Robo_05", "A", "None", csRobotSkillController.SkillValueType.BuffAllAtt)]
	[InlineData("Robo_10", "B", "Skill_1", csRobotSkillController.SkillValueType.HitDamage)]
	[InlineData("Robo_10", "B", "None", csRobotSkillController.SkillValueType.HitDamage)]
	public void ReturnedRobotWithdrawsTheSharedValueItAdded(string _key, string _grade, string _skill, csRobotSkillController.SkillValueType _type)
	{
		Own(_key, _grade, _skill);
		OpenField();
		csRobotBase robot = Deploy(_key);
		Begin(robot);
		TapRobot(robot);

		Run("press csRobotStateButton.ButtonActionToSlot");

		Assert.Equal(0f, csRobotSkillController.GetSkillController().GetSkillValue(_type), 4);
	}

	// ------------------------------------------------------------------ return a stopped robot

	/// <summary>Lets the robot run out of battery (it starts working with one second left).</summary>
	static void RunFlat(csRobotBase _robot)
	{
		Begin(_robot);
		_robot.mWorkingTime = 0.5f;
		Run("wait 1");
	}

	[Fact]
	public void TappedFlatRobotGoesBackToRecharge()
	{
		OpenField();
		csRobotBase robot = Deploy();
		RunFlat(robot);
		Assert.Equal(csRobotBase.RobotStatus.RobotStatus_DeadBattery, robot.mCurrentRobotStatus);

		TapRobot(robot);

		Assert.Empty(Robots);
		Assert.Equal("R", Info.GetRobotInfo("Robo_01", "BattleState"));
		Assert.True(Play.mBottomRobotListController.GetItemList()[0].GetComponent<csBottomRobotList>().mRechangingObj.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void TappedBackRobotWithdrawsItsSharedSkill()
	{
		Own("Robo_02", "C", "Skill_2");
		OpenField();
		csRobotBase robot = Deploy("Robo_02");
		RunFlat(robot);

		TapRobot(robot);

		Assert.Equal("R", Info.GetRobotInfo("Robo_02", "BattleState"));
		Assert.Equal(0f, csRobotSkillController.GetSkillController().GetSkillValue(csRobotSkillController.SkillValueType.AllAtt), 4);
	}

	// ------------------------------------------------------------------ battery drain

	[Fact]
	public void WorkingRobotDrainsItsBatteryUntilItSwitchesOff()
	{
		OpenField();
		csRobotBase robot = Deploy();
		Begin(robot);

		Run("wait 10");

		// Ten seconds at 0.7 a second by day, 1.2 at night.
		float drawn = csTimerCheckedUtill.GetTimerUtill().GetDayState() ? 7f : 12f;
		Assert.Equal(180f - drawn, robot.mWorkingTime, 0);
		RunFlat(robot);
		Assert.Equal(csRobotBase.RobotStatus.RobotStatus_DeadBattery, robot.mCurrentRobotStatus);
		Assert.Equal("Robot_State_Empty", robot.mRobotEnergyProgress.mStateObj.sprite.name);
		Assert.True(AudioController.IsPlaying("MachineOff00"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ breakdown and CCTV

	[Fact]
	public void UnluckyHitBreaksTheRobotDown()
	{
		OpenField();
		FieldJunk();
		csRobotBase robot = Deploy();
		Begin(robot);
		WaitForAttack(robot);

		UnluckyRoll();
		robot.Listener("AttackTiming");

		Assert.Equal(csRobotBase.RobotStatus.RobotStatus_Breakdown, robot.mCurrentRobotStatus);
		Assert.Equal("Y", Info.GetRobotInfo("Robo_01", "BrokenState"));
		Assert.Equal("Robot_State_Broken", robot.mRobotEnergyProgress.mStateObj.sprite.name);
		// Broken, it goes back for repair when tapped.
		TapRobot(robot);
		Assert.Equal("B", Info.GetRobotInfo("Robo_01", "BattleState"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void CctvCatchesTheBreakdownAndShowsTheRescue()
	{
		OpenFieldWithDevice("1");
		FieldJunk();
		csRobotBase robot = Deploy();
		Begin(robot);
		WaitForAttack(robot);

		UnluckyRoll();
		robot.Listener("AttackTiming");

		csCctvPopup cctv = Play.mCctvPopup;
		Assert.True(cctv.gameObject.activeSelf);
		Assert.Equal(LO.UILabelString("Text1340"), cctv.mStateText.text);
		Assert.False(robot.mBrokenState);
		Run("press csCctvPopup.StartAnimationEnd", "press csCctvPopup.Listener AimEnd", "press csCctvPopup.FindAnimationEnd");
		Assert.Equal(LO.UILabelString("Text1341"), cctv.mStateText.text);
		Run("press csCctvPopup.EndAnimationEnd");
		Assert.False(cctv.gameObject.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void CctvSeenFromTheRailDoesNotBlockTheNextRescue()
	{
		OpenFieldWithDevice("1");
		FieldJunk();
		csRobotBase robot = Deploy();
		Begin(robot);
		WaitForAttack(robot);

		Run("press csPlayGameController.ButotnActionCameraViewRight");
		UnluckyRoll();
		robot.Listener("AttackTiming");
		Run("press csPlayGameController.ButtonActionCameraViewCenter", "press csPlayGameController.Listener RailMove");
		UnluckyRoll();
		robot.Listener("AttackTiming");

		Assert.True(Play.mCctvPopup.gameObject.activeSelf);
	}

	// ------------------------------------------------------------------ recharge and repair in the slot

	[Fact]
	public void RechargedRobotIsReadyAfterATouch()
	{
		OpenField();
		csRobotBase robot = Deploy();
		RunFlat(robot);
		TapRobot(robot);
		// The slot's shop button opens the shop's robot tab.
		Run("press csBottomRobotList.ButtonActionShop");
		Assert.True(Play.mPopupController.mCurrentPopup.GetComponent<csShopController>().mBaseObj[2].activeSelf);
		Run("key Escape");

		Run("wait 31");
		Assert.Equal("T", Info.GetRobotInfo("Robo_01", "BattleState"));
		Run("press csBottomRobotList.ButtonActionRefreshTouch");

		Assert.Equal("N", Info.GetRobotInfo("Robo_01", "BattleState"));
		Assert.NotNull(Deploy());
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void EnergyRechargesARobotAtOnce()
	{
		OpenField();
		csRobotBase robot = Deploy();
		RunFlat(robot);
		TapRobot(robot);
		int energy = Energy;

		Run("press csBottomRobotList.ButtonActionImmediately", "press csPopupController.ButtonActionRobotRefreshOk");

		Assert.Equal(energy - 10, Energy);
		Assert.Equal("N", Info.GetRobotInfo("Robo_01", "BattleState"));
		Assert.NotNull(Deploy());
	}

	// ------------------------------------------------------------------ shared skills and buff robots

	[Fact]
	public void Robot10OnTheFieldRaisesEveryHit()
	{
		Own("Robo_10", "B");
		OpenField();
		GameObject junk = FieldJunk()[0];

		Deploy("Robo_10");
		csJunkBase target = junk.GetComponent<csJunkBase>();
		target.HitDamage(null, 50);

		// 50 and 3 % of it, rounded up.
		Assert.Equal((float)(target.mMaxHP - 52) / target.mMaxHP, Health(target), 4);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void Robot05SharesAPartOfItsPower()
	{
		Own("Robo_05", "A");
		OpenField();

		Deploy("Robo_05");

		// 3 % of its power 40, as a whole number.
		Assert.Equal(1f, csRobotSkillController.GetSkillController().GetSkillValue(csRobotSkillController.SkillValueType.BuffAllAtt));
	}

	[Fact]
	public void Skill4GivesEveryRobotATenthMoreWorkingTimeOnce()
	{
		Own("Robo_02", "C", "Skill_4");
		OpenField();
		csRobotBase worker = Deploy();

		csRobotBase owner = Deploy("Robo_02");
		worker.WorkingTimeAllRefresh();
		owner.WorkingTimeAllRefresh();

		// 10 % of its 180.
		Assert.Equal(198f, worker.mMaxWorkingTime);
		Assert.Equal(198f, worker.mWorkingTime);
		Assert.Equal(owner.mMaxWorkingTime, owner.mWorkingTime);
	}

	[Fact]
	public void ReloadedRobotCountsItsGearSetOnce()
	{
		Own("Robo_02", "C", "None", "1");
		OpenField();
		Dictionary<string, string> gear = Info.GetGearInfo("1");
		gear["SkillType"] = "Set_8";
		Info.SetGearInfo(gear);
		csRobotBase robot = Deploy("Robo_02");

		robot.RefreshRobotInfo(true);
		robot.RefreshRobotInfo(true);

		// The repair set's 5 % chance to shrug a breakdown off.
		Assert.Equal(5, typeof(csRobotBase).GetField("mGearRepair", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(robot));
	}

	// ------------------------------------------------------------------ junk spawning

	[Fact]
	public void RailBringsJunkThatTheTongsLiftOntoTheField()
	{
		OpenField();

		Run("wait 20");

		List<csJunkBase> junk = Junk.mJunkContainer.Select(j => j.GetComponent<csJunkBase>()).ToList();
		Assert.True(junk.Count >= 9);
		Assert.Contains(junk, j => j.mRailMove);
		Assert.Contains(junk, j => j.mBasketState);
		Assert.Equal(5, junk.Count(j => j.mJunkPlayState));
		Assert.All(junk, j => Assert.StartsWith("Junk", j.name));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void StoppedRailBringsNoJunk()
	{
		OpenField();
		Run("wait 3");
		int count = Junk.mJunkContainer.Count;

		// As a full wait basket stops it.
		Play.mRailController.RailStop();
		Run("wait 10");

		Assert.Equal(count, Junk.mJunkContainer.Count);
	}

	// ------------------------------------------------------------------ boss and ounce

	/// <summary>Breaks junk on the field one after another (as robots, the turret or machines would).</summary>
	static void BreakJunk(int _count)
	{
		for (int i = 0; i < _count; i++)
		{
			FieldJunk()[0].GetComponent<csJunkBase>().HitDamage(null, 100000);
		}
	}

	/// <summary>Waits until the boss has come down the rail onto the field.</summary>
	static csJunkBase FieldBoss()
	{
		for (int i = 0; i < 60 && !Junk.mBossObj.GetComponent<csJunkBase>().mJunkPlayState; i++)
		{
			Run("wait 1");
		}
		return Junk.mBossObj.GetComponent<csJunkBase>();
	}

	[Fact]
	public void TenthBrokenJunkBringsTheBossWhoseFallRaisesTheOunce()
	{
		OpenField();
		BreakJunk(9);
		Assert.Null(Junk.mBossObj);

		BreakJunk(1);
		csJunkBase boss = FieldBoss();

		Assert.True(boss.mIsBoss);
		Assert.True(Junk.mBossHpObj.activeSelf);
		// Ten times the 73 HP of junk at ounce 1.
		Assert.Equal(730, boss.mMaxHP);
		boss.HitDamage(null, 100000);
		Assert.Equal("2", Info.GetCurrentOunce());
		Assert.Equal("2 Ounce", Junk.mOunceText.text);
		Assert.False(Junk.mBossHpObj.activeSelf);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void LockedOunceStaysAfterTheBoss()
	{
		Save.SetString("OunceUpLockState", "Y");
		OpenField();
		BreakJunk(10);

		FieldBoss().HitDamage(null, 100000);

		Assert.Equal("1", Info.GetCurrentOunce());
	}

	[Fact]
	public void BossLeavesAfterSixtySecondsWithoutRaisingTheOunce()
	{
		OpenField();
		BreakJunk(10);
		FieldBoss();

		Run("wait 62");

		Assert.True(Junk.mBossObj == null);
		Assert.Equal("1", Info.GetCurrentOunce());
		// Junk comes again.
		Run("wait 10");
		Assert.NotEmpty(Junk.GetJunkList());
	}

	// ------------------------------------------------------------------ pick up a device drop

	[Fact]
	public void TappedDeviceDropGoesIntoPlay()
	{
		OpenField();
		BreakJunk(10);
		csJunkBase boss = FieldBoss();
		// The boss's reward draws its material, a second one and a core, then the 30 % device roll.
		Seed(() =>
		{
			UnityEngine.Random.Range(0, 3);
			UnityEngine.Random.Range(0f, 100f);
			UnityEngine.Random.Range(0f, 100f);
			return UnityEngine.Random.Range(0, 100) < 30;
		});
		boss.HitDamage(null, 100000);
		csDeviceItem drop = (csDeviceItem)Start.Find("csDeviceItem");
		Assert.NotNull(drop);
		// A second drop further along stays when the first is tapped.
		GameObject other = csEffectCreateController.GetEffectController().CreateEffect(drop.transform.position + new Vector3(3, 0, 0), "Fx_Device");
		other.GetComponent<csDeviceItem>().SettingItem("Device_1_2");

		Vector3 screen = Play.mCameraController.GetComponent<Camera>().WorldToScreenPoint(drop.transform.position);
		Run("tap " + screen.x + " " + screen.y);

		Assert.True(drop == null);
		Assert.False(other == null);
		Assert.Equal("", Save.GetString("Device_1_2"));
		Assert.Equal("Play", Save.GetString("Device_1_1"));
		Assert.Equal("Level_1", Save.GetString("Device_1_1_Level"));
		Assert.True(Play.mPopupController.mDeviceGetObj.activeSelf);
		Assert.Equal(LO.UILabelString("Text1292"), Play.mPopupController.mDeviceGetText.text);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ ounce controls

	[Fact]
	public void OunceButtonsMoveWithinTheReachedOuncesAndLock()
	{
		OpenField();
		Info.SetCurrentOunce(3, true);

		Run("press csUiRightController.ButtonActionOunceDown", "press csUiRightController.ButtonActionOunceDown", "press csUiRightController.ButtonActionOunceDown");
		Assert.Equal("1", Info.GetCurrentOunce());
		Assert.Equal("1 Ounce", Play.mUiRightController.mOunceText.text);
		Run("press csUiRightController.ButtonActionOunceUp", "press csUiRightController.ButtonActionOunceUp", "press csUiRightController.ButtonActionOunceUp");
		Assert.Equal("3", Info.GetCurrentOunce());
		Assert.Equal("3 Ounce", Junk.mOunceText.text);

		Run("press csUiRightController.ButtonActionOunceLock");
		Assert.Equal("Y", Save.GetString("OunceUpLockState"));
		Assert.Equal("Ui_Icon_Lock3", Play.mUiRightController.mOunceLockImage.sprite.name);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ rail speed

	[Fact]
	public void RailSpeedDeviceSpeedsTheRailUp()
	{
		OpenFieldWithDevice("0");

		Run("press csUiRightController.ButtonActionRailSpeedUp", "press csUiRightController.ButtonActionRailSpeedUp");

		Assert.Equal("6", Save.GetString("RailSpeed"));
		Assert.Equal("x6", Play.mUiRightController.mRailSpeedText.text);
		Assert.Equal(6f, Play.mRailController.mSpeed);
		Assert.Equal(1f, Junk.mCreateTime);
		Run("press csUiRightController.ButtonActionRailSpeedDown");
		Assert.Equal(4f, Play.mRailController.mSpeed);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void WithoutTheDeviceTheButtonOpensTheShop()
	{
		OpenField();

		Run("press csUiRightController.ButtonActionRailSpeedUp");

		Assert.Equal("2", Save.GetString("RailSpeed"));
		Assert.Equal(2f, Play.mRailController.mSpeed);
		Assert.True(Play.mPopupController.mCurrentPopup.GetComponent<csShopController>().mBaseObj[3].activeSelf);
	}

	// ------------------------------------------------------------------ rail machines

	/// <summary>A machine saved as switched on (nothing in the game switches one on), at a later start.</summary>
	static void MachineOn(int _index)
	{
		OpenField();
		Save.SetString("Machine_" + _index + "_State", "Y");
		OpenField();
	}

	[Fact]
	public void SwitchedOnMachinePaysAndWorksOnPassingJunk()
	{
		MachineOn(1);
		csRailMachineItme machine = Play.mRailMachineController.mItemList[0];
		Assert.Equal(195, Energy);
		Assert.True(machine.mIsPlay);
		Assert.False(Play.mRailMachineController.mItemList[1].mIsPlay);
		// The scene sets the machine over the rail with its trigger.
		machine.transform.position = new Vector3(15f, -0.65f, 0f);
		machine.GetComponent<BoxCollider>();

		Run("wait 8");

		Assert.Contains(Junk.mJunkContainer, j => j.GetComponent<csJunkBase>().mMatCountAddValue > 0f);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void MachineWithoutEnergyStopsAndOffersEnergy()
	{
		OpenField();
		Save.SetString("CurrentEnergy", "Energy_3");
		MachineOn(2);

		Assert.False(Play.mRailMachineController.mItemList[1].mIsPlay);
		Assert.Equal("N", Save.GetString("Machine_2_State"));
		Assert.True(Play.mPopupController.mEnergyObj.activeSelf);
		Assert.Equal("10", Play.mPopupController.mEnergyText.text);
	}

	[Fact]
	public void JunkThatLeftAStoppedMachineGetsNothingAfterARestart()
	{
		MachineOn(1);
		csRailMachineItme machine = Play.mRailMachineController.mItemList[0];
		machine.transform.position = new Vector3(15f, -0.65f, 0f);
		machine.GetComponent<BoxCollider>();
		// A junk on the rail inside the machine's trigger.
		csJunkBase junk = null;
		for (int i = 0; i < 40 && junk == null; i++)
		{
			Run("wait 0.5");
			junk = Junk.mJunkContainer.Select(j => j.GetComponent<csJunkBase>()).FirstOrDefault(j => j.mMatCountAddValue > 0f && j.transform.position.x > 14f);
		}

		// Switched off while the junk is inside; the rail takes it out and the tongs lift it onto the field.
		Save.SetString("Machine_1_State", "N");
		Play.mRailMachineController.MachineStart();
		Run("wait 6");
		float bonus = junk.mMatCountAddValue;
		Save.SetString("Machine_1_State", "Y");
		Play.mRailMachineController.MachineStart();
		Run("wait 2");

		Assert.Equal(bonus, junk.mMatCountAddValue);
	}

	// ------------------------------------------------------------------ turret

	[Fact]
	public void EquippedTurretShootsJunkOnItsOwn()
	{
		// Nothing in the game writes the equipped turret.
		Save.SetString("CurrentTurret", "1");
		OpenField();
		FieldJunk(5);

		Run("press csMapObjController.Listener AnimEnd", "wait 2.1");

		Assert.Contains(Junk.GetJunkList(), j => Health(j.GetComponent<csJunkBase>()) < 1f);
		Assert.Empty(PlayerLoop.Exceptions);
	}

	// ------------------------------------------------------------------ device passives

	[Fact]
	public void DispatcherSendsAnIdleRobotOut()
	{
		Save.SetString("Device_1_2", "Play");
		OpenField();

		Run("wait 61");

		Assert.Equal("Robo_01", Robots.Single().GetComponent<csRobotBase>().mRobotKey);
		Assert.Equal("Y", Info.GetRobotInfo("Robo_01", "BattleState"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void PartLevelRaisesItsValue()
	{
		Save.SetString("Device_1_3", "Play");
		Save.SetString("Device_1_3_Level", "Level_3");
		OpenField();

		csRobotBase robot = Deploy();

		// Cargo rack 10 % + 2 % for each level above the first: 14 % of 30, rounded up.
		Assert.Equal(30 + 5, robot.mLoadageValue);
	}

	// ------------------------------------------------------------------ device skills

	[Fact]
	public void SatelliteSkillHitsEveryJunkOnTheField()
	{
		Save.SetString("Device_6_4", "Play");
		OpenField();
		Deploy();
		List<GameObject> junk = FieldJunk(3).ToList();
		int energy = Energy;

		Run("press csPlayGameController.ButtonActionFooterButtonChange", "press csPlayGameController.ButtonActionFooterButtonChange",
			"press csUiBottomSkillSlot#3.ButtonActionSkill", "wait 2");

		Assert.Equal(energy - 2, Energy);
		Assert.Equal("Y", Save.GetString("Device_24_CoolTimeState"));
		// A tenth of the robots' attack, rounded up, on each.
		Assert.All(junk.Where(j => j != null), j => Assert.True(Health(j.GetComponent<csJunkBase>()) < 1f));
		Run("wait 6");
		Assert.Equal("N", Save.GetString("Device_24_CoolTimeState"));
		Assert.Empty(PlayerLoop.Exceptions);
	}

	[Fact]
	public void OverdriveGoesToTheRobotTappedNext()
	{
		Save.SetString("Device_1_4", "Play");
		OpenField();
		csRobotBase robot = Deploy();
		Begin(robot);
		Assert.False(robot.mSkill_1_4_Target.activeSelf);
		int energy = Energy;

		// The footer shows the skill bar after the menu buttons.
		Run("press csPlayGameController.ButtonActionFooterButtonChange", "press csPlayGameController.ButtonActionFooterButtonChange",
			"press csUiBottomSkillSlot.ButtonActionSkill");
		Assert.True(robot.mSkill_1_4_Target.activeSelf);
		TapRobot(robot);

		Assert.Equal(energy - 2, Energy);
		Assert.False(robot.mSkill_1_4_Target.activeSelf);
		Assert.True(robot.mDevice_1_4_State);
		Assert.Equal(0.1f, csDeviceController.GetDeviceController().GetDeviceValue("Device_1_4"), 4);
		Assert.Empty(PlayerLoop.Exceptions);
	}
}
