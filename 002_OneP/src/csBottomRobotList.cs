/*
 * A slot in an infinite scroll list that shows one robot from the game info store. The player can
 * drag the robot onto the field to deploy it, and the slot runs a per-second recharge or repair
 * countdown. Reload receives a row index from the scroll view, reads the robot's key, grade and
 * BattleState, fills the sprites and texts, and sets the flags for states Y, N, R, T and B. Update
 * polls input only when the slot holds a robot, is not deployed or refreshing, no popup is showing
 * and no drag is running. A raycast hit on this slot starts a drag, DragSlot moves the icon, and
 * DragEnd deploys through RobotBattle or the tutorial robot. RefreshSetting starts an Invoke chain
 * of RobotRefreshTime ticks that ends in RobotRefreshEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using OneP.InfinityScrollView;

public class csBottomRobotList : InfinityBaseItem
{
	/// <summary>
	/// Used to raycast from the pointer and to turn pointer positions into world space for the drag
	/// icon and the -3.3 height check.
	/// </summary>
	public Camera mUiCam;
	public GameObject mRobotInfoObj;
	public GameObject mRobotNoObj;

	public Image mListImage; 
	public Image mRobotBg;
	public Text mListNameText;
	public Text mGradeText;
	public Image mGradeImage;
	public Image mRobotDragImage;
	public Text mUseEnergy;

	public GameObject mBrokenObj;
	public Image mProgressImage;
	public GameObject mRechangingObj;
	public GameObject mRepairObj;
	public GameObject mBreakDownObj;
	public GameObject mCompleteObj;
	public Text mRefreshTimeLabel;

	public GameObject mBattleImage;

	/// <summary>
	/// Row index from the last Reload, or -1 before the first one.
	/// </summary>
	[SerializeField]
	private int mCurrentIndex = -1;

	/// <summary>
	/// Set by a raycast hit in DragSlotCheck and cleared by DragEnd. While it is true, Update skips
	/// input polling and calls DragSlot every frame.
	/// </summary>
	private bool mDragState = false;
	/// <summary>
	/// True once the robot is deployed, either from state Y or a successful RobotBattle. It blocks
	/// new drags.
	/// </summary>
	public bool mBattleState = false;
	/// <summary>
	/// True only when the row index maps to an existing robot.
	/// </summary>
	private bool mRobotState = false;

	/// <summary>
	/// True in states Y, R, T and B, and blocks input polling in Update.
	/// </summary>
	private bool mRefreshState = false;
	/// <summary>
	/// Countdown length in seconds: Recharge plus TroubleTime in state R, or TroubleTime alone in
	/// state B.
	/// </summary>
	private int mRefreshMaxTime = 0;
	/// <summary>
	/// Seconds already elapsed, loaded from the stored RefresehTime and advanced by each tick.
	/// </summary>
	private int mRefreshIngTime = 0;

	public string mRobotKey = string.Empty;
	public string mRobotType = string.Empty;

	public string mRobotStatus = string.Empty;


	/// <summary>
	/// Table key built from mRobotKey with "_" plus the grade inserted at index 4. For example, key
	/// "ABCD01" with grade "A" becomes "ABCD_A01". Insert throws if the key is shorter than 4
	/// characters.
	/// </summary>
	[SerializeField]
	private string mRobotXmlKey = string.Empty;

	/// <summary>
	/// Chooses mouse or touch polling in Update; Start sets it to false.
	/// </summary>
	private bool mPlayingEditor = true;


	/// <summary>
	/// Stops the immediate-refresh popup from opening twice; PopupStateReset re-arms it.
	/// </summary>
	private bool mPopupState = true;


	// Use this for initialization
	void Start ()
	{
		mPlayingEditor = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (mRobotState && mBattleState == false && mRefreshState == false && csPlayGameController.GetPlayGameController ().mPopupController.IsPopupShowing () == false && mDragState == false) {
			if (mPlayingEditor) {
				InputCheckEditor ();
			} else {
				InputCheckMobile ();
			}
		}
		if (mDragState) {
			DragSlot ();
		}
	}

	public void InputCheckMobile ()
	{
		int count = Input.touchCount;
		if (count <= 0) {
			DragEnd ();
		}
		for (int touchCheck = 0; touchCheck < Input.touchCount; touchCheck++) {
			Touch touch = Input.GetTouch (touchCheck);
			if (touch.phase == TouchPhase.Began) {
				float touchPositionX = touch.position.x;
				// Touches in the right 20% of the screen never start a drag. On a 1000-pixel-wide
				// screen, only x below 800 counts.
				float screenPosition = Screen.width * 0.8f;
				if (touchPositionX < screenPosition) {
					Ray ray = mUiCam.ScreenPointToRay (touch.position);
					RaycastHit[] raycastHit;
					// Collects every collider under the touch; DragSlotCheck decides whether a
					// drag begins.
					raycastHit = Physics.RaycastAll (ray);
					DragSlotCheck (raycastHit);
				}
			}
		}
	}

	public void InputCheckEditor ()
	{
		// GetMouseButton is true on every frame the button is held, so the raycast repeats until a
		// drag starts.
		if (Input.GetMouseButton (0)) {
			float touchPositionX = Input.mousePosition.x;
			float screenPosition = Screen.width * 0.8f;
			if (touchPositionX < screenPosition) {
				Ray ray = mUiCam.ScreenPointToRay (Input.mousePosition);
				RaycastHit[] raycastHit;
				raycastHit = Physics.RaycastAll (ray);
				DragSlotCheck (raycastHit);
			}
		} else if (Input.GetMouseButtonUp (0)) {
			DragEnd ();
		}
	}

	/// <summary>
	/// Hides the drag icon. If the release point's world y is above -3.3, the same line DragSlot
	/// uses, the robot is placed. When RobotCreateState is true the tutorial robot is spawned;
	/// otherwise the robot deploys only outside the tutorial. Drops at other tutorial steps do
	/// nothing.
	/// </summary>
	void DragEnd ()
	{
		if (mDragState) {
			mDragState = false;
			GameObject dragObj = mRobotDragImage.gameObject;
			dragObj.SetActive (false);
			Vector3 dragLimit = mUiCam.ScreenToWorldPoint (Input.mousePosition);
			if (dragLimit.y > -3.3f) {
				if (csPlayGameController.GetPlayGameController ().RobotCreateState ()) {
					//튜토리얼
					Vector3 robotCreatePosition = new Vector3 (-3f, -0.8f, 0f);
					GameObject tutorialRobotObj = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("Tutorial_Robot", "Hero");
					tutorialRobotObj.transform.parent = csRobotController.GetRobotController ().mFieldContainer.transform;
					tutorialRobotObj.transform.localScale = Vector3.one;
					tutorialRobotObj.transform.position = robotCreatePosition;
					tutorialRobotObj.name = "TutorialRobot";
					csRobotBase tRobotBase = tutorialRobotObj.GetComponent<csRobotBase> ();
					tRobotBase.InitData (string.Empty, string.Empty, string.Empty);
					csPlayGameController.GetPlayGameController ().mTutorialController.mRobotObj = tutorialRobotObj;
					GameObject addInfo = csPoolingController.GetPoolingController ().GetPoolingObject (csPoolingController.PoolingTag.PoolingTag_Robot_SubEnergy);
					addInfo.transform.parent = csPlayGameController.GetPlayGameController ().mInGameoUiObj.transform;
					addInfo.transform.localScale = Vector3.one;
					// Shows a "-0" energy label above the tutorial robot.
					addInfo.GetComponent<csDamageLabelBase> ().SettingData (tRobotBase.RobotHeightPos (), "-0", false, false, string.Empty, 0.6f);
					csPlayGameController.GetPlayGameController ().mTutorialController.RobotDragEnd ();
					csRobotController.GetRobotController ().TutorialBattleCount ("1");
				} else if (csPlayGameController.GetPlayGameController ().GetTutorialState () == false) {
					Camera mainCam = csPlayGameController.GetPlayGameController ().mCameraController.GetComponent<Camera> (); 
					RectTransform rTransform = csPlayGameController.GetPlayGameController ().mInGameoUiObj.GetComponent<RectTransform> ();
					Vector3 battlePosition = csUTILLHelper.CanasToWorldPosition (rTransform, mainCam, Input.mousePosition);
					// Copies the canvas y into z before deploying.
					battlePosition.z = battlePosition.y;
					RobotBattle (battlePosition);
				}
			}
		}
	}

	/// <summary>
	/// Deployment works only if CreateRobotContainer reports success. Only then is the slot marked
	/// deployed, BattleState Y stored and the battle badge shown. On failure the slot stays
	/// draggable.
	/// </summary>
	public void RobotBattle (Vector3 Pos)
	{
		bool flag = csRobotController.GetRobotController ().CreateRobotContainer (this.mRobotKey, Pos, false);
		if (flag) {
			this.mBattleState = true;
			csGameInfoController.GetGameInfoController ().SetRobotInfo (this.mRobotKey, "BattleState", "Y", false, true);
			this.mBattleImage.SetActive (true);
		}
	}

	public void StoryEndRobotBattle ()
	{
		Camera mainCam = csPlayGameController.GetPlayGameController ().mCameraController.GetComponent<Camera> (); 
		RectTransform rTransform = csPlayGameController.GetPlayGameController ().mInGameoUiObj.GetComponent<RectTransform> ();
		Vector3 battlePosition = Vector3.zero;
		battlePosition.z = battlePosition.y;
		// Deploys at the origin, with true as the third argument where a drag drop passes false.
		bool flag = csRobotController.GetRobotController ().CreateRobotContainer (this.mRobotKey, battlePosition, true);
		if (flag) {
			this.mBattleState = true;
			csGameInfoController.GetGameInfoController ().SetRobotInfo (this.mRobotKey, "BattleState", "Y", false, true);
			this.mBattleImage.SetActive (true);
		}
	}

	/// <summary>
	/// Runs every frame while dragging. The icon follows the pointer above -3.3 and is hidden below
	/// it. The DragIcon sprite is fetched only when the icon turns on. Releasing the mouse button
	/// ends the drag.
	/// </summary>
	void DragSlot ()
	{
		Vector3 dragLimit = mUiCam.ScreenToWorldPoint (Input.mousePosition);
		if (mDragState) {
			if (dragLimit.y > -3.3f) {
				mDragState = true;
				GameObject icon = mRobotDragImage.gameObject;
				if (icon.activeSelf == false) {
					string iconStr = csTableManager.GetInstance ().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_Robot,
						                 mRobotXmlKey, "DragIcon");
					mRobotDragImage.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName (iconStr);
					icon.SetActive (true);
				}
				icon.transform.position = dragLimit;
			} else {
				GameObject icon = mRobotDragImage.gameObject;
				icon.SetActive (false);
			}
			if (Input.GetMouseButtonUp (0)) {
				DragEnd ();
			}
		}
	}

	/// <summary>
	/// Does nothing once the robot is deployed. The outcome rests on the first hit in the array: a
	/// collider tagged "Tutorial_1" on this slot's own GameObject starts the drag, and anything
	/// else clears it. An empty array leaves the flag false.
	/// </summary>
	void DragSlotCheck (RaycastHit[] _raycastList)
	{
		if (mBattleState == false) {
			bool rc = false;
			for (int i = 0; i < _raycastList.Length; i++) {
				RaycastHit tResultHit = _raycastList [0];
				string tmpString = tResultHit.collider.tag;
				if (tmpString.Equals ("Tutorial_1") && tResultHit.collider.gameObject == gameObject) {
					rc = true;
				} else {
					rc = false;
					break;
				}
			}
			mDragState = rc;
		}
	}

	public override void Reload (InfinityScrollView infinity, int _index)
	{
		// A recycled slot could still have a tick pending for its previous robot, so that tick is
		// cancelled before anything else.
		CancelInvoke ("RobotRefreshTime");
		mCurrentIndex = _index;
		int totalCount = csGameInfoController.GetGameInfoController ().GetRobotCount ();
		// An index below the robot count shows a robot; any other index shows an empty slot.
		if (mCurrentIndex < totalCount) {
			mRobotInfoObj.SetActive (true);
			mRobotNoObj.SetActive (false);
			// Every overlay is reset, because the slot may be showing a different robot from its
			// last use.
			mBrokenObj.SetActive (false);
			mCompleteObj.SetActive (false);
			mRechangingObj.SetActive (false);
			mRepairObj.SetActive (false);
			mBreakDownObj.SetActive (false);
			mBattleImage.SetActive (false);
			mGradeImage.gameObject.SetActive (true);
			mRobotState = true;
			mRobotKey = csGameInfoController.GetGameInfoController ().GetRobotKey (mCurrentIndex);
			mRobotXmlKey = mRobotKey;
			string grade = csGameInfoController.GetGameInfoController ().GetRobotInfo (mRobotKey, "Grade");
			mRobotXmlKey = mRobotXmlKey.Insert (4, "_" + grade);
			mGradeText.text = csGameInfoController.GetGameInfoController ().GetRobotInfo (mRobotKey, "Level");

			mGradeImage.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName (GradeImage (grade));
			string tmpIconStr = csTableManager.GetInstance ().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_Robot,
				                    mRobotXmlKey, "SlotIcon");
			string tmpState = csGameInfoController.GetGameInfoController ().GetRobotInfo (mRobotKey, "BattleState");
			mRobotStatus = tmpState;
			string breakState = csGameInfoController.GetGameInfoController ().GetRobotInfo (mRobotKey, "BrokenState");
			mRobotType = csTableManager.GetInstance ().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_Robot,
				mRobotXmlKey, "Type");

			mListImage.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName (tmpIconStr);
			mRobotBg.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName (BgImage (grade));

			mUseEnergy.text = csTableManager.GetInstance ().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_Robot,
				mRobotXmlKey, "EnergyValue");

			// Y means deployed. N means available. R is a recharge countdown, lengthened by
			// TroubleTime when BrokenState is Y. T means the countdown is complete. B is a repair
			// countdown over TroubleTime. Any other value leaves the flags as they were.
			if (tmpState == "Y") {
				mBattleState = true;
				mRefreshState = true;
				mBattleImage.SetActive (true);
			} else if (tmpState == "N") {
				mBattleState = false;
				mRefreshState = false;
			} else if (tmpState == "R") {
				mBattleState = false;
				mRefreshState = true;
				mBrokenObj.SetActive (true);
				int troubleTime = 0;
				//교체중
				if (breakState != "Y") {
					mRechangingObj.SetActive (true);
				//고장
				} else if (breakState == "Y") {
					mBreakDownObj.SetActive (true);
					// int.Parse throws if the table value is not numeric.
					troubleTime = int.Parse (csTableManager.GetInstance ().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_Robot,
						mRobotXmlKey, "TroubleTime"));
				}
				mRefreshMaxTime = int.Parse (csTableManager.GetInstance ().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_Robot,
					mRobotXmlKey, "Recharge"));
				mRefreshIngTime = int.Parse (csGameInfoController.GetGameInfoController ().GetRobotInfo (mRobotKey, "RefresehTime"));
				// For example, Recharge 30 plus TroubleTime 20 gives a 50-second countdown; with
				// 10 seconds stored as elapsed, 40 remain.
				mRefreshMaxTime += troubleTime;
				RefreshSetting ();
			} else if (tmpState == "T") {
				mBattleState = false;
				mRefreshState = true;
				mBrokenObj.SetActive (true);
				mRechangingObj.SetActive (false);
				mRepairObj.SetActive (false);
				mBreakDownObj.SetActive (false);
				mCompleteObj.SetActive (true);
				mProgressImage.fillAmount = 1f;
			} else if (tmpState == "B") {
				mBattleState = false;
				mRefreshState = true;
				mBrokenObj.SetActive (true);
				mRepairObj.SetActive (true);
				mRefreshMaxTime = int.Parse (csTableManager.GetInstance ().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_Robot,
					mRobotXmlKey, "TroubleTime"));
				mRefreshIngTime = int.Parse (csGameInfoController.GetGameInfoController ().GetRobotInfo (mRobotKey, "RefresehTime"));
				RefreshSetting ();
			}
			mListNameText.text = LO.UILabelString (csTableManager.GetInstance ().GetDataFromTable (csTableManager.TableKey_DicType.TableKey_DicType_Robot,
				mRobotXmlKey, "Name"));
		} else {
			// Empty slot: no robot info, and mRobotState false keeps Update from polling input.
			mRobotInfoObj.SetActive (false);
			mRobotNoObj.SetActive (true);
			mGradeImage.gameObject.SetActive (false);
			mRobotState = false;
			mListImage.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName ("Ui_ItemBottom");
			mListNameText.text = string.Empty;
		}
	}

	/// <summary>
	/// Grades C, B and A map to their own backgrounds; any other value, including empty, gets the
	/// fourth one.
	/// </summary>
	string BgImage (string _grade)
	{
		string rString = string.Empty;
		if (_grade == "C") {
			rString = "Ui_Icon_Chara_Back3";
		} else if (_grade == "B") {
			rString = "Ui_Icon_Chara_Back";
		} else if (_grade == "A") {
			rString = "Ui_Icon_Chara_Back2";
		} else {
			rString = "Ui_Icon_Chara_Back4";
		}
		return rString;
	}

	/// <summary>
	/// Same grade rule as BgImage, applied to the grade badge.
	/// </summary>
	string GradeImage (string _grade)
	{
		string rString = string.Empty;
		if (_grade == "C") {
			rString = "Ui_Icon_Chara_Grade1";
		} else if (_grade == "B") {
			rString = "Ui_Icon_Chara_Grade2";
		} else if (_grade == "A") {
			rString = "Ui_Icon_Chara_Grade3";
		} else {
			rString = "Ui_Icon_Chara_Grade4";
		}
		return rString;
	}

	/// <summary>
	/// Shows the remaining seconds as "00:" plus at least two digits: 5 becomes "00:05", but 75
	/// shows "00:75" until the first tick reformats it as "01:15". Zero remaining ends the
	/// countdown at once. A positive length sets the fill to elapsed/max and schedules one tick
	/// unless one is already pending. A length of zero runs a tick immediately.
	/// </summary>
	void RefreshSetting ()
	{
		int remainTime = mRefreshMaxTime - mRefreshIngTime;
		if (remainTime < 0) {
			remainTime = 0;
		}
		string remainStr = remainTime.ToString ();
		if (remainStr.Length == 1) {
			remainStr = "0" + remainStr;
		}
		mRefreshTimeLabel.text = "00:" + remainStr;
		if (remainTime == 0) {
			RobotRefreshEnd ();
		}

		float bimeFillAmount = 1f;

		if (mRefreshMaxTime > 0) {
			bimeFillAmount = (float)mRefreshIngTime / (float)mRefreshMaxTime;
			if (IsInvoking ("RobotRefreshTime") == false) {
				Invoke ("RobotRefreshTime", 1f);
			}
		} else {
			RobotRefreshTime ();
		}



		mProgressImage.fillAmount = bimeFillAmount;
	}

	/// <summary>
	/// Each tick adds one second, redraws the label and fill, and saves the elapsed time so a later
	/// Reload resumes from it. It then either ends the countdown or schedules the next tick.
	/// </summary>
	void RobotRefreshTime ()
	{
		mRefreshIngTime++;

		int remainTime = mRefreshMaxTime - mRefreshIngTime;
		if (remainTime < 0) {
			remainTime = 0;
		}
		// This splits into minutes and seconds. For example, 75
		// seconds left shows "01:15".
		int min = remainTime / 60;
		int sec = remainTime % 60;
		mRefreshTimeLabel.text = string.Format ("{0,2:00}:{1,2:00}", min, sec);

		float bimeFillAmount = (float)mRefreshIngTime / (float)mRefreshMaxTime;


		mProgressImage.fillAmount = bimeFillAmount;
		csGameInfoController.GetGameInfoController ().SetRobotInfo (mRobotKey, "RefresehTime", mRefreshIngTime.ToString (), false);


		if (remainTime == 0) {
			RobotRefreshEnd ();
		} else {
			Invoke ("RobotRefreshTime", 1f);
		}
	}

	/// <summary>
	/// Cancels any pending tick, shows the complete overlay and stores BattleState T. It does not
	/// change the local flags.
	/// </summary>
	public void RobotRefreshEnd ()
	{
		if (IsInvoking ("RobotRefreshTime")) {
			CancelInvoke ("RobotRefreshTime");
		}
		mRechangingObj.SetActive (false);
		mRepairObj.SetActive (false);
		mBreakDownObj.SetActive (false);
		mCompleteObj.SetActive (true);
		csGameInfoController.GetGameInfoController ().SetRobotInfo (mRobotKey, "BattleState", "T", true, true);
	}


	/// <summary>
	/// Stores zero elapsed seconds and BattleState N; it does not change the local flags.
	/// </summary>
	public void ButtonActionRefreshTouch ()
	{
		csGameInfoController.GetGameInfoController ().SetRobotInfo (mRobotKey, "RefresehTime", "0", false);
		csGameInfoController.GetGameInfoController ().SetRobotInfo (mRobotKey, "BattleState", "N", true, true);

	}

	/// <summary>
	/// Passes this slot to the refresh popup. Later presses are ignored until PopupStateReset is
	/// called.
	/// </summary>
	public void ButtonActionImmediately ()
	{
		if (mPopupState) {
			mPopupState = false;
			csPlayGameController.GetPlayGameController ().mPopupController.ShowPopupRobotRefresh (this);
		}
	}

	public void PopupStateReset ()
	{
		mPopupState = true;
	}

	public void ButtonActionShop ()
	{
		// Opens the shop popup with argument 2.
		csPlayGameController.GetPlayGameController ().mPopupController.ShowPopupShop (2);
	}
}
