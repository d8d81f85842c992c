/*
 * Fills the area information popup for one map key from the map table. It shows the name,
 * description and picture, the junk types found there and the materials that can be collected. A
 * separate detail panel, mPopup, is opened by a button and is closed before the popup itself.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using LitJson;
using Solrofen.Common;
using Valvivel.JSON;

public class csPopupAreaInfo : csPopupBase
{
    public GameObject mPopup;
    public Text mMapName;
    public Text mMapInfo;
    public Image mMapImage;
    public List<Text> mJunkTypeName = new List<Text>();
    public List<Image> mJunkImage = new List<Image>();
    public List<Image> mGetMatImage = new List<Image>();
    public List<Image> mGetMatBg = new List<Image>();

    public void ShowPopup(csPopupController _popup, string _key)
    {
        base.SetPopup(_popup);
        mCloseState = true;

        Dictionary<string, string> _mapInfo = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Map, _key);

        mMapName.text = LO.UILabelString(_mapInfo["Name"]);
        mMapInfo.text = LO.UILabelString(_mapInfo["Dec"]);
        mMapImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_mapInfo["MapImg"]);

        // Junk keys are separated by "-". Slots past the list's length keep their old contents;
        // for example, two keys for three slots leave the third unchanged.
        string[] _junkList = _mapInfo["Junk"].Split('-');
        for (int i = 0; i < mJunkImage.Count; i++)
        {
            if (i < _junkList.Length)
            {
                string _img = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Junk, _junkList[i], "SlotName");
                mJunkImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_img);
                _img = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Junk, _junkList[i], "TypeImg");
                mJunkTypeName[i].text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Junk, _junkList[i], "TypeName"));
            }
        }

        // The first three material slots use the first three dash-separated material keys, so the
        // Material entry needs at least three. Every later slot shows the core material, and only
        // the first of several dash-separated core keys is used.
        string[] _matList = _mapInfo["Material"].Split('-');
        string _coreMat = _mapInfo["Core"];
        if (_coreMat.Contains("-"))
        {
                _coreMat = _coreMat.Split('-')[0];
        }
        for (int i = 0; i < mGetMatImage.Count; i++)
        {
            string _img = string.Empty;
            if (i < 3)
            {
                _img = "Oper_" + csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, _matList[i], "ImageName");
                // The fifth character of the key gives the background grade; for example,
                // "Mat_B_01" gives 'B'. Later slots keep their background.
                char _matGrade = _matList[i][4];
                mGetMatBg[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(BgImage(_matGrade.ToString()));
            }
            else
            {
                _img = "Oper_" + csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, _coreMat, "ImageName");
            }
            mGetMatImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_img);
        }
    }

    public void ButtonActionPopup()
    {
        csSoundDelegater.PlayEffect("Button00");
        mPopup.SetActive(true);
    }

    public override void ButtonActionClose(bool _popup = false)
    {
        // Shuts the detail panel first if it is open; only a press with it closed runs the base
        // close.
        if (mPopup.activeSelf)
        {
            csSoundDelegater.PlayEffect("Button00");
            mPopup.SetActive(false);
        }
        else
        {
            base.ButtonActionClose(_popup);
        }
    }

    /// <summary>
    /// C, B and A map to the first three boxes; any other character uses the fourth.
    /// </summary>
    private string BgImage(string _grade)
    {
        string _return = string.Empty;
        if (_grade == "C")
        {
            _return = "Ui_Box_Chara1";
        }
        else if (_grade == "B")
        {
            _return = "Ui_Box_Chara2";
        }
        else if (_grade == "A")
        {
            _return = "Ui_Box_Chara3";
        }
        else 
        {
            _return = "Ui_Box_Chara4";
        }
        return _return;
    }
}
