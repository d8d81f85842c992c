/*
 * Drives a scripted tutorial robot whose attacks, drag-and-drop and materials advance the tutorial
 * controller step by step. After a move it attacks straight away and repeats until two attacks are
 * done. Each finished pair then moves mStrAttackState from "First" to "Second" to "Third", calling
 * the tutorial controller at each step. Drag input is checked only while mAttackCount is 2. The
 * only accepted drop is the second junk in the tutorial's container, and at tutorial index
 * "T_1_28" a robot state button is spawned once the attack sequence has ended.
 */
using UnityEngine;
using System.Collections.Generic;

public class csRobotTutorial : csRobotBase
{
    /// <summary>
    /// Attacks in the current pair. It is reset to 0 by the "Second" step and by a valid junk drop.
    /// </summary>
    public int mAttackCount;
    public bool mAttackEnd;
    /// <summary>
    /// Tutorial attack stage, stepped from "First" to "Second" to "Third" by AttackEnd.
    /// </summary>
    public string mStrAttackState = "First";

    public override void MovedDoneListener(GameObject _target)
    {
        // Skips the base behaviour and fires the attack animation trigger directly on arrival.
        this.gameObject.GetComponentInChildren<Animator>().SetTrigger("attack");
    }
    public override void InitData(string _robotKey, string _xmlKey, string _grade)
    {
        // Sets up the pooled energy bar the same way the field robot does. Base.InitData is not
        // called here, and a regen effect is spawned at the robot's position instead.
        if(mRobotEnergyProgress == null)
        {
		    mRobotEnergyProgress = csPoolingController.GetPoolingController().GetPoolingObject(csPoolingController.PoolingTag.PoolingTag_RobotEnergyProgress).GetComponent<csRobotEnergyProgress>();
			mRobotEnergyProgress.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
			mRobotEnergyProgress.transform.localScale = Vector2.one;
		    mRobotEnergyProgress.InitData(this);
        }
        csEffectCreateController.GetEffectController().CreateEffect(this.transform.localPosition, "FX_idle_Regen");
    }

    private void Update()
    {
        // Only dragging is updated, so this robot never drains energy or searches for targets on
        // its own.
        if(mDragState)
		{
			RobotDragUpdate();
		}

    }

    public override void RefreshRobotInfo(bool _reload = false)
    {
        base.RefreshRobotInfo(_reload);
    }
    public override void MoveToTarget(GameObject _targetObject)
    {
        base.MoveToTarget(_targetObject);
    }

    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        base.Listener(_tag, _info);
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
            // Deals plain mPower with the critical flag set to false, with none of the skill,
            // device or gear modifiers.
            csJunkBase mJunkComponent = mJunkTarget.GetComponent<csJunkBase>();

