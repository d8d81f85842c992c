/*
 * Shows the result of a capsule production: ShowPopup fills either the robot panel or the generic
 * item panel from table data and the player's info, records a grade letter in mGrade, and leaves
 * the closed capsule on screen. A touch then plays the open animation and a grade-based effect.
 * When the "OpenDone" tag reaches Listener, the capsule is hidden and the info panel is shown, and
 * for robots Update starts easing the count gauge from the previous count to the new one. While
 * the tutorial is active, opening works only at step T_2_28 and closing only at T_2_32, and
 * closing there hands control back to mProduce.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class csPopupProduceDone : csEventListener {

    /// <summary>
    /// Popup that produced the item; closing at tutorial step T_2_32 calls its ButtonActionOperate
    /// to continue the flow.
    /// </summary>
    public csPopupProduce mProduce;

    public Animator mItemAnim;

    public GameObject mCapsuleObj;
    public GameObject mInfoObj;

    public GameObject mRobotObj;
    public Image mRobotImage;
    public Text mRobotName;
    public Text mRobotCountText;
    public Image mRobotCountSlider;

    public Image mGradeImage;
    public Text mGradeName;

    public GameObject mEtcObj;
    public Image mEtcImage;
    public Text mEtcName;
    public Text mEtcCount;
    /// <summary>
    /// True from the first touch until OpenDone arrives, so repeated touches during the open
    /// animation don't replay the sound, the trigger or the effect.
    /// </summary>
    private bool mEffectState;
    /// <summary>
    /// Grade letter of the shown item, set in ShowPopup and read when the capsule opens to pick the
    /// effect prefab.
    /// </summary>
    private string mGrade = string.Empty;

    public GameObject mStartEff;

    //슬라이더 이동
    private bool mSliderMove;
    /// <summary>
    /// Gauge target and current fill ratio (0 to 1) for the robot count; ShowPopup sets both and
    /// SliderMoveEff moves current toward max.
    /// </summary>
    private float mMaxValue;
    private float mCurrentValue;

    void Update() {
        if (mSliderMove)
        {
            SliderMoveEff();
        }
    }

    //슬라이더 수치 이동 효과
    private void SliderMoveEff() {
        // Unscaled time keeps the gauge moving even if the time scale changes; at 0.1 per second,
        // a gauge going from 0.2 to 0.3 takes about one second.
        mCurrentValue += Time.unscaledDeltaTime * 0.1f;
        // Once the target is reached, the flag is cleared so Update stops calling this; the fill
        // is written only while it is still below the target.
        if (mCurrentValue >= mMaxValue) {
            mSliderMove = false;
        }
        else
        {
            mRobotCountSlider.fillAmount = mCurrentValue;
        }
    }

    /// <summary>
    /// _type chooses the panel: any type containing "Robo_" uses the robot panel, while "Gear",
    /// "Mat" and "Energy" use the generic panel; other types leave the generic panel shown with its
    /// earlier content. _key picks the table row and _count is only displayed.
    /// </summary>
    public void ShowPopup(string _type, string _key, string _count) {
        csSoundDelegater.PlayEffect("CapsuleCome00");
        // Every panel is put back to the closed-capsule state first, since the same popup object
        // is reused for each result.
        mEffectState = false;
        gameObject.SetActive(true);
        mStartEff.SetActive(true);
        mCapsuleObj.SetActive(true);
        mInfoObj.SetActive(false);
        mRobotObj.SetActive(false);
        mEtcObj.SetActive(true);
        mGradeImage.gameObject.SetActive(false);

        Dictionary<string, string> info = new Dictionary<string, string>();

        if (_type.Contains("Robo_")) {
            mRobotObj.SetActive(true);
            mEtcObj.SetActive(false);

            // For robots the grade comes from the player's own robot record keyed by _type, not
            // from the table row keyed by _key.
            mGrade = csGameInfoController.GetGameInfoController().GetRobotInfo(_type, "Grade");

            info = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Robot, _key);
            mRobotImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(info["DragIcon"]);
            mRobotName.text = LO.UILabelString(info["Name"]);

            mGradeImage.gameObject.SetActive(true);
            string _imageGradeString = string.Empty;
            // Only B and A have their own label; any other robot grade shows NORMAL with the
            // unnumbered label sprite.
            string _gradeString = "NORMAL";
            if (mGrade == "B")
            {
                _imageGradeString = "1";
                _gradeString = "RARE";
            }
            else if (mGrade == "A")
            {
                _imageGradeString = "2";
                _gradeString = "UNIQUE";
            }
            mGradeImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("UI_ProduceLabel" + _imageGradeString);
            mGradeName.text = _gradeString;

            //카운트 부분
            int tempLevel = int.Parse(csGameInfoController.GetGameInfoController().GetRobotInfo(_type, "Level"));
            // Worked example: a level 3 robot of grade A whose origin grade is C gives 4 + 2*3 =
            // 10, so a count of 3 shows "3/10".
            int tempCount = MaxCount(tempLevel, mGrade, csGameInfoController.GetGameInfoController().GetRobotInfo(_type, "Origin"));
            int tempCurrentCount = int.Parse(csGameInfoController.GetGameInfoController().GetRobotInfo(_type, "Count"));
            mRobotCountText.text = tempCurrentCount.ToString() + "/" + tempCount.ToString();

            // The gauge animates from the count before this production to the current one; with
            // count 3 and max 10 it starts at 0.2 and targets 0.3, and a count of 1 or less starts
            // from empty.
            int tempBeforeCount = tempCurrentCount - 1;
            if (tempBeforeCount <= 0) {
                tempBeforeCount = 0;
            }

            mCurrentValue = (float)tempBeforeCount / (float)tempCount;
            mMaxValue = (float)tempCurrentCount / (float)tempCount;
            mRobotCountSlider.fillAmount = mCurrentValue;
        }
        else if(_type == "Gear")
        {
            mGradeImage.gameObject.SetActive(true);

            info = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Gear, _key);
            // The gear grade is the single character at index 5 of the row's Key; unlike robots,
            // gear also maps S to label 3 and EX.
            mGrade = info["Key"][5].ToString();
            string _imageGradeString = string.Empty;
            string _gradeString = "NORMAL";
            if (mGrade == "B")
            {
                _imageGradeString = "1";
                _gradeString = "RARE";
            }
            else if (mGrade == "A")
            {
                _imageGradeString = "2";
                _gradeString = "UNIQUE";
            }
            else if (mGrade == "S")
            {
                _imageGradeString = "3";
                _gradeString = "EX";
            }
            mGradeName.text = _gradeString;
            mGradeImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("UI_ProduceLabel" + _imageGradeString);

            mEtcImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(info["ImageName"]);
            mEtcName.text = LO.UILabelString(info["Name"]);
            mEtcCount.text = "x" + _count;
        }
        else if (_type == "Mat") {
            info = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Material, _key);
            // Materials take their grade from index 4 of the Key and show no grade label, because
            // the label stays hidden from the reset at the top of this method.
            mGrade = info["Key"][4].ToString();
            mEtcImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Oper_" + info["ImageName"]);
            mEtcName.text = LO.UILabelString(info["Name"]);
            mEtcCount.text = "x" + _count;
        }
        else if (_type == "Energy")
        {
            // Energy always opens with the C-grade effect.
            mGrade = "C";
            mEtcImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Oper_material_26");
            mEtcName.text = "Energy";
            mEtcCount.text = "x" + _count;
        }
    }

    ///<summary>
    ///로봇의 최대 카운트를 구하는 메서드이다.
    ///</summary>
    ///<param name="_level">로봇의 레벨</param>
    ///<param name="_grade">로봇의 등급(C, B, A)</param>
    ///<param name="_firstGrade">로봇의 첫번째 키의 등급(C, B, A)</param>
    ///<returns>최대 카운트</returns>
    private int MaxCount(int _level, string _grade, string _firstGrade) {
        int returnInt = 1;
        if (_firstGrade == "C" && _grade == "B")
        {
            returnInt = 2;
        }
        else if(_firstGrade == "C" && _grade == "A")
        {
            returnInt = 4;
        }
        else if(_firstGrade == "B" && _grade == "A")
        {
            returnInt = 2;
        }

        if (_level == 0)
        {
            returnInt += 1;
        }
        else
        {
            returnInt += (2 * _level);
        }
        return returnInt;
    }

    /// <summary>
    /// Outside the tutorial a touch opens the capsule and blocks repeats until OpenDone arrives;
    /// inside it the touch works only at step T_2_28 and only while the start effect is still
    /// active, which this clears so it cannot fire twice.
    /// </summary>
    public void ButtonActionTouch() {
        //첫번째 튜터리얼이 아닐때
        if (!csPlayGameController.GetPlayGameController().GetTutorialState())
        {
            if (mEffectState == false)
            {
                mEffectState = true;
                csSoundDelegater.PlayEffect("CapsuleOpen00");
                mItemAnim.SetTrigger("Open");
                // The default covers every grade not listed, including S.
                string tempEffectName = "FX_Eff1_Normal";
                if (mGrade == "C")
                {
                    tempEffectName = "FX_Eff1_Normal";
                }
                else if (mGrade == "B")
                {
                    tempEffectName = "FX_Eff1_Rare";
                }
                else if (mGrade == "A")
                {
                    tempEffectName = "FX_Eff1_Unique";
                }
                GameObject tempEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(tempEffectName, "FX_C");
                // The effect is parented to the popup and its local scale and position are reset,
                // so it sits at the popup's centre at unit scale.
                tempEffect.transform.parent = gameObject.transform;
                tempEffect.transform.localScale = Vector3.one;
                tempEffect.transform.localPosition = Vector3.zero;
                mStartEff.SetActive(false);
            }
        }
        //첫번째 튜터리얼일때
        else
        {
            if(csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex == "T_2_28" && mStartEff.activeSelf) {
                csSoundDelegater.PlayEffect("CapsuleOpen00");
                mItemAnim.SetTrigger("Open");
                GameObject tempEffect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("FX_Eff1_Normal", "FX_C");
                tempEffect.transform.parent = gameObject.transform;
                tempEffect.transform.localScale = Vector3.one;
                tempEffect.transform.localPosition = Vector3.zero;
                mStartEff.SetActive(false);
                // Advances the tutorial after opening so the next step can run.
                csPlayGameController.GetPlayGameController().mTutorialController.ButtonActionNext();
            }
        }
    }

    /// <summary>
    /// Only the "OpenDone" tag, which ends the open sequence, is handled; other tags are ignored.
    /// </summary>
    public override void  Listener (string _tag, Dictionary<string, string> _info = null){
        //캡슐 효과가 끝남
        if (_tag == "OpenDone") {
            csSoundDelegater.PlayEffect("Success01");
            mEffectState = false;
            csPlayGameController.GetPlayGameController().mMainCamAnim.SetTrigger("wake");
            mCapsuleObj.SetActive(false);
            mInfoObj.SetActive(true);
            //로봇 정보 출력시 게이지 이동효과를 활성화 해준다.
            if (mRobotObj.activeSelf)
            {
                mSliderMove = true;
            }
        }
    }

    /// <summary>
    /// Outside the tutorial the popup just hides; in the tutorial it closes only at step T_2_32 and
    /// then starts the next operation on mProduce, and touches at other steps only play the button
    /// sound.
    /// </summary>
    public void ButtonActionClose() {
        csSoundDelegater.PlayEffect("Button00");
        //첫번째 튜터리얼 팝업
        if (!csPlayGameController.GetPlayGameController().GetTutorialState())
        {
            gameObject.SetActive(false);
        }
        else
        {
            if (csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex == "T_2_32") {
                gameObject.SetActive(false);
                mProduce.ButtonActionOperate();
            }
        }
    }

    ///<summary>
    ///등급에 맞는 배경 이미지 이름을 구하는 메서드이다
    ///</summary>
    ///<param name="_grade">등급</param>
    private string GradeChangeBgSprite(string _grade) {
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
        else if (_grade == "S")
        {
            return "Ui_Box_Chara4";
        }
        else {
            return string.Empty;
        }
    }

    ///<summary>
    ///등급 이미지를 불러오는 메서드이다
    ///</summary>
    ///<param name="_grade">등급</param>
    private string GradeImage(string _grade) {
        string returnString = string.Empty;
        if (_grade == "C")
        {
            returnString = "Ui_Icon_Chara_Grade1";
        }
        else if (_grade == "B")
        {
            returnString = "Ui_Icon_Chara_Grade2";
        }
        else if (_grade == "A")
        {
            returnString = "Ui_Icon_Chara_Grade3";
        }
        else
        {
            returnString = "Ui_Icon_Chara_Grade4";
        }
        return returnString;
    }
}
