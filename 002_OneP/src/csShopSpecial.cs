using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class csShopSpecial : csShopBase
{
    public csShopController mController;
    public List<Image> mItemImage = new List<Image>();
    public List<Text> mItemName = new List<Text>();

    public List<Image> mItemPlayButton = new List<Image>();
    public List<Text> mItemPlayStateText = new List<Text>();

    public Text mTimeText;

    public List<GameObject> mToolTipObj = new List<GameObject>();
    public List<Text> mToolTipText = new List<Text>();
    private int mSelectTooltipIndex;

    public GameObject mRefreshPopup;

    private int mSelectIndex = 0;
    private int mIngTIme = 0;

    private int mRemainingTIme;
    private int mMaxTime = 900;

    private bool mTimePlay;
    private float mTimeRefresValue = 0;

    private float mUpdateTime = 0;
    private bool mUpdateState = false;

    private List<bool> mBoxOpenState = new List<bool>() { true, true, true, true };

    void OnEnable()
    {
        BoxListRefresh();
        RefreshList();
    }

    void Update()
    {
        if(mTimePlay == true)
        {
            mTimeRefresValue += Time.unscaledDeltaTime;

            if(mTimeRefresValue >= 1.0f)
            {
                mTimeRefresValue = 0;
                BoxTimeRefres();
            }
        }

        if(mUpdateState == true)
        {
            mUpdateTime += Time.unscaledDeltaTime;
            if(mUpdateTime >= 3.0f)
            {
                TooltipOff();
            }
        }
    }

    public void BoxListRefresh()
    {
        int timer = csTimerCheckedUtill.GetTimerUtill().GetTime();
        string boxTimeString = csPlayerSecure.GetInstance().GetString("ShopSpecialBox_StartTime");
        if (boxTimeString == string.Empty)
        {
            boxTimeString = "0";
        }
        int boxTime = 0;

        if (boxTimeString == "0")
        {
            boxTime = timer;
            mIngTIme = 0;
            csPlayerSecure.GetInstance().SetString("ShopSpecialBox_StartTime", timer.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
            csPlayerSecure.GetInstance().SetString("ShopSpecialBox_IngTime", "0", csDataReadWriteManager.FlushState.FlushState_Default);
            mRemainingTIme = mMaxTime;
        }
        else
        {
            boxTime = int.Parse(boxTimeString);

            mIngTIme = timer - boxTime;

            mRemainingTIme = mMaxTime - mIngTIme;
            if (mRemainingTIme < 0)
            {
                mRemainingTIme = 0;
            }
        }

        BoxTimeTextRefresh();

        if (mRemainingTIme > 0)
        {
            mTimePlay = true;
        }
        else
        {
            BoxReset();
        }
    }

    private void BoxTimeTextRefresh()
    {
        int minute = mRemainingTIme / 60;

        int second = mRemainingTIme - minute * 60;

        string minuteText = minute.ToString();
        if (minuteText.Length == 1)
        {
            minuteText = "0" + minuteText;
        }

        string secondText = second.ToString();
        if (secondText.Length == 1)
        {
            secondText = "0" + secondText;
        }

        mTimeText.text = minuteText + " : " + secondText;
    }

    private void BoxTimeRefres()
    {
        mIngTIme++;
        mRemainingTIme--;
        if(mRemainingTIme <= 0)
        {
            mTimePlay = false;

            BoxReset();
        }
        else
        {
            BoxTimeTextRefresh();
        }
    }

    private void BoxReset()
    {
        for (int i = 0; i < 4; i++)
        {
            csPlayerSecure.GetInstance().SetString("ShopBoxOpenState_" + i, "N", csDataReadWriteManager.FlushState.FlushState_Default);

            float randomValue = UnityEngine.Random.Range(0.0f, 100.0f);

            string itemKey = string.Empty;

            if (randomValue < 7.0f)         itemKey = "0";
            else if (randomValue >= 7.0f && randomValue < 10.0f)       itemKey = "2";
            else if (randomValue >= 10.0f && randomValue < 13.0f)      itemKey = "1";
            else if (randomValue >= 13.0f && randomValue < 43.9f)      itemKey = "6";
            else if (randomValue >= 43.9f && randomValue < 58.9f)      itemKey = "7";
            else if (randomValue >= 58.9f && randomValue < 61.9f)      itemKey = "8";
            else if (randomValue >= 61.9f && randomValue < 62.0f)      itemKey = "10";
            else if (randomValue >= 62.0f && randomValue < 77.0f)      itemKey = "9";
            else if (randomValue >= 77.0f && randomValue < 80.0f)      itemKey = "11";
            else                                                       itemKey = "12";

            csPlayerSecure.GetInstance().SetString("ShopSpecialBoxKey_" + i, itemKey, csDataReadWriteManager.FlushState.FlushState_Default);
        }

        int timer = csTimerCheckedUtill.GetTimerUtill().GetTime();
        csPlayerSecure.GetInstance().SetString("ShopSpecialBox_StartTime", timer.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
        csPlayerSecure.GetInstance().SetString("ShopSpecialBox_IngTime", "0", csDataReadWriteManager.FlushState.FlushState_Default);

        mIngTIme = 0;
        mRemainingTIme = mMaxTime;
        RefreshList();
        BoxTimeTextRefresh();
        BoxListRefresh();

        mBoxOpenState[0] = true;
        mBoxOpenState[1] = true;
        mBoxOpenState[2] = true;
        mBoxOpenState[3] = true;
    }

    public override void RefreshList()
    {
        bool isError = false;

        for (int i = 0; i < 4; i++)
        {
            string openState = csPlayerSecure.GetInstance().GetString("ShopBoxOpenState_" + i);
            if (openState == "Y")
            {
                mItemPlayButton[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Stop");
                mItemPlayStateText[i].text = LO.UILabelString("Text1471");
                mBoxOpenState[i] = false;
            }
            else
            {
                mItemPlayButton[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Play");
                mItemPlayStateText[i].text = LO.UILabelString("Text1053");
                mBoxOpenState[i] = true;
            }

            string itemKey = csPlayerSecure.GetInstance().GetString("ShopSpecialBoxKey_" + i);
            if (itemKey != string.Empty)
            {
                string boxImage = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Box, "Box" + itemKey, "PostImg");
                string boxDec = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Box, "Box" + itemKey, "ShopDec");
                string boxName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Box, "Box" + itemKey, "Name");
                
                mToolTipText[i].text = LO.UILabelString(boxDec);
                mItemImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(boxImage);
                mItemName[i].text = LO.UILabelString(boxName);
            }
            else
            {
                isError = true;
            }
        }

        if(isError == true)
        {
            BoxReset();
        }
    }

    public void ButtonActionBoxOpen(int _index)
    {
        csSoundDelegater.PlayEffect("Button00");

        if (mBoxOpenState[_index] == true)
        {
            string openState = csPlayerSecure.GetInstance().GetString("ShopBoxOpenState_" + _index);
            if (openState != "Y")
            {
                if (csMovieAdController.GetInstance().IsReady())
                {
                    mSelectIndex = _index;
                    csMovieAdController.GetInstance().ShowAD("UnityAdsEnd", this);
                }
                else
                {
                    csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1421"), 3.0f);
                }
            }
        }
        else
        {
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1470"), 3.0f);
        }
    }

    public void ButtonActionGemRefresh(bool _state)
    {
        csSoundDelegater.PlayEffect("Button00");

        mRefreshPopup.SetActive(_state);
    }

    public void ButtonActionGemRefreshOk()
    {
        csSoundDelegater.PlayEffect("Button00");

        int gemCount = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM);
        if (gemCount >= 20)
        {
            csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 20);
            mController.RefreshCash();

            int timer = csTimerCheckedUtill.GetTimerUtill().GetTime();
            int boxTime = timer - mMaxTime;
            mIngTIme = mMaxTime;
            mRemainingTIme = 0;
            csPlayerSecure.GetInstance().SetString("ShopSpecialBox_StartTime", boxTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
            BoxReset();
            mRefreshPopup.SetActive(false);
        }
        else
        {
            Dictionary<string, string> sendMsg = new Dictionary<string, string>();
            
#if UNITY_ANDROID
            sendMsg.Add("Title", "Text511");
            sendMsg.Add("Dec", "Text401");
            sendMsg.Add("Tag", "SolineBuy");
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupNotice(this, sendMsg);
#elif UNITY_IPHONE
            csUIDelegater.GetInstance().ShowIAPView();
#endif

        }
    }

    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        if (_tag == "UnityAdsEnd")
        {
            int index = int.Parse(csPlayerSecure.GetInstance().GetString("ShopSpecialBoxKey_" + mSelectIndex));
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupBoxOpen(mController, index);
            csPlayerSecure.GetInstance().SetString("ShopBoxOpenState_" + mSelectIndex, "Y", csDataReadWriteManager.FlushState.FlushState_Default);
            RefreshList();
            mController.gameObject.SetActive(false);
        }
        else if (_tag == "ToolTip")
        {
            csSoundDelegater.PlayEffect("Button00");

            int index = int.Parse(_info["INFO"]);

            mToolTipObj[mSelectTooltipIndex].SetActive(false);
            mSelectTooltipIndex = index;
            mToolTipObj[index].SetActive(true);

            mUpdateTime = 0;
            mUpdateState = true;
        }
        else if (_tag == "ToolTipOff")
        {
            csSoundDelegater.PlayEffect("Button00");

            mToolTipObj[mSelectTooltipIndex].SetActive(false);
            mSelectTooltipIndex = 0;
            
            mUpdateState = false;
            mUpdateTime = 0;
        }
        else if (_tag == "SolineBuy")
        {
            mController.ButtonActionTap(1);
        }
    }

    private void TooltipOff()
    {
        mToolTipObj[mSelectTooltipIndex].SetActive(false);
        mUpdateState = false;
        mUpdateTime = 0;
    }
}
