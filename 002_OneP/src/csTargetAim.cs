/*
 * Pooled aim marker. SettingData activates it and places it on the in-game UI canvas over a world
 * position, and AnimationEnd returns it to the pool through RestItem.
 */
using UnityEngine;

public class csTargetAim : csPoolingObjectBase
{
    public void SettingData(Vector2 _targetPos)
    {
        this.gameObject.SetActive(true);

        RectTransform tRect = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
        Camera tCamera = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();

        // The canvas position is computed only here, so the marker stays put if the target moves.
        Vector2 tTargetPos = csUTILLHelper.WorldToCanvasPosition(tRect, tCamera, _targetPos);
        
        RectTransform tTargetRect = this.gameObject.GetComponent<RectTransform>();
        tTargetRect.anchoredPosition = tTargetPos;

    }

    public void AnimationEnd()
    {
        this.RestItem();
    }

}
