/*
 * Shows one tongs type's stats at the player's level and lets the player raise that level with
 * gold. ShowInfo derives the shown values from the table row and the stored level. A level-up goes
 * through a confirmation popup, and its LvUpgrade callback pays, saves the new level and calls
 * ShowInfo again.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using LitJson;
using Solrofen.Common;
using Valvivel.JSON;

public class csTongsInfoPopup : csPopupBase
{
    public Image mItemImage;
    public Text mItemName;
    public Text mItemDec;
    public Text mEnergy;
    public Text mRaValue;
    public Text mSpeedValue;
    public GameObject mLockObj;
    public Text mUpgradePrice;

    private int mLevel;
    private Dictionary<string, string> mInfo = new Dictionary<string, string>();
    private string mType = string.Empty;

    public void ShowInfo(csPopupController _popu, string _type)
    {
        csPlayGameController.GetPlayGameController().mPopupCashObj.SetActive(true);
        SetPopup(_popu);
        mCloseState = true;
        mType = _type;

        mInfo = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Tongs, _type);
        // A missing stored level is read as 1.
        string _lv = csPlayerSecure.GetInstance().GetString(_type + "_Level");
        if (_lv == string.Empty) _lv = "1";
        mLevel = int.Parse(_lv);

        mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mInfo["ObjName"]);
        mItemName.text = "Lv." + _lv + LO.UILabelString(mInfo["Name"]);
        mItemDec.text = LO.UILabelString(mInfo["Dec"]);
        mEnergy.text = "<color=#F9BD52FF>" + mInfo["Energy"] + "</color>";

        // The lock cover shows while these tongs are not bought.
        string _lockState = csPlayerSecure.GetInstance().GetString(_type + "_BuyState");
        if (_lockState == "Y") {
            mLockObj.SetActive(false);
        }
        else {
            mLockObj.SetActive(true);
        }

        // RA and speed grow by LvRA and LvSpeed per level above 1, and speed is capped at
        // MaxSpeed. For example, base RA 10 with LvRA 2 at level 3 gives 14.
        int _ra = int.Parse(mInfo["RA"]);
        float _speed = float.Parse(mInfo["Speed"]);
        if (mLevel > 1)
        {
            int lvRa = int.Parse(mInfo["LvRA"]);
            _ra += (mLevel - 1) * lvRa;
            float _lvSpeed = float.Parse(mInfo["LvSpeed"]);
            _speed += (mLevel - 1) * _lvSpeed;
        }

        if(_speed > float.Parse(mInfo["MaxSpeed"])){
            _speed = float.Parse(mInfo["MaxSpeed"]);
        }

        mRaValue.text = _ra.ToString();
        mSpeedValue.text = _speed.ToString("N2");

        // Upgrade cost is LvPrice times the current level, so LvPrice 100 at level 3 costs 300.
        int _price = int.Parse(mInfo["LvPrice"]);
        _price *= mLevel;

        mUpgradePrice.text = _price.ToString() + " " + LO.UILabelString("Text372");
    }

    public void ButtonActionLevelUp()
    {
        csSoundDelegater.PlayEffect("Button00");
        int _price = int.Parse(mInfo["LvPrice"]);
        _price *= mLevel;
        int _haveCount = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);
        // With too little gold the button does nothing beyond the sound.
        if (_price <= _haveCount)
        {
            Dictionary<string, string> _passInfo = new Dictionary<string, string>();
            _passInfo.Add("Title", "Text511");
            _passInfo.Add("Dec", "Text1162");
            _passInfo.Add("Tag", "LvUpgrade");
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupNotice(this, _passInfo, true);
        }
    }

    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        if (_tag == "LvUpgrade")
        {
            // The price is recomputed at the current level, before the level is raised.
            int _price = int.Parse(mInfo["LvPrice"]);
            _price *= mLevel;

            csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, _price);
            mLevel++;
            csPlayerSecure.GetInstance().SetString(mType + "_Level", mLevel.ToString());
            ShowInfo(mPopupController, mType);
            csPlayGameController.GetPlayGameController().mTongsController.TongsRefresh();
        }
    }
}
