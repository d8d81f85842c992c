using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled bars that follow a robot on the in-game canvas: battery, cargo and a state icon ("Gold",
/// "Full", "Empty" or "Broken"). Tapping the icon of a full or gold robot unloads it.
/// </summary>
public class csRobotEnergyProgress : csPoolingObjectBase
{
	public Image mBarImage;
	public Image mMatBarImage;
	public GameObject mMatObj;
	public Image mStateObj;

	csRobotBase mTargetRobot = null;
	RectTransform mCanvas = null;
	Camera mCamera = null;
	string mState = string.Empty;

	void Update()
	{
		if (mTargetRobot != null)
		{
			RectTransform tRect = this.gameObject.GetComponent<RectTransform>();
			tRect.anchoredPosition = csUTILLHelper.WorldToCanvasPosition(mCanvas, mCamera, mTargetRobot.RobotHeightPos());
		}
	}

	public void InitData(csRobotBase _robot)
	{
		mCanvas = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
		mCamera = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();
		mTargetRobot = _robot;

		SetValue(1);
		SetMaterialValue(0);
		mState = string.Empty;
		mStateObj.gameObject.SetActive(false);

		this.gameObject.SetActive(true);
	}

	public void SetValue(float _value)
	{
		mBarImage.fillAmount = _value;
	}

	public void SetMaterialValue(float _value)
	{
		mMatBarImage.fillAmount = _value;
	}

	public void SetRobotState(string _state)
	{
		mState = _state;
		mStateObj.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Robot_State_" + _state);
		mStateObj.gameObject.SetActive(true);
	}

	/// <summary>
	/// Clears the icon only when it shows that state.
	/// </summary>
	public void RemoveRobotState(string _state)
	{
		if (mState == _state)
		{
			mState = string.Empty;
			mStateObj.gameObject.SetActive(false);
		}
	}

	public void ButtonActionState()
	{
		if (mState == "Full")
		{
			mTargetRobot.SetLoadageMaterial();
		}
		else if (mState == "Gold")
		{
			mTargetRobot.SetLoadageGold();
		}
	}

	public void DeleteProgress()
	{
		mTargetRobot = null;
		RestItem();
	}
}
