using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A robot's add-skill (robot field AddSkillKey, "None" or Skill_1..Skill_10): mAddObj asks to add
/// one, mInfoObj shows the current one and offers a new roll.
/// </summary>
public class csPopupRobotSkillInfo : MonoBehaviour
{
	public csPopupRobotInfoManager mRobotInfo;
	public GameObject mAddObj;
	public GameObject mInfoObj;
	public Text mSkillText;

	string mRobotKey = string.Empty;

	public void ShowSkill(string _robotKey)
	{
		mRobotKey = _robotKey;
		string skill = csGameInfoController.GetGameInfoController().GetRobotInfo(_robotKey, "AddSkillKey");
		mSkillText.text = skill;
		mAddObj.SetActive(skill == "None");
		mInfoObj.SetActive(skill != "None");
	}

	public void ButtonActionSkillAdd()
	{
		mAddObj.SetActive(false);
		RollSkill();
	}

	public void ButtonActionSkillReAdd()
	{
		mInfoObj.SetActive(false);
		RollSkill();
	}

	public void ButtonActionInfoClose()
	{
		csSoundDelegater.PlayEffect("Button00");
		mInfoObj.SetActive(false);
	}

	public void ButtonActionSkillAddCancel()
	{
		csSoundDelegater.PlayEffect("Button00");
		mAddObj.SetActive(false);
	}

	/// <summary>
	/// Saves a random Skill_1..Skill_10 and reloads the robot if it is on the field.
	/// </summary>
	void RollSkill()
	{
		csSoundDelegater.PlayEffect("Button00");
		csGameInfoController.GetGameInfoController().SetRobotInfo(mRobotKey, "AddSkillKey", "Skill_" + Random.Range(1, 11), true);
		GameObject robot = csRobotController.GetRobotController().GetRobotObjectFromPid(mRobotKey);
		if (robot != null)
		{
			robot.GetComponent<csRobotBase>().RefreshRobotInfo(true);
		}
		mRobotInfo.RefreshInfo();
	}
}
