/*
 * Lets the player buy, equip and unequip three extra tongs, Tongs_2 to Tongs_4, with gems.
 * ShowPopup rebuilds the three slots from csPlayerSecure each time. Listener handles the slot
 * buttons and the confirmation popups it opens. Each buy, equip or unequip ends by calling
 * ShowPopup again, so the slots match the stored values.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using LitJson;
using Solrofen.Common;
using Valvivel.JSON;

public class csTongsBuyPopup : csPopupBase
{
    /// <summary>
    /// Price of the tongs being bought, saved when the buy button is pressed and charged when the
    /// confirmation returns.
    /// </summary>
    private int mPrice;
    public List<Text> mBuyPrice = new List<Text>();
    public List<GameObject> mBuyObj = new List<GameObject>();
    public List<GameObject> mEquipObj = new List<GameObject>();
    public List<GameObject> mUnEquipObj = new List<GameObject>();
    private string mSetTongs = string.Empty;

    public void ShowPopup(csPopupController _popup)
    {
        csPlayGameController.GetPlayGameController().mPopupCashObj.SetActive(true);
        base.SetPopup(_popup);
        mCloseState = true;

        mSetTongs = csPlayerSecure.GetInstance().GetString("SecondTongs");

        // Slot i shows Tongs_(i+2). All three state objects are turned off first, then exactly one
        // is turned on: unequip for the tongs saved in SecondTongs, equip for other bought ones,
        // and buy for the rest.
        for (int i = 0; i < 3; i++)
        {
            mBuyObj[i].SetActive(false);
            mEquipObj[i].SetActive(false);
            mUnEquipObj[i].SetActive(false);

            int _num = i + 2;
            string _tongsKey = "Tongs_" + _num.ToString();
            mBuyPrice[i].text = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Tongs, _tongsKey, "Price");

            string _lockState = csPlayerSecure.GetInstance().GetString(_tongsKey + "_BuyState");
            if (_lockState == "Y")
            {
                if (mSetTongs.Equals(_tongsKey))
                {
                    //장착중
                    mUnEquipObj[i].SetActive(true);
                }
                else
                {
                    mEquipObj[i].SetActive(true);
                }
            }
            else
            {
                mBuyObj[i].SetActive(true);
            }
        }
    }

    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        string _key = string.Empty;
        // INFO carries the tongs number, for example "3" for Tongs_3; with no info the key stays
        // empty.
        if (_info != null && _info.Count > 0)
        {
            _key = _info["INFO"];
        }

        if (_tag == "BuyButton")
        {
            csSoundDelegater.PlayEffect("Button00");
            string _tongsKey = "Tongs_" + _key;
            mPrice = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Tongs, _tongsKey, "Price"));
            int _haveCount = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM);
            // Enough gems opens a confirmation that calls back with tag BuyAccept and the same
            // INFO. Too few opens the gem purchase prompt, which calls back with SolineBuy.
            if (_haveCount >= mPrice)
            {
                Dictionary<string, string> _passInfo = new Dictionary<string, string>();
                _passInfo.Add("Title", "Text480");
                _passInfo.Add("Dec", "Text481");
                _passInfo.Add("Tag", "BuyAccept");
                _passInfo.Add("INFO", _key);
                csPlayGameController.GetPlayGameController().mPopupController.ShowPopupNotice(this, _passInfo, true);
            }
            else
            {
                csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSolineBuy(this, "SolineBuy");
            }
        }
        else if (_tag == "BuyAccept")
        {
            // Charges the mPrice saved in the BuyButton step, so that step must have run for the
            // same tongs. The purchase is then stored as bought at level 1.
            csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, mPrice);
            string _buyKey = "Tongs_" + _key + "_BuyState";
            csPlayerSecure.GetInstance().SetString(_buyKey, "Y");
            csPlayerSecure.GetInstance().SetString("Tongs_" + _key + "_Level", "1");
            ShowPopup(mPopupController);
        }
        else if (_tag == "SolineBuy")
        {
            // Closes this popup and opens shop tab 1.
            ButtonActionClose(false);
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupShop(1, true);
        }
        else if (_tag == "Equip")
        {
            csSoundDelegater.PlayEffect("Button00");
            // Saves the choice, applies it to the tongs controller and refreshes the side UI;
            // UnEquip does the same with an empty key.
            csPlayerSecure.GetInstance().SetString("SecondTongs", "Tongs_" + _key);
            csPlayGameController.GetPlayGameController().mTongsController.SecondTongsSetting("Tongs_" + _key);
            csPlayGameController.GetPlayGameController().mUiRightController.TongsRefresh();
            ShowPopup(mPopupController);
        }
        else if (_tag == "UnEquip")
        {
            csSoundDelegater.PlayEffect("Button00");
            csPlayerSecure.GetInstance().SetString("SecondTongs", string.Empty);
            csPlayGameController.GetPlayGameController().mTongsController.SecondTongsSetting(string.Empty);
            csPlayGameController.GetPlayGameController().mUiRightController.TongsRefresh();
            ShowPopup(mPopupController);
        }
        else if (_tag == "Info")
        {
            csSoundDelegater.PlayEffect("Button00");
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupTongsInfo("Tongs_" + _key);
        }
    }
}
