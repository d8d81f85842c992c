/*
 * A buffer robot that reacts to string-tagged events sent to Listener. On "AttackTiming" it rolls
 * a breakdown chance scaled by a rank comparison. A robot with mBufferIndex 0 then gives its
 * chosen robot target work value from its boosted attack power. Other buffer indexes only play the
 * attack effect. "AttackEnd" waits a delay reduced by device values, then AttackEndFindTarget
 * picks a new target or keeps attacking in place. Update shows the dead-battery state and drives
 * dragging while mIsPlay is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class csRobotBuffer : csRobotBase
{

    public csRobotBuffer()
    {
    }

    /// <summary>
    /// Runs every frame but does nothing until "StartAnimEnd" sets mIsPlay. While the battery is
    /// dead, the "Empty" state is set again on every frame.
    /// </summary>
    void Update()
    {
        if (mIsPlay)
        {
            if (mCurrentRobotStatus == RobotStatus.RobotStatus_DeadBattery)
            {
                mRobotEnergyProgress.SetRobotState("Empty");
            }
            else if (mCurrentRobotStatus == RobotStatus.RobotStatus_Breakdown)
            {
            }

            if (mDragState)
            {
                RobotDragUpdate();
            }
        }
    }

    public override void MovedDoneListener(GameObject _target)
    {
        base.MovedDoneListener(_target);
    }

    /// <summary>
    /// The energy progress widget is taken from the pool only when none is held, so calling
    /// InitData again keeps the same widget. The widget is set up with this robot before
    /// base.InitData runs.
    /// </summary>
    public override void InitData(string _robotKey, string _xmlKey, string _grade)
    {
        if (mRobotEnergyProgress == null)
        {
            mRobotEnergyProgress = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_RobotEnergyProgress).GetComponent<csRobotEnergyProgress>();
            mRobotEnergyProgress.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
            mRobotEnergyProgress.transform.localScale = Vector2.one;
            mRobotEnergyProgress.InitData(this);
        }
        base.InitData(_robotKey, _xmlKey, _grade);
    }

    public override void RefreshRobotInfo(bool _reload = false)
    {
        base.RefreshRobotInfo(_reload);
    }

    /// <summary>
    /// Touch handling sets the drag flags only while no popup is showing. "InGameTouchBegan" sets
    /// both flags, while "InGameTouchMoved" sets drag again only after a touch began on this robot
    /// and drag has been cleared.
    /// </summary>
    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        if (_tag == "InGameTouchBegan")
        {
            if (!csPlayGameController.GetPlayGameController().mPopupController.IsPopupShowing())
            {
                mDragState = true;
                mClickMe = true;
            }
        }
        else if (_tag == "InGameTouchMoved")
        {
            if (!csPlayGameController.GetPlayGameController().mPopupController.IsPopupShowing() && mClickMe && !mDragState)
            {
                mDragState = true;
            }
        }
        else if (_tag == "AttackTiming")
        {
            // Nothing from the roll or the buff runs without a target. Robots whose mBufferIndex
            // is not 0 still play the effect below.
            if (mTargetBuff != null)
            {
                int rank = csJunkController.GetJunkController().mRAvalue;
                if (!mBrokenState)
                {
                    bool isBroken = true;
                    //기본 확률
                    float per = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mRobotXmlKey, "TroubleChance"));
                    //난수 발생
                    float checker = UnityEngine.Random.Range(0f, 100f);
                    //기어 감소 적용
                    per -= mGearBroken;

                    //잡동사니 등급 체크 및 확률 증가 처리
                    if (rank >= mRAres)
                    {
                        // Worked example with per 10 after the gear reduction and rank 100:
                        // valueRa is 80. If mRAres is 85, per becomes 11, or 10.5 for type "I". If
                        // mRAres is 60, the 50 check gives 13, or 11.5. If mRAres is 40, per
                        // doubles to 20, or 15 for type "I". Type "I" gets half of each boost
                        // except the last, where it gets +50% against +100%.
                        int valueRa = (int)(rank * 0.8f);
                        if (valueRa <= mRAres)
                        {
                            if (mRobotType == "I")
                            {
                                float value = per * 0.1f;
                                value = value - (value * 0.5f);
                                per = per + value;
                            }
                            else
                            {
                                per = per + (per * 0.1f);
                            }
                        }
                        else
                        {
                            valueRa = (int)(rank * 0.5f);
                            if (valueRa <= mRAres)
                            {
                                if (mRobotType == "I")
                                {
                                    float value = per * 0.3f;
                                    value = value - (value * 0.5f);
                                    per = per + value;
                                }
                                else
                                {
                                    per = per + (per * 0.3f);
                                }
                            }
                            else if (mRobotType == "I")
                            {
                                float value = per * 0.5f;
                                per = per + value;
                            }
                            else
                            {
                                per = per + per;
                            }
                        }
                    }

                    //로봇 고장 판정
                    if (per > checker)
                    {
                        int fixper = UnityEngine.Random.Range(0, 100);
                        if (fixper < mGearRepair)
                        {
                            isBroken = false;
                        }

                        //켄 소지 유무 체크
                        if (isBroken)
                        {
                            string checkCctv = csPlayerSecure.GetInstance().GetString("ShopDevice_1");
                            // When ShopDevice_1 is "Y", the CCTV popup is shown for this robot and
                            // no breakdown state is set here.
                            if (checkCctv == "Y")
                            {
                                csPlayGameController.GetPlayGameController().mCctvPopup.ShowCCTV(gameObject);
                            }
                            else
                            {
                                mRobotEnergyProgress.SetRobotState("Broken");
                                Debug.Log("고장남");
                                mBrokenState = true;
                                mAttackState = false;
                                mAttackIngState = false;
                                AnimationSetting("off");
                                mCurrentRobotStatus = RobotStatus.RobotStatus_Breakdown;
                                csGameInfoController.GetGameInfoController().SetRobotInfo(mRobotKey, "BrokenState", "Y", false, true);
                            }
                        }
                    }

                    // This runs even when the roll above has just marked the robot broken in this
                    // same call. Each modifier takes the previous result, so the order of the
                    // chain sets the final total.
                    if (mBufferIndex == 0)
                    {
                        AttackEffect(mTargetBuff.transform.position);
                        csRobotBase target = mTargetBuff.GetComponent<csRobotBase>();
                        int attackTotal = mPower;
                        attackTotal = SkillBasicAttackAdd(mPower);
                        attackTotal = DeviceAttackAdd(attackTotal);
                        attackTotal = SkillPlusAttackAdd(attackTotal);
                        attackTotal = CriAttackAdd(attackTotal);
                        int rPer = UnityEngine.Random.Range(0, 100);
                        // With mGearRecoveryPer percent chance, working time gains
                        // mGearRecoveryValue and is clamped to mMaxWorkingTime.
                        if (rPer < mGearRecoveryPer)
                        {
                            mWorkingTime = mWorkingTime + mGearRecoveryValue;
                            if (mWorkingTime > mMaxWorkingTime)
                            {
                                mWorkingTime = mMaxWorkingTime;
                            }
                        }
                        // The target receives 20% of the total, so an attackTotal of 50 adds 10.
                        // Clearing mTargetBuff means the next "AttackTiming" does nothing until a
                        // new target is found.
                        float value = attackTotal * 0.2f;
                        mTargetBuff.GetComponent<csRobotBase>().WorkValueAdd(value);
                        mTargetBuff = null;
                    }
                }
                else
                {
                    // A robot that is already broken re-applies the full breakdown state each time
                    // an attack fires.
                    mBrokenState = true;
                    mAttackState = false;
                    mAttackIngState = false;
                    AnimationSetting("off");
                    mCurrentRobotStatus = RobotStatus.RobotStatus_Breakdown;
                    csGameInfoController.GetGameInfoController().SetRobotInfo(mRobotKey, "BrokenState", "Y", false, true);
                }
            }
            if (mBufferIndex != 0)
            {
                AttackEffect(Vector3.zero);
            }
        }
        else if (_tag == "AttackEnd")
        {
            AnimationSetting("idle");
            // The delay shrinks by the summed device fractions. For example, mAttackDelay 2 with a
            // total of 0.25 waits 1.5 seconds before AttackEndFindTarget runs.
            float attackDelay = mAttackDelay;
            float specialGearPer = csDeviceController.GetDeviceController().GetDeviceValue("Device_3_4");
            if (mDevice_1_4_State)
            {
                specialGearPer += csDeviceController.GetDeviceController().GetDeviceValue("Device_1_4");
            }
            attackDelay = attackDelay - (attackDelay * specialGearPer);
            Invoke("AttackEndFindTarget", attackDelay);
        }
        else if (_tag == "StartAnimEnd")
        {
            // A robot whose mMovingSpeed is 0 and is not a buff type becomes a tower type.
            // Stationary buff robots start attacking at once whatever their index. Among moving
            // robots, only buffer index 0 looks for a robot target, and other buff robots attack
            // in place.
            mIsPlay = true;
            if (mMovingSpeed == 0)
            {
                if (!mIsBuffType)
                {
                    mIsTowerType = true;
                }
                if (!mIsBuffType && !mIsScaType)
                {
                    TowerFindJunkTarget();
                }
                else if (mIsBuffType)
                {
                    mIdleState = false;
                    mRandomMoveState = false;
                    mMoveState = false;
                    mAttackState = true;
                    AnimationSetting("attack");
                }
            }
            else
            {
                if (!mIsBuffType && !mIsScaType)
                {
                    FindJunkTarget();
                }
                else if (mIsBuffType && mBufferIndex == 0)
                {
                    BufferFindRobotTarget();
                }
                else if (mIsBuffType)
                {
                    mIdleState = false;
                    mRandomMoveState = false;
                    mMoveState = false;
                    mAttackState = true;
                    AnimationSetting("attack");
                }
                else if (mIsScaType)
                {
                    ScavengerFindRobotTarget();
                }
            }
        }
    }

    /// <summary>
    /// Invoked by name after the "AttackEnd" delay. Index 0 looks for a new robot to buff, while
    /// other indexes replay the attack animation, which leads to the next "AttackTiming".
    /// </summary>
    void AttackEndFindTarget()
    {
        if (mBufferIndex == 0)
        {
            BufferFindRobotTarget();
        }
        else
        {
            AnimationSetting("attack");
        }
    }

    public override void RobotDragUpdate()
    {
        base.RobotDragUpdate();
    }
}
