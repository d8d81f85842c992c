/*
 * Runs a field robot's per-frame energy drain and its reaction to tagged events from the base
 * class's Listener. Update drains mWorkingTime while mIsPlay is set, which the "StartAnimEnd" tag
 * turns on, and it drives dragging and idle targeting. Each "AttackTiming" tag rolls for a
 * breakdown, builds a damage value through a chain of bonus helpers, and hits the current junk
 * target. Each "AttackEnd" tag either schedules the next swing or moves the robot to a queued or
 * random target. Breakdown and dead-battery states stop the drain and are recorded through
 * csGameInfoController.
 */
using UnityEngine;
using System.Collections.Generic;

public class csRobotDefault : csRobotBase
{
    private void Update()
    {
        if (mIsPlay)
        {
            // A dead battery re-sends the "Empty" state every frame, and a breakdown skips the
            // drain entirely, so neither state loses any more energy.
            if(mCurrentRobotStatus == RobotStatus.RobotStatus_DeadBattery)
            {
                mRobotEnergyProgress.SetRobotState("Empty");
            }
            else if(mCurrentRobotStatus != RobotStatus.RobotStatus_Breakdown)
            {
                // No energy is drained while the energy zone map state is active, or when
                // mBasicWorkingTime is zero or less.
                if(!csTimerCheckedUtill.GetTimerUtill().EnergyZoneMapState())
                {
                    if(mBasicWorkingTime > 0)
                    {
					    // Day lowers the draw rate and night raises it. With mWorkValue 1 and a
					    // day device value of 0.5, fValue becomes 0.45 and the draw is 0.55. With
					    // a night device value of 0.5, fValue drops to 0.1 and the draw is 1.1.
					    float mDrawValue = mWorkValue;
					    if(csTimerCheckedUtill.GetTimerUtill().GetDayState()) //주간 모드일시return true;
					    {
						    float fValue = 0.3f;
						    mDevice_DayWorking = csDeviceController.GetDeviceController().GetDeviceValue("Device_4_1");
						    if(mDevice_DayWorking > 0)
						    {
							    fValue = fValue + (fValue * mDevice_DayWorking);
						    }
						    mDrawValue = mDrawValue - (mDrawValue * fValue);
					    }
					    else //false == 야간
					    {
						    float fValue = 0.2f;
						    mDevice_NightWorking = csDeviceController.GetDeviceController().GetDeviceValue("Device_2_1");
						    if(mDevice_NightWorking > 0)
						    {
							    fValue = fValue - (fValue * mDevice_NightWorking);
						    }
						    mDrawValue = mDrawValue + (mDrawValue * fValue);
					    }

                        // The drain scales with frame time, so mWorkingTime falls by mDrawValue
                        // units per second. The bar shows the remaining fraction of
                        // mMaxWorkingTime.
                        mWorkingTime -= Time.deltaTime * mDrawValue;
					    if(mWorkingTime <= 0 && mBasicWorkingTime > 0)
					    {
						    RobotDeadBattery();
					    }
                        if(mRobotEnergyProgress)
                        {
					        mRobotEnergyProgress.SetValue(mWorkingTime / mMaxWorkingTime);
                        }
                    }
                }
            }
            // The drag and idle checks run whenever the robot is playing, even when it is broken
            // or out of battery.
            if(mDragState)
            {
                RobotDragUpdate();
            }
            if(mIdleState)
			{
				IdleFindTarget();
            }    
        }
    }