            mJunkComponent.HitDamage(this.gameObject, mPower, false, mRobotType);
            AttackEffect(mJunkTarget.GetComponent<csJunkBase>().mAttPivot.transform.position);
        }
        else if(_tag == "AttackEnd")
        {
            // The first attack of a pair re-triggers itself after one second through Invoke. The
            // name "AttackStart" must match the method below.
            mAttackCount++;
            if(mAttackCount < 2)
            {
                Invoke("AttackStart",1.0f);
            }
            else
            {
                // The "First" stage leaves mAttackCount at 2, which is what lets RaycastCheck
                // accept the drag that follows. The "Second" stage resets it to 0 for another
                // pair. The "Third" stage fills the load, tells the controller, and sets
                // mAttackEnd.
                if(mStrAttackState == "First")
                {
                    csPlayGameController.GetPlayGameController().mTutorialController.ButtonActionNext();
                    mStrAttackState = "Second";
                }
                else if (mStrAttackState == "Second")
                {
                    csPlayGameController.GetPlayGameController().mTutorialController.ButtonActionNext();
                    mStrAttackState = "Third";
                    mAttackCount = 0;
                }
                else if (mStrAttackState == "Third")
                {
                    mRobotEnergyProgress.SetRobotState("Full");
                    mCurrentLoadage = mLoadageValue;
                    csPlayGameController.GetPlayGameController().mTutorialController.ThirdAttackEnd();
                    mAttackEnd = true;
                }

                this.gameObject.GetComponentInChildren<Animator>().SetTrigger("idle");
            }
        }
        else if(_tag == "StartAnimEnd")
        {
            mIsPlay = true;
        }
    }

    public void AttackStart()
    {
  		this.gameObject.GetComponentInChildren<Animator>().SetTrigger("attack");
    }

    void AttackEndFindTarget()
    {
        if(mIsTowerType)
        {

            TowerFindJunkTarget();
        }
        else
        {
            FindJunkTarget();
        }
    }
    public override void SetLoadageMaterial()
    {
        // Materials are only paid out at tutorial index "T_1_23". Keys and counts are paired by
        // index, so both lists must have the same length. Afterwards the load and the bar are
        // emptied and the tutorial advances.
        if(csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex == "T_1_23")
        {
            for (int i = 0; i < mMaterialKeyList.Count; i++)
            {
                csGameInfoController.GetGameInfoController().AddMaterialInfo(mMaterialKeyList[i], mMaterialCountList[i]);
            }
            mMaterialKeyList.Clear();
            mMaterialCountList.Clear();
            mRobotEnergyProgress.RemoveRobotState("Full");
            mRobotEnergyProgress.SetMaterialValue(0f);
            mCurrentLoadage = 0;
            csPlayGameController.GetPlayGameController().mTutorialController.ButtonActionNext();
        }
    }
    public override void RobotDragUpdate()
    {
        if(!csPlayGameController.GetPlayGameController().mPopupController.IsPopupShowing())
        {
            bool mNoTouches = false;
            int count = Input.touchCount;
            // A drag ends once no touches remain, which is also the case with mouse input. The
            // drop point is then raycast from the mouse position.
            if(count <= 0) 
            {
                mNoTouches = true;
            }

            if(mNoTouches)
            {
                mDragState = false;
                mClickMe = false;
                Camera mMainCamera = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();
                Ray mRay;
                mRay = new Ray();
                RaycastHit[] mRaycastHit = null;
                mRay = mMainCamera.ScreenPointToRay(Input.mousePosition);
                mRaycastHit = Physics.RaycastAll(mRay);
                RaycastCheck(mRaycastHit);
            }
        }
    }

    public override void RaycastCheck(RaycastHit[] _raycastList)
    {
        // Drops are ignored unless exactly two attacks have finished in the current count.
        if(mAttackCount == 2)
        {
            // A drop on nothing spawns the robot state button, but only after the attack sequence
            // ended, only at tutorial index "T_1_28", and only while mStateButton is still null.
            if(_raycastList.Length <= 0)
            {
                Debug.Log("Count == 0 " + this.name);
                Debug.Log(csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex);
                    if(mAttackEnd)
                        {
                            if(csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex == "T_1_28")
                            {

                                if(mStateButton == null)
                                {
                                    GameObject mRobotStateButton = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("RobotStateButton", "pooling");
                                    mRobotStateButton.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
                                    mRobotStateButton.transform.localScale = Vector3.one;
                                    mRobotStateButton.GetComponent<csRobotStateButton>().InitData(this);
									if(csPlayGameController.GetPlayGameController().GetTutorialState())
									{
                                    csPlayGameController.GetPlayGameController().mTutorialController.SetStateButton(mRobotStateButton.GetComponent<csRobotStateButton>());
									}
                                }
                            }                        
                        }
            }
			for(int i = 0; i < _raycastList.Length; i++)
			{
				RaycastHit mHitObject = _raycastList[i];
				string tag = mHitObject.collider.tag;
				if(tag == "Junk")
				{
                    // Only the junk at index 1 of the tutorial's container is accepted. Dropping
                    // there resets the attack count, sends the robot to it, and reports the end of
                    // the drag.
                    if(csPlayGameController.GetPlayGameController().mTutorialController.mJunkContainer[1] == mHitObject.collider.gameObject)
                    {
                        mAttackCount = 0;
                        mJunkTarget = mHitObject.collider.gameObject;
					    MoveToTarget(mJunkTarget);
					    csPlayGameController.GetPlayGameController().mTutorialController.RobotDragEnd();                        
                    }

				}
				else
				{
                    Debug.Log(csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex);
                    // A drop that hits something other than junk follows the same state-button
                    // rule as an empty drop.
                    if(mAttackEnd)
                    {
                        if(csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex == "T_1_28")
                        {

                            if(mStateButton == null)
                            {
                                GameObject mRobotStateButton = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("RobotStateButton", "pooling");
                                mRobotStateButton.transform.parent = csPlayGameController.GetPlayGameController().mInGameoUiObj.transform;
                                mRobotStateButton.transform.localScale = Vector3.one;
                                mRobotStateButton.GetComponent<csRobotStateButton>().InitData(this);
								if(csPlayGameController.GetPlayGameController().GetTutorialState())
								{
                                csPlayGameController.GetPlayGameController().mTutorialController.SetStateButton(mRobotStateButton.GetComponent<csRobotStateButton>());
								}

                            }
                        }                        
                    }
					
				}
			}
        }

    }
}
