using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled floating label, such as the "-10" energy a deployed robot cost, shown over a world point on
/// the in-game canvas for _time seconds.
/// </summary>
public class csDamageLabelBase : csPoolingObjectBase
{
	public Text mText;

	/// <summary>
	/// The two flags and the name are passed as false, false and empty by every caller.
	/// </summary>
	public void SettingData(Vector2 _pos, string _text, bool _flag1, bool _flag2, string _name, float _time)
	{
		this.gameObject.SetActive(true);

		RectTransform tRect = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
		Camera tCamera = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();
		this.gameObject.GetComponent<RectTransform>().anchoredPosition = csUTILLHelper.WorldToCanvasPosition(tRect, tCamera, _pos);

		mText.text = _text;
		Invoke("RestItem", _time);
	}
}
