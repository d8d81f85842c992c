using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A speech box of the in-field story; a tap on it tells the story to go on ("TextBoxTouch").
/// </summary>
public class csStoryTextBox : MonoBehaviour
{
	public Text mText;

	csEventListener mListener = null;

	public void ShowTextBox(string _text, csEventListener _listener)
	{
		mText.text = _text;
		mListener = _listener;
	}

	public void ButtonActionTouch()
	{
		mListener.Listener("TextBoxTouch");
	}
}
