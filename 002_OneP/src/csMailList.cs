/*
 * Fills one row of a scrolling mail list from a string dictionary describing one mail. The scroll
 * view calls Reload with a row index. When the popup controller's mIsPlay is set, Reload fetches
 * that mail's dictionary from the mail controller and writes the title, body and count texts. It
 * then picks the item icon by the "Type" entry and the background by "Grade". The two button
 * handlers pass the same stored dictionary back to the popup controller, so mMailInfo is the state
 * Reload and the buttons share.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using OnePF;
using UnityEngine.Advertisements;
using OneP.Samples;

/// <summary>
/// qs list
/// 우편함 리스트 출력을 위한 class 파일
/// </summary>
public class csMailList : OneP.InfinityScrollView.InfinityBaseItem {

    /// <summary>
    /// mail popup
    /// 우편함 처리하는 class 파일
    /// </summary>
    public csMailPopupController mController;

    /// <summary>
    /// wq image
    /// 우편 항목 이미지
    /// </summary>
    public Image mItemImage;

    /// <summary>
    /// wq image
    /// 우편 항목 배경 이미지
    /// </summary>
    public Image mItemBg;

    /// <summary>
    /// wq mail title
    /// 우편타이틀 Text
    /// </summary>
    public Text mItemTitle;

    /// <summary>
    /// wq mail body
    /// 우편내용 Text
    /// </summary>
    public Text mItemBody;

    /// <summary>
    /// wq mail count
    /// 우편수량 Text
    /// </summary>
    public Text mItemCount;

    /// <summary>
    /// Hidden on every successful reload, before the icon is chosen.
    /// </summary>
    public GameObject mProduce;


    /// <summary>
    /// Row index from the last Reload that ran while mIsPlay was set; used to look up this row's
    /// mail.
    /// </summary>
    int mIndex;

    /// <summary>
    /// wq mail type list
    /// 우편 데이터 정보
    /// </summary>
    public Dictionary<string, string> mMailInfo = new Dictionary<string, string>();

    /// <summary>
    /// qs reloads 
    /// 우편수령가능상태일때만 우편정보 load
    /// </summary>
    /// <param name="infinity"></param>
    /// <param name="_index"></param>
    public override void Reload( OneP.InfinityScrollView.InfinityScrollView infinity, int _index)
    {
        base.Reload( infinity, _index);

        // When mIsPlay is false, nothing is fetched and the row keeps whatever text and sprites it
        // already had.
        if(mController.mIsPlay) {
            mIndex = _index;
            //wq mail dictionary
            mMailInfo = csMailController.GetMailController().GetServerMailInfo(mIndex);

            // A null result leaves the row's active state and contents untouched.
            if(mMailInfo != null) {
                gameObject.SetActive(true);

                if(!mMailInfo.ContainsKey("Title")) Debug.Log("Title Error");

                // Title and body each go through the decode helper first, then LO.UILabelString,
                // before display.
                string lTempTitle = LO.UILabelString(csStringUtill.DecodeEncodedNonAsciiCharacters(mMailInfo["Title"]));
                string lTempBody = LO.UILabelString(csStringUtill.DecodeEncodedNonAsciiCharacters(mMailInfo["Body"]));
                //우편타이틀
                mItemTitle.text = lTempTitle;
                //우편내용
                mItemBody.text = lTempBody;
                //우편수량
                mItemCount.text = "x"+mMailInfo["Count"];
                //우편 항목 이미지

                string infoType = mMailInfo["Type"];
                mProduce.SetActive(false);

                // The material image name gets the "Oper_" prefix unless it contains "Chip", for
                // example "Gem" becomes "Oper_Gem".
                if(infoType == "Mat") {
                    string imgName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, mMailInfo["Key"],"ImageName");
                    if(!imgName.Contains("Chip")) {
                        imgName = "Oper_" + imgName;
                    }
                    mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(imgName);
                }
                else if(infoType == "BluePrint") {

                    string subType = mMailInfo["Type2"];
                    // A "Type2" containing "Robo" looks up the robot table. Any other blueprint
                    // looks up the gear table. Both read the "BPrintIcon" column.
                    if(subType.Contains("Robo")) {
                        string tempKey = mMailInfo["Key"];
                        // Splices the grade in after the fourth character, for example key
                        // "ABCD12" with grade "A" gives "ABCD_A12". String.Insert throws if the
                        // key is shorter than four characters.
                        tempKey = tempKey.Insert(4, "_" + mMailInfo["Grade"]);
                        mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, tempKey, "BPrintIcon"));
                    } else {
                        mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, mMailInfo["Key"], "BPrintIcon"));
                    }
                }
                else if(infoType == "Robot") {
                    string tempKey = mMailInfo["Key"];
                    tempKey = tempKey.Insert(4, "_" + mMailInfo["Grade"]);
                    // Uses the same grade-spliced robot key as blueprints, but reads the
                    // "SlotIcon" column.
                    mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, tempKey, "SlotIcon"));
                }
                else if (infoType == "Gear") {
                    mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, mMailInfo["Key"], "ImageName"));
                }
                else if (infoType == "Gold") {
                   // Gold, Soline and Energy use fixed sprite names rather than a table lookup. A
                   // type matching no branch leaves the previous sprite in place.
                   mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_08");
                }
                else if (infoType == "Soline") {
                    mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_07");
                }
                else if(infoType == "Energy") {
                    mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_16");
                }
                else if(infoType == "Box") {
                    string subType = mMailInfo["Type2"];
                    // The box row key is "Box" plus Type2, for example Type2 "3" looks up "Box3",
                    // reading the "PostImg" column.
                    mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Box,"Box"+subType , "PostImg"));
                }

                //우편 항목 배경 이미지
                mItemBg.sprite =  csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(mMailInfo["Grade"]));
            }
        }

    }

    /// <summary>
    /// qs buttons
    /// 우편내용확인영역 팝업
    /// </summary>
    public void ButtonActionRead() 
    {
        // Count > 0 skips the empty dictionary the field starts with before any reload. Mail whose
        // "Delete" flag is "Y" does not open.
        if(mMailInfo.Count > 0 && mMailInfo["Delete"] != "Y") {
            mController.ShowReadPopup(mMailInfo, this);
        }
    }

    /// <summary>
    /// qs buttons
    /// 우편내용확인영역 삭제버튼 클릭
    /// </summary>
    public void ButtonActionDelete() 
    {
        // Only mail already marked read ("Read" == "Y") is deleted, identified to the server by
        // its "MailNo".
        if(mMailInfo.Count > 0 && mMailInfo["Read"] == "Y") {
            mController.DeleteMailToServer(mMailInfo["MailNo"]);
        }
    }

    /// <summary>
    /// qs grade
    /// 등급에 따라 배경 이미지 처리
    /// </summary>
    /// <param name="_grade">Grade.</param>
    string GradeImage(string _grade)
    {
        // Grades other than C, B, A, S and SS return string.Empty.
        string imageGrade = string.Empty;
        if (_grade == "C") {
            imageGrade = "Ui_Box_Chara1";
        }
        else if(_grade == "B") {
            imageGrade = "Ui_Box_Chara2";
        }
        else if(_grade == "A") {
            imageGrade = "Ui_Box_Chara3";
        }
        else if(_grade == "S" || _grade == "SS") {
            imageGrade = "Ui_Box_Chara4";
        }

        return imageGrade;
    }
}
