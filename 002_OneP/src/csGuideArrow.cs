using UnityEngine;

/// <summary>
/// The tutorial's pointing hand: a tap hint, or a drag hint that slides from where it was placed to
/// a target again and again. It runs on unscaled time, as the tutorial may pause the game.
/// </summary>
public class csGuideArrow : MonoBehaviour
{
	public RectTransform mTransfrom;
	public Animator mAnim;

	Vector2 mStartPos;
	Vector2 mTargetPos;
	bool mDragState;

	void Update()
	{
		if (mDragState)
		{
			mTransfrom.anchoredPosition = Vector2.MoveTowards(mTransfrom.anchoredPosition, mTargetPos, 600f * Time.unscaledDeltaTime);
			if (Vector2.Distance(mTransfrom.anchoredPosition, mTargetPos) < 0.1f)
			{
				mTransfrom.anchoredPosition = mStartPos;
			}
		}
	}

	public void DragArrow(Vector3 _targetPos)
	{
		mStartPos = mTransfrom.anchoredPosition;
		mTargetPos = _targetPos;
		mDragState = true;
		mAnim.SetTrigger("drag");
	}

	public void TouchStart()
	{
		mDragState = false;
		mAnim.SetTrigger("touch");
	}

	public void TouchEnd()
	{
		this.gameObject.SetActive(false);
	}

	public void DragEnd()
	{
		mDragState = false;
		this.gameObject.SetActive(false);
	}
}
