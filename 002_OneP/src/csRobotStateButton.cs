/*
 * Screen button tied to one robot. InitData caches the UI canvas and camera, binds the robot and
 * stores itself on the robot as its state button. Each Update then places the button over the
 * robot's height position. Both button actions do nothing while the tutorial is active. The slot
 * action releases the robot's energy bar, resets its statuses, saves its battle state, re-sorts
 * the robot info, removes the robot and destroys the button.
 */
using UnityEngine;

public class csRobotStateButton : MonoBehaviour
{
    csRobotBase mTargetRobot = null;
    RectTransform mCanvas = null;
    Camera mCamera = null;

    public GameObject mMatGetObj = null;
    public GameObject mSlotObj = null;

    // Update is called once per frame
    void Update()
    {
        // Before InitData there is no robot, so the button is not repositioned.
        if (mTargetRobot != null)
        {
            RectTransform tRect = this.gameObject.GetComponent<RectTransform>();
            tRect.anchoredPosition = csUTILLHelper.WorldToCanvasPosition(mCanvas, mCamera, mTargetRobot.RobotHeightPos());
        }
    }

    public void InitData(csRobotBase _targetRobot)
    {
        mCanvas = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
        mCamera = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();
        mTargetRobot = _targetRobot;
        mTargetRobot.mStateButton = this;
        Vector3 tPos = this.gameObject.GetComponent<RectTransform>().position;
        tPos.z = 0.0f;
        
        this.gameObject.SetActive(true);
    }

    public void ButtonActionToSlot()
    {
		if (!csPlayGameController.GetPlayGameController ().GetTutorialState ())
		{
            // The energy bar is released and the statuses are reset before the battle state is
            // written. The robot is removed from the controller before this button destroys
            // itself.
            mTargetRobot.mRobotEnergyProgress.DeleteProgress();
            mTargetRobot.AllStatusReset();
            // Saved state is "R" when a robot with a battery has run out of working time, otherwise
            // "B" if the robot is broken and "T" if not; an exactly zero working time counts as run out.
            if (mTargetRobot.mWorkingTime <= 0.0f && mTargetRobot.mMaxWorkingTime > 0.0f)
            {
                csGameInfoController.GetGameInfoController().SetRobotInfo(mTargetRobot.mRobotKey, "BattleState", "R", false, true);
            }
            else
            {
                if (mTargetRobot.mBrokenState)
                {
                    csGameInfoController.GetGameInfoController().SetRobotInfo(mTargetRobot.mRobotKey, "BattleState", "B", false, true);
                }
                else
                {
                    csGameInfoController.GetGameInfoController().SetRobotInfo(mTargetRobot.mRobotKey, "BattleState", "T", false, true);
                }
            }
            // The sort runs after the new battle state is written, so the sorted robot info
            // already includes it.
            csGameInfoController.GetGameInfoController().RobotInfoSort(true);
            csRobotController.GetRobotController().RemoveRobot(mTargetRobot.gameObject);
            GameObject.Destroy(this.gameObject);
        }
        
    }

    public void ButtonActionInfo()
    {
        if (!csPlayGameController.GetPlayGameController().GetTutorialState())
        {
            // The key passed to the info screen is read from the csRobotBase component found on
            // the robot's own object.
            csPlayGameController.GetPlayGameController().ButtonActionRobotInfo(mTargetRobot.GetComponent<csRobotBase>().mRobotKey);
        }
    }

    public void DeleteObj()
    {
        GameObject.Destroy(this.gameObject);
    }

}
