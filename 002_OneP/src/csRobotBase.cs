/*
 * Drives one robot unit in a Unity scene: it picks a target (junk, another robot or a dropped
 * material, depending on flags set from the robot key), walks there in a coroutine, plays attack
 * animations and collects gold or materials up to a load capacity. Control cycles through
 * DefaultWaitIdle, a Find*Target method, MoveToTarget and Moving, MovedDoneListener, and
 * TryAttackJunk with AttackTarget; when nothing is found, MoveToRandom, MovingIdle and IdleStop
 * keep the robot wandering. RefreshRobotInfo builds the stats from the player's robot info and the
 * robot table, then layers device, skill and gear bonuses in that order, because each bonus is a
 * share of the base load or base working time. The attack helpers turn a base power into a hit
 * value from those bonuses and random rolls. Several bonuses are registered in the shared skill
 * controller and withdrawn again by AllStatusReset when the robot leaves the field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Most members are virtual so a robot kind can replace targeting, movement or attack; the boolean
/// state flags below are read and written by the coroutines, so a change to one flag usually has to
/// be matched in every place that sets the others.
/// </summary>
public class csRobotBase : csEventListener
{
	/// <summary>
	/// Idle, Moving and Attacking follow the animation triggers and coroutines; DeadBattery is set
	/// by RobotDeadBattery. Both DeadBattery and Breakdown stop movement loops, attack starts and
	/// DefaultWaitIdle.
	/// </summary>
	public enum RobotStatus
	{
		RobotStatus_Idle = 0,
		RobotStatus_Moving,
		RobotStatus_Attacking,
		RobotStatus_Breakdown,
		RobotStatus_DeadBattery,
	}

	public enum RobotType
	{
		RobotType_Default = 0,
		RobotType_Blaster,
		RobotType_Electronic,
		RobotType_Damage,
		RobotType_Crush,
		RobotType_Install,
	}

	/// <summary>
	/// Handles to the running coroutines, kept so a new target can stop the current walk before a
	/// new one starts; without the stop, two Moving loops would move the same transform.
	/// </summary>
	protected IEnumerator mMovingCoroutine;
	protected IEnumerator mMovingRandomCoroutine;
	protected IEnumerator mAttackCoroutine;

	public Transform mEffectPos;

	public bool mIsPlay;

	/// <summary>
	/// Has the form "Robo_" plus a number; RefreshRobotInfo strips the prefix to choose the buff,
	/// scavenger or gold flags.
	/// </summary>
	public string mRobotKey = string.Empty;
	/// <summary>
	/// Row key into the robot table for Att, AttSpeed, AI, Tired, Loadage, Range, MoveSpeed, Type
	/// and RA.
	/// </summary>
	public string mRobotXmlKey = string.Empty;
	public string mRobotGrade = string.Empty;
	/// <summary>
	/// Table Att plus the level bonus from LevelValueAdd.
	/// </summary>
	public int mPower = 10;
	public float mAttackDelay = 1f;
	/// <summary>
	/// Capacity before any bonus; every percentage load bonus is taken from this value, so
	/// LoadageAllRefresh can rebuild mLoadageValue without counting a bonus twice.
	/// </summary>
	protected int mBasicLoadage;
	/// <summary>
	/// Current capacity including bonuses, while mCurrentLoadage is how much is carried; the gauge
	/// shows their ratio.
	/// </summary>
	public int mLoadageValue;
	public int mCurrentLoadage;

	/// <summary>
	/// Table Tired with the level bonus; when it is zero or less, every working-time bonus below is
	/// skipped.
	/// </summary>
	protected float mBasicWorkingTime;
	public float mWorkingTime = 150f;
	public float mMaxWorkingTime = 150f;
	public float mBreakDownPercent;

	public float mAIValue;
	public float mMovingSpeed = 2f;

	/// <summary>
	/// Loop flags: clearing mMoveState ends Moving and clearing mRandomMoveState ends MovingIdle on
	/// their next frame.
	/// </summary>
	public bool mMoveState;
	public bool mRandomMoveState;
	protected Vector3 mRandomPos = Vector3.zero;

	/// <summary>
	/// True while the robot stands after a random walk; the Find*Target methods start a new random
	/// walk only when it is false, so a standing robot is not restarted every frame.
	/// </summary>
	public bool mIdleState;
	
	public bool mIsTowerType;

	/// <summary>
	/// mBufferIndex is 0, 1 or 2 for Robo_03, Robo_05 and Robo_10; mBuffValue is the shared attack
	/// buff registered by index 1.
	/// </summary>
	public bool mIsBuffType;
	public bool mIsGoldType;
	public int mBufferIndex;
	public float mBuffValue;
	public GameObject mTargetBuff;

	/// <summary>
	/// Scavengers collect materials instead of attacking; mIsRapan adds a short speed bonus after
	/// each pickup.
	/// </summary>
	public bool mIsScaType;
	public bool mIsRapan;

	public GameObject mTargetMat;

	/// <summary>
	/// Extra speed fraction from Rapan pickups, capped at 0.2 and cleared by RapanSkillReset.
	/// </summary>
	public float mMoveAdd;

	/// <summary>
	/// Seconds after the last pickup before the Rapan speed bonus is cleared.
	/// </summary>
	protected const float mRapanTime = 5f;

	/// <summary>
	/// While true, Device_1_4 adds to movement and attack animation speed; DeviceSkill_1_End clears
	/// it 10 seconds after DeviceSkill_1_Start.
	/// </summary>
	public bool mDevice_1_4_State = true;

	/// <summary>
	/// Last trigger sent to the Animator; AnimationSetting skips a repeat of it except for
	/// "attack".
	/// </summary>
	public string mAnimationState = string.Empty;

	/// <summary>
	/// mAttackState keeps AttackTarget looping until a swing is triggered; both flags are cleared
	/// whenever the robot is retargeted or powers off.
	/// </summary>
	public bool mAttackState;
	public bool mAttackIngState;
	public string mGrade = string.Empty;

	public bool mDragState;

	public bool mClickMe;
	public bool mBrokenState;

	public float mWorkValue = 1f;

	/// <summary>
	/// Table Range: both the arrival radius in Moving and the offset distance GetTargetPos uses
	/// around the target.
	/// </summary>
	public float mRange;

	/// <summary>
	/// Parallel lists: the count at index i belongs to the key at index i. MaterialSave adds to
	/// both together and SetLoadageMaterial clears both together.
	/// </summary>
	public List<string> mMaterialKeyList = new List<string>();
	public List<int> mMaterialCountList = new List<int>();

	public csRobotEnergyProgress mRobotEnergyProgress;
	public csRobotStateButton mStateButton;

	/// <summary>
	/// mJunkTarget is the current target; mNextJunkTarget holds a click made during an attack until
	/// AttackSetting takes it over.
	/// </summary>
	public GameObject mJunkTarget;
	public GameObject mNextJunkTarget;

	public RobotStatus mCurrentRobotStatus = RobotStatus.RobotStatus_Idle;

	/// <summary>
	/// Optional anchor for popups above the robot; RobotHeightPos falls back to the robot's own
	/// position.
	/// </summary>
	public GameObject mRobotHeightPivot;

	#region Device_Value

	/// <summary>
	/// Device values cached by DeviceSetting so the refresh methods can remove or re-add the same
	/// amounts later.
	/// </summary>
	protected float mDevice_Loadage;
	protected float mDevice_Working;
	protected float mDevice_DayWorking;
	protected float mDevice_NightWorking;

	#endregion

	#region Skill_Value

	/// <summary>
	/// Per-robot skill parameters read by SkillSetting. Fields ending in Per are whole-number
	/// percent chances and fields ending in Value are fractions (table percent times 0.01).
	/// </summary>
	protected float mSkill_B_Per;
	protected float mSkill_B_Value;
	protected int mSkill_E_Time;
	protected float mSKill_E_AddValue;
	protected float mSkill_E_Value;
	protected int mSkill_E_MaxCount;
	protected int mSkill_E_Count;
	protected bool mSkill_E_State;
	protected int mSkill_C_Per;
	protected float mSkill_C_Value;
	/// <summary>
	/// Three parallel slots for Skill C, so up to three chains can run at once; each slot is driven
	/// by its own SkillCSetting_ method.
	/// </summary>
	protected List<bool> mSkill_C_State = new List<bool>(){false,false,false};
	protected List<int> mSkill_C_Count = new List<int>(){0,0,0};
	protected List<GameObject> mSkill_C_Target = new List<GameObject>(){null,null,null};
	protected int mSkill_D_Core;
	protected int mSkill_D_CoreValue;
	protected int mSkill_D_MatAdd;
	protected int mSKill_I_Time;
	protected float mSKill_I_Value;

	protected float mSkillAttAdd;
	protected float mSkillLoadage;
	protected float mSKillWorkTime;
	protected float mSkillAllWorkTime;
	protected int mSkillAttTime;
	protected int mSkillAttPer;
	protected float mSKillAttValue;
	protected int mSkillAllAttSpeedTime;
	protected int mSkillAllAttSpeedPer;
	protected float mSkillAllSpeedValue;
	protected float mSkillRandomAttValue;
	protected float mSkillRandomAtt;
	protected GameObject mSkillRandomObj;
	protected int mSkillRandomTime;

	#endregion

	/// <summary>
	/// Set by CriAttackAdd when its roll hits.
	/// </summary>
	protected bool mCri = false;

	/// <summary>
	/// Table Type letter; "I" halves every movement slowdown and also picks the grade skill in
	/// SkillSetting.
	/// </summary>
	protected string mRobotType = string.Empty;
	/// <summary>
	/// Table RA plus the level bonus; compared with csJunkController.mRAvalue to choose a slowdown
	/// tier.
	/// </summary>
	protected float mRAres;

	#region Gear_Value

	protected int mGearAttAdd;
	protected float mSetAttAdd;

	protected float mGearBroken;
	protected float mSetBroken;

	protected int mGearWorking;
	protected float mSetWorking;

	protected int mGearLoadage;
	protected float mSetLoadage;

	protected int mGearAi;
	protected float mSetAi;
	protected float mGearCoreAdd;

	protected int mGearMatAdd;

	/// <summary>
	/// Filled both from "All" gear stats (mGearAll as a fraction, mGearAllInt as the raw sum) and
	/// from set bonuses 1 and 7.
	/// </summary>
	protected float mGearAll;
	protected int mGearAllInt;

	protected float mGearCoreFindAdd;
	protected float mGear_B_Add;
	protected float mGear_E_Add;
	protected float mGear_C_Add;
	protected float mGear_D_Add;
	protected float mGear_I_Add;

	protected int mGearFullWorking;
	protected int mGearRepair;
	protected int mGearPlusMat;
	protected int mGearRecoveryPer;
	protected int mGearRecoveryValue;
	protected int mGearUltimatePer;
	protected float mGearUltimateValue;
	protected int mGearCuttingPer;
	protected float mGearCuttingValue;
	protected float mGearExternalValue;
	private int mGearExternalPer;

	#endregion

	public GameObject mSkill_1_4_Target;


	/// <summary>
	/// Same type dispatch as in MovingIdle and DefaultWaitIdle: plain robots search junk (towers
	/// only within range), buffer index 0 looks for a robot, buffer indexes 1 and 2 attack where
	/// they stand, and scavengers look for materials.
	/// </summary>
	public void IdleFindTarget()
	{
		if(mIsBuffType == false && mIsScaType == false)
		{
			if(mIsTowerType)
				TowerFindJunkTarget();
			else
				FindJunkTarget();
		}
		else
		{
			if(mIsBuffType && mBufferIndex == 0)
			{
				BufferFindRobotTarget();
			}
			else if(mIsBuffType)
			{
				// Buffers 1 and 2 need no target; they stop all movement and play the attack
				// animation in place.
				mIdleState = false;
				mRandomMoveState = false;
				mMoveState = false;
				mAttackState = true;

				AnimationSetting("attack");
			}
			else if(mIsScaType)
			{
				ScavengerFindRobotTarget();
			}
		}
	}
		
	#region Dragging

	/// <summary>
	/// Runs while a robot is dragged and does nothing while a popup is open. Once no touch remains
	/// the drag counts as released: the drag flags are cleared and a ray is cast from the camera
	/// through Input.mousePosition, and every collider it crosses goes to RaycastCheck.
	/// </summary>
	public virtual void RobotDragUpdate()
	{
		if(csPlayGameController.GetPlayGameController().mPopupController.IsPopupShowing() == false)
		{
			bool _isDragExit = false;
			int touchCount = Input.touchCount;
			if(touchCount <= 0)
			{
				_isDragExit = true;
			}

			if(_isDragExit)
			{
				mDragState = false;
				mClickMe = false;

				Camera main = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();
				Ray ray;
				RaycastHit[] hits = null;
				ray = main.ScreenPointToRay (Input.mousePosition);
				hits = Physics.RaycastAll (ray);

				RaycastCheck(hits);
			}
		}
	}

	/// <summary>
	/// Handles a release. With no hits it toggles the state button: it takes one from the pool with
	/// a 5 second auto-close, or closes the open one and cancels that timer. Junk hits retarget the
	/// robot; other hits either return a dead or broken robot to its slot, select it for bottom
	/// skill 1, or toggle the state button.
	/// </summary>
	public virtual void RaycastCheck(RaycastHit[] _raycastList)
	{
		int _raycastCount = _raycastList.Length;
		if(_raycastCount <= 0)
		{
			if(mStateButton == null)
			{
				GameObject _poolingObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("RobotStateButton", "pooling");
				_poolingObj.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
				_poolingObj.transform.localScale = Vector3.one;
				_poolingObj.GetComponent<csRobotStateButton>().InitData (this);
				Invoke("StateButtonDestroy",5.0f);
			}
			else
			{
				CancelInvoke("StateButtonDestroy");
				Destroy(mStateButton.gameObject);
			}
		}

		for(int i=0; i<_raycastList.Length; i++)
		{
			RaycastHit _hit = _raycastList[i];
			string _tag = _hit.collider.tag;
			if(_tag == "Junk")
			{
				// Towers and buffers keep their own targeting, so clicked junk is ignored for
				// them.
				if(mIsTowerType || mIsBuffType)
				{

				}
				else
				{
					// With no current target, the random walk, the idle timer and both walk
					// coroutines are stopped before walking to the clicked junk, and an aim marker
					// is placed at the junk's mAttPivot. The break makes one release pick exactly
					// one junk.
					if(mJunkTarget == null)
					{
						mRandomMoveState = false;
						if(IsInvoking("IdleStop"))
							CancelInvoke ("IdleStop");
						
						mIdleState = false;

						mJunkTarget = _hit.collider.gameObject;
						mAttackState = false;
						mAttackIngState = false;
						mMoveState = false;
						if(mMovingCoroutine != null)
							StopCoroutine(mMovingCoroutine);
						if(mMovingRandomCoroutine != null)
							StopCoroutine(mMovingRandomCoroutine);
						
						MoveToTarget(mJunkTarget);

						GameObject _targetAimObj = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_TargetAim);
						csTargetAim _targetAimCom = _targetAimObj.GetComponent<csTargetAim>();
						_targetAimCom.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
						_targetAimCom.transform.localScale = Vector2.one;
						_targetAimCom.SettingData(mJunkTarget.GetComponent<csJunkBase>().mAttPivot.transform.position);
						break;
					}
					else if(mJunkTarget != _hit.collider.gameObject)
					{
						// During an attack the new junk is only queued; AttackSetting switches to
						// it after the current swing. A click on the junk already targeted matches
						// neither branch and changes nothing.
						if(mCurrentRobotStatus == RobotStatus.RobotStatus_Attacking)
						{
							mNextJunkTarget = _hit.collider.gameObject;
						}
						else
						{
							mRandomMoveState = false;
							if(IsInvoking("IdleStop"))
								CancelInvoke ("IdleStop");
							
							mIdleState = false;

							mJunkTarget = _hit.collider.gameObject;
							mAttackState = false;
							mAttackIngState = false;
							mMoveState = false;
							if(mMovingCoroutine != null)
								StopCoroutine(mMovingCoroutine);
							if(mMovingRandomCoroutine != null)
								StopCoroutine(mMovingRandomCoroutine);
							
							MoveToTarget(mJunkTarget);

							GameObject _targetAimObj = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_TargetAim);
							csTargetAim _targetAimCom = _targetAimObj.GetComponent<csTargetAim>();
							_targetAimCom.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
							_targetAimCom.transform.localScale = Vector2.one;
							_targetAimCom.SettingData(mJunkTarget.GetComponent<csJunkBase>().mAttPivot.transform.position);
							break;
						}
					}
				}
			}
			else if(mCurrentRobotStatus == RobotStatus.RobotStatus_DeadBattery || mCurrentRobotStatus == RobotStatus.RobotStatus_Breakdown)
			{
				RobotToSlot();
			}
			else
			{
				// In skill 1 selection mode the robot is handed to the skill unless its key is one
				// of the buff, scavenger or gold keys set up in RefreshRobotInfo.
				if(csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[0].mSelectSkill_1_State)
				{
					if(this.mRobotKey != "Robo_03" && this.mRobotKey != "Robo_05" && this.mRobotKey != "Robo_10"
						&& this.mRobotKey != "Robo_22" && this.mRobotKey != "Robo_23" && this.mRobotKey != "Robo_24"
						&& this.mRobotKey != "Robo_101")
					{
						csPlayGameController.GetPlayGameController().mBottomSkillController.mListCom[0].Skill_1_SelectRobot(this);
					}
				}
				else
				{
					if(mStateButton == null)
					{
						GameObject _poolingObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("RobotStateButton", "pooling");
						_poolingObj.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
						_poolingObj.transform.localScale = Vector3.one;
						_poolingObj.GetComponent<csRobotStateButton>().InitData (this);
						Invoke("StateButtonDestroy",5.0f);
					}
					else
					{
						CancelInvoke("StateButtonDestroy");
						Destroy(mStateButton.gameObject);
					}
				}
			}
		}
	}

	/// <summary>
	/// Invoke target for the 5 second auto-close of the state button.
	/// </summary>
	private void StateButtonDestroy()
	{
		if(mStateButton != null)
			Destroy(mStateButton.gameObject);
	}

	/// <summary>
	/// Takes the robot off the field. It closes its UI, records its battle state (R when a limited
	/// working time has run out, B when broken, otherwise T), re-sorts the robot info, withdraws
	/// its shared skill values, and only then removes the object from the robot controller.
	/// </summary>
	public void RobotToSlot()
	{
		if(mStateButton != null)
		{
			CancelInvoke("StateButtonDestroy");
			Destroy(mStateButton.gameObject);
		}

		if(mRobotEnergyProgress != null)
		{
			mRobotEnergyProgress.DeleteProgress();
		}

		// The mBasicWorkingTime check keeps robots with no working limit from being stored with
		// the out-of-time state.
		if(mWorkingTime <= 0f && mBasicWorkingTime > 0)
		{
			csGameInfoController.GetGameInfoController().SetRobotInfo(this.mRobotKey,"BattleState","R");
		}
		else if(mBrokenState)
		{
			csGameInfoController.GetGameInfoController().SetRobotInfo(this.mRobotKey,"BattleState","B");
		}
		else
		{
			csGameInfoController.GetGameInfoController().SetRobotInfo(this.mRobotKey,"BattleState","T");
		}
		csGameInfoController.GetGameInfoController().RobotInfoSort(true);
		AllStatusReset();

		csRobotController.GetRobotController().RemoveRobot(this.gameObject);
	} 

	#endregion


	/// <summary>
	/// Chooses a random approach point around the target at mRange and starts Moving toward it. The
	/// previous walk is not stopped here, so callers stop mMovingCoroutine first.
	/// </summary>
	public virtual void MoveToTarget(GameObject _targetObject)
	{
		Vector3 _targetPos = GetTargetPos(_targetObject, mRange);
		mMoveState = true;
		mMovingCoroutine = Moving(_targetObject, _targetPos);
		StartCoroutine(mMovingCoroutine);
	}

	/// <summary>
	/// Walks toward a point fixed at start, so a target that moves is not followed. Each frame it
	/// stops on power-off or breakdown, falls back to DefaultWaitIdle if the target was destroyed,
	/// and calls MovedDoneListener once within mRange of the chosen point.
	/// </summary>
	private IEnumerator Moving(GameObject _targetObject, Vector3 _pos)
	{
		// Waiting one frame lets the caller finish setting flags before the first distance check.
		yield return null;
		while(mMoveState)
		{
			if(mCurrentRobotStatus == RobotStatus.RobotStatus_DeadBattery || mCurrentRobotStatus == RobotStatus.RobotStatus_Breakdown)
			{
				break;
			}

			if(_targetObject == null)
			{
				DefaultWaitIdle ();
				break;
			}
			float _dist = Vector2.Distance(this.transform.localPosition, _pos);

			if(_dist < mRange)
			{
				mMoveState = false;
				MovedDoneListener(_targetObject);
				break;
			}

			mCurrentRobotStatus = RobotStatus.RobotStatus_Moving;
			AnimationSetting("walk");

			{
				// Speed grows by the sum of the device bonuses and mMoveAdd: base 2 with
				// Device_3_4 0.1, Device_1_4 0.1 and mMoveAdd 0.05 gives 2 + 2 × 0.25 = 2.5.
				float _movingSpeed = mMovingSpeed;

				float _unitValue = csDeviceController.GetDeviceController().GetDeviceValue("Device_3_4");
				if(mDevice_1_4_State)
					_unitValue += csDeviceController.GetDeviceController().GetDeviceValue("Device_1_4");
				_unitValue += mMoveAdd;
				if(_unitValue > 0)
					_movingSpeed += mMovingSpeed*_unitValue;

				// When the field RA value reaches the robot's resistance, the cut depends on how
				// far above it is: RA 100 with resistance 90 gives a 20% cut (2.5 becomes 2.0),
				// resistance 60 gives 50% (1.25), and resistance 40 gives 70% (0.75). The int
				// casts truncate 80% and 50% of RA before the comparison.
				int _raValue = csJunkController.GetJunkController().mRAvalue;
				if(_raValue >= mRAres)
				{
					int _malus1 = (int)(_raValue*0.8f);
					if(_malus1 <= mRAres)
					{
						// Type "I" takes half of each cut: at 20% the loss is 0.25 instead of 0.5,
						// so 2.5 becomes 2.25.
						if(mRobotType == "I")
						{
							float _sub = _movingSpeed*0.2f;
							_sub -= _sub*0.5f;
							_movingSpeed -= _sub;
						}
						else
						{
							_movingSpeed -= _movingSpeed*0.2f;
						}
					}
					else
					{
						int _malus2 = (int)(_raValue*0.5f);
						if(_malus2 <= mRAres)
						{
							if(mRobotType == "I")
							{
								float _sub = _movingSpeed*0.5f;
								_sub -= _sub*0.5f;
								_movingSpeed -= _sub;
							}
							else
							{
								_movingSpeed -= _movingSpeed*0.5f;
							}
						}
						else
						{
							if(mRobotType == "I")
							{
								float _sub = _movingSpeed*0.7f;
								_sub -= _sub*0.5f;
								_movingSpeed -= _sub;
							}
							else
							{
								_movingSpeed -= _movingSpeed*0.7f;
							}
						}
					}
				}

				Vector2 _resultPos = Vector2.MoveTowards(this.transform.localPosition, _pos, Time.deltaTime * _movingSpeed);
				// The x scale is flipped to -1 when the next step goes toward larger x, and back
				// to 1 otherwise.
				if(transform.localPosition.x < _resultPos.x)
				{
					this.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
				}
				else
				{
					this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
				// z is set to the y value so depth order follows vertical position.
				this.transform.localPosition = new Vector3(_resultPos.x, _resultPos.y, _resultPos.y);
			}
			yield return null;
		}

		// Resets only a Moving status; arrival may already have switched it to Attacking through
		// MovedDoneListener.
		if(mCurrentRobotStatus == RobotStatus.RobotStatus_Moving)
			mCurrentRobotStatus = RobotStatus.RobotStatus_Idle;
	}

	/// <summary>
	/// Ignored while a random walk is running. The destination is drawn in local space, x from -5.5
	/// to 5.5 and y from -2.5 to 0.7.
	/// </summary>
	public virtual void MoveToRandom()
	{
		if(mRandomMoveState == false)
		{
			this.mRandomPos.x = UnityEngine.Random.Range(-5.5f, 5.5f);
			this.mRandomPos.y = UnityEngine.Random.Range(-2.5f, 0.7f);
			
			mRandomMoveState = true;
			mMovingRandomCoroutine = MovingIdle();
			StartCoroutine(mMovingRandomCoroutine);
		}
	}

	/// <summary>
	/// Wanders to mRandomPos and runs the type's target search every frame, so a target found
	/// mid-walk clears mRandomMoveState and ends this loop. On arrival (within 0.01) the robot goes
	/// idle and IdleStop is scheduled 3 seconds later.
	/// </summary>
	private IEnumerator MovingIdle()
	{
		mCurrentRobotStatus = RobotStatus.RobotStatus_Moving;
		AnimationSetting("walk");

		yield return null;
		while(mRandomMoveState)
		{
			if(mCurrentRobotStatus == RobotStatus.RobotStatus_DeadBattery || mCurrentRobotStatus == RobotStatus.RobotStatus_Breakdown)
			{
				break;
			}
			
			float _dist = Vector2.Distance(this.transform.localPosition, this.mRandomPos);
			
			// mIdleState is set before the search on the same frame, so a search that finds
			// nothing does not start a new random walk at once.
			if(_dist < 0.01f)
			{
				mRandomMoveState = false;
				mIdleState = true;
				mCurrentRobotStatus = RobotStatus.RobotStatus_Idle;

				AnimationSetting("idle");

				Invoke("IdleStop",3f);
			}
			else
			{
				float _movingSpeed = mMovingSpeed;

				float _unitValue = csDeviceController.GetDeviceController().GetDeviceValue("Device_3_4");
				if(mDevice_1_4_State)
					_unitValue += csDeviceController.GetDeviceController().GetDeviceValue("Device_1_4");
				_unitValue += mMoveAdd;
				if(_unitValue > 0)
					_movingSpeed += mMovingSpeed*_unitValue;


				int _raValue = csJunkController.GetJunkController().mRAvalue;
				if(_raValue >= mRAres)
				{
					int _malus1 = (int)(_raValue*0.8f);
					if(_malus1 <= mRAres)
					{
						if(mRobotType == "I")
						{
							float _sub = _movingSpeed*0.2f;
							_sub -= _sub*0.5f;
							_movingSpeed -= _sub;
						}
						else
						{
							_movingSpeed -= _movingSpeed*0.2f;
						}
					}
					else
					{
						int _malus2 = (int)(_raValue*0.5f);
						if(_malus2 <= mRAres)
						{
							if(mRobotType == "I")
							{
								float _sub = _movingSpeed*0.5f;
								_sub -= _sub*0.5f;
								_movingSpeed -= _sub;
							}
							else
							{
								_movingSpeed -= _movingSpeed*0.5f;
							}
						}
						else
						{
							if(mRobotType == "I")
							{
								float _sub = _movingSpeed*0.7f;
								_sub -= _sub*0.5f;
								_movingSpeed -= _sub;
							}
							else
							{
								_movingSpeed -= _movingSpeed*0.7f;
							}
						}
					}
				}

				Vector2 _pos = Vector2.MoveTowards(this.transform.localPosition,this.mRandomPos,Time.deltaTime * _movingSpeed);
				if(transform.localPosition.x < _pos.x)
				{
					this.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
				}
				else
				{
					this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
				this.transform.localPosition = new Vector3(_pos.x, _pos.y, _pos.y);
			}
			
			if(mIsBuffType == false && mIsScaType == false)
			{
				if(mIsTowerType)
					TowerFindJunkTarget();
				else
					FindJunkTarget();
			}
			else
			{
				if(mIsBuffType && mBufferIndex == 0)
				{
					BufferFindRobotTarget();
				}
				else if(mIsBuffType)
				{
					mIdleState = false;
					mRandomMoveState = false;
					mMoveState = false;
					mAttackState = true;
					
					AnimationSetting("attack");
				}
				else if(mIsScaType)
				{
					ScavengerFindRobotTarget();
				}
			}
			
			yield return null;
		}
		// A dead or broken status is kept; any other exit leaves the robot Idle.
		if(mCurrentRobotStatus != RobotStatus.RobotStatus_DeadBattery && mCurrentRobotStatus != RobotStatus.RobotStatus_Breakdown)
			mCurrentRobotStatus = RobotStatus.RobotStatus_Idle;
	}

	/// <summary>
	/// Runs 3 seconds after a random walk ends and starts another one only if no junk target was
	/// picked up in the meantime.
	/// </summary>
	public void IdleStop()
	{
		if(mJunkTarget == null)
		{
			mIdleState = false;
			this.MoveToRandom();
		}
	}

	/// <summary>
	/// Re-sends the attack trigger; AnimationSetting always lets "attack" through even when it is
	/// already the current state.
	/// </summary>
	public void AgainAttack()
	{
		AnimationSetting("attack");
	}
		
	/// <summary>
	/// Called when a walk ends. For scavengers, a target tagged neither Junk nor Robot is a
	/// material: it is picked up and the search restarts. Other robots start attacking and schedule
	/// the Skill E ramp mSkill_E_Time seconds later, cancelling any earlier schedule. A null target
	/// sends the robot back to DefaultWaitIdle.
	/// </summary>
	public virtual void MovedDoneListener(GameObject _target = null)
	{
		if(_target != null)
		{
			if(mIsScaType)
			{
				if(_target.tag != "Junk" && _target.tag != "Robot")
				{
					_target.GetComponent<csMatarialSetting>().ButtonActionGetItem();
					DefaultWaitIdle();

					// Each pickup adds 0.05 speed, capped at 0.2: four pickups in a row give 0.05,
					// 0.10, 0.15, 0.20, and a fifth stays at 0.2. The reset is pushed back to 5
					// seconds after the latest pickup.
					if(mIsRapan)
					{
						mMoveAdd += 0.05f;
						if(mMoveAdd > 0.2f)
						{
							mMoveAdd = 0.2f;
						}
						if(IsInvoking("RapanSkillReset"))
						{
							CancelInvoke("RapanSkillReset");
						}
						Invoke("RapanSkillReset",mRapanTime);
					}
				}
				else
				{
					DefaultWaitIdle();
				}
			}
			else
			{
				TryAttackJunk(_target);

				mSkill_E_State = true;
				if(IsInvoking("SkillEValueAdd"))
				{
					CancelInvoke("SkillEValueAdd");
				}
				Invoke("SkillEValueAdd", (float)mSkill_E_Time);
			}
		}
		else
		{
			DefaultWaitIdle();
		}
	}
	public void RapanSkillReset()
	{
		mMoveAdd = 0f;
	}

	/// <summary>
	/// Decides what follows a swing. A queued target wins: the Skill E ramp and D core value are
	/// reset, both walks are stopped and the robot walks to it. Otherwise it attacks the current
	/// target again, or wanders when there is none.
	/// </summary>
	private void AttackSetting()
	{
		if(mNextJunkTarget != null)
		{
			this.SkillValueReset();

			mAttackIngState = false;
			mJunkTarget = mNextJunkTarget;
			mNextJunkTarget = null;
			mAttackState = false;
			mAttackIngState = false;
			mRandomMoveState = false;
			mMoveState = true;
			if(mMovingRandomCoroutine != null)
				StopCoroutine(mMovingRandomCoroutine);
			if(mMovingCoroutine != null)
				StopCoroutine(mMovingCoroutine);
			
			MoveToTarget(mJunkTarget);

		}
		else
		{
			if(mJunkTarget != null)
			{
				TryAttackJunk(mJunkTarget);
			}
			else
			{
				MoveToRandom();
			}

		}
	}

	/// <summary>
	/// Refused while out of battery or broken; otherwise starts one AttackTarget run.
	/// </summary>
	public virtual void TryAttackJunk(GameObject _target)
	{
		if(mCurrentRobotStatus == RobotStatus.RobotStatus_DeadBattery || mCurrentRobotStatus == RobotStatus.RobotStatus_Breakdown)
		{
			return;
		}

		mAttackState = true;
		mAttackIngState = true;
		mAttackCoroutine = AttackTarget(_target);
		StartCoroutine(mAttackCoroutine);
	}

	/// <summary>
	/// Usually runs for a single frame: once the junk is Idle it faces it, triggers the attack
	/// animation and clears mAttackState, which ends the loop. Junk in any other state, or a
	/// destroyed target, sends the robot back to DefaultWaitIdle. Buff types skip the junk state
	/// check because their target is a robot.
	/// </summary>
	private IEnumerator AttackTarget(GameObject _target)
	{
		while(mAttackState)
		{
			if(_target == null)
			{
				DefaultWaitIdle ();
				break;
			}

			mCurrentRobotStatus = RobotStatus.RobotStatus_Attacking;

			if(mIsBuffType == false)
			{
				csJunkBase _targetCom = _target.GetComponent<csJunkBase>();
				if(_targetCom.mCurrentJunkState == csJunkBase.JunkState.JunkState_Idle)
				{
					Vector3 _robotPos = transform.localPosition;
					if(_robotPos.x < _targetCom.transform.position.x)
					{
						this.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
					}
					else
					{
						this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					}
					AnimationSetting("attack");
					mAttackState = false;

				}
				else if(_targetCom.mCurrentJunkState == csJunkBase.JunkState.JunkState_Die)
				{
					DefaultWaitIdle ();
					break;
				}
				else
				{
					DefaultWaitIdle ();
					break;
				}
			}
			else
			{
				Vector3 _robotPos = transform.localPosition;
				if(_robotPos.x < _target.transform.position.x)
				{
					this.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
				}
				else
				{
					this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
				AnimationSetting("attack");
				mAttackState = false;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Only the power and breakdown check; overrides add the actual skill shot.
	/// </summary>
	public virtual void ShotToSkill()
	{
		if(mCurrentRobotStatus == RobotStatus.RobotStatus_DeadBattery || mCurrentRobotStatus == RobotStatus.RobotStatus_Breakdown)
		{
			return;
		}


	}

	#region Find_Target

	/// <summary>
	/// Each scan stores its result in mJunkTarget, null included, so a failed scan also clears the
	/// old target.
	/// </summary>
	public virtual GameObject ScaningTarget()
	{
		GameObject _targetObj = csJunkController.GetJunkController().GetNearJunkTarget(this.gameObject);
		mJunkTarget = _targetObj;
		return _targetObj;
	}

	public virtual GameObject ScaningGoldTarget()
	{
		GameObject _targetObj = csJunkController.GetJunkController().GetNearGoldJunkTarget(this.gameObject);
		mJunkTarget = _targetObj;
		return _targetObj;
	}

	public virtual GameObject TowerScaningTarget()
	{
		GameObject _targetObj = csJunkController.GetJunkController().TowerGetNearJunkTarget(this.gameObject, mRange);
		mJunkTarget = _targetObj;
		return _targetObj;
	}

	/// <summary>
	/// Finds the nearest other robot closer than 50 units. When none is closer, the index stays 0
	/// and the first container entry is returned; an empty container gives null.
	/// </summary>
	public virtual GameObject BuffScaningTarget()
	{
		List<GameObject> _robotContainer = csRobotController.GetRobotController().mRobotContainer;
		int _targetIndex = 0;

		float _dist = 50f;
		for(int i=0; i<_robotContainer.Count; i++)
		{
			if(_robotContainer[i] != this.gameObject)
			{
				float _d = Vector3.Distance(_robotContainer[i].transform.localPosition, this.gameObject.transform.localPosition);
				
				if(_dist > _d)
				{
					_dist = _d;
					_targetIndex = i;
				}
			}
		}
		if(_robotContainer.Count > 0)
		{
			mTargetBuff = _robotContainer[_targetIndex];

			return mTargetBuff;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Nearest material closer than 50 units, with the same index 0 fallback; mTargetMat is set to
	/// null when the list is empty.
	/// </summary>
	public virtual GameObject MatScaningTarget()
	{
		List<GameObject> _matContainer = csJunkController.GetJunkController().mMaterialList;
		int _targetIndex = 0;

		float _dist = 50f;
		for(int i=0; i<_matContainer.Count; i++)
		{
			float _d = Vector3.Distance(_matContainer[i].transform.localPosition, this.gameObject.transform.localPosition);

			if(_dist > _d)
			{
				_dist = _d;
				_targetIndex = i;
			}
		}
		if(_matContainer.Count > 0)
		{
			mTargetMat = _matContainer[_targetIndex];
		}
		else
		{
			mTargetMat = null;
		}
		return mTargetMat;
	}

	#endregion

	#region Animation

	/// <summary>
	/// Sends an Animator trigger, skipping repeats except "attack", and keeps the status in step
	/// with it. Attack speed is 1 when no TimeAttSpeed value is active and 1 minus that value
	/// otherwise, then raised by the device bonuses: 0.2 and devices 0.1 give 0.8 + 0.08 = 0.88.
	/// Other triggers reset the speed to 1. With no Animator in the children nothing happens, not
	/// even the state record.
	/// </summary>
	public virtual void AnimationSetting(string _trigger)
	{
		if(_trigger != mAnimationState || _trigger == "attack")
		{
			Animator _animator = this.gameObject.GetComponentInChildren<Animator>();
			if(_animator != null)
			{
				mAnimationState = _trigger;
				if(_trigger == "attack")
				{
					float _Max_skillValue = csRobotSkillController.GetSkillController().GetSkillValue(csRobotSkillController.SkillValueType.TimeAttSpeed); 
					if(_Max_skillValue == 0)
					{
						_Max_skillValue = 1.0f;
					}
					else
					{
						_Max_skillValue = 1.0f - _Max_skillValue;
					}

					float _skill_3_4 = csDeviceController.GetDeviceController().GetDeviceValue("Device_3_4");
					if(mDevice_1_4_State)
						_skill_3_4 += csDeviceController.GetDeviceController().GetDeviceValue("Device_1_4");
					if(_skill_3_4 > 0)
					{
						_Max_skillValue += _Max_skillValue * _skill_3_4;
					}
					_animator.speed = _Max_skillValue;
					if(this.mRobotKey == "Robo_19")
					{
						csSoundDelegater.PlayEffect("Sawing01");
					}

					mCurrentRobotStatus = RobotStatus.RobotStatus_Attacking;

				}
				else
				{
					if(_trigger == "idle")
					{
						mCurrentRobotStatus = RobotStatus.RobotStatus_Idle;
					}
					else if(_trigger == "walk")
					{
						mCurrentRobotStatus = RobotStatus.RobotStatus_Moving;
					}

					_animator.speed = 1.0f;
				}
				_animator.SetTrigger(_trigger);
			}
		}
	}

	#endregion

	#region Status_Setting

	/// <summary>
	/// Walks to the nearest junk, cancelling the idle timer and random walk first; with none found
	/// and not already idle, it wanders.
	/// </summary>
	public virtual void FindJunkTarget()
	{
		GameObject _target = null;
		_target = this.ScaningTarget();
		if(_target != null)
		{
			if(IsInvoking("IdleStop"))
				CancelInvoke ("IdleStop");
			mIdleState = false;
			mRandomMoveState = false;
			mMoveState = true;
			mJunkTarget = _target;
			MoveToTarget(_target);
		}
		else
		{
			if(mIdleState == false)
			{
				this.MoveToRandom();
			}
		}
	}

	/// <summary>
	/// Towers never walk to junk: a target within mRange goes straight to MovedDoneListener, so the
	/// attack starts where the tower stands.
	/// </summary>
	public virtual void TowerFindJunkTarget()
	{
		GameObject _target = null;
		_target = this.TowerScaningTarget();
		if(_target != null)
		{
			if(IsInvoking("IdleStop"))
				CancelInvoke ("IdleStop");
			mIdleState = false;
			mRandomMoveState = false;
			mMoveState = false;
			MovedDoneListener(_target);
		}
		else
		{
			if(mIdleState == false)
			{
				this.MoveToRandom();
			}
		}
	}

	/// <summary>
	/// Faces the nearest robot and plays the attack animation without moving; AttackTarget is not
	/// involved.
	/// </summary>
	public virtual void BufferFindRobotTarget()
	{
		GameObject _target = null;
		_target = this.BuffScaningTarget();
		if(_target != null)
		{
			if(IsInvoking("IdleStop"))
				CancelInvoke ("IdleStop");
			mIdleState = false;
			mRandomMoveState = false;
			mMoveState = false;
			mAttackState = true;

			Vector3 _pos = this.transform.localPosition;
			if(_pos.x < _target.transform.position.x)
			{
				this.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
			}
			else
			{
				this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}

			AnimationSetting("attack");
		}
		else
		{
			if(mIdleState == false)
			{
				this.MoveToRandom();
			}
		}
	}

	/// <summary>
	/// Walks to the nearest material; the pickup itself happens in MovedDoneListener on arrival.
	/// </summary>
	public virtual void ScavengerFindRobotTarget()
	{
		GameObject _target = null;
		_target = this.MatScaningTarget();
		if(_target != null)
		{
			if(IsInvoking("IdleStop"))
				CancelInvoke ("IdleStop");
			mIdleState = false;
			mRandomMoveState = false;
			mMoveState = false;
			MoveToTarget(_target);
		}
		else
		{
			if(mIdleState == false)
			{
				this.MoveToRandom();
			}
		}
	}


	/// <summary>
	/// Common reset point after a target is lost or reached: it shows the idle animation and runs
	/// the type's target search. Nothing happens while out of battery or broken.
	/// </summary>
	public virtual void DefaultWaitIdle()
	{
		if(mCurrentRobotStatus == RobotStatus.RobotStatus_DeadBattery || mCurrentRobotStatus == RobotStatus.RobotStatus_Breakdown)
		{
			return;
		}

		AnimationSetting("idle");

		if(mIsBuffType == false && mIsScaType == false)
		{
			if(mIsTowerType)
				TowerFindJunkTarget();
			else
				FindJunkTarget();
		}
		else
		{
			if(mIsBuffType && mBufferIndex == 0)
			{
				BufferFindRobotTarget();
			}
			else if(mIsBuffType)
			{
				mIdleState = false;
				mRandomMoveState = false;
				mMoveState = false;
				mAttackState = true;

				AnimationSetting("attack");
			}
			else if(mIsScaType)
			{
				ScavengerFindRobotTarget();
			}
		}
	}

	/// <summary>
	/// Picks a point on an ellipse around the target, on the side the robot is already on: -70 to
	/// 40 degrees when the robot is to the right, 140 to 250 when left. The vertical part is
	/// halved; with distance 1 and 30 degrees the point is the target plus (0.866, 0.25). Points
	/// outside the robot field are moved back into it.
	/// </summary>
	public Vector3 GetTargetPos(GameObject _target, float _distance = 1.0f)
	{
		Vector3 _targetPos = _target.transform.localPosition;

		float _dir = 0f;
		Vector3 _robotPos = this.transform.localPosition;
		if(_robotPos.x > _targetPos.x)
		{
			_dir = UnityEngine.Random.Range (-70f,40f);
		}
		else
		{
			_dir = UnityEngine.Random.Range (140f,250f);
		}
		float _angle = _dir * Mathf.PI / 180.0f;
		Vector3 _result = new Vector3(_distance*Mathf.Cos(_angle)+_targetPos.x, _distance*Mathf.Sin(_angle)*0.5f+_targetPos.y);

		if(!csFieldInfoController.IsEnableRobotField(_result))
		{
			_result = csFieldInfoController.GetConvertEnableField(_result);
		}
		return _result;
	}

	public Vector2 RobotHeightPos()
	{
		if(mRobotHeightPivot == null)
		{
			return this.transform.position;
		}
		else
		{
			return mRobotHeightPivot.transform.position;
		}
	}

	#endregion

	#region Refresh_Data

	/// <summary>
	/// Spawns the regen effect at the robot, stores the keys, then builds all stats.
	/// </summary>
	public virtual void InitData(string _robotKey, string _xmlKey, string _grade)
	{
		csEffectCreateController.GetEffectController().CreateEffect(this.transform.localPosition,"FX_idle_Regen");
		mRobotKey = _robotKey;
		mRobotXmlKey = _xmlKey;
		mRobotGrade = _grade;

		RefreshRobotInfo();
	}

	/// <summary>
	/// _level arrives already multiplied by 0.2, so each level adds 20% of the base value: level 3
	/// with Att 50 gives 0.6 × 50 = 30, so power 80. Gold robots get no level bonus from here.
	/// </summary>
	private float LevelValueAdd(float _level, float _value)
	{
		if(mIsGoldType)
		{
			_value = 0;
		}
		else
		{
			_value *= _level;
		}
		return _value;
	}

	/// <summary>
	/// Builds all stats from the robot info and table. With _reload true the current working time
	/// is kept, and the capacity is rebuilt from its base at the end. The type flags are only ever
	/// set to true here.
	/// </summary>
	public virtual void RefreshRobotInfo(bool _reload = false)
	{
		Dictionary<string,string> _info = csGameInfoController.GetGameInfoController().GetRobotInfo(mRobotKey);
		Dictionary<string, Dictionary<string, string>> _tableInfo = csTableManager.GetInstance().GetTableInfo(csTableManager.TableKey_DicType.TableKey_DicType_Robot);
		string _robotNumber = mRobotKey.Replace("Robo_", string.Empty);

		if(_robotNumber == "03")
		{
			mIsBuffType = true;
			mBufferIndex = 0;
		}
		else if(_robotNumber == "05")
		{
			mIsBuffType = true;
			mBufferIndex = 1;
		}
		else if(_robotNumber == "10")
		{
			mIsBuffType = true;
			mBufferIndex = 2;
			csRobotSkillController.GetSkillController().SetSkillValue(csRobotSkillController.SkillValueType.HitDamage, 0.03f, null, 3);
		}
		else if(_robotNumber == "22" || _robotNumber == "24")
		{
			mIsScaType = true;
		}
		else if(_robotNumber == "23")
		{
			mIsScaType = true;
			mIsRapan = true;
		}
		else if(_robotNumber == "101")
		{
			mIsGoldType = true;
		}

		float _level = float.Parse(_info["Level"]);
		_level *= 0.2f;

		mPower = int.Parse(_tableInfo[mRobotXmlKey]["Att"]);
		mPower += (int)LevelValueAdd (_level, mPower);
		// Robot 05's shared buff is a share of its power, so it is taken once the power is loaded.
		if(mBufferIndex == 1)
		{
			// 3% of the loaded power, with a floor of 1 when the result is negative.
			mBuffValue = mPower*0.03f;
			if(mBuffValue < 0)
			{
				mBuffValue = 1;
			}
			csRobotSkillController.GetSkillController().SetSkillValue(csRobotSkillController.SkillValueType.BuffAllAtt, mBuffValue, null, 3);
		}

		mAttackDelay = float.Parse(_tableInfo[mRobotXmlKey]["AttSpeed"]);

		mAIValue = float.Parse(_tableInfo[mRobotXmlKey]["AI"]);
		mAIValue += LevelValueAdd (_level, mAIValue);

		mMaxWorkingTime = float.Parse(_tableInfo[mRobotXmlKey]["Tired"]);
		// A Tired value of zero or less skips the level bonus and, through mBasicWorkingTime,
		// every later working-time bonus.
		if(mMaxWorkingTime > 0)
			mMaxWorkingTime += LevelValueAdd (_level, mMaxWorkingTime);
		mBasicWorkingTime = mMaxWorkingTime;

		if(_reload == false)
			mWorkingTime = mMaxWorkingTime;
		
		mLoadageValue = int.Parse(_tableInfo[mRobotXmlKey]["Loadage"]);
		// Gold robots gain a flat 25 capacity per level (level 4 with Loadage 100 gives 200);
		// others get the 20% per level rule (level 4 gives 180).
		if(mIsGoldType)
		{
			int level = int.Parse(_info["Level"]);
			mLoadageValue += level*25;
		}
		else
		{
			mLoadageValue += (int)LevelValueAdd (_level, mLoadageValue);
		}
		mBasicLoadage = mLoadageValue;

		mGrade = _info["Grade"];

		mRange = float.Parse(_tableInfo[mRobotXmlKey]["Range"]);

		mMovingSpeed = float.Parse(_tableInfo[mRobotXmlKey]["MoveSpeed"]);

		mRobotType = _tableInfo[mRobotXmlKey]["Type"];
		mRAres = int.Parse(_tableInfo[mRobotXmlKey]["RA"]);
		mRAres += (int)LevelValueAdd (_level, mRAres);


		// Buff and scavenger robots carry nothing, so their material gauge is hidden.
		if(mIsBuffType || mIsScaType)
		{
			mRobotEnergyProgress.mMatObj.SetActive(false);
		}
		else
		{
			mRobotEnergyProgress.mMatObj.SetActive(true);
		}

		// Must run after the base values above, since each bonus is taken from mBasicLoadage or
		// mBasicWorkingTime.
		DeviceSetting(_info);
		SkillSetting(_info);
		GearSetting(_info);

		// A reload rebuilds the capacity from its base once every bonus is known, so each counts
		// once.
		if(_reload)
			LoadageAllRefresh();
	}

	/// <summary>
	/// Adds device bonuses rounded up: Device_1_3 at 0.15 on a base of 180 adds 27 capacity.
	/// Device_3_1 raises the maximum working time and raises the current time only if it is above
	/// zero, so an empty battery stays empty. The day and night device values are only cached here.
	/// </summary>
	private void DeviceSetting(Dictionary<string,string> _info)
	{
		#region Device_Setting

		mDevice_Loadage = csDeviceController.GetDeviceController().GetDeviceValue("Device_1_3");
		if(mDevice_Loadage > 0)
		{
			mLoadageValue += (int)Mathf.Ceil(mDevice_Loadage*mBasicLoadage);

			if(mCurrentLoadage < mLoadageValue)
			{
				mRobotEnergyProgress.RemoveRobotState("Full");
			}
			float _loadage_Value = (float)mCurrentLoadage/(float)mLoadageValue;
			mRobotEnergyProgress.SetMaterialValue(_loadage_Value);
		}

		if(mBasicWorkingTime > 0f)
		{
			mDevice_Working = csDeviceController.GetDeviceController().GetDeviceValue("Device_3_1");
			if(mDevice_Working > 0)
			{
				float _working_Value = Mathf.Ceil(mDevice_Working*mBasicWorkingTime);
				mMaxWorkingTime += _working_Value;
				if(mWorkingTime > 0)
				{
					mWorkingTime += _working_Value;
				}
			}
		}

		mDevice_DayWorking = csDeviceController.GetDeviceController().GetDeviceValue("Device_4_1");
		mDevice_NightWorking = csDeviceController.GetDeviceController().GetDeviceValue("Device_2_1");
		#endregion
	}

	/// <summary>
	/// Grade B and A robots, other than the three buffers, load the grade skill named by their
	/// table Type letter. Then the robot's AddSkillKey loads one extra skill: some are stored on
	/// this robot, and Skill_2, Skill_4, Skill_6 and Skill_9 are registered in the shared skill
	/// controller, where AllStatusReset later withdraws them.
	/// </summary>
	private void SkillSetting(Dictionary<string,string> _info)
	{
		#region Skill_Setting

		if(mRobotGrade == "B" || mRobotGrade == "A")
		{
			if(this.mRobotKey != "Robo_10" && this.mRobotKey != "Robo_05" && this.mRobotKey != "Robo_03")
			{
				string _baseSkillKey = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, this.mRobotXmlKey, "Type");
				if(_baseSkillKey == "B")
				{
					mSkill_B_Per = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_" + _baseSkillKey, "Value1"));
					mSkill_B_Value = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_" + _baseSkillKey, "Value2"))*0.01f;
				}
				else if(_baseSkillKey == "E")
				{
					mSkill_E_Time = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_" + _baseSkillKey, "Time"));
					mSKill_E_AddValue = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_" + _baseSkillKey, "Value1"))*0.01f;
					mSkill_E_MaxCount = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_" + _baseSkillKey, "Value2"));
				}
				else if(_baseSkillKey == "C")
				{
					mSkill_C_Value = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_" + _baseSkillKey, "Value1"))*0.01f;
					// Skill C uses the Value2 chance for grade B and Value3 for grade A.
					if(mRobotGrade == "B")
					{
						mSkill_C_Per = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_" + _baseSkillKey, "Value2"));
					}
					else if(mRobotGrade == "A")
					{
						mSkill_C_Per = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_" + _baseSkillKey, "Value3"));
					}
				}
				else if(_baseSkillKey == "D")
				{
					mSkill_D_Core = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_" + _baseSkillKey, "Value1"));
					mSkill_D_MatAdd = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_" + _baseSkillKey, "Value2"));
				}
				else if(_baseSkillKey == "I")
				{
					mSKill_I_Time = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_" + _baseSkillKey, "Time"));
					mSKill_I_Value = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_" + _baseSkillKey, "Value1"))*0.01f;
				}
			}
		}

		if(_info["AddSkillKey"] != "None")
		{
			if(_info["AddSkillKey"].Equals("Skill_1"))
			{
				mSkillAttAdd = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_1", "Value1"))*0.01f;
			}
			else if(_info["AddSkillKey"].Equals("Skill_2"))
			{
				csRobotSkillController.GetSkillController().SetSkillValue (csRobotSkillController.SkillValueType.AllAtt, float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_2", "Value1"))*0.01f, null, 3);
			}
			else if(_info["AddSkillKey"].Equals("Skill_3"))
			{
				mSKillWorkTime = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_3", "Value1"))*0.01f;
				if(mBasicWorkingTime > 0)
				{
					// Rounded up from the base: 150 base with a 10% table value adds 15 to the
					// maximum, and to the current time unless it is at zero.
					int value = (int)Mathf.Ceil(mBasicWorkingTime*mSKillWorkTime);
					if(mWorkingTime > 0)
					{
						mWorkingTime += value;
					}
					mMaxWorkingTime += value;

				}				
			}
			else if(_info["AddSkillKey"].Equals("Skill_4"))
			{
				csRobotSkillController.GetSkillController().SetSkillValue(csRobotSkillController.SkillValueType.MovingTime, float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_4","Value1"))*0.01f, this.gameObject, 3);
				// The bonus uses the combined shared MovingTime value after registering, not just
				// this robot's table value, and keeps it in mSkillAllWorkTime for
				// WorkingTimeAllRefresh.
				float skillValue = csRobotSkillController.GetSkillController().GetSkillValue(csRobotSkillController.SkillValueType.MovingTime);
				mSkillAllWorkTime = skillValue;

				if(mBasicWorkingTime > 0)
				{
					int value = (int)Mathf.Ceil(mBasicWorkingTime*skillValue);
					mMaxWorkingTime += value;
					if(mWorkingTime > 0)
					{
						mWorkingTime += value;
					}
				}
			}
			else if(_info["AddSkillKey"].Equals("Skill_5"))
			{
				mSkillLoadage = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_5", "Value1"))*0.01f;
				int value = (int)Mathf.Ceil(mBasicLoadage*mSkillLoadage);
				mLoadageValue += value;

				// The Full mark is removed once the added capacity leaves room, and the gauge
				// ratio is recomputed.
				if(mCurrentLoadage < mLoadageValue)
				{
					mRobotEnergyProgress.RemoveRobotState("Full");
				}
				float _loadage_Value = (float)mCurrentLoadage/(float)mLoadageValue;
				mRobotEnergyProgress.SetMaterialValue(_loadage_Value);
			}
			else if(_info["AddSkillKey"].Equals("Skill_6"))
			{
				csRobotSkillController.GetSkillController().SetSkillValue(csRobotSkillController.SkillValueType.Loadage, float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_6", "Value1"))*0.01f, this.gameObject, 3);
				float skillValue = csRobotSkillController.GetSkillController().GetSkillValue(csRobotSkillController.SkillValueType.Loadage);
				int value = (int)Mathf.Ceil(mBasicLoadage*skillValue);
				mLoadageValue += value;

				if(mCurrentLoadage < mLoadageValue)
				{
					mRobotEnergyProgress.RemoveRobotState("Full");
				}
				float _loadage_Value = (float)mCurrentLoadage/(float)mLoadageValue;
				mRobotEnergyProgress.SetMaterialValue(_loadage_Value);
			}
			else if(_info["AddSkillKey"].Equals("Skill_7"))
			{
				// Skills 7, 8 and 10 store chances, times and values only; they take effect in
				// JunkDieSkillSetting and RandomAttAddSetting.
				mSkillAllAttSpeedTime = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_7", "Time"));
				mSkillAllAttSpeedPer = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_7", "Value1"));
				mSkillAllSpeedValue = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_7", "Value2"))*0.01f;
			}
			else if(_info["AddSkillKey"].Equals("Skill_8"))
			{
				mSkillAttPer = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_8", "Value1"));
				mSkillAttTime = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_8", "Time"));
				mSKillAttValue = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_8", "Value2"))*0.01f;
			}
			else if(_info["AddSkillKey"].Equals("Skill_9"))
			{
				csRobotSkillController.GetSkillController().SetSkillValue (csRobotSkillController.SkillValueType.HitDamage, float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_9","Value1"))*0.01f, null, 3);
			}
			else if(_info["AddSkillKey"].Equals("Skill_10"))
			{
				mSkillRandomAtt = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_10", "Value1"))*0.01f;
				mSkillRandomTime = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_10", "Time"));
			}
		}
		#endregion
	}

	/// <summary>
	/// Clears the gear and set totals that GearSetting adds to, so a refresh starts them again from
	/// zero.
	/// </summary>
	private void GearValueRest()
	{
		mGearAi = 0;
		mGearAll = 0;
		mGearAllInt = 0;
		mGearAttAdd = 0;
		mGearBroken = 0;
		mGearCoreAdd = 0;
		mGearLoadage = 0;
		mGearMatAdd = 0;
		mGearWorking = 0;
		mGearCoreFindAdd = 0f;
		mSetAi = 0f;
		mSetAttAdd = 0f;
		mSetBroken = 0f;
		mSetLoadage = 0f;
		mSetWorking = 0f;
		mGear_B_Add = 0f;
		mGear_E_Add = 0f;
		mGear_C_Add = 0f;
		mGear_D_Add = 0f;
		mGear_I_Add = 0f;
		mGearRepair = 0;
		mGearRecoveryPer = 0;
		mGearRecoveryValue = 0;
	}

	/// <summary>
	/// Reads equipment slots Equip_1 to Equip_5, where "N" means empty. Each gear adds its Type1
	/// and Type2 stats with 10% more per gear level, and counts toward two set tallies: a
	/// set-effect tally by the gear's info SkillType, and a gear-set tally by the table SkillType
	/// for keys containing B or A. Set bonuses then come from the SetEff table, and the load and
	/// working-time totals are applied at the end.
	/// </summary>
	private void GearSetting(Dictionary<string,string> _info)
	{
		#region Gear_Setting
		GearValueRest();

		Dictionary<string,int> _geatSetDic = new Dictionary<string, int>();
		Dictionary<string,int> _setEffectDic = new Dictionary<string, int>();
		for(int i=1; i<6; i++)
		{
			string _key = _info["Equip_" + i.ToString()];
			
			if(_key != "N")
			{
				string _geatKey = csGameInfoController.GetGameInfoController().GetGearInfo(_key, "Key");
				string _skill = csGameInfoController.GetGameInfoController().GetGearInfo(_key, "SkillType");
				int _level = int.Parse(csGameInfoController.GetGameInfoController().GetGearInfo(_key, "Level"));
				
				if(_geatKey != "N")
				{
					if(_geatKey.Contains("B") || _geatKey.Contains("A"))
					{
						string _gearSet = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear,_geatKey, "SkillType");
						if(_geatSetDic.ContainsKey(_gearSet))
						{
							_geatSetDic[_gearSet] = _geatSetDic[_gearSet]+1;
						}
						else
						{
							_geatSetDic.Add (_gearSet, 1);
						}
					}
					string _type1 = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear,_geatKey, "Type1");
					string _type2 = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear,_geatKey, "Type2");
					int _value1 = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear,_geatKey, "Value1"));
					int _value2 = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear,_geatKey, "Value2"));
					// Gear level scaling truncates: Value1 12 at level 3 gives 12 + (int)3.6 = 15.
					if(_level > 0)
					{
						float _levelValue = _level*0.1f;
						_value1 += (int)(_value1*_levelValue);
						_value2 += (int)(_value2*_levelValue);
					}
					if(_type1 == "Power")
					{
						mGearAttAdd += _value1;
					}
					else if(_type1 == "TroubleChance")
					{
						mGearBroken += _value1*0.01f;
					}
					else if(_type1 == "Tired")
					{
						mGearWorking += _value1;
					}
					else if(_type1 == "Loadage")
					{
						mGearLoadage += _value1;
					}
					else if(_type1 == "AI")
					{
						mGearAi += _value1;
					}
					else if(_type1 == "Core")
					{
						mGearCoreAdd += _value1;
					}
					else if(_type1 == "MaterialAdd")
					{
						mGearMatAdd += _value1;
					}
					else if(_type1 == "All")
					{
						mGearAll += _value1*0.01f;
						mGearAllInt += _value1;
					}

					if(_type2 == "Power")
					{
						mGearAttAdd += _value2;
					}
					else if(_type2 == "TroubleChance")
					{
						mGearBroken += _value2*0.01f;
					}
					else if(_type2 == "Tired")
					{
						mGearWorking += _value2;
					}
					else if(_type2 == "Loadage")
					{
						mGearLoadage += _value2;
					}
					else if(_type2 == "AI")
					{
						mGearAi += _value2;
					}
					else if(_type2 == "Core")
					{
						mGearCoreAdd += _value2;
					}
					else if(_type2 == "MaterialAdd")
					{
						mGearMatAdd += _value2;
					}
					else if(_type2 == "All")
					{
						mGearAll += _value2*0.01f;
						mGearAllInt += _value2;
					}

				}
				if(_skill != "NULL")
				{
					if(_setEffectDic.ContainsKey(_skill) == false)
					{
						_setEffectDic.Add(_skill, 1);
					}
					else
					{
						int _count = _setEffectDic[_skill];
						_count++;
						_setEffectDic[_skill] = _count;
					}
				}
			}
		}

		foreach(string k in _setEffectDic.Keys)
		{
			string _setKey = k;

			// The set value is Value1, plus the Set_1_n column when n pieces (n above 1) share the
			// set.
			float _value = float.Parse(csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_SetEff,_setKey,"Value1"));
			float _sub = 0f;
			if(_setEffectDic[k] > 1)
			{
				_sub = float.Parse(csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_SetEff,_setKey,"Set_1_" + _setEffectDic[k].ToString()));
			}
			_value += _sub;

			if(_setKey.Equals("Set_1"))
			{
				mGearCoreFindAdd += _value;
			}
			else if(_setKey.Equals("Set_2"))
			{
				mGear_B_Add += _value*0.01f;
			}
			else if(_setKey.Equals("Set_3"))
			{
				mGear_E_Add += _value*0.01f;
			}
			else if(_setKey.Equals("Set_4"))
			{
				mGear_C_Add += _value*0.01f;
			}
			else if(_setKey.Equals("Set_5"))
			{
				mGear_D_Add += _value*0.01f;
			}
			else if(_setKey.Equals("Set_6"))
			{
				mGear_I_Add += _value*0.01f;
			}
			else if(_setKey.Equals("Set_7"))
			{
				mGearWorking += (int)_value;
			}
			else if(_setKey.Equals("Set_8"))
			{
				mGearRepair += (int)_value;
			}
			else if(_setKey.Equals("Set_9"))
			{
				mGearMatAdd += (int)_value;
			}
			else if(_setKey.Equals("Set_10"))
			{
				mGearRecoveryPer += (int)_value;
				int _recoveryValue = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_SetEff,_setKey,"Value2"));
				mGearRecoveryValue += _recoveryValue;
			}
		}

		foreach(string k in _geatSetDic.Keys)
		{
			string _setKey = k;

			// Gear-set rows are keyed "Gear_" plus the set key; Value1 and Value2 are percents,
			// raised by the Set_1_n and Set_2_n columns for multiple pieces. The extra AddSet
			// values below are read only when all five pieces belong to the same set.
			float _gearSetValue = float.Parse(csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_SetEff,"Gear_" + _setKey,"Value1"))*0.01f;
			float _gearSetBreValue = float.Parse(csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_SetEff,"Gear_" + _setKey,"Value2"))*0.01f;
			float _sub1 = 0f;
			float _sub2 = 0f;
			if(_geatSetDic[k] > 1)
			{
				_sub1 = float.Parse(csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_SetEff,"Gear_" + _setKey,"Set_1_" + _geatSetDic[k].ToString()))*0.01f;
				_sub2 = float.Parse(csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_SetEff,"Gear_" + _setKey,"Set_2_" + _geatSetDic[k].ToString()))*0.01f;
			}
			_gearSetValue += _sub1;
			_gearSetBreValue += _sub2;
			if(_setKey == "1")
			{
				mGearAll += _gearSetValue;
			}
			else if(_setKey == "2")
			{
				mSetAi += _gearSetValue;
			}
			else if(_setKey == "3")
			{
				mSetAttAdd += _gearSetValue;
			}
			else if(_setKey == "4")
			{
				mSetWorking += _gearSetValue;
				mSetBroken += _gearSetBreValue;
			}
			else if(_setKey == "5")
			{
				mSetWorking += _gearSetValue;
				mSetLoadage += _gearSetBreValue;
			}
			else if(_setKey == "6")
			{
				mSetWorking += _gearSetValue;
				mSetBroken += _gearSetBreValue;
				if(_geatSetDic[k] == 5)
				{
					mGearUltimatePer = int.Parse(csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_SetEff,"Gear_" + _setKey,"AddSet1"));
					mGearUltimateValue = float.Parse(csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_SetEff,"Gear_" + _setKey,"AddSet2"))*0.01f;
				}
			}
			else if(_setKey == "7")
			{
				mGearAll += _gearSetValue;
			}
			else if(_setKey == "8")
			{
				mSetAttAdd += _gearSetValue;
				if(_geatSetDic[k] == 5)
				{
					mGearCuttingPer = int.Parse(csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_SetEff,"Gear_" + _setKey,"AddSet1"));
					mGearCuttingValue = float.Parse(csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_SetEff,"Gear_" + _setKey,"AddSet2"))*0.01f;
				}
			}
			else if(_setKey == "9")
			{
				if(_geatSetDic[k] == 5)
				{
					mGearExternalValue = float.Parse(csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_SetEff,"Gear_" + _setKey,"AddSet1"))*0.01f;
					mGearExternalPer = int.Parse(csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_SetEff,"Gear_" + _setKey,"AddSet2"));
				}
			}
		}

		// Applied after every gear is counted, so the percent set load and the flat gear load are
		// each added once.
		if(mSetLoadage > 0f)
		{
			mLoadageValue += (int)Mathf.Ceil(mSetLoadage*mBasicLoadage);
		}
		mLoadageValue += mGearLoadage;

		if(mCurrentLoadage < mLoadageValue)
		{
			mRobotEnergyProgress.RemoveRobotState("Full");
		}
		float _loadage_Value = (float)mCurrentLoadage/(float)mLoadageValue;
		mRobotEnergyProgress.SetMaterialValue(_loadage_Value);

		// Gear and set working time go to the maximum, and to the current time only when it is
		// above zero.
		if(mBasicWorkingTime > 0f)
		{
			float _skill_working = 0f;
			if(mSetWorking > 0f)
			{
				_skill_working = Mathf.Ceil(mSetWorking*mBasicWorkingTime);
			}
			mMaxWorkingTime += mGearWorking;
			mMaxWorkingTime += _skill_working;
			if(mWorkingTime > 0)
			{
				mWorkingTime += mGearWorking;
				mWorkingTime += _skill_working;
			}
		}
		#endregion
	}

	/// <summary>
	/// Empties the working time and then gives three rolls in order. The ultimate gear roll
	/// (mGearUltimatePer 10 means 10 in 100) restores a share of the maximum, such as 0.3 × 200 =
	/// 60. The mGearFullWorking roll and then the Device_4_4 roll refill it completely. Only when
	/// all three fail does the robot power off: its attack stops, the status becomes DeadBattery
	/// and the "off" animation and sound play.
	/// </summary>
	public virtual void RobotDeadBattery()
	{
		mWorkingTime = 0f;

		int _percent = UnityEngine.Random.Range (0, 100);
		float _value = UnityEngine.Random.Range (0f,100f);
		float _skill_4_4 = csDeviceController.GetDeviceController().GetDeviceValue("Device_4_4");

		int _ultiRate = UnityEngine.Random.Range(0, 100);

		if(mGearUltimatePer > _ultiRate)
		{
			float _val = mMaxWorkingTime*mGearUltimateValue;
			mWorkingTime += _val;
		}
		else if(_percent < mGearFullWorking)
		{
			mWorkingTime = mMaxWorkingTime;
			if(mRobotEnergyProgress)
			{
				mRobotEnergyProgress.SetValue(mWorkingTime/mMaxWorkingTime);
			}
		}
		else if(_value < _skill_4_4)
		{
			mWorkingTime = mMaxWorkingTime;
			if(mRobotEnergyProgress)
			{
				mRobotEnergyProgress.SetValue(mWorkingTime/mMaxWorkingTime);
			}
		}
        else
        {
	        mAttackState = false;
	        mAttackIngState = false;
	        if(mAttackCoroutine != null)
		        StopCoroutine(mAttackCoroutine);

	        mCurrentRobotStatus = RobotStatus.RobotStatus_DeadBattery;
			AnimationSetting("off");

			csSoundDelegater.PlayEffect("MachineOff00");
		}

		
	}

	/// <summary>
	/// Refills the working time and puts the robot back into the search cycle.
	/// </summary>
	public void ResetRobot()
	{
		mWorkingTime = mMaxWorkingTime;
		mCurrentRobotStatus = RobotStatus.RobotStatus_Idle;
		DefaultWaitIdle();
	}

	#endregion

	#region Material_Setting

	/// <summary>
	/// Adds 3 per call while below capacity; once the load reaches capacity the gauge shows the
	/// Gold state.
	/// </summary>
	public void GoldSave()
	{
		if(mLoadageValue > mCurrentLoadage)
		{
			mCurrentLoadage += 3;
			float _loadage_Value = (float)mCurrentLoadage/(float)mLoadageValue;
			mRobotEnergyProgress.SetMaterialValue(_loadage_Value);
			
			if(mLoadageValue <= mCurrentLoadage)
			{
				mRobotEnergyProgress.SetRobotState("Gold");
			}
		}
	}

	public void MaterialSave(string _key, int _count)
	{
		bool _isGetEnbale = false;
		// The table lists the materials this robot may collect, separated by '-'. Each entry gets
		// "_C" inserted after its third character to match the incoming key format.
		string[] list = csTableManager.GetInstance().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_Robot, mRobotXmlKey, "GetMaterialType").Split(new char[]{'-'});
		
		for(int i=0; i<list.Length; i++)
		{
			list[i] = list[i].Insert(3,"_C");
			if(list[i].Equals(_key))
			{
				_isGetEnbale = true;
			}
		}

        string _resultText = string.Empty; 
		if(_isGetEnbale)
		{
			if(mLoadageValue > mCurrentLoadage)
			{
				// 아이템 더 먹을 확률
				int _matAddRate = UnityEngine.Random.Range(0,100);
				if(_matAddRate < mGearMatAdd)
				{
					_count++;
				}

				// Overflow is cut back to capacity and the count shrinks to match: capacity 20,
				// carried 18, count 4 gives 22, so 2 are dropped and the robot ends at 20 with 2
				// recorded.
				mCurrentLoadage += _count;
				if(mCurrentLoadage > mLoadageValue)
				{
					int _add = mCurrentLoadage - mLoadageValue;
					_count -= _add;
					mCurrentLoadage = mLoadageValue;
				}

				int _addIndex = -1;
				for(int i=0; i<mMaterialKeyList.Count; i++)
				{
					if(mMaterialKeyList[i] == _key)
					{
						_addIndex = i;
						break;
					}
				}
				if(_addIndex > -1)
				{
					int _cn = mMaterialCountList[_addIndex];
					_cn += _count;
					mMaterialCountList[_addIndex] = _cn;
				}
				else
				{
					mMaterialKeyList.Add(_key);
					mMaterialCountList.Add(_count);
				}
                _resultText = _count.ToString();
            }
            else
			{
				// When already full nothing is stored and the popup shows an empty count.
				mRobotEnergyProgress.SetRobotState("Full");
			}

			float _loadage_Value = (float)mCurrentLoadage/(float)mLoadageValue;
			mRobotEnergyProgress.SetMaterialValue(_loadage_Value);
			
			if(mLoadageValue <= mCurrentLoadage)
			{
				mRobotEnergyProgress.SetRobotState("Full");
			}

			GameObject _poolingObj = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_Robot_MatGet);
			csMatGetPopup _popupCom = _poolingObj.GetComponent<csMatGetPopup>();
			_popupCom.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
			_popupCom.transform.localScale = Vector2.one;
            _popupCom.Setting(RobotHeightPos(), csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, _key,"ImageName"), _resultText);
            
		}
	}

	/// <summary>
	/// Pays the whole gold load into cash, shows the amount above the robot, then empties the load;
	/// the popup reads mCurrentLoadage before the reset.
	/// </summary>
	public virtual void SetLoadageGold()
	{
        csSoundDelegater.PlayEffect("GetItem00");
        csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, mCurrentLoadage);
        mRobotEnergyProgress.RemoveRobotState("Gold");
		mRobotEnergyProgress.SetMaterialValue(0);

		GameObject _poolingObj = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_Robot_MatGet);
		csMatGetPopup _popupCom = _poolingObj.GetComponent<csMatGetPopup>();
		_popupCom.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
		_popupCom.transform.localScale = Vector2.one;
		_popupCom.Setting(RobotHeightPos(),"Ui_Icon_Gold", mCurrentLoadage.ToString());

		mCurrentLoadage = 0;
	}

	/// <summary>
	/// When the storage has at least one free slot, every carried material is logged, added to the
	/// player's info and listed in the reward popup; otherwise a system message is shown. In both
	/// cases the load is emptied afterward.
	/// </summary>
	public virtual void SetLoadageMaterial()
	{
		csSoundDelegater.PlayEffect("GetItem00");
		List<Dictionary<string,string>> res = new List<Dictionary<string, string>>();
		int _storageRemainCount = csPlayGameController.GetPlayGameController().RemainingStorageCount();
		if(_storageRemainCount >= 1)
		{
			for(int i=0; i<mMaterialKeyList.Count; i++)
			{
				csLogController.GetLogController().SetLogValue("5",mMaterialCountList[i]);
				csGameInfoController.GetGameInfoController().AddMaterialInfo(mMaterialKeyList[i], mMaterialCountList[i], false);
				Dictionary<string,string> _getInfo = new Dictionary<string, string>();
				_getInfo.Add("Key", mMaterialKeyList[i]);
				_getInfo.Add("Count", mMaterialCountList[i].ToString());
				res.Add(_getInfo);
			}
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupMatReward(res,mRobotXmlKey); 
		}
		else
		{
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1327"), 3f);
		}

		mMaterialKeyList.Clear();
		mMaterialCountList.Clear();

		mRobotEnergyProgress.RemoveRobotState("Full");
		mRobotEnergyProgress.SetMaterialValue(0);
		mCurrentLoadage = 0;

	}
	#endregion

	#region Skill

	/// <summary>
	/// Raises the Skill E bonus by mSKill_E_AddValue every mSkill_E_Time seconds while
	/// mSkill_E_State holds, up to the maximum count: add 0.05 with a maximum of 4 gives 0.05,
	/// 0.10, 0.15, then 0.20, and stops scheduling after the fourth.
	/// </summary>
	public void SkillEValueAdd()
	{
		if(mSkill_E_State)
		{
			mSkill_E_Value += mSKill_E_AddValue;
			mSkill_E_Count++;
			if(mSkill_E_Count < mSkill_E_MaxCount)
			{
				Invoke("SkillEValueAdd",mSkill_E_Time);
			}
		}
	}

	/// <summary>
	/// Ends the Skill E ramp and clears the Skill D core value, so a new target starts without the
	/// old build-up.
	/// </summary>
	public void SkillValueReset()
	{
		mSkill_E_State = false;
		if(IsInvoking("SkillEValueAdd"))
			CancelInvoke("SkillEValueAdd");
		mSkill_E_Value = 0;
		mSkill_E_Count = 0;

		mSkill_D_CoreValue = 0;
	}

	/// <summary>
	/// Every percent bonus is taken from the original _pow, not from the running total, and rounded
	/// up separately: power 100 with a 0.1 add skill and a 0.05 AllAtt value gets +10 and +5. Flat
	/// gear power, gear-all, set and energy-buff bonuses follow, each again from the original
	/// power.
	/// </summary>
	public int SkillBasicAttackAdd(int _pow)
	{
		int _power = _pow;
		if(mSkillAttAdd > 0)
		{
			_power += (int)Mathf.Ceil(_pow*mSkillAttAdd);
		}
		float _2_allAtt = csRobotSkillController.GetSkillController().GetSkillValue(csRobotSkillController.SkillValueType.AllAtt);
		if(_2_allAtt > 0)
		{
			_power += (int)Mathf.Ceil(_pow*_2_allAtt);
		}
		float _7_skillAdd = csRobotSkillController.GetSkillController().GetSkillValue(csRobotSkillController.SkillValueType.TimeAttAdd);
		if(_7_skillAdd > 0)
		{
			_power += (int)Mathf.Ceil(_pow*_7_skillAdd);
		}
		if(mSkillRandomAttValue > 0)
		{
			_power += (int)Mathf.Ceil(_pow*mSkillRandomAttValue);
		}
		float _6_3_addValue = csDeviceController.GetDeviceController().GetDeviceValue("Device_6_3");
		if(_6_3_addValue > 0)
		{
			_power += (int)Mathf.Ceil (_pow*_6_3_addValue);
		}

		_power += mGearAttAdd;
		if(mGearAll > 0)
		{
			_power += (int)Mathf.Ceil (_pow*mGearAll);
		}
		if(mSetAttAdd > 0)
		{
			_power += (int)Mathf.Ceil (_pow*mSetAttAdd);
		}

		if(csPlayGameController.GetPlayGameController().GetEnergyBuff())
		{
			_power += (int)Mathf.Ceil(_pow*0.2f);
		}

		return _power;
	}

	/// <summary>
	/// Adds the Device_2_4 share of the given power, rounded up.
	/// </summary>
	public int DeviceAttackAdd(int _pow)
	{
		int _power = _pow;
		float _2_4 = csDeviceController.GetDeviceController().GetDeviceValue("Device_2_4");
		if(_2_4 > 0)
		{
			_power += (int)Mathf.Ceil (_pow*_2_4);
		}

		return _power;
	}

	/// <summary>
	/// Skill B is a chance bonus: chance 20 with Device_5_4 0.1 becomes 22, plus an external gear
	/// chance of 5 gives 27 in 100. On a hit, value 0.5 becomes 0.55 plus a gear B add of 0.05, so
	/// power 100 gains 60 and an aim marker appears on the target. Skill E adds its built-up value
	/// the same way without a roll.
	/// </summary>
	public int SkillPlusAttackAdd(int _pow)
	{
		int _power = _pow;
		float _5_4 = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_4");

		#region SkillB

		if(mSkill_B_Per > 0f)
		{
			int _rate = UnityEngine.Random.Range(0,100);

			float _resultPer = 0f;
			_resultPer = mSkill_B_Per;

			if(_5_4 > 0)
			{
				float _unitPer = _5_4 * mSkill_B_Per;
				_resultPer += _unitPer;
			}

			if(mGearExternalPer > 0)
			{
				_resultPer += mGearExternalPer;
			}

			if(_resultPer > _rate)
			{
				float _value = mSkill_B_Value;
				if(_5_4 > 0)
				{
					float _unitValue = _5_4 * _value;
					_value += _unitValue;
				}
				if(mGear_B_Add > 0)
				{
					_value += mGear_B_Add;
				}

				_power += (int)Mathf.Ceil (_pow*_value);

				GameObject _aimObj = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_Robot_Aim);
				_aimObj.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
				_aimObj.transform.localScale = Vector2.one;
				_aimObj.GetComponent<csAimBase>().InitData(mJunkTarget);
			}
		}
		#endregion

		#region SkillE

		if(mSkill_E_Value > 0)
		{
			float _value = mSkill_E_Value;
			if(_5_4 > 0)
			{
				float _unitValue = _5_4 * _value;
				_value += _unitValue;
			}

			if(mGear_E_Add > 0)
			{
				_value += mGear_E_Add;
			}

			_power += (int)Mathf.Ceil (_pow*_value);
		}
		#endregion

		// Unlike the bonuses above, this 20% is taken from the running total: 160 becomes 192.
		bool _buffOn = csTimerCheckedUtill.GetTimerUtill().GetBuffState("1");
		if(_buffOn)
		{
			float value = 0.2f;
			_power += (int)Mathf.Ceil(_power*value);
		}

		return _power;
	}

	/// <summary>
	/// The effective AI is AI × (1 + set AI + gear-all + Device_5_1) plus the flat gear AI, and the
	/// crit chance in percent is that value to the power 0.45 plus the cutting chance; AI 100 alone
	/// gives about 7.9%. A crit adds 30% rounded up, then the cutting value of the raised power
	/// truncated: 100 becomes 130, then 143 with cutting 0.1.
	/// </summary>
	public int CriAttackAdd(int _pow)
	{
		int _power = _pow;

		float _4_value = mAIValue;
		if(mSetAi > 0)
		{
			_4_value += mAIValue*mSetAi;
		}
		if(mGearAll > 0)
		{
			_4_value += mAIValue*mGearAll; 
		}
		float _5_1 = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_1");
		if(_5_1 > 0)
		{
			_4_value += mAIValue*_5_1;
		}
		_4_value += mGearAi;

		float _a = Mathf.Pow(_4_value,0.45f);
		_a += mGearCuttingPer;

		float _rate = UnityEngine.Random.Range(0f,100f);
		if(_a > _rate)
		{
			mCri = true;
			_power += (int)Mathf.Ceil(_pow*0.3f);

			if(mGearCuttingValue > 0)
			{
				_power += (int)(_power*mGearCuttingValue);
			}
		}

		return _power;
	}

	/// <summary>
	/// Uses the same effective AI, but always applies it as a bonus of AI to the power 0.4, divided
	/// by 100: AI 100 gives 0.0631, so power 200 becomes 200 + ceil(12.62) = 213.
	/// </summary>
	public int BossAttackAdd(int _pow)
	{
		int _power = _pow;
		
		float _4_value = mAIValue;
		if(mSetAi > 0)
		{
			_4_value += mAIValue*mSetAi;
		}
		if(mGearAll > 0)
		{
			_4_value += mAIValue*mGearAll; 
		}
		float _5_1 = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_1");
		if(_5_1 > 0)
		{
			_4_value += mAIValue*_5_1;
		}
		_4_value += mGearAi;

		float _a = Mathf.Pow(_4_value,0.4f)*0.01f;

		_power += (int)Mathf.Ceil(_pow*_a);

		return _power;
	}

	/// <summary>
	/// Takes the first free of the three slots and starts its chain 0.3 seconds later by method
	/// name, so the SkillCSetting_ methods must keep the index suffix. When all three slots are
	/// busy the request is dropped.
	/// </summary>
	public void SkillCStart(GameObject _target)
	{
		for(int i=0; i<mSkill_C_State.Count; i++)
		{
			if(mSkill_C_State[i] == false)
			{
				mSkill_C_Target[i] = _target;
				mSkill_C_State[i] = true;
				Invoke("SkillCSetting_" + i.ToString(), 0.3f);
				break;
			}
		}
	}

	/// <summary>
	/// Every 0.3 seconds rolls the Skill C chance (raised by Device_5_4, rounded up) and, on
	/// success, hits the slot's target for power × (1 + value): power 50 and value 0.3 give 15 + 50
	/// = 65. Only successful rolls count, and the slot frees itself after three hits; at a 30%
	/// chance that takes about ten ticks.
	/// </summary>
	public void SkillCSetting_0()
	{
		if(mSkill_C_Target[0] != null)
		{
			float _5_4 = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_4");

			int _rate = UnityEngine.Random.Range (0,100);
			int _rr = mSkill_C_Per;
			if(_5_4 > 0)
			{
				_rr += (int)Mathf.Ceil (_rr*_5_4);
			}
			if(_rate < _rr)
			{
				mSkill_C_Count[0] = mSkill_C_Count[0]+1;

				int _es = mPower;
				float s = mSkill_C_Value;
				if(_5_4 > 0)
				{
					float _l = _5_4 * s;
					s += _l;
				}
				if(mGear_C_Add > 0)
				{
					s += mGear_C_Add;
				}
				_es = (int)Mathf.Ceil(mPower*s);
				_es += mPower;

				csJunkBase _targetCom = mSkill_C_Target[0].GetComponent<csJunkBase>();
				_targetCom.HitDamage(this.gameObject, _es,false,this.mRobotType);

				GameObject _aimObj = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_Robot_Aim);
				_aimObj.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
				_aimObj.transform.localScale = Vector2.one;
				_aimObj.GetComponent<csAimBase>().InitData(_targetCom.gameObject);
			}

			if(mSkill_C_Count[0] < 3)
			{
				Invoke("SkillCSetting_0", 0.3f);
			}
			else
			{
				mSkill_C_Count[0] = 0;
				mSkill_C_State[0] = false;
			}
		}
	}

	/// <summary>
	/// Slot 1 works like slot 0 but shows no aim marker.
	/// </summary>
	public void SkillCSetting_1()
	{
		if(mSkill_C_Target[1] != null)
		{
			float _5_4 = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_4");
			
			int _rate = UnityEngine.Random.Range (0,100);
			int _rr = mSkill_C_Per;
			if(_5_4 > 0)
			{
				_rr += (int)Mathf.Ceil (_rr*_5_4);
			}
			if(_rate < _rr)
			{
				mSkill_C_Count[1] = mSkill_C_Count[1]+1;
				
				int _es = mPower;
				float s = mSkill_C_Value;
				if(_5_4 > 0)
				{
					float _l = _5_4 * s;
					s += _l;
				}
				if(mGear_C_Add > 0)
				{
					s += mGear_C_Add;
				}
				_es = (int)Mathf.Ceil(mPower*s);
				_es += mPower;
				
				csJunkBase _targetCom = mSkill_C_Target[1].GetComponent<csJunkBase>();
				_targetCom.HitDamage(this.gameObject, _es,false,this.mRobotType);
			}
			
			if(mSkill_C_Count[1] < 3)
			{
				Invoke("SkillCSetting_1", 0.3f);
			}
			else
			{
				mSkill_C_Count[1] = 0;
				mSkill_C_State[1] = false;
			}
		}
	}

	/// <summary>
	/// Slot 2 works like slot 1.
	/// </summary>
	public void SkillCSetting_2()
	{
		if(mSkill_C_Target[2] != null)
		{
			float _5_4 = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_4");
			
			int _rate = UnityEngine.Random.Range (0,100);
			int _rr = mSkill_C_Per;
			if(_5_4 > 0)
			{
				_rr += (int)Mathf.Ceil (_rr*_5_4);
			}
			if(_rate < _rr)
			{
				mSkill_C_Count[2] = mSkill_C_Count[2]+1;

				int _es = mPower;
				float s = mSkill_C_Value;
				if(_5_4 > 0)
				{
					float _l = _5_4 * s;
					s += _l;
				}
				if(mGear_C_Add > 0)
				{
					s += mGear_C_Add;
				}
				_es = (int)Mathf.Ceil(mPower*s);
				_es += mPower;
				
				csJunkBase _targetCom = mSkill_C_Target[2].GetComponent<csJunkBase>();
				_targetCom.HitDamage(this.gameObject, _es,false,this.mRobotType);
			}
			
			if(mSkill_C_Count[2] < 3)
			{
				Invoke("SkillCSetting_2", 0.3f);
			}
			else
			{
				mSkill_C_Count[2] = 0;
				mSkill_C_State[2] = false;
			}
		}
	}

	/// <summary>
	/// Rebuilds capacity from the base so each bonus counts once: base 100 with Skill_5 at 0.1,
	/// device at 0.15 and a shared Loadage value of 0.2 gives 100 + 10 + 15 + 20 = 145. The device
	/// share uses the value cached by DeviceSetting.
	/// </summary>
	public void LoadageAllRefresh()
	{
		mLoadageValue = mBasicLoadage;

		LoadageSolo();

		float _loadage = csRobotSkillController.GetSkillController().GetSkillValue(csRobotSkillController.SkillValueType.Loadage);
		int value = (int)Mathf.Ceil(mBasicLoadage*_loadage);
		mLoadageValue += value;
		
		if(mCurrentLoadage < mLoadageValue)
		{
			mRobotEnergyProgress.RemoveRobotState("Full");
		}
		float _loadage_Value = (float)mCurrentLoadage/(float)mLoadageValue;
		mRobotEnergyProgress.SetMaterialValue(_loadage_Value);
	}

	/// <summary>
	/// Adds this robot's own load bonuses; the shared Loadage skill is added by the caller.
	/// </summary>
	private void LoadageSolo()
	{

		if(mSkillLoadage > 0f)
		{
			int value = (int)Mathf.Ceil(mBasicLoadage*mSkillLoadage);
			mLoadageValue += value;
		}
		if(mSetLoadage > 0f)
		{
			int value = (int)Mathf.Ceil(mBasicLoadage*mSetLoadage);
			mLoadageValue += value;
		}
		if(mGearLoadage > 0)
		{
			mLoadageValue += mGearLoadage;
		}
		if(mDevice_Loadage > 0f)
		{
			int value1 = (int)Mathf.Ceil(mBasicLoadage*mDevice_Loadage);
			mLoadageValue += value1;
		}
	}

	/// <summary>
	/// Rebuilds the maximum working time from the base while keeping the amount already used. Each
	/// previously added bonus is first subtracted from the current time, WorkTimeSolo adds them
	/// back with a fresh Device_3_1 value, and the shared MovingTime value is read again. Base 150,
	/// set 0.1 and old shared 0.1 (max 180, current 100) with new shared 0.2 ends at max 195 and
	/// current 115, still 80 used.
	/// </summary>
	public void WorkingTimeAllRefresh()
	{
		if(mBasicWorkingTime > 0f)
		{
			mMaxWorkingTime = mBasicWorkingTime;
			if(mSkillAllWorkTime > 0f)
			{
				float _workingTime = Mathf.Ceil(mBasicWorkingTime*mSkillAllWorkTime);
				mWorkingTime -= _workingTime;
			}
			if(mSKillWorkTime > 0f)
			{
				float _workingTime = Mathf.Ceil(mBasicWorkingTime*mSKillWorkTime);
				mWorkingTime -= _workingTime;
			}
			if(mSetWorking > 0f)
			{
				float _workingTime = Mathf.Ceil(mBasicWorkingTime*mSetWorking);
				mWorkingTime -= _workingTime;
			}
			if(mGearWorking > 0)
			{
				mWorkingTime -=  mGearWorking;

			}
			if(mDevice_Working > 0f)
			{
				float _workingTime = Mathf.Ceil(mBasicWorkingTime*mDevice_Working);
				mWorkingTime -= _workingTime;
			}

			WorkTimeSolo();

			float _movingWork = csRobotSkillController.GetSkillController().GetSkillValue (csRobotSkillController.SkillValueType.MovingTime);
			mSkillAllWorkTime = _movingWork;
			if(_movingWork > 0)
			{
				int value = (int)Mathf.Ceil(mBasicWorkingTime*_movingWork);
				this.mMaxWorkingTime += value;
				mWorkingTime += value;
				if(mWorkingTime < 0)
				{
					mWorkingTime = 0;
				}
			}
		}
	}

	/// <summary>
	/// Adds the per-robot working bonuses to both the maximum and the current time, re-reading
	/// Device_3_1 so a changed device level takes effect.
	/// </summary>
	private void WorkTimeSolo()
	{
		if(mBasicWorkingTime > 0f)
		{
			if(mSKillWorkTime > 0f)
			{
				float _workingTime = Mathf.Ceil(mBasicWorkingTime*mSKillWorkTime);
				mMaxWorkingTime += _workingTime;
				mWorkingTime += _workingTime;
			}
			if(mSetWorking > 0f)
			{
				float _workingTime = Mathf.Ceil(mBasicWorkingTime*mSetWorking);
				mMaxWorkingTime += _workingTime;
				mWorkingTime += _workingTime;
			}
			if(mGearWorking > 0)
			{
				mWorkingTime += mGearWorking; 
				mMaxWorkingTime += mGearWorking; 
			}
			mDevice_Working = csDeviceController.GetDeviceController().GetDeviceValue("Device_3_1");
			if(mDevice_Working > 0f)
			{
				float _workingTime = Mathf.Ceil(mBasicWorkingTime*mDevice_Working);
				mMaxWorkingTime += _workingTime;
				mWorkingTime += _workingTime;
			}
		}
	}

	/// <summary>
	/// Runs one branch after a junk dies, the first that applies: a Skill_7 roll, else a Skill_8
	/// roll, else clearing the random attack bonus this robot gave out.
	/// </summary>
	public void JunkDieSkillSetting()
	{
		if(mSkillAllAttSpeedPer > 0)
		{
			int _a = UnityEngine.Random.Range(0,100);
			if(_a < mSkillAllAttSpeedPer)
			{
				SKillAllAttSpeed();
			}
		}
		else if(mSkillAttPer > 0)
		{
			int _a = UnityEngine.Random.Range(0,100);
			if(_a < mSkillAttPer)
			{
                SkillAttAttAdd();
			}
		}
		else if(mSkillRandomObj != null)
		{
			mSkillRandomObj.GetComponent<csRobotBase>().mSkillRandomAttValue = 0;
		}
	}

	/// <summary>
	/// Registers the timed shared attack-speed value for mSkillAllAttSpeedTime seconds.
	/// </summary>
	public void SKillAllAttSpeed()
	{
       
		Debug.Log("SKillAllAttSpeed == True");
		csRobotSkillController.GetSkillController().SetSkillValue(csRobotSkillController.SkillValueType.TimeAttSpeed,mSkillAllSpeedValue, null,mSkillAllAttSpeedTime);
	}

	/// <summary>
	/// Registers the timed shared attack bonus for mSkillAttTime seconds.
	/// </summary>
	public void SkillAttAttAdd()
	{
        
		Debug.Log("SkillAttAttAdd == True");
		csRobotSkillController.GetSkillController().SetSkillValue(csRobotSkillController.SkillValueType.TimeAttAdd, mSKillAttValue, null, mSkillAttTime);
	}

	/// <summary>
	/// Gives the Skill_10 bonus to a random robot on the field (this one included) and schedules
	/// itself again every mSkillRandomTime seconds. The earlier pick keeps its value; only
	/// JunkDieSkillSetting clears the latest pick.
	/// </summary>
	public void RandomAttAddSetting()
	{
		List<GameObject> _robotContainer = csRobotController.GetRobotController().mRobotContainer;
		int _randomIndex = UnityEngine.Random.Range(0, _robotContainer.Count);

		_robotContainer[_randomIndex].GetComponent<csRobotBase>().mSkillRandomAttValue = mSkillRandomAtt;
		mSkillRandomObj = _robotContainer[_randomIndex];
		Invoke ("RandomAttAddSetting",mSkillRandomTime);
	}

	public void AllStatusReset()
	{
		Dictionary<string,string> _info = csGameInfoController.GetGameInfoController().GetRobotInfo(mRobotKey);
		// Each value is withdrawn as it was added. Skill_7 and Skill_8 add only for a few seconds and
		// the skill controller clears them itself, so nothing is withdrawn for them.
		if(_info["AddSkillKey"] != "None")
		{
			// Skill_1, Skill_3, Skill_5 and Skill_10 only change this robot's own fields, so only
			// the four shared registrations are withdrawn here.
			if(_info["AddSkillKey"].Equals("Skill_2"))
			{
				csRobotSkillController.GetSkillController().SubSkillValue(csRobotSkillController.SkillValueType.AllAtt,float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_2", "Value1"))*0.01f);
			}
			else if(_info["AddSkillKey"].Equals("Skill_4"))
			{
				csRobotSkillController.GetSkillController().SubSkillValue(csRobotSkillController.SkillValueType.MovingTime, float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_4","Value1"))*0.01f);
			}
			else if(_info["AddSkillKey"].Equals("Skill_6"))
			{
				csRobotSkillController.GetSkillController().SubSkillValue(csRobotSkillController.SkillValueType.Loadage,float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_6", "Value1"))*0.01f);
			}
			else if(_info["AddSkillKey"].Equals("Skill_9"))
			{
				csRobotSkillController.GetSkillController().SubSkillValue(csRobotSkillController.SkillValueType.HitDamage,float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Skill, "Skill_9", "Value1"))*0.01f);
			}
		}
		// Buff robots withdraw what they registered, whatever their add-skill.
		if(this.mBufferIndex == 1)
		{
			// Withdraws the same mBuffValue registered in RefreshRobotInfo; buffer index 0
			// registered nothing.
			csRobotSkillController.GetSkillController().SubSkillValue(csRobotSkillController.SkillValueType.BuffAllAtt,mBuffValue);
		}
		else if(this.mBufferIndex == 2)
		{
			csRobotSkillController.GetSkillController().SubSkillValue(csRobotSkillController.SkillValueType.HitDamage,0.03f);
		}
	}

	/// <summary>
	/// Core bonus: the Skill D core value raised by its Device_5_4 share, plus Device_4_3 and the
	/// gear core total.
	/// </summary>
	public float CoreGetPerAddValue()
	{
		float _value = 0f;
		float _5_4 = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_4");
		
		float _skillValue = mSkill_D_CoreValue;
		if(_5_4 > 0)
		{
			float _unitValue = _5_4 * mSkill_D_CoreValue;
			_skillValue += _unitValue;
		}
		_value += _skillValue;
		_value += csDeviceController.GetDeviceController().GetDeviceValue("Device_4_3");
		_value += mGearCoreAdd;

		return _value;
	}

	/// <summary>
	/// Skill D material add raised by its Device_5_4 share.
	/// </summary>
	public float CoreGetOneAddValue()
	{
		float _value = 0f;
		float _5_4 = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_4");
		
		float _skillValue = mSkill_D_MatAdd;
		if(_5_4 > 0)
		{
			float _unitValue = _5_4 * mSkill_D_MatAdd;
			_skillValue += _unitValue;
		}
		_value += _skillValue;
		
		return _value;
	}


	#endregion

	#region Device_Setting

	/// <summary>
	/// Adds working time only while some is left, so an empty robot stays empty, and clamps at the
	/// maximum: 149 + 5 with a maximum of 150 gives 150.
	/// </summary>
	public void WorkValueAdd(float _value)
	{
		if(mWorkingTime > 0)
		{
			mWorkingTime += _value;
		}

		if(mWorkingTime > mMaxWorkingTime)
		{
			mWorkingTime = mMaxWorkingTime;
		}
	}

	/// <summary>
	/// Turns on the Device_1_4 speed share for 10 seconds; calling it again restarts the 10
	/// seconds.
	/// </summary>
	public void DeviceSkill_1_Start()
	{
		mDevice_1_4_State = true;
		if(IsInvoking("DeviceSkill_1_End"))
			CancelInvoke("DeviceSkill_1_End");
		Invoke("DeviceSkill_1_End", 10f);
	}

    private void DeviceSkill_1_End()
	{
		mDevice_1_4_State = false;
	}

	#endregion

	/// <summary>
	/// Plays the attack sound and effects chosen by robot key, at the robot's mEffectPos and at the
	/// hit point _junk. Only the first matching branch runs, and keys not listed get no effect.
	/// </summary>
	protected void AttackEffect(Vector3 _junk)
	{
		if(mRobotKey == "Robo_01" || mRobotKey == "Robo_06" || mRobotKey == "Robo_07" || mRobotKey == "Robo_11" || mRobotKey == "Robo_14" || mRobotKey == "Robo_16")
		{
			csSoundDelegater.PlayEffect("Punch00");
			csEffectCreateController.GetEffectController().CreateEffect(_junk,"FX_atk_Crash");
		}
		else if(mRobotKey == "Robo_02" || mRobotKey == "Robo_07" || mRobotKey == "Robo_12" || mRobotKey == "Robo_21")
		{
			csSoundDelegater.PlayEffect("Boom01");
			csEffectCreateController.GetEffectController().CreateEffect(mEffectPos.position,"FX_atk_Explosion");
			csEffectCreateController.GetEffectController().CreateEffect(_junk,"FX_fired_Explosion");
		}
		else if(mRobotKey == "Robo_03") 
		{
			csEffectCreateController.GetEffectController().CreateEffect(mEffectPos.position,"FX_atk_Light");
			csEffectCreateController.GetEffectController().CreateEffect(_junk,"FX_fired_Light");
		}
		else if(mRobotKey == "Robo_04" || mRobotKey == "Robo_09" || mRobotKey == "Robo_18" || mRobotKey == "Robo_20")
		{
			// Bullets go one way when the x scale is 1 and the other way when it is -1.
			bool _dir = true;
			if(transform.localScale.x == -1f)
			{
				_dir = false;
			}
			csSoundDelegater.PlayEffect("Shot00");
			csEffectCreateController.GetEffectController().CreateEffect(mEffectPos.position,"FX_atk_Bullet", _dir);
			csEffectCreateController.GetEffectController().CreateEffect(_junk,"FX_Hit_Gun");
		}
		else if(mRobotKey == "Robo_05" ) 
		{
			csSoundDelegater.PlayEffect("Sonar00");
			csEffectCreateController.GetEffectController().CreateEffect(mEffectPos.position,"FX_sk_GSona");
		}
		else if(mRobotKey == "Robo_08") 
		{
			csSoundDelegater.PlayEffect("Shock01");
			csEffectCreateController.GetEffectController().CreateEffect(mEffectPos.position,"Fx_atk_Belectro");
			csEffectCreateController.GetEffectController().CreateEffect(_junk,"Fx_fired_BElectro");
		}
		else if(mRobotKey == "Robo_10" ) 
		{
			csSoundDelegater.PlayEffect("Earth00");
			csEffectCreateController.GetEffectController().CreateEffect(mEffectPos.position,"FX_sk_EarthQuake");
		}
		else if(mRobotKey == "Robo_13")
		{
			csSoundDelegater.PlayEffect("Shock01");
			csEffectCreateController.GetEffectController().CreateEffect(mEffectPos.position,"Fx_atk_BElectro");
			csEffectCreateController.GetEffectController().CreateEffect(_junk,"FX_fired_Explosion");
		}
		else if(mRobotKey == "Robo_15") 
		{
			csSoundDelegater.PlayEffect("Boom01");
			csEffectCreateController.GetEffectController().CreateEffect(_junk,"FX_fired_Explosion");
		}
		else if(mRobotKey == "Robo_17") 
		{
			csSoundDelegater.PlayEffect("Shock01");
			csEffectCreateController.GetEffectController().CreateEffect(_junk,"FX_fired_Bubble");
		}
		else if(mRobotKey == "Robo_19")
		{
			csEffectCreateController.GetEffectController().CreateEffect(mEffectPos.position,"FX_atk_Saw");
		}
		else if(mRobotKey == "Robo_101")
		{
			csSoundDelegater.PlayEffect("Chain00");
			csEffectCreateController.GetEffectController().CreateEffect(mEffectPos.position,"Fx_atk_Plu");
			csEffectCreateController.GetEffectController().CreateEffect(_junk,"Fx_fired_Plu");
		}
	}
}
