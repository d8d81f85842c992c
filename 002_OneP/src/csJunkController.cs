/*
 * Spawns, tracks and removes the junk enemies on the field, and runs the boss and dungeon phases
 * around them. Every spawned junk goes into mJunkContainer, and the targeting, counting and
 * removal methods all read that list and filter it on csJunkBase flags. A self-rescheduling Invoke
 * loop spawns normal junk. RemoveJunk counts kills; after mBossCreateCount of them it turns normal
 * spawning off and creates a boss, whose one-second timer runs until the boss is killed or 60
 * ticks pass. Dungeon mode, entered through MapChnage(true), clears the field, pauses time and
 * runs its own 60-second countdown, which ends when eight small junk are removed or time runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class csJunkController : MonoBehaviour {

	public float Value_1 = 1.8f;
	/// <summary>
	/// Returns (level^Value_1 + Value_2) / Value_3 + Value_4. With the defaults and level 10:
	/// 10^1.8 ≈ 63.1, then (63.1 + 60) / 400 ≈ 0.31, plus 1 gives about 1.31. Value_3 is an int,
	/// but the sum being divided is a float, so the result is not truncated.
	/// </summary>
	public float FirstHpSet ( float _level ) {
		return ( Mathf.Pow ( _level, Value_1 ) 
				+ Value_2 )/Value_3 + Value_4;
	}
	public float Value_2 = 60;

	public int Value_3 = 400;

	public int Value_4 = 1;

	public float Value_5 = 1.7f;
	public float Value_6 = 2;
	public float Value_7 = 100;
	public float Value_8 = 300;
	public float Value_9 = 10;

	/// <summary>
	/// Returns ceil(((value^Value_5 + ounce + Value_6) * Value_7 + Value_8) / Value_9). With the
	/// defaults, value 2 and ounce 3: 2^1.7 ≈ 3.25, plus 5 is 8.25, times 100 plus 300 is 1124.9,
	/// divided by 10 is 112.49, rounded up to 113.
	/// </summary>
	public float SecondHpSet ( float _value, int _ounce ) {

		return Mathf.Ceil ( (( Mathf.Pow ( _value, Value_5 ) + _ounce + Value_6 ) * Value_7 + Value_8)/Value_9 );

	}
	/// <summary>
	/// Clears the shared instance so that the next GetJunkController call looks the component up
	/// again.
	/// </summary>
	void Destroy () {
		_instance = null;	
	}

	public Transform mInGameoUiObj;
	public GameObject mFieldContainer;
	public csTongsController mTongsController;

	/// <summary>
	/// Holds every junk object this controller has spawned and not yet removed. Removal paths take
	/// an object out of this list before destroying it.
	/// </summary>
	public List<GameObject> mJunkContainer = new List<GameObject>();


	public GameObject mDisableObj;
	public Image mMenuButton;
	public GameObject mEnableObj;
	public Text mDungeonTime;
	/// <summary>
	/// Seconds left in the dungeon countdown; it is reset to 60 whenever a dungeon ends.
	/// </summary>
	private int mDungeonTimeValue = 60;
	public Image mDungeonHp;

	public Text mOunceText, mRightOunceText, mRightTopOunceText;

	public Text mMapName, mRightMapName;

	public Transform mBgTransform;
	public GameObject mBackGroundObj;
	public List<GameObject> mFooterCover =new List<GameObject>();

	public GameObject mBossHpObj;
	public Image mBossHp;
	public Text mBossTimeText;
	/// <summary>
	/// Whole seconds elapsed in the current boss fight, counted up by BossDestroy.
	/// </summary>
	private float mBossIngTime;
	public GameObject mRightBossHpObj;
	public Image mRightBossHp;
	public Text mRightBossTimeText;

	public List<GameObject> mMaterialList = new List<GameObject>();
	public List<float> mRailTargetPosX = new List<float>();

	/// <summary>
	/// Kills counted toward the next boss; it only increases while normal spawning is on.
	/// </summary>
	private int mJunkKillCount;
	/// <summary>
	/// Small dungeon junk removed so far; reaching eight ends the dungeon.
	/// </summary>
	private int mDungeonCount;
	public int mRAvalue;
	public Text mRAText;
	public Text mRARightText;

	public static csJunkController _instance;

	/// <summary>
	/// True during normal play. False while a boss or dungeon is active, which stalls the spawn
	/// loop and changes how RemoveJunk treats kills.
	/// </summary>
	bool mJunkCreateState = true;

	/// <summary>
	/// Flips on each CreateJunk call, so spawns alternate between the upper and lower row.
	/// </summary>
	bool mUpDownState = true;

	/// <summary>
	/// On the first call, finds the component on the play-game controller's object and caches it;
	/// afterwards returns the cached instance. Returns null if that controller is not found.
	/// </summary>
	public static csJunkController GetJunkController() {
		if ( _instance == null ) {
			csPlayGameController playGameController = csPlayGameController.GetPlayGameController();
			if ( playGameController != null ) {
				_instance = playGameController.gameObject.GetComponent<csJunkController>();
			}
		}
		return _instance;
	}

	public GameObject mBossObj;

	/// <summary>
	/// Number of counted kills that triggers BossCreate.
	/// </summary>
	int mBossCreateCount = 10;

	/// <summary>
	/// Refreshes ounce data so the labels and device are set, spawns one junk at once outside the
	/// tutorial, and builds the map. It then starts the spawn loop after mCreateTime seconds.
	/// </summary>
	void Start () {	

		OunceRefresh();

		if ( csPlayGameController.GetPlayGameController().GetTutorialState() == false ) {
			CreateJunk();
		}

		MapChnage ( false );

		Invoke( "CreateJunkSetting", mCreateTime );
	}

	string mCurrentDeviceKey = string.Empty;
	int mDeviceGetPer;
	/// <summary>
	/// Writes the current ounce to the three labels and picks the map's device whose inclusive
	/// ounce range contains it. The map's MapDevice entry is a '-'-separated list of device keys,
	/// and each device's Ounce entry is min-max; for example, ounce 15 matches a device with 10-20.
	/// The first match wins and stores its GetPer value. With no match the key stays empty and the
	/// chance stays 0, so RemoveJunk skips the device drop.
	/// </summary>
	public void OunceRefresh () {

		string currentOunceString = csGameInfoController.GetGameInfoController ().GetCurrentOunce();
		mOunceText.text = currentOunceString + " Ounce";
		mRightOunceText.text = currentOunceString + " Ounce";
		mRightTopOunceText.text = currentOunceString + " Ounce";

		mCurrentDeviceKey = string.Empty;
		mDeviceGetPer = 0;
		int currentOunce = int.Parse ( currentOunceString );
		string mapKey = csGameInfoController.GetGameInfoController ().GetCurrentMapKey();
		string deviceKeyString = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Map, mapKey, "MapDevice");
		string[] deviceKeyList = deviceKeyString.Split ( '-' );
		for (int i = 0; i < deviceKeyList.Length; i++) {
			string [] ounceRangeList = csTableManager.GetInstance ().GetDataFromTable ( csTableManager.TableKey_DicType.TableKey_DicType_Device , deviceKeyList[i], "Ounce").Split( '-' );
			int ounceMin = int.Parse ( ounceRangeList[0] );
			int ounceMax = int.Parse ( ounceRangeList[1] );
			if ( currentOunce >= ounceMin && ounceMax >= currentOunce  ) {
				mCurrentDeviceKey = deviceKeyList[i];
				mDeviceGetPer = int.Parse ( csTableManager.GetInstance ().GetDataFromTable ( csTableManager.TableKey_DicType.TableKey_DicType_Device , deviceKeyList[i], "GetPer"));
				break;
			}
		}
	}

	public float mCreateTime = 5;
	/// <summary>
	/// Runs every mCreateTime seconds because every path reschedules it. While the rail speed is
	/// zero or spawning is off it only reschedules, so no junk appears during a stopped rail, a
	/// boss or a dungeon.
	/// </summary>
	public void CreateJunkSetting () {
		if ( csPlayGameController.GetPlayGameController().mRailController.mSpeed == 0 || mJunkCreateState == false ) {

			Invoke( "CreateJunkSetting", mCreateTime );

			return;
		}
		if ( csPlayGameController.GetPlayGameController().GetTutorialState() == false ) {
			CreateJunk();
		}
		Invoke( "CreateJunkSetting", mCreateTime );
	}

	/// <summary>
	/// Returns junk that is in play and not in the dying state. AllJunkAttack, unlike this method,
	/// keeps dying junk.
	/// </summary>
	public List<GameObject> GetJunkList () {
		List<GameObject> list = new List<GameObject> ();
		for (int i = 0; i < mJunkContainer.Count; i++) {
			if ( mJunkContainer[i].GetComponent<csJunkBase> ().mJunkPlayState == true && mJunkContainer [i].GetComponent<csJunkBase>().mCurrentJunkState != csJunkBase.JunkState.JunkState_Die) {
				list.Add ( mJunkContainer[i] );
			}
		}
		return list;
	}

	/// <summary>
	/// Counts junk that is in play or held by the tongs and returns true while that count is below
	/// five. RemoveJunk uses the result to decide whether to call the tongs' NextJunkSettingBase.
	/// </summary>
	public bool GetJunkInField () {
		int count = 0;
		for (int i = 0; i < mJunkContainer.Count; i++) {
			if ( mJunkContainer[i].GetComponent<csJunkBase> ().mJunkPlayState == true || mJunkContainer [i].GetComponent<csJunkBase>().mTongsState == true ) {
				count++;
			}
		}
		if ( count < 5) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Same count as GetJunkInField, returned as a number.
	/// </summary>
	public int GetJunkInFildCount () {
		int count = 0;
		for (int i = 0; i < mJunkContainer.Count; i++) {
			if ( mJunkContainer[i].GetComponent<csJunkBase> ().mJunkPlayState == true || mJunkContainer [i].GetComponent<csJunkBase>().mTongsState == true ) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Picks a random junk key from the current map's '-'-separated Junk list, loads its prefab
	/// under the field container, initialises it and registers it in mJunkContainer.
	/// </summary>
	public void CreateJunk () {

		Dictionary<string, string> info = csGameInfoController.GetGameInfoController().GetJunkTypeInfo();
		string mapKey = csGameInfoController.GetGameInfoController().GetCurrentMapKey();
		string junkListString = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Map, mapKey, "Junk"); 
		string [] junkKeyList = junkListString.Split('-'); 
		string junkKey = junkKeyList [ Random.Range ( 0, junkKeyList.Length ) ];


		bool isGold = false;
		//골드 쓰레기 생성
		int goldRandValue = Random.Range ( 0, 100 );
		// goldRandValue runs from 0 to 99, so gold junk appears when it is below plusPer. That is
		// a 2% chance, or 4% during a gold-type robot battle. A gold spawn replaces the map's pick
		// with one of three fixed junk keys, each equally likely.
		int plusPer  = 2;

		if ( csRobotController.GetRobotController().mIsGoldTypeBattle == true ) {
			plusPer = 4;
		}

		if ( goldRandValue < plusPer ) {


			isGold = true;
			int createJunkRandValue = Random.Range ( 0, 3 );
			if ( createJunkRandValue == 0 ) {
				junkKey = "Jun33";
			} else if ( createJunkRandValue == 1 ) {
				junkKey = "Jun34";
			} else if ( createJunkRandValue == 2 ) {
				junkKey = "Jun35";
			}
		}


		string objNameString = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Junk, junkKey, "ObjName");

		GameObject addObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ( objNameString, "monster" );
		addObj.transform.parent = mFieldContainer.transform;
		addObj.transform.localScale = Vector3.one;


		// Spawn x is 20 in local space. y alternates between -0.35 and -0.95 as mUpDownState
		// flips, and z is set to the same value as y.
		Vector2 posV =Vector2.zero;
		if ( mUpDownState == true ) {
			posV = new Vector2 ( 20f, -0.35f );

		} else {
			posV = new Vector2 ( 20f, -0.95f );
		}
		mUpDownState = !mUpDownState;

		addObj.transform.localPosition = new Vector3 ( posV.x, posV.y, posV.y );
		// The name uses the container count taken before this object is added.
		addObj.name = "Junk_" + mJunkContainer.Count;
		csJunkBase junkBase = addObj.GetComponent<csJunkBase>();
		string typeString = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Junk, junkKey, "Type");
	

		// This call passes false for the fifth, seventh and eighth flags, which BossCreate,
		// DungeonBossCreate and DungeonLittleCreate respectively set to true. It passes the gold
		// roll as the sixth flag.
		junkBase.SettingJunkData ( info , typeString, junkKey, posV.y, false, isGold, false, false );
		mJunkContainer.Add ( addObj );
	
	}

	/// <summary>
	/// Returns the nearest junk that is in play, measured between local positions, or null if none
	/// is in play. A negative disValue means no candidate has been found yet; the strict comparison
	/// keeps the earlier entry on a tie.
	/// </summary>
	public GameObject GetNearJunkTarget ( GameObject _robot ) {
		if ( mJunkContainer.Count == 0 ) {
			return null;
		}

		int targetNear = -1;
		float disValue = -1f;
		for (int i = 0; i < mJunkContainer.Count; i++) {
			GameObject junkObj = mJunkContainer [i];
			float distance = Vector3.Distance ( junkObj.transform.localPosition, _robot.transform.localPosition );

			if ( disValue > distance || disValue < 0 ) {
				if ( junkObj.GetComponent<csJunkBase>().mJunkPlayState == true ) {
					disValue = distance;
					targetNear = i;
				} 
			}

		}

		if ( targetNear != -1 ) {
			return mJunkContainer[targetNear];
		}
		return null;
	}

	/// <summary>
	/// Same search as GetNearJunkTarget, limited to junk whose mIsRare flag is set.
	/// </summary>
	public GameObject GetNearGoldJunkTarget ( GameObject _robot ) {
		if ( mJunkContainer.Count == 0 ) {
			return null;
		}

		int targetNear = -1;
		float disValue = -1f;
		for (int i = 0; i < mJunkContainer.Count; i++) {
			GameObject junkObj = mJunkContainer [i];
			float distance = Vector3.Distance ( junkObj.transform.localPosition, _robot.transform.localPosition );

			if ( disValue > distance || disValue < 0 ) {
				if ( junkObj.GetComponent<csJunkBase>().mJunkPlayState == true && junkObj.GetComponent<csJunkBase>().mIsRare == true ) {
					disValue = distance;
					targetNear = i;
				} 
			}

		}

		if ( targetNear != -1 ) {
			return mJunkContainer[targetNear];
		}
		return null;
	}

	/// <summary>
	/// Same search as GetNearJunkTarget, but only junk within _dis of the robot (inclusive) is
	/// considered.
	/// </summary>
	public GameObject TowerGetNearJunkTarget ( GameObject _robot, float _dis ) {
		if ( mJunkContainer.Count == 0 ) {
			return null;
		}

		int targetNear = -1;
		float disValue = -1f;
		for (int i = 0; i < mJunkContainer.Count; i++) {
			GameObject junkObj = mJunkContainer [i];
			float distance = Vector3.Distance ( junkObj.transform.localPosition, _robot.transform.localPosition );

			if ( distance <= _dis ) {
				if ( disValue > distance || disValue < 0 ) {
		
					if ( junkObj.GetComponent<csJunkBase>().mJunkPlayState == true ) {
						disValue = distance;
						targetNear = i;
					} 
				}
			}
		}

		if ( targetNear != -1 ) {
			return mJunkContainer[targetNear];
		}
		return null;
	}


	/// <summary>
	/// Handles every junk removal. A counted kill (_die while normal spawning is on) moves toward
	/// the next boss, and _little counts toward ending a dungeon. Removing the boss during the boss
	/// phase stops its timer and hides the bar. If the boss was killed, the ounce rises by one
	/// unless OunceUpLockState is Y, spawning resumes, and a device may drop.
	/// </summary>
	public void RemoveJunk ( GameObject _JunkObject, bool _boss = false, bool _dungeon = false, bool _little = false, bool _die = true ) {

		if ( mJunkCreateState == true ) {
			if ( _die == true ) {
				mJunkKillCount++;
			}
		}

		if ( _little == true ) {
			mDungeonCount++;
		}

		if ( mJunkCreateState == false ) {


			if ( _boss == true ) {

				// Stops the boss countdown so that it cannot fire after the boss is gone.
				if ( IsInvoking("BossDestroy")) {
					CancelInvoke("BossDestroy");
				}
				mBossHpObj.SetActive ( false );
				mBossIngTime = 0;
				if ( _die == true ) {

					string lockState = csPlayerSecure.GetInstance().GetString("OunceUpLockState");

					if ( lockState != "Y" ) {
						int currentOunce = int.Parse ( csGameInfoController.GetGameInfoController().GetCurrentOunce() );
						currentOunce++;
						csGameInfoController.GetGameInfoController().SetCurrentOunce ( currentOunce, true );
					}

					// Runs after the ounce change so that the device key and drop chance used
					// below belong to the new ounce.
					OunceRefresh();

					mJunkCreateState = true;


					if ( mCurrentDeviceKey != string.Empty ) {

						string deviceState= csPlayerSecure.GetInstance().GetString(mCurrentDeviceKey);
						// No drop happens if the device is already marked Play or Get. Otherwise a
						// 0-99 roll below GetPer drops it, so GetPer 30 gives a 30% chance.
						if ( deviceState != "Play" && deviceState != "Get" ) { 

							int rand = Random.Range(0, 100);
							if ( rand < mDeviceGetPer ) {
								GameObject deviceTimeObj = csEffectCreateController.GetEffectController().CreateEffect ( _JunkObject.transform.position, "Fx_Device", true, null );
								deviceTimeObj.GetComponent<csDeviceItem> ().SettingItem( mCurrentDeviceKey );
							}
						}
					}
				}
			}
		}


			// Checked on every removal. Reaching mBossCreateCount counted kills turns spawning
			// off, resets the counter and creates the boss. Kills are not counted while spawning
			// is off, so only one boss is created per cycle.
			if ( mJunkKillCount >= mBossCreateCount ) {
				mJunkCreateState = false;
				mJunkKillCount = 0;
				BossCreate();
			}


		// The object leaves the list before it is destroyed, so later searches never see a
		// destroyed entry.
		mJunkContainer.Remove ( _JunkObject );
		Destroy ( _JunkObject );

		// Eight removed small dungeon junk end the dungeon: the countdown stops, its value resets
		// and the clear popup is shown.
		if ( mDungeonCount >= 8 ) {
			mDungeonCount = 0;
			Debug.Log ("Dungeon End");
			CancelInvoke ( "DungeonTimeRefresh" );
			mDungeonTimeValue = 60;
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupDungeonClear();
		}
	

		// Outside dungeons, asks the tongs for a new target while fewer than five junk are in play
		// or held.
		if ( GetJunkInField() == true && _dungeon == false ) {
			mTongsController.NextJunkSettingBase();
		}
	}

	/// <summary>
	/// Destroys only junk whose mJunkPlayState is true, deleting each one's energy progress first;
	/// the rest are kept. It iterates a copy because mJunkContainer shrinks during the loop.
	/// _create then decides whether normal spawning is on.
	/// </summary>
	public void RemoveAllJunkClear ( bool _create = true ) {
		List<GameObject> junkList = new List<GameObject> ( mJunkContainer );
		for (int i = 0; i < junkList.Count; i++) {
			csJunkBase junkBase = junkList[i].GetComponent<csJunkBase>();
			if ( junkBase.mJunkPlayState == true ) {
				if ( junkBase.mJunkEnergyProgress != null ) {
					junkBase.mJunkEnergyProgress.DeleteProgress();
				}
				mJunkContainer.Remove ( junkBase.gameObject );
				Destroy ( junkList[i] );
			}
		}

		mJunkCreateState = _create;
	}

	/// <summary>
	/// Pauses time with timeScale 0 and clears in-play junk the same way as RemoveAllJunkClear,
	/// then hands dungeon setup to the tongs.
	/// </summary>
	public void DungeonSetting () {

		Time.timeScale = 0;
		List<GameObject> junkList = new List<GameObject> ( mJunkContainer );
		for (int i = 0; i < junkList.Count; i++) {
			csJunkBase junkBase = junkList[i].GetComponent<csJunkBase>();
			if ( junkBase.mJunkPlayState == true ) {
				if ( junkBase.mJunkEnergyProgress != null ) {
					junkBase.mJunkEnergyProgress.DeleteProgress();
				}
				mJunkContainer.Remove ( junkBase.gameObject );
				Destroy ( junkList[i] );
			}
		}

		mTongsController.DungeonSetting();
	}

	/// <summary>
	/// Ends a dungeon. It stops the countdown, clears the DungeonState flag, restores the map key
	/// saved in DungeonAgoMapKey (parsed as an int) and hides the dungeon UI. It then rebuilds the
	/// map in normal mode, resumes spawning and resets the tongs.
	/// </summary>
	public void DungeonClear () {
		CancelInvoke ( "DungeonTimeRefresh" );
		mDungeonTimeValue = 60;
		mDungeonCount = 0;

		csPlayerSecure.GetInstance().SetString ( "DungeonState", "N", csDataReadWriteManager.FlushState.FlushState_Default );

		string mapKey = csPlayerSecure.GetInstance().GetString("DungeonAgoMapKey");

		csPlayGameController.GetPlayGameController().UiActiveSetting ( false );

		csPlayGameController.GetPlayGameController().mPopupController.mMainUiCanvas.SetActive ( false );

		csGameInfoController.GetGameInfoController().SetCurrentMapKey ( int.Parse(mapKey), string.Empty );

		mDisableObj.SetActive ( true );
		mEnableObj.SetActive ( false );

		for (int i = 0; i < mFooterCover.Count; i++) {
			mFooterCover[i].SetActive( false );
		}

		mMenuButton.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName ( "Ui_Icon_List" );

		MapChnage ( false );
		mJunkCreateState = true;

	
		mTongsController.DungeonClear();

	}


	/// <summary>
	/// Spawns the dungeon's boss at local (0, -1.3). The dungeon's Junk entry is either a single
	/// key or a '-'-separated list from which one key is picked at random. Also starts the
	/// one-second countdown.
	/// </summary>
	public void DungeonBossCreate () {
		csSoundDelegater.PlayEffect("Siren01");

		string dungeonKey = csPlayerSecure.GetInstance().GetString("DungeonKey");
		string junkListString = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Dungeon, dungeonKey, "Junk"); 

		if ( junkListString.Contains("-") == true ) {
			string [] junkListArr = junkListString.Split ( '-' );
			junkListString = junkListArr [ Random.Range ( 0, junkListArr.Length ) ];
		}

		Dictionary<string, string> info = csGameInfoController.GetGameInfoController().GetJunkTypeInfo();
		string objNameString = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Junk, junkListString, "ObjName");

		GameObject addObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ( objNameString, "monster" );
		addObj.transform.parent = mFieldContainer.transform;
		addObj.transform.localScale = new Vector3(1,1,1);
		Vector2 posV =Vector2.zero;
		posV = new Vector2 ( 0, -1.3f );
		addObj.transform.localPosition = new Vector3 ( posV.x, posV.y, posV.y );
		addObj.name = junkListString;
		csJunkBase junkBase = addObj.GetComponent<csJunkBase>();
		string typeString = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Junk, junkListString, "Type");


		junkBase.SettingJunkData ( info , typeString, junkListString, posV.y, false, false, true, false );
		mJunkContainer.Add ( addObj );


		Invoke ( "DungeonTimeRefresh", 1f );

	}

	/// <summary>
	/// Counts the dungeon timer down one second per call and shows it as mm:ss; for example, 59
	/// shows as 00:59. At zero it shows the fail popup, clears in-play junk with spawning left off
	/// and stops rescheduling.
	/// </summary>
	void DungeonTimeRefresh () {
		mDungeonTimeValue--;

		int currentM = mDungeonTimeValue / 60;
		int currentS = mDungeonTimeValue % 60;

		mDungeonTime.text = string.Format ( "{0,2:00}:{1,2:00}", currentM, currentS );

		if ( mDungeonTimeValue <= 0 ) {
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupDungeonFail();
			RemoveAllJunkClear( false );

		} else {
			Invoke ( "DungeonTimeRefresh", 1f );

		}
	}

	public void DungeonBossHpBar ( float _value ) {
		mDungeonHp.fillAmount = _value;

	}

	/// <summary>
	/// Spawns a small dungeon junk of the given key at a random drop position from
	/// csFieldInfoController, passing true as the last SettingJunkData flag.
	/// </summary>
	public void DungeonLittleCreate ( string _key ) {

		Dictionary<string, string> info = csGameInfoController.GetGameInfoController().GetJunkTypeInfo();
		string objNameString = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Junk, _key, "ObjName");

		GameObject addObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ( objNameString, "monster" );
		addObj.transform.parent = mFieldContainer.transform;
		addObj.transform.localScale = new Vector3(1,1,1);

		Vector2 posV =csFieldInfoController.GetRandJunkDropPosition();

		addObj.transform.localPosition = new Vector3 ( posV.x, posV.y, posV.y );
		addObj.name = _key;
		csJunkBase junkBase = addObj.GetComponent<csJunkBase>();
		string typeString = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Junk, _key, "Type");


		junkBase.SettingJunkData ( info , typeString, _key, posV.y, false, false, false, true );
		mJunkContainer.Add ( addObj );
	}

	/// <summary>
	/// Creates the boss from the map's normal junk list at x 18.5, scaled by 1.8 in x and y, and
	/// keeps it in mBossObj for the timeout. It reads mUpDownState without flipping it, so the boss
	/// uses the row the next CreateJunk would use.
	/// </summary>
	void BossCreate () {
        csSoundDelegater.PlayEffect("Siren01");

        Dictionary<string, string> info = csGameInfoController.GetGameInfoController().GetJunkTypeInfo();
        string mapKey = csGameInfoController.GetGameInfoController().GetCurrentMapKey();
        string junkListString = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Map, mapKey, "Junk"); 
        string [] junkKeyList = junkListString.Split('-');
        string junkKey = junkKeyList [ Random.Range ( 0, junkKeyList.Length ) ];

        string objNameString = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Junk, junkKey, "ObjName");

		GameObject addObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ( objNameString, "monster" );
		addObj.transform.parent = mFieldContainer.transform;
		addObj.transform.localScale = new Vector3(1.8f,1.8f,1);

		Vector2 posV =Vector2.zero;
		if ( mUpDownState == true ) {
			posV = new Vector2 ( 18.5f, -0.35f );

		} else {
			posV = new Vector2 ( 18.5f, -0.95f );
		}

		addObj.transform.localPosition = new Vector3 ( posV.x, posV.y, posV.y );
		addObj.name = junkKey;
		csJunkBase junkBase = addObj.GetComponent<csJunkBase>();
		string typeString = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Junk, junkKey, "Type");


		junkBase.SettingJunkData ( info , typeString, junkKey, posV.y, true, false, false, false );
		mJunkContainer.Add ( addObj );

		mBossObj = addObj;
	}

	/// <summary>
	/// Fills both boss bars, shows 60:00 and starts the once-a-second BossDestroy loop from zero.
	/// </summary>
	public void BossTimeStart () {
		mBossHp.fillAmount = 1;
		mRightBossHp.fillAmount = 1;
		mBossHpObj.SetActive ( true );

		mBossTimeText.text = "60:00";
		mRightBossTimeText.text = "60:00";

		mBossIngTime = 0;
		Invoke ( "BossDestroy", 1.0f );
	}


	/// <summary>
	/// Each tick adds one second while the boss phase lasts. mBossIngTime only grows by whole
	/// seconds, so the fraction is always zero: after 5 ticks v is 55 and the text reads 55:00, and
	/// after 55 ticks it reads 05:00. At 60 ticks the boss's die listener is called with null and
	/// false, in-play junk is cleared and spawning resumes. If spawning is already back on, the bar
	/// is hidden and the loop ends.
	/// </summary>
	void BossDestroy () {
		if ( mJunkCreateState == false ) {
			mBossIngTime++;
			float v = 60 - mBossIngTime;

			int sec = (int)v;
			int mSec = (int) ( (v- sec) * 100);

			string time = sec.ToString ();
			string mTime = mSec.ToString ();

			if ( time.Length == 1 ) {
				time = "0" + time;
			}
			if ( mTime.Length == 1 ) {
				mTime = "0" + mTime;
			}

			mBossTimeText.text = time + ":" + mTime;
			mRightBossTimeText.text = time + ":" + mTime;

			if ( mBossIngTime >= 60 ) {

				mBossHpObj.SetActive ( false );
				mBossIngTime = 0;
				mBossObj.GetComponent<csJunkBase>().MonsterDieListener ( null, false );

				RemoveAllJunkClear ( true );
			} else {
				Invoke ( "BossDestroy", 1.0f );
			}

		} else {
			mBossHpObj.SetActive ( false );
			mBossIngTime = 0;
		}
	}

	public void BossHpSlider ( float _value ) {
		mBossHp.fillAmount= _value;
		mRightBossHp.fillAmount = _value;
	}

	/// <summary>
	/// Moves a proposed x by 1.5 toward zero when any junk's world x is within 1 of it; for
	/// example, 3 with junk at 2.5 becomes 1.5. The new value is not checked again.
	/// </summary>
	public float JunkPositionSetting ( float _posX ) {

		bool check = false;
		for (int i = 0; i < mJunkContainer.Count; i++) {
			float x = mJunkContainer[i].transform.position.x;

			if ( _posX > x- 1f &&_posX < x + 1f ) {
				check = true;
				break;
			}
		}

		if ( check == true ) {
			if ( _posX < 0 ) {
				_posX += 1.5f;
			} else {
				_posX -= 1.5f;
			}
		}

		return _posX;
	}

	/// <summary>
	/// The tongs' wait list holds at most five objects. When it is full, the object is not added
	/// and the rail stops instead.
	/// </summary>
	public void SetWaitJunk ( GameObject _obj ) {

		if ( mTongsController.mWaitJunk.Count < 5 ) {
			mTongsController.mWaitJunk.Add ( _obj );

			RefreshWaitJunk ();
		} else {
			csPlayGameController.GetPlayGameController().mRailController.RailStop ();
		}


	}

	/// <summary>
	/// Sends waiting junk to basket positions 7.5 + 0.5 * index, so five items sit at 7.5, 8, 8.5,
	/// 9 and 9.5.
	/// </summary>
	public void RefreshWaitJunk () {
		List<GameObject> waitJunkList = mTongsController.mWaitJunk;

		for (int i = 0; i < waitJunkList.Count; i++) {
			waitJunkList [i].GetComponent<csJunkBase> ().MoveBasketSetting ( 7.5f + ( i * 0.5f ) );
		}
	}

	/// <summary>
	/// Only acts when the rail is stopped. It refreshes the rail and restarts movement for junk
	/// that is out of play and not held: rail movement for junk not in the basket, and basket
	/// movement for junk in it.
	/// </summary>
	public void CheckWaitJunk () {
		if ( csPlayGameController.GetPlayGameController().mRailController.mSpeed <= 0 ) {

			csPlayGameController.GetPlayGameController().mRailController.RailRefresh ();
			for (int i = 0; i < mJunkContainer.Count; i++) {


				csJunkBase junkBase = mJunkContainer [i].GetComponent<csJunkBase>();

				if ( junkBase.mJunkPlayState == false  && junkBase.mBasketState == false && junkBase.mTongsState == false) {
					mJunkContainer [i].GetComponent<csJunkBase> ().mRailMove = true;
				} else if ( junkBase.mJunkPlayState == false && junkBase.mBasketState == true && junkBase.mTongsState == false ) {
					mJunkContainer[i].GetComponent<csJunkBase>().mBasketMove = true;
				
				}
			}
		}
	}

	/// <summary>
	/// Returns all in-play junk, including dying junk, unlike GetJunkList.
	/// </summary>
	public List<GameObject> AllJunkAttack () {

		List<GameObject> retList = new List<GameObject> ();

		for (int i = 0; i < mJunkContainer.Count; i++) {

			csJunkBase junkBase = mJunkContainer[i].GetComponent<csJunkBase>();
			if ( junkBase.mJunkPlayState == true ) {
				retList.Add ( mJunkContainer [i] );
			}
		}
		return retList;
	}

	public void RemoveMaterial ( GameObject _obj ) {
		if ( mMaterialList.Contains (_obj))  {
			mMaterialList.Remove ( _obj );
		}
	}


	/// <summary>
	/// Rebuilds the scene for the current map key with time paused; timeScale 0 also holds back the
	/// Invoke-based loops. The old background is destroyed and the new one is loaded from the map's
	/// ObjName. The turret controller then takes its animation and spawn transform from that
	/// background's csMapObjController, so those steps must follow the load. With _dungeon true,
	/// spawning stops, the dungeon UI appears and the field is cleared.
	/// </summary>
	public void MapChnage ( bool _dungeon = false ) {
        Time.timeScale = 0;
		string mapKeyString = csGameInfoController.GetGameInfoController().GetCurrentMapKey();

		if ( mBackGroundObj != null ) {
			Destroy ( mBackGroundObj );
		}

		MapBgmSetting();

		csSoundDelegater.PlayEffect("MapMove00");

		mBackGroundObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ( csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Map, mapKeyString, "ObjName"), "Bg" );
		mBackGroundObj.transform.parent = mBgTransform;
		mBackGroundObj.transform.localScale = Vector3.one;
		mBackGroundObj.transform.localPosition = Vector3.zero;


		mMapName.text = LO.UILabelString ( csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Map, mapKeyString, "Name") );
		mRightMapName.text = LO.UILabelString ( csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Map, mapKeyString, "Name") );

		csTurretController.GetTurretController().mTowerAnim = mBackGroundObj.GetComponent<csMapObjController>().mTurretAnim;
		csTurretController.GetTurretController().mCreateTransform = mBackGroundObj.GetComponent<csMapObjController>().mTurretTransform;
		csTurretController.GetTurretController().TurrentInit();

		OunceRefresh();

		RadioActiveRefresh();
		if ( _dungeon == true ) {
			mJunkCreateState = false;

			mDisableObj.SetActive ( false );

			for (int i = 0; i < mFooterCover.Count; i++) {
				mFooterCover[i].SetActive( true );
			}

			mMenuButton.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName ( "Ui_Icon_Back2" );

			mEnableObj.SetActive ( true );

			mDungeonTime.text = "01:00";
			mDungeonHp.fillAmount = 1;

			DungeonSetting();
		}
	}

	public void MapBgmSetting () {
		string mapKeyString = csGameInfoController.GetGameInfoController().GetCurrentMapKey();

		csSoundDelegater.PlayBGM (mapKeyString);
	}

	/// <summary>
	/// RA = (int)(ounce ^ RAValue1) + RAValue2, read from the Ounce table row for the current map
	/// key. For ounce 4 with RAValue1 2 and RAValue2 10, that is 16 + 10 = 26. The tongs are
	/// refreshed after the value changes and before the labels are updated.
	/// </summary>
	public void RadioActiveRefresh () {
		int currentOunceRa = int.Parse( csGameInfoController.GetGameInfoController().GetCurrentOunce() );

		string mapKey = csGameInfoController.GetGameInfoController().GetCurrentMapKey();


		Dictionary<string, string> info = csTableManager.GetInstance().GetTableDictionary ( csTableManager.TableKey_DicType.TableKey_DicType_Ounce, mapKey );

		mRAvalue = (int)Mathf.Pow ( (float)currentOunceRa, float.Parse ( info["RAValue1"] )) + int.Parse ( info["RAValue2"] );
		csPlayGameController.GetPlayGameController().mTongsController.TongsRefresh();
		mRAText.text = mRAvalue.ToString ();
		mRARightText.text = mRAvalue.ToString ();
	}
}
