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

	/// <summary>Drags the first slot of the bottom robot list up onto the field.</summary>
	static csRobotBase Deploy()
	{
		int before = Robots.Count;
		Run("drag 640 360 640 500");
		return Robots.Count > before ? Robots.Last().GetComponent<csRobotBase>() : null;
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
}
