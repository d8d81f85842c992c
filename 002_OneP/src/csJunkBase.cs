using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One piece of junk (a monster). Ordinary, gold and boss junk ride the rail into the wait basket
/// and are lifted onto the field by the tongs; dungeon junk starts on the field. On the field it is
/// in play: robots, the turret, rail machines and device skills hit it until its HP is gone, and the
/// robot that broke it takes its material.
/// </summary>
public class csJunkBase : MonoBehaviour
{
	public enum JunkState
	{
		JunkState_Move,
		JunkState_Idle,
		JunkState_Die,
	}

	public JunkState mCurrentJunkState = JunkState.JunkState_Move;

	public bool mJunkPlayState;
	public bool mTongsState;
	public bool mBasketState;
	public bool mRailMove;
	public bool mBasketMove;

	public bool mIsRare;
	public bool mIsBoss;
	bool mIsDungeonBoss;
	bool mIsDungeonLittle;

	public int mMaxHP;
	protected int mHP;

	/// <summary>
	/// Percent chances, raised by rail machines 1 and 4 and by gear: one more material, and a core.
	/// </summary>
	public float mMatCountAddValue;
	public float mCoreFindPerAdd;

	public GameObject mAttPivot;

	[System.NonSerialized]
	public csJunkEnergyProgress mJunkEnergyProgress;

	string mJunkKey = string.Empty;
	float mBasketX;
	float mSkill_I_Value;

	/// <summary>
	/// Junk leaves the rail for the basket at this x; basket slots lie at 7.5 to 9.5.
	/// </summary>
	const float mRailEndX = 10f;

	void Update()
	{
		if (mRailMove == false && mBasketMove == false)
		{
			return;
		}

		// Rail and basket carry the junk left at the rail's speed, so both stop while it is stopped.
		float tStep = csPlayGameController.GetPlayGameController().mRailController.mSpeed * Time.deltaTime;
		Vector3 tPos = transform.localPosition;
		tPos.x = Mathf.Max(tPos.x - tStep, mRailMove ? mRailEndX : mBasketX);
		transform.localPosition = tPos;

		if (mRailMove && tPos.x <= mRailEndX)
		{
			mRailMove = false;
			csJunkController.GetJunkController().SetWaitJunk(gameObject);
			csJunkController.GetJunkController().mTongsController.NextJunkSettingBase();
		}
		else if (mBasketMove && tPos.x == mBasketX)
		{
			mBasketMove = false;
		}
	}

	/// <summary>
	/// HP follows the current ounce: SecondHpSet(FirstHpSet(ounce), ounce), ten times that for a boss.
	/// </summary>
	public virtual void SettingJunkData(Dictionary<string, string> _info, string _type, string _junkKey, float _posY, bool _isBoss, bool _isGold, bool _isDungeonBoss, bool _isDungeonLittle)
	{
		csJunkController tJunk = csJunkController.GetJunkController();
		int tOunce = int.Parse(csGameInfoController.GetGameInfoController().GetCurrentOunce());
		mMaxHP = (int)tJunk.SecondHpSet(tJunk.FirstHpSet(tOunce), tOunce);
		if (_isBoss || _isDungeonBoss)
		{
			mMaxHP *= 10;
		}
		mHP = mMaxHP;

		mJunkKey = _junkKey;
		mIsBoss = _isBoss || _isDungeonBoss;
		mIsRare = _isGold;
		mIsDungeonBoss = _isDungeonBoss;
		mIsDungeonLittle = _isDungeonLittle;

		if (_isDungeonBoss || _isDungeonLittle)
		{
			FieldIn();
		}
		else
		{
			mRailMove = true;
		}
	}

	/// <summary>
	/// Puts the junk in play where it stands, with its HP bar; a field boss starts its 60 seconds.
	/// </summary>
	public void FieldIn()
	{
		mRailMove = false;
		mBasketMove = false;
		mBasketState = false;
		mTongsState = false;
		mJunkPlayState = true;
		mCurrentJunkState = JunkState.JunkState_Idle;

		GameObject tBar = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("JunkEnergyProgress", "pooling");
		tBar.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
		tBar.transform.localScale = Vector3.one;
		mJunkEnergyProgress = tBar.GetComponent<csJunkEnergyProgress>();
		mJunkEnergyProgress.InitData(this);

		if (mIsBoss && mIsDungeonBoss == false)
		{
			csJunkController.GetJunkController().BossTimeStart();
		}
	}

	public Vector3 JunkHeightPos()
	{
		return mAttPivot.transform.position + new Vector3(0f, 1f, 0f);
	}

	public void MoveBasketSetting(float _x)
	{
		mRailMove = false;
		mBasketState = true;
		mBasketMove = true;
		mBasketX = _x;
	}

