/*
 * Runs the robot and gear popup, whose two tabs share one InfinityScrollView with four items to a
 * row. ShowPopup loads the robot data and selects a tab, and RefreshList then shows the side panel
 * for that tab and resizes the list. Row clicks come back through ShowRobotInfoList or
 * ShowGearInfoList, which move a single shared selection highlight. Gear capacity is 30 plus 4 per
 * expansion, and the expansion count is kept in csPlayerSecure under "GearSlotCount";
 * ButtonActionSlotUpgrade shows the offer and ButtonActionSlotBuy pays for it. ButtonActionClose
 * closes the topmost open sub-popup first, and Listener routes notice results to the panel of the
 * current tab.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using RenbeVik.Ads;
using Facebook.Unity;
using Facebook.MiniJSON;

public class csPopupRobotGearManager : csPopupBase
{
    public csPopupRobotInfoManager mRobotInfoMgr = null;
    public csPopupRobotFluInfo mRobotFluInfo = null;
    public csPopupGearInfoManager mGearInfoMgr = null;
    public csPopupGearEquipSetting mGearEquipSetting = null;
    public csPopupRobotTuningDone mRobotTuningDone = null;
    public OneP.InfinityScrollView.InfinityScrollView mScrollView = null;
    public GameObject mNoItemObj = null;
    public GameObject mNoItemText = null;
    public UnityEngine.UI.Text mItemCountText = null;
    public GameObject mSlotPopup = null;
    public UnityEngine.UI.Text mCurrCountText = null;
    public UnityEngine.UI.Text mNextCountText = null;
    public GameObject mFormalObj = null;
    public csPopupRobotSkillInfo mRobotSkillInfo = null;
    public GameObject mSlotOpenButton = null;
    /// <summary>
    /// The row object that is currently highlighted, shared by both tabs. Replacing it hides the
    /// previous one.
    /// </summary>
    public GameObject mSelectObj = null;

    public bool mPlay = false;
    /// <summary>
    /// Robot entries from GetRobotPopupInfo, reloaded on every refresh of the robot tab.
    /// </summary>
    public List<Dictionary<string, string>> mRobotInfo = new List<Dictionary<string, string>>();
    /// <summary>
    /// Tab button states: element 0 is shown while its tab is active, and element 1 while it is
    /// not.
    /// </summary>
    public List<GameObject> mGearOnOff = new List<GameObject>();
    public List<GameObject> mRobotOnOff = new List<GameObject>();
    /// <summary>
    /// Holds the _first argument of the last RefreshList call.
    /// </summary>
    public bool mFirst = true;
    /// <summary>
    /// "Robot" or "Gear". RefreshList, Listener, ButtonActionClose's neighbours and the tap buttons
    /// branch on it.
    /// </summary>
    public string mTapState = "Robot";
    public void ShowPopup(csPopupController _popupController, string _tap)
    {
        // The cash bar stays hidden until the slot popup is opened.
        csPlayGameController.GetPlayGameController().mPopupCashObj.SetActive(false);
        SetPopup(_popupController);
        mCloseState = true;
        mRobotInfo = csGameInfoController.GetGameInfoController().GetRobotPopupInfo();
        // A tap method switches only when the tab differs from mTapState, so reopening on the same
        // tab leaves the tab buttons as they were. The assignment and RefreshList below then load
        // the list either way. A value other than "Robot" or "Gear" leaves the list untouched.
        if (_tap == "Gear")
        {
            ButtonActionTapGear();
        }
        else if (_tap == "Robot")
        {
            ButtonActionTapRobot();
        }
        this.mTapState = _tap;
        csNewIconController.GetNewIconController().RobotNewIconState(false);
        csNewIconController.GetNewIconController().GearNewIconState(false);
        RefreshList();
    }
    
    public void RefreshList(bool _first = true, bool _flu = false)
    {
        this.mFirst = _first;
        if (mTapState == "Robot")
        {
            mNoItemText.SetActive(false);
            mRobotInfo = csGameInfoController.GetGameInfoController().GetRobotPopupInfo();
            // _flu chooses which robot panel is made visible. The other robot panel keeps whatever
            // state it had.
            if (_flu == true)
            {
                mRobotFluInfo.gameObject.SetActive(true);
            }
            else
            {
                mRobotInfoMgr.gameObject.SetActive(true);
            }
            mGearInfoMgr.gameObject.SetActive(false);
            mSlotOpenButton.SetActive(false);
            // Robot rows hold four entries, rounded up. For example, 9 robots give 9 / 4 = 2 with
            // remainder 1, so 3 rows.
            int pCount = mRobotInfo.Count / 4;
            float mod = mRobotInfo.Count % 4f;
            if (mod > 0)
            {
                pCount++;
            }
            mScrollView.ResetList();
            mScrollView.itemGenerate = pCount;
            mPlay = true;
            mScrollView.Setup(pCount);
            mScrollView.InternalReload();
            if (mRobotInfo.Count == 0)
            {
                mNoItemObj.SetActive(true);
            }
            else
            {
                mNoItemObj.SetActive(false);
            }
        }
        else if (mTapState == "Gear")
        {
            mRobotInfoMgr.gameObject.SetActive(false);
            mRobotFluInfo.gameObject.SetActive(false);
            mGearInfoMgr.gameObject.SetActive(true);
            mSlotOpenButton.SetActive(true);
            int pCount = csGameInfoController.GetGameInfoController().GetGearCount();
            // On the gear tab, an empty inventory shows both the empty object and its text. The
            // robot tab hides the text and shows only the object.
            if(pCount == 0)
            {
                mNoItemObj.SetActive(true);
                mNoItemText.SetActive(true);
            }
            else
            {
                mNoItemObj.SetActive(false);
                mNoItemText.SetActive(false);
            }
            // The same four-per-row rounding applies: 8 gears give exactly 2 rows, and 10 give 3.
            float mod = pCount % 4f;
            pCount = pCount / 4;
            if (mod > 0)
            {
                pCount++;
            }
            mScrollView.ResetList();
            mScrollView.itemGenerate = pCount;
            mPlay = true;
            mScrollView.Setup(pCount);
            mScrollView.InternalReload();
            // The count label is refreshed only on the gear tab.
            SlotCountRefresh();
        }
    }
    void SlotCountRefresh()
    {
        int pCount = csGameInfoController.GetGameInfoController().GetGearCount();
        string pValue = csPlayerSecure.GetInstance().GetString("GearSlotCount");
        // A missing value counts as zero expansions.
        if(pValue == string.Empty)
        {
            pValue = "0";
        }
        int maxCount = 30;
        int addCount = int.Parse(pValue);
        // Capacity grows by 4 per expansion, so 2 expansions give 30 + 8 = 38.
        maxCount += (4 * addCount);
        // Only the color tag changes when the gear count is over capacity, for example 40 / 38.
        // The count itself is not limited here.
        if (pCount > maxCount)
        {
            mItemCountText.text = LO.UILabelString("Text989") + " <color=#FF4B21FF>" + pCount.ToString() + "</color> / " + maxCount.ToString();
        }
        else
        {
            mItemCountText.text = LO.UILabelString("Text989") + " <color=#D49F5BFF>" + pCount.ToString() + "</color> / " + maxCount.ToString();
        }
    }
    public void ButtonActionSlotUpgrade()
    {
        csSoundDelegater.PlayEffect("Button00");
        string pValue = csPlayerSecure.GetInstance().GetString("GearSlotCount");
        if (pValue == string.Empty)
        {
            pValue = "0";
        }
        int addCount = int.Parse(pValue);
        // At 40 expansions, a capacity of 30 + 160 = 190, a system message is shown instead of the
        // offer.
        if (addCount < 40)
        {
            csPlayGameController.GetPlayGameController().mPopupCashObj.SetActive(true);
            mSlotPopup.SetActive(true);
            int maxCount = 30;
            // The popup shows the present capacity and the capacity after one more purchase. For
            // example, 5 expansions show 50 and 54.
            maxCount += (4 * addCount);
            mCurrCountText.text = maxCount.ToString();
            mNextCountText.text = (maxCount + 4).ToString();
        }
        else
        {
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1217"), 3f);
        }
    }
    /// <summary>
    /// Pays 10 gems, then adds one to the expansion counter and redraws the count. With
    /// fewer gems, a notice tagged "GoShop" is shown, which Listener turns into the shop. The slot
    /// popup closes in both cases.
    /// </summary>
    public void ButtonActionSlotBuy()
    {
        csSoundDelegater.PlayEffect("Button00");
        int pCash = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM);
        if (pCash >= 10)
        {
            csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 10);
            string pSlotCount = csPlayerSecure.GetInstance().GetString("GearSlotCount");
            if (pSlotCount == string.Empty)
            {
                pSlotCount = "0";
            }
            int count = int.Parse(pSlotCount);
            count += 1;
            // The new counter is written with FlushState_Default before SlotCountRefresh reads it
            // back for the label.
            csPlayerSecure.GetInstance().SetString("GearSlotCount", count.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
            SlotCountRefresh();
        }
        else
        {
            Dictionary<string, string> pData = new Dictionary<string, string>();
            pData.Add("Title", "Text511");
            pData.Add("Dec", "Text401");
            pData.Add("Tag", "GoShop");
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupNotice(this, pData, true);
        }
        // ButtonActionSlotPopupClose also hides the cash bar that ButtonActionSlotUpgrade showed,
        // and it plays the button sound a second time.
        ButtonActionSlotPopupClose();
    }
    public void ButtonActionSlotPopupClose()
    {
        csSoundDelegater.PlayEffect("Button00");
        csPlayGameController.GetPlayGameController().mPopupCashObj.SetActive(false);
        mSlotPopup.SetActive(false);
    }
    public void ButtonActionTapRobot()
    {
        csSoundDelegater.PlayEffect("Button00");
        // Pressing the tab that is already shown does nothing beyond the sound.
        if (mTapState.Equals("Robot") == false)
        {
            mRobotOnOff[0].SetActive(true);
            mRobotOnOff[1].SetActive(false);
            mGearOnOff[0].SetActive(false);
            mGearOnOff[1].SetActive(true);
            mTapState = "Robot";
            RefreshList();
        }
    }
    public void ButtonActionTapGear()
    {
        csSoundDelegater.PlayEffect("Button00");
        if (mTapState.Equals("Gear") == false)
        {
            mRobotOnOff[0].SetActive(false);
            mRobotOnOff[1].SetActive(true);
            mGearOnOff[0].SetActive(true);
            mGearOnOff[1].SetActive(false);
            mTapState = "Gear";
            RefreshList();
        }
    }
    public void ShowRobotInfoList(int _index, GameObject _select)
    {
        string pKey = csGameInfoController.GetGameInfoController().GetRobotPopupKey(_index);
        // The robot keyed "Robo_101" has its own panel, and every other robot uses mRobotInfoMgr.
        // The panel not in use is hidden.
        if (pKey == "Robo_101")
        {
            mRobotInfoMgr.gameObject.SetActive(false);
            mRobotFluInfo.gameObject.SetActive(true);
            mRobotFluInfo.ShowInfo(_index);
            
        }
        else
        {
            mRobotInfoMgr.gameObject.SetActive(true);
            mRobotFluInfo.gameObject.SetActive(false);
            mRobotInfoMgr.ShowInfo(_index);
        }
        // Only one row stays highlighted. _select must not be null, because it is activated right
        // after.
        if(mSelectObj != null)
        {
            mSelectObj.SetActive(false);
        }
        mSelectObj = _select;
        mSelectObj.SetActive(true);
    }
    public void ShowGearInfoList(int _index, GameObject _select)
    {
        mGearInfoMgr.ShowInfo(_index);
        if(mSelectObj != null)
        {
            mSelectObj.SetActive(false);
        }
        mSelectObj = _select;
        mSelectObj.SetActive(true);
    }
    /// <summary>
    /// Each skill tag goes to the gear panel while the gear tab is active and to mRobotSkillInfo
    /// otherwise. On the gear tab, both close tags call SetClose. "GoShop", raised by
    /// ButtonActionSlotBuy, opens the shop with 1 and true, and unknown tags are ignored.
    /// </summary>
    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        if(_tag == "InfoOk")
        {
            if (mTapState == "Gear")
            {
                mGearInfoMgr.SetSkillReAdd();
            }
            else
            {
                mRobotSkillInfo.ButtonActionSkillReAdd();
            }
        }
        else if(_tag == "InfoClose")
        {
            if (mTapState == "Gear")
            {
                mGearInfoMgr.SetClose();
            }
            else
            {
                mRobotSkillInfo.ButtonActionInfoClose();
            }
        }
        else if(_tag == "AddOk")
        {
            if (mTapState == "Gear")
            {
                mGearInfoMgr.SetSkillAdd();
            }
            else
            {
                mRobotSkillInfo.ButtonActionSkillAdd();
            }
        }
        else if(_tag == "AddClose")
        {
            if (mTapState == "Gear")
            {
                mGearInfoMgr.SetClose();
            }
            else
            {
                mRobotSkillInfo.ButtonActionSkillAddCancel();
            }
        }
        else if (_tag == "GoShop")
        {
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupShop(1, true);
        }
    }
    /// <summary>
    /// Each call closes a single layer, checked from the innermost outward. The overlap object
    /// comes before the equip popup that holds it, the upgrade done popup before the upgrade popup,
    /// and the tuning done popup before the tuning popup. Only when nothing is open does the base
    /// close run, and it is always passed false.
    /// </summary>
    public override void ButtonActionClose(bool _popup = true)
    {
        // mOverLapObj is hidden directly, without calling the equip popup's own close.
        if(mGearEquipSetting.mOverLapObj.activeSelf == true)
        {
            csSoundDelegater.PlayEffect("Button00");
            mGearEquipSetting.mOverLapObj.SetActive(false);
        }
        else if (mGearEquipSetting.gameObject.activeSelf == true)
        {
            mGearEquipSetting.ButtonActionClose();
        }
        else if (mRobotInfoMgr.mGearListPopup.gameObject.activeSelf == true)
        {
            mRobotInfoMgr.mGearListPopup.ButtonActionClose();
        }
        else if (mRobotInfoMgr.mUpgradePopup.mDonePopup.activeSelf == true)
        {
            mRobotInfoMgr.mUpgradePopup.ButtonActionDoneClose();
        }
        else if (mRobotInfoMgr.mUpgradePopup.gameObject.activeSelf == true)
        {
            mRobotInfoMgr.mUpgradePopup.ButtonActionClose();
        }
        else if (mRobotTuningDone.gameObject.activeSelf == true)
        {
            mRobotTuningDone.ButtonActionClose();
        }
        else if (mRobotInfoMgr.mTuningPopup.gameObject.activeSelf == true)
        {
            mRobotInfoMgr.mTuningPopup.ButtonActionClose();
        }
        else if (mRobotInfoMgr.mSkillInfo.mAddObj.activeSelf == true)
        {
            csSoundDelegater.PlayEffect("Button00");
            mRobotInfoMgr.mSkillInfo.mAddObj.SetActive(false);
        }
        else if (mRobotInfoMgr.mSkillInfo.mInfoObj.activeSelf == true)
        {
            csSoundDelegater.PlayEffect("Button00");
            mRobotInfoMgr.mSkillInfo.mInfoObj.SetActive(false);
        }
        else if (mGearInfoMgr.mSellPopup.activeSelf == true)
        {
            csSoundDelegater.PlayEffect("Button00");
            mGearInfoMgr.mSellPopup.SetActive(false);
        }
        else if(mSlotPopup.activeSelf == true)
        {
            csSoundDelegater.PlayEffect("Button00");
            mSlotPopup.SetActive(false);
        }
        else if(mFormalObj.activeSelf == true)
        {
            csSoundDelegater.PlayEffect("Button00");
            mFormalObj.SetActive(false);
        }
        else
        {
            base.ButtonActionClose(false);
        }
    }
    /// <summary>
    /// Opens the mFormalObj panel, which ButtonActionCloseFormal or a back press through
    /// ButtonActionClose hides again.
    /// </summary>
    public void ButtonActionmFormal()
    {
        csSoundDelegater.PlayEffect("Button00");
        mFormalObj.SetActive(true);
    }
    public void ButtonActionCloseFormal()
    {
        csSoundDelegater.PlayEffect("Button00");
        mFormalObj.SetActive(false);
    }
}
