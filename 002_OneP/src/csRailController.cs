/*
 * Scrolls a row of rail objects leftward in an endless loop and shows whether the rail is running
 * or stopped. Each frame MoveRail moves every rail toward a point 2.5 units left of where it stood
 * when targets were last set. Once the first rail arrives, the targets are dropped, that rail
 * jumps to x = 11 and goes to the end of the list, and the next frame sets fresh targets.
 * SetRailSpeed, RailStop and RailRefresh share mSpeed and mCurrentSpeed: a stop zeroes mSpeed, and
 * a refresh restores the last chosen speed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class csRailController : MonoBehaviour
{
    public GameObject mWarningObj;
    public Text mWarningText;
    public GameObject mBlueLight;
    public GameObject mRedLight;
    public GameObject mSpeedLeftCover;
    public GameObject mSpeedRightCover;

    public List<GameObject> mRailList = new List<GameObject>();

    public float mSpeed = 1.0f;             // 실재 속도
    public float mCurrentSpeed = 1.0f;      // 선택된 속도


    /// <summary>
    /// One target per rail, matched by index to mRailList; an empty list means new targets must be
    /// set before moving.
    /// </summary>
    private List<Vector2> mTargetPos = new List<Vector2>();


    private void Start()
    {
        mBlueLight.SetActive(true);
        mRedLight.SetActive(false);

        mWarningText.text = LO.UILabelString("Text1087");
    }

    
    private void Update()
    {
        MoveRail();
    }

    private void MoveRail()
    {
        // Targets are rebuilt from the rails' current positions, so each cycle moves every rail
        // exactly 2.5 units left of where it started.
        if (mTargetPos.Count == 0)
        {
            TartgetPosSetting();
        }

        for (int i = 0; i < mRailList.Count; ++i)
        {
            // MoveTowards caps each step at deltaTime * mSpeed, so at speed 2 a 2.5-unit shift
            // takes 1.25 s; with mSpeed at 0 the rails do not move.
            Vector2 ttempVec = Vector2.MoveTowards(mRailList[i].transform.localPosition, mTargetPos[i], Time.deltaTime * mSpeed);
            mRailList[i].transform.localPosition = new Vector3(ttempVec.x, ttempVec.y, 0.0f);
        }

        // Only the first rail is checked. At least one rail must be in the list, because index 0
        // is read.
        if (Vector2.Distance(mRailList[0].transform.localPosition, mTargetPos[0]) <= 0.001f)
        {
            mTargetPos.Clear();

            List<GameObject> ttemp = new List<GameObject>();
            // Builds the list rotated by one: entries 1..Count-1 in order, then the old first rail
            // last.
            for (int i = 1; i <= mRailList.Count; ++i)
            {
                if (i == mRailList.Count)
                {
                    ttemp.Add(mRailList[0]);
                }
                else
                {
                    ttemp.Add(mRailList[i]);
                }
            }

            // The rail that arrived is moved to the right end (x = 11) before the list is swapped,
            // so it re-enters the loop from the far side.
            mRailList[0].transform.localPosition = new Vector3(11.0f, 0.0f, 0.0f);
            mRailList = ttemp;
        }
    }

    private void TartgetPosSetting()
    {
        for (int i = 0; i < mRailList.Count; ++i)
        {
            Vector2 ttempVec = mRailList[i].transform.localPosition;
            ttempVec.x -= 2.5f;
            mTargetPos.Add(ttempVec);
        }
    }


    public void SetRailSpeed(float _speed)
    {
        /*
         * 1.0f : 느림 (플래시 타입 레일 보완)
         * 2.0f : 보통
         * 4.0f : 빠름
         * 6.0f : 매우 빠름
         * 10.0f : 현기증
         */
        if (_speed == 1.0f)
        {
            mSpeedLeftCover.SetActive(true);
        }
        else
        {
            mSpeedLeftCover.SetActive(false);
        }

        if (_speed == 6.0f)
        {
            mSpeedRightCover.SetActive(true);
        }
        else
        {
            mSpeedRightCover.SetActive(false);
        }

        // A stopped rail (mSpeed 0) stays stopped; the new value only takes effect through
        // mCurrentSpeed when RailRefresh runs.
        if (mSpeed > 0.0f)
        {
            mSpeed = _speed;
        }
        mCurrentSpeed = _speed;

        
        // Sets the junk spawn interval from the speed: 1 gives 4 s, 2 gives 2 s, 4 gives 1.5 s, 6
        // and 10 give 1 s, and any other value gives 5 s.
        float tempTime = 5.0f;
       
        if (_speed == 1.0f)
        {
            tempTime = 4.0f;
        }
        else if (_speed == 2.0f)
        {
            tempTime = 2.0f;
        }
        else if (_speed == 4.0f)
        {
            tempTime = 1.5f;
        }
        else if (_speed == 6.0f)
        {
            tempTime = 1.0f;
        }
        else if (_speed == 10.0f)
        {
            tempTime = 1.0f;
        }
        csJunkController.GetJunkController().mCreateTime = tempTime;
    }

    public void RailStop()
    {
        // mCurrentSpeed is left as it is, so RailRefresh can bring back the speed chosen before
        // the stop.
        mSpeed = 0.0f;
        mBlueLight.SetActive(false);
        mRedLight.SetActive(true);

        mWarningText.text = LO.UILabelString("Text1088");
    }

    public void RailRefresh()
    {
        mSpeed = mCurrentSpeed;
        mBlueLight.SetActive(true);
        mRedLight.SetActive(false);

        mWarningText.text = LO.UILabelString("Text1087");
    }
}
