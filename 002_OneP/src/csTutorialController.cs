/*
 * Runs the two scripted tutorial tracks: type "1" is started with _first true and type "2" with
 * _first false. The current step is the string mTutorialIndex, in the form "T_<type>_<n>".
 * ShowDialogue reads that step's "Dialog" value from the tutorial table. The value "Action" runs a
 * scripted step, such as spawning monsters, placing the guide arrow, opening popups or starting a
 * timer; any other value is shown as localized text. ButtonActionNext hides the highlights and
 * then either finishes the track at T_1_33 or T_2_39, or increments n and calls ShowDialogue
 * again. Steps advance through the Invoke delays, the unscaled timer in Update, or the public
 * TouchEnd, RobotDragEnd and SetStateButton entry points.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class csTutorialController : MonoBehaviour
{
    public csInGameUIRobotScrollList mBottomCom;
    public csPopupMakeItem mOperateCom;
    public GameObject mTopRightObj;
    public GameObject mDialogueObj;
    public Text mDiaText;
    public GameObject mRectImage_1;
    public GameObject mRectImage_2;
    public csGuideArrow mArrowObj;
    /// <summary>
    /// String flag: "N" by default, set to "Y" when the drag step T_1_9 begins and to "END" by
    /// RobotDragEnd.
    /// </summary>
    public string mRobotCreate = "N";
    public GameObject mRobotObj;
    public GameObject mMatObj;
    public csRobotStateButton mMatGetButton;
    public csPopupMaterialReward mRewardPopup;
    public Transform mUiMainCanvas;
    public GameObject mRectImage_3;
    public GameObject mRectImage_4;
    public GameObject mRectImage_5;
    public GameObject mRectImage_6;
    public GameObject mRectImage_7;
    public GameObject mRectImage_8;
    public GameObject mRectImage_9;
    public GameObject mOperButton;
    public GameObject mPlusMatButton;
    public GameObject mOper_2_Button;
    /// <summary>
    /// Countdown state used by steps T_2_15, T_2_18 and T_2_29: Update adds time to mTime while
    /// mIsTimeState is true, and advances once mTime reaches mNextTime seconds.
    /// </summary>
    float mNextTime;
    float mTime;
    bool mIsTimeState;

    /// <summary>
    /// Must keep the "T_&lt;type&gt;_&lt;n&gt;" form, because ButtonActionNext strips the prefix
    /// and parses the rest as an int.
    /// </summary>
    public string mTutorialIndex = "";
    string mTutorialType = "1";

    /// <summary>
    /// Filled with two monsters at T_1_4. Entry 0 becomes the robot's target at T_1_10 and is
    /// destroyed at T_1_33. Entry 1 is the arrow's target at T_1_13.
    /// </summary>
    public List<GameObject> mJunkContainer = new List<GameObject>();

    void Update()
    {
        if(this.mIsTimeState == true)
        {
            // Unscaled delta, so the countdown keeps running even when Time.timeScale is 0.
            mTime += Time.unscaledDeltaTime;

            if(mTime>=mNextTime)
            {
                // Both the timer and the flag are cleared before advancing, so each timer fires
                // only once, and a later step that sets mIsTimeState again counts from zero.
                mTime = 0;
                mIsTimeState = false;
                ButtonActionNext();
            }
        }
    }
	public void StartTutorial(bool _first)
    {
        if(_first == true)
        {
            mTopRightObj.SetActive(false);

            // Disables colliders and Buttons across the main canvas, except objects tagged
            // Tutorial_1, so only the tutorial controls respond.
            FindHeirachyTransform(mUiMainCanvas, false, "Tutorial_1");

            mTutorialType = "1";
            mTutorialIndex = "T_1_1";

            ShowDialogue();
        }
        else
        {
            mTutorialType = "2";
            mTutorialIndex = "T_2_1";
            // Only the second track sets the tutorial state on the game controller here; track 1
            // does not set it in this file.
            csPlayGameController.GetPlayGameController().SetTutorialState(true);
            ShowDialogue();
        }
    }
    public void ShowDialogue()
    {
        // A row whose Dialog is "Action" is a scripted step and not text. Action rows with no
        // branch below, or with an empty one such as T_1_14 and T_1_23, do nothing and wait for an
        // outside call to advance.
        string dialogue = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Tutorial, mTutorialIndex, "Dialog");

        if(dialogue  == "Action")
        {
            if(mTutorialType == "1")
            {
                if(mTutorialIndex == "T_1_2")
                {
                    mRectImage_1.SetActive(true);
                    // Invoke runs on scaled time, unlike the Update countdown, so this 1.5 s delay
                    // stops while the game is paused.
                    Invoke("ButtonActionNext", 1.5f);
                }
                else if(mTutorialIndex == "T_1_4")
                {
                    // The spawn position is chosen from the list count at each iteration. When the
                    // list starts empty, the first monster goes to x 0.85 and the second to x 3.5,
                    // both at y -0.8.
                    for(int i=0; i<2; i++)
                    {
                        GameObject monster = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("Tutorial_Mon_01", "monster");
                        monster.transform.parent = csJunkController.GetJunkController().mFieldContainer.transform;
                        monster.transform.localScale = Vector3.one;

                        Vector2 vec = Vector2.zero;
                        if(this.mJunkContainer.Count == 0)
                        {
                            vec = new Vector2(0.85f, -0.8f);
                        }
                        else
                        {
                            vec = new Vector2(3.5f, -0.8f);
                        }
                        monster.transform.position = vec;

                        csJunkTutorial juk = monster.GetComponent <csJunkTutorial>();
                        // The spawn y (-0.8) is passed to the junk setup along with empty or false
                        // values for the remaining arguments.
                        juk.SettingJunkData(null, "", "", vec.y, false, false, false, false);

                        this.mJunkContainer.Add(monster);
                    }

                    Invoke("ButtonActionNext", 1.5f);
                }
                else if(mTutorialIndex == "T_1_6")
                {
                    mRectImage_2.SetActive(true);
                    Invoke("ButtonActionNext", 1.5f);
                }
                else if(mTutorialIndex == "T_1_9")
                {
                    // The arrow starts at canvas (-350, -300) and drags 300 units upward to (-350,
                    // 0).
                    Vector2 vec = new Vector2(-350, -300);
                    mArrowObj.mTransfrom.anchoredPosition = vec;

                    Vector3 posVec = mArrowObj.mTransfrom.anchoredPosition;
                    posVec.y += 300f;

                    mArrowObj.gameObject.SetActive(true);
                    mArrowObj.DragArrow(posVec);

                    mRobotCreate = "Y";
                }
                else if(mTutorialIndex == "T_1_10")
                {
                    // Sets the target before moving toward it, so the robot goes after the first
                    // spawned monster.
                    mRobotObj.GetComponent<csRobotBase>().mJunkTarget = mJunkContainer[0];
                    mRobotObj.GetComponent<csRobotBase>().MoveToTarget(mJunkContainer[0]);
                }
                else if(mTutorialIndex == "T_1_13")
                {
                    RectTransform uiRect = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
                    Camera cam = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();

                    // Both ends are converted from world space to canvas space with the game
                    // camera: the arrow runs from the robot to the second monster.
                    mArrowObj.mTransfrom.anchoredPosition = csUTILLHelper.WorldToCanvasPosition(uiRect, cam, mRobotObj.transform.position);

                    Vector3 posVec = csUTILLHelper.WorldToCanvasPosition(uiRect, cam, mJunkContainer[1].transform.position);

                    mArrowObj.gameObject.SetActive(true);
                    mArrowObj.DragArrow(posVec);
                }
                else if(mTutorialIndex == "T_1_14")
                {
                }
                else if(mTutorialIndex == "T_1_16")
                {
                    mRobotObj.GetComponent<csRobotTutorial>().AttackStart();
                }
                else if(mTutorialIndex == "T_1_18")
                {
                    RectTransform uiRect = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
                    Camera cam = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();

                    mArrowObj.mTransfrom.anchoredPosition = csUTILLHelper.WorldToCanvasPosition(uiRect, cam, this.mMatObj.transform.position);
                    mArrowObj.gameObject.SetActive(true);
                    mArrowObj.TouchStart();

                    // The index is set without showing this row. The next ButtonActionNext parses
                    // 19 and moves to T_1_20, so the table text for T_1_19 is never displayed.
                    this.mTutorialIndex = "T_1_19";
                }
                else if(mTutorialIndex == "T_1_22")
                {
                    RectTransform uiRect = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
                    // This step converts with mUiCamera, not with the game camera used for the
                    // world-space targets in T_1_13 and T_1_18.
                    Camera cam = csPlayGameController.GetPlayGameController().mUiCamera;

                    mArrowObj.mTransfrom.anchoredPosition = csUTILLHelper.WorldToCanvasPosition(uiRect, cam, mRobotObj.GetComponent<csRobotBase>().mRobotEnergyProgress.mStateObj.transform.position);
                    mArrowObj.gameObject.SetActive(true);
                    mArrowObj.TouchStart();

                    // Same skip as T_1_18: the next advance goes from T_1_23 to T_1_24.
                    this.mTutorialIndex = "T_1_23";
                }
                else if(mTutorialIndex == "T_1_23")
                {

                }
                else if(mTutorialIndex == "T_1_24")
                {
                    // TouchEnd advances at once to T_1_25 and processes that row. Only after that
                    // does the reward popup below open, and T_1_26 closes it again.
                    this.TouchEnd();

                    List<Dictionary<string, string>> matList = new List<Dictionary<string, string>>();
                    Dictionary<string, string> reward = new Dictionary<string, string>();
                    // One reward entry, stored as strings: 10 of Mat_C_01, shown by the popup
                    // together with Robo_C_01.
                    reward.Add("Key", "Mat_C_01");
                    reward.Add("Count", "10");
                    matList.Add(reward);

                    csPlayGameController.GetPlayGameController().mPopupController.ShowPopupMatReward(matList, "Robo_C_01");
                }
                else if(mTutorialIndex == "T_1_28")
                {
                    RectTransform uiRect = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
                    Camera cam = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();

                    mArrowObj.mTransfrom.anchoredPosition = csUTILLHelper.WorldToCanvasPosition(uiRect, cam, mRobotObj.transform.position);
                    mArrowObj.gameObject.SetActive(true);
                    mArrowObj.TouchStart();
                }
            }
            else if(mTutorialType == "2")
            {
                if(mTutorialIndex == "T_2_4")
                {
                    // Each highlight step shows its rect image and points a tap arrow at the
                    // matching button. mRectImage_3 to mRectImage_5, 8 and 9 are hidden again on
                    // the next ButtonActionNext.
                    mRectImage_3.SetActive(true);

                    RectTransform uiRect = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
                    Camera cam = csPlayGameController.GetPlayGameController().mUiCamera;

                    mArrowObj.mTransfrom.anchoredPosition = csUTILLHelper.WorldToCanvasPosition(uiRect,cam, mOperButton.transform.position);
                    mArrowObj.gameObject.SetActive(true);
                    mArrowObj.TouchStart();
                }
                else if(mTutorialIndex == "T_2_5" || mTutorialIndex == "T_2_8" || mTutorialIndex == "T_2_14" || mTutorialIndex == "T_2_24")
                {
                    // These steps only end the tap arrow and move on, since TouchEnd calls
                    // ButtonActionNext.
                    this.TouchEnd();
                }
                else if(mTutorialIndex == "T_2_7")
                {
                    mRectImage_4.SetActive(true);

                    RectTransform uiRect = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
                    Camera cam = csPlayGameController.GetPlayGameController().mUiCamera;

                    mArrowObj.mTransfrom.anchoredPosition = csUTILLHelper.WorldToCanvasPosition(uiRect,cam, mPlusMatButton.transform.position);
                    mArrowObj.gameObject.SetActive(true);
                    mArrowObj.TouchStart();
                }
                else if(mTutorialIndex == "T_2_13")
                {
                    mRectImage_5.SetActive(true);

                    RectTransform uiRect = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
                    Camera cam = csPlayGameController.GetPlayGameController().mUiCamera;

                    mArrowObj.mTransfrom.anchoredPosition = csUTILLHelper.WorldToCanvasPosition(uiRect,cam, mOper_2_Button.transform.position);
                    mArrowObj.gameObject.SetActive(true);
                    mArrowObj.TouchStart();
                }
                else if(mTutorialIndex == "T_2_15")
                {
                    mRectImage_6.SetActive(true);
                    // Shows mRectImage_6 and advances after 2 unscaled seconds through Update.
                    this.mNextTime = 2f;
                    this.mIsTimeState = true;
                }
                else if(mTutorialIndex == "T_2_17")
                {
                    // Pass-through step. mRectImage_6 is hidden only when leaving T_2_17, so the
                    // image from T_2_15 stays visible through T_2_16.
                    this.ButtonActionNext();
                }
                else if(mTutorialIndex == "T_2_18")
                {
                    // Same pattern as T_2_15. mRectImage_7 stays visible until the index leaves
                    // T_2_20.
                    mRectImage_7.SetActive(true);

                    this.mNextTime = 2f;
                    this.mIsTimeState = true;
                }
                else if(mTutorialIndex == "T_2_20")
                {
                    this.ButtonActionNext();
                }
                else if(mTutorialIndex == "T_2_23")
                {
                    mRectImage_8.SetActive(true);

                    RectTransform uiRect = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
                    Camera cam = csPlayGameController.GetPlayGameController().mUiCamera;

                    // Here the arrow points at the highlight image itself and not at a button.
                    mArrowObj.mTransfrom.anchoredPosition = csUTILLHelper.WorldToCanvasPosition(uiRect,cam, mRectImage_8.transform.position);
                    mArrowObj.gameObject.SetActive(true);
                    mArrowObj.TouchStart();
                }
                else if(mTutorialIndex == "T_2_27")
                {
                    this.ButtonActionNext();
                }
                else if(mTutorialIndex == "T_2_28")
                {
                    mRectImage_9.SetActive(true);
                    RectTransform uiRect = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
                    Camera cam = csPlayGameController.GetPlayGameController().mUiCamera;
                    mArrowObj.mTransfrom.anchoredPosition = csUTILLHelper.WorldToCanvasPosition(uiRect,cam, mRectImage_9.transform.position);
                    mArrowObj.gameObject.SetActive(true);
                    mArrowObj.TouchStart();
                }
                else if(mTutorialIndex == "T_2_29")
                {
                    // Hides the arrow, then waits 4 seconds before advancing.
                    this.mArrowObj.TouchEnd();
                    this.mNextTime = 4f;
                    this.mIsTimeState = true;
                }
                else if(mTutorialIndex == "T_2_35")
                {
                    // Opens the operate popup with argument 2 and advances at once. T_2_38 does
                    // the same with argument 3.
                    this.mOperateCom.ShowPopup(this.mOperateCom.mPopupController, 2);
                    this.ButtonActionNext();
                }
                else if(mTutorialIndex == "T_2_38")
                {
                    this.mOperateCom.ShowPopup(this.mOperateCom.mPopupController, 3);
                    this.ButtonActionNext();
                }
            }
        }
        else
        {
            if(mTutorialIndex == "T_1_26")
            {
                // Closes the reward popup opened at T_1_24 before the dialogue text is shown.
                if(this.mRewardPopup != null)
                {
                    this.mRewardPopup.ButtonActionClose(false);
                }
            }

            mDialogueObj.SetActive(true);
            // The table value is a localization key, turned into display text by LO.UILabelString.
            mDiaText.text = LO.UILabelString(dialogue);
        }
    }
    public void ButtonActionNext()
    {
        // Clears every highlight before the next step. mRectImage_6 and 7 are hidden only at their
        // closing steps, so they can span several steps.
        this.mRectImage_1.SetActive(false);
        this.mRectImage_2.SetActive(false);
        this.mDialogueObj.SetActive(false);
        this.mRectImage_3.SetActive(false);
        this.mRectImage_4.SetActive(false);
        this.mRectImage_5.SetActive(false);
        if(mTutorialIndex == "T_2_17")
        {
            this.mRectImage_6.SetActive(false);
        }
        if(mTutorialIndex == "T_2_20")
        {
            this.mRectImage_7.SetActive(false);
        }
        this.mRectImage_8.SetActive(false);
        this.mRectImage_9.SetActive(false);

        // Final step of track 1. It removes the tutorial robot and the first monster, saves
        // TutorialState as "Y", clears the tutorial state and re-enables the UI.
        if(mTutorialIndex == "T_1_33")
        {
            csJunkController.GetJunkController().MapChnage(false);
            this.mRobotObj.GetComponent<csRobotBase>().mRobotEnergyProgress.DeleteProgress();
            this.mRobotObj.GetComponent<csRobotBase>().mStateButton.DeleteObj();
            Destroy(this.mRobotObj);

            this.mJunkContainer[0].GetComponent<csJunkBase>().mJunkEnergyProgress.DeleteProgress();
            Destroy(this.mJunkContainer[0]);

            csPlayerSecure.GetInstance().SetString("TutorialState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
            csPlayGameController.GetPlayGameController().SetTutorialState(false);

            // Enabling with the default tag turns every collider and Button back on, except those
            // tagged TutorialMessage.
            FindHeirachyTransform(mUiMainCanvas, true);
            csPlayGameController.GetPlayGameController().UiActiveSetting(false);
            this.mTopRightObj.SetActive(true);

            csRobotController.GetRobotController().TutorialBattleCount("0");
        }
        else if(mTutorialIndex == "T_2_39")
        {
            csPlayGameController.GetPlayGameController().SetTutorialState(false);
            // Final step of track 2. It saves ProduceTuto as "Y" and closes the operate popup
            // instead of advancing.
            csPlayerSecure.GetInstance().SetString("ProduceTuto", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
            this.mOperateCom.ButtonActionClose(false);
        }
        else
        {
            // For example, with "T_2_14" and type "2", Replace leaves "14", num becomes 15 and the
            // index becomes "T_2_15". An index that does not match the prefix makes int.Parse
            // throw.
            int num = int.Parse(mTutorialIndex.Replace("T_" + mTutorialType + "_", ""));
            num++;
            mTutorialIndex = "T_" + mTutorialType + "_" + num.ToString();
            ShowDialogue();
        }
    }
    public void RobotDragEnd()
    {
        // Marks the robot drag as finished, stops the drag animation and moves to the next step.
        this.mRobotCreate = "END";
        mArrowObj.DragEnd();
        ButtonActionNext();
    }
    public void TouchEnd()
    {
        // Stops the tap arrow animation before advancing.
        mArrowObj.TouchEnd();
        ButtonActionNext();
    }
    public void SetStateButton(csRobotStateButton _button)
    {
        // Advances two steps: once inside TouchEnd and once more here. The button parameter is not
        // read.
        this.TouchEnd();
        this.ButtonActionNext();
    }
    public void ThirdAttackEnd()
    {
        // Locks the UI again, leaving only objects tagged Tutorial_2 active.
        FindHeirachyTransform(mUiMainCanvas, false, "Tutorial_2");
    }

    //모든 UI를 활성화/비활성화 시키는 함수
    public void FindHeirachyTransform(Transform parent, bool _enable, string _useTag = "")
    {
        // Leaves end the recursion. The starting parent itself is never changed, only its
        // descendants.
        if(parent.childCount == 0)
        {
            return;
        }

        foreach (Transform tr in parent)
        {
            // Depth-first: each child's own subtree is handled before the child itself.
            FindHeirachyTransform(tr, _enable, _useTag);

            BoxCollider box = tr.GetComponent<BoxCollider>();
            if(box != null && tr.tag != "TutorialMessage")
            {
                // A child whose tag equals _useTag is always enabled. Every other child takes
                // _enable. Objects tagged TutorialMessage are never changed.
                box.enabled = (tr.tag == _useTag) ? true : _enable;
            }
            
            Button bt = tr.GetComponent<Button>();
            if(bt != null && tr.tag != "TutorialMessage")
            {
                bt.enabled = (tr.tag == _useTag) ? true : _enable;
            }
        }
    }
}
