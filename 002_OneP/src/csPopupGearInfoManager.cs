/*
 * Only the selected gear's pid is kept. Every redraw and skill change reads the saved gear again
 * through csGameInfoController, so a reinforce made in the tuning popup shows on the next Refresh.
 * The skill button picks which prompt to show by whether SkillType is "NULL". Add and re-roll both
 * write a random skill, save the gear, hide the prompts and redraw.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Detail panel of the gear selected in the gear manager: name, level and description, reinforce,
/// and the gear skill (gear field SkillType, "NULL" or Skill_1..Skill_10) with its add (mAddObj)
/// and re-roll (mInfoObj) prompts.
/// </summary>
public class csPopupGearInfoManager : MonoBehaviour
{
	public csPopupRobotGearManager mController;
	public Text mNameText;
	public Text mDecText;
	public Text mSkillText;
	public Image mGearImage;
	public Image mBgImage;
	public GameObject mSellPopup;
	public GameObject mAddObj;
	public GameObject mInfoObj;

	/// <summary>
	/// Empty until ShowInfo is called; Refresh and every button look the gear up by this pid.
	/// </summary>
	string mPid = string.Empty;

	public void ShowInfo(int _index)
	{
		mPid = csGameInfoController.GetGameInfoController().GetGearPid(_index);
		Refresh();
	}

	public void Refresh()
	{
		Dictionary<string, string> gear = csGameInfoController.GetGameInfoController().GetGearInfo(mPid);
		Dictionary<string, string> row = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Gear, gear["Key"]);
		mNameText.text = LO.UILabelString(row["Name"]) + " (+" + gear["Level"] + ")";
		mDecText.text = LO.UILabelString(row["Dec"]);
		// The raw field is shown, such as "Skill_3" or "NULL", without going through LO.
		mSkillText.text = gear["SkillType"];
		mGearImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(row["ImageName"]);
		// For grade C, IndexOf gives 0, so the frame is Ui_Box_Chara1; B, A and S give 2, 3 and 4.
		mBgImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Box_Chara" + ("CBAS".IndexOf(gear["Grade"]) + 1));
	}

	public void ButtonActionReinforce()
	{
		csSoundDelegater.PlayEffect("Button00");
		mController.mRobotInfoMgr.mTuningPopup.ShowPopup(csGameInfoController.GetGameInfoController().GetGearInfo(mPid), "Gear");
	}

	public void ButtonActionSkill()
	{
		csSoundDelegater.PlayEffect("Button00");
		bool none = csGameInfoController.GetGameInfoController().GetGearInfo(mPid, "SkillType") == "NULL";
		mAddObj.SetActive(none);
		mInfoObj.SetActive(!none);
	}

	public void SetSkillAdd()
	{
		RollSkill();
	}

	public void SetSkillReAdd()
	{
		RollSkill();
	}

	public void SetClose()
	{
		csSoundDelegater.PlayEffect("Button00");
		mAddObj.SetActive(false);
		mInfoObj.SetActive(false);
	}

	void RollSkill()
	{
		Dictionary<string, string> gear = csGameInfoController.GetGameInfoController().GetGearInfo(mPid);
		// Random.Range excludes the int upper bound, so the roll is 1 to 10, and a re-roll can
		// return the skill the gear already had.
		gear["SkillType"] = "Skill_" + Random.Range(1, 11);
		csGameInfoController.GetGameInfoController().SetGearInfo(gear);
		// Plays the button sound and hides both prompts before the redraw.
		SetClose();
		Refresh();
	}
}
