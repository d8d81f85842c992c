/*
 * Shows one mining map's details and manages the robot assigned to it, keeping persistent state in
 * csPlayerSecure strings keyed by the map key. ShowInfo stores that key, sizes the robot scroll
 * list and calls RefreshList, which renders the Map table row and any assigned robot. The other
 * actions read mMapKey, so ShowInfo must run first; ButtonActionRewardOk can also take the key as
 * an argument. SelectRobot checks eligibility through MapRobotSettingCheck, GradeCheck and
 * TypeCheck, then RewardStart writes the mining state, robot keys, start time and a
 * level-shortened duration. ButtonActionUnRobot clears the assignment by writing "N".
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using OneP.InfinityScrollView;

public class csMapInfoPopup : csEventListener
{
    public csMapPopup mController;
    public InfinityScrollView mScrollView;
    public Text mMapName;
    public Text mMapDec;
    public Image mMapBg;
    public Image mRobotImage;
    public GameObject mRobotPlus;
    public Image mRobotBg;
    public Image mGradeIcon;
    public Text mRobotLevel;
    public Text mRobotName;
    public Text mTimeText;
    public Text mTypeText;
    int mMapIndex = 0;
    public List<GameObject> mGradeObj = new List<GameObject>();
    public List<GameObject> mChipCover = new List<GameObject>();

    /// <summary>
    /// Holds the cached Map table row for mMapKey, reloaded by RefreshList and RewardStart.
    /// </summary>
    Dictionary<string, string> mMapInfo = new Dictionary<string, string>();

    /// <summary>
    /// Holds the map key exactly as given to ShowInfo; it is appended to "Map" for table lookups
    /// and to every save key prefix.
    /// </summary>
    string mMapKey = string.Empty;
    string mEnergyZoenIndex = string.Empty;

    Dictionary<string, string> mSelectRobot = new Dictionary<string, string>();

    public void ShowInfo(string _index)
    {
        mMapKey = _index;
        mMapIndex = int.Parse(_index);
        mEnergyZoenIndex = mMapIndex.ToString();

        int itemCount = csGameInfoController.GetGameInfoController().GetRobotCount();
        mScrollView.ResetList();

        // The scroll view always builds at least 7 items, so fewer robots still fill 7 slots. It
        // is reset, set up and reloaded before the rest of the popup refreshes.
        if (itemCount < 7)
        {
            mScrollView.itemGenerate = 7;
            mScrollView.Setup(7);
        }
        else
        {
            mScrollView.itemGenerate = itemCount;
            mScrollView.Setup(itemCount);
        }

        this.mScrollView.InternalReload();

        this.RefreshList();

        this.gameObject.SetActive(true);
    }

    void RefreshList()
    {
        mMapInfo = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Map, "Map" + mMapKey);
        mMapName.text = LO.UILabelString(mMapInfo["Name"]);
        mMapDec.text = LO.UILabelString(mMapInfo["Dec"]);
        mMapBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mMapInfo["MapImg"]);
        Sprite tempSprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mMapInfo["MapImg"]);

        int NowOunce = csGameInfoController.GetGameInfoController().GetMaxOunce("Map" + mMapKey);

        // Grades light the three grade objects from the end: C shows all three, B the last two and
        // A only the last. Any other grade leaves them as they were.
        if (mMapInfo["Grade"] == "C")
        {
            mGradeObj[0].SetActive(true);
            mGradeObj[1].SetActive(true);
            mGradeObj[2].SetActive(true);
        }
        else if (mMapInfo["Grade"] == "B")
        {
            mGradeObj[0].SetActive(false);
            mGradeObj[1].SetActive(true);
            mGradeObj[2].SetActive(true);

        }
        else if (mMapInfo["Grade"] == "A")
        {
            mGradeObj[0].SetActive(false);
            mGradeObj[1].SetActive(false);
            mGradeObj[2].SetActive(true);
        }

        // Any value other than "ALL" must split into at least three parts, each passed to
        // LO.UILabelString and joined with commas. Fewer parts throw IndexOutOfRangeException.
        string[] TypeList = mMapInfo["Type"].Split('-');
        if (mMapInfo["Type"] == "ALL")
        {
            mTypeText.text = "ALL";
        }
        else
        {
            mTypeText.text = LO.UILabelString(TypeList[0]) + "," + LO.UILabelString(TypeList[1]) + "," + LO.UILabelString(TypeList[2]);
        }

        // A "-" in ChipGrade shows both chip covers; otherwise only the first is shown.
        if (mMapInfo["ChipGrade"].Contains("-"))
        {
            mChipCover[0].SetActive(true);
            mChipCover[1].SetActive(true);
        }
        else
        {
            mChipCover[0].SetActive(true);
            mChipCover[1].SetActive(false);
        }

        int NeedTime = int.Parse(mMapInfo["Time"]);
        mTimeText.text = csStringUtill.GetChangeToTimeStringWithHour(NeedTime);

        string MapMiningState = csPlayerSecure.GetInstance().GetString("MapMiningState_" + mMapKey);
        string MapMiningSettingRobot = csPlayerSecure.GetInstance().GetString("MapSettingRobot_" + mMapKey);
        // An empty string or "N" means no robot is assigned, which shows the plus button instead
        // of the robot card.
        if (MapMiningSettingRobot != string.Empty && MapMiningSettingRobot != "N")
        {
            mRobotPlus.SetActive(false);
            mRobotImage.gameObject.SetActive(true);
            mRobotLevel.text = csGameInfoController.GetGameInfoController().GetRobotInfo(MapMiningSettingRobot, "Level");
            string SetMapMiningSettingRobot = MapMiningSettingRobot;
            string grade = csGameInfoController.GetGameInfoController().GetRobotInfo(MapMiningSettingRobot, "Grade");
            
            // The robot table key is the saved key with "_" and the grade inserted after its
            // fourth character, so "abcdef" with grade B becomes "abcd_Bef". Keys shorter than
            // four characters make Insert throw.
            SetMapMiningSettingRobot = SetMapMiningSettingRobot.Insert(4, "_"+grade);
            Dictionary<string, string> tbInfo = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Robot, SetMapMiningSettingRobot);
            mRobotImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(tbInfo["SlotIcon"]);

            // Grades C, B and A pick backgrounds Back3, Back and Back2 with icons Grade1 to
            // Grade3. Any other grade falls back to Back4 and Grade4.
            if (grade == "C")
            {
                mRobotBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Chara_Back3");
                mGradeIcon.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Chara_Grade1");
            }
            else if (grade == "B")
            {
                mRobotBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Chara_Back");
                mGradeIcon.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Chara_Grade2");
            }
            else if (grade == "A")
            {
                mRobotBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Chara_Back2");
                mGradeIcon.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Chara_Grade3");
            }
            else
            {
                mRobotBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Chara_Back4");
                mGradeIcon.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Chara_Grade4");
            }

            mRobotName.text = LO.UILabelString(tbInfo["Name"]);
        }
        else
        {
            mRobotPlus.SetActive(true);
            mRobotImage.gameObject.SetActive(false);
        }
    }

    public void ButtonActionClose()
    {
        csSoundDelegater.PlayEffect("Button00");
        this.gameObject.SetActive(false);
    }

    public void ButtonActionRewardOk(string _mapkey = "")
    {
        csSoundDelegater.PlayEffect("Button00");
        // An empty argument keeps the map key set by ShowInfo.
        if (_mapkey != string.Empty)
            mMapKey = _mapkey;

        string MapMiningSettingRobot = csPlayerSecure.GetInstance().GetString("MapSettingRobot_" + mMapKey);
        Dictionary<string, string> robotInfo = csGameInfoController.GetGameInfoController().GetRobotInfo(MapMiningSettingRobot);

        // Running RewardStart again with the robot already assigned restarts mining, so the start
        // time, elapsed time and duration are all written afresh.
        RewardStart(robotInfo);

        RefreshList();
    }

    public void ButtonActionUnRobot()
    {
        csSoundDelegater.PlayEffect("Button00");
        string MapMiningSettingRobot = csPlayerSecure.GetInstance().GetString("MapSettingRobot_" + mMapKey);
        Debug.Log(MapMiningSettingRobot);
        // Only the state and the two robot keys are reset to "N"; the time entries RewardStart
        // wrote stay in place.
        csPlayerSecure.GetInstance().SetString("MapMiningState_" + mMapKey, "N", csDataReadWriteManager.FlushState.FlushState_Default);
        csPlayerSecure.GetInstance().SetString("MapSettingRobot_" + mMapKey, "N", csDataReadWriteManager.FlushState.FlushState_Default);
        csPlayerSecure.GetInstance().SetString("MapSettingRobotXmlKey_" + mMapKey, "N", csDataReadWriteManager.FlushState.FlushState_Default);
        RefreshList();
        mController.RefreshInfo();
    }

    public void SelectRobot(Dictionary<string, string> _info)
    {

        string MapMiningState = csPlayerSecure.GetInstance().GetString("MapMiningState_" + mMapKey);
        string MapMiningSettingRobot = csPlayerSecure.GetInstance().GetString("MapSettingRobot_" + mMapKey);

        // A map holds one robot, so a new one is refused until the current one is removed.
        if (MapMiningSettingRobot != string.Empty && MapMiningSettingRobot != "N")
        {
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1339"), 3f);
        }
        else
        {
            if(MapRobotSettingCheck(_info))
            {
                mSelectRobot = _info;
                RewardStart(_info);
            }
            else
            {
                Debug.Log("타입,등급 기준미달");
                csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1338"), 3f);
            }
        }
    }

    /// <summary>
    /// Writes the state "Ing", the robot key and its table key, the start and elapsed times as
    /// "Time_" plus a number, and the maximum time, all with FlushState_Default. It then refreshes
    /// this popup and the parent.
    /// </summary>
    void RewardStart(Dictionary<string, string> _info)
    {
        csPlayerSecure.GetInstance().SetString("MapMiningState_" + mMapKey, "Ing", csDataReadWriteManager.FlushState.FlushState_Default);
        csPlayerSecure.GetInstance().SetString("MapSettingRobot_" + mMapKey, _info["Key"], csDataReadWriteManager.FlushState.FlushState_Default);

        string SetMapMiningSettingRobot = _info["Key"];

        string grade = _info["Grade"];

        SetMapMiningSettingRobot = SetMapMiningSettingRobot.Insert(4, "_" + grade);
        csPlayerSecure.GetInstance().SetString("MapSettingRobotXmlKey_" + mMapKey, SetMapMiningSettingRobot, csDataReadWriteManager.FlushState.FlushState_Default);

        int Now = csTimerCheckedUtill.GetTimerUtill().GetTime();
            

        csPlayerSecure.GetInstance().SetString("MapMiningStartTime_" + mMapKey, "Time_" + Now, csDataReadWriteManager.FlushState.FlushState_Default);
        csPlayerSecure.GetInstance().SetString("MapMiningIngTime_" + mMapKey, "Time_" + 0, csDataReadWriteManager.FlushState.FlushState_Default);

        mMapInfo = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Map, "Map" + mMapKey);
        int NeedTime = int.Parse(mMapInfo["Time"]);

        // The reduction percent is twice the level, plus 10 for grade B or 20 for grade A, capped
        // at 50. Level 5 grade C gives 10%, so a Time of 3600 becomes 3240. Level 20 grade A gives
        // 60%, capped to 50%, so 3600 becomes 1800.
        int level = int.Parse(_info["Level"])*2;

        if(grade == "B")
        {
            level += 10;
        }
        else if(grade == "A")
        {
            level += 20;
        }

        float number = (float)level * 0.01f;
        if (number > 0.5f)
            number = 0.5f;
        // The cast truncates the reduction toward zero before it is subtracted.
        NeedTime -= (int)(NeedTime * number);

        csPlayerSecure.GetInstance().SetString("MapMiningMaxTime_" + mMapKey, "Time_" + NeedTime, csDataReadWriteManager.FlushState.FlushState_Default);
        RefreshList();
        mController.RefreshInfo();
    }

    /// <summary>
    /// Returns false when the robot already sits on a map, then applies the rule for mMapIndex. Map
    /// 1 takes any robot. Maps 2 and 3 need grade C or better and a listed type, and maps 4 and 5
    /// need grade B or better and a listed type. Map 6 needs grade A, of any type, and any other
    /// index fails.
    /// </summary>
    bool MapRobotSettingCheck(Dictionary<string, string> _info)
    {
        List<string> nList = new List<string>();
        string key = _info["Key"];

        for (int i = 1; i <= 6; ++i)
        {
            // Only the six fixed keys "MapSettingRobot_01" to "MapSettingRobot_06" are checked for
            // a duplicate assignment.
            string ck = csPlayerSecure.GetInstance().GetString("MapSettingRobot_0" + i);
            if (ck == key)
            {
                return false;
            }
        }
        // The type is looked up with the same grade-inserted table key that RefreshList builds.
        key = key.Insert(4, "_" + _info["Grade"]);

        string type = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, key, "Type");
        if (mMapIndex == 1)
        {
            return true;
        }
        else if(mMapIndex == 2)
        {
            if (GradeCheck("C", _info["Grade"]))
            {
                nList.Add("B");
                nList.Add("C");
                nList.Add("E");
                if (TypeCheck(nList, type))
                    return true;
            }
            return false;
        }
        else if (mMapIndex == 3)
        {
            if (GradeCheck("C", _info["Grade"]))
            {
                nList.Add("C");
                nList.Add("D");
                nList.Add("I");
                if (TypeCheck(nList, type))
                    return true;
            }
            return false;
        }
        else if (mMapIndex == 4)
        {
            if (GradeCheck("B", _info["Grade"]))
            {
                nList.Add("C");
                nList.Add("E");
                nList.Add("B");
                if (TypeCheck(nList, type))
                    return true;
            }
            return false;
        }
        else if (mMapIndex == 5)
        {
            if (GradeCheck("B", _info["Grade"]))
            {
                nList.Add("C");
                nList.Add("D");
                nList.Add("I");
                if (TypeCheck(nList, type))
                    return true;
            }
            return false;
        }
        else if (mMapIndex == 6)
        {
            if (GradeCheck("A", _info["Grade"]))
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Ranks C, B and A as 1, 2 and 3 and any other value as 0, then passes when the grade ranks at
    /// least the need. Need B with grade A gives 3 &gt;= 2, so it is true. An unknown grade fails
    /// every need used here, while an unknown need lets any grade pass.
    /// </summary>
    bool GradeCheck(string _need,string _grade )
    {
        int intNeed = 0;
        int intGrade = 0;

        if (_need == "C")
            intNeed = 1;
        else if (_need == "B")
            intNeed = 2;
        else if (_need == "A")
            intNeed = 3;

        if (_grade == "C")
            intGrade = 1;
        else if (_grade == "B")
            intGrade = 2;
        else if (_grade == "A")
            intGrade = 3;

        if (intGrade >= intNeed)
            return true;
        return false;
    }

    /// <summary>
    /// This is a linear membership test with the same result as Need.Contains(Current); an empty
    /// list returns false.
    /// </summary>
    bool TypeCheck(List<string> Need,string Current)
    {
        bool found = false;
        for (int i = 0; i < Need.Count; ++i)
        {
            if (Need[i] == Current)
            {
                found = true;
                break;
            }
        }
        return found;
    }


    public void ButtonActionEnergyZone()
    {
    }
}
