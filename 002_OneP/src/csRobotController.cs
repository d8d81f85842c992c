/*
 * Keeps track of the robots placed in battle, limits how many may be out at once and adds up their
 * attack. CreateRobotContainer turns away a key already in play or a full roster. CreateRobot then
 * charges energy, spawns the prefab and records the robot both in a list and in a dictionary
 * indexed by key. RemoveRobot takes it out of both and destroys the object. The cap starts at 3
 * and grows by one for each opened map, and every roster change refreshes the count label.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class csRobotController : csEventListener
{
	/// <summary>
	/// Cached instance, filled on first use by GetRobotController from the component on the play
	/// game controller's object.
	/// </summary>
	public static csRobotController _instance = null;

    public GameObject mFieldContainer = null;
    public GameObject mDefcaulFieldContainer = null;

    public Dictionary<string, GameObject> mRobotDicContainer = new Dictionary<string, GameObject>();
    public List<GameObject> mRobotContainer = new List<GameObject>();
  
    /// <summary>
    /// Reset to 3 and recomputed by RefreshMaxBattleCount each time the component is enabled.
    /// </summary>
    private int mMaxBattleRobotCount = 3;

    public Text mRobotBattelCountText;
    public Text mRobotMaxBattleCount;

    public bool mIsGoldTypeBattle = false;

    private void Destroy()
    {
        _instance = null;
    }

	/// <summary>
	/// Returns null if the instance is not yet cached and no play game controller exists; the
	/// lookup is tried again on the next call.
	/// </summary>
	public static csRobotController GetRobotController()
	{
		if (_instance == null) {
            csPlayGameController tempPlayGameController = csPlayGameController.GetPlayGameController();
            if(tempPlayGameController != null)
            {
                _instance = tempPlayGameController.gameObject.GetComponent<csRobotController>();
            }		
		}
		return _instance;
	}

    private void OnEnable()
    {
        RefreshMaxBattleCount();
    }

    public void RefreshBattleCount()
    {
        mRobotBattelCountText.text = mRobotContainer.Count.ToString();
        mRobotMaxBattleCount.text = "/" + mMaxBattleRobotCount.ToString();
    }

    /// <summary>
    /// Shows a given string in place of the real roster size, next to the current cap.
    /// </summary>
    public void TutorialBattleCount(string _count)
    {
        mRobotBattelCountText.text = _count;
        mRobotMaxBattleCount.text = "/" + mMaxBattleRobotCount.ToString();
    }

    public void RefreshMaxBattleCount()
    {
        mMaxBattleRobotCount = 3;

        int tempMoreCount = 0;
       
        // Checks the stored open states of maps 02 to 04, so at most three more slots: with maps
        // 02 and 03 set to "Y", the cap becomes 5.
        for (int i = 2; i < 5; ++i)
        {
            string tempMapOpenState = csPlayerSecure.GetInstance().GetString("MapOpenState_0" + i.ToString());
            if (tempMapOpenState == "Y")
            {
                tempMoreCount++;
            }
        }
        mMaxBattleRobotCount += tempMoreCount;

        if(mMaxBattleRobotCount > 6)
        {
            mMaxBattleRobotCount = 6;
        }

        RefreshBattleCount();
    }


    /// <summary>
    /// A key already in the dictionary fails without a popup. A full roster shows a popup and
    /// returns false.
    /// </summary>
    public bool CreateRobotContainer(string _robotKey, Vector3 _pos, bool _story = false)
    {
        if (mRobotDicContainer.ContainsKey(_robotKey) == true)
        {
            return false;
        }
        else
        {
            if (mRobotContainer.Count < mMaxBattleRobotCount)
            {
                return CreateRobot(_robotKey, _pos, _story);
            }
            {
                csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1079"), 3.0f);
                return false;
            }
        }
    }

    /// <summary>
    /// True once the roster has reached or passed the cap.
    /// </summary>
    public bool BattleRobotMaxState()
    {
        if (mRobotContainer.Count < mMaxBattleRobotCount)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public bool CreateRobot(string _robotKey, Vector3 _pos, bool _story = false)
    {
        string tempRobotKey = csGameInfoController.GetGameInfoController().GetRobotInfo(_robotKey, "Key");
        string tempRobotXmlKey = tempRobotKey;

        string tempGradeString = "Grade";
        string tempGrade = csGameInfoController.GetGameInfoController().GetRobotInfo(_robotKey, tempGradeString);
       
        // Inserts "_" plus the grade after the fourth character: a key "ABCDxyz" with grade "3"
        // becomes "ABCD_3xyz", which is the key looked up in the robot table.
        tempRobotXmlKey = tempRobotXmlKey.Insert(4, "_" + tempGrade);

        string tempEnergyValueKey = "EnergyValue";
        int tempEnergyValue = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, tempRobotXmlKey, tempEnergyValueKey));
        // Device에 의한 에너지 변화
        float tempDeviceEnergyValue = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_2");

        // The device value works as a fraction of the cost, rounded up: a cost of 25 with value
        // 0.1 gives Ceil(2.5) = 3, so 22 is charged.
        if (tempDeviceEnergyValue > 0.0f)
        {
            tempDeviceEnergyValue = Mathf.Ceil(tempDeviceEnergyValue * tempEnergyValue);

            tempEnergyValue = tempEnergyValue - (int)tempDeviceEnergyValue;
        }

        if (_story == true)
        {
            tempEnergyValue = 0;
        }

        // A result of 0 means the energy was taken. Any other value leads to the charge popup.
        int tempEnergyResultCode = csPlayGameController.GetPlayGameController().SubEnergy(tempEnergyValue, true);

        if (tempEnergyResultCode == 0)
        {
            string tempObjName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, tempRobotXmlKey, "ObjName");
            GameObject tempRobotObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(tempObjName, "Hero");

            tempRobotObj.transform.parent = mDefcaulFieldContainer.transform;

            tempRobotObj.transform.localScale = Vector3.one;
            tempRobotObj.transform.position = _pos;
            // Named from the roster size before the add, so the first robot is ROBOT_0.
            tempRobotObj.name = "ROBOT_" + mRobotContainer.Count.ToString();

            csRobotBase tempRobotBase = tempRobotObj.GetComponent<csRobotBase>();
            tempRobotBase.InitData(tempRobotKey, tempRobotXmlKey, tempGrade);

            mRobotContainer.Add(tempRobotObj);
            // Stored under the caller's key, which CreateRobotContainer checks to block
            // duplicates.
            mRobotDicContainer.Add(_robotKey, tempRobotObj);

            RefreshBattleCount();

            


            csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[0].RobotBattleStart(tempRobotBase);

            // Story spawns cost nothing, so the floating energy label is only shown for paid
            // spawns.
            if (_story == false)
            {
                GameObject tempDamageLabelObj = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_Robot_SubEnergy);

                tempDamageLabelObj.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
                tempDamageLabelObj.transform.localScale = Vector3.one;
                tempDamageLabelObj.GetComponent<csDamageLabelBase>().SettingData(tempRobotBase.RobotHeightPos(), "-" + tempEnergyValue.ToString(), false, false, string.Empty, 0.6f);
            }

            if (_robotKey == "Robo_101")
            {
                mIsGoldTypeBattle = true;

                // The guide popup shows only the first time; the stored "Y" flag stops it from
                // showing again.
                string tempRobot101GuideState = csPlayerSecure.GetInstance().GetString("Robo_101_GuideState");
                if (tempRobot101GuideState != "Y")
                {
                    // 가이드
                    csPlayGameController.GetPlayGameController().mPopupController.ShowPopupGuide(10);

                    csPlayerSecure.GetInstance().SetString("Robo_101_GuideState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
                }             
            }

            return true;
        }
        else
        {
            // A positive result code is rounded up to the next multiple of ten before it is shown:
            // 23 gives 2 + 1 = 3, then 30; 40 stays 40.
            float tempFloat = tempEnergyResultCode % 10.0f;
            
            if(tempFloat > 0.0f)
            {
                int tempInt = tempEnergyResultCode / 10;
                tempInt = tempInt + 1;

                tempEnergyResultCode = tempInt * 10;
            }
            // 부족한 에너지 
            csPlayGameController.GetPlayGameController().mPopupController.ShowPopupEnergyCharge(tempEnergyResultCode);
            return false;
        }
    }

    /// <summary>
    /// The dictionary entry is removed under the component's mRobotKey, and the list entry under
    /// the object itself. Without a csRobotBase, only the list entry is removed.
    /// </summary>
    public void RemoveRobot(GameObject _robot)
    {
        csRobotBase tempCom = _robot.GetComponent<csRobotBase>();
        if(tempCom != null)
        {
            string tempRobotPid = tempCom.mRobotKey;
            mRobotDicContainer.Remove(tempRobotPid);
        }        
        mRobotContainer.Remove(_robot);
        Destroy(_robot);

        RefreshBattleCount();
    }

    public GameObject GetRobotObjectFromPid(string _robotPid)
    {
        if(mRobotDicContainer.ContainsKey(_robotPid))
        {
            return mRobotDicContainer[_robotPid];
        }
        return null;
    }

    /// <summary>
    /// Each bonus is computed from the running total, so order matters: the skill base bonus uses
    /// raw mPower, the device bonus uses power plus that bonus, and the skill plus bonus uses both.
    /// The sum covers every robot in the list.
    /// </summary>
    public int AllRobotAttack()
    {
        int tempAttackSum = 0;
        for (int i = 0; i < mRobotContainer.Count; ++i)
        {
            csRobotBase tempRobotCom = mRobotContainer[i].GetComponent<csRobotBase>();

            int tempAttack = tempRobotCom.mPower;

            // 스킬에 의한 기본 공력
            tempAttack = tempAttack + tempRobotCom.SkillBasicAttackAdd(tempRobotCom.mPower);   // 각 스킬에서의 공력 추가

            // 장치에 의한 기본 공력
            tempAttack = tempAttack + tempRobotCom.DeviceAttackAdd(tempAttack);                    // 장치의 공력 추가

            // 스킬에 의한 전처리 가만 계산
            tempAttack = tempAttack + tempRobotCom.SkillPlusAttackAdd(tempAttack);                 // 각 스킬에서의 공력 추가

            tempAttackSum = tempAttackSum + tempAttack;
        }
        return tempAttackSum;
    }

    /// <summary>
    /// Shows or hides each robot's skill 1-4 target marker, skipping missing objects, components or
    /// markers.
    /// </summary>
    public void RobotSkill_1_4_Target(bool _state)
    {
        for (int i = 0; i < mRobotContainer.Count; ++i)
        {
            if (mRobotContainer[i] != null)
            {
                csRobotBase tempRobotBase = mRobotContainer[i].GetComponent<csRobotBase>();
                if (tempRobotBase != null)
                {
                    if (tempRobotBase.mSkill_1_4_Target != null)
                    {
                        tempRobotBase.mSkill_1_4_Target.SetActive(_state);
                    }
                }
            }
        }
    }
}
