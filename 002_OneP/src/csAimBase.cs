using UnityEngine;

/// <summary>
/// Pooled aim marker that a skill places over its target (junk or robot) on the in-game canvas.
/// </summary>
public class csAimBase : csPoolingObjectBase
{
	public void InitData(GameObject _target)
	{
		this.gameObject.SetActive(true);

		RectTransform tRect = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
		Camera tCamera = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();
		this.gameObject.GetComponent<RectTransform>().anchoredPosition = csUTILLHelper.WorldToCanvasPosition(tRect, tCamera, _target.transform.position);
	}

	/// <summary>
	/// Returns the marker to its pool when the animation finishes.
	/// </summary>
	public void AnimationEnd()
	{
		this.RestItem();
	}
}
