using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scripted monster of the first-play tutorial: it is placed on the field at once and breaks as
/// the tutorial's steps expect. The tutorial robot hits for 10 (csRobotBase's default power; it reads
/// no table), so with 40 HP the first monster keeps its two hits until T_1_33 clears it, and the
/// second breaks on its fourth, the last swing of T_1_16.
/// </summary>
public class csJunkTutorial : csJunkBase
{
	public override void SettingJunkData(Dictionary<string, string> _info, string _type, string _junkKey, float _posY, bool _isBoss, bool _isGold, bool _isDungeonBoss, bool _isDungeonLittle)
	{
		base.SettingJunkData(_info, _type, _junkKey, _posY, _isBoss, _isGold, _isDungeonBoss, _isDungeonLittle);
		mMaxHP = 40;
		mHP = mMaxHP;
		FieldIn();
	}

	/// <summary>
	/// The robot carries the starter load that T_1_24 shows (10 of Mat_C_01); it unloads into storage
	/// at T_1_23.
	/// </summary>
	protected override void JunkReward(GameObject _killer)
	{
		csRobotBase tRobot = _killer.GetComponent<csRobotBase>();
		tRobot.mMaterialKeyList.Add("Mat_C_01");
		tRobot.mMaterialCountList.Add(10);
	}
}
