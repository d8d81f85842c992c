/*
 * Runs the main play scene: on Start it seeds a new save, applies one-shot adjustments to saved
 * values, pre-creates popups and fills the currency, energy and day/night readouts. All persistent
 * state goes through csPlayerSecure string keys, where a "Y" value marks a flag as done and
 * numbers carry prefixes such as "Energy_" or "Count_" that are stripped before int.Parse. Three
 * camera positions, L, C and R, are switched by button methods that fire animator triggers.
 * UiSetting then lays out the UI when Listener receives the HouseMove or RailMove tag. Listener
 * also handles the results of notice popups opened with this object as the listener, such as quit,
 * dungeon exit and CCTV purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Other code reaches this object through GetPlayGameController, and notice popups report the
/// player's choice back through the Listener override below.
/// </summary>
public class csPlayGameController : csEventListener
{
	public enum EnergyType { EnergyType_Enable = 0 }

	/// <summary>
	/// Both test objects are switched off at the end of every Start.
	/// </summary>
	public GameObject mTestGold;
	public GameObject mTestSoline;
	public GameObject mLoadingObj;

	public GameObject mRailAnimObj;
	public Animator mRailStart;

	public GameObject mHouseAnimObj;
	public Animator mHouseStart;


	public Camera mUiCamera;


	public GameObject mInGameCam;
	public Animator mMainCamAnim;
	public csPopupController mPopupController;
	public csCameraController mCameraController;
	public GameObject mPoolingObj;
	public GameObject mInGameoUiObj;

	public csCctvPopup mCctvPopup;

    public csInGameUIRobotScrollList mBottomRobotListController;
	public csRailController mRailController;
	public csRailMachineController mRailMachineController;
	public csUiRightController mUiRightController;

	public csTongsController mTongsController;

	public csUiBottomSkillController mBottomSkillController;

	public csShelfController mShelfController;





    public GameObject mLeftUiObj;
    public GameObject mCenterUiObj;
    public GameObject mRightUiObj;

	public GameObject mRobotListObj;
	public GameObject mMenuButtonListObj;
	public GameObject mSkillButtonListObj;

	/// <summary>
	/// Cycles Robot, then Menu, then Skill, then back to Robot in ButtonActionFooterButtonChange.
	/// Any other value makes that button only play its sound.
	/// </summary>
	public string mBottomListState ="Robot";

	/// <summary>
	/// Entries 0, 1 and 2 are the highlight objects for Robot, Menu and Skill. The footer button
	/// indexes them directly, so the list needs at least three entries.
	/// </summary>
	public List<GameObject> mOnList = new List<GameObject> ();

	public GameObject mPopupCashObj;

	public Text mGoldText;
	public Text mRightGoldText;
	public Text mLeftGoldText;
	public Text mPopupGoldText;

	public Text mLeftSolineText;
	public Text mPopupSolineText;

	public Text mEnergyText;
	public Text mRightEnergyText;

	public GameObject mFullEnergyEffect;

	public RectTransform mLeftScrollObj;

	public GameObject mMapNameObj;
    public Text mMapNameText;


	public Image mBuff_0_Image;
	public Image mBuff_R_0_Image;

	public Image mBuff_1_Image;
	public Image mBuff_R_1_Image;



	public Text mEnergyTime;
	public Text mRightEnergyTime;

	public Image mCctvImage;
	public Image mRightCctvImage;

	public Image mDayIcon;
	public Image mRightDayIcon;
	public GameObject mDayPopupObj;




	public csDictionaryRobotInfo mRobotInfo;
	/// <summary>
	/// Story scene numbers checked for map 01 by ButtonActionNextStoryIndex. Each checked list is
	/// read index by index with its matching Popup list below, which holds the number shown to the
	/// player, so paired lists must have the same length.
	/// </summary>
	private List<string> m01Ounce = new List<string>() {"1", "3", "6", "11"};
	private List<string> m02Ounce = new List<string>() {"1", "11", "31", "51"};
	/// <summary>
	/// Nine entries, matching TempMax = 9, which is used only when the map is 06. Every other pair
	/// has four entries.
	/// </summary>
	private List<string> m06Ounce = new List<string>() {"1", "11", "31", "51", "71", "91", "101", "121", "161" };
	/// <summary>
	/// Used for every map other than 01, 02 and 06.
	/// </summary>
	private List<string> mOunce = new List<string> () { "1", "26", "51", "81" };
	private List<string> mPopupOunce = new List<string> () { "1", "25", "50", "80" };


	private List<string> m01PopupOunce = new List<string>() {"1", "2", "5", "10"};
	private List<string> m02PopupOunce = new List<string>() {"1", "10", "30", "50"};
	private List<string> m06PopupOunce = new List<string>() {"1", "10", "30", "50", "70", "90", "100", "120", "160"};

	public GameObject mNextStoryPopup;
	public Text mNextStoryText;

	/// <summary>
	/// Set to "L", "C" or "R" by the three camera buttons. mCameraAgoPosState keeps the value from
	/// before the last press, so the Off triggers and UiSetting know which side the view came from.
	/// </summary>
	public string mCameraPosState = "C";
	private string mCameraAgoPosState = "C";

	public GameObject mMapCover;
	public GameObject mResetCover;


	private bool mTestMode = false;
	/// <summary>
	/// Set to true at Start unless TutorialState is "Y". It is read by GetTutorialState and
	/// RobotCreateState and written by SetTutorialState.
	/// </summary>
	private bool mIsTutorialMode = false;

	public csTutorialController mTutorialController;

	void OnDestroy()
	{
	}



	/// <summary>
	/// Order matters here. InitDefaultGameData seeds a brand-new save before anything reads it, so
	/// LeftTopCashRefresh already shows the seeded energy, gold and gems.
	/// </summary>
	void Start()
	{
		// Keeps the device screen from dimming while this scene runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		InitDefaultGameData ();

		// The return values are discarded. Only what these getters do when first called has any
		// effect here.
		csTableManager.GetInstance ();



		csMovieAdController.GetInstance ();
		csSolrofenInAppManager.GetInstance ();


		// Any value other than "Y" puts the scene in tutorial mode.
		string TutoState = csPlayerSecure.GetInstance().GetString("TutorialState");
		if (TutoState == "Y") 
		{
			mIsTutorialMode = false;
			InitTutorialDone ();
		}
		else 
		{
			mIsTutorialMode = true;
		}


		LeftTopCashRefresh ();

		// The timer data is initialised before GetDayState is read a few lines below.
		csTimerCheckedUtill.GetTimerUtill ().InitData ();


        // Each listed popup is created once here, before any button can ask the popup controller
        // to show it.
        mPopupController.FirstPopupCreate("PopupShop");
        mPopupController.FirstPopupCreate("PopupProduce");
		mPopupController.FirstPopupCreate("PopupDictionary");
        mPopupController.FirstPopupCreate("PopupGearOperate");
        mPopupController.FirstPopupCreate("PopupMap");
        mPopupController.FirstPopupCreate("PopupRobotGear");
		mPopupController.FirstPopupCreate("BoxOpenPopup");

		bool DayState = csTimerCheckedUtill.GetTimerUtill ().GetDayState ();
		string DayIconName = string.Empty;
		if (DayState) 
		{
			DayIconName = "Ui_Icon_Day_On";
		}
		else 
		{
			DayIconName = "Ui_Icon_Night_On";
		}
		// The center and right UI show the same day or night icon.
		mDayIcon.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName (DayIconName);
		mRightDayIcon.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName (DayIconName);

        // InitData may switch the current map back after a dungeon and then refreshes the
        // right-hand UI.
        InitData ();
		csMailController.GetMailController ().GetFromServerMailCheck ();

		FirstMapEventRefresh ();

		// Each of these steps checks its own saved flag, so they run on every Start but change
		// data only once per save.
		Update_11_24 ();
		Update_11_30 ();
		Update_12_04 ();
		RobotFluMailSend ();
		Story_View_Huez_Get ();


		mTestGold.SetActive (false);
		mTestSoline.SetActive (false);

	}

	/// <summary>
	/// Adds five to the saved Count of Robo_01 once, on the first Start after StoryScene_02_11
	/// becomes "Y". The flag is set before the robot lookup, so a missing Robo_01 record means the
	/// grant is not tried again.
	/// </summary>
	private void Story_View_Huez_Get()
	{
		string FluKey = csPlayerSecure.GetInstance ().GetString ("Story_View_Huez_Get");
		if (FluKey != "Y") 
		{
			string Story02_11 = csPlayerSecure.GetInstance ().GetString ("StoryScene_02_11");
			if (Story02_11 == "Y") 
			{
				csPlayerSecure.GetInstance ().SetString ("Story_View_Huez_Get", "Y");
				Dictionary<string, string> Temp = csGameInfoController.GetGameInfoController ().GetRobotInfo ("Robo_01");
				if (Temp != null) 
				{
					// A Count of "3" becomes "8". A non-numeric Count makes int.Parse throw after
					// the flag has already been saved.
					int TempInt = int.Parse (Temp ["Count"]);
					TempInt += 5;
					Temp ["Count"] = TempInt.ToString ();
					csGameInfoController.GetGameInfoController ().SetRobotInfo ("Robo_01", Temp);
				}
			}
		}
	}

	/// <summary>
	/// Queues one local bonus mail carrying one Robo_101 at grade A, level 0. The flag is written
	/// before the send, so this happens at most once per save.
	/// </summary>
	private void RobotFluMailSend()
	{
		string FluKey = csPlayerSecure.GetInstance ().GetString ("FluRobotGetState_2");
		Debug.Log("FluGet State == " + FluKey);
		if (FluKey != "Y") 
		{
			csPlayerSecure.GetInstance().SetString("FluRobotGetState_2", "Y");




			Dictionary<string, string> MailInfo = new Dictionary<string, string>();

			MailInfo.Add("Type", "Robot");
			MailInfo.Add("Bonus", "Y");
			MailInfo.Add("Key", "Robo_101");
			MailInfo.Add("Count", "1");
			MailInfo.Add("Grade", "A");
			MailInfo.Add("Level" , "0");
			MailInfo.Add("Type2", "A");

			csMailController.GetMailController().SendLocalMail(MailInfo, LO.UILabelString("Text1331"), "Text1496");

		}
	}

	/// <summary>
	/// For Map01 through Map06 it stores the map's max ounce minus one as the value of that map's
	/// first achievement. For example, a GetMaxOunce of 12 for Map03 stores "11" under
	/// Achieve_3_1_Value.
	/// </summary>
	private void Update_11_24()
	{
		string FluKey = csPlayerSecure.GetInstance().GetString("Update_11_24");
		if (FluKey != "Y") 
		{
			// i runs from 1 to 6 and builds the keys Map01 to Map06 and Achieve_1 to Achieve_6.
			for (int i = 1; i <= 6; i++) 
			{
				int temp = csGameInfoController.GetGameInfoController().GetMaxOunce("Map0" + i.ToString());
				temp--;

				csPlayerSecure.GetInstance().SetString("Achieve_" + i.ToString() +"_1_Value", temp.ToString());
			}
		}
		// Unlike the other one-shot steps, this flag is written outside the if block, so it is
		// rewritten on every Start.
		csPlayerSecure.GetInstance().SetString("Update_11_24", "Y");
	}

	/// <summary>
	/// Rebuilds the saved storage capacity from the number of slot purchases: 500 plus 200 per
	/// purchase. For example, "Count_3" gives 500 + 600 = 1100, saved as "Count_1100". Zero
	/// purchases leave StorageSlotMaxCount untouched, so RemainingStorageCount falls back to 500.
	/// </summary>
	private void Update_11_30()
	{
		string FluKey = csPlayerSecure.GetInstance().GetString("Update_11_30");
		if (FluKey != "Y") 
		{
			string AgoCount = csPlayerSecure.GetInstance ().GetString ("StorageSlotBuyCount").Replace("Count_", string.Empty);
			int Count = 0;
			if (AgoCount != string.Empty) 
			{
				// The text left after stripping "Count_" must be numeric, or int.Parse throws
				// before the flag is set and the step runs again on the next Start.
				Count = int.Parse (AgoCount);
			}


			if (Count > 0) 
			{
				int MaxCount = 500;
				MaxCount += (Count * 200);
				csPlayerSecure.GetInstance().SetString("StorageSlotMaxCount" , "Count_" + MaxCount.ToString());
			}
			csPlayerSecure.GetInstance().SetString("Update_11_30", "Y");
		}
	}


	/// <summary>
	/// Grants Mat_SS_01 once according to the saved level. Levels 2 to 7 give 5, 15, 35, 65, 105 or
	/// 155, and an empty or "1" level gives nothing. Any other numeric level of 2 or more keeps the
	/// default of 5.
	/// </summary>
	private void Update_12_04()
	{
		string FluKey = csPlayerSecure.GetInstance().GetString("Update_12_04");
		if (FluKey != "Y") 
		{
			string StorageLv = csPlayerSecure.GetInstance ().GetString ("Achieve_ALl_Level");
			if (StorageLv == string.Empty) 
			{
				StorageLv = "1";
			}

			int Count = 5;
			if (StorageLv == "2") 
			{
				Count = 5;
			}
			else if (StorageLv == "3") 
			{
				Count = 15;
			}
			else if (StorageLv == "4") 
			{
				Count = 35;
			}
			else if (StorageLv == "5") 
			{
				Count = 65;
			}
			else if (StorageLv == "6") 
			{
				Count = 105;
			}
			else if (StorageLv == "7") 
			{
				Count = 155;
			}


			// For example, "4" selects 35, which is then added because 4 >= 2. A non-numeric level
			// throws here, before the flag is saved.
			int temp = int.Parse (StorageLv);
			if (temp >= 2) 
			{
				csGameInfoController.GetGameInfoController ().AddEtcMaterialInfo ("Mat_SS_01", Count);
			}
			csPlayerSecure.GetInstance().SetString("Update_12_04", "Y");
		}
	}
		
	/// <summary>
	/// Escape opens the quit confirmation only when no popup is open and no earlier confirmation is
	/// pending.
	/// </summary>
	void Update()
	{
		if (!mIsPopup) 
		{


			if (mPopupController.mCurrentPopup == null) 
			{
				if (Input.GetKeyDown (KeyCode.Escape)) 
				{
					// Set before the notice is shown so that Escape presses on later frames are
					// ignored. Only the "Cancel" tag in Listener clears it again.
					mIsPopup = true;
					csSoundDelegater.PlayEffect ("Button00");
					Dictionary<string, string> Data = new Dictionary<string, string> ();

					Data.Add ("Title", "Text511");
					Data.Add ("Dec", "Text1452");
					Data.Add ("Tag", "Quit");
					mPopupController.ShowPopupNotice (this, Data);
				}
			}
		}
	}

    #region TutorialCode


    public bool GetTutorialState()
    {
		return mIsTutorialMode;
    }


	/// <summary>
	/// Returns true only while in tutorial mode and when the tutorial controller's mRobotCreate is
	/// "Y". Outside tutorial mode it is always false.
	/// </summary>
	public bool RobotCreateState()
	{ 
		bool temp = false;
		if (mIsTutorialMode) 
		{
			if (mTutorialController.mRobotCreate == "Y") 
			{
				temp = true;
			}
		}

		return temp;
	}

	public void SetTutorialState(bool _state)
	{
		mIsTutorialMode = _state;
	}


	#endregion



	/// <summary>
	/// When StoryModeEndRobotRefresh is "Y", it goes through the six saved slot keys
	/// StoryModeRobotKey_0 to StoryModeRobotKey_5. For each used key it calls StoryEndRobotBattle
	/// on the bottom-list item whose mRobotKey matches.
	/// </summary>
	public void StoryModeEndRobotState()
	{
		List<GameObject> TempList = mBottomRobotListController.GetItemList ();
		string Temp = csPlayerSecure.GetInstance ().GetString ("StoryModeEndRobotRefresh");
		if (Temp == "Y") 
		{
			for (int i = 0; i < 6; i++) 
			{
				string RobotKey = csPlayerSecure.GetInstance ().GetString ("StoryModeRobotKey_" + i.ToString ());
				// "N" and an empty value both mark an unused slot.
				if (RobotKey != "N" && RobotKey != string.Empty) 
				{
					for (int j = 0; j < TempList.Count; j++) 
					{
						if (TempList [j].GetComponent<csBottomRobotList> ().mRobotKey == RobotKey) 
						{
							TempList [j].GetComponent<csBottomRobotList> ().StoryEndRobotBattle ();
							// Only the first list item with a matching key is handled.
							break;
						}
					}
				}
			}
		}
		// The flag is reset to "N" whatever its value was, so the refresh happens once per time
		// the flag is set.
		csPlayerSecure.GetInstance ().SetString ("StoryModeEndRobotRefresh", "N");
	}




	/// <summary>
	/// Writes Play with Level_1 for all 24 device keys, Device_1_1 through Device_6_4, which is six
	/// groups of four.
	/// </summary>
	private void TestDataSetting()
	{

		csPlayerSecure.GetInstance().SetString("Device_1_1", "Play");
		csPlayerSecure.GetInstance().SetString("Device_1_1_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_1_2", "Play");
		csPlayerSecure.GetInstance().SetString("Device_1_2_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_1_3", "Play");
		csPlayerSecure.GetInstance().SetString("Device_1_3_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_1_4", "Play");
		csPlayerSecure.GetInstance().SetString("Device_1_4_Level", "Level_1");


		csPlayerSecure.GetInstance().SetString("Device_2_1", "Play");
		csPlayerSecure.GetInstance().SetString("Device_2_1_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_2_2", "Play");
		csPlayerSecure.GetInstance().SetString("Device_2_2_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_2_3", "Play");
		csPlayerSecure.GetInstance().SetString("Device_2_3_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_2_4", "Play");
		csPlayerSecure.GetInstance().SetString("Device_2_4_Level", "Level_1");


		csPlayerSecure.GetInstance().SetString("Device_3_1", "Play");
		csPlayerSecure.GetInstance().SetString("Device_3_1_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_3_2", "Play");
		csPlayerSecure.GetInstance().SetString("Device_3_2_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_3_3", "Play");
		csPlayerSecure.GetInstance().SetString("Device_3_3_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_3_4", "Play");
		csPlayerSecure.GetInstance().SetString("Device_3_4_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_4_1", "Play");
		csPlayerSecure.GetInstance().SetString("Device_4_1_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_4_2", "Play");
		csPlayerSecure.GetInstance().SetString("Device_4_2_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_4_3", "Play");
		csPlayerSecure.GetInstance().SetString("Device_4_3_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_4_4", "Play");
		csPlayerSecure.GetInstance().SetString("Device_4_4_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_5_1", "Play");
		csPlayerSecure.GetInstance().SetString("Device_5_1_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_5_2", "Play");
		csPlayerSecure.GetInstance().SetString("Device_5_2_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_5_3", "Play");
		csPlayerSecure.GetInstance().SetString("Device_5_3_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_5_4", "Play");
		csPlayerSecure.GetInstance().SetString("Device_5_4_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_6_1", "Play");
		csPlayerSecure.GetInstance().SetString("Device_6_1_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_6_2", "Play");
		csPlayerSecure.GetInstance().SetString("Device_6_2_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_6_3", "Play");
		csPlayerSecure.GetInstance().SetString("Device_6_3_Level", "Level_1");

		csPlayerSecure.GetInstance().SetString("Device_6_4", "Play");
		csPlayerSecure.GetInstance().SetString("Device_6_4_Level", "Level_1");


	}

	/// <summary>
	/// After a dungeon, restores the map the player was on before and then clears the dungeon flag.
	/// For example, a DungeonAgoMapKey of "3" gives "Map03", and if the current map is Map05 the
	/// code calls SetCurrentMapKey(3).
	/// </summary>
	private void InitData()
    {
		string DungeonState = csPlayerSecure.GetInstance ().GetString ("DungeonState");
		if (DungeonState == "Y") 
		{
			string AgoMap = "Map0" + csPlayerSecure.GetInstance ().GetString ("DungeonAgoMapKey");
			string NowMap = csGameInfoController.GetGameInfoController ().GetCurrentMapKey ();

			if (AgoMap != NowMap) 
			{
				// Removing the "Map0" prefix leaves the number handed to SetCurrentMapKey.
				csGameInfoController.GetGameInfoController ().SetCurrentMapKey (int.Parse (AgoMap.Replace ("Map0", string.Empty)));
			}
		}
		// Cleared on every Start, so ButtonActionMenu and ButtonActionCCTV take their non-dungeon
		// branch until something sets the flag again.
		csPlayerSecure.GetInstance ().SetString ("DungeonState", "N");

		mUiRightController.AllRefresh ();
    }

	/// <summary>
	/// Shows both covers until FirstMapEventState is "Y". ButtonActionMap checks the same key, so
	/// the covers and the map button stay in step when this is called again.
	/// </summary>
	public void FirstMapEventRefresh()
    {
        string firstMap = csPlayerSecure.GetInstance().GetString("FirstMapEventState");
        if (firstMap != "Y")
        {
            mMapCover.SetActive(true);
            mResetCover.SetActive(true);
        } 
        else
        {
            mMapCover.SetActive(false);
            mResetCover.SetActive(false);
        }
    }

    /// <summary>
    /// Seeds a new save. It sets the first story scene, tongs and map flags, starts energy at 200,
    /// opens dungeon levels 1 to 5, and gives 20 gems, 3000 gold and 40 of each of three materials.
    /// It also mails 100 Soline and adds five grade C gears and a Robo_01 record.
    /// </summary>
    private void FirstRobotInfoAdd()
    {

		csPlayerSecure.GetInstance ().SetString ("StoryScene_01_1", "Y");
        csPlayerSecure.GetInstance().SetString("Tongs_1_BuyState", "Y");


        csPlayerSecure.GetInstance().SetString("MapOpenState_01" , "Y");

        // Stored with the "Energy_" prefix that GetCurrentEnergy strips off.
        csPlayerSecure.GetInstance().SetString("CurrentEnergy", "Energy_200");

        csPlayerSecure.GetInstance().SetString("Dun_1_OpenLevel" , "1");
		csPlayerSecure.GetInstance().SetString("Dun_2_OpenLevel" , "1");
		csPlayerSecure.GetInstance().SetString("Dun_3_OpenLevel" , "1");
		csPlayerSecure.GetInstance().SetString("Dun_4_OpenLevel" , "1");
		csPlayerSecure.GetInstance().SetString("Dun_5_OpenLevel" , "1");


		csCashItemInfoManager.GetInstance ().AddItemCountCash (csCashItemInfoManager.CashStateType.CashStateType_GEM, 20);
		csCashItemInfoManager.GetInstance ().AddItemCountCash (csCashItemInfoManager.CashStateType.CashStateType_GOLD, 3000);

		csGameInfoController.GetGameInfoController ().AddMaterialInfo ("Mat_C_01", 40);
		csGameInfoController.GetGameInfoController ().AddMaterialInfo ("Mat_C_02", 40);
		csGameInfoController.GetGameInfoController ().AddMaterialInfo ("Mat_C_03", 40);

		Dictionary <string, string> temp = new Dictionary<string, string>();

		temp.Add("Type", "Soline");
		temp.Add("Bonus", "N");
		temp.Add("Key",	"Soline");
		temp.Add("Count", "100");
		temp.Add("Grade", "A");

		csMailController.GetMailController ().SendLocalMail (temp, "Text1462", "Text1461");



        // Set to 0 before any gear key is created below.
        csCashItemInfoManager.GetInstance().SetItemCount("CURRENT_PLAYER_ROBOT_PID_AUTOINCREMENT", 0);

        // Each of the five gears gets its own key from CreateGearPrivateKey. The blocks differ
        // only in Gear_C_1 to Gear_C_5, and each GearType is read from the gear table.
        string GearKey = csGameInfoController.GetGameInfoController().CreateGearPrivateKey();

        Dictionary<string, string> _gear = new Dictionary<string, string>();
        _gear.Add("PidKey", GearKey);
        _gear.Add("Key", "Gear_C_1");
        _gear.Add("Grade", "C");
        _gear.Add("Level", "0");
        _gear.Add("Equip", "N");
        _gear.Add("EquipRobotKey", "N");
        _gear.Add("SkillType", "NULL");
        _gear.Add("GearType", csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, "Gear_C_1" , "GearType"));
        csGameInfoController.GetGameInfoController().AddGearInfo(_gear);

        GearKey = csGameInfoController.GetGameInfoController().CreateGearPrivateKey();

        _gear = new Dictionary<string, string>();
        _gear.Add("PidKey", GearKey);
        _gear.Add("Key", "Gear_C_2");
        _gear.Add("Grade", "C");
        _gear.Add("Level", "0");
        _gear.Add("Equip", "N");
        _gear.Add("EquipRobotKey", "N");
        _gear.Add("SkillType", "NULL");
        _gear.Add("GearType", csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, "Gear_C_2", "GearType"));
        csGameInfoController.GetGameInfoController().AddGearInfo(_gear);

        GearKey = csGameInfoController.GetGameInfoController().CreateGearPrivateKey();

        _gear = new Dictionary<string, string>();
        _gear.Add("PidKey", GearKey);
        _gear.Add("Key", "Gear_C_3");
        _gear.Add("Grade", "C");
        _gear.Add("Level", "0");
        _gear.Add("Equip", "N");
        _gear.Add("EquipRobotKey", "N");
        _gear.Add("SkillType", "NULL");
        _gear.Add("GearType", csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, "Gear_C_3", "GearType"));
        csGameInfoController.GetGameInfoController().AddGearInfo(_gear);


        GearKey = csGameInfoController.GetGameInfoController().CreateGearPrivateKey();

        _gear = new Dictionary<string, string>();
        _gear.Add("PidKey", GearKey);
        _gear.Add("Key", "Gear_C_4");
        _gear.Add("Grade", "C");
        _gear.Add("Level", "0");
        _gear.Add("Equip", "N");
        _gear.Add("EquipRobotKey", "N");
        _gear.Add("SkillType", "NULL");
        _gear.Add("GearType", csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, "Gear_C_4", "GearType"));
        csGameInfoController.GetGameInfoController().AddGearInfo(_gear);


        GearKey = csGameInfoController.GetGameInfoController().CreateGearPrivateKey();
        
        _gear = new Dictionary<string, string>();
        _gear.Add("PidKey", GearKey);
        _gear.Add("Key", "Gear_C_5");
        _gear.Add("Grade", "C");
        _gear.Add("Level", "0");
        _gear.Add("Equip", "N");
        _gear.Add("EquipRobotKey", "N");
        _gear.Add("SkillType", "NULL");
        _gear.Add("GearType", csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, "Gear_C_5", "GearType"));
        csGameInfoController.GetGameInfoController().AddGearInfo(_gear);



        List<Dictionary<string, string>> CreateRobotInfoData = new List<Dictionary<string, string>>();

        Dictionary<string, string> tempData = new Dictionary<string, string>();


        tempData.Add("Key", "Robo_01");
        tempData.Add("Level", "0");
        tempData.Add("AddSkillKey", "None");
        tempData.Add("Grade", "C");
		tempData.Add ("Origin", "C");
        tempData.Add("BattleState", "N");
        tempData.Add("RefresehTime", "0");
        tempData.Add("BrokenState", "N");
        // Starts at zero. Story_View_Huez_Get later adds to this field.
        tempData.Add("Count" , "0");

        tempData.Add("Equip_1", "N");
        tempData.Add("Equip_2", "N");
        tempData.Add("Equip_3", "N");
        tempData.Add("Equip_4", "N");
        tempData.Add("Equip_5", "N");


        CreateRobotInfoData.Add(tempData);

        csGameInfoController.GetGameInfoController().SaveCreateRobotInfo(CreateRobotInfoData,true);
    }

    private void Destroy()
    {
        _instance = null;
    }


    /// <summary>
    /// Cached by GetPlayGameController. The scene is searched by object name only while this is
    /// null, and the getter returns null if no object named PlayGameController exists.
    /// </summary>
    public static csPlayGameController _instance;
    public static csPlayGameController GetPlayGameController()
    {
        if (_instance == null)
        {
            GameObject _object = GameObject.Find("PlayGameController");

            if (_object != null)
                _instance = _object.GetComponent<csPlayGameController>();
        }
        return _instance;
    }



	public void InitTutorialDone()
	{
		string Temp = csPlayerSecure.GetInstance ().GetString ("Tutorial_Mode_Done");
		if (Temp == "Y") 
		{
		}

	}


	public void ButtonActionShowPopup()
	{
		csSoundDelegater.PlayEffect ("Snd_Button_Default_New");
		mPopupController.ShowPopupTest ("TEST");
	}



	/// <summary>
	/// Handles the tag returned by a notice popup. HouseMove and RailMove show a one-time tip
	/// prefab and then lay out the UI. GoCCTV opens shop tab 3, DungeonExit clears the junk and the
	/// dungeon, Quit exits the application, and Cancel allows Escape to work again.
	/// </summary>
	public override void Listener(string _tag, Dictionary<string, string> _info = null)
	{
		base.Listener (_tag, _info);

		if (_tag == "ChefEvent") 
		{
		}
		else if (_tag == "HouseMove") 
		{
			string Temp = csPlayerSecure.GetInstance ().GetString ("HouseTutoTip");
			if (Temp != "Y") 
			{
				GameObject TempObj = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("Tuto_House","StoryMode");
				// Places the tip under the main UI canvas, centred at the canvas origin with unit
				// scale.
				TempObj.transform.parent = mPopupController.mMainUiCanvas.transform;
				TempObj.transform.localPosition = Vector3.zero;

				RectTransform ObjectRect = TempObj.GetComponent<RectTransform> ();
				ObjectRect.localScale = Vector2.one;
				csPlayerSecure.GetInstance ().SetString ("HouseTutoTip", "Y");
			}
			// Pauses game time while the house view is active. UiSetting restores a time scale of
			// 1 only when the view moves to C from L.
			Time.timeScale = 0;
			// UiSetting reads mCameraPosState as the new position and this argument as the
			// previous one.
			UiSetting (mCameraAgoPosState);

		}
		else if (_tag == "RailMove") 
		{
			string Temp = csPlayerSecure.GetInstance ().GetString ("RailTutoTip");
			if (Temp != "Y") 
			{
				GameObject TempObj = csGameObjectManager.GetInstance ().GetGameObjectFromPrefabString ("Tuto_Rail","StoryMode");
				TempObj.transform.parent = mPopupController.mMainUiCanvas.transform;
				TempObj.transform.localPosition = Vector3.zero;

				RectTransform ObjectRect = TempObj.GetComponent<RectTransform> ();
				ObjectRect.localScale = Vector2.one;
				csPlayerSecure.GetInstance ().SetString ("RailTutoTip", "Y");
			}
			UiSetting (mCameraAgoPosState);
		}

		else if (_tag == "GoCCTV") 
		{
			ButtonActionShop (3);
		}

		else if (_tag == "DungeonExit") 
		{
			csJunkController.GetJunkController ().RemoveAllJunkClear ();
			csJunkController.GetJunkController ().DungeonClear ();
		}

		else if (_tag == "Quit")
		{
			// Has no effect when running inside the Unity editor.
			Application.Quit ();
		}
		else if (_tag == "Cancel") 
		{
			// Lets the Escape handler in Update open the quit notice again.
			mIsPopup = false;
		}
	}


	/// <summary>
	/// Seeds the save only when IsFirst_Inited_Ver_1 is empty. The flags are written before
	/// FirstRobotInfoAdd runs.
	/// </summary>
	public void InitDefaultGameData()
	{

		string FirstDataCreate = csPlayerSecure.GetInstance().GetString("IsFirst_Inited_Ver_1");
		if (FirstDataCreate == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString("IsFirst_Inited_Ver_1", "Y");
			csPlayerSecure.GetInstance().SetString("IsFirst_GuideSysMsg", "Y");

			FirstRobotInfoAdd();
		}
	}

	public void ButtonActionTest1()
	{
		Debug.Log ("ButtonActionTest1");
	}
		
	public void ButtonActionTest2()
	{
		Debug.Log ("ButtonActionTest2");
	}



	public void InitGameData()
	{
	}

	public void RefreshMapState()
	{
	}



	/// <summary>
	/// Refreshes energy, gold and gems, then also refreshes the shop's own currency display if the
	/// open popup carries a csShopController.
	/// </summary>
	public void LeftTopCashRefresh()
	{
		
		RefreshEnergy();
		RefreshGold(); 	
		RefreshSoline();

		if (mPopupController.mCurrentPopup != null) 
		{
			if (mPopupController.mCurrentPopup.GetComponent<csShopController> ()) 
			{
				mPopupController.mCurrentPopup.GetComponent<csShopController> ().RefreshCash ();
			}
		}
	}

	/// <summary>
	/// Writes the same gold amount into all four gold labels.
	/// </summary>
	public void RefreshGold()
	{
		string temp = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD).ToString();
		mGoldText.text = temp ;
		mRightGoldText.text = temp;
		mLeftGoldText.text = temp;
		mPopupGoldText.text = temp;
	}
	public void RefreshSoline()
	{
		string temp = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM).ToString();
        mLeftSolineText.text = temp;
		mPopupSolineText.text = temp;
	}


	/// <summary>
	/// Shows energy as current/max. The current value uses one colour when it is above max and
	/// another otherwise. For example, 250 with a max of 200 takes the over-max colour and shows
	/// "250/200".
	/// </summary>
	public void RefreshEnergy()
    {
		string Max = GetMaxEnergy ();
		string cur = GetCurrentEnergy ();

		int MaxInt = int.Parse (Max);
		int CurInt = int.Parse (cur);

		if (CurInt > MaxInt) 
		{
			// Unity's implicit bool check skips a label that has not been assigned.
			if (mEnergyText) 
			{
				mEnergyText.text = "<color=#FF4B21FF>" + cur + "</color><color=#BAD0C3FF>/" + Max + "</color>";
			}
			if (mRightEnergyText) 
			{
				mRightEnergyText.text = "<color=#FF4B21FF>" + cur + "</color><color=#BAD0C3FF>/" + Max + "</color>";
			}
        }
        else
        {
			if (mEnergyText) 
			{
				mEnergyText.text = "<color=#47E992FF>" + cur + "</color><color=#BAD0C3FF>/" + Max + "</color>";
			}
			if (mRightEnergyText) 
			{
				mRightEnergyText.text = "<color=#47E992FF>" + cur + "</color><color=#BAD0C3FF>/" + Max + "</color>";
			}
        }


		// The timer is given the current and max values on every refresh.
		csTimerCheckedUtill.GetTimerUtill ().CheckEnergyAdd (CurInt, MaxInt);

		// The full-energy effect is on whenever current is at or above max, and GetEnergyBuff
		// reads exactly this state.
		if (CurInt >= MaxInt)
			mFullEnergyEffect.SetActive(true);
		else
			mFullEnergyEffect.SetActive(false);

    }



	/// <summary>
	/// Adds energy only while below max, unless _over is true, and the result may exceed max. For
	/// example, 190 with a max of 200 plus 30 gives 220. At 200 without _over, the value stays 200
	/// but is still saved and refreshed.
	/// </summary>
	public void AddEnergy(int _add , bool _over = false)
	{
		string max = GetMaxEnergy ();
		string cur = GetCurrentEnergy ();

		int MaxInt = int.Parse (max);
		int CurInt = int.Parse (cur);

		if (CurInt < MaxInt) 
		{
			CurInt += _add;
		} 
		else 
		{
			if (_over == true) 
			{
				CurInt += _add;
			}
		}


		csPlayerSecure.GetInstance().SetString("CurrentEnergy", "Energy_" + CurInt.ToString());

		RefreshEnergy();
	}

	/// <summary>
	/// Returns the shortfall without changing anything when there is not enough energy. For
	/// example, 10 available with 25 requested returns 15. Otherwise it subtracts, saves, refreshes
	/// and returns 0, so asking for exactly the current amount leaves 0.
	/// </summary>
	public int SubEnergy(int _sub , bool _popup = true)
	{
		int CurInt = int.Parse (GetCurrentEnergy ());

		if (_sub > CurInt) 
		{
			return _sub - CurInt;
		}
		else 
		{
			CurInt -= _sub;

			csPlayerSecure.GetInstance ().SetString ("CurrentEnergy", "Energy_" + CurInt.ToString ());

			RefreshEnergy ();

			return 0;
		}
	}

	/// <summary>
	/// Returns the number as text, defaulting to "200" when nothing is left after stripping
	/// "Energy_". Callers int.Parse the result.
	/// </summary>
	public string GetCurrentEnergy()
    {
        string cur = csPlayerSecure.GetInstance().GetString("CurrentEnergy");
        cur = cur.Replace("Energy_", string.Empty);
        if (cur == string.Empty)
        {
            cur = "200";
        }

        return cur;
    }

	/// <summary>
	/// Max is the saved base, defaulting to 200, plus the device bonus. For example, a base of 200
	/// plus a bonus of 30 returns "230".
	/// </summary>
	public string GetMaxEnergy()
	{
		string max = csPlayerSecure.GetInstance().GetString("MaxEnergy");
		max = max.Replace("Energy_", string.Empty);
		if (max == string.Empty)
		{
			max = "200";
		}

		int DeviceAdd = csDeviceController.GetDeviceController ().GetEnergyAdd();

		int TempInt = int.Parse (max);
		TempInt+= DeviceAdd;

		return TempInt.ToString();
	}

	/// <summary>
	/// True exactly while the full-energy effect object is active, which RefreshEnergy sets when
	/// current is at or above max.
	/// </summary>
	public bool GetEnergyBuff()
	{
		if (mFullEnergyEffect.activeSelf) 
		{ 
			return true;
		}
		return false;
	}




	/// <summary>
	/// Each press moves to the next footer list and shows only that list and its highlight from
	/// mOnList.
	/// </summary>
	public void ButtonActionFooterButtonChange()
	{
		
			csSoundDelegater.PlayEffect ("Button00");

        
			if (mBottomListState == "Robot")
			{
				mRobotListObj.SetActive (false);
				mMenuButtonListObj.SetActive (true);
				mSkillButtonListObj.SetActive (false);

				mBottomListState = "Menu";

				mOnList [0].SetActive (false);
				mOnList [1].SetActive (true);
				
			}
			else if (mBottomListState == "Menu")
			{
				mRobotListObj.SetActive (false);
				mMenuButtonListObj.SetActive (false);
				mSkillButtonListObj.SetActive (true);

				mBottomListState = "Skill";

				mOnList [1].SetActive (false);
				mOnList [2].SetActive (true);
			}
			else if (mBottomListState == "Skill")
			{
				mRobotListObj.SetActive (true);
				mMenuButtonListObj.SetActive (false);
				mSkillButtonListObj.SetActive (false);

				mBottomListState = "Robot";

				mOnList [2].SetActive (false);
				mOnList [0].SetActive (true);
			}
        
    }
		

	public void ButtonActionShowStorage()
	{
		mPopupController.ShowPopupStorage ();
	}

    public void ButtonActionShowProduct()
    {
        mPopupController.ShowPopupProduce();
    }

	public void ButtonActionShowGearOperate(int _index)
	{
		mPopupController.ShowPopupGearOperate (_index);
	}

	/// <summary>
	/// The dictionary, story and machine buttons each move the left scroll panel to a fixed
	/// anchored x before any popup is shown.
	/// </summary>
	public void ButtonActionDictionary()
	{
		mLeftScrollObj.anchoredPosition = new Vector2 (-195, 0);
		mPopupController.ShowPopupDictionary ();
	}



	public void ButtonActionStoryPopup()
	{
		mLeftScrollObj.anchoredPosition = new Vector2 (-483, 0);
		mPopupController.ShowStoryPopup ();
	}


	public void ButtonActionMachine()
	{
		mLeftScrollObj.anchoredPosition = new Vector2 (480, 0);
	}


	/// <summary>
	/// Does nothing until FirstMapEventState is "Y", the same condition that removes the map
	/// covers.
	/// </summary>
	public void ButtonActionMap()
	{

		string firstMap = csPlayerSecure.GetInstance().GetString("FirstMapEventState");
		if (firstMap == "Y")
		{
			mPopupController.ShowPopupMap();
		}

	}


	/// <summary>
	/// Records the previous position and starts the rail animation. UiSetting is not called here;
	/// in this code it runs from Listener on the RailMove and HouseMove tags.
	/// </summary>
	public void ButotnActionCameraViewRight()
	{
		mCameraAgoPosState = mCameraPosState;
		mCameraPosState = "R";


		mRailAnimObj.SetActive (true);
		mRailStart.SetTrigger ("On");
	}
	/// <summary>
	/// Fires the Off trigger on whichever side the view is leaving, and plays the door sound when
	/// leaving L. If the view was already at C, only the state fields change.
	/// </summary>
	public void ButtonActionCameraViewCenter()
	{

		mCameraAgoPosState = mCameraPosState;

		if (mCameraAgoPosState == "L") 
		{
			csSoundDelegater.PlayEffect ("CloseDoor");
		}


		mCameraPosState = "C";



		if (mCameraAgoPosState == "L") 
		{
			mHouseAnimObj.SetActive (true);
			mHouseStart.SetTrigger ("Off");
		}
		else if (mCameraAgoPosState == "R") 
		{
			mRailAnimObj.SetActive (true);
			mRailStart.SetTrigger ("Off");
		}
	}
	public void ButtonActionCameraViewLeft()
	{
        csSoundDelegater.PlayEffect("OpenDoor");
        csSoundDelegater.PlayBGM("Story02");
		mCameraAgoPosState = mCameraPosState;
		mCameraPosState = "L";
		mHouseAnimObj.SetActive (true);

		mHouseStart.SetTrigger ("On");
	}


	/// <summary>
	/// Lays out the UI for the current camera position. C restores the in-game camera and UI and
	/// the map music. L hides them behind the left UI. R shows the right UI and moves the camera,
	/// leaving the in-game UI object as it was.
	/// </summary>
	private void UiSetting(string _Ago)
	{
		if (mCameraPosState == "C")
		{

			// Undoes the pause that Listener applies on HouseMove.
			if (_Ago == "L") 
			{
				Time.timeScale = 1;
			}
            csJunkController.GetJunkController().MapBgmSetting();
			mInGameoUiObj.SetActive (true);
			mInGameCam.SetActive (true);
			mLeftUiObj.SetActive (false);
			mCenterUiObj.SetActive (true);
			mRightUiObj.SetActive (false);
			mCameraController.CameraViewChange (csCameraController.CameraViewStatus.CameraViewStatus_Center);
		}
		else if (mCameraPosState == "L")
		{
            csSoundDelegater.PlayBGM("Story02");
			mLeftScrollObj.anchoredPosition = new Vector2 (-481, 0);
			mInGameoUiObj.SetActive (false);
			mLeftUiObj.SetActive (true);
			mCenterUiObj.SetActive (false);
			mRightUiObj.SetActive (false);

			mInGameCam.SetActive (false);

			if (_Ago == "C") 
			{
				csSoundDelegater.PlayEffect ("OpenDoor");
			}
		}
		else if (mCameraPosState == "R")
		{
			
			mLeftUiObj.SetActive (false);
			mCenterUiObj.SetActive (false);
			mRightUiObj.SetActive (true);

			mCameraController.CameraViewChange (csCameraController.CameraViewStatus.CameraViewStatus_Right);
		}
	}


    /// <summary>
    /// True while the quit confirmation is pending. Update checks it before reacting to Escape.
    /// </summary>
    public bool mIsPopup = false;

    /// <summary>
    /// Outside a dungeon this opens the menu. Inside one it asks for confirmation, and confirming
    /// comes back to Listener as the DungeonExit tag.
    /// </summary>
    public void ButtonActionMenu()
    {

		string DungeonState = csPlayerSecure.GetInstance ().GetString ("DungeonState");
		if (DungeonState != "Y") 
		{
			mPopupController.ShowPopupMenu ();
		}
		else 
		{
			csSoundDelegater.PlayEffect ("Button00");
			Dictionary<string, string> Data = new Dictionary<string, string> ();

			Data.Add ("Title", "Text511");
			Data.Add ("Dec", "Text1223");
			Data.Add ("Tag", "DungeonExit");
			mPopupController.ShowPopupNotice (this, Data, false);
		}
    }




	public void ButtonActionShop(int _index = 0)
	{
		csSoundDelegater.PlayEffect ("Button00");
			
		mPopupController.ShowPopupShop(_index);
	}


	/// <summary>
	/// Shows or hides the center UI, the in-game UI and the robot field container together.
	/// </summary>
	public void UiActiveSetting(bool _state)
	{
		mCenterUiObj.SetActive (_state);
        mInGameoUiObj.SetActive(_state);
        csRobotController.GetRobotController().mFieldContainer.gameObject.SetActive(_state);
	}




	/// <summary>
	/// Inside a dungeon it only shows a system message. Outside, if ShopDevice_1 is not "Y", it
	/// offers a notice whose confirmation comes back as GoCCTV and opens shop tab 3.
	/// </summary>
	public void ButtonActionCCTV()
	{
		csSoundDelegater.PlayEffect ("Button00");

		string DungeonState = csPlayerSecure.GetInstance ().GetString ("DungeonState");
		if (DungeonState != "Y") 
		{
			string ShopBuyState = csPlayerSecure.GetInstance ().GetString ("ShopDevice_1");
			if (ShopBuyState != "Y")
			{
				Dictionary<string, string> Data = new Dictionary<string, string> ();

				Data.Add ("Title", "Text480");
				Data.Add ("Dec", "Text1275");
				Data.Add ("Tag", "GoCCTV");
				mPopupController.ShowPopupNotice (this, Data);
			}
		}
		else 
		{
			mPopupController.ShowPopupSystem (LO.UILabelString ("Text1223"), 3);
		}
	}

	public void ButtonActionBuff(string _type)
	{
		csSoundDelegater.PlayEffect ("Button00");
		mPopupController.ShowBuffPopup (_type);
	}

	/// <summary>
	/// A type of "0" sets the Buff2 sprites on the 0 images. Any other type, including "1", sets
	/// the Buff1 sprites on the 1 images. The center and right copies always change together.
	/// </summary>
	public void BuffImageChange(string _type , bool _state)
	{
		if (_type == "0") 
		{
			if (_state) 
			{
				mBuff_0_Image.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName ("Ui_Icon_Buff2_On");
				mBuff_R_0_Image.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName ("Ui_Icon_Buff2_On");
			}
			else 
			{
				mBuff_0_Image.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName ("Ui_Icon_Buff2_Off");
				mBuff_R_0_Image.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName ("Ui_Icon_Buff2_Off");
			}
		}
		else 
		{
			if (_state) 
			{
				mBuff_1_Image.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName ("Ui_Icon_Buff1_On");
				mBuff_R_1_Image.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName ("Ui_Icon_Buff1_On");
			}
			else 
			{
				mBuff_1_Image.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName ("Ui_Icon_Buff1_Off");
				mBuff_R_1_Image.sprite = csSpriteController.GetSpriteController ().GetUiSpriteByName ("Ui_Icon_Buff1_Off");
			}
		}
	}

	public void ButtonActionAreaData()
	{
		string KeyValue = csGameInfoController.GetGameInfoController ().GetCurrentMapKey ();
		mPopupController.ShowPopupAreaData (KeyValue);
	}


	public void ButtonActionRA()
	{
		csSoundDelegater.PlayEffect ("Button00");
		mPopupController.ShowPopupSystem (LO.UILabelString ("Text1492"), 3);
	}


	public void ButtonActionDayPopup()
	{
		csSoundDelegater.PlayEffect ("Button00");
		mDayPopupObj.SetActive (true);
	}


	public void ButtonActionRobotInfo(string _robotKey)
	{
		csSoundDelegater.PlayEffect ("Button00");
		mRobotInfo.ShowPopup (_robotKey);
	}




	/// <summary>
	/// Free storage is the saved capacity minus all materials held. Capacity is "Count_N" or 500
	/// when unset. For example, a capacity of 1100 with 1150 materials returns -50, so callers must
	/// handle negative results.
	/// </summary>
	public int RemainingStorageCount()
	{
		int AllMount = csGameInfoController.GetGameInfoController ().AllMaterialCount();

		int Max = 0;
		string MaxText = csPlayerSecure.GetInstance().GetString ("StorageSlotMaxCount").Replace ("Count_", string.Empty);

		if (MaxText != string.Empty) 
		{
			Max = int.Parse (MaxText);
		} 
		else 
		{
			Max = 500;
		}
		

		return Max - AllMount;
	}



	/// <summary>
	/// Gear capacity is 30 plus 4 per saved GearSlotCount level. For example, level 3 gives 42, and
	/// holding 40 gears returns 2.
	/// </summary>
	public int RemainingGearCount()
	{
		int AllMount = csGameInfoController.GetGameInfoController ().GetGearCount ();
		string LevelText = csPlayerSecure.GetInstance ().GetString ("GearSlotCount");
		if (LevelText == string.Empty) 
		{
			LevelText = "0";
		}

		int max = 30;

		int level = int.Parse (LevelText);
		max += level * 4;

		return max - AllMount;
	}



	public void SetLodingState(bool _state)
	{
		mLoadingObj.SetActive (_state);
	}


	public void ButtonActionTestGold()
	{
		csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, 100000);
	}


	public void ButtonActionTestSoline()
	{
		csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 1000);
	}




	/// <summary>
	/// Toggles a panel that names the next story scene not yet seen on the highest open map, and
	/// closes it by itself after three seconds.
	/// </summary>
	public void ButtonActionNextStoryIndex()
    {
		

		csSoundDelegater.PlayEffect ("Button00");

		if (!mNextStoryPopup.activeSelf) 
		{
			mNextStoryPopup.SetActive (true);

			// For example, "Map02" becomes "02", which then selects the lists and builds the
			// StoryScene_02_ keys.
			string CurMap = csGameInfoController.GetGameInfoController ().GetMaxMapKey ().Replace ("Map", string.Empty);

			string temp = string.Empty;
			string TempOunce = string.Empty;
			int TempMax = 4;


			if (CurMap == "06") 
			{
				TempMax = 9;
			}


			List<string> TempBase = new List<string> ();
			List<string> TempBase2 = new List<string> ();
			if (CurMap == "01") 
			{
				TempBase = new List<string> (m01Ounce);
				TempBase2 = new List<string> (m01PopupOunce);
			} 
			else if (CurMap == "02") 
			{
				TempBase = new List<string> (m02Ounce);
				TempBase2 = new List<string> (m02PopupOunce);

			}
			else if (CurMap == "06") 
			{
				TempBase = new List<string> (m06Ounce);
				TempBase2 = new List<string> (m06PopupOunce);

			}
			else
			{
				TempBase = new List<string> (mOunce);
				TempBase2 = new List<string> (mPopupOunce);
			}
			// Stops at the first scene whose flag is not "Y". For map 02 with scenes 1 and 11 seen
			// but 31 not, TempOunce becomes "30".
			for (int i = 0; i < TempMax; i++) 
			{

				temp = csPlayerSecure.GetInstance ().GetString ("StoryScene_" + CurMap + "_" + TempBase [i]);
				if (temp != "Y") 
				{
					TempOunce = TempBase2 [i];
					break;
				}
			}

			// When every scene is seen, map 06 shows END. Any other map points to scene 1 of the
			// next map, so "03" shows "4 - 1".
			if (TempOunce == string.Empty) 
			{
				if (CurMap == "06") 
				{
					mNextStoryText.text = "END";
				} 
				else 
				{
					int TempInt = int.Parse (CurMap) + 1;
					mNextStoryText.text = "NEXTSTORY\n" + TempInt.ToString () + " - 1 <color=#0CC4E1FF>Ounce</color>";
				}
			} 
			else 
			{
				// Removing the zero from "02" gives the text "2 - 30" in the example above.
				mNextStoryText.text = "NEXTSTORY\n" + CurMap.Replace ("0" , string.Empty) + " - " + TempOunce + " <color=#0CC4E1FF>Ounce</color>";
			}

			// Calls NextPopupClose three seconds later through Unity's Invoke, by method name.
			Invoke ("NextPopupClose", 3);
		}
		else 
		{
			mNextStoryPopup.SetActive (false);
		}
    }

	private void NextPopupClose()
	{
		csSoundDelegater.PlayEffect ("Button00");
		mNextStoryPopup.SetActive (false);
	}


	/// <summary>
	/// Shows the message only while the full-energy buff is active. Otherwise the press does
	/// nothing.
	/// </summary>
	public void ButtonActionEnergyPower()
	{
		
		if (GetEnergyBuff () == true) 
		{
			csSoundDelegater.PlayEffect ("Button00");
			mPopupController.ShowPopupSystem (LO.UILabelString("Text1078"), 3.0f);
		}
	}
}
