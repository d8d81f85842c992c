/*
 * Pooled UI bar that follows a junk object on screen and shows a fill level. InitData caches the
 * in-game UI canvas and the camera, binds the junk, resets the bar to full and activates it. From
 * then on, each Update converts the junk's height position to canvas coordinates. DeleteProgress
 * hands the object back through the pooling base.
 */
using UnityEngine;
using UnityEngine.UI;

public class csJunkEnergyProgress : csPoolingObjectBase
{
    [SerializeField]
    Image mBarImage = null;
    
    csJunkBase mTargetJunk = null;
    RectTransform mCanvas = null;
    Camera mCamera = null;

    // Update is called once per frame
    void Update()
    {
        // Until InitData binds a junk, nothing is moved, so a pooled instance keeps its old
        // position.
        if (mTargetJunk != null)
        {
            RectTransform tRect = this.gameObject.GetComponent<RectTransform>();
            tRect.anchoredPosition = csUTILLHelper.WorldToCanvasPosition(mCanvas, mCamera, mTargetJunk.JunkHeightPos());
        }
    }

    public void InitData(csJunkBase _targetJunk)
    {
        mCanvas = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
        mCamera = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();

        mTargetJunk = _targetJunk;
        Vector3 tPos = this.gameObject.GetComponent<RectTransform>().position;
        tPos.z = 0.0f;

        SetValue(1);

        this.gameObject.SetActive(true);
    }

    public void SetValue(float _value)
    {
        // Image clamps fillAmount to the range 0 to 1, so 1 is a full bar and 0 an empty one.
        mBarImage.fillAmount = _value;
    }

    public static csRobotEnergyProgress CreateEnergyProgress()
    {
        GameObject tObject = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_RobotEnergyProgress);
        return tObject.GetComponent<csRobotEnergyProgress>();
    }

    public void DeleteProgress()
    {
        RestItem();

    }

 
}
