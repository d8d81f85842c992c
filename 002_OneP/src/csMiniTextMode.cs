/*
 * Runs the in-game steps of a story sequence: each step is a row fetched from the controller's
 * Ingame table by a "scene_index_number" key. A step either plays a scripted action, shows
 * emoticons, or shows a speech box above a character. Control moves forward only through
 * NextStory, which bumps the step number and hands off by the row's NextType to this class or to
 * the dialogue, monologue, item popup or ending handlers. Steps that wait on something return
 * without advancing, and the wait ends in one of four ways: an Invoke timer, a Listener callback
 * from characters, text boxes or the noise animation, or a per-frame move in Update. Many
 * callbacks and timers name methods by string, so renaming a target method breaks its step.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class csMiniTextMode : csEventListener
{
    /// <summary>
    /// Supplies the table lookup, the robot container keyed by character name, shared scene objects
    /// and the other story modes NextStory hands off to.
    /// </summary>
    public csStorySceneController mStoryController;
    /// <summary>
    /// Parent transform for spawned emoticon and text box UI objects; their positions are later set
    /// in canvas space.
    /// </summary>
    public Transform mUiCanvas;
    public GameObject mScen_02;
    public Animator mScen_02_Anim;
    public GameObject mHologram;

    public GameObject mScen_03;
    public Animator mScen_03_Anim;
    public Transform mScen_03_Transform;
    public Camera mCamera;


    /// <summary>
    /// The text box currently waiting for a touch; Listener destroys it and clears this field on
    /// "TextBoxTouch".
    /// </summary>
    private GameObject mTextBoxObj;

    /// <summary>
    /// Counts extra attacks inside steps that chain several attacks; each chain resets it to 0 when
    /// it finishes.
    /// </summary>
    private int mAttackCount;
    /// <summary>
    /// Holds only the most recently created effect, which is the one EffectMove drifts toward
    /// mEffMoveTarget.
    /// </summary>
    private GameObject mEffectObj;

    /// <summary>
    /// When set, Update drifts mEffectObj each frame; set by the delayed Story_3_4_7_EffMove call
    /// and cleared once the effect is gone.
    /// </summary>
    private bool mIsEffMove;

    private Animator mNoiseAnim;
    public GameObject mNoiseObj;

    /// <summary>
    /// Emoticons spawned for the current step, all destroyed together by EmoticonDstory.
    /// </summary>
    private List<GameObject> mEmoticonObj = new List<GameObject>();
    /// <summary>
    /// When set, Update slides the Hui UI object to the right edge target; used by step 0_1_52.
    /// </summary>
    private bool mIsStory_0_Move;

    private string mStoryScene = string.Empty;
    private string mStoryIndex = string.Empty;
    /// <summary>
    /// Kept as a string because it is both part of the key and what NextStory parses, increments
    /// and passes on.
    /// </summary>
    private string mStoryNumber = string.Empty;
    private string mStoryKey = string.Empty;
    private string mType = string.Empty;
    private Vector3 mEffMoveTarget = Vector3.zero;

    /// <summary>
    /// Current table row; the code reads the "Dialog", "PrefabName" and "NextType" columns from it.
    /// </summary>
    private Dictionary<string, string> mInfo = new Dictionary<string, string>();

	/// <summary>
	/// Plays one step; the three parts form the key, e.g. scene "3", index "4", number "7" give
	/// "3_4_7". Dialog "None" selects a scripted action by key, "E01" to "E05" select emoticons,
	/// any value containing "Text" is a localised string id, and any other value is shown as
	/// literal speech text.
	/// </summary>
	public void ShowInGameStory(string _scene,string _index,string _number)
    {
        mStoryScene = _scene;
        mStoryIndex = _index;
        mStoryNumber = _number;

        
        mStoryKey = mStoryScene + "_" + mStoryIndex + "_" + mStoryNumber;
        mInfo = mStoryController.GetDataFromTable(csStorySceneController.TableKey_DicType.TableKey_Ingame, mStoryKey);

        // Logs the key of a step that has no table row.
        if(mInfo == null)
        {
            Debug.Log(mStoryKey);
        }
        mType = mInfo["Dialog"];
        // Scripted steps: each branch either advances at once, schedules NextStory, or starts
        // something that reports back through Listener or Update. A key with no branch here
        // returns without advancing.
        if(mType == "None")
        {
           
            if(    mStoryKey =="0_1_2")
            {

                // Spawned directly instead of through CreateEffect, so mEffectObj is left
                // untouched and the 3 second Invoke alone advances.
                GameObject fx = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("Fx_Boom", "FX_C");
                fx.transform.parent = mStoryController.mFieldContainer;
                fx.transform.localScale = Vector3.one;
                fx.transform.position = new Vector3(4.74f, 1.83f, 0f);

                Invoke("NextStory", 3.0f);
            }
            else if (mStoryKey == "0_1_4")
            {
                // The listener must be set on the animation receiver before the trigger, so the
                // "NoiseEnd" event reaches Listener, which hides the noise object and advances.
                mNoiseObj.SetActive(true);
                mNoiseObj.GetComponent<csAnimationReceiver>().mListener = this;
                mNoiseAnim = mNoiseObj.GetComponent<Animator>();
                csSoundDelegater.PlayEffect("Story_Noise");

                mNoiseAnim.SetTrigger("noise");
                mStoryController.mCamAnim.SetTrigger("wake");
                
            }
            else if (mStoryKey == "0_1_6")
            {
                mNoiseObj.SetActive(true);
                mNoiseObj.GetComponent<csAnimationReceiver>().mListener = this;
                mNoiseAnim = mNoiseObj.GetComponent<Animator>();

                csSoundDelegater.PlayEffect("Story_Off");

                mNoiseAnim.SetTrigger("off");
                mStoryController.mCamAnim.SetTrigger("wake");
            }
            else if (mStoryKey == "0_1_28")
            {

                // This class schedules no NextStory for this key; the step ends once the scene
                // change object is shown.
                mStoryController.mSceneChangeObj.SetActive(true);
            }
            else if (mStoryKey == "0_1_52")
            {
               
                // Mirrors the Hui UI object horizontally with a negative x scale before Update
                // starts sliding it via Story_0_Move.
                mStoryController.mHuiObj.GetComponent<RectTransform>().localScale = new Vector3(-3, 3, 1);

                mIsStory_0_Move = true;

            }
            else if (mStoryKey == "1_1_4")
            {
                // A 1 second delay passed to CreateEffect schedules the advance, unless a
                // NextStory call is already pending.
                GameObject strObject = mStoryController.mRobotContainer["S_Mon"];
                CreateEffect(strObject.transform.position, "FX_idle_Smoke", 1.0f);

            }
            else if (mStoryKey == "1_2_9")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Hui"];
                // Walks Hui to x = 7 at its current height; with this class as listener, the
                // "MoveEnd" default branch advances.
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(7, strObject.transform.localPosition.y, 0), false, this);
            }
            else if (mStoryKey == "1_3_1")
            {
                // Delays the attack by 1.5 seconds; Story_1_3_1 starts it, and the attack events
                // drive the rest of step 1_3_1.
                Invoke("Story_1_3_1", 1.5f);
            }
            else if (mStoryKey == "1_4_19")
            {
                mStoryController.mSceneChangeObj.SetActive(true);
            }
            else if (mStoryKey == "2_1_12")
            {
                // All effects here pass 0, so none of them schedules an advance; the timer chain
                // Story_2_1_12 then Story_2_1_12_End advances after about 3 seconds in total.
                GameObject strObject = mStoryController.mRobotContainer["S_Mon"];
                CreateEffect(strObject.transform.position, "FX_idle_Smoke", 0);
                strObject = mStoryController.mRobotContainer["S_Mon_1"];
                CreateEffect(strObject.transform.position, "FX_idle_Smoke", 0);
                strObject = mStoryController.mRobotContainer["S_Mon_2"];
                CreateEffect(strObject.transform.position, "FX_idle_Smoke", 0);
                Destroy(mStoryController.mStartEffect);
                CreateEffect(new Vector3(1.0f, -0.5f, 0), "Fx_atk_Light", 0);
                Invoke("Story_2_1_12", 1.0f);
            }

            else if (mStoryKey == "2_2_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                // Huez's attack reports "AttackTiming" and "AttackEnd" back to Listener, which
                // removes S_Mon and advances.
                strObject.GetComponent<csStoryCharacterController>().AttackSetting(this);
            }
            else if (mStoryKey == "2_2_9")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Bulb"];
                CreateEffect(strObject.transform.position, "Fx_Ui_Treasure", 1.0f);

            }
            else if (mStoryKey == "2_2_21")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Hui"];
                // On "MoveEnd" Listener advances right away for this key.
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(-7, strObject.transform.position.y, 0), true, this);
            }
            else if (mStoryKey == "2_3_5")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Mon_bomb"];
                CreateEffect(strObject.transform.position, "FX_idle_Smoke", 0);
                Invoke("Story_2_3_5_End", 1.0f);
            }
            else if (mStoryKey == "2_4_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Hui"];
                // Only the second move gives this class as listener, so the "MoveEnd" handled for
                // 2_4_1, which turns Huez around, comes from Huez's move.
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(1, -1, 0), true, null);

                strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(0, -1, 0), true, this);
                
            }

            else if (mStoryKey == "3_1_1" || mStoryKey == "3_2_1")
            {
                // Both keys share the attack handling in Listener: a crash and a treasure effect
                // on S_Mon at impact, then an advance 1 second after the attack ends.
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.GetComponent<csStoryCharacterController>().AttackSetting(this);
            }
            else if (mStoryKey == "3_3_6")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Jullu"];
                // On arrival Listener makes Jullu attack; Huez is turned to face the other way
                // now.
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(3, -1, 0), true, this);

                strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.transform.localScale = new Vector3(-1, 1, 1);
            }
            else if (mStoryKey == "3_4_7")
            {
                // The treasure effect becomes mEffectObj; after 0.8 seconds EffectMove drifts it
                // from (1, -1) to (0, -1), one unit at 2 units per second, about 0.5 seconds, then
                // destroys it and advances.
                CreateEffect(new Vector3(1, -1, 0), "Fx_Ui_Treasure", 0);
                mEffMoveTarget = new Vector3(0, -1, 0);
                Invoke("Story_3_4_7_EffMove", 0.8f);
            }
            else if (mStoryKey == "3_4_9")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Jullu"];
                // Trigger plus a fixed 1 second wait; the advance does not depend on the
                // animation's real length.
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("blink");

                Invoke("NextStory", 1.0f);
            }
            else if (mStoryKey == "3_4_27")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Jullu"];
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("off");

                Invoke("NextStory", 1.0f);
            }

            else if (mStoryKey == "4_1_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.GetComponent<csStoryCharacterController>().AttackSetting(this);
            }
            else if (mStoryKey == "4_3_27")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                // Only Hui's move passes this class as listener, so its "MoveEnd" (which flips Hui
                // back) is the one that advances.
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(-7, -1, 0), true, null,3.5f);

                strObject = mStoryController.mRobotContainer["S_Hui"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(-4, -1, 0), true, this, 1.5f);
            }
            else if (mStoryKey == "4_3_32")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Hui"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(-7, -1, 0), true, this);
            }
            else if (mStoryKey == "4_4_1" || mStoryKey == "4_4_4" || mStoryKey == "5_1_1")
            {
                // The three keys play the same fire effect and advance after 2 seconds through
                // CreateEffect.
                csSoundDelegater.PlayEffect("FireCracking00");
                CreateEffect(new Vector3(2, -1, 0), "Fx_Story_Fire", 2.0f);
               
            }
            else if (mStoryKey == "4_4_5")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Hui"];
                // Changes facing by flipping the sign of the x scale; 4_4_8 flips it back to -1.
                strObject.transform.localScale = new Vector3(1, 1, 1);

                Invoke("NextStory", 1.0f);
            }
            else if (mStoryKey == "4_4_8")
            {

                GameObject strObject = mStoryController.mRobotContainer["S_Hui"];
                strObject.transform.localScale = new Vector3(-1, 1, 1);

                Invoke("NextStory", 1.0f);
            }
            else if (mStoryKey == "4_4_14")
            {

                GameObject strObject = mStoryController.mRobotContainer["S_Hui"];
               
                // Listener's "MoveEnd" case for this key resets Hui's facing to scale 1 before
                // advancing.
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(3, -1, 0), false, this);
            }
            else if (mStoryKey == "5_1_5")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Hui"];
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("down");
                Invoke("NextStory", 1.0f);
            }
            else if (mStoryKey == "5_1_8" || mStoryKey == "5_1_15")
            {
                // Steps with nothing to show pass straight to the next row.
                NextStory();

            }
            else if (mStoryKey == "5_1_11")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Hui"];
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("off");
                Invoke("NextStory", 1.0f);
            }
            else if (mStoryKey == "5_1_14")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(-3, -1, 0), true, this);
                // The fog effect passes 0 and so does not advance; Huez's "MoveEnd" does.
                CreateEffect(new Vector3(-5, -1, 0), "Fx_Story_Fog", 0);

            }
            else if (mStoryKey == "5_1_20")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Hui"];
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("disable");
                CreateEffect(new Vector3(-1, -1, 0), "Fx_Ui_Treasure", 0);
                // Reuses the drift path from step 3_4_7: the treasure at (-1, -1) moves two units
                // to (-3, -1), about 1 second after the 1 second delay.
                mEffMoveTarget = new Vector3(-3, -1, 0);
                Invoke("Story_3_4_7_EffMove", 1.0f);
            }
            else if (mStoryKey == "5_1_21")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(7, -1, 0), false, this);
            }

            else if (mStoryKey == "5_2_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                // Listener makes Huez attack a second time on the first "AttackEnd", using
                // mAttackCount, then removes S_Mon and advances.
                strObject.GetComponent<csStoryCharacterController>().AttackSetting(this);
            }
            else if (mStoryKey == "5_2_3")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Ripper"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(5, -1, 0), true, this);
            }
            else if (mStoryKey == "5_2_8" || mStoryKey == "5_3_8")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Ripper"];
                // Both keys move Ripper off to x = 7; the "MoveEnd" default branch advances.
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(7, -1, 0), false, this);
            }
            else if (mStoryKey == "5_2_11")
            {
                // Advances 1 second later through CreateEffect.
                CreateEffect(new Vector3(-5, -1, 0), "Fx_Story_Fog", 1.0f);
                
            }
            else if (mStoryKey == "5_2_12")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.transform.localScale = new Vector3(-1, 1, 1);

                Invoke("NextStory", 1.0f);
            }
            else if (mStoryKey == "5_2_14" || mStoryKey == "5_3_14")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(7, -1, 0), false, this);
            }
            else if (mStoryKey == "5_4_9")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Ripper"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(1, 0, 0), true, this);
            }
            else if (mStoryKey == "6_1_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.GetComponent<csStoryCharacterController>().AttackSetting(this);
            }

            else if (mStoryKey == "6_1_4")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Light"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(2, -1, 0), true, this);
            }
            else if (mStoryKey == "6_1_7")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Light"];
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("show");
                Invoke("NextStory", 1.0f);
            }
            else if (mStoryKey == "6_1_10")
            {
                NextStory();
            }
            else if (mStoryKey == "6_1_22")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Light"];
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("disable");

                Invoke("NextStory", 1.0f);
            }
            else if (mStoryKey == "6_1_24")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(7, -1, 0), false, this);
            }
            else if (mStoryKey == "6_2_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Light"];
                // Passes two extra arguments, 2.0f and true, to the move; "MoveEnd" then advances
                // through the default branch.
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(2, -1, 0), false, this, 2.0f, true);
            }
            else if (mStoryKey == "6_2_4")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(0, -1, 0), false, this);
            }
            else if (mStoryKey == "6_4_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                // Huez moves without a listener; Light's "MoveEnd" is the one Listener uses to
                // scale Light up and advance.
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(-4, -2.5f, 0), false, null);

                strObject = mStoryController.mRobotContainer["S_Light"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(-2, -2.5f, 0), false, this);
            }
            else if (mStoryKey == "6_4_3")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Light"];
                // On arrival Listener also activates mScen_02 before advancing.
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(2.7f, -2.5f, 0), false, this);
            }
            else if (mStoryKey == "6_4_5")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(-2.5f, -2.5f, 0), false, this, 1.3f);
            }
            else if (mStoryKey == "6_4_12")
            {
                // This class schedules no NextStory here; after 1.5 seconds Story_6_4_12_End only
                // shows the scene change object.
                mScen_02_Anim.SetTrigger("up");
                mHologram.SetActive(true);
                Invoke("Story_6_4_12_End", 1.5f);

               
            }
            else if (mStoryKey == "6_5_4")
            {
                // Creates the hologram character at a fixed spot; the step advances on a 2 second
                // timer, not on any character event.
                mStoryController.CreateRobot("S_Huan_H", "S_Huan_H",true,new Vector3(2.7f,-0.44f,0), true);


                Invoke("NextStory", 2.0f);
            }
            else if (mStoryKey == "6_5_15")
            {
                // Starts a timed chain: 2 seconds to the "on" trigger, 2 more to spawning S_Hui2,
                // 2 more to the "off" trigger, then 1.5 seconds to NextStory, about 7.5 seconds in
                // total.
                mScen_03.SetActive(true);
                Invoke("Story_6_5_15", 2.0f);

            }
            else if (mStoryKey == "6_5_18")
            {
                mStoryController.mCamAnim.SetTrigger("wake");
                GameObject strObject = mStoryController.mRobotContainer["S_Huan_H"];
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("noise");
                Invoke("NextStory", 1f);
            }
            else if (mStoryKey == "6_6_4")
            {

                // Creates S_Huan_H again and uses the returned object to set its trigger.
                GameObject strObject = mStoryController.CreateRobot("S_Huan_H", "S_Huan_H", true, new Vector3(2.7f, -0.44f, 0), true);
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("noise");

                Invoke("NextStory", 1f);
            }
            else if (mStoryKey == "6_6_9")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huan_H"];
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("idle");
                NextStory();
            }
            else if(mStoryKey == "6_6_16")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huan_H"];
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("noise");
                NextStory();

            }
            else if (mStoryKey == "6_7_3")
            {

                GameObject strObject = mStoryController.CreateRobot("S_Huan_H", "S_Huan_H", true, new Vector3(2.7f, -0.44f, 0), true);
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("noise");

                Invoke("NextStory", 1f);
            }

            else if (mStoryKey == "6_8_3" || mStoryKey == "6_9_4")
            {
                NextStory();
            }
            else if (mStoryKey == "6_8_8")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huan_H"];
                strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("idle");

                Invoke("NextStory", 1f);
            }
            else if (mStoryKey == "6_9_5")
            {
                mStoryController.CreateRobot("S_Huan_H", "S_Huan_H", true, new Vector3(2.7f, -0.44f, 0), true);

                Invoke("NextStory", 1f);
            }
            else if (mStoryKey == "6_10_9")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(-3, -2.5f, 0), true, this);
            }
            else if (mStoryKey == "6_10_14")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.transform.localScale = new Vector3(-1.5f, 1.5f, 1);

                Invoke("NextStory", 1f);
            }
            else if (mStoryKey == "6_10_20")
            {
                // The ending image stays for 3 seconds before the next step; step 6_10_25 later
                // plays its "off" trigger.
                mStoryController.mEndingImage.SetActive(true);
                Invoke("NextStory", 3f);
            }
            else if (mStoryKey == "6_10_25")
            {
                mStoryController.mEndingImageAnim.SetTrigger("off");
                Invoke("NextStory", 1f);
            }
            else if (mStoryKey == "6_10_27")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(-7, -2.5f, 0), true, this);
            }
            else if (mStoryKey == "6_10_30")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Light"];
                // Listener's "MoveEnd" case for 6_10_30 does not call NextStory; it only may show
                // the ending credits.
                strObject.GetComponent<csStoryCharacterController>().MoveTargetSetting(new Vector3(-7, -2.5f, 0), true, this);

                

            }
        }


        else if (mType == "E01" || mType == "E02" || mType == "E03" || mType == "E04" || mType == "E05")
        {
            // Emoticon steps. Keys with house emoticons show a fixed icon and advance after 1
            // second; NextStory hides both house objects again. Other keys go through
            // CreateEmoticon, whose shared 2 second timer advances.
            if (mStoryKey == "0_1_29")
            {
                // Switches the background music when this step begins.
                csSoundDelegater.PlayBGM("Intro&End");

                mStoryController.mHouseEmo_1.SetActive(true);
                mStoryController.mHouseEmo_1.GetComponent<csEmoticonController>().ShowEmoticon(1);
                Invoke("NextStory", 1f);
            }
            else if (mStoryKey == "0_1_32")
            {
                mStoryController.mHouseEmo_1.SetActive(true);
                mStoryController.mHouseEmo_1.GetComponent<csEmoticonController>().ShowEmoticon(2);
                Invoke("NextStory", 1f);
            }
            else if (mStoryKey == "0_1_46")
            {
                mStoryController.mHouseEmo_2.SetActive(true);
                mStoryController.mHouseEmo_2.GetComponent<csEmoticonController>().ShowEmoticon(3);
                Invoke("NextStory", 1f);
            }
            else if (mStoryKey == "1_4_1")
            {
                mStoryController.mHouseEmo_2.SetActive(true);
                mStoryController.mHouseEmo_2.GetComponent<csEmoticonController>().ShowEmoticon(0);
                Invoke("NextStory", 1f);
            }
            else if (mStoryKey == "1_4_3" || mStoryKey == "1_4_11")
            {
                mStoryController.mHouseEmo_2.SetActive(true);
                mStoryController.mHouseEmo_2.GetComponent<csEmoticonController>().ShowEmoticon(3);
                Invoke("NextStory", 1f);
            }
            else if (mStoryKey == "1_4_5")
            {
                mStoryController.mHouseEmo_1.SetActive(true);
                mStoryController.mHouseEmo_1.GetComponent<csEmoticonController>().ShowEmoticon(2);
                Invoke("NextStory", 1f);
            }
            else if (mStoryKey == "6_1_5")
            {
                // The emoticon type comes from the Dialog code: "E03" loses its "E" to give "03",
                // which parses to 3, and minus one gives index 2.
                int index = int.Parse(mType.Replace("E", string.Empty));
                index -= 1;
                // PrefabName may hold several character keys joined by '-', e.g. "S_Hui-S_Huez";
                // each listed character gets its own emoticon above its height pivot.
                string[] tKeys = mInfo["PrefabName"].Split('-');
                for (int i = 0; i < tKeys.Length; i++)
                {
                    GameObject strObject = mStoryController.mRobotContainer[tKeys[i]];
                    csStoryCharacterController tCha = strObject.GetComponent<csStoryCharacterController>();

                    CreateEmoticon(tCha.mHeightPivot.transform.position, index);
                }
                GameObject lightObject = mStoryController.mRobotContainer["S_Light"];
                // Beyond the shared emoticon handling, this key also plays Light's "disable"
                // trigger.
                lightObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("disable");
            }
            else
            {
                // Same zero-based index as above: "E01" gives 0 and "E05" gives 4.
                int index = int.Parse(mType.Replace("E", string.Empty));
                index -= 1;
                string[] tKeys = mInfo["PrefabName"].Split('-');
                for (int i = 0; i < tKeys.Length; i++)
                {
                    GameObject strObject = mStoryController.mRobotContainer[tKeys[i]];
                    csStoryCharacterController tCha = strObject.GetComponent<csStoryCharacterController>();

                    CreateEmoticon(tCha.mHeightPivot.transform.position, index);
                }
            }
        }
        else if (mType.Contains("Text"))
        {
            // Text steps: the Dialog value is a localisation id passed to LO.UILabelString; 6_5_1
            // uses a fixed world position instead of a character's pivot.
            if (mStoryKey == "6_5_1")
            {
                CreateTextBox(new Vector3(2.8f, 0.5f, 0), LO.UILabelString(mType));
            }
            else
            {
                if(mType == "Text750")
                {
                    Debug.Log("Debug");
                }
                // PrefabName names the speaking character, whose height pivot places the box.
                string pTarget = mInfo["PrefabName"];
                GameObject strObject = mStoryController.mRobotContainer[pTarget];
                csStoryCharacterController tCha = strObject.GetComponent<csStoryCharacterController>();
                CreateTextBox(tCha.mHeightPivot.transform.position, LO.UILabelString(mType));
            }
        }
        else
        {

            // Any other Dialog value is shown as the literal text, placed over the character named
            // in PrefabName.
            string pTarget = mInfo["PrefabName"];
            GameObject strObject = mStoryController.mRobotContainer[pTarget];
            csStoryCharacterController tCha = strObject.GetComponent<csStoryCharacterController>();
            CreateTextBox(tCha.mHeightPivot.transform.position, mType);
        }
    }



    /// <summary>
    /// Delayed start of Huez's attack for step 1_3_1; Listener handles its timing and end events.
    /// </summary>
    private void Story_1_3_1()
    {
        GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
        strObject.GetComponent<csStoryCharacterController>().AttackSetting(this);
    }
    /// <summary>
    /// Second flash of the light attack, 1 second after the first; the chain continues in
    /// Story_2_1_12_End.
    /// </summary>
    private void Story_2_1_12()
    {
        CreateEffect(new Vector3(1.0f, -0.5f, 0), "Fx_atk_Light", 0);
        Invoke("Story_2_1_12_End", 1.0f);
        
        
    }
    /// <summary>
    /// Ends step 2_1_12 by switching the bulb character off and advancing 1 second later.
    /// </summary>
    private void Story_2_1_12_End()
    {
        GameObject strObject = mStoryController.mRobotContainer["S_Bulb"];
        strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("off");
        Invoke("NextStory", 1.0f);
    }
    /// <summary>
    /// Only the last effect passes a delay, so exactly one NextStory gets scheduled, 1 second
    /// later.
    /// </summary>
    private void Story_2_3_5_End()
    {

        GameObject strObject = mStoryController.mRobotContainer["S_Mon"];
        CreateEffect(strObject.transform.position, "FX_idle_Smoke", 0);
        strObject = mStoryController.mRobotContainer["S_Mon_2"];
        CreateEffect(strObject.transform.position, "FX_idle_Smoke", 0);
        strObject = mStoryController.mRobotContainer["S_Mon_3"];
        CreateEffect(strObject.transform.position, "FX_idle_Smoke", 1.0f);
    }

    /// <summary>
    /// Name aside, the EffMove steps 3_4_7, 5_1_20 and the 4_1_1 attack end all use this delayed
    /// start; each sets mEffMoveTarget first.
    /// </summary>
    private void Story_3_4_7_EffMove()
    {
        mIsEffMove = true;
    }

    /// <summary>
    /// Shows the scene change object for step 6_4_12 and schedules nothing more.
    /// </summary>
    private void Story_6_4_12_End()
    {
        mStoryController.mSceneChangeObj.SetActive(true);
    }
    private void Story_6_5_15()
    {
        mScen_03_Anim.SetTrigger("on");
        Invoke("HueShow", 2.0f);
    }
    /// <summary>
    /// Spawns S_Hui2 inside the mScen_03 object so it moves with that scene; 2 seconds later CapOff
    /// closes the scene.
    /// </summary>
    private void HueShow()
    {
        GameObject loadObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("S_Hui2", "StoryMode");
        loadObj.transform.parent = mScen_03_Transform;
        loadObj.transform.localScale = new Vector3(1, 1, 1);
        loadObj.transform.localPosition = new Vector3(0, 0.18f, 0f);

        Invoke("CapOff", 2.0f);
    }
    /// <summary>
    /// Final link of the 6_5_15 chain; the advance waits 1.5 seconds after the "off" trigger.
    /// </summary>
    private void CapOff()
    {
        mScen_03_Anim.SetTrigger("off");
        Invoke("NextStory", 1.5f);
    }

    /// <summary>
    /// Called each frame while mIsEffMove is set. It moves the latest effect toward mEffMoveTarget
    /// at 2 world units per second and advances the story on arrival.
    /// </summary>
    private void EffectMove()
    {
        if (mEffectObj != null)
        {
            // The Vector3 position is converted to Vector2 here, so z plays no part in the step or
            // in the distance check below.
            Vector2 tPos = Vector2.MoveTowards(mEffectObj.transform.position, mEffMoveTarget, Time.deltaTime * 2);

            // z is set to y, so an effect lower on screen also has a smaller z as it moves.
            mEffectObj.transform.position = new Vector3(tPos.x, tPos.y, tPos.y);

            float distance = Vector2.Distance(mEffectObj.transform.position, mEffMoveTarget);
            // Arrival means within 0.05 units; MoveTowards does not overshoot, so the effect
            // reaches this range instead of going past it.
            if (distance <= 0.05f)
            {
                // The flag stays set here; a destroyed Unity object compares equal to null, so the
                // else branch below clears the flag on a later frame.
                Destroy(mEffectObj);
                NextStory();
            }

        }
        else
        {
            mIsEffMove = false;
        }
    }

    /// <summary>
    /// The effect drift takes precedence: while mIsEffMove is set, the Hui slide of step 0_1_52
    /// waits.
    /// </summary>
    private void Update()
    {
        if(mIsEffMove)
        {
            EffectMove();
        }
        else if(mIsStory_0_Move)
        {
            Story_0_Move();
        }
    }

	/// <summary>
	/// Spawns an emoticon on the UI canvas over a world position, converted to canvas coordinates
	/// through the in-game canvas and camera. Emoticons spawned in one step share a single 2 second
	/// timer, so they vanish together and the story advances once.
	/// </summary>
	public void CreateEmoticon(Vector3 _pos , int _type)
    {
        GameObject loadObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("Emoticonbox", "StoryMode");
        
        loadObj.transform.parent = mUiCanvas;
        loadObj.transform.localScale = Vector3.one;  
        RectTransform tCanvas = mStoryController.mInGameoUiObj.GetComponent<RectTransform>();
        Camera guiCamera = mStoryController.mInGameCamera;

        loadObj.GetComponent<RectTransform>().anchoredPosition = csUTILLHelper.WorldToCanvasPosition(tCanvas, guiCamera, _pos);

        // Tracked so EmoticonDstory can remove all of them together.
        mEmoticonObj.Add(loadObj);
        mEmoticonObj[mEmoticonObj.Count-1].GetComponent<csEmoticonController>().ShowEmoticon(_type);

        // Without this check each emoticon in a multi-character step would add its own timer and
        // advance the story more than once.
        if(!IsInvoking("EmoticonDstory"))
        {
            Invoke("EmoticonDstory", 2.0f);
        }
    }
    /// <summary>
    /// Destroys every emoticon of the step, empties the list for the next step and advances.
    /// </summary>
    private void EmoticonDstory()
    {
        for (int i = 0; i < mEmoticonObj.Count; i++)
        {
            Destroy(mEmoticonObj[i]);
        }
        mEmoticonObj.Clear();
        NextStory();
    }
    

    /// <summary>
    /// Spawns a speech box at the canvas point matching a world position; the box reports
    /// "TextBoxTouch" back to this class, which removes it and advances.
    /// </summary>
    public void CreateTextBox(Vector3 _pos,string _text)
    {
        GameObject loadObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("TextBox", "StoryMode");

        loadObj.transform.parent = mUiCanvas;
        loadObj.GetComponent<RectTransform>().localScale = Vector3.one;
        RectTransform tCanvas = mStoryController.mInGameoUiObj.GetComponent<RectTransform>();
        Camera guiCamera = mStoryController.mInGameCamera;

        loadObj.GetComponent<RectTransform>().anchoredPosition = csUTILLHelper.WorldToCanvasPosition(tCanvas, guiCamera, _pos);

        // Only one box is tracked; Listener destroys whatever this field holds when the touch
        // arrives.
        mTextBoxObj = loadObj;
        mTextBoxObj.GetComponent<csStoryTextBox>().ShowTextBox(_text, this);
    }



    /// <summary>
    /// Receives events from characters, text boxes and the noise animation. Most cases end in
    /// NextStory, but several depend on the current mStoryKey to decide what comes first.
    /// </summary>
    public override void Listener (string _tag , Dictionary<string , string> _info = null)
    {
        if(_tag == "NoiseEnd")
        {
            // Hides the noise overlay used by steps 0_1_4 and 0_1_6 before moving on.
            mNoiseObj.SetActive(false);
            NextStory();
        }
        else if(_tag == "TextBoxTouch")
        {
            // The field is cleared so a later step does not touch the destroyed box.
            Destroy(mTextBoxObj);
            mTextBoxObj = null;
            NextStory();
        }
        else if(_tag == "MoveEnd")
        {
            // Keys listed here need extra work on arrival; any other key with a move listener
            // advances through the final else.
            if (mStoryKey == "2_4_1")
            {

                // Turns Huez around with a negative x scale once both characters have gathered.
                GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                strObject.transform.localScale = new Vector3(-1, 1, 1);
                NextStory();
            }
            else if(mStoryKey == "2_2_21")
            {
                NextStory();
            }
            else if (mStoryKey == "3_3_6")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Jullu"];
                // Incrementing here makes mAttackCount 1 before the first "AttackEnd", so the
                // 3_3_6 case there goes to its finishing branch after this single attack.
                strObject.GetComponent<csStoryCharacterController>().AttackSetting(this);
                mAttackCount++;
            }
            else if (mStoryKey == "4_3_27")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Hui"];
                strObject.transform.localScale = new Vector3(1, 1, 1);
                NextStory();
            }
            else if (mStoryKey == "4_4_14")
            {

                GameObject strObject = mStoryController.mRobotContainer["S_Hui"];
                strObject.transform.localScale = new Vector3(1, 1, 1);
                NextStory();
            }
            else if(mStoryKey == "6_4_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Light"];
                // Light is scaled up to 1.5 on arrival, in both 6_4_1 and 6_4_3.
                strObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                NextStory();
            }
            else if (mStoryKey == "6_4_3")
            {
                mScen_02.SetActive(true);
                GameObject strObject = mStoryController.mRobotContainer["S_Light"];
                strObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                NextStory();
            }
            else if (mStoryKey == "6_10_30")
            {
                // Reads the stored story move setting; only the value "Auto" shows the ending
                // credits, and neither path calls NextStory.
                string auto = csPlayerSecure.GetInstance().GetString("StoryModeMoveState");
                if (auto == "Auto")
                {
                    mStoryController.mEndingCredit.SetActive(true);
                }
            }
            else
            {
                NextStory();
            }
            
        }
        else if(_tag == "AttackTiming")
        {
            // Impact-moment events: effects go on the target at the moment of impact and, for some
            // keys, the target is removed.
            if (mStoryKey == "1_3_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Mon_bomb"];
                CreateEffect(strObject.transform.position, "FX_atk_Crash", 0);

            }
            else if (mStoryKey == "2_2_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Mon"];
                // The effect reads S_Mon's position before RemoveRobot, and its 1 second delay
                // schedules the advance.
                CreateEffect(strObject.transform.position, "FX_atk_Crash", 1.0f);
                mStoryController.RemoveRobot("S_Mon");
            }
            else if (mStoryKey == "3_1_1" || mStoryKey == "3_2_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Mon"];
                CreateEffect(strObject.transform.position, "FX_atk_Crash", 0);
                // Both effects pass 0; the 1 second advance comes from the "AttackEnd" handler.
                CreateEffect(strObject.transform.position, "Fx_Ui_Treasure", 0);
                mStoryController.RemoveRobot("S_Mon");
            }
            else if (mStoryKey == "3_3_6" || mStoryKey == "5_2_1" || mStoryKey == "6_1_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Mon"];
                CreateEffect(strObject.transform.position, "FX_atk_Crash", 0);
            }
        }
        else if (_tag == "AttackEnd")
        {
            // End-of-attack events: finish the step, or start another attack where a step chains
            // several.
            if (mStoryKey == "1_3_1")
            {
                GameObject strObject = mStoryController.mRobotContainer["S_Mon_bomb"];
                // The treasure effect is placed from the bomb's position before the robot is
                // removed, and it schedules the advance 1 second later.
                CreateEffect(strObject.transform.position, "Fx_Ui_Treasure", 1.0f);
                mStoryController.RemoveRobot("S_Mon_bomb");



            }
            else if (mStoryKey == "3_1_1" || mStoryKey == "3_2_1")
            {

                Invoke("NextStory", 1.0f);


            }
            else if (mStoryKey == "3_3_6")
            {
                // Trace for 3_3_6: the "MoveEnd" case already raised the count to 1, so this
                // branch reads 1, resets it to 0, disables Jullu and ends with a smoke effect that
                // advances after 1 second.
                if (mAttackCount == 0)
                {
                    GameObject strObject = mStoryController.mRobotContainer["S_Jullu"];
                    strObject.GetComponent<csStoryCharacterController>().AttackSetting(this);
                    mAttackCount++;
                }
                else
                {
                    mAttackCount = 0;
                    GameObject strObject = mStoryController.mRobotContainer["S_Jullu"];
                    strObject.GetComponent<csStoryCharacterController>().mAnim.SetTrigger("disable");

                    strObject = mStoryController.mRobotContainer["S_Mon"];
                    CreateEffect(strObject.transform.position, "FX_idle_Smoke", 1.0f);
                }


            }
            else if (mStoryKey == "4_1_1")
            {
                // Drifts a treasure from (1, -1) to (-1, -1), two units at 2 per second, about 1
                // second after the 0.8 second delay, then EffectMove advances.
                CreateEffect(new Vector3(1, -1, 0), "Fx_Ui_Treasure", 0);
                mEffMoveTarget = new Vector3(-1, -1, 0);
                Invoke("Story_3_4_7_EffMove", 0.8f);

            }
            else if (mStoryKey == "5_2_1")
            {
                // Trace for 5_2_1: the first attack was started without an increment, so the first
                // end reads 0 and starts a second attack with count 1; the second end resets to 0,
                // removes S_Mon and advances after 1 second.
                if (mAttackCount == 0)
                {
                    GameObject strObject = mStoryController.mRobotContainer["S_Huez"];
                    strObject.GetComponent<csStoryCharacterController>().AttackSetting(this);
                    mAttackCount++;
                }
                else
                {
                    mAttackCount = 0;
                    mStoryController.RemoveRobot("S_Mon");
                    Invoke("NextStory", 1.0f);
                }
            }
            else if(mStoryKey == "6_1_1")
            {
                mStoryController.RemoveRobot("S_Mon");
                Invoke("NextStory", 1.0f);
            }
        }
    }

    /// <summary>
    /// Spawns a named effect prefab under the field container at a world position and makes it the
    /// effect EffectMove would drift. A positive _nextTime schedules NextStory. Zero leaves the
    /// advance to the caller, and the IsInvoking check stops a second NextStory being queued while
    /// one is pending.
    /// </summary>
    private void CreateEffect(Vector3 _pos,string _obj,float _nextTime)
    {
        GameObject fx = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_obj, "FX_C");
        fx.transform.parent = mStoryController.mFieldContainer;
        fx.transform.localScale = Vector3.one;
        fx.transform.position = _pos;
        mEffectObj = fx;

        if(_nextTime > 0 && !IsInvoking("NextStory"))
        {
           Invoke("NextStory", _nextTime);
        }
        
      
    }

    /// <summary>
    /// Moves to the next step of the same scene and index. The number is incremented as text, e.g.
    /// "12" becomes "13", and NextType chooses the handler. Because NextType is read from mInfo
    /// before any hand-off, it always comes from the row of the step that just finished.
    /// </summary>
    private void NextStory()
    {
        // House emoticons shown by the E-type steps last only until the next advance.
        mStoryController.mHouseEmo_1.SetActive(false);
        mStoryController.mHouseEmo_2.SetActive(false);

        string pNext = mInfo["NextType"];
        int number = int.Parse(mStoryNumber);
        number++;
        mStoryNumber = number.ToString();
        if (mStoryKey == "0_1_4")
        {
            Debug.Log("Test Mode");
        }

        // A NextType matching none of these values stops the sequence, since nothing is called.
        if (pNext == "Dialog")
        {
            mStoryController.mDialogueMode.ShowDialogue(mStoryScene, mStoryIndex, mStoryNumber, false);
        }
        else if (pNext == "Ingame")
        {
            // Re-entry for consecutive in-game steps; ShowInGameStory replaces mStoryKey and mInfo
            // with the new row.
            ShowInGameStory(mStoryScene, mStoryIndex, mStoryNumber);
        }
        else if (pNext == "Monolog")
        {
            mStoryController.mMonologeMode.ShowMonolog(mStoryScene, mStoryIndex, mStoryNumber);
        }
        else if (pNext == "ArtCaption")
        {
            mStoryController.mItemPopupMode.ShowItemPopup(mStoryScene, mStoryIndex, mStoryNumber);
        }
        else if (pNext == "End")
        {
            mStoryController.EndAnim();
        }

    }


    /// <summary>
    /// Slides the Hui UI object toward anchored x = 1400 at its current y, at 200 canvas units per
    /// second, so starting 400 units away it arrives after about 2 seconds. Within 0.1 units it
    /// stops the per-frame move and advances.
    /// </summary>
    private void Story_0_Move()
    {
        Vector3 tPos = Vector3.MoveTowards(mStoryController.mHuiObj.GetComponent<RectTransform>().anchoredPosition, new Vector3(1400, mStoryController.mHuiObj.GetComponent<RectTransform>().anchoredPosition.y), Time.deltaTime * 200);

        mStoryController.mHuiObj.GetComponent<RectTransform>().anchoredPosition = tPos;

        // The target keeps the object's own y, so only the x gap counts toward this distance.
        float distance = Vector2.Distance(mStoryController.mHuiObj.GetComponent<RectTransform>().anchoredPosition, new Vector3(1400, mStoryController.mHuiObj.GetComponent<RectTransform>().anchoredPosition.y));
        if (distance <= 0.1f)
        {
            mIsStory_0_Move = false;
            NextStory();
        }
    }
}
