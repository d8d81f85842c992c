using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tongs lift junk from the wait basket onto the field while it holds fewer than five pieces:
/// the first tongs (Tongs_1) always, and the equipped second tongs (save "SecondTongs") as well, for
/// its Energy per piece. A piece takes 1 / speed seconds, twice that when the field's RA exceeds the
/// tongs' RA. Nothing is lifted during a dungeon.
/// </summary>
public class csTongsController : MonoBehaviour
{
	[System.NonSerialized]
	public List<GameObject> mWaitJunk = new List<GameObject>();

	string mSecondKey = string.Empty;
	float[] mSpeed = new float[2];
	bool[] mBusy = new bool[2];
	bool mDungeon;

	void Awake()
	{
		mSecondKey = csPlayerSecure.GetInstance().GetString("SecondTongs");
	}

	/// <summary>
	/// Speed and RA grow per level above 1 (Speed + LvSpeed, capped at MaxSpeed; RA + LvRA).
	/// </summary>
	public void TongsRefresh()
	{
		mSpeed[0] = TongsSpeed("Tongs_1");
		mSpeed[1] = mSecondKey == string.Empty ? 0f : TongsSpeed(mSecondKey);
	}

	float TongsSpeed(string _key)
	{
		Dictionary<string, string> tInfo = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Tongs, _key);
		string tLv = csPlayerSecure.GetInstance().GetString(_key + "_Level");
		int tLevel = tLv == string.Empty ? 1 : int.Parse(tLv);

		float tSpeed = Mathf.Min(float.Parse(tInfo["Speed"]) + (tLevel - 1) * float.Parse(tInfo["LvSpeed"]), float.Parse(tInfo["MaxSpeed"]));
		int tRA = int.Parse(tInfo["RA"]) + (tLevel - 1) * int.Parse(tInfo["LvRA"]);
		if (csJunkController.GetJunkController().mRAvalue > tRA)
		{
			tSpeed *= 0.5f;
		}
		return tSpeed;
	}

	public void SecondTongsSetting(string _key)
	{
		mSecondKey = _key;
		TongsRefresh();
	}

	public void NextJunkSettingBase()
	{
		csJunkController tJunk = csJunkController.GetJunkController();
		for (int i = 0; i < 2; i++)
		{
			if (mDungeon || mBusy[i] || mSpeed[i] <= 0f || mWaitJunk.Count == 0 || tJunk.GetJunkInField() == false)
			{
				continue;
			}
			if (i == 1)
			{
				int tEnergy = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Tongs, mSecondKey, "Energy"));
				if (csPlayGameController.GetPlayGameController().SubEnergy(tEnergy, false) != 0)
				{
					continue;
				}
			}

			GameObject tObj = mWaitJunk[0];
			mWaitJunk.RemoveAt(0);
			csJunkBase tBase = tObj.GetComponent<csJunkBase>();
			tBase.mBasketState = false;
			tBase.mBasketMove = false;
			tBase.mTongsState = true;
			mBusy[i] = true;
			StartCoroutine(LiftJunk(i, tObj, 1f / mSpeed[i]));

			tJunk.RefreshWaitJunk();
			tJunk.CheckWaitJunk();
		}
	}

	IEnumerator LiftJunk(int _index, GameObject _obj, float _time)
	{
		yield return new WaitForSeconds(_time);

		mBusy[_index] = false;
		// A piece broken in the tongs (by a rail machine) is gone.
		if (_obj != null)
		{
			csJunkBase tBase = _obj.GetComponent<csJunkBase>();
			tBase.mTongsState = false;
			if (mDungeon)
			{
				csJunkController.GetJunkController().SetWaitJunk(_obj);
			}
			else
			{
				Vector2 tPos = csFieldInfoController.GetRandJunkDropPosition();
				_obj.transform.localPosition = new Vector3(tPos.x, tPos.y, tPos.y);
				tBase.FieldIn();
			}
		}
		NextJunkSettingBase();
	}

	public void DungeonSetting()
	{
		mDungeon = true;
	}

	public void DungeonClear()
	{
		mDungeon = false;
		NextJunkSettingBase();
	}
}
