using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gear for one robot slot. For a picked gear (_equip true) it offers to equip it; for the gear
/// already in the slot it offers to unequip, change or reinforce it. mOverLapObj asks before taking
/// a gear off another robot.
/// </summary>
public class csPopupGearEquipSetting : MonoBehaviour
{
	public csPopupRobotGearManager mController;
	public GameObject mOverLapObj;
	public GameObject mEquipButton;
	public GameObject mEquipedButtons;
	public Text mNameText;
	public Text mDecText;
	public Image mGearImage;
	public Image mBgImage;

	string mRobotKey = string.Empty;
	string mPid = string.Empty;
	string mGearType = string.Empty;

	public void ShowPopup(string _robotKey, string _gearKey, string _pid, string _gearType, string _grade, int _level, bool _equip)
	{
		mRobotKey = _robotKey;
		mPid = _pid;
		mGearType = _gearType;
		mOverLapObj.SetActive(false);
		mEquipButton.SetActive(_equip);
		mEquipedButtons.SetActive(!_equip);

		Dictionary<string, string> row = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Gear, _gearKey);
		mNameText.text = LO.UILabelString(row["Name"]) + " (+" + _level + ")";
		mDecText.text = LO.UILabelString(row["Dec"]);
		mGearImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(row["ImageName"]);
		mBgImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Box_Chara" + ("CBAS".IndexOf(_grade) + 1));
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Redraws after a reinforce, from the saved gear.
	/// </summary>
	public void RefreshInfo(bool _equip)
	{
		Dictionary<string, string> gear = csGameInfoController.GetGameInfoController().GetGearInfo(mPid);
		ShowPopup(mRobotKey, gear["Key"], mPid, mGearType, gear["Grade"], int.Parse(gear["Level"]), _equip);
	}

	public void ButtonActionEquip()
	{
		csSoundDelegater.PlayEffect("Button00");
		string owner = csGameInfoController.GetGameInfoController().GetGearInfo(mPid, "Equip");
		if (owner != "N" && owner != mRobotKey)
		{
			mOverLapObj.SetActive(true);
		}
		else
		{
			SetEquip(mRobotKey);
		}
	}

	public void ButtonActionOverLapOk()
	{
		mOverLapObj.SetActive(false);
		SetEquip(mRobotKey);
	}

	public void ButtonActionUnEquip()
	{
		csSoundDelegater.PlayEffect("Button00");
		SetEquip("N");
	}

	public void ButtonActionChange()
	{
		csSoundDelegater.PlayEffect("Button00");
		gameObject.SetActive(false);
		mController.mRobotInfoMgr.mGearListPopup.ShowPopup(mGearType, mRobotKey, true, mPid);
	}

	public void ButtonActionReinforce()
	{
		csSoundDelegater.PlayEffect("Button00");
		mController.mRobotInfoMgr.mTuningPopup.ShowPopup(csGameInfoController.GetGameInfoController().GetGearInfo(mPid), "Gear");
	}

	public void ButtonActionClose()
	{
		csSoundDelegater.PlayEffect("Button00");
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Puts the gear on _robot ("N" takes it off): empties the slot's old gear and the gear's old
	/// robot, saves both sides and reloads the robots on the field.
	/// </summary>
	void SetEquip(string _robot)
	{
		csGameInfoController info = csGameInfoController.GetGameInfoController();
		Dictionary<string, string> gear = info.GetGearInfo(mPid);
		string slot = "Equip_" + mGearType;

		List<string> robots = new List<string>() { mRobotKey, gear["Equip"] };
		foreach (string key in robots)
		{
			if (key == "N")
			{
				continue;
			}
			Dictionary<string, string> robot = info.GetRobotInfo(key);
			if (robot[slot] != "N" && robot[slot] != mPid && key == _robot)
			{
				Dictionary<string, string> old = info.GetGearInfo(robot[slot]);
				old["Equip"] = "N";
				old["EquipRobotKey"] = "N";
				info.SetGearInfo(old);
			}
			robot[slot] = key == _robot ? mPid : "N";
			info.SetRobotInfo(key, robot, true);
		}

		gear["Equip"] = _robot;
		gear["EquipRobotKey"] = _robot;
		info.SetGearInfo(gear);

		foreach (string key in robots)
		{
			GameObject obj = csRobotController.GetRobotController().GetRobotObjectFromPid(key);
			if (obj != null)
			{
				obj.GetComponent<csRobotBase>().RefreshRobotInfo(true);
			}
		}

		gameObject.SetActive(false);
		mController.mRobotInfoMgr.mGearListPopup.gameObject.SetActive(false);
		mController.mRobotInfoMgr.RefreshInfo();
		mController.RefreshList(false);
	}
}