	/// <summary>
	/// The shared HitDamage skill value and a running skill-I debuff raise the damage taken by their
	/// fraction, rounded up.
	/// </summary>
	public virtual void HitDamage(GameObject _attacker, int _damage, bool _critical = false, string _robotType = "")
	{
		if (mCurrentJunkState == JunkState.JunkState_Die)
		{
			return;
		}

		float tAdd = csRobotSkillController.GetSkillController().GetSkillValue(csRobotSkillController.SkillValueType.HitDamage) + mSkill_I_Value;
		if (tAdd > 0f)
		{
			_damage += (int)Mathf.Ceil(_damage * tAdd);
		}
		mHP -= _damage;

		float tRate = (float)Mathf.Max(mHP, 0) / mMaxHP;
		if (mJunkEnergyProgress != null)
		{
			mJunkEnergyProgress.SetValue(tRate);
		}
		if (mIsDungeonBoss)
		{
			csJunkController.GetJunkController().DungeonBossHpBar(tRate);
		}
		else if (mIsBoss)
		{
			csJunkController.GetJunkController().BossHpSlider(tRate);
		}

		if (mHP <= 0)
		{
			MonsterDieListener(_attacker, true);
		}
	}

	public void Skill_I_SetValue(float _value, int _time)
	{
		mSkill_I_Value = _value;
		CancelInvoke("Skill_I_End");
		Invoke("Skill_I_End", _time);
	}

	void Skill_I_End()
	{
		mSkill_I_Value = 0f;
	}

	/// <summary>
	/// Takes the junk off the field. _die false (the boss's time ran out) gives nothing; a kill
	/// rewards the killer and counts for the log, and a dungeon boss breaks into eight minions.
	/// </summary>
	public void MonsterDieListener(GameObject _killer, bool _die)
	{
		csJunkController tJunk = csJunkController.GetJunkController();

		mCurrentJunkState = JunkState.JunkState_Die;
		mJunkPlayState = false;
		if (mJunkEnergyProgress != null)
		{
			mJunkEnergyProgress.DeleteProgress();
			mJunkEnergyProgress = null;
		}
		if (tJunk.mTongsController.mWaitJunk.Remove(gameObject))
		{
			tJunk.RefreshWaitJunk();
		}

		if (_die)
		{
			JunkReward(_killer);

			csLogController.GetLogController().SetLogValue("2", 1);
			// Each break counts one point in the hunting event whose key the sign-in saved (every kill,
			// as the log's count above).
			string tHuntKey = csPlayerSecure.GetInstance().GetString("HuntEventKey");
			if (tHuntKey != string.Empty)
			{
				csSolrofenHttpManager.GetInstance().ServerSetHuntCount((_result, _isSuccess) => { }, "1", tHuntKey);
			}
			if (mIsRare)
			{
				csLogController.GetLogController().SetLogValue("6", 1);
			}
			if (mIsBoss && mIsDungeonBoss == false)
			{
				csLogController.GetLogController().SetLogValue("3", 1);
				if (csPlayerSecure.GetInstance().GetString("OunceUpLockState") != "Y")
				{
					csLogController.GetLogController().SetLogValue("1", 1);
				}
			}
			if (mIsDungeonBoss)
			{
				for (int i = 0; i < 8; i++)
				{
					tJunk.DungeonLittleCreate(mJunkKey);
				}
			}
		}

		tJunk.RemoveJunk(gameObject, mIsBoss && mIsDungeonBoss == false, mIsDungeonBoss || mIsDungeonLittle, mIsDungeonLittle, _die);
	}

	/// <summary>
	/// One of the map's materials, plus one with mMatCountAddValue percent chance, goes to the robot
	/// that broke the junk (gold robots carry gold only); without a robot it is left on the field for
	/// a scavenger. The map's core is found with the junk's and the robot's core chance.
	/// </summary>
	protected virtual void JunkReward(GameObject _killer)
	{
		string tMapKey = csGameInfoController.GetGameInfoController().GetCurrentMapKey();
		string[] tMatList = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Map, tMapKey, "Material").Split('-');
		string tMatKey = tMatList[Random.Range(0, tMatList.Length)];
		int tCount = 1;
		if (Random.Range(0f, 100f) < mMatCountAddValue)
		{
			tCount++;
		}

		csRobotBase tRobot = _killer != null ? _killer.GetComponent<csRobotBase>() : null;
		float tCorePer = mCoreFindPerAdd;
		int tCoreCount = 1;
		if (tRobot != null)
		{
			if (tRobot.mIsGoldType == false)
			{
				tRobot.MaterialSave(tMatKey, tCount);
			}
			tCorePer += tRobot.CoreGetPerAddValue();
			tCoreCount += (int)tRobot.CoreGetOneAddValue();
			tRobot.JunkDieSkillSetting();
		}
		else
		{
			GameObject tMat = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("Material", "monster");
			tMat.transform.parent = transform.parent;
			tMat.transform.localScale = Vector3.one;
			Vector2 tPos = csFieldInfoController.GetConvertEnableField(transform.localPosition);
			tMat.transform.localPosition = new Vector3(tPos.x, tPos.y, tPos.y);
			csMatarialSetting tSetting = tMat.GetComponent<csMatarialSetting>();
			tSetting.mMatKey = tMatKey;
			tSetting.mCount = tCount;
			csJunkController.GetJunkController().mMaterialList.Add(tMat);
		}

		if (Random.Range(0f, 100f) < tCorePer)
		{
			string tCoreKey = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Map, tMapKey, "Core");
			csGameInfoController.GetGameInfoController().AddCoreMaterialInfo(tCoreKey, tCoreCount);
		}
	}
}
