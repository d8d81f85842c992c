using System.Collections.Generic;
using OneP.InfinityScrollView;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens boxes ("Box<n>"): rolls one reward per box, lists them (rows csShopBoxOpenItem) and sends
/// each to the mailbox, where it is collected like any reward mail. A shop that hid itself for the
/// opening is shown again on close.
/// </summary>
public class csShopBoxOpen : csPopupBase
{
	public InfinityScrollView mScroll;
	public Text mTitleText;
	public bool mIsPaly;

	/// <summary>
	/// What Box0..Box13 hold, by the box names: robot, gear and material boxes of grade C/B/A, core,
	/// legend (grade A robot), blueprint, energy and jackpot (gold).
	/// </summary>
	string[] mBoxType = { "Robot", "Robot", "Robot", "Gear", "Gear", "Gear", "Mat", "Mat", "Mat", "Mat", "Robot", "BluePrint", "Energy", "Gold" };
	string[] mBoxGrade = { "C", "B", "A", "C", "B", "A", "C", "B", "A", "S", "A", "C", "C", "C" };
	string[] mBoxCount = { "1", "1", "1", "1", "1", "1", "10", "5", "3", "1", "1", "1", "50", "10000" };

	csShopController mShop;
	List<Dictionary<string, string>> mBoxInfo = new List<Dictionary<string, string>>();

	/// <summary>
	/// From the shop _third is the box grade and one box opens; from a mail it is the box count.
	/// </summary>
	public void ShowPopup(csPopupController _popup, csShopController _shop, int _box, int _third)
	{
		SetPopup(_popup);
		mShop = _shop;
		mTitleText.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Box, "Box" + _box, "Name"));

		mBoxInfo = new List<Dictionary<string, string>>();
		int count = _shop == null ? _third : 1;
		for (int i = 0; i < count; i++)
		{
			Dictionary<string, string> reward = RollReward(_box);
			mBoxInfo.Add(reward);
			csMailController.GetMailController().SendLocalMail(new Dictionary<string, string>(reward), "Text1124", "Text1274");
		}

		mIsPaly = true;
		mScroll.ResetList();
		mScroll.Setup(mBoxInfo.Count);
		mScroll.InternalReload();
	}

	Dictionary<string, string> RollReward(int _box)
	{
		string type = mBoxType[_box];
		string grade = mBoxGrade[_box];
		Dictionary<string, string> reward = new Dictionary<string, string>();
		reward.Add("Type", type);
		reward.Add("Bonus", "N");
		reward.Add("Grade", grade);
		reward.Add("Count", mBoxCount[_box]);
		reward.Add("Key", string.Empty);
		reward.Add("Type2", grade);

		if (type == "Robot")
		{
			// Table key "Robo_C_01" is owned as "Robo_01".
			reward["Key"] = RandomKey(csTableManager.TableKey_DicType.TableKey_DicType_Robot, "Robo_" + grade + "_").Remove(4, 2);
		}
		else if (type == "Gear")
		{
			reward["Key"] = RandomKey(csTableManager.TableKey_DicType.TableKey_DicType_Gear, "Gear_" + grade + "_");
		}
		else if (type == "Mat")
		{
			reward["Key"] = RandomKey(csTableManager.TableKey_DicType.TableKey_DicType_Material, "Mat_" + grade + "_");
		}
		else if (type == "BluePrint")
		{
			reward["Key"] = RandomKey(csTableManager.TableKey_DicType.TableKey_DicType_Gear, "Gear_" + grade + "_");
			reward["Type2"] = "Gear_" + grade;
		}
		return reward;
	}

	/// <summary>
	/// A random row key with that prefix; material chips ("…_100") are left out.
	/// </summary>
	string RandomKey(csTableManager.TableKey_DicType _table, string _prefix)
	{
		List<string> keys = new List<string>();
		foreach (string key in csTableManager.GetInstance().GetTableInfo(_table).Keys)
		{
			if (key.StartsWith(_prefix) && !key.EndsWith("_100"))
			{
				keys.Add(key);
			}
		}
		return keys[Random.Range(0, keys.Count)];
	}

	public List<Dictionary<string, string>> GetBoxInfo(bool _flag)
	{
		return mBoxInfo;
	}

	public override void ButtonActionClose(bool _popup = false)
	{
		mIsPaly = false;
		base.ButtonActionClose(_popup);
		if (mShop != null)
		{
			mShop.gameObject.SetActive(true);
		}
	}
}