    public override void MovedDoneListener(GameObject _target)
    {
        base.MovedDoneListener(_target);
    }
    public override void InitData(string _robotKey, string _xmlKey, string _grade)
    {
        // The energy bar is taken from the pool only once and is reused on re-initialisation. It
        // is parented to the in-game UI and bound to this robot before base.InitData runs.
        if(mRobotEnergyProgress == null)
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
    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        // The base handler runs first for every tag, and the branches below add this robot's own
        // behaviour on top of it.
        base.Listener(_tag, _info);
        // Touch-begin only arms mClickMe. A later touch-move turns that into a drag, and neither
        // step happens while a popup is showing.
        if(_tag == "InGameTouchBegan")
        {
            if(!csPlayGameController.GetPlayGameController().mPopupController.IsPopupShowing())
            {
                mClickMe = true;
            }
        }
        else if(_tag == "InGameTouchMoved")
        {
            if(!csPlayGameController.GetPlayGameController().mPopupController.IsPopupShowing())
            {
                if(mClickMe)
                {
                    if(!mDragState)
                    {
                        mDragState = true;
                    }
                }
            }
        }
        else if(_tag == "AttackTiming")
        {
            // Nothing happens on an attack tick without a target. While mBrokenState is false and
            // an attack is in progress, the hit is resolved. Otherwise the else-branch below
            // forces the robot out of attacking.
            if(mJunkTarget != null)
            {
            
            int mRA = csJunkController.GetJunkController().mRAvalue;
                if(!mBrokenState && mAttackIngState)
                {
                    bool mIsBroken = true;
                    // The breakdown chance starts from the table's TroubleChance for this robot
                    // and is reduced by the fraction mGearBroken. When mRA is at least mRAres, it
                    // is raised by a tier. The tier is +10% if 80% of mRA (truncated) is at most
                    // mRAres, +30% if 50% is, and +100% otherwise. Type "I" gets half of each
                    // increase. For example, mRA 100 and mRAres 60 fall into the +30% tier.
                    float mBrokenPer =float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot,mRobotXmlKey, "TroubleChance"));
                    float mCheckPer = Random.Range(0f,100f);
                    mBrokenPer = mBrokenPer - (mBrokenPer * mGearBroken);
                    if(mRA >= mRAres)
                    {
                        int fValue = (int)(mRA * 0.8f);
                        if(fValue <= mRAres)
                        {
							if(mRobotType == "I")
							{
								float mValue = mBrokenPer * 0.1f;
								mValue = mValue - (mValue * 0.5f);
								mBrokenPer = mBrokenPer + mValue;
							}
							else
							{
								mBrokenPer = mBrokenPer + (mBrokenPer * 0.1f);
							}
                        }
                        else
                        {
                            fValue = (int)(mRA * 0.5f);
                            if(fValue <= mRAres)
                            {
								if(mRobotType == "I")
								{
									float mValue = mBrokenPer * 0.3f;
									mValue = mValue - ( mValue * 0.5f);
						            mBrokenPer = mBrokenPer + mValue;
								}
								else
								{
									mBrokenPer = mBrokenPer + (mBrokenPer * 0.3f);
								}
                            }
                            else
                            {
								if(mRobotType == "I")
								{
									float mValue = mBrokenPer * 0.5f;
									mBrokenPer = mBrokenPer + mValue;
								}
								else
								{
									mBrokenPer = mBrokenPer + mBrokenPer;
								}
                            }
                        }
                    }
                    // Gold-type robots never break. A second roll under mGearRepair cancels the
                    // breakdown.
                    if(mBrokenPer > mCheckPer && !mIsGoldType)
                    {
                        int mPer = Random.Range(0,100);
                        // A roll under mGearRepair avoids the breakdown entirely, so mIsBroken false
                        // here means the robot did not break.
                        if(mPer < mGearRepair)
                        {
                            mIsBroken = false;
                        }
                        if(mIsBroken)
                        {
                            //고장이 났다면
                            string strCCTVState = csPlayerSecure.GetInstance().GetString("ShopDevice_1");
                            // When the stored "ShopDevice_1" value is "Y", the CCTV popup is shown
                            // instead of breaking the robot. Otherwise the robot is stopped, its
                            // animation is switched off, and the broken state is stored against
                            // mRobotKey. Either way, this hit still goes on to deal damage below.
                            if(strCCTVState == "Y")
                            {
                                //로봇 테러 방지 시스템
                                csPlayGameController.GetPlayGameController().mCctvPopup.ShowCCTV(this.gameObject);
                            }
                            else
                            {
                                mRobotEnergyProgress.SetRobotState("Broken");
                                Debug.Log("고장남");
                                mBrokenState = true;
                                mAttackState = false;
                                mAttackIngState = false;
                                StopCoroutine(mAttackCoroutine);
                                AnimationSetting("off");
                                mCurrentRobotStatus = RobotStatus.RobotStatus_Breakdown;
                                csGameInfoController.GetGameInfoController().SetRobotInfo(mRobotKey, "BrokenState", "Y");
                            }

                        }
                    }
                    csJunkBase mJunkComponent = mJunkTarget.GetComponent<csJunkBase>();
                    // Power is built in a fixed order: the basic skill, device and plus-skill
                    // additions, then the critical addition, then the boss bonus only against boss
                    // junk, and finally a flat all-attack buff from the skill controller.
                    int mPower = this.mPower;
                    mPower = SkillBasicAttackAdd(mPower);
                    mPower = DeviceAttackAdd(mPower);
                    mPower = SkillPlusAttackAdd(mPower);
                    mPower = CriAttackAdd(mPower);
					if(mJunkComponent.mIsBoss)
					{
						mPower = BossAttackAdd(mPower);
					}
					float skillValue = csRobotSkillController.GetSkillController().GetSkillValue(csRobotSkillController.SkillValueType.BuffAllAtt);
					if(skillValue > 0)
					{
						mPower = mPower + (int)skillValue;
					}
                    //C 상시 발동
                    if(mSkill_C_Per > 0)
                    {
                        SkillCStart(mJunkTarget);
                    }
                    //D 스킬 패시브 발동
                    if(mSkill_D_Core > 0)
                    {
                        // Each hit adds mSkill_D_Core to the running mSkill_D_CoreValue, so this
                        // value grows for as long as the robot keeps attacking.
                        mSkill_D_CoreValue += mSkill_D_Core;
                    }
                    //I 스킬 발동
                    if(mSKill_I_Value > 0)
                    {
						// The I-skill value is increased by its own fraction from the device
						// value, then by a flat gear addition, before it is handed to the junk
						// with its duration.
						float mSkill_I_Value = this.mSKill_I_Value;
						float devicevalue = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_4");
						float value;
						if(devicevalue > 0)
						{
							value = (mSkill_I_Value * devicevalue);
							mSkill_I_Value = mSkill_I_Value + value;
						}
						if(mGear_I_Add > 0)
						{
							mSkill_I_Value = mSkill_I_Value + mGear_I_Add;
						}
                        mJunkComponent.Skill_I_SetValue(mSkill_I_Value, mSKill_I_Time);
                    }
					// A chance roll of mGearRecoveryPer percent gives back mGearRecoveryValue
					// working time, capped at mMaxWorkingTime.
					int mRecoveryPer = Random.Range(0,100);
					if(mRecoveryPer < mGearRecoveryPer)
					{
						mWorkingTime = mWorkingTime + mGearRecoveryValue;
						if(mWorkingTime > mMaxWorkingTime)
						{
							mWorkingTime = mMaxWorkingTime;
						}
					}

					// The same mRA/mRAres tiers now cut power by 10%, 50% or 90%, and type "I"
					// loses only half of that cut, with integer truncation at each step. For
					// example, power 100 with mRA 100 and mRAres 40 falls into the 90% tier. That
					// leaves 10 for most types, or 55 for type "I".
					if(mRA >= mRAres)
					{
						int fValue = (int)(mRA * 0.8f);
						if(fValue <= mRAres)
						{
							//공격력 -10%
							if(mRobotType == "I")
							{
								int mValue = (int)(mPower * 0.1f);
								mValue = mValue - (int)(mValue * 0.5f);
								mPower = mPower - mValue;
							}
							else
							{
                                mPower = mPower - (int)(mPower * 0.1f);
							}
						}
						else
						{
							fValue = (int)(mRA * 0.5f);
							if(fValue <= mRAres)
							{
								if(mRobotType == "I")
								{
									int mValue = (int)(mPower * 0.5f);
									mValue = mValue - (int)(mValue * 0.5f);
									mPower = mPower - mValue;
								}
								else
								{
                                    mPower = mPower - (int)(mPower * 0.5f);
								}
							}
							else
							{
								if(mRobotType == "I")
								{
									int mValue = (int)(mPower * 0.9f);
									mValue = mValue - (int)(mValue * 0.5f);
									mPower = mPower - mValue;
								}
								else
								{
                                    mPower = mPower - (int)(mPower * 0.9f);
								}
							}
						}
					}
                    if(mIsGoldType)
                    {
                        GoldSave();
                    }
                    // mCri is cleared after the hit, so a critical flag set during CriAttackAdd
                    // affects only this one hit.
                    mJunkComponent.HitDamage(this.gameObject, mPower, mCri, mRobotType);
                    mCri = false;

					if(mGearCoreFindAdd > 0)
					{
						// The core-find bonus is added to the junk on every hit, so it builds up
						// on the same target over repeated hits.
						mJunkComponent.mCoreFindPerAdd = mJunkComponent.mCoreFindPerAdd + mGearCoreFindAdd;
					}
                    
					AttackEffect(mJunkTarget.GetComponent<csJunkBase>().mAttPivot.transform.position);
                }
                else if(mAttackIngState)
                {
					//여기에 고장나는 코드가 들어간다.
					mBrokenState = true;
					// Reached when the robot is already marked broken but is still attacking. It
					// stops the attack coroutine and the animation, and stores the breakdown
					// state.
					mAttackState = false;
					mAttackIngState = false;
					StopCoroutine(mAttackCoroutine);
					AnimationSetting("off");
					mCurrentRobotStatus = RobotStatus.RobotStatus_Breakdown;
					csGameInfoController.GetGameInfoController().SetRobotInfo(mRobotKey, "BrokenState", "Y");
                }
            }
        }
        else if(_tag == "AttackEnd")
        {
            if(!mBrokenState)
            {
                if(mJunkTarget != null)
                {
                    // The next swing is delayed by mAttackDelay, reduced by the "Device_3_4" value
                    // plus the "Device_1_4" value when mDevice_1_4_State is set. For example, a
                    // delay of 2 with a combined value of 0.25 gives 1.5 seconds before
                    // AttackSetting runs.
                    float mDelayValue = mAttackDelay;
                    float mDevicevalue = csDeviceController.GetDeviceController().GetDeviceValue("Device_3_4");
                    if(mDevice_1_4_State)
                    {
                        mDevicevalue = mDevicevalue + csDeviceController.GetDeviceController().GetDeviceValue("Device_1_4");
                    }
                    mDelayValue = mDelayValue - (mDelayValue * mDevicevalue);
                    Invoke("AttackSetting", mDelayValue);
                }
                else
                {
					// With the target gone, skill values reset. A queued mNextJunkTarget is then
					// promoted, with both movement coroutines stopped first so that only one path
					// is driven. Without a queued target, the robot wanders.
					SkillValueReset();
					mAttackIngState = false;
                    if(mNextJunkTarget != null)
					{
						mJunkTarget = mNextJunkTarget;
                        mNextJunkTarget = null;
						mAttackState = false;
						mAttackIngState = false;
                        mMoveState = false;
                        mRandomMoveState = false;
						StopCoroutine(mMovingRandomCoroutine);
					    StopCoroutine(mMovingCoroutine);
						MoveToTarget(mJunkTarget);
					}
                    else
                    {
                        MoveToRandom();
                    }

                }
                
            }
        }
        else if(_tag == "StartAnimEnd")
        {
            // Play starts here, which enables Update. A robot with zero moving speed is
            // stationary: non-buff robots become tower types, non-scavenger towers search for junk
            // in range, and buff robots enter the attack animation at once. Moving robots search
            // for junk, or, for the first buffer and for scavengers, for a robot.
            mIsPlay = true;
            if(mMovingSpeed == 0)
            {
                if(!mIsBuffType)
                {
					mIsTowerType = true;
                }
                
                if(!mIsBuffType && !mIsScaType)
                {

                    TowerFindJunkTarget();
                }
                if(mIsBuffType)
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
                if(!mIsBuffType && !mIsScaType)
                {

                    FindJunkTarget();
                }
                else if(mIsBuffType && mBufferIndex == 0)
                {
                    BufferFindRobotTarget();
                }
                else if (mIsScaType)
                {
                    ScavengerFindRobotTarget();
                }
            }
        }
    }
    void AttackEndFindTarget()
    {
        // Picks the junk search that matches how the robot moves: the tower search for stationary
        // robots and the normal search otherwise.
        if(mIsTowerType)
        {

            TowerFindJunkTarget();
        }
        else
        {
            FindJunkTarget();
        }
    }

    public override void RobotDragUpdate()
    {
        base.RobotDragUpdate();
    }
}
