using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled label over a robot showing what it brought in (icon and amount); it goes back to the pool
/// after a second.
/// </summary>
public class csMatGetPopup : csPoolingObjectBase
{
	public Image mItemImage;
	public Text mCountText;

	public void Setting(Vector2 _worldPos, string _spriteName, string _text)
	{
		RectTransform canvas = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
		Camera camera = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();
		GetComponent<RectTransform>().anchoredPosition = csUTILLHelper.WorldToCanvasPosition(canvas, camera, _worldPos);
		mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_spriteName);
		mCountText.text = _text;
		Invoke("RestItem", 1f);
	}
}
