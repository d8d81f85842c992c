/*
 * Turns the player's purchased device upgrades into gameplay effects. RefreshDevice reads the 24
 * Device_X_Y keys from csPlayerSecure. For each key marked "Play", DeviceValueSet combines the
 * stored level with table values into fields that other systems read through GetDeviceValue,
 * GetEnergyAdd and GetCoolTime. Some devices start self-repeating timed actions on robots. Four of
 * them (Device_1_4, 2_4, 3_4 and 6_4) are button skills that spend energy, apply an effect, then
 * count a cooldown in whole seconds driven by Update. Three of those cooldowns are written to
 * csPlayerSecure on every tick, so Start can resume them in a later session.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDeviceController : MonoBehaviour
{
    /// <summary>
    /// Cached component, filled lazily by GetDeviceController; it stays null until a
    /// csPlayGameController can be found.
    /// </summary>
    public static csDeviceController _instance;

    /// <summary>
    /// Set after any device value is applied; GetDeviceValue uses it to force a full RefreshDevice
    /// on the first read. If no device is marked "Play" it stays false and every read refreshes
    /// again.
    /// </summary>
    private bool mValueSetting = false;

    // 최초 식사
    private int mDevice_1_Time;

    // 외부 활동
    private int mDevice_2_Time;

    private float mDevice_3_Value;
    private float mDevice_4_Value;
    /// <summary>
    /// True while the Device_1_4 effect lasts (30 unscaled seconds, timed in Update);
    /// GetDeviceValue returns mDevice_4_Value only then. The cooldown counter below counts up to 7
    /// and is not saved, so this skill always starts ready.
    /// </summary>
    private bool mDevice_4_State = false;
    private int mDevice_4_CoolTimeValue = 0;
    private float mDevice_4_End_Time = 0f;
    private float mDevice_5_Value;

    // 배터리 복구
    private int mDevice_6_Time;

    // 활성화
    private bool mDevice_8_State = false;
    /// <summary>
    /// Elapsed cooldown seconds for Device_2_4, restored from the saved "Time_N" string in Start;
    /// the skill is ready again at 900.
    /// </summary>
    private int mDevice_8_CoolTimeValue = 0;
    private float mDevice_8_Value;
    private float mDevice_8_End_Time = 0f;

    // 파워코어
    private float mDevice_9_Value;
    private float mDevice_10_Value;
    private int mDevice_11_Value;
    /// <summary>
    /// Elapsed cooldown seconds for Device_3_4, restored in Start like Device_2_4's; ready again at
    /// 900.
    /// </summary>
    private int mDevice_12_CoolTimeValue = 0;
    private bool mDevice_12_State = false;
    /// <summary>
    /// Bonus for Device_3_4, returned by GetDeviceValue only while mDevice_12_State is set.
    /// </summary>
    private float mDevice_12_Velue;
    private float mDevice_12_End_Time = 0f;

    // 추가 수입
    private float mDevice_13_Value;
    /// <summary>
    /// Unlike most device fields, this one, mDevice_15_Value and mDevice_16_Per keep the raw table
    /// result without the 0.01 scaling.
    /// </summary>
    private float mDevice_14_Per;
    private float mDevice_15_Value;
    private float mDevice_16_Per;
    private float mDevice_17_Value;


    // 업그레이드
    private float mDevice_18_Value;

    // 추가 수입
    private float mDevice_19_Value;
    private float mDevice_20_Value;

    // 부활
    private float mDevice_21_Value;
    private float mDevice_22_Value;
    private float mDevice_23_Value;
    /// <summary>
    /// Elapsed cooldown seconds for Device_6_4, restored in Start; ready again at 6.
    /// </summary>
    private int mDevice_24_CoolTimeValue = 0;
    private bool mDevice_24_CoolTime = true;
    /// <summary>
    /// Fraction of total robot attack that each Device_6_4 strike deals.
    /// </summary>
    private float mDevice_24_Value;
    /// <summary>
    /// Per-target damage, fixed when the skill fires so later attack changes do not affect strikes
    /// already queued.
    /// </summary>
    private int mDevice_24_Attack = 0;

    /// <summary>
    /// True means ready. Activation sets the flag false, and the cooldown tick sets it back to true
    /// when its counter reaches the limit. Device_24's flag sits with its other fields above.
    /// </summary>
    private bool mDevice_4_CoolTime = true;
    private bool mDevice_8_CoolTime = true;
    private bool mDevice_12_CoolTime = true;

    /// <summary>
    /// Accumulates scaled frame time so Update can run the cooldown ticks about once per second.
    /// </summary>
    private float mUpdateTime = 0;
    /// <summary>
    /// Targets still waiting for a Device_6_4 strike, consumed from the front every 0.5 seconds.
    /// </summary>
    private List<GameObject> mJunkList = new List<GameObject>();

    private void Destroy()
    {
        _instance = null;
    }

    public static csDeviceController GetDeviceController()
    {
        // Looks up the component on the play game controller's object the first time; returns null
        // while that controller is missing.
        if (_instance == null)
        {
            csPlayGameController instance = csPlayGameController.GetPlayGameController();
            if (instance != null)
            {
                _instance = instance.gameObject.GetComponent<csDeviceController>();
            }
        }

        return _instance;
    }

    private void Start()
    {
        // Restores the three saved cooldowns. A state of "Y" means a cooldown was running, and its
        // count is stored as "Time_N"; an empty count after stripping the prefix becomes 0.
        string state = csPlayerSecure.GetInstance().GetString("Device_12_CoolTimeState");
        if (state == "Y")
        {
            // For example, "Time_125" becomes "125", so the cooldown resumes 125 seconds in.
            string value = csPlayerSecure.GetInstance().GetString("Device_12_CoolTime").Replace("Time_", string.Empty);
            if (value == string.Empty)
            {
                value = "0";
            }

            mDevice_12_CoolTimeValue = int.Parse(value);
            mDevice_12_CoolTime = false;
            // Setting the ready flag false makes Update resume its per-second ticks; this
            // schedules one more tick one second later as well.
            Invoke("Skill_3_4_CoolTime", 1.0f);
        }
        else
        {
            mDevice_12_CoolTime = true;
        }

        state = csPlayerSecure.GetInstance().GetString("Device_8_CoolTimeState");
        if (state == "Y")
        {
            string value = csPlayerSecure.GetInstance().GetString("Device_8_CoolTime").Replace("Time_", string.Empty);
            if (value == string.Empty)
            {
                value = "0";
            }

            mDevice_8_CoolTimeValue = int.Parse(value);
            mDevice_8_CoolTime = false;
            Invoke("Skill_2_4_CoolTime", 1.0f);
        }
        else
        {
            mDevice_8_CoolTime = true;
        }

        state = csPlayerSecure.GetInstance().GetString("Device_24_CoolTimeState");
        if (state == "Y")
        {
            string value = csPlayerSecure.GetInstance().GetString("Device_24_CoolTime").Replace("Time_", string.Empty);
            if (value == string.Empty)
            {
                value = "0";
            }

            mDevice_24_CoolTimeValue = int.Parse(value);
            mDevice_24_CoolTime = false;
            Invoke("Skill_6_4_CoolTime", 1.0f);
        }
        else
        {
            mDevice_24_CoolTime = true;
        }

        // Device values are applied after the cooldowns are restored.
        RefreshDevice();

    }

    public void RefreshDevice()
    {
        // Visits Device_1_1 through Device_6_4, 24 keys in all. Only keys whose stored value is
        // "Play" are applied; the fields of the others keep whatever they held before.
        for (int devicenum = 1; devicenum <= 6; devicenum++)
        {
            for (int parts = 1; parts < 5; parts++)
            {
                string _key = "Device_" + devicenum.ToString() + "_" + parts.ToString();
                string secureValue = "";
                secureValue = csPlayerSecure.GetInstance().GetString(_key);
                if (secureValue.Equals("Play"))
                {
                    DeviceValueSet(_key);
                }
            }
        }
    }

    public void RefreshDevice(string _key)
    {
        // Single-key form for applying one device after its state or level changes.
        string secureValue = "";
        secureValue = csPlayerSecure.GetInstance().GetString(_key);
        if (secureValue.Equals("Play"))
        {
            DeviceValueSet(_key);
        }
    }

    // Device값에 적용.
    private void DeviceValueSet(string _key)
    {
        string levelValue = "";
        float lvValue = 0;
        float value = 0;

        // The level is stored as "Level_N"; a missing or empty level counts as level 1.
        levelValue = csPlayerSecure.GetInstance().GetString(_key + "_Level").Replace("Level_", string.Empty);
        if (levelValue == string.Empty)
        {
            levelValue = "1";
        }

        int levelValueInt = int.Parse(levelValue);
        // The per-level step and the base value come from the device table; float.Parse throws if
        // either entry is missing or not numeric.
        lvValue = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, _key, "LvValue"));
        value = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, _key, "Value"));

        // 로직 0 base 고려
        levelValueInt -= 1;

        // With the level lowered by one, level 1 yields the plain table base. Timer devices
        // truncate the step to int: base 30, LvValue 2.7 at level 4 gives 30 + 3 * 2 = 36 seconds.
        if (_key.Equals("Device_1_1"))
        {
            value += levelValueInt * (int)lvValue;
            mDevice_1_Time = (int)value;

            // The IsInvoking guard stops a refresh from starting a second loop. A pending call
            // keeps its old delay, and a new interval takes effect when the loop reschedules
            // itself.
            if (!IsInvoking("Device_1_LoadageEmpty"))
            {
                Invoke("Device_1_LoadageEmpty", (float)mDevice_1_Time);
            }
        }
        else if (_key.Equals("Device_1_2"))
        {
            value += levelValueInt * (int)lvValue;
            mDevice_2_Time = (int)value;
            if (!IsInvoking("Device_2_RobotBattle"))
            {
                Invoke("Device_2_RobotBattle", (float)mDevice_2_Time);
            }
        }
        else if (_key.Equals("Device_1_3"))
        {
            // Percent devices keep the fractional step and scale by 0.01: base 10, LvValue 2.5 at
            // level 3 gives 15, stored as 0.15.
            value += levelValueInt * lvValue;
            mDevice_3_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_1_4"))
        {
            value += levelValueInt * lvValue;
            mDevice_4_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_2_1"))
        {
            value += levelValueInt * lvValue;
            mDevice_5_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_2_2"))
        {
            value += levelValueInt * (int)lvValue;
            mDevice_6_Time = (int)value;
            if (!IsInvoking("Device_6_RobotRecall"))
            {
                Invoke("Device_6_RobotRecall", (float)mDevice_6_Time);
            }
        }
        else if (_key.Equals("Device_2_3"))
        {
            // 이펙트
        }
        else if (_key.Equals("Device_2_4"))
        {
            value += levelValueInt * lvValue;
            mDevice_8_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_3_1"))
        {
            value += levelValueInt * lvValue;
            mDevice_9_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_3_2"))
        {
            value += levelValueInt * lvValue;
            mDevice_10_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_3_3"))
        {
            // The energy bonus is an integer, and RefreshEnergy is called so the new bonus applies
            // at once; the call is skipped while no play controller exists.
            value += levelValueInt * (int)lvValue;
            mDevice_11_Value = (int)value;
            if (csPlayGameController.GetPlayGameController())
            {
                csPlayGameController.GetPlayGameController().RefreshEnergy();
            }
        }
        else if (_key.Equals("Device_3_4"))
        {
            value += levelValueInt * lvValue;
            mDevice_12_Velue = value * 0.01f;
        }
        else if (_key.Equals("Device_4_1"))
        {
            value += levelValueInt * lvValue;
            mDevice_13_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_4_2"))
        {
            value += levelValueInt * lvValue;
            mDevice_14_Per = value;
        }
        else if (_key.Equals("Device_4_3"))
        {
            value += levelValueInt * lvValue;
            mDevice_15_Value = value;
        }
        else if (_key.Equals("Device_4_4"))
        {
            value += levelValueInt * lvValue;
            mDevice_16_Per = value;
        }
        else if (_key.Equals("Device_5_1"))
        {
            value += levelValueInt * lvValue;
            mDevice_17_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_5_2"))
        {
            value += levelValueInt * lvValue;
            mDevice_18_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_5_3"))
        {
            value += levelValueInt * lvValue;
            mDevice_19_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_5_4"))
        {
            value += levelValueInt * lvValue;
            mDevice_20_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_6_1"))
        {
            value += levelValueInt * lvValue;
            mDevice_21_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_6_2"))
        {
            value += levelValueInt * lvValue;
            mDevice_22_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_6_3"))
        {
            value += levelValueInt * lvValue;
            mDevice_23_Value = value * 0.01f;
        }
        else if (_key.Equals("Device_6_4"))
        {
            value += levelValueInt * lvValue;
            mDevice_24_Value = value * 0.01f;
        }

        // Set after any key, including ones that matched no branch.
        mValueSetting = true;
    }

    // Value 확인.
    public float GetDeviceValue(string _key)
    {
        // Lazily applies all devices if nothing has been applied yet, then returns the field for
        // the key.
        if (!mValueSetting)
        {
            RefreshDevice();
        }

        if (_key.Equals("Device_1_3"))
        {
            return mDevice_3_Value;
        }
        else if (_key.Equals("Device_1_4"))
        {
            // Toggled skills contribute only while their effect is active; otherwise execution
            // falls through to the final return 0.
            if (mDevice_4_State)
            {
                return mDevice_4_Value;
            }
        }
        else if (_key.Equals("Device_2_1"))
        {
            return mDevice_5_Value;
        }
        else if (_key.Equals("Device_2_4"))
        {
            if (mDevice_8_State)
            {
                return mDevice_8_Value;
            }
        }
        else if (_key.Equals("Device_3_1"))
        {
            return mDevice_9_Value;
        }
        else if (_key.Equals("Device_3_2"))
        {
            return mDevice_10_Value;
        }
        else if (_key.Equals("Device_3_4"))
        {
            if (mDevice_12_State)
            {
                return mDevice_12_Velue;
            }
        }
        else if (_key.Equals("Device_4_1"))
        {
            return mDevice_13_Value;
        }
        else if (_key.Equals("Device_4_2"))
        {
            return mDevice_14_Per;
        }
        else if (_key.Equals("Device_4_3"))
        {
            return mDevice_15_Value;
        }
        else if (_key.Equals("Device_4_4"))
        {
            return mDevice_16_Per;
        }
        else if (_key.Equals("Device_5_1"))
        {
            return mDevice_17_Value;
        }
        else if (_key.Equals("Device_5_2"))
        {
            return mDevice_18_Value;
        }
        else if (_key.Equals("Device_5_3"))
        {
            return mDevice_19_Value;
        }
        else if (_key.Equals("Device_5_4"))
        {
            return mDevice_20_Value;
        }
        else if (_key.Equals("Device_6_1"))
        {
            return mDevice_21_Value;
        }
        else if (_key.Equals("Device_6_2"))
        {
            return mDevice_22_Value;
        }
        else if (_key.Equals("Device_6_3"))
        {
            return mDevice_23_Value;
        }
        else if (_key.Equals("Device_6_4"))
        {
            return mDevice_24_Value;
        }

        // Timer devices, Device_2_3, Device_3_3, inactive toggled skills and unknown keys all
        // yield 0.
        return 0;
    }

    public int GetEnergyAdd()
    {
        // Extra energy from Device_3_3 as set by the last DeviceValueSet; 0 before that.
        return mDevice_11_Value;
    }

    // 최초 식사.
    private void Device_1_LoadageEmpty()
    {
        // Collects non-gold robots whose current loadage has reached their loadage value, then
        // calls SetLoadageMaterial on one picked at random.
        List<GameObject> rotList = csRobotController.GetRobotController().mRobotContainer;
        List<GameObject> enableRobot = new List<GameObject>();
        for (int i = 0; i < rotList.Count; i++)
        {
            csRobotBase robot = rotList[i].GetComponent<csRobotBase>();
            if (robot.mCurrentLoadage >= robot.mLoadageValue && !robot.mIsGoldType)
            {
                enableRobot.Add(rotList[i]);
            }
        }

        // At least two candidates are needed; with one or none nothing is chosen. Random.Range
        // with int bounds excludes the upper bound, so rand is always a valid index.
        if (enableRobot.Count > 1)
        {
            int rand = Random.Range(0, enableRobot.Count);
            enableRobot[rand].GetComponent<csRobotBase>().SetLoadageMaterial();
        }

        // Reschedules with the current mDevice_1_Time, so an upgraded interval applies from the
        // next cycle.
        Invoke("Device_1_LoadageEmpty", (float)mDevice_1_Time);
    }

    // 외부 활동.
    private void Device_2_RobotBattle()
    {
        // Rescheduling comes first so that the early return below does not end the loop.
        Invoke("Device_2_RobotBattle", (float)mDevice_2_Time);
        // Nothing is sent while BattleRobotMaxState reports the battle limit.
        if (!csRobotController.GetRobotController().BattleRobotMaxState())
        {
            List<string> shuffleKey = csGameInfoController.GetGameInfoController().GetRobotKey();
            List<GameObject> allBottomRobotList = csPlayGameController.GetPlayGameController().mBottomRobotListController.GetItemList();

            // Walks keys in the order GetRobotKey returns them. The first bottom robot with that
            // key that is not in battle, not type "S" and in status "N" is sent, so at most one
            // robot goes per cycle.
            for (int i = 0; i < shuffleKey.Count; i++)
            {
                for (int j = 0; j < allBottomRobotList.Count; j++)
                {
                    csBottomRobotList bottomRobot = allBottomRobotList[j].GetComponent<csBottomRobotList>();
                    if (bottomRobot.mRobotKey == shuffleKey[i]
                        && !bottomRobot.mBattleState
                        && bottomRobot.mRobotType != "S"
                        && bottomRobot.mRobotStatus == "N")
                    {
                        bottomRobot.RobotBattle(Vector3.zero);
                        return;
                    }
                }
            }
        }
    }

    // 배터리 복구.
    private void Device_6_RobotRecall()
    {
        // Picks one robot in the dead-battery status at random and returns it with RobotToSlot,
        // using the same two-candidate threshold as Device_1_LoadageEmpty.
        List<GameObject> rotList = csRobotController.GetRobotController().mRobotContainer;
        List<GameObject> deadBatteryRobot = new List<GameObject>();
        for (int i = 0; i < rotList.Count; i++)
        {
            csRobotBase robot = rotList[i].GetComponent<csRobotBase>();
            if (robot.mCurrentRobotStatus == csRobotBase.RobotStatus.RobotStatus_DeadBattery)
            {
                deadBatteryRobot.Add(rotList[i]);
            }
        }

        if (deadBatteryRobot.Count > 1)
        {
            int rand = Random.Range(0, deadBatteryRobot.Count);
            deadBatteryRobot[rand].GetComponent<csRobotBase>().RobotToSlot();
        }

        // Repeats on the current mDevice_6_Time interval.
        Invoke("Device_6_RobotRecall", (float)mDevice_6_Time);
    }

    // 버튼 스킬 발동.
    public void ButtonActionSkillStart(string _key, Vector3 _pos, GameObject _obj = null)
    {
        // Routes a skill button to its handler; other keys are ignored. Only Device_1_4 uses _pos
        // and _obj.
        if (_key == "Device_1_4")
        {
            ButtonAction_1_4(_pos, _obj);
        }
        else if (_key == "Device_2_4")
        {
            ButtonAction_2_4();
        }
        else if (_key == "Device_3_4")
        {
            ButtonAction_3_4();
        }
        else if (_key == "Device_6_4")
        {
            ButtonAction_6_4();
        }
    }

    public int GetCoolTime(string _key)
    {
        // Returns elapsed cooldown seconds, counting up from 0; it is 0 when the skill is ready or
        // the key is unknown.
        if (_key == "Device_1_4")
        {
            return mDevice_4_CoolTimeValue;
        }
        else if (_key == "Device_2_4")
        {
            return mDevice_8_CoolTimeValue;
        }
        else if (_key == "Device_3_4")
        {
            return mDevice_12_CoolTimeValue;
        }
        else if (_key == "Device_6_4")
        {
            return mDevice_24_CoolTimeValue;
        }

        return 0;
    }

    private void Update()
    {
        // 활성화
        if (mDevice_4_State == true)
        {
            // Effect durations use unscaled time (30 seconds for Device_1_4, 60 for Device_2_4 and
            // 3_4), so they run even when Time.timeScale changes. Device_6_4 has no duration; its
            // effect is the strike chain.
            mDevice_4_End_Time = mDevice_4_End_Time + Time.unscaledDeltaTime;
            if (mDevice_4_End_Time >= 30)
            {
                Skill_1_4_End();
                mDevice_4_End_Time = 0;
            }
        }

        if (mDevice_8_State == true)
        {
            mDevice_8_End_Time = mDevice_8_End_Time + Time.unscaledDeltaTime;
            if (mDevice_8_End_Time >= 60)
            {
                Skill_2_4_End();
                mDevice_8_End_Time = 0;
            }
        }

        if (mDevice_12_State == true)
        {
            mDevice_12_End_Time = mDevice_12_End_Time + Time.unscaledDeltaTime;
            if (mDevice_12_End_Time >= 60)
            {
                Skill_3_4_End();
                mDevice_12_End_Time = 0;
            }
        }

        // Cooldowns use scaled time, so they slow or stop with Time.timeScale. Resetting to 0
        // drops any excess past one second.
        mUpdateTime += Time.deltaTime;
        if (mUpdateTime >= 1)
        {
            if (mDevice_4_CoolTime == false)
            {
                Skill_1_4_CoolTime();
            }

            if (mDevice_8_CoolTime == false)
            {
                Skill_2_4_CoolTime();
            }

            if (mDevice_12_CoolTime == false)
            {
                Skill_3_4_CoolTime();
            }

            if (mDevice_24_CoolTime == false)
            {
                Skill_6_4_CoolTime();
            }
            mUpdateTime = 0;
        }
    }

    // 1_4 스킬 발동.
    public void ButtonAction_1_4(Vector3 _pos, GameObject _obj)
    {
        // Acts only when ready; presses during the cooldown do nothing.
        if (mDevice_4_CoolTime)
        {
            // Costs 2 energy; the skill fires only when SubEnergy reports EnergyType_Enable, and
            // otherwise the button is auto-cancelled.
            int energy = csPlayGameController.GetPlayGameController().SubEnergy(2, true);

            if (energy == (int)csPlayGameController.EnergyType.EnergyType_Enable)
            {
                mDevice_4_CoolTime = false;
                mDevice_4_State = true;
                mDevice_4_CoolTimeValue = 0;

                // Slot 0 of the bottom skill list is this skill's button; slots 1 to 3 belong to
                // Device_2_4, 3_4 and 6_4.
                csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[0].SetCoolTime(mDevice_4_CoolTimeValue, 7);

                // _obj must be set here, since its transform parents the effect and the aim marker
                // targets it.
                csEffectCreateController.GetEffectController().CreateEffect(_pos, "FX_sk_OSpdUp", true, _obj.transform);

                // A pooled aim marker is moved under the in-game UI object, its scale is reset and
                // it is pointed at the target.
                GameObject aim = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_Robot_Aim);
                aim.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
                aim.transform.localScale = Vector2.one;
                aim.GetComponent<csAimBase>().InitData(_obj);

                csRobotController.GetRobotController().RobotSkill_1_4_Target(false);
            }
            else
            {
                csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[0].SkillAutoCancel();
            }
        }
    }

    private void Skill_1_4_CoolTime()
    {
        // Runs once per Update second. After 7 ticks the counter resets, the flag marks the skill
        // ready and the button ends its cooldown display.
        mDevice_4_CoolTimeValue += 1;
        if (mDevice_4_CoolTimeValue >= 7)
        {
            mDevice_4_CoolTimeValue = 0;
            mDevice_4_CoolTime = true;
            csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[0].EndCoolTime();
        }
        else
        {
            csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[0].SetCoolTime(mDevice_4_CoolTimeValue, 7);
        }
    }

    // 1_4 끝.
    private void Skill_1_4_End()
    {
        mDevice_4_State = false;
    }

    // 2_4 스킬 발동.
    public void ButtonAction_2_4()
    {
        if (mDevice_8_CoolTime)
        {
            // Costs 20 energy. A 900-tick cooldown is about 15 minutes at normal time scale. "Y"
            // and "Time_0" are saved at once so a restart resumes the cooldown.
            int energy = csPlayGameController.GetPlayGameController().SubEnergy(20, true);

            if (energy == (int)csPlayGameController.EnergyType.EnergyType_Enable)
            {
                mDevice_8_CoolTime = false;
                mDevice_8_State = true;
                csPlayerSecure.GetInstance().SetString("Device_8_CoolTimeState", "Y");
                csPlayerSecure.GetInstance().SetString("Device_8_CoolTime", "Time_0");

                // The counter is 0 here because every completed cooldown resets it.
                csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[1].SetCoolTime(mDevice_8_CoolTimeValue, 900);

                // Every robot in the container gets the effect and its own aim marker.
                List<GameObject> batteryList = csRobotController.GetRobotController().mRobotContainer;
                for (int i = 0; i < batteryList.Count; i++)
                {
                    csEffectCreateController.GetEffectController().CreateEffect(batteryList[i].transform.localPosition, "FX_sk_PowerUp", true, batteryList[i].transform);

                    GameObject aim = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_Robot_Aim);
                    aim.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
                    aim.transform.localScale = Vector2.one;
                    aim.GetComponent<csAimBase>().InitData(batteryList[i]);
                }
            }
            else
            {
                csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[1].SkillAutoCancel();
            }
        }
    }

    private void Skill_2_4_CoolTime()
    {
        // Saves progress on every tick so Start can resume it; after 125 ticks the stored value is
        // "Time_125". At 900 the state is saved as "N" and the skill is ready.
        mDevice_8_CoolTimeValue += 1;
        if (mDevice_8_CoolTimeValue >= 900)
        {
            mDevice_8_CoolTime = true;
            mDevice_8_CoolTimeValue = 0;
            csPlayerSecure.GetInstance().SetString("Device_8_CoolTime", "Time_0");
            csPlayerSecure.GetInstance().SetString("Device_8_CoolTimeState", "N");
            csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[1].EndCoolTime();
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("Device_8_CoolTime", "Time_" + mDevice_8_CoolTimeValue.ToString());
            csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[1].SetCoolTime(mDevice_8_CoolTimeValue, 900);
        }
    }

    private void Skill_2_4_End()
    {
        mDevice_8_State = false;
    }

    // 3_4 스킬 발동.
    public void ButtonAction_3_4()
    {
        if (mDevice_12_CoolTime)
        {
            // Same flow as Device_2_4 but costs 2 energy and uses button slot 2; the cooldown is
            // also 900 ticks.
            int energy = csPlayGameController.GetPlayGameController().SubEnergy(2, true);

            if (energy == (int)csPlayGameController.EnergyType.EnergyType_Enable)
            {
                mDevice_12_CoolTime = false;
                mDevice_12_State = true;
                csPlayerSecure.GetInstance().SetString("Device_12_CoolTimeState", "Y");
                csPlayerSecure.GetInstance().SetString("Device_12_CoolTime", "Time_0");

                csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[2].SetCoolTime(mDevice_12_CoolTimeValue, 900);

                List<GameObject> batteryList = csRobotController.GetRobotController().mRobotContainer;
                for (int i = 0; i < batteryList.Count; i++)
                {
                    csEffectCreateController.GetEffectController().CreateEffect(batteryList[i].transform.localPosition, "FX_sk_ASpdUp", true, batteryList[i].transform);

                    GameObject aim = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_Robot_Aim);
                    aim.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
                    aim.transform.localScale = Vector2.one;
                    aim.GetComponent<csAimBase>().InitData(batteryList[i]);
                }
            }
            else
            {
                csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[2].SkillAutoCancel();
            }
        }
    }

    private void Skill_3_4_CoolTime()
    {
        // Saves progress on every tick and finishes at 900 like Skill_2_4_CoolTime.
        mDevice_12_CoolTimeValue += 1;
        if (mDevice_12_CoolTimeValue >= 900)
        {
            mDevice_12_CoolTime = true;
            mDevice_12_CoolTimeValue = 0;
            csPlayerSecure.GetInstance().SetString("Device_12_CoolTime", "Time_0");
            csPlayerSecure.GetInstance().SetString("Device_12_CoolTimeState", "N");
            csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[2].EndCoolTime();
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("Device_12_CoolTime", "Time_" + mDevice_12_CoolTimeValue.ToString());
            csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[2].SetCoolTime(mDevice_12_CoolTimeValue, 900);
        }
    }

    private void Skill_3_4_End()
    {
        mDevice_12_State = false;
    }

    // 6_4 스킬 발동.
    public void ButtonAction_6_4()
    {
        if (mDevice_24_CoolTime)
        {
            // Costs 2 energy; the cooldown is 6 ticks.
            int energy = csPlayGameController.GetPlayGameController().SubEnergy(2, true);

            if (energy == (int)csPlayGameController.EnergyType.EnergyType_Enable)
            {
                mDevice_24_CoolTime = false;

                int allRobotAttack = csRobotController.GetRobotController().AllRobotAttack();
                // Total attack times the fraction, rounded up: 250 * 0.15 = 37.5 gives 38 damage
                // per strike.
                mDevice_24_Attack = (int)Mathf.Ceil(allRobotAttack * mDevice_24_Value);

                // 몬스터 모두 저장.
                mJunkList = csJunkController.GetJunkController().AllJunkAttack();

                csPlayerSecure.GetInstance().SetString("Device_24_CoolTimeState", "Y");
                csPlayerSecure.GetInstance().SetString("Device_24_CoolTime", "Time_0");

                csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[3].SetCoolTime(mDevice_24_CoolTimeValue, 6);

                // Starts the strike chain over the list AllJunkAttack just returned, which
                // replaced any earlier list.
                Skill_6_4_AttackEffect();
            }
            else
            {
                csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[3].SkillAutoCancel();
            }
        }
    }

    private void Skill_6_4_AttackEffect()
    {
        // Strikes the front target, then removes it and calls itself again after 0.5 seconds while
        // targets remain. Three targets are hit at 0, 0.5 and 1.0 seconds. Entries destroyed
        // meanwhile are null and are dropped without a hit.
        if (mJunkList.Count > 0)
        {
            if (mJunkList[0] != null)
            {
                csJunkBase junk = mJunkList[0].GetComponent<csJunkBase>();
                // No attacking robot is passed, only the fixed skill damage.
                junk.HitDamage(null, this.mDevice_24_Attack);

                GameObject aim = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_Robot_Aim);
                aim.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
                aim.transform.localScale = Vector2.one;
                aim.GetComponent<csAimBase>().InitData(junk.gameObject);

                csEffectCreateController.GetEffectController().CreateEffect(mJunkList[0].transform.localPosition, "FX_sk_Satlellite", true);
            }

            mJunkList.RemoveAt(0);

            if (mJunkList.Count > 0)
            {
                Invoke("Skill_6_4_AttackEffect", 0.5f);
            }
        }
    }

    private void Skill_6_4_CoolTime()
    {
        // Saves progress on every tick like the other saved cooldowns; it finishes after 6.
        mDevice_24_CoolTimeValue += 1;
        if (mDevice_24_CoolTimeValue >= 6)
        {
            mDevice_24_CoolTime = true;
            mDevice_24_CoolTimeValue = 0;
            csPlayerSecure.GetInstance().SetString("Device_24_CoolTime", "Time_0");
            csPlayerSecure.GetInstance().SetString("Device_24_CoolTimeState", "N");
            csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[3].EndCoolTime();
        }
        else
        {
            csPlayerSecure.GetInstance().SetString("Device_24_CoolTime", "Time_" + mDevice_24_CoolTimeValue.ToString());
            csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[3].SetCoolTime(mDevice_24_CoolTimeValue, 6);
        }
    }
}
