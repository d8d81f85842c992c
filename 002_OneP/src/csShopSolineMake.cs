/*
 * Runs a levelled, timed gem job: the player pays a level's Price in gems, waits its Time in
 * seconds, then collects its Result in gems and goes up one level. Progress is kept in
 * csPlayerSecure under keys for the level, the state ("Y" running, "End" finished, anything else
 * idle) and the start time. RefreshList rebuilds the whole view from those keys each time the
 * panel is enabled or the state changes. ButtonActionStart opens a confirm popup whose "BuyAccept"
 * reply reaches Listener to charge gems and start the job. Update and TimeRefresh then count down
 * until the state becomes "End", and a second ButtonActionStart collects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class csShopSolineMake : csShopBase
{
    public csShopController mController;

    public GameObject mPopupObj;
    public Text mPopupSolineText;
    public Text mCurrGem;
    public Text mNextGem;

    public GameObject mIngEffect;
    public GameObject mEndEffect;
    
    public Text mCurrentLevelText;
    public Text mTime;
    public Text mNeedGemText;
    public Text mResultGemText;
    public GameObject mStartObj;
    public Text mIngTimeText;

    public GameObject mWorkObj;



    /// <summary>
    /// Cached from the Soline table row by RefreshList; ButtonActionStart and Listener use these
    /// values, so RefreshList must have run first.
    /// </summary>
    private int mMaxTime;
    private int mNeedGem;
    private int mResultGem;

    /// <summary>
    /// mIngTime is elapsed seconds of the running job, mUpdateTime gathers frame time toward the
    /// next one-second tick, and mTimeState switches the countdown in Update on or off.
    /// </summary>
    private int mIngTime;
    private float mUpdateTime;
    private bool mTimeState;

    /// <summary>
    /// Held as a string but passed to int.Parse in several places, so it must contain only digits.
    /// </summary>
    private string mCurrentLevel = string.Empty;

    void OnEnable()
    {
        RefreshList();
    }

    /// <summary>
    /// Splits seconds into two-digit hours, minutes and seconds: 3725 gives 1 hour, 125 left gives
    /// 2 minutes, 3725 % 60 gives 5, so "01:02:05". Hours do not wrap at 24.
    /// </summary>
    private string TimeTextSetting(int _max)
    {
        
        int remainingSecond = _max;
        int hour = remainingSecond / 3600;
        int temp = remainingSecond % 3600;
        int min = temp / 60;
        int second = remainingSecond % 60;

        string currTime = string.Format("{0,2:00}:{1,2:00}:{2,2:00}", hour, min, second);

        return currTime;
    }

    public void ButtonActionStart()
    {
        csSoundDelegater.PlayEffect("Button00");

        // Level 7 is the cap; at 7 or above nothing can start or be collected, and only a system
        // message shows.
        if (int.Parse(mCurrentLevel) < 7)
        {
            string workState = csPlayerSecure.GetInstance().GetString("Soline_Work_State");
            // A job can start only when none is running or waiting to be collected. If gems are
            // short, nothing happens. The popup's "BuyAccept" tag routes the confirmation back to
            // Listener.
            if (workState != "Y" && workState != "End")
            {
                int gemCount = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM);
                if (gemCount >= mNeedGem)
                {
                    Dictionary<string, string> sendMsg = new Dictionary<string, string>();
                    sendMsg.Add("Title", "Text997");
                    sendMsg.Add("Dec", "Text1189");
                    sendMsg.Add("Tag", "BuyAccept");
                    csPlayGameController.GetPlayGameController().mPopupController.ShowPopupNotice(this, sendMsg);
                }
            }
            else if (workState == "End")
            {
                int currLevel = int.Parse(mCurrentLevel);

                // The reward is read from the row of the level that just finished, before the
                // level is raised.
                int addGem = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Soline, "Soline_" + currLevel, "Result"));

                currLevel++;
                // The level is stored with a "Level_" prefix, which RefreshList strips when
                // reading it back.
                csPlayerSecure.GetInstance().SetString("Soline_Work_Level", "Level_" + currLevel.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
                mCurrentLevel = currLevel.ToString();

                csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, addGem);
                // Setting the state to "N" makes the next RefreshList show the idle start view for
                // the new level.
                csPlayerSecure.GetInstance().SetString("Soline_Work_State", "N", csDataReadWriteManager.FlushState.FlushState_Default);
                
                mPopupObj.SetActive(true);
                mPopupSolineText.text = addGem.ToString();
                mController.RefreshCash();

                RefreshList();
            }
        }
        else
        {
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1268"), 3.0f);
        }
        
    }


    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        // Gems are taken here rather than in ButtonActionStart, so dismissing the popup costs
        // nothing. The end time is the start time plus mMaxTime, in the units GetTime returns.
        if (_tag == "BuyAccept")
        {
            csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, mNeedGem);

            int currTime = csTimerCheckedUtill.GetTimerUtill().GetTime();

            csPlayerSecure.GetInstance().SetString("Soline_Work_StartTime", "Time_" + currTime, csDataReadWriteManager.FlushState.FlushState_Default);
            csPlayerSecure.GetInstance().SetString("Soline_Work_IngTime", "Time_" + 0, csDataReadWriteManager.FlushState.FlushState_Default);
            csPlayerSecure.GetInstance().SetString("Soline_Work_EndTime", "Time_" + (currTime + mMaxTime), csDataReadWriteManager.FlushState.FlushState_Default);
            csPlayerSecure.GetInstance().SetString("Soline_Work_State", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
            RefreshList();
            mController.RefreshCash();
        }
    }

    public override void RefreshList()
    {
        base.RefreshList();

        // An empty result, meaning no level has been saved yet, starts the player at level 1.
        mCurrentLevel = csPlayerSecure.GetInstance().GetString("Soline_Work_Level").Replace("Level_", string.Empty);
        if (mCurrentLevel == string.Empty)
        {
            mCurrentLevel = "1";
        }

        string key = "Soline_";
        // Level 7 reuses row 6, so the labels still get values at the cap.
        if (mCurrentLevel == "7")
        {
            key += "6";
        }
        else
        {
            key += mCurrentLevel;
        }

        mMaxTime = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Soline, key, "Time"));
        mNeedGem = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Soline, key, "Price"));
        mResultGem = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Soline, key, "Result"));


        mCurrentLevelText.text = "Lv." + mCurrentLevel;

        
        mNeedGemText.text = mNeedGem.ToString();
        mCurrGem.text = mNeedGem.ToString();

        mResultGemText.text = mResultGem.ToString();
        mNextGem.text = mResultGem.ToString();

        mTime.text = TimeTextSetting(mMaxTime);

        mIngEffect.SetActive(false);
        mEndEffect.SetActive(false);
        // There are three views: "Y" shows the running countdown, "End" shows a collectable
        // result, and any other state shows the idle start button.
        if (int.Parse(mCurrentLevel) < 7)
        {
            string workState = csPlayerSecure.GetInstance().GetString("Soline_Work_State");
            if (workState == "Y")
            {
                mWorkObj.SetActive(true);
                mStartObj.SetActive(false);
                mIngTimeText.gameObject.SetActive(true);
                mIngEffect.SetActive(true);
                TimeSetting();
            }
            else if (workState == "End")
            {
                mWorkObj.SetActive(true);
                mStartObj.SetActive(true);
                mStartObj.GetComponent<Text>().text = LO.UILabelString("Text962");
                mIngTimeText.gameObject.SetActive(false);

                mEndEffect.SetActive(true);
            }
            else
            {
                mWorkObj.SetActive(false);
                mStartObj.SetActive(true);
                mStartObj.GetComponent<Text>().text = LO.UILabelString("Text1055");
                mIngTimeText.gameObject.SetActive(false);
            }
        }
        else
        {
            // At the cap only this label changes; the other objects keep whatever active state
            // they already had.
            mStartObj.GetComponent<Text>().text = "Max";
        }
    }

    void Update()
    {
        // Unscaled time keeps the countdown running when the time scale is changed. TimeRefresh
        // resets the accumulator to zero, so any fraction past one second is dropped.
        if (mTimeState == true)
        {
            mUpdateTime += Time.unscaledDeltaTime;

            if (mUpdateTime >= 1.0f)
            {
                TimeRefresh();
            }
        }
    }

    /// <summary>
    /// Elapsed time comes from the saved start time, so time counts while the panel is closed. A
    /// missing start time, or a negative difference from a clock that went backwards, restarts the
    /// count from now.
    /// </summary>
    private void TimeSetting()
    {
        string startTime = csPlayerSecure.GetInstance().GetString("Soline_Work_StartTime").Replace("Time_", string.Empty);
        int currTime = csTimerCheckedUtill.GetTimerUtill().GetTime();

        if (startTime == string.Empty)
        {
            csPlayerSecure.GetInstance().SetString("Soline_Work_StartTime", "Time_" + currTime, csDataReadWriteManager.FlushState.FlushState_Default);
            mIngTime = 0;
        }
        else
        {
            int start = int.Parse(startTime);
            mIngTime = currTime - start;
            if (mIngTime < 0)
            {
                mIngTime = 0;
                csPlayerSecure.GetInstance().SetString("Soline_Work_StartTime", "Time_" + currTime, csDataReadWriteManager.FlushState.FlushState_Default);
            }
        }

        // For example, with mMaxTime 600 and 100 seconds elapsed, this shows "00:08:20".
        mIngTimeText.text = TimeTextSetting(mMaxTime - mIngTime);
        mTimeState = true;
    }

    private void TimeRefresh()
    {
        mIngTime++;
        mUpdateTime = 0;
        // When elapsed time reaches the maximum, "End" is saved and the view switches. The
        // countdown stays off until a new job starts.
        if(mIngTime >= mMaxTime)
        {
            mTimeState = false;
            csPlayerSecure.GetInstance().SetString("Soline_Work_State", "End", csDataReadWriteManager.FlushState.FlushState_Default);
            RefreshList();
        }
        else
        {
            mIngTimeText.text = TimeTextSetting(mMaxTime - mIngTime);
        }
    }

    public void ButtonActionPopupClose()
    {
        csSoundDelegater.PlayEffect("Button00");
        mPopupObj.SetActive(false);
    }
}
