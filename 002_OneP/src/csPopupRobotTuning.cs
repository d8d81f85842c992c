/*
 * Shows a confirmation popup for upgrading either a robot or a gear, then performs the upgrade.
 * ShowPopup fills the popup through RobotInfo or GearInfo, which compute the costs, compare them
 * with owned stock and record in mTuningState whether the upgrade is affordable.
 * ButtonActionTuning then deducts the costs, writes the new level or grade back through
 * csGameInfoController and turns on the scan object. A "ScanEnd" message to Listener closes the
 * popup and shows the success or failure result. The call order is ShowPopup, then
 * ButtonActionTuning, then Listener("ScanEnd").
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Derives from csEventListener so that the scan sequence can report its end through the overridden
/// Listener method.
/// </summary>
public class csPopupRobotTuning : csEventListener
{
    public csPopupRobotGearManager mController = null;
    public csPopupGearEquipSetting mEquipSetting = null;
    public csPopupGearPopupList mGearPopupList = null;
    public GameObject mScanObj = null;
    public Text mTitleText = null;

    public GameObject mRobotNeedItemObj = null;
    public GameObject mGearNeedItemObj = null;
    public Text mButtonText = null;

    public Text mCurrName = null;
    public Text mNextName = null;

    public Image mItemImage = null;
    public Image mItemBg = null;
    public Image mItemIconBg = null;

    public Text mItemLevel = null;

    // 기어전용
    public Image mGearChipImage = null;
    public Text mGearChipCount = null;
    public GameObject mGearChipCover = null;
    public GameObject mGearChipCountCover = null;
    public Text mGearGoldCount = null;
    public GameObject mGearGoldCover = null;
    public GameObject mGearGoldCountCover = null;
    //~기어전용

    public List<Image> mMatImage = new List<Image>();
    public List<Text> mMatCount = new List<Text>();
    public List<GameObject> mItemCover = new List<GameObject>();
    public List<GameObject> mCountCover = new List<GameObject>();

    public GameObject mRobotTuningEff = null;
    public GameObject mUpgradeDone = null;

    public Text mUpItemName = null;
    public Image mUpItemImage = null;
    public Image mUpItemBg = null;
    public Text mUpItemDec = null;

    public Image mUpGradeIcon = null;
    public Text mUpGradeText = null;
    public Text mUpTitle = null;

    public GameObject mUpSuccessEff = null;

    private string mGearName = string.Empty; // 기어 전용
    /// <summary>
    /// Gear level read from mInfo when the popup opens; a successful gear upgrade saves this value
    /// plus one.
    /// </summary>
    private int mLevel = 0; // 기어 전용
    private int mNeedGold = 0; // 기어 전용
    private int mNeedChip = 0; // 기어 전용
    public Text mPerText = null; // 기어 전용
    /// <summary>
    /// Failure threshold from 0 to 99. A random roll above this value means the gear upgrade
    /// succeeds.
    /// </summary>
    private float mUpgradePer = 0f; // 기어 전용
    /// <summary>
    /// Set by ButtonActionTuning and read by Listener to choose between the success display and the
    /// failure display.
    /// </summary>
    private bool mUpgradSuccessState = false; // 기어 성공 체크

    public string mSelectKey = string.Empty;
    private string mGrade = string.Empty;
    private string mNextGrade = string.Empty;
    private string mXmlKey = string.Empty;
    private string[] mNeedMat = new string[0];
    /// <summary>
    /// Amount required of each robot material, set again on every RobotInfo call.
    /// </summary>
    private int mNeedCount = 100;
    private string mRobotTypeIndex = string.Empty;
    private string mGearTypeIndex = string.Empty; // 기어 전용

    /// <summary>
    /// True only when the last RobotInfo or GearInfo call found enough of every required item.
    /// </summary>
    private bool mTuningState = true;
    /// <summary>
    /// Names the shortage that was checked last, so the message shown matches it. It is only read
    /// while mTuningState is false, and that happens only after a check in the current fill has set
    /// it.
    /// </summary>
    private string mDeficientKey = string.Empty;
    /// <summary>
    /// Blocks repeated taps on the tuning button from the start of an upgrade until Listener
    /// receives "ScanEnd".
    /// </summary>
    private bool mTuningButtonState = true;

    private string mType = string.Empty;

    /// <summary>
    /// Holds the caller's dictionary by reference, so the Level and Grade values written in
    /// ButtonActionTuning also change the caller's copy.
    /// </summary>
    private Dictionary<string,string> mInfo = new Dictionary<string, string>();

    /// <summary>
    /// _type chooses the fill routine. Any value other than "Robot" or "Gear" opens the popup
    /// without filling it and leaves mTuningState as it was before.
    /// </summary>
    public void ShowPopup( Dictionary<string,string> _info, string _type = "Robot" )
    {
        mTuningButtonState = true;
        // The cash display opened here is hidden again in ButtonActionClose.
        csPlayGameController.GetPlayGameController().mPopupCashObj.SetActive(true);
        mInfo = _info;
        mRobotTuningEff.SetActive (false);
        mType = _type;
		if(mType == "Robot")
		{
			RobotInfo();
		}
		else if(mType == "Gear")
		{
			GearInfo();
		}

        this.gameObject.SetActive(true);
    }

    // 기어 전용
    public void GearInfo()
    {
		mButtonText.text = LO.UILabelString ("Text419");//장착 기어 강화
		mGearNeedItemObj.SetActive (true);
		mRobotNeedItemObj.SetActive (false);
        CoverReset();
        mTitleText.text = LO.UILabelString("Text419");

        mSelectKey = mInfo["PidKey"]; // 프라임드를 찾기위한 key
        mXmlKey = mInfo["Key"]; // xml 을 찾기 위한 key
        mGrade = mInfo["Grade"];

        // 가장필요한 강화의 정보
        Dictionary<string, string> gearInfo = csTableManager.GetInstance().
            GetTableDictionary( csTableManager.TableKey_DicType.TableKey_DicType_Gear, mXmlKey );

        string gearName = LO.UILabelString(gearInfo["Name"]);
        mLevel = int.Parse(mInfo["Level"]);
        int nextLevel = mLevel + 1;

        mCurrName.text = gearName + "<color=#1AAFECFF>(+" + mInfo["Level"] + ")</color>";
        mNextName.text = gearName + "<color=#F8BC51FF>(+" + nextLevel.ToString() + ")</color>";

        mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(gearInfo["ImageName"]);
        mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite(mGrade));
        mItemIconBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(mGrade));

        mItemLevel.text = mInfo["Level"];

        int lv = mLevel;

        // Clamps the level to zero, because Mathf.Pow with a negative base and a fractional
        // exponent returns NaN.
        if (lv < 0)
        {
            lv = 0;
        }

        // 강화확률
        float per1 = float.Parse(csTableManager.GetInstance().
          GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Upgrade, "Gear_" + mGrade, "Formula1"));
        float per2 = float.Parse(csTableManager.GetInstance().
            GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Upgrade, "Gear_" + mGrade, "Formula2"));

        // Failure threshold equals level raised to Formula1, plus Formula2. For example, level 2
        // with Formula1 = 2 and Formula2 = 5 gives 4 + 5 = 9.
        mUpgradePer = Mathf.Pow((float)lv, per1) + per2;

        if(mUpgradePer > 99f )
        {
            mUpgradePer = 99f;
        }

        // The displayed success chance is the complement of the truncated threshold. A threshold
        // of 9 shows 91%, and the cap of 99 shows 1%.
        int per = 100 - (int)mUpgradePer;

        mPerText.text = per.ToString() + "%";

        bool tuningState = true;

        // 필요 재료
        mNeedChip = int.Parse(csTableManager.GetInstance().
            GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Upgrade, "Gear_" + mGrade, "Value"));

        int addChip = int.Parse(csTableManager.GetInstance().
            GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Upgrade, "Gear_" + mGrade, "LvValue"));

        mGearTypeIndex = csTableManager.GetInstance().
            GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Upgrade, "Gear_" + mGrade, "Chip");

        // Only the icon depends on the Chip column here. The owned count is read from the
        // "Mat_<Chip>_100" key further down.
        string chipName = "Chip_" + 6;

        if (mGearTypeIndex == "B")
        {
            chipName = "Chip_" + 7;
        }

        // Chip cost is zero at level 0 and for grade C. Otherwise it is Value + level × LvValue,
        // so Value 10, LvValue 5 and level 3 give 25.
        if(mLevel == 0)
        {
            mNeedChip = 0;
        }
        else if(mGrade == "C")
        {
            mNeedChip = 0;
        }
        else
        {
            mNeedChip = mNeedChip + ( mLevel * addChip );
        }
        

        mGearChipCover.SetActive(false);
        mGearChipCountCover.SetActive(false);

        int chipCount = csGameInfoController.GetGameInfoController().GetEtcMaterialCount("Mat_" + mGearTypeIndex + "_100" );

        // The chip check runs before the gold check, so when both are short, mDeficientKey ends as
        // "Gold".
        if (chipCount < mNeedChip)
        {
            mGearChipCover.SetActive(true);
            mGearChipCountCover.SetActive(true);
            tuningState = false;
            mDeficientKey = "Chip";
        }

        mGearChipImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName ( chipName );
        mGearChipCount.text = "x" + mNeedChip.ToString() + "(" + chipCount.ToString() + ")";

        mGearGoldCover.SetActive(false);
        mGearGoldCountCover.SetActive(false);

        mNeedGold = int.Parse(gearInfo["UpgradePrice"]);

        // Gold cost is UpgradePrice × (level + 1). A price of 100 at level 2 gives 300.
        mNeedGold = mNeedGold + ( mNeedGold * mLevel);

        int goldCount=csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);

        if (goldCount < mNeedGold)
        {
            mGearGoldCover.SetActive(true);
            mGearGoldCountCover.SetActive(true);
            tuningState = false;
            mDeficientKey = "Gold";
        }

        mGearGoldCount.text = mNeedGold.ToString();

        mGearName = LO.UILabelString(gearInfo["Name"]);
        mUpItemName.text = mGearName + "<color=#F8BC51FF>(+" + nextLevel.ToString() + ")</color>";
        mUpItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(gearInfo["ImageName"]);
        mUpItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite( mGrade ));

        mUpGradeIcon.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(mGrade));
        mUpGradeText.text = nextLevel.ToString();

        string dec = LO.UILabelString("Text421");

        // Fills the [VALUE] placeholder of the description with a fixed value instead of a table
        // value.
        dec = dec.Replace("[VALUE]", "10");
        mUpItemDec.text = dec;

        mTuningState = tuningState;
    }

    // 로봇 전용
    private void RobotInfo()
    {
		mButtonText.text = LO.UILabelString ("Text373");
		mGearNeedItemObj.SetActive (false);
		mRobotNeedItemObj.SetActive (true);

        CoverReset();

        mTitleText.text = LO.UILabelString ("Text395");

        mSelectKey = mInfo["Key"];
        mGrade = mInfo["Grade"];
        mNextGrade = NextGrade(mGrade);

        // A B-grade robot needs 200 of each material, a C-grade one 100.
        mNeedCount = 100;
        if (mGrade == "B")
        {
            mNeedCount = 200;
        }

        // Builds the table key by inserting "_" plus the grade after the fourth character. For
        // example, "abcdef" with grade B becomes "abcd_Bef". The key must therefore be at least
        // four characters long.
        mXmlKey = mSelectKey.Insert(4, "_" + mGrade);

        Dictionary<string, string> robotInfo = csTableManager.GetInstance().
            GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mXmlKey);

        mCurrName.text = ColorGradeChange( mGrade ) + LO.UILabelString(robotInfo["Name"]);
        mNextName.text = ColorGradeChange( mNextGrade ) + LO.UILabelString(robotInfo["Name"]);

        mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(robotInfo["SlotIcon"]);
        mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite(mGrade));
        mItemIconBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(mGrade));

        mItemLevel.text = mInfo["Level"];

        // 필요 재료
        bool tuningState = true;

        // GetMaterialType holds dash-separated material codes. Each code gets "_" plus the next
        // grade inserted after its third character, so "xyz1" becomes "xyz_A1" for next grade A.
        mNeedMat = robotInfo["GetMaterialType"].Split('-');

        for (int i = 0; i < mNeedMat.Length; i++)
        {
            mNeedMat[i] = mNeedMat[i].Insert(3, "_" + mNextGrade);
            mMatImage[i].sprite = csSpriteController.GetSpriteController().
                GetUiSpriteByName(csTableManager.GetInstance().
                    GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, mNeedMat[i], "ImageName"));

            int haveCount = csGameInfoController.GetGameInfoController().GetMaterialCount(mNeedMat[i]);
            // Shown as the required amount followed by the owned amount in parentheses, for
            // example "x100(37)".
            mMatCount[i].text = "x" + mNeedCount.ToString() + "(" + haveCount.ToString() + ")";

            if (haveCount < mNeedCount)
            {
                mItemCover[i].SetActive(true);
                mCountCover[i].SetActive(true);
                tuningState = false;
                mDeficientKey = "Mat";
            }
        }

        mRobotTypeIndex = robotInfo["TypeIndex"];

        int chipCount = csGameInfoController.GetGameInfoController().GetEtcMaterialCount("Mat_R_" + mRobotTypeIndex);

        // Chip cost is fixed by grade: 60 for B and 30 for any other grade.
        mNeedChip = 30;

        if (mGrade == "B")
        {
            mNeedChip = 60;
        }

        // Slots 0 to 2 of the material lists show the split materials, slot 3 shows the chip and
        // slot 4 shows gold. ButtonActionTuning also deducts exactly three materials.
        mMatImage[3].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName( "Chip_" + mRobotTypeIndex );

        mMatCount[3].text = "x" + mNeedChip.ToString() + "(" + chipCount.ToString() + ")";
        mMatCount[4].text = robotInfo["TuningPrice"];

        mNeedGold = int.Parse(robotInfo["TuningPrice"]);

        if (chipCount < mNeedChip)
        {
            mItemCover[3].SetActive(true);
            mCountCover[3].SetActive(true);
            tuningState = false;
            mDeficientKey = "Chip";
        }

        int goldCount = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);

        if (goldCount < mNeedGold)
        {
            mItemCover[4].SetActive(true);
            mCountCover[4].SetActive(true);
            tuningState = false;
            mDeficientKey = "Gold";
        }

        // Checks run in the order materials, chip, gold. Each shortage covers its own slot, and
        // the last one found decides mDeficientKey.
        mTuningState = tuningState;
    }

    /// <summary>
    /// Hides every robot shortage cover before a refill. mCountCover is indexed in step with
    /// mItemCover, so it must be at least as long.
    /// </summary>
    private void CoverReset()
    {
        for (int i = 0; i < mItemCover.Count; i++)
        {
            mItemCover[i].SetActive(false);
            mCountCover[i].SetActive(false);
        }
    }

    /// <summary>
    /// Ignored while the scan object is active, so the popup cannot close during an upgrade.
    /// </summary>
    public void ButtonActionClose()
    {
        csSoundDelegater.PlayEffect("Button00");
        if (mScanObj.activeSelf == false)
        {
            csPlayGameController.GetPlayGameController().mPopupCashObj.SetActive(false);
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Spends the resources and applies the upgrade only when the costs were met and no upgrade is
    /// already running. Otherwise it shows the shortage message.
    /// </summary>
    public void ButtonActionTuning()
    {
        if(mTuningState && mTuningButtonState)
        {
            mTuningButtonState = false;
            // Turning the scan on blocks ButtonActionClose and the shortage messages until
            // Listener turns it off.
            mScanObj.SetActive(true);

            if( mType == "Robot" )
            {
                csSoundDelegater.PlayEffect("Tuning00");
                mRobotTuningEff.SetActive(true);

                // A robot upgrade always succeeds. It resets the level to 0 and raises the grade
                // by one step before saving.
                mInfo["Level"] = "0";
                mInfo["Grade"] = mNextGrade;

                csGameInfoController.GetGameInfoController().SetRobotInfo(mSelectKey, mInfo, true);

                // Deducts the chip count, the three materials in slots 0 to 2 and the gold.
                csGameInfoController.GetGameInfoController().SubEtcInfo("Mat_R_" + mRobotTypeIndex, mNeedChip);
                csGameInfoController.GetGameInfoController().SubMaterialInfo(mNeedMat[0], mNeedCount);
                csGameInfoController.GetGameInfoController().SubMaterialInfo(mNeedMat[1], mNeedCount);
                csGameInfoController.GetGameInfoController().SubMaterialInfo(mNeedMat[2], mNeedCount);
                

                csCashItemInfoManager.GetInstance().
                    SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, mNeedGold);

                mUpgradSuccessState = true;

				mController.mRobotInfoMgr.RefreshInfo ();

                // 로봇 정보 변경
                GameObject robot = csRobotController.GetRobotController().GetRobotObjectFromPid(mSelectKey);

                if (robot != null)
                {
                    robot.GetComponent<csRobotBase>().RefreshRobotInfo(true);
                }
            }
            else
            {
                csSoundDelegater.PlayEffect("Reinforce00");
                // Random.Range with float bounds returns a value from 0 to 100, so a threshold of
                // 9 succeeds on roughly 91% of rolls.
                float per = Random.Range(0f, 100f);
                if (per > mUpgradePer)
                {
                    mUpgradSuccessState = true;

                    mInfo["Level"] = (mLevel + 1).ToString();

                    // Only a successful roll saves the raised level. After a failure the gear
                    // keeps its current level.
                    csGameInfoController.GetGameInfoController().SetGearInfo(mInfo);

                    GameObject robot = csRobotController.GetRobotController().GetRobotObjectFromPid(mInfo["Equip"]);

                    if (robot != null)
                    {
                        robot.GetComponent<csRobotBase>().RefreshRobotInfo(true);
                    }
                }
                else
                {
                    mUpgradSuccessState = false;
                }

                // Chips and gold are deducted whether the roll succeeds or fails.
                csGameInfoController.GetGameInfoController().SubEtcInfo("Mat_" + mGearTypeIndex + "_100", mNeedChip );

                csCashItemInfoManager.GetInstance().
                        SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, mNeedGold);
            }
        }
        else
        {
            // Shortage messages are suppressed while the scan object is active, which keeps
            // repeated taps during an upgrade silent.
            if (mScanObj.activeSelf == false)
            {
                csSoundDelegater.PlayEffect("Button00");
                if (mDeficientKey == "Chip")
                {
                    if (mType == "Robot")
                    {
                        csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1296"), 3f);
                    }
                    else
                    {
                        csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1450"), 3f);
                    }
                }
                else if (mDeficientKey == "Gold")
                {
                    csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1265"), 3f);
                }
                else if (mDeficientKey == "Mat")
                {
                    csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1448"), 3f);
                }
            } 
        }
    }

    /// <summary>
    /// Handles the end of the upgrade sequence: it unlocks the button, hides the effects, refreshes
    /// the controller's list and closes the popup, then shows the result.
    /// </summary>
    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        if(_tag == "ScanEnd")
        {
            mTuningButtonState = true;
            mScanObj.SetActive(false);
            mRobotTuningEff.SetActive(false);
            mController.RefreshList(false, false);
            // Called after mScanObj is turned off, so the close check passes. The rest of this
            // method still runs after the popup's object is deactivated.
            ButtonActionClose();

            if (mUpgradSuccessState)
            {
                if( mType == "Robot" )
                {
                    mController.mRobotTuningDone.ShowTuningDone(mSelectKey, mXmlKey, mType);
                }
                else
                {
                    mUpSuccessEff.SetActive(true);
                    csSoundDelegater.PlayEffect("Success00");
                    mUpgradeDone.SetActive(true);
                    mUpTitle.text = LO.UILabelString("Text393");
                    // The gear popup list is refreshed only when the equip-setting view is also
                    // open.
                    if (mEquipSetting.gameObject.activeSelf == true)
                    {
                        mEquipSetting.RefreshInfo(true);

                        if (mGearPopupList.gameObject.activeSelf == true)
                        { 
                            mGearPopupList.RefreshListInfo();
                        }
                    }
                }
            }
            else
            {
                // Only gears can fail, so the failure view is shown only for gears and displays
                // the unchanged level.
                if (mType == "Gear")
                {
                    mUpSuccessEff.SetActive(false);
                    mUpgradeDone.SetActive(true);
                    csSoundDelegater.PlayEffect("MachineOff01");
                    mUpItemName.text = mGearName;
                    mUpItemDec.text = LO.UILabelString("Text1325");
                    mUpTitle.text = LO.UILabelString("Text1324");
                    mUpGradeText.text = mLevel.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Gives the grade one step above C or B. Any other grade yields an empty string.
    /// </summary>
    private string NextGrade( string _grade )
    {
        if(_grade == "C")
        {
            return "B";
        }
        else if (_grade == "B")
        {
            return "A";
        }
        return string.Empty;
    }

    /// <summary>
    /// Maps grades C, B, A and S to background sprite names. Any other grade yields an empty name.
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
        else if (_grade == "S")
        {
            return "Ui_Box_Chara4";
        }
        return string.Empty;
    }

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
        else if (_grade == "S")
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

    /// <summary>
    /// Same mapping as GradeChange, with each label wrapped in a rich-text color tag.
    /// </summary>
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
