using UnityEngine;

/// <summary>
/// Base of the screens opened through csPopupController. SetPopup puts the popup on top of the
/// controller's open popups, and the base close takes it off again.
/// </summary>
public class csPopupBase : csEventListener
{
	public csPopupController mPopupController;

	/// <summary>
	/// False blocks closing, by the back key or a close button, while an animation or result runs.
	/// </summary>
	public bool mCloseState;

	/// <summary>
	/// True when the popup pauses the game while it is open: shown with time stopped, and time
	/// restored on close. Cleared before closing when a map change has already stopped time.
	/// </summary>
	public bool mIsTime;

	public void SetPopup(csPopupController _popup)
	{
		mPopupController = _popup;
		mCloseState = true;
		gameObject.SetActive(true);
		_popup.AddPopup(gameObject);

		if (mIsTime)
		{
			Time.timeScale = 0;
		}
	}

	public virtual void ButtonActionClose(bool _popup = false)
	{
		if (!mCloseState)
		{
			return;
		}

		csSoundDelegater.PlayEffect("Button00");

		if (mIsTime)
		{
			Time.timeScale = 1;
		}

		gameObject.SetActive(false);
		mPopupController.RemovePopup(gameObject);
	}

	public virtual void ButtonListener(string _tag, GameObject _button)
	{
	}
}
