using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the skill bar. It works once its device part is in play (saved "Play") and not
/// cooling down. Skill 1_4 needs a robot: the first tap marks the robots and the next tap on one of
/// them (csRobotBase.RaycastCheck) starts the skill on it.
/// </summary>
public class csUiBottomSkillSlot : MonoBehaviour
{
	public string mSkillKey = string.Empty;
	public Image mCoolImage;
	public bool mSelectSkill_1_State;

	bool mCoolState;

	public void ButtonActionSkill()
	{
		if (mCoolState || csPlayerSecure.GetInstance().GetString(mSkillKey) != "Play")
		{
			return;
		}

		if (mSkillKey == "Device_1_4")
		{
			mSelectSkill_1_State = !mSelectSkill_1_State;
			csRobotController.GetRobotController().RobotSkill_1_4_Target(mSelectSkill_1_State);
		}
		else
		{
			csDeviceController.GetDeviceController().ButtonActionSkillStart(mSkillKey, Vector3.zero);
		}
	}

	/// <summary>
	/// The robot gets the 1_4 boost only when the skill started (it then reports its cooldown).
	/// </summary>
	public void Skill_1_SelectRobot(csRobotBase _robot)
	{
		mSelectSkill_1_State = false;
		csDeviceController.GetDeviceController().ButtonActionSkillStart(mSkillKey, _robot.transform.position, _robot.gameObject);
		if (mCoolState)
		{
			_robot.DeviceSkill_1_Start();
		}
	}

	/// <summary>
	/// A robot deployed while a robot is being picked is marked too.
	/// </summary>
	public void RobotBattleStart(csRobotBase _robot)
	{
		if (mSelectSkill_1_State && _robot.mSkill_1_4_Target != null)
		{
			_robot.mSkill_1_4_Target.SetActive(true);
		}
	}

	public void SetCoolTime(int _time, int _maxTime)
	{
		mCoolState = true;
		mCoolImage.fillAmount = 1f - (float)_time / _maxTime;
	}

	public void SkillAutoCancel()
	{
		mSelectSkill_1_State = false;
		csRobotController.GetRobotController().RobotSkill_1_4_Target(false);
	}

	public void EndCoolTime()
	{
		mCoolState = false;
		mCoolImage.fillAmount = 0f;
	}
}
