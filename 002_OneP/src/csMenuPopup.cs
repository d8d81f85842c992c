using UnityEngine;

/// <summary>
/// Main menu: robot and gear manager, mail, achievements, reset, and the BGM/effect sound switches
/// (saves BgmState/EffectState, "N" is off). Opening a screen closes the menu first.
/// </summary>
public class csMenuPopup : csPopupBase
{
	public GameObject mBgmOnObj;
	public GameObject mEffectOnObj;

	public void ShowPopup(csPopupController _popup)
	{
		SetPopup(_popup);
		mBgmOnObj.SetActive(csPlayerSecure.GetInstance().GetString("BgmState") != "N");
		mEffectOnObj.SetActive(csPlayerSecure.GetInstance().GetString("EffectState") != "N");
	}

	public void ButtonActionRobot()
	{
		ButtonActionClose(false);
		mPopupController.ShowPopupRobotGear("Robot");
	}

	public void ButtonActionGear()
	{
		ButtonActionClose(false);
		mPopupController.ShowPopupRobotGear("Gear");
	}

	public void ButtonActionMail()
	{
		ButtonActionClose(false);
		mPopupController.GetPopup<csMailPopupController>("PopupMail").ShowPopup(mPopupController);
	}

	public void ButtonActionLog()
	{
		ButtonActionClose(false);
		mPopupController.GetPopup<csLogPopup>("PopupLog").ShowLogPopup(mPopupController);
	}

	public void ButtonActionReset()
	{
		ButtonActionClose(false);
		mPopupController.GetPopup<csPopupReset>("PopupReset").ShowPopup(mPopupController);
	}

	public void ButtonActionBgm()
	{
		mBgmOnObj.SetActive(SoundSwitch("BgmState", "BGM"));
	}

	public void ButtonActionEffect()
	{
		mEffectOnObj.SetActive(SoundSwitch("EffectState", "EFFECT"));
	}

	/// <summary>
	/// Flips the saved switch, sets the category volume and returns whether it is now on.
	/// </summary>
	bool SoundSwitch(string _key, string _category)
	{
		csSoundDelegater.PlayEffect("Button00");
		bool on = csPlayerSecure.GetInstance().GetString(_key) == "N";
		csPlayerSecure.GetInstance().SetString(_key, on ? "Y" : "N", csDataReadWriteManager.FlushState.FlushState_Default);
		AudioController.SetCategoryVolume(_category, on ? 1 : 0);
		return on;
	}
}
