using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scripted monster of the first-play tutorial: it is placed on the field at once, and the
/// tutorial's hits never break it, since the later steps still use it.
/// </summary>
public class csJunkTutorial : csJunkBase
{
	public override void SettingJunkData(Dictionary<string, string> _info, string _type, string _junkKey, float _posY, bool _isBoss, bool _isGold, bool _isDungeonBoss, bool _isDungeonLittle)
	{
		base.SettingJunkData(_info, _type, _junkKey, _posY, _isBoss, _isGold, _isDungeonBoss, _isDungeonLittle);
		FieldIn();
	}

	public override void HitDamage(GameObject _attacker, int _damage, bool _critical = false, string _robotType = "")
	{
		base.HitDamage(_attacker, Mathf.Min(_damage, mHP - 1), _critical, _robotType);
	}
}
