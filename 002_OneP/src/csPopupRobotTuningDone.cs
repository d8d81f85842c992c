/*
 * Shows the result of a successful robot upgrade. csPopupRobotTuning calls ShowTuningDone with the
 * saved-info key, the table key and the type. The method reads the table row and the saved item,
 * then shows the grade badge, name, background, image and description. ButtonActionClose hides the
 * popup along with both badges.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class csPopupRobotTuningDone : MonoBehaviour
{
    public Text mGradeName = null;
    public Image mBgImage = null;
    public Image mRobotImage = null;
    public Image mGradeIcon = null;

    public Text mDecText = null;

    public GameObject mRare = null;
    public GameObject mUni = null;

    private string mItemKey = string.Empty;
    private string mItemXmlKey = string.Empty;

    /// <summary>
    /// "Robot" reads the robot table and the saved robot info. Any other _type reads the gear table
    /// and the saved gear info. The saved info must contain a Grade entry.
    /// </summary>
    public void ShowTuningDone(string _key,string _xmlKey, string _type)
    {
		this.gameObject.SetActive (true);
        mItemXmlKey = _xmlKey;
        mItemKey = _key;

        Dictionary<string, string> robotInfo = new Dictionary<string, string>();
        Dictionary<string, string> itemInfo = new Dictionary<string, string>();

        if (_type == "Robot")
        {
            robotInfo = csTableManager.GetInstance().
                GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mItemXmlKey);

            itemInfo = csGameInfoController.GetGameInfoController().GetRobotInfo(mItemKey);
        }
        else
        {
            robotInfo = csTableManager.GetInstance().
                GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Gear, mItemXmlKey);

            itemInfo = csGameInfoController.GetGameInfoController().GetGearInfo(mItemKey);
        }

        // Grade B turns on the mRare badge and every other grade turns on mUni. Only
        // ButtonActionClose turns either badge off again.
        if( itemInfo["Grade"] == "B" )
        {
            mRare.SetActive(true);
		}
		else
		{
			mUni.SetActive(true);
		}

		// The colored grade label comes from the saved info, while the name text comes from the
		// table row found by _xmlKey.
		mGradeName.text = ColorGradeChange( itemInfo["Grade"] ) + " " + LO.UILabelString(robotInfo["Name"]);
        mBgImage.sprite = csSpriteController.GetSpriteController().
            GetUiSpriteByName( GradeChangeBgSprite( itemInfo["Grade"] ));

        // 정보 셋
        if(_type == "Robot")
        {
            mRobotImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(robotInfo["SlotIcon"]);
        }
        else
        {
            mRobotImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(robotInfo["ImageName"]);
        }

        // 색상은 그레이드마다 다르다
        mGradeIcon.sprite = csSpriteController.GetSpriteController().
            GetUiSpriteByName(GradeImage(itemInfo["Grade"]));

        string dec = LO.UILabelString("Text397");
        // Fills the [VALUE] placeholder of the description with the colored grade label.
        dec = dec.Replace("[VALUE]", ColorGradeChange( itemInfo["Grade"] ));

        mDecText.text = dec;
    }
		
    /// <summary>
    /// Turns off both badges so the next ShowTuningDone starts with neither badge showing.
    /// </summary>
    public void ButtonActionClose()
    {
        csSoundDelegater.PlayEffect("Button00");
        this.gameObject.SetActive(false);
        mUni.SetActive(false);
        mRare.SetActive(false);
    }

    /// <summary>
    /// Unlike the same-named helper in csPopupRobotTuning, any grade other than C, B or A falls
    /// through to the fourth background.
    /// </summary>
    private string GradeChangeBgSprite(string _grade)
    {
        if (_grade == "C")
        {
            return "Ui_Box_Chara1";
        }
        else if (_grade == "B")
        {
            return "Ui_Box_Chara2";
        }
        else if (_grade == "A")
        {
            return "Ui_Box_Chara3";
        }
        return "Ui_Box_Chara4";
    }

    /// <summary>
    /// Any grade other than C, B or A gets the fourth grade icon.
    /// </summary>
    private string GradeImage(string _grade)
    {
        string grade = string.Empty;
        if (_grade == "C")
        {
            grade = "Ui_Icon_Chara_Grade1";
        }
        else if (_grade == "B")
        {
            grade = "Ui_Icon_Chara_Grade2";
        }
        else if (_grade == "A")
        {
            grade = "Ui_Icon_Chara_Grade3";
        }
        else
        {
            grade = "Ui_Icon_Chara_Grade4";
        }

        return grade;
    }

    /// <summary>
    /// Maps a grade letter to its label. An unknown grade is returned unchanged.
    /// </summary>
    private string GradeChange(string _grade)
    {
        if (_grade == "C")
        {
            _grade = "NORMAL";
        }
        else if (_grade == "B")
        {
            _grade = "RARE";
        }
        else if (_grade == "A")
        {
            _grade = "UNIQUE";
        }
        else if (_grade == "S")
        {
            _grade = "EX";
        }
        return _grade;
    }

    private string ColorGradeChange(string _grade)
    {
        if (_grade == "C")
        {
            _grade = "<color=#9b9b9b>NORMAL</color>";
        }
        else if (_grade == "B")
        {
            _grade = "<color=#1cbdff>RARE</color>";
        }
        else if (_grade == "A")
        {
            _grade = "<color=#ec4dff>UNIQUE</color>";
        }
        else if (_grade == "S")
        {
            _grade = "<color=#FFC84DFF>EX</color>";
        }
        return _grade;
    }
}
