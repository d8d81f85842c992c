/*
 * Drives one recycled row of an infinite robot list, filling it from the robot record of the game
 * info controller and the robot table. Reload is the entry point: it resolves the robot key,
 * builds the table key from it and the grade, sets the images, and turns on the overlay that fits
 * the BattleState code. For the timed states it seeds two counters and starts a once-per-second
 * Invoke chain that redraws the label and gauge and writes the elapsed value back to the robot
 * record. The chain stops at zero by marking the robot "T". The refresh button spends energy to
 * reset the robot, or opens the energy charge popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using OneP.InfinityScrollView;

public class csMapRobotList : InfinityBaseItem
{
    /// <summary>
    /// Row index in the scroll view; indices at or past the robot count show the empty placeholder
    /// instead.
    /// </summary>
    [SerializeField] private int mCurrentIndex = -1;
    [SerializeField] private string mRobotKey = string.Empty;
    /// <summary>
    /// Stays an empty dictionary until a Reload with a valid index replaces it, so selecting an
    /// unfilled row hands the popup no data.
    /// </summary>
    private Dictionary<string, string> mRobotInfo = new Dictionary<string, string>();           //!< 로봇에 대한 정보를 담을 변수 
    /// <summary>
    /// Built by Reload as the robot key with "_" plus the grade inserted at position 4.
    /// </summary>
    [SerializeField] private string mRobotXmlKey = string.Empty;                                //!< 로봇 TABLE CSV 읽을 때 필요한 키값
    public csMapInfoPopup mInfoPopup;
    public InfinityScrollView mScrollView;

    [Header("Robot Info")]
    public Image mListImage;                    //!< 로봇 이미지
    public Text mListNameText;                  //!< 로봇 이름 
    public Text mLevelText;                     //!< 로봇 레벨 
    public Image mGradeImage;                   //!< 등급마크 
    public Image mRobotBg;                      //!< 배경 이미지 


    public GameObject mNoObj;                   //!< 리스트가 없을 경우
    public GameObject mOnObj;                   //!< 리스트가 있을 경우

    public GameObject mBrokenObj;
    public Image mProgressImage;
    public GameObject mRechangingObj;
    public GameObject mRepairObj;
    public GameObject mBreakDownObj;
    public GameObject mCompleteObj;

    public Text mRefreshTimeLabel;

    public GameObject mBattleImage;             //!< 출전중인 로봇 표시
    /// <summary>
    /// Raw BattleState code of the last reloaded robot, kept visible in the inspector.
    /// </summary>
    public string mBattleStateTest = string.Empty;

    /// <summary>
    /// Total seconds of the current countdown. In state "R" it is Recharge plus TroubleTime when
    /// broken.
    /// </summary>
    private int mRefreshMaxTime;
    /// <summary>
    /// Seconds already elapsed, read from the robot record's "RefresehTime" and advanced by
    /// RobotRefreshTime.
    /// </summary>
    private int mRefreshIngTime;

    public void ButtonActionSelect()
    {
        mInfoPopup.SelectRobot(mRobotInfo);
    }

    public override void Reload(InfinityScrollView infinity, int _index)
    {
        base.Reload(infinity, _index);
        // Rows are reused for other indices, so a countdown left from the previous robot must stop
        // before this robot's fields are overwritten.
        CancelInvoke("RobotRefreshTime");

        mCurrentIndex = _index;

        if (mCurrentIndex < csGameInfoController.GetGameInfoController().GetRobotCount())
        {
            mNoObj.SetActive(false);
            mOnObj.SetActive(true);

            // Every state overlay is cleared first so that only the branch below matching this
            // robot's state turns its own overlays on.
            mBrokenObj.SetActive(false);
            mCompleteObj.SetActive(false);
            mRechangingObj.SetActive(false);
            mRepairObj.SetActive(false);
            mBreakDownObj.SetActive(false);
            mBattleImage.SetActive(false);

            mRobotKey = csGameInfoController.GetGameInfoController().GetRobotKey(mCurrentIndex);
            mRobotInfo = csGameInfoController.GetGameInfoController().GetRobotInfo(mRobotKey);

            mRobotXmlKey = mRobotKey; // 현재 가지고 있는 로봇 값
            string grade = csGameInfoController.GetGameInfoController().GetRobotInfo(mRobotKey, "Grade");
            // Insert needs a key at least four characters long. For example, key "abcd01" with
            // grade "A" becomes "abcd_A01".
            mRobotXmlKey = mRobotXmlKey.Insert(4, "_" + grade);

            mLevelText.text = csGameInfoController.GetGameInfoController().GetRobotInfo(mRobotKey, "Level");

            string mGradeSting = grade;

            mGradeImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(mGradeSting));     //!< 로봇 등급마크 
            mRobotBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(BgImage(mGradeSting));           //!< 로봇 배경 

            string mlistimagename = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mRobotXmlKey, "SlotIcon");
            string mlistbattlestate = csGameInfoController.GetGameInfoController().GetRobotInfo(mRobotKey, "BattleState");

            mBattleStateTest = mlistbattlestate;
            string mlistbrokenstate = csGameInfoController.GetGameInfoController().GetRobotInfo(mRobotKey, "BrokenState");


            mListImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mlistimagename);

            if (mlistbattlestate == "Y")
            { // 사용 중
                mBattleImage.SetActive(true);
            }
            else if (mlistbattlestate == "N")
            { // 사용 가능
                
            }
            else if (mlistbattlestate == "R")
            { // 충전완료 대기

                mBrokenObj.SetActive(true);
                // Extra seconds added to the countdown; it stays 0 unless the robot is also
                // broken.
                int mReBal = 0;

                if (mlistbrokenstate != "Y")
                {
                    mRechangingObj.SetActive(true);           //!< 사용가능 대기중 
                }
                else if (mlistbrokenstate == "Y")
                {
                    mBreakDownObj.SetActive(true);          //!< 출전불가
                    mReBal = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mRobotXmlKey, "TroubleTime"));
                }

                mRefreshMaxTime = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mRobotXmlKey, "Recharge"));
                mRefreshIngTime = int.Parse(csGameInfoController.GetGameInfoController().GetRobotInfo(mRobotKey, "RefresehTime"));
                // Example: Recharge 20 and TroubleTime 10 with 5 seconds elapsed give a 30-second
                // countdown with 25 left.
                mRefreshMaxTime += mReBal;

                RefreshSetting();
            }
            else if (mlistbattlestate == "T")
            { // 충전 완료
                mBrokenObj.SetActive(true);
                mRechangingObj.SetActive(false);
                mRepairObj.SetActive(false);
                mBreakDownObj.SetActive(false);
                mCompleteObj.SetActive(true);
                mProgressImage.fillAmount = 1f;
            }
            else if (mlistbattlestate == "B")
            { // 수리 중
                mBrokenObj.SetActive(true);
                mRepairObj.SetActive(true);

                mRefreshMaxTime = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mRobotXmlKey, "TroubleTime"));
                mRefreshIngTime = int.Parse(csGameInfoController.GetGameInfoController().GetRobotInfo(mRobotKey, "RefresehTime"));

                RefreshSetting();
            }

            // The name is looked up with the table key, so it depends on the grade having been
            // inserted above.
            mListNameText.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mRobotXmlKey, "Name"));

        }
        else
        {
            mNoObj.SetActive(true);
            mOnObj.SetActive(false);
        }
    }

    /// <summary>
    /// Maps grade C, B and A to distinct sprite names; any other value, including empty, falls to
    /// the last sprite.
    /// </summary>
    private string GradeImage(string _grade)
    {
        
        string mResultString = string.Empty;

        if (_grade == "C")
        {
            mResultString = "Ui_Icon_Chara_Grade1";
        }
        else if (_grade == "B")
        {
            mResultString = "Ui_Icon_Chara_Grade2";
        }
        else if (_grade == "A")
        {
            mResultString = "Ui_Icon_Chara_Grade3";
        }
        else
        {
            mResultString = "Ui_Icon_Chara_Grade4";
        }
        return mResultString;
    }

    /// <summary>
    /// Uses the same grade split as GradeImage, so both sprites change together for a robot.
    /// </summary>
    private string BgImage(string _grade)
    {
        string mResultString = string.Empty;

        if (_grade == "C")
        {
            mResultString = "Ui_Icon_Chara_Back3"; //!< 네모
        }
        else if (_grade == "B")
        {
            mResultString = "Ui_Icon_Chara_Back"; //!< 둥근원
        }
        else if (_grade == "A")
        {
            mResultString = "Ui_Icon_Chara_Back2"; //!< 타원
        }
        else
        {
            mResultString = "Ui_Icon_Chara_Back4"; //!< 육각
        }
        return mResultString;
    }

    /// <summary>
    /// Draws the countdown once without advancing it, then starts the tick chain unless one is
    /// already pending.
    /// </summary>
    private void RefreshSetting()
    {
        // Clamped at 0 so an elapsed time past the maximum shows "00:00" instead of a negative
        // value.
        int mResufhTime = mRefreshMaxTime - mRefreshIngTime;
        if (mResufhTime < 0)
        {
            mResufhTime = 0;
        }
        string tTimeText = mResufhTime.ToString();
        // Pads single digits, so 5 seconds left shows "00:05". The "00:" prefix is fixed, so 75
        // seconds shows "00:75".
        if (tTimeText.Length == 1)
        {
            tTimeText = "0" + tTimeText;
        }
        mRefreshTimeLabel.text = "00:" + tTimeText;

        if (mResufhTime == 0)
        {
            RobotRefreshEnd();
        }

        // The gauge fills with elapsed over total, for example 25 / 30 ≈ 0.83.
        float tempGage = ((float)mRefreshIngTime / (float)mRefreshMaxTime);
        mProgressImage.fillAmount = tempGage;

        if (!IsInvoking("RobotRefreshTime"))
        {
            Invoke("RobotRefreshTime", 1.0f);
        }
    }

    /// <summary>
    /// Runs once a second: it advances the elapsed count, redraws, and persists it so a later
    /// Reload resumes from the same point.
    /// </summary>
    private void RobotRefreshTime()
    {

        mRefreshIngTime++;
        int mResufhTime = mRefreshMaxTime - mRefreshIngTime;
        if (mResufhTime < 0)
        {
            mResufhTime = 0;
        }
        string tTimeText = mResufhTime.ToString();
        if (tTimeText.Length == 1)
        {
            tTimeText = "0" + tTimeText;
        }
        mRefreshTimeLabel.text = "00:" + tTimeText;

        float tempGage = ((float)mRefreshIngTime / (float)mRefreshMaxTime);
        mProgressImage.fillAmount = tempGage;

        csGameInfoController.GetGameInfoController().SetRobotInfo(mRobotKey, "RefresehTime", mRefreshIngTime.ToString(), false, false);

        // Rescheduling only when time remains ends the chain at zero.
        if (mResufhTime == 0)
        {
            RobotRefreshEnd();
        }
        else
        {
            Invoke("RobotRefreshTime", 1.0f);
        }
    }

    /// <summary>
    /// Swaps the overlays to the completed look and stores BattleState "T", so the next Reload
    /// takes the charge-complete branch.
    /// </summary>
    private void RobotRefreshEnd()
    {

        mRechangingObj.SetActive(false);
        mRepairObj.SetActive(false);
        mBreakDownObj.SetActive(false);
        mCompleteObj.SetActive(true);

        csGameInfoController.GetGameInfoController().SetRobotInfo(mRobotKey, "BattleState", "T", true, true);
    }


    public void ButtonActionRefreshTouch()
    {
        // The energy cost comes from the robot table row selected by the grade-qualified key.
        int mResost = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mRobotXmlKey, "EnergyValue"));
        int mEnergyValue = csPlayGameController.GetPlayGameController().SubEnergy(mResost, true);
        // A result of 0 means the energy was taken. The robot is then reset to elapsed 0 and state
        // "N", and the list reloads to redraw every row.
        if (mEnergyValue == 0)
        { // 에너지 충분

            csGameInfoController.GetGameInfoController().SetRobotInfo(mRobotKey, "RefresehTime", "0", false, false);
            csGameInfoController.GetGameInfoController().SetRobotInfo(mRobotKey, "BattleState", "N", true, true);
            mScrollView.InternalReload();
        }
        else
        {

            // Any other result is rounded up to the next multiple of 10 before it goes to the
            // charge popup. For example, 23 has remainder 3, so tens become 2 + 1 = 3 and the
            // popup gets 30, while 40 passes unchanged.
            float tRemainder = (mEnergyValue % 10);

            if(tRemainder > 0)
            {
                int tTens = mEnergyValue / 10;
                tTens = tTens + 1;
                mEnergyValue = tTens * 10;
            }

            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupEnergyCharge(mEnergyValue);
        }

        
    }
}
