/*
 * Fills one row of a storage list that scrolls with recycled rows, drawing a stored material,
 * core, misc item or blueprint depending on the controller's mTapState. The scroll view calls
 * Reload with a row index. The row looks that index up in csGameInfoController for the active tab,
 * fetches the item's info dictionary and picks a grade. It then sets name, count, background,
 * grade badge and picture from csTableManager and csSpriteController. csPopupStorageScroll sizes
 * and rebuilds the list, and selecting a row hands its index and highlight object to the
 * controller, which shows the details.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using OneP.InfinityScrollView;

using Solrofen.Common;
using LitJson;
using Facebook.Unity;

public class csPopupStorageItemList : InfinityBaseItem
{
    public csPopupStorage mController;

    public Image mItemImage;
    public Image mItemBg;

    public Text mItemName;
    public Text mItemCount;

    public Image mGradeIcon;
    public Text mGradeText;
    public GameObject mSelectObj;

    private int mCurrentIndex;
    private Dictionary<string, string> mMaterialInfo = new Dictionary<string, string>();
    private string mMatKey = string.Empty;

    /// <summary>
    /// Called by the scroll view for each visible row. The count comes from the active tab's own
    /// list, so an unknown mTapState gives 0. That case, like any index at or past the count,
    /// leaves the row's widgets as they were.
    /// </summary>
    public override void Reload(InfinityScrollView infinity, int _index)
    {
        mCurrentIndex = _index;
        int count = 0;
        if (mController.mTapState == "Mat")
        {
            count = csGameInfoController.GetGameInfoController().GetMaterialTypeCount();
        }
        else if (mController.mTapState == "Core")
        {
            count = csGameInfoController.GetGameInfoController().GetCoreMaterialTypeCount();
        }
        else if (mController.mTapState == "Etc")
        {
            count = csGameInfoController.GetGameInfoController().GetEtcMaterialTypeCount();
        }
        else if (mController.mTapState == "Blue")
        {
            count = csGameInfoController.GetGameInfoController().GetBluePrintCount();
        }

        if (mCurrentIndex < count)
        {
            // mIsFirst lives on the shared controller, so only the first reload of row 0 after it
            // is set selects that row, filling the detail panel without a tap.
            if (mController.mIsFirst && mCurrentIndex == 0)
            {
                mController.mIsFirst = false;
                ButtonActionSelect();
            }

            if (mController.mTapState == "Mat")
            {
                mGradeIcon.gameObject.SetActive(true);
                mMatKey = csGameInfoController.GetGameInfoController().GetMaterialKey(mCurrentIndex);
                mMaterialInfo = csGameInfoController.GetGameInfoController().GetMaterialInfo(mMatKey);
            }
            else if (mController.mTapState == "Core")
            {
                mGradeIcon.gameObject.SetActive(false);
                mMatKey = csGameInfoController.GetGameInfoController().GetCoreMaterialKey(mCurrentIndex);
                mMaterialInfo = csGameInfoController.GetGameInfoController().GetCoreMaterialInfo(mMatKey);
            }
            else if (mController.mTapState == "Etc")
            {
                mGradeIcon.gameObject.SetActive(false);
                mMatKey = csGameInfoController.GetGameInfoController().GetEtcMaterialKey(mCurrentIndex);
                mMaterialInfo = csGameInfoController.GetGameInfoController().GetEtcMaterialInfo(mMatKey);
            }
            else if (mController.mTapState == "Blue")
            {
                mGradeIcon.gameObject.SetActive(true);
                mMatKey = csGameInfoController.GetGameInfoController().GetBluePrintKey(mCurrentIndex);
                mMaterialInfo = csGameInfoController.GetGameInfoController().GetBluePrintInfo(mMatKey);
            }

            if (mController.mTapState == "Blue")
            {
                // A blueprint's grade is read from its Key by dropping the type prefix, and the
                // Type field decides which prefix is dropped; for example a Key of "Gear_A" gives
                // "A".
                string _bpType = mMaterialInfo["Type"];
                string _grade = "C";

                if (_bpType.Contains("Gear"))
                {
                    _grade = mMaterialInfo["Key"].Replace("Gear_", string.Empty);
                }
                else
                {
                    _grade = mMaterialInfo["Key"].Replace("Robot_", string.Empty);
                }
                mGradeIcon.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeIconImage(_grade));
                mGradeText.text = GradeIconString(_grade);

                // Gear blueprints look up the gear table with the key unchanged. Robot blueprints
                // get the grade inserted after the fourth character, so a key such as "Robo_05"
                // with grade "B" becomes "Robo_B_05" in the robot table.
                csTableManager.TableKey_DicType _keyType = csTableManager.TableKey_DicType.TableKey_DicType_Robot;
                string _key = mMatKey;
                if (_bpType.Contains("Gear"))
                {
                    _keyType = csTableManager.TableKey_DicType.TableKey_DicType_Gear;
                }
                else
                {
                    _key = mMatKey.Insert(4, "_" + _grade);
                }
                mItemName.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(_keyType, _key, "Name"));
                mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(_grade));
                mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(_keyType, _key, "BPrintIcon"));
                mItemCount.text = "x" + mMaterialInfo["Count"];
            }
            else
            {
                mItemName.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, mMatKey, "Name"));

                // Grade comes from letters in the key, tested in this order: B wins over A, and
                // "SS" is tested before plain "S" so it is not taken as S. Tests are
                // case-sensitive, so the lowercase "a" in "Mat" does not count. For example,
                // "Mat_SS_01" has no B or A and contains "SS", so it gets "SS"; a key matching
                // nothing stays "C".
                string _grade = "C";
                if ((mMatKey.Contains("B") && !mMatKey.Contains("100")) || mMatKey == "Matp_G_2")
                {
                    _grade = "B";
                }
                else if (mMatKey.Contains("A"))
                {
                    _grade = "A";
                }
                else if (mMatKey.Contains("SS") || mMatKey.Contains("100") || mMatKey.Contains("R"))
                {
                    _grade = "SS";
                }
                else if (mMatKey.Contains("S"))
                {
                    _grade = "S";
                }

                // Only the Mat tab shows the grade badge; Core and Etc hid it earlier in Reload.
                if (mController.mTapState == "Mat")
                {
                    mGradeIcon.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeIconImage(_grade));
                    mGradeText.text = GradeIconString(_grade);
                }

                mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(_grade));
                // Material and core pictures use the table's ImageName with an "Oper_" prefix.
                // Other Etc items use ImageName directly, except "Mat_SS_01", which also takes the
                // prefixed form.
                if (mController.mTapState == "Mat" || mController.mTapState == "Core" || (mMatKey == "Mat_SS_01"))
                {
                    string _img = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, mMatKey, "ImageName");
                    _img = "Oper_" + _img;
                    mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_img);
                }
                else
                {
                    mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, mMatKey, "ImageName"));
                }

                mItemCount.text = "x" + mMaterialInfo["Count"];
            }
        }
    }

    /// <summary>
    /// Maps a grade letter to its box background; S and SS share the fourth box, and any other text
    /// gives an empty sprite name.
    /// </summary>
    private string GradeImage(string _grade)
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
        else if (_grade == "S" || _grade == "SS")
        {
            _return = "Ui_Box_Chara4";
        }
        return _return;
    }

    /// <summary>
    /// Same letter-to-sprite mapping for the small grade badge; only C, B, A and S have entries,
    /// and other values give an empty name.
    /// </summary>
    private string GradeIconImage(string _grade)
    {
        string _return = string.Empty;
        if (_grade == "C")
        {
            _return = "Ui_Icon_Chara_Grade1";
        }
        else if (_grade == "B")
        {
            _return = "Ui_Icon_Chara_Grade2";
        }
        else if (_grade == "A")
        {
            _return = "Ui_Icon_Chara_Grade3";
        }
        else if (_grade == "S")
        {
            _return = "Ui_Icon_Chara_Grade4";
        }
        return _return;
    }

    /// <summary>
    /// Text shown on the badge: C, B, A and S become N, R, U and S; any other grade gives an empty
    /// label.
    /// </summary>
    private string GradeIconString(string _grade)
    {
        if (_grade == "C")
        {
            return "N";
        }
        else if (_grade == "B")
        {
            return "R";
        }
        else if (_grade == "A")
        {
            return "U";
        }
        else if (_grade == "S")
        {
            return "S";
        }
        return string.Empty;
    }

    /// <summary>
    /// Plays the button sound, turns on this row's highlight and passes the row index plus
    /// highlight object to the controller.
    /// </summary>
    public void ButtonActionSelect()
    {
        csSoundDelegater.PlayEffect("Button00");
        mSelectObj.SetActive(true);
        mController.ShowRightInfo(mCurrentIndex, mSelectObj);
    }

}

public class csPopupStorageScroll : InfinityScrollView
{
    private void OnEnable()
    {
        ItemListCountSetting(csGameInfoController.GetGameInfoController().GetMaterialTypeCount());
    }

    /// <summary>
    /// Clears the current rows, sets the new row count, then reloads, in that order, so each row's
    /// Reload runs against the new count. Callers pass the count of whichever list is shown.
    /// </summary>
    public void ItemListCountSetting(int _count)
    {
        ResetList();
        Setup(_count);
        InternalReload();
    }
}
