/*
 * Runs a reset of map resources in exchange for rewards: ShowPopup computes the ounce cost from
 * the stored reset count, computes the gold, energy and box rewards from the ounces currently
 * held, and keeps those rewards in fields. ButtonActionReset and ButtonActionAd check the cost
 * again and, if it is affordable, open either a confirmation notice or a rewarded ad. Listener
 * then performs the reset under the "Reset" or "UnityAd" tag, and the ad path doubles gold and
 * energy. "ItemOpenEnd" tags step through the result panel, and ButtonActionResetEnd closes the
 * popup only after the second one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class csPopupReset : csPopupBase {
    public GameObject mBaseObj;
    public GameObject mResultObj;
    public Text mTotalCount;
    public Text mNeedOunce;
    public Text mTotalOunce;
    public Text mGoldText;
    public Text mEnergyText;
    public Animator mItemAnim;
    /// <summary>
    /// Counts ItemOpenEnd tags for the result panel: 1 switches the display to energy, 2 allows
    /// ButtonActionResetEnd to run, and 3 marks the popup as finished.
    /// </summary>
    private int mItemOpenCount;
    public Text mResultGold;
    public Text mResultEnergy;
    public Image mResultItmeImage;
    public Text mResultItemCount;
    public Text mResultItemName;
    public GameObject mResultEff;
    public GameObject mBoxInfoObj;
    public GameObject mCover_1;
    public GameObject mCover_2;

    //이벤트가 변경되면 바꿔줘야 하는 변수들
    private int mGetGold; //바뀔 골드
    private int mGetEnergy; //바뀔 에너지
    private int mBoxCount; //바꿀 상자 갯수
    private int mUpCount = 30;//필요 원석 증가값
    private int mBasicCount = 10; //초기 필요 원석 갯수
    /// <summary>
    /// Ounce thresholds for the second and third box; holding 150 gives 2 boxes and 380 gives 3.
    /// </summary>
    private int mAddFirstCount = 150;
    private int mAddSecondCount = 380;

    /// <summary>
    /// Must run before either reset path, because mGetGold, mGetEnergy and mBoxCount are computed
    /// only here and Listener pays out those stored values.
    /// </summary>
    public void ShowPopup(csPopupController _popup) {
        SetPopup(_popup);
        mBaseObj.SetActive(true);
        mResultObj.SetActive(false);
        mCloseState = true;
        mItemOpenCount = 0;

        string tempJackpotString = csPlayerSecure.GetInstance().GetString("TotalResetCount");
        // A missing count reads as an empty string and is treated as zero resets.
        if (tempJackpotString == string.Empty)
        {
            tempJackpotString = "0";
        }
        int tempJackpotCount = int.Parse(tempJackpotString);
        //초기화 필요 원석 갯수
        int tempNeedOunce = mBasicCount + (tempJackpotCount * mUpCount);
        // Cost grows by 30 per earlier reset from a base of 10 and stops at 600: 5 resets cost
        // 160, while 20 resets would cost 610 and are capped to 600.
        if (tempNeedOunce > 600) {
            tempNeedOunce = 600;
        }
        //갖고 있는 원석 갯수
        int tempCurrentOunce = csGameInfoController.GetGameInfoController().GetTotalOunce();


        // Box count steps up with held ounces, and each cover hides a box slot that is not yet
        // earned; the two checks are independent, so 400 ounces clears both covers and ends at 3.
        mBoxCount = 1;
        //추가 박스 확인
        if (tempCurrentOunce >= mAddFirstCount)
        {
            mBoxCount = 2;
            mCover_1.SetActive(false);
        }
        else
        {
            mCover_1.SetActive(true);
        }
        if (tempCurrentOunce >= mAddSecondCount)
        {
            mBoxCount = 3;
            mCover_2.SetActive(false);
        }
        else
        {
            mCover_2.SetActive(true);
        }
        mTotalCount.text = tempJackpotCount.ToString() + LO.UILabelString("Text1171");
        mNeedOunce.text = tempNeedOunce.ToString() + "'Oz";
        mTotalOunce.text = tempCurrentOunce.ToString() + "'Oz";

        //획득 보상
        mGetGold = (int)(Mathf.Pow(tempCurrentOunce, 1.8f) + (tempCurrentOunce * 250));
        // Gold is ounces to the power 1.8 plus 250 per ounce, truncated to int: 100 ounces give
        // about 3981 + 25000 = 28981.
        mGoldText.text = mGetGold.ToString();

        // The energy reward equals the held ounces one to one.
        mGetEnergy = tempCurrentOunce;
        mEnergyText.text = tempCurrentOunce.ToString();
    }

	/// <summary>
	/// Computes the cost the same way as ShowPopup, then either asks for confirmation or shows the
	/// not-enough message for 3 seconds; the rewards still come from the values ShowPopup stored.
	/// </summary>
	public void ButtonActionReset()
    {
        csSoundDelegater.PlayEffect("Button00");
        string tempJackpotString = csPlayerSecure.GetInstance().GetString("TotalResetCount");
        if (tempJackpotString == string.Empty)
        {
            tempJackpotString = "0";
        }
        int tempJackpotCount = int.Parse(tempJackpotString);
        //초기화 필요 원석 갯수
        int tempNeedOunce = mBasicCount + (tempJackpotCount * mUpCount);
        if (tempNeedOunce > 600)
        {
            tempNeedOunce = 600;
        }
        //갖고 있는 원석 갯수
        int tempCurrentOunce = csGameInfoController.GetGameInfoController().GetTotalOunce();
        //갖고 있는 원석 갯수가 초기화 필요 원석 갯수보다 클경우
        if (tempNeedOunce <= tempCurrentOunce)
        {
            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            tempDic.Add("Title", "Text511");
            tempDic.Add("Dec", "Text1170");
            // The Tag value "Reset" is the tag Listener handles for the plain reset.
            tempDic.Add("Tag", "Reset");
            //초기화 할 것인지 확인창
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupNotice(this, tempDic, true);
        }
        //원석 부족
        else
        {
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1248"), 3f);
        }
    }

    /// <summary>
    /// Runs the same cost check as ButtonActionReset, but on success plays a rewarded ad if one is
    /// ready; the tag "UnityAd" passed with this popup matches the doubled-reward branch of
    /// Listener, and an ad that is not ready only shows a message.
    /// </summary>
    public void ButtonActionAd() {
        string tempJackpotString = csPlayerSecure.GetInstance().GetString("TotalResetCount");
        if (tempJackpotString == string.Empty)
        {
            tempJackpotString = "0";
        }
        int tempJackpotCount = int.Parse(tempJackpotString);
        //초기화 필요 원석 갯수
        int tempNeedOunce = mBasicCount + (tempJackpotCount * mUpCount);
        if (tempNeedOunce > 600)
        {
            tempNeedOunce = 600;
        }
        //갖고 있는 원석 갯수
        int tempCurrentOunce = csGameInfoController.GetGameInfoController().GetTotalOunce();
        //갖고 있는 원석 갯수가 초기화 필요 원석 갯수보다 클경우
        if (tempNeedOunce <= tempCurrentOunce)
        {
            if (csMovieAdController.GetInstance().IsReady())
            {
                csMovieAdController.GetInstance().ShowAD("UnityAd", this);
            }
            else
            {
                csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1421"), 3f);
            }
        }
        //원석 부족
        else
        {
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1248"), 3f);
        }
    }

    /// <summary>
    /// Both reset branches write the same save changes: the resource caps for map 1 and for each
    /// opened map from 2 to 6 go back to "1", map 1's current key is set to "1", and the reset
    /// count grows by one, which raises the next cost by 30.
    /// </summary>
    public override void Listener(string _tag, Dictionary<string, string> _info = null) {
        //일반 초기화
        if(_tag == "Reset") {
            //맵1 초기화
            csPlayerSecure.GetInstance().SetString("MAX_PLAYER_OUNCE_Map01", "1", csDataReadWriteManager.FlushState.FlushState_Default);
            csGameInfoController.GetGameInfoController().SetCurrentMapKey(1, "1");
            //오픈된 맵의 자원 초기화
            for (int i = 2; i <= 6; i++)
            {
                string _key = "Map0" + i.ToString();
                // With _key "Map02" the state key becomes "MapOpenState_02"; maps not marked "Y"
                // keep their values.
                string tempState = csPlayerSecure.GetInstance().GetString("MapOpenState_" + _key.Replace("Map", string.Empty));
                if (tempState == "Y")
                {
                    csPlayerSecure.GetInstance().SetString("MAX_PLAYER_OUNCE_" + _key, "1", csDataReadWriteManager.FlushState.FlushState_Default);
                }
            }

            //횟수 증가
            string tempJackpotString = csPlayerSecure.GetInstance().GetString("TotalResetCount");
            if (tempJackpotString == string.Empty)
            {
                tempJackpotString = "0";
            }
            int tempJackpotCount = int.Parse(tempJackpotString);
            tempJackpotCount++;
            csPlayerSecure.GetInstance().SetString("TotalResetCount", tempJackpotCount.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);

            csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, mGetGold);
            csPlayGameController.GetPlayGameController().AddEnergy(mGetEnergy, true);

            //획득보상
            for (int i = 0; i < mBoxCount; i++) {
                Dictionary<string, string> tempDic = new Dictionary<string, string>();
                tempDic.Add("Type", "Box");
                tempDic.Add("Bonus", "N");
                tempDic.Add("Key", "Box13");
                tempDic.Add("Count", "1");
                tempDic.Add("Grade", "A");
                tempDic.Add("Type2", "13");
                csMailController.GetMailController().SendLocalMail(tempDic, "Text1124", "Text1274");
            }
            // The result panel starts on the gold reward; the first ItemOpenEnd switches it to
            // energy.
            mResultItmeImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Small_Gold");
            mResultItemName.text = LO.UILabelString("Text1119");
            mResultItemCount.text = mGetGold.ToString();

            mResultGold.text = mGetGold.ToString();
            mResultEnergy.text = mGetEnergy.ToString();
            mBaseObj.SetActive(false);
            mResultObj.SetActive(true);
            // mCloseState stays cleared while the result panel is up; ShowPopup and
            // ButtonActionResetEnd set it back.
            mCloseState = false;
        }
        //아이템 오픈 종료시
        else if (_tag == "ItemOpenEnd") {
            // Only the first tag changes the display; the second just lets ButtonActionResetEnd
            // proceed, and later ones do nothing here.
            mItemOpenCount++;
            if (mItemOpenCount == 1) {
                mResultEff.SetActive(true);
                mItemAnim.SetTrigger("Open");
                mResultItmeImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Small_Energy");
                mResultItemName.text = LO.UILabelString("Text381");
                mResultItemCount.text = mGetEnergy.ToString();
            }
        }
        //광고 시청후 초기화
        else if(_tag == "UnityAd") {
            //맵1 초기화
            csPlayerSecure.GetInstance().SetString("MAX_PLAYER_OUNCE_Map01", "1", csDataReadWriteManager.FlushState.FlushState_Default);
            csGameInfoController.GetGameInfoController().SetCurrentMapKey(1, "1");
            //오픈된 맵의 자원 초기화
            for (int i = 2; i <= 6; i++)
            {
                string _key = "Map0" + i.ToString();
                string tempState = csPlayerSecure.GetInstance().GetString("MapOpenState_" + _key.Replace("Map", string.Empty));
                if (tempState == "Y")
                {
                    csPlayerSecure.GetInstance().SetString("MAX_PLAYER_OUNCE_" + _key, "1", csDataReadWriteManager.FlushState.FlushState_Default);
                }
            }
            //횟수 증가
            string tempJackpotString = csPlayerSecure.GetInstance().GetString("TotalResetCount");
            if (tempJackpotString == string.Empty)
            {
                tempJackpotString = "0";
            }
            int tempJackpotCount = int.Parse(tempJackpotString);
            tempJackpotCount++;
            csPlayerSecure.GetInstance().SetString("TotalResetCount", tempJackpotCount.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);

            //획득 재화 2배 
            mGetGold *= 2;
            mGetEnergy *= 2;

            // The payout uses the doubled fields, so the result panel below also shows doubled
            // amounts; with 100 ounces that is 57962 gold and 200 energy.
            csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, mGetGold);
            csPlayGameController.GetPlayGameController().AddEnergy(mGetEnergy, true);

            Dictionary<string, string> tempDic = new Dictionary<string, string>();
            tempDic.Add("Type", "Box");
            tempDic.Add("Bonus", "N");
            tempDic.Add("Key", "Box13");
            tempDic.Add("Count", mBoxCount.ToString());
            tempDic.Add("Grade", "A");
            tempDic.Add("Type2", "13");
            csMailController.GetMailController().SendLocalMail(tempDic, "Text1124", "Text1274");

            mResultItmeImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Small_Gold");
            mResultItemName.text = LO.UILabelString("Text1119");
            mResultItemCount.text = mGetGold.ToString();

            mResultGold.text = mGetGold.ToString();
            mResultEnergy.text = mGetEnergy.ToString();
            mBaseObj.SetActive(false);
            mResultObj.SetActive(true);
            mCloseState = false;
        }
    }

    /// <summary>
    /// Acts only after both reward items have been shown; setting the count to 3 makes later
    /// presses do nothing, and it calls the base close directly because the override below refuses
    /// while the result panel is active.
    /// </summary>
    public void ButtonActionResetEnd() {
        if (mItemOpenCount == 2) {
            mCloseState = true;
            mItemOpenCount = 3;
            csPlayGameController.GetPlayGameController().UiActiveSetting(false);
            csJunkController.GetJunkController().MapChnage(false);
            mIsTime = false;
            base.ButtonActionClose(false);
        }
    }

    /// <summary>
    /// Ordinary closing is ignored while the result panel is shown, so the player has to finish
    /// through ButtonActionResetEnd.
    /// </summary>
    public override void ButtonActionClose(bool _popup = false)
    {
        if (!mResultObj.activeSelf)
        {
            base.ButtonActionClose(false);
        }
    }

    /// <summary>
    /// These two buttons only show and hide the box info panel, with no other state change.
    /// </summary>
    public void ButtonActionBoxInfo() {
        csSoundDelegater.PlayEffect("Button00");
        mBoxInfoObj.SetActive(true);
    }

    public void ButtonActionBoxInfoClose() {
        csSoundDelegater.PlayEffect("Button00");
        mBoxInfoObj.SetActive(false);
    }


}
