/*
 * Drives a production popup that runs in one of five modes, chosen by the index passed to
 * ShowPopup: robot (0), gear (1), blueprint (2), material (3) and extra gear (4). ShowPopup loads
 * the product table and calls RefreshList, which rebuilds the list, times and material slots for
 * the current mode and then hands over to that mode's controller. In modes 1 to 3, Listener starts
 * a horizontal drag, Update runs ScrollDrag and MoveList each frame, and ListNextChange steps the
 * 1-based mCurrentIndex and redraws. In robot mode, RobotSetting checks base materials and gold,
 * PlusItemAdd folds up to two extra materials into the grade odds, and ButtonActionOperate spends
 * the cost and saves the production state through csPlayerSecure.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Derives from csPopupBase; SetPopup, mCloseState, Listener and the default ButtonActionClose come
/// from there and are used or overridden below.
/// </summary>
public class csPopupMakeItem : csPopupBase {
    public Text mTopGoldText;
    public Text mSolineText;

    /// <summary>
    /// Product table rows keyed by product name, such as Robot_01, Gear_0N, Mat_B_0N, Energy or
    /// Gear_EX. Each row maps column names such as NeedTime, NeedMaterial, MaterialValue, Gold and
    /// Per to raw strings that callers parse. It is reloaded on every ShowPopup.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> mProductInfo = new Dictionary<string, Dictionary<string, string>>();
    public csOperateGearPopup mGearController;
    public csOperateMatPopup mMaterialController;
    public csOperateBluePrintPopup mBluePrintController;
    public csOperateExGearPopup mExGearController;
    public csOperateMatSale mMatSalePopup;
    public csOperateMaterialPopup mMaterialPopup;
    /// <summary>
    /// Extra-material slot (0 or 1) that PlusItemAdd writes to; the two plus buttons set it before
    /// they open the picker or clear the slot.
    /// </summary>
    private int mSelectPlusIndex;

    public csDictionaryInfo mMatInfoPopup;

    public List<Text> mListNameText = new List<Text>();
    public List<Image> mListImage = new List<Image>();
    public List<Text> mListTime = new List<Text>();

    public List<Text> mMatListNameText = new List<Text>();
    public List<Image> mMatListImage = new List<Image>();
    public List<Text> mMatListTime = new List<Text>();

    public GameObject mListBaseObj;
    public Animator mListAnim;

    public GameObject mMatListBaseObj;
    public Animator mMatListAnim;

    public Text mTitleText;

    public GameObject mDrawObj;
    public Image mDrawBaseImage;

    /// <summary>
    /// Parallel per-slot UI lists. The robot recipe's base materials fill indices from 0 upward,
    /// while the two extra-material slots use indices 3 and 4 (mSelectPlusIndex + 3).
    /// </summary>
    public List<GameObject> mMaterialObj = new List<GameObject>();
    public List<Image> mMaterialImage = new List<Image>();
    public List<Text> mMaterialCount = new List<Text>();
    public List<Image> mMaterialGrade = new List<Image>();
    public List<Text> mMaterialGradeText = new List<Text>();

    public GameObject mRobotSeletObj;
    public GameObject mRobotListPopup;
    public GameObject mExGearListPopup;

    public GameObject mBGradeButtonCover;
    public GameObject mAGradeButtonCover;

    public Text mExPerText;

    /// <summary>
    /// Base normal, rare and unique percentages read from the Robot_01 Per column by RobotSetting;
    /// PlusItemAdd starts from these every time it recomputes.
    /// </summary>
    public float mGradeNor = 0f;
    public float mGradeRare = 0f;
    public float mGradeUni = 0f;

    /// <summary>
    /// Odds currently on screen after extras are added; ButtonActionOperate stores these three with
    /// the robot production.
    /// </summary>
    public float mCurrNor = 0f;
    public float mCurrRare = 0f;
    public float mCurrUni = 0f;

    public Text mGoldText;

    /// <summary>
    /// Drag state for modes 1 to 3. Listener sets mDragState on touch, and ScrollDrag either
    /// releases into mMoveState or, past the threshold, also sets mChangeState. MoveList calls
    /// ListNextChange when mChangeState is set. mDirState true means the drag went right, which
    /// steps the index backwards.
    /// </summary>
    bool mDragState = false;
    float mStartPosX = 0f;
    bool mMoveState = false;
    bool mChangeState = false;
    /// <summary>
    /// Number of entries the carousel wraps over: 0 in modes 0 and 4, 5 for gear, 7 for material,
    /// and 21 or 24 for robot or gear blueprints.
    /// </summary>
    int mListMaxCount;
    bool mDirState;
    /// <summary>
    /// 1-based index of the entry shown in list slot 0; ListNextChange keeps it between 1 and
    /// mListMaxCount.
    /// </summary>
    public int mCurrentIndex = 1;
    /// <summary>
    /// Mode chosen in ShowPopup: 0 robot, 1 gear, 2 blueprint, 3 material, 4 extra gear.
    /// RefreshList, ButtonActionOperate and the drag code all branch on it.
    /// </summary>
    int mSelectIndex = 0;
    /// <summary>
    /// Gate checked by ButtonActionOperate outside the tutorial. In mode 0, RobotSetting sets it
    /// true only when every material and the gold cover the cost; ShowPopup forces it true during
    /// the tutorial.
    /// </summary>
    public bool mBaseMatSetState = false;


    public GameObject mSlotgObj;
    public GameObject mGradePercentObj;
    public GameObject mCountBarObj;
    public GameObject mAddMaterialObj;
    public GameObject mMaterilObj;
    public GameObject mGradeSelectObj;
    public GameObject mRobotTypeCover;
    public GameObject mGearTypeCover;
    public GameObject mGearGradeButton;

    /// <summary>
    /// Set by RobotSetting when gold is below the recipe's Gold value or when any material is
    /// short; it picks which system message ButtonActionOperate shows.
    /// </summary>
    public bool mShortageGold = false;

    /// <summary>
    /// mMakeMatKey holds the robot recipe's material keys in order. The three mShortage lists are
    /// parallel (key, missing count, grade); RefreshList recreates them empty before RobotSetting
    /// fills them.
    /// </summary>
    public List<string> mMakeMatKey = new List<string>();
    public List<string> mShortageMatKey = new List<string>();
    public List<int> mShortageMatCount = new List<int>();
    public List<string> mShortageMatGrade = new List<string>();

    /// <summary>
    /// Clears both extra slots and the selected-key list so a reopened popup starts with no extras.
    /// It sets mSelectIndex, grade B and entry 1 before RefreshList, because RefreshList branches
    /// on those values.
    /// </summary>
    public void ShowPopup(csPopupController _popupController, int _index)
    {
        mCloseState = true;

        mSelectMaterialKey.Clear();
        mPlusMatInfo.Clear();

        mPlusMaterialImage[0].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Plus2");
        mPlusMatObj[0].SetActive(false);

        mPlusMaterialImage[1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Plus2");
        mPlusMatObj[1].SetActive(false);

        mShortageMatKey = new List<string>();
        mShortageMatCount = new List<int>();
        mShortageMatGrade = new List<string>();

        // The product table is fetched only here, so every later lookup into mProductInfo depends
        // on ShowPopup having run first.
        mProductInfo = csTableManager.GetInstance().GetTableInfo(csTableManager.TableKey_DicType.TableKey_DicType_Product);
        SetPopup(_popupController);
        mSelectIndex = _index;
        mBaseMatSetState = false;
        mSelectGrade = "B";
        // Starts the carousel at entry 1 on each opening, so an index left over from a longer list
        // in another mode cannot be out of range.
        mCurrentIndex = 1;
        RefreshList();

        // In the tutorial, the tutorial controller receives the plus button, the operate button
        // and this popup. mBaseMatSetState is forced true after RefreshList, which overrides what
        // RobotSetting computed.
        if (csPlayGameController.GetPlayGameController().GetTutorialState() == true)
        {
            csPlayGameController.GetPlayGameController().mTutorialController.mPlusMatButton = mTuto_PlusMatButton;
            csPlayGameController.GetPlayGameController().mTutorialController.mOper_2_Button = mTuto_OperButton;
            csPlayGameController.GetPlayGameController().mTutorialController.mOperateCom = this;

            mBaseMatSetState = true;
        }
    }

    void Update()
    {
        // Scrolling exists only for modes 1 to 3 outside the tutorial, and it pauses while the
        // material picker is open. MoveList is checked first, so a release already in progress
        // finishes before any drag is tracked.
        if(mSelectIndex != 0 && mSelectIndex != 4 && csPlayGameController.GetPlayGameController().GetTutorialState() == false)
        {
            if(mMaterialPopup.gameObject.activeSelf == false)
            {
                if(mMoveState == true)
                {
                    MoveList();
                }
                else if(mDragState == true)
                {
                    ScrollDrag();			
                }
            }                    
        }
    }

    /// <summary>
    /// Copies the current gold and gem counts into the top bar; RefreshList calls it on every
    /// redraw.
    /// </summary>
    public void RefresCash()
    {
        mTopGoldText.text = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD).ToString();
        mSolineText.text = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM).ToString();
    }

    /// <summary>
    /// Rebuilds the popup for mSelectIndex. It clears shortages and extra slots, hides the
    /// mode-specific objects, and then one branch turns on what its mode needs, fills the list from
    /// mProductInfo and calls that mode's controller last. Because it wipes the extra slots, any
    /// redraw (grade change, blueprint type change or list step) drops the extras the player had
    /// added.
    /// </summary>
    public void RefreshList()
    {
        mShortageMatKey = new List<string>();
        mShortageMatCount = new List<int>();
        mShortageMatGrade = new List<string>();

        RefresCash();

        mPlusMatInfo.Clear();

        mPlusMaterialImage[0].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Plus2");
        mPlusMatObj[0].SetActive(false);

        mPlusMaterialImage[1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Plus2");
        mPlusMatObj[1].SetActive(false);

        mSelectMaterialKey.Clear();
        // All mode-specific parts start hidden here; each branch below re-enables only its own
        // parts.
        mListBaseObj.SetActive(false);
        mMatListBaseObj.SetActive(false);
        mGradeSelectObj.SetActive(false);

        mGearGradeButton.SetActive(false);

        mMaterialObj[0].SetActive(true);
        mMaterialObj[1].SetActive(true);

        mDrawObj.SetActive(false);
        mMaterilObj.SetActive(true);
        mSlotgObj.SetActive(true);

        mRobotSeletObj.SetActive(false);
        if(mSelectIndex == 0)
        {
            mExPerText.text = "0%";
            mTitleText.text = LO.UILabelString("Text536");

            // Clears the stored extra-material keys and counts for both slots so nothing carries
            // into a new robot session; PlusItemAdd writes them again when extras are chosen.
            csPlayerSecure.GetInstance().SetString("Operate_Robot_Add_Key_0", string.Empty);
            csPlayerSecure.GetInstance().SetString("Operate_Robot_Add_Count_0", string.Empty);
            csPlayerSecure.GetInstance().SetString("Operate_Robot_Add_Key_1", string.Empty);
            csPlayerSecure.GetInstance().SetString("Operate_Robot_Add_Count_1", string.Empty);

            mRobotSeletObj.SetActive(true);
            mListBaseObj.SetActive(true);
            mListMaxCount = 0;
            mSlotgObj.SetActive(false);
            mCountBarObj.SetActive(false);

            mListImage[0].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Operate_11");	
            // NeedTime is whole seconds and is shown as minutes and seconds; for example, 125
            // gives 2 and 5, which the format prints as 02:05. A missing row or a non-numeric
            // value throws here.
            int _leftTime = int.Parse(mProductInfo["Robot_01"]["NeedTime"]);
            int _minuteTime = _leftTime / 60;
            int _secondTime = _leftTime % 60;
            mListTime[0].text = string.Format("{0,2:00}:{1,2:00}", _minuteTime, _secondTime); 

            mListNameText[0].text = LO.UILabelString("Text536");
            mAddMaterialObj.SetActive(true);
            mGradePercentObj.SetActive(true);

            // RobotSetting fills the material slots, the gold cost and the grade odds for the
            // single robot recipe.
            RobotSetting();
        }
        else if(mSelectIndex == 1) 
        {
            mExPerText.text = "0.01%";

            mTitleText.text = LO.UILabelString("Text537");
            mListBaseObj.SetActive(true);
            mListMaxCount = 5;
            mCountBarObj.SetActive(false);
            mAddMaterialObj.SetActive(true);
            mGradePercentObj.SetActive(true);

            // Name keys in list order: entry n uses _nameKey[n - 1], so there is one key for each
            // of the five gear entries.
            List<string> _nameKey = new List<string>();
            _nameKey.Add("Text442");
            _nameKey.Add("Text438");
            _nameKey.Add("Text441");
            _nameKey.Add("Text440");
            _nameKey.Add("Text439");

            // Slot i shows entry mCurrentIndex + i, wrapped into 1..5; for example, mCurrentIndex
            // 4 gives entries 4, 5, 1, 2, 3.
            int _baseIndex = mCurrentIndex;
            for(int _i = 0; _i < 5; _i++)
            {
                mListNameText[_i].text = "<color=#608394FF>" + LO.UILabelString(_nameKey[_baseIndex - 1]) + "</color>";	

                // Slot 0 uses the sprite Operate_0N for entry N. The other slots use Operate_
                // followed by N + 5, zero-padded to two digits, so entry 2 is Operate_02 in slot 0
                // and Operate_07 elsewhere.
                if(_i == 0)
                {
                    mListImage[_i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Operate_0" + _baseIndex.ToString());
                }
                else
                {
                    int _imageIndex = _baseIndex + 5;
                    string _imageName = _imageIndex.ToString();
                    if(_imageName.Length == 1)
                    {
                        _imageName = "0" + _imageName;
                    }
                    mListImage[_i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Operate_" + _imageName);
                }

                // The product row for gear entry N is Gear_0 followed by N, so this name pattern
                // relies on single-digit entries.
                int _leftTime = int.Parse(mProductInfo["Gear_0" + _baseIndex.ToString()]["NeedTime"]);
                int _minuteTime = _leftTime / 60;
                int _secondTime = _leftTime % 60;
                mListTime[_i].text = string.Format("{0,2:00}:{1,2:00}", _minuteTime, _secondTime); 

                _baseIndex++;
                if(_baseIndex > mListMaxCount)
                {
                    _baseIndex = 1;
                }
            }

            // Hands the rest of the gear-mode setup to mGearController once the list is drawn.
            mGearController.ShowGearPopup();
        }
        else if(mSelectIndex == 2)
        {
            mTitleText.text = LO.UILabelString("Text539");

            mDrawObj.SetActive(true);
            // Robot blueprints wrap over 21 entries and gear blueprints over 24; only the gear
            // type shows the grade button.
            if(mBluePrintType == "Robot")
            {
                mRobotTypeCover.SetActive(false);
                mGearTypeCover.SetActive(true);

                mGearGradeButton.SetActive(false);

                mListMaxCount = 21;
            }
            else
            {
                mRobotTypeCover.SetActive(true);
                mGearTypeCover.SetActive(false);

                mGearGradeButton.SetActive(true);

                mListMaxCount = 24;
            }

            mMatListBaseObj.SetActive(true);
            mGradeSelectObj.SetActive(true);

            // The five slots form a window around mCurrentIndex: slots 0 to 2 hold the current
            // entry and the next two, slot 3 is two back and slot 4 is one back. With
            // mCurrentIndex 1 and 21 entries this gives 1, 2, 3, 20, 21. The zero and negative
            // cases below handle the wrap for indices 1 and 2.
            int _baseIndex = mCurrentIndex;
            for(int _i = 0; _i < 5; _i++)
            {					
                if(_i == 3)
                {
                    _baseIndex = mCurrentIndex - 2;
                    if(_baseIndex == 0)
                    {
                        _baseIndex = mListMaxCount;
                    }
                    else if(_baseIndex < 0)
                    {
                        _baseIndex = mListMaxCount - 1;
                    }
                }
                else if(_i == 4)
                {
                    _baseIndex = mCurrentIndex - 1;
                    if(_baseIndex == 0)
                    {
                        _baseIndex = mListMaxCount;
                    }
                }

                string _imageName = _baseIndex.ToString();
                // For gear blueprints, the icon name comes from the BPrintIcon column of row
                // Gear_C_N with the Draw_ prefix removed. The padding and the Draw_ prefix added
                // below then apply to both types in the same way.
                if(mBluePrintType == "Gear")
                {
                    _imageName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, "Gear_C_" + _baseIndex.ToString(), "BPrintIcon");
                    _imageName = _imageName.Replace("Draw_", string.Empty);
                }

                if(_imageName.Length == 1)
                {
                    _imageName = "0" + _imageName;
                }

                // Only the centre slot drives the large preview image.
                if(_i == 0)
                {
                    mDrawBaseImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Draw_" + _imageName);
                }

                string _key = string.Empty;
                // Gear entries map to a product row by range: 1 to 25 use Gear_C, 26 to 50 use
                // Gear_B and higher entries use Gear_A. The same key plus _N names the row in the
                // gear table.
                if(mBluePrintType == "Gear")
                {
                    if(_baseIndex <= 25)
                    {
                        _key = "Gear_C";
                    }
                    else if(_baseIndex > 25 && _baseIndex <= 50)
                    {
                        _key = "Gear_B";
                    }
                    else
                    {
                        _key = "Gear_A";
                    }

                    string _titleKey = _key + "_" + _baseIndex.ToString();
                    mMatListNameText[_i].text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, _titleKey, "Name")) + "<color=#608394FF>" + LO.UILabelString("Text431") + "</color>";

                    string _listKey = _key + "_" + _baseIndex.ToString();
                    mMatListImage[_i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, _listKey, "ImageName"));
                }
                else
                {
                    // Robot entry N reads the (N - 1)th blueprint robot key. Its product row is
                    // chosen by whether that key contains C, then B, and otherwise A; the first
                    // match wins.
                    string _robotKey = csGameInfoController.GetGameInfoController().GetBluePrintRobotKey(_baseIndex - 1);
                    mMatListNameText[_i].text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, _robotKey, "Name")) + "<color=#608394FF>" + LO.UILabelString("Text431") + "</color>";

                    string _listKey = csGameInfoController.GetGameInfoController().GetBluePrintRobotKey(_baseIndex - 1);
                    if(_listKey.Contains("C"))
                    {
                        _key = "Robo_C";
                    }
                    else if(_listKey.Contains("B"))
                    {
                        _key = "Robo_B";
                    }
                    else
                    {
                        _key = "Robo_A";
                    }

                    mMatListImage[_i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, _robotKey, "SlotIcon"));
                }


                // Blueprint times come from the grade row (Gear_C, Robo_B and so on), so every
                // entry of one grade shows the same time.
                int _leftTime = int.Parse(mProductInfo[_key]["NeedTime"]);
                int _minuteTime = _leftTime / 60;
                int _secondTime = _leftTime % 60;
                mMatListTime[_i].text = string.Format("{0,2:00}:{1,2:00}", _minuteTime, _secondTime); 

                _baseIndex++;
                if(_baseIndex > mListMaxCount)
                {
                    _baseIndex = 1;
                }
            }

            // Blueprint mode shows no count bar, extra slots, odds bar or material panel.
            mCountBarObj.SetActive(false);
            mAddMaterialObj.SetActive(false);
            mGradePercentObj.SetActive(false);
            mMaterilObj.SetActive(false);

            mBluePrintController.ShowBluePrintOperate(mBluePrintType);
        }
        else if(mSelectIndex == 3) 
        {
            mTitleText.text = LO.UILabelString("Text538");
            mMatListBaseObj.SetActive(true);
            // Seven material entries: 1 to 6 are Mat_<grade>_0N rows for the grade chosen with
            // ButtonActionGrade, and entry 7 is the Energy row with a fixed icon.
            mListMaxCount = 7;

            int _baseIndex = mCurrentIndex;


            List<string> _nameKey = new List<string>();
            _nameKey.Add("Text452");
            _nameKey.Add("Text455");
            _nameKey.Add("Text453");
            _nameKey.Add("Text457");
            _nameKey.Add("Text456");
            _nameKey.Add("Text454");
            _nameKey.Add("Text381");

            // Uses the same five-slot window as the blueprint branch; with mCurrentIndex 1 it
            // shows 1, 2, 3, 6, 7.
            for(int _i = 0; _i < 5; _i++)
            {
                if(_i == 3)
                {
                    _baseIndex = mCurrentIndex - 2;
                    if(_baseIndex == 0)
                    {
                        _baseIndex = mListMaxCount;
                    }
                    else if(_baseIndex < 0)
                    {
                        _baseIndex = mListMaxCount - 1;
                    }
                }
                else if(_i == 4)
                {
                    _baseIndex = mCurrentIndex - 1;
                    if(_baseIndex == 0)
                    {
                        _baseIndex = mListMaxCount;
                    }
                }

                mMatListNameText[_i].text = "<color=#608394FF>" + LO.UILabelString(_nameKey[_baseIndex - 1]) + "</color>";	
                string _imageName = _baseIndex.ToString();

                if(_baseIndex < 7)
                {
                    if(_imageName.Length == 1)
                    {
                        _imageName = "0" + _imageName;
                    }

                    // The material table's ImageName gets an Oper_ prefix for the list icon; for
                    // example, grade B entry 3 reads row Mat_B_03 for both the icon and the time.
                    string _iconImageName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, "Mat_" + mSelectGrade + "_" + _imageName, "ImageName");
                    _iconImageName = "Oper_" + _iconImageName;
                    mMatListImage[_i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(_iconImageName);

                    int _leftTime = int.Parse(mProductInfo["Mat_" + mSelectGrade + "_" + _imageName]["NeedTime"]);
                    int _minuteTime = _leftTime / 60;
                    int _secondTime = _leftTime % 60;
                    mMatListTime[_i].text = string.Format("{0,2:00}:{1,2:00}", _minuteTime, _secondTime);
                }
                else
                {
                    mMatListImage[_i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Oper_material_26");

                    int _leftTime = int.Parse(mProductInfo["Energy"]["NeedTime"]);
                    int _minuteTime = _leftTime / 60;
                    int _secondTime = _leftTime % 60;
                    mMatListTime[_i].text = string.Format("{0,2:00}:{1,2:00}", _minuteTime, _secondTime);
                }

                _baseIndex++;
                if(_baseIndex > mListMaxCount)
                {
                    _baseIndex = 1;
                }
            }

            // Material mode shows the count bar and passes the selected grade to its controller.
            mCountBarObj.SetActive(true);
            mAddMaterialObj.SetActive(false);
            mGradePercentObj.SetActive(false);


            mMaterialController.ShowMaterialOperate(mSelectGrade);
        }
        else if(mSelectIndex == 4)
        {
            // Extra-gear mode is laid out like robot mode: a single fixed entry, no carousel
            // (mListMaxCount 0) and the list-popup button.
            mRobotSeletObj.SetActive(true);

            mTitleText.text = LO.UILabelString("Text992");
            mListBaseObj.SetActive(true);
            mListMaxCount = 0;
            mSlotgObj.SetActive(false);
            mCountBarObj.SetActive(false);

            mListNameText[0].text = LO.UILabelString("Text1212");
            mListImage[0].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Operate_12");				
            int _leftTime = int.Parse(mProductInfo["Gear_EX"]["NeedTime"]);
            int _minuteTime = _leftTime / 60;
            int _secondTime = _leftTime % 60;
            mListTime[0].text = string.Format("{0,2:00}:{1,2:00}", _minuteTime, _secondTime); 

            mAddMaterialObj.SetActive(false);
            mGradePercentObj.SetActive(false);

            mExGearController.ShowExGearOperate();
        }
    }

    /// <summary>
    /// Reads the Robot_01 recipe, where NeedMaterial and MaterialValue are parallel dash-separated
    /// lists (key i needs count i). It shows each material with its grade badge and cover and
    /// records shortages. The final gold check folds everything into mBaseMatSetState and
    /// mShortageGold, and the Per column then sets the base odds.
    /// </summary>
    void RobotSetting()
    {
        string[] _matInfo = mProductInfo["Robot_01"]["NeedMaterial"].Split('-');
        string _needGold = mProductInfo["Robot_01"]["Gold"];
        int _needGoldInt = int.Parse(_needGold);
        mGoldText.text = _needGoldInt.ToString();

        int _gold = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);

        List<int> _needMatCount = new List<int>();
        // _setMat stays true only while every material checked so far is sufficient; after one
        // falls short, later materials can no longer set mBaseMatSetState back to true.
        bool _setMat = true;

        mMakeMatKey = new List<string>();
        string[] _matValue = mProductInfo["Robot_01"]["MaterialValue"].Split('-');

        for(int _i = 0; _i < _matInfo.Length; _i++)
        {
            int _tempInt = int.Parse(_matValue[_i]);

            mMakeMatKey.Add(_matInfo[_i]);
            _needMatCount.Add(_tempInt);
            mMaterialCount[_i].text = "x " + _tempInt.ToString();
            mMaterialImage[_i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, _matInfo[_i], "ImageName"));




            mMaterialGrade[_i].gameObject.SetActive(true);
            // The badge grade comes from the first of C, B or A found anywhere in the key; a key
            // with none of them hides the badge.
            if(_matInfo[_i].Contains("C"))
            {
                mMaterialGrade[_i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeIconImage("C"));

                mMaterialGradeText[_i].text = GradeIconString("C");
            }
            else if(_matInfo[_i].Contains("B"))
            {
                mMaterialGrade[_i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeIconImage("B"));

                mMaterialGradeText[_i].text = GradeIconString("B");
            }
            else if(_matInfo[_i].Contains("A"))
            {
                mMaterialGrade[_i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeIconImage("A"));

                mMaterialGradeText[_i].text = GradeIconString("A");
            }
            else
            {
                mMaterialGrade[_i].gameObject.SetActive(false);
            }

            int _matCount = csGameInfoController.GetGameInfoController().GetMaterialCount(_matInfo[_i]);
            if(_matCount >= _needMatCount[_i] && _setMat != false)
            {
                mBaseMatSetState = true;
                mMaterialCover[_i].SetActive(false);
                mMaterialCountCover[_i].SetActive(false);
            }
            else
            {
                if(_matCount < _needMatCount[_i])
                {
                    mMaterialCover[_i].SetActive(true);
                    mMaterialCountCover[_i].SetActive(true);

                    // Each missing material is recorded once, with the amount still needed; for
                    // example, needing 5 and owning 2 records 3. The grade entry is always C here.
                    if(mShortageMatKey.Contains(_matInfo[_i]) == false)
                    {
                        mShortageMatKey.Add(_matInfo[_i]);
                        int _needCount = _needMatCount[_i] - _matCount;
                        mShortageMatCount.Add(_needCount);
                        mShortageMatGrade.Add("C");
                    }
                }


                _setMat = false;
                mBaseMatSetState = false;
            }
        }


        // Both conditions must hold. A gold shortfall and a material shortfall each set
        // mShortageGold, so that flag alone does not say which one failed.
        if(_gold >= _needGoldInt && mBaseMatSetState == true)
        {
            mBaseMatSetState = true;
            mShortageGold = false;
        }
        else
        {
            mShortageGold = true;
            mBaseMatSetState = false;
        }


        // Per holds three dash-separated percentages for normal, rare and unique, for example
        // 70-25-5.
        string[] _per = mProductInfo["Robot_01"]["Per"].Split('-');
        mGradeNor = float.Parse(_per[0]);
        mGradeRare = float.Parse(_per[1]);
        mGradeUni = float.Parse(_per[2]);

        GradeImageSetting(mGradeNor, mGradeRare, mGradeUni);
    }

    public List<Text> mGradePerText = new List<Text>();
    public List<Image> mGradePerImage = new List<Image>();
    /// <summary>
    /// Shows the three odds with one decimal (70 becomes 70.0%), stores them as the current odds
    /// and draws a stacked bar. Image 0 fills to the normal share and image 1 to everything except
    /// unique. With 70, 25 and 5 the fills are 0.7 and 0.95, so the rare band is the 0.25 between
    /// them.
    /// </summary>
    public void GradeImageSetting(float _nor, float _rare, float _uni)
    {
        mGradePerText[0].text = _nor.ToString("N1") + "%";
        mGradePerText[1].text = _rare.ToString("N1") + "%";
        mGradePerText[2].text = _uni.ToString("N1") + "%";

        mCurrNor = _nor;
        mCurrRare = _rare;
        mCurrUni = _uni;

        float _setNor = _nor * 0.01f;
        float _setRare = _rare * 0.01f;
        float _setUni = _uni * 0.01f;

        mGradePerImage[0].fillAmount = _setNor;
        float _agradeSet = 1f - _setUni;
        mGradePerImage[1].fillAmount = _agradeSet;
    }

    List<string> mSelectMaterialKey = new List<string>();
    public List<string> mNeedMatKey = new List<string>();
    /// <summary>
    /// Tracks which material keys the extra slots use. It first drops _remove (for a slot being
    /// replaced or cleared), then returns true if _key is already taken. Otherwise it adds _key
    /// when _add is set and returns false. PlusItemAdd ignores the result.
    /// </summary>
    public bool CheckSelectMaterialKey(string _key, bool _add = false, string _remove = "")
    {
        if(_remove != string.Empty)
        {
            mSelectMaterialKey.Remove(_remove);
        }

        if(mSelectMaterialKey.Contains(_key) == true)
        {
            return true;
        }

        if(_add == true)
        {
            mSelectMaterialKey.Add(_key);
        }

        return false;
    }



    /// <summary>
    /// Returns the count placed in the first extra slot that holds _mat, or 0 when neither slot has
    /// it; the count is stored as a string and parsed back.
    /// </summary>
    public int SelectMaterialCount(string _mat)
    {
        foreach(string _key in mPlusMatInfo.Keys)
        {
            if(mPlusMatInfo[_key]["Key"] == _mat)
            {
                return int.Parse(mPlusMatInfo[_key]["Count"]);
            }
        }
        return 0;
    }


    /// <summary>
    /// Extra-material slots keyed PlusInfo_0 and PlusInfo_1, each mapping Key, Count, Rare, Uni and
    /// Type to strings. A slot's key is present only while that slot is filled.
    /// </summary>
    public Dictionary<string, Dictionary<string, string>> mPlusMatInfo = new Dictionary<string, Dictionary<string, string>>();
    public List<Image> mPlusMaterialImage = new List<Image>();
    public List<GameObject> mPlusMatObj = new List<GameObject>();
    public List<GameObject> mMaterialCover = new List<GameObject>();
    public List<GameObject> mMaterialCountCover = new List<GameObject>();
    /// <summary>
    /// Material grade for mode 3 (B at start, then whatever ButtonActionGrade receives) and
    /// blueprint type for mode 2 (Robot, or what ButtonActionBlueType sets).
    /// </summary>
    string mSelectGrade = "B";
    string mBluePrintType = "Robot";
    /// <summary>
    /// Fills, replaces or clears the extra slot mSelectPlusIndex, then recomputes the odds. A
    /// positive _count fills the slot or replaces its material, sets its icon and count in UI slot
    /// mSelectPlusIndex + 3, and adds each filled slot's Rare and Uni to the base odds. A zero or
    /// negative count clears the slot; the slot must already be filled, because its old key is read
    /// from mPlusMatInfo first.
    /// </summary>
    public void PlusItemAdd(string _key, int _count, float _rare, float _uni, string _type)
    {
        if(_count > 0)
        {
            mPlusMaterialImage[mSelectPlusIndex].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_ItemBg");

            mPlusMatObj[mSelectPlusIndex].SetActive(true);
            // A new slot registers its key, stores its details and sets its grade badge. The
            // replace branch below swaps the key in mSelectMaterialKey in one call by removing the
            // old key first.
            if(mPlusMatInfo.ContainsKey("PlusInfo_" + mSelectPlusIndex.ToString()) == false)
            {
                CheckSelectMaterialKey(_key, true);

                Dictionary<string, string> _plusInfo = new Dictionary<string, string>();
                _plusInfo.Add("Key", _key);
                _plusInfo.Add("Count", _count.ToString());
                _plusInfo.Add("Rare", _rare.ToString());
                _plusInfo.Add("Uni", _uni.ToString());
                _plusInfo.Add("Type", _type);

                mPlusMatInfo.Add("PlusInfo_" + mSelectPlusIndex.ToString(), _plusInfo);



                mMaterialGrade[mSelectPlusIndex + 3].gameObject.SetActive(true);
                if(_key.Contains("C"))
                {
                    mMaterialGrade[mSelectPlusIndex + 3].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeIconImage("C"));
                    mMaterialGradeText[mSelectPlusIndex + 3].text = GradeIconString("C");
                }
                else if(_key.Contains("B"))
                {
                    mMaterialGrade[mSelectPlusIndex + 3].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeIconImage("B"));
                    mMaterialGradeText[mSelectPlusIndex + 3].text = GradeIconString("B");
                }
                else if(_key.Contains("A"))
                {
                    mMaterialGrade[mSelectPlusIndex + 3].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeIconImage("A"));
                    mMaterialGradeText[mSelectPlusIndex + 3].text = GradeIconString("A");
                }
                else
                {
                    mMaterialGrade[mSelectPlusIndex + 3].gameObject.SetActive(false);
                }
            }
            else
            {
                CheckSelectMaterialKey(_key, true, mPlusMatInfo["PlusInfo_" + mSelectPlusIndex.ToString()]["Key"]);

                Dictionary<string, string> _plusInfo = new Dictionary<string, string>();
                _plusInfo.Add("Key", _key);
                _plusInfo.Add("Count", _count.ToString());
                _plusInfo.Add("Rare", _rare.ToString());
                _plusInfo.Add("Uni", _uni.ToString());
                _plusInfo.Add("Type", _type);

                mPlusMatInfo["PlusInfo_" + mSelectPlusIndex.ToString()] = _plusInfo;
            }

            mMaterialImage[mSelectPlusIndex + 3].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, _key, "ImageName"));
            mMaterialCount[mSelectPlusIndex + 3].text = "x" + _count.ToString();

            // Odds are rebuilt from the base values each time instead of adjusted, so replacing a
            // material does not add its bonus twice; for example, base rare 20 plus slots of 3 and
            // 2 gives 25.
            mCurrRare = mGradeRare;
            mCurrUni = mGradeUni;
            for(int _i = 0; _i < 2; _i++)
            {
                if(mPlusMatInfo.ContainsKey("PlusInfo_" + _i.ToString()))
                {
                    float _rareTemp = float.Parse(mPlusMatInfo["PlusInfo_" + _i.ToString()]["Rare"]);
                    float _uniTemp = float.Parse(mPlusMatInfo["PlusInfo_" + _i.ToString()]["Uni"]);

                    mCurrRare += _rareTemp;
                    mCurrUni += _uniTemp;
                }
            }

            // In robot mode, a material whose RobType is not None is saved in csPlayerSecure under
            // the slot's key, with its count prefixed by Count_. RefreshList and clearing the slot
            // reset these values.
            if(mSelectIndex == 0)
            {
                string _matType = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, _key, "RobType");
                if(_matType.Equals("None") == false)
                {
                    csPlayerSecure.GetInstance().SetString("Operate_Robot_Add_Key_" + mSelectPlusIndex.ToString(), _key);
                    csPlayerSecure.GetInstance().SetString("Operate_Robot_Add_Count_" + mSelectPlusIndex.ToString(), "Count_" + _count.ToString());
                }
            }
        }
        else
        {
            mMaterialGrade[mSelectPlusIndex + 3].gameObject.SetActive(false);

            // The old key must be read before the Remove below, because that entry is the only
            // record of which key to release.
            CheckSelectMaterialKey(_key, false, mPlusMatInfo["PlusInfo_" + mSelectPlusIndex.ToString()]["Key"]);

            mCurrRare = mGradeRare;
            mCurrUni = mGradeUni;
            mPlusMatInfo.Remove("PlusInfo_" + mSelectPlusIndex.ToString());

            for(int _i = 0; _i < 2; _i++)
            {
                if(mPlusMatInfo.ContainsKey("PlusInfo_" + _i.ToString()))
                {
                    float _rareTemp = float.Parse(mPlusMatInfo["PlusInfo_" + _i.ToString()]["Rare"]);
                    float _uniTemp = float.Parse(mPlusMatInfo["PlusInfo_" + _i.ToString()]["Uni"]);

                    mCurrRare += _rareTemp;
                    mCurrUni += _uniTemp;
                }
            }

            mPlusMaterialImage[mSelectPlusIndex].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Plus2");
            mPlusMatObj[mSelectPlusIndex].SetActive(false);

            // Clearing always wipes this slot's stored values, in every mode.
            csPlayerSecure.GetInstance().SetString("Operate_Robot_Add_Key_" + mSelectPlusIndex.ToString(), string.Empty);
            csPlayerSecure.GetInstance().SetString("Operate_Robot_Add_Count_" + mSelectPlusIndex.ToString(), string.Empty);
        }

        // Normal is what the current rare and unique totals leave of 100.
        float _nor = 100 - (mCurrRare + mCurrUni);


        GradeImageSetting(_nor, mCurrRare, mCurrUni);
    }

    /// <summary>
    /// Starts production for the current mode. Outside the tutorial it runs the mode's operate
    /// step; when mBaseMatSetState is false it explains why instead. Blueprint mode gets a message,
    /// and other modes open the shortage sale popup if shortages were recorded, or show a message
    /// otherwise. In the tutorial only step T_2_13 does anything.
    /// </summary>
    public void ButtonActionOperate()
    {
        csSoundDelegater.PlayEffect("Button00");
        if(csPlayGameController.GetPlayGameController().GetTutorialState() == false)
        {
            if(mBaseMatSetState == true)
            {
                if(mSelectIndex == 0)
                {
                    // Robot mode reads the recipe again from the table and spends its materials,
                    // then spends each filled extra slot. Keys containing S go through SubCoreInfo
                    // and all others through SubMaterialInfo.
                    string[] _matInfo = mProductInfo["Robot_01"]["NeedMaterial"].Split('-');
                    string[] _matValue = mProductInfo["Robot_01"]["MaterialValue"].Split('-');
                    for(int _i = 0; _i < _matInfo.Length; _i++)
                    {
                        int _tempInt = int.Parse(_matValue[_i]);
                        csGameInfoController.GetGameInfoController().SubMaterialInfo(_matInfo[_i], _tempInt);
                    }

                    if(mPlusMatInfo.Count > 0)
                    {
                        for(int _j = 0; _j < 2; _j++)
                        {
                            if(mPlusMatInfo.ContainsKey("PlusInfo_" + _j.ToString()))
                            {
                                if(mPlusMatInfo["PlusInfo_" + _j.ToString()]["Key"].Contains("S"))
                                {
                                    csGameInfoController.GetGameInfoController().SubCoreInfo(mPlusMatInfo["PlusInfo_" + _j.ToString()]["Key"], int.Parse(mPlusMatInfo["PlusInfo_" + _j.ToString()]["Count"]));
                                }
                                else
                                {
                                    csGameInfoController.GetGameInfoController().SubMaterialInfo(mPlusMatInfo["PlusInfo_" + _j.ToString()]["Key"], int.Parse(mPlusMatInfo["PlusInfo_" + _j.ToString()]["Count"]));
                                }
                            }
                        }
                    }

                    // The device value is the fraction of time removed, rounded up: a 600-second
                    // recipe with 0.25 loses 150 and runs 450, and a 125-second one loses 31.25,
                    // rounded up to 32, and runs 93. A value of 0 or less keeps the table time.
                    string _time = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Product, "Robot_01", "NeedTime");
                    float _productTimeDown = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_3");
                    if(_productTimeDown > 0f)
                    {
                        int _baseTime = int.Parse(_time);
                        _baseTime -= (int)Mathf.Ceil(_productTimeDown * _baseTime);
                        _time = _baseTime.ToString();
                    }

                    // The cost is read back from mGoldText, which RobotSetting filled from the
                    // Gold column, so the charge matches the label.
                    int _gold = int.Parse(mGoldText.text);
                    csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, _gold);
                    // The production is saved as prefixed strings (Time_ for times, Per_ for
                    // odds), with the start time from the timer utility and zero elapsed time. The
                    // saved odds are the current ones, extras included.
                    csPlayerSecure.GetInstance().SetString("ProductRobotState", "Y");
                    csPlayerSecure.GetInstance().SetString("ProductRobotEndTime", "Time_" + _time);

                    int _currTime = csTimerCheckedUtill.GetTimerUtill().GetTime();
                    csPlayerSecure.GetInstance().SetString("ProductRobotStartTime", "Time_" + _currTime.ToString());
                    csPlayerSecure.GetInstance().SetString("ProductRobotIngTime", "Time_0");
                    csPlayerSecure.GetInstance().SetString("ProductRobotNorPer", "Per_" + mCurrNor.ToString());
                    csPlayerSecure.GetInstance().SetString("ProductRobotRarePer", "Per_" + mCurrRare.ToString());
                    csPlayerSecure.GetInstance().SetString("ProductRobotUniPer", "Per_" + mCurrUni.ToString());

                    // Returns to the product screen once production has started.
                    ButtonActionBack();
                }
                else if(mSelectIndex == 1)
                {
                    mGearController.ButtonActionOperate();
                }
                else if(mSelectIndex == 2)
                {
                    mBluePrintController.ButtonActionOperate();
                }
                else if(mSelectIndex == 3)
                {
                    mMaterialController.ButtonActionOperate();
                }
                else if(mSelectIndex == 4)
                {
                    mExGearController.ButtonActionOperate();
                }
            }
            else
            {
                if(mSelectIndex == 2)
                {
                    if(mShortageGold == true)
                    {
                        csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1265"), 3f);
                    }
                    else
                    {
                        csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1383"), 3f);
                    }
                }
                else
                {
                    if(mShortageMatKey.Count > 0)
                    {
                        // Shortages become a map from key to [key, missing count, grade] for the
                        // sale popup, passed along with the full recipe key list. Add throws on a
                        // duplicate key, which RobotSetting avoids by recording each key once.
                        Dictionary<string, List<string>> _info = new Dictionary<string, List<string>>();

                        for(int _i = 0; _i < mShortageMatKey.Count; _i++)
                        {
                            List<string> _tempList = new List<string>();
                            _tempList.Add(mShortageMatKey[_i]);
                            _tempList.Add(mShortageMatCount[_i].ToString());
                            _tempList.Add(mShortageMatGrade[_i]);
                            _info.Add(mShortageMatKey[_i], _tempList);
                        }

                        mMatSalePopup.ShowMatSale(_info, mMakeMatKey);
                    }
                    else
                    {
                        if(mShortageGold == true)
                        {
                            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1265"), 3f);
                        }
                        else
                        {
                            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1383"), 3f);
                        }
                    }
                }
            }
        }
        else
        {
            // The tutorial run saves the robot production with the unreduced table time and takes
            // no materials or gold. It marks ProduceTuto as Ing and closes through the tutorial
            // path.
            if(csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex == "T_2_13")
            {
                string _time = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Product, "Robot_01", "NeedTime");
                csPlayerSecure.GetInstance().SetString("ProductRobotState", "Y");
                csPlayerSecure.GetInstance().SetString("ProductRobotEndTime", "Time_" + _time);

                int _currTime = csTimerCheckedUtill.GetTimerUtill().GetTime();
                csPlayerSecure.GetInstance().SetString("ProductRobotStartTime", "Time_" + _currTime.ToString());
                csPlayerSecure.GetInstance().SetString("ProductRobotIngTime", "Time_0");
                csPlayerSecure.GetInstance().SetString("ProduceTuto", "Ing");
                ButtonActionBack(true);
            }
        }
    }

    /// <summary>
    /// Moves both list roots with the finger; the offset is the current pointer x minus the x
    /// recorded on TouchBegan. A negative offset (drag left) leads to the next entry and a positive
    /// one to the previous entry.
    /// </summary>
    void ScrollDrag()
    {
        float _changePosX = 0f;
        _changePosX = Input.mousePosition.x;
        _changePosX -= mStartPosX;

        Vector3 _setPos = mListBaseObj.transform.localPosition;
        _setPos.x = _changePosX;
        mListBaseObj.transform.localPosition = _setPos;
        mMatListBaseObj.transform.localPosition = _setPos;

        if(_changePosX < 0)
        {
            mDirState = false;
        }
        else
        {
            mDirState = true;
        }

        // The threshold is a sixth of the screen width, divided as integers before it becomes a
        // float; for example, 1080 pixels gives 180. Crossing it commits a list change and starts
        // the return move.
        float fDis = Screen.width / 6;
        if(_changePosX >= fDis || _changePosX <= -fDis)
        {
            mChangeState = true;					

            mMoveState = true;
            mDragState = false;

            if(mMatListAnim.gameObject.activeSelf == true)
            {
                mMatListAnim.SetTrigger("on");
            }
            else if(mListAnim.gameObject.activeSelf == true)
            {
                mListAnim.SetTrigger("on");
            }
        }

        // Runs only while still dragging. When no touches remain, the drag ends below the
        // threshold and the list returns without changing entry. After a committed change
        // mDragState is already false, so this part is skipped.
        if(mDragState == true)
        {
            int _count = Input.touchCount;
            if(_count <= 0)
            {
                mChangeState = false;
                mMoveState = true;
                mDragState = false;

                if(mMatListAnim.gameObject.activeSelf == true)
                {
                    mMatListAnim.SetTrigger("on");
                }
                else if(mListAnim.gameObject.activeSelf == true)
                {
                    mListAnim.SetTrigger("on");
                }
            }
        }
    }

    /// <summary>
    /// Puts both list roots back at the origin in one frame, so the distance check that follows
    /// passes at once. Move state ends, and if the drag crossed the threshold ListNextChange
    /// advances. Both branches do the same work for whichever list is visible.
    /// </summary>
    void MoveList()
    {
        if(mListBaseObj.activeSelf == true)
        {	
            Vector3 _basePos = Vector3.zero;
            mListBaseObj.transform.localPosition = _basePos;
            mMatListBaseObj.transform.localPosition = _basePos;

            float _moveLen = Vector2.Distance(mListBaseObj.transform.localPosition, _basePos);				
            if(_moveLen < 0.02f)
            {
                mMoveState = false;
                if(mChangeState == true)
                {					
                    ListNextChange();
                }
            }
        }
        else
        {
            Vector3 _basePos = Vector3.zero;
            mMatListBaseObj.transform.localPosition = _basePos;
            mListBaseObj.transform.localPosition = _basePos;

            float _moveLen = Vector2.Distance(mMatListBaseObj.transform.localPosition, _basePos);				
            if(_moveLen < 0.02f)
            {
                mMoveState = false;
                if(mChangeState == true)
                {					
                    ListNextChange();
                }
            }
        }
    }

    /// <summary>
    /// Clears mChangeState first so the change runs only once. It steps back when mDirState is true
    /// and forward otherwise, then wraps: stepping back from 1 goes to mListMaxCount, and stepping
    /// forward from mListMaxCount goes to 1. RefreshList then redraws the window.
    /// </summary>
    void ListNextChange()
    {
        mChangeState = false;
        if(mDirState)
        {
            mCurrentIndex--;
        }
        else
        {
            mCurrentIndex++;
        }

        if(mCurrentIndex < 1)
        {
            mCurrentIndex = mListMaxCount;
        }
        else if(mCurrentIndex > mListMaxCount)
        {
            mCurrentIndex = 1;
        }

        RefreshList();
    }

    /// <summary>
    /// Handles TouchBegan for modes 1 to 3 outside the tutorial while the material picker is
    /// hidden. The start x and the drag trigger are set only when no drag is active, so repeated
    /// events during a drag keep the original start point.
    /// </summary>
    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        if(_tag == "TouchBegan" && mSelectIndex != 0 && mSelectIndex != 4 && csPlayGameController.GetPlayGameController().GetTutorialState() == false)
        {
            if(mMaterialPopup.gameObject.activeSelf == false)
            {
                if(mDragState == false)
                {
                    mStartPosX = Input.mousePosition.x;

                    mMatListAnim.SetTrigger("drag");
                }

                mDragState = true;
            }
        }
    }

    /// <summary>
    /// Closes the topmost open layer first, in this order: sale popup, material picker, info popup,
    /// robot list, extra-gear list. Only when none of them is open does the base class close the
    /// popup itself.
    /// </summary>
    public override void ButtonActionClose(bool _popup = false)
    {
        if(mMatSalePopup.gameObject.activeSelf == true)
        {
            mMatSalePopup.ButtonActionClose();
        }
        else if(mMaterialPopup.gameObject.activeSelf == true)
        {
            mMaterialPopup.ButtonActionClose();
        }
        else if(mMatInfoPopup.gameObject.activeSelf == true)
        {
            mMatInfoPopup.ButtonActionClose();
        }
        else if(mRobotListPopup.activeSelf == true)
        {
            csSoundDelegater.PlayEffect("Button00");
            mRobotListPopup.SetActive(false);
        }
        else if(mExGearListPopup.activeSelf == true)
        {
            csSoundDelegater.PlayEffect("Button00");
            mExGearListPopup.SetActive(false);
        }
        else
        {
            base.ButtonActionClose(_popup);
        }
    }

    /// <summary>
    /// mSelectPlusIndex is set in both branches because PlusItemAdd writes to that slot. An empty
    /// slot opens the picker with the recipe keys, and a filled one is cleared with count 0. In the
    /// tutorial, only step T_2_7 advances.
    /// </summary>
    public void ButtonActionPlusFirst()
    {
        csSoundDelegater.PlayEffect("Button00");

        if(csPlayGameController.GetPlayGameController().GetTutorialState() == false)
        {
            if(mPlusMatInfo.ContainsKey("PlusInfo_0") == false)
            {
                mSelectPlusIndex = 0;
                mMaterialPopup.ShowPopup(mMakeMatKey);
            }
            else
            {
                mSelectPlusIndex = 0;
                PlusItemAdd(string.Empty, 0, 0f, 0f, string.Empty);
            }
        }
        else
        {
            if(csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex == "T_2_7")
            {
                csPlayGameController.GetPlayGameController().mTutorialController.ButtonActionNext();
            }
        }
    }

    /// <summary>
    /// Same behaviour as ButtonActionPlusFirst, for slot 1.
    /// </summary>
    public void ButtonActionPlusSecond()
    {
        csSoundDelegater.PlayEffect("Button00");

        if(csPlayGameController.GetPlayGameController().GetTutorialState() == false)
        {
            if(mPlusMatInfo.ContainsKey("PlusInfo_1") == false)
            {
                mSelectPlusIndex = 1;
                mMaterialPopup.ShowPopup(mMakeMatKey);
            }
            else
            {
                mSelectPlusIndex = 1;
                PlusItemAdd(string.Empty, 0, 0f, 0f, string.Empty);
            }
        }
        else
        {
            if(csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex == "T_2_7")
            {
                csPlayGameController.GetPlayGameController().mTutorialController.ButtonActionNext();
            }
        }
    }

    /// <summary>
    /// Outside the tutorial it stores the grade and swaps the B and A button covers. The list is
    /// redrawn in either case, which also resets the extra slots.
    /// </summary>
    public void ButtonActionGrade(string _grade)
    {
        if(csPlayGameController.GetPlayGameController().GetTutorialState() == false)
        {
            csSoundDelegater.PlayEffect("Button00");
            mSelectGrade = _grade;

            if(_grade == "B")
            {
                mBGradeButtonCover.SetActive(false);
                mAGradeButtonCover.SetActive(true);
            }
            else
            {
                mBGradeButtonCover.SetActive(true);
                mAGradeButtonCover.SetActive(false);
            }
        }

        RefreshList();
    }

    /// <summary>
    /// Resets to entry 1 because robot and gear blueprints wrap over different counts (21 and 24),
    /// so an index taken from one type could be out of range in the other.
    /// </summary>
    public void ButtonActionBlueType(string _type)
    {
        csSoundDelegater.PlayEffect("Button00");
        mBluePrintType = _type;
        mCurrentIndex = 1;
        RefreshList();
    }

    /// <summary>
    /// Only modes 0 and 4 have a list popup; in other modes the button just plays the sound.
    /// </summary>
    public void ButtonActionRobotList()
    {
        csSoundDelegater.PlayEffect("Button00");
        if(mSelectIndex == 0)
        {
            mRobotListPopup.SetActive(true);
        }
        else if(mSelectIndex == 4)
        {
            mExGearListPopup.SetActive(true);
        }
    }

    /// <summary>
    /// Maps a grade letter to its badge sprite name, from C at the bottom to S at the top; any
    /// other value gives an empty string.
    /// </summary>
    public string GradeIconImage(string _grade)
    {
        string _returnValue = string.Empty;
        if(_grade == "C")
        {
            _returnValue = "Ui_Icon_Chara_Grade1";
        }
        else if(_grade == "B")
        {
            _returnValue = "Ui_Icon_Chara_Grade2";
        }
        else if(_grade == "A")
        {
            _returnValue = "Ui_Icon_Chara_Grade3";
        }
        else if(_grade == "S")
        {
            _returnValue = "Ui_Icon_Chara_Grade4";
        }

        return _returnValue;
    }

    /// <summary>
    /// Badge label for a grade: C gives N, B gives R, A gives U and S stays S; any other value
    /// gives an empty string.
    /// </summary>
    public string GradeIconString(string _grade)
    {
        if(_grade == "C")
        {
            return "N";
        }
        else if(_grade == "B")
        {
            return "R";
        }
        else if(_grade == "A")
        {
            return "U";
        }
        else if(_grade == "S")
        {
            return "S";
        }

        return string.Empty;
    }

    /// <summary>
    /// Ignores indices past the end of the recipe list. Keys containing S are shown as Core and all
    /// others as Mat, using the material table row for that key.
    /// </summary>
    public void ButtonActionMatInfoPopup(int _index)
    {
        if(mMakeMatKey.Count > _index)
        {
            csSoundDelegater.PlayEffect("Button00");

            string _infoType = "Mat";
            if(mMakeMatKey[_index].Contains("SS") || mMakeMatKey[_index].Contains("S"))
            {
                _infoType = "Core";
            }

            mMatInfoPopup.ShowInfo(csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Material, mMakeMatKey[_index]), _infoType);
        }
    }





    /// <summary>
    /// Both buttons are handed to the tutorial controller in ShowPopup.
    /// </summary>
    public GameObject mTuto_PlusMatButton;
    public GameObject mTuto_OperButton;

    /// <summary>
    /// During the tutorial it closes only when called with _tuto, and first advances the tutorial
    /// if it is at step T_2_13; outside the tutorial it closes normally.
    /// </summary>
    public void ButtonActionClosed(bool _tuto = false)
    {
        if(csPlayGameController.GetPlayGameController().GetTutorialState() == true)
        {                
            if(_tuto == true)
            {
                if(csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex == "T_2_13")
                {
                    csPlayGameController.GetPlayGameController().mTutorialController.ButtonActionNext();
                }

                ButtonActionClose();
            }
        }
        else
        {
            ButtonActionClose();
        }
    }

    /// <summary>
    /// Outside the tutorial it shows the product screen and closes. In the tutorial only the _tuto
    /// call from ButtonActionOperate does this, going through ButtonActionClosed so the tutorial
    /// step advances.
    /// </summary>
    public void ButtonActionBack(bool _tuto = false)
    {
        if(csPlayGameController.GetPlayGameController().GetTutorialState() == false)
        {
            csPlayGameController.GetPlayGameController().ButtonActionShowProduct();			
            ButtonActionClose();
        }
        else
        {            
            if(_tuto == true)
            {
                csPlayGameController.GetPlayGameController().ButtonActionShowProduct();
                ButtonActionClosed(true);
            }
        }
    }
}
