using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail panel of the robot selected in the robot manager: stats, its five gear slots, and the
/// level-up, tuning, gear and add-skill screens.
/// </summary>
public class csPopupRobotInfoManager : MonoBehaviour
{
	public csPopupRobotGearManager mController;
	public csPopupGearPopupList mGearListPopup;
	public csPopupRobotSkillInfo mSkillInfo;
	public csPopupRobotTuning mTuningPopup;
	public csPopupRobotUpgrade mUpgradePopup;

	public Text mNameText;
	public Text mLevelText;
	public Text mCountText;
	public Image mRobotImage;
	public Image mBgImage;
	public Text mAttText;
	public Text mEnergyText;
	public Text mTimeText;
	public Text mAiText;
	public Text mLoadageText;
	public GameObject mTuningButton;

	/// <summary>
	/// Slot i shows the gear of GearType i+1 (robot field Equip_<i+1>).
	/// </summary>
	public List<Image> mGearImage = new List<Image>();

	public string mSelectKey = string.Empty;
	Dictionary<string, string> mInfo;

	public void ShowInfo(int _index)
	{
		mSelectKey = csGameInfoController.GetGameInfoController().GetRobotPopupKey(_index);
		RefreshInfo();
	}

	public void RefreshInfo()
	{
		mInfo = csGameInfoController.GetGameInfoController().GetRobotInfo(mSelectKey);
		string grade = mInfo["Grade"];
		int level = int.Parse(mInfo["Level"]);
		Dictionary<string, string> row = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mSelectKey.Insert(4, "_" + grade));

		mNameText.text = LO.UILabelString(row["Name"]);
		mLevelText.text = level.ToString();
		mCountText.text = "x" + mInfo["Count"];
		mRobotImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(row["SlotIcon"]);
		mBgImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Box_Chara" + ("CBAS".IndexOf(grade) + 1));
		mAttText.text = row["Att"];
		mEnergyText.text = row["EnergyValue"];
		mTimeText.text = int.Parse(row["Tired"]) < 0 ? "∞" : row["Tired"] + LO.UILabelString("Text949");
		mAiText.text = row["AI"];
		// Each level adds 25 to the table loadage, as on the gold robot's panel.
		mLoadageText.text = (int.Parse(row["Loadage"]) + level * 25).ToString() + " G";
		mTuningButton.SetActive(grade == "C" || grade == "B");

		for (int i = 0; i < mGearImage.Count; i++)
		{
			string pid = mInfo["Equip_" + (i + 1)];
			string image = "Ui_Icon_Plus2";
			if (pid != "N")
			{
				image = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, csGameInfoController.GetGameInfoController().GetGearInfo(pid, "Key"), "ImageName");
			}
			mGearImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(image);
		}
	}

	public void ButtonActionUpgrade()
	{
		csSoundDelegater.PlayEffect("Button00");
		mUpgradePopup.ShowPopup(mInfo);
	}

	public void ButtonActionTuning()
	{
		csSoundDelegater.PlayEffect("Button00");
		mTuningPopup.ShowPopup(mInfo, "Robot");
	}

	/// <summary>
	/// An empty slot opens the gear list of that type; a filled one opens the equipped gear.
	/// </summary>
	public void ButtonActionGear(int _slot)
	{
		csSoundDelegater.PlayEffect("Button00");
		string type = (_slot + 1).ToString();
		string pid = mInfo["Equip_" + type];
		if (pid == "N")
		{
			mGearListPopup.ShowPopup(type, mSelectKey);
		}
		else
		{
			Dictionary<string, string> gear = csGameInfoController.GetGameInfoController().GetGearInfo(pid);
			mController.mGearEquipSetting.ShowPopup(mSelectKey, gear["Key"], pid, type, gear["Grade"], int.Parse(gear["Level"]), false);
		}
	}

	public void ButtonActionSkill()
	{
		csSoundDelegater.PlayEffect("Button00");
		mSkillInfo.ShowSkill(mSelectKey);
	}
}
