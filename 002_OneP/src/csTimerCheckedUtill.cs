/*
 * Keeps a game clock that starts from an integer server time and advances by local real time, and
 * runs the game's timed features from it: energy refills, two counted shop devices, three
 * server-checked shop devices, two buffs with cooldowns, a daily energy zone and a day/night
 * toggle. GetTimerUtill creates the single instance on demand, and that instance survives scene
 * loads. Until the server time arrives, the instance only retries the fetch; once the time
 * arrives, InitData restores saved timers from csPlayerSecure. When a tick sees at least mTime
 * seconds pass, Update adds the whole seconds to the clock and to each running counter, then saves
 * the state as "Time_"-prefixed strings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;

public class csTimerCheckedUtill : MonoBehaviour {
	
	/// <summary>
	/// Minimum real seconds between ticks once the clock is running.
	/// </summary>
	public float					mTime = 1.0f;
	/// <summary>
	/// Seconds between server-time fetch retries while mUpdate is false.
	/// </summary>
	public float					mGetServerTime = 30.0f;

	/// <summary>
	/// The energy countdown texts. Update copies them from the play controller while they are still
	/// null.
	/// </summary>
	public UnityEngine.UI.Text		mEnergyTime;
	public UnityEngine.UI.Text		mRightEnergyTime;
	/// <summary>
	/// The clock in seconds. Zero means the server value has not arrived, and GetTimeFormServer
	/// accepts a reply only while it is zero.
	/// </summary>
	public int						mServerTime = 0;
	/// <summary>
	/// Set once the server time is parsed. It switches Update from retry mode to tick mode.
	/// </summary>
	public bool						mUpdate = false;
	/// <summary>
	/// realtimeSinceStartup at the last tick or fetch. Each tick measures its elapsed time from
	/// here.
	/// </summary>
	public float					mUpdateTime = 0.0f;
	/// <summary>
	/// Set when the app pauses with the clock running. A tick or GetTime clears it.
	/// </summary>
	public bool						mPause = false;
	
	/// <summary>
	/// Seconds per refilled energy point.
	/// </summary>
	private int						mEnergyEndValue = 120;
	/// <summary>
	/// Clock value at which the next energy point is due. Zero means no refill is pending.
	/// </summary>
	private int						mEnergyEndTime = 0;
	/// <summary>
	/// True while a refill countdown is armed. Update grants energy only while this is set.
	/// </summary>
	private bool					mEnergyRefreshState = false;

	/// <summary>
	/// Device 0 counts elapsed seconds up to mShopDevice_0_EndTIme (900); the counter is saved each
	/// tick.
	/// </summary>
	private bool					mShopDevice_0_State = false;
	private int						mShopDevice_0_IngTIme = 0;
	private int						mShopDevice_0_EndTIme = 900;
	
	/// <summary>
	/// Device 1 works like device 0 but ends at 1800 seconds.
	/// </summary>
	private bool					mShopDevice_1_State = false;
	private int						mShopDevice_1_IngTIme = 0;
	private int						mShopDevice_1_EndTime = 1800;

	/// <summary>
	/// Server-tracked device flags. While any is true, Update rechecks that device with the server
	/// every 60 seconds.
	/// </summary>
	private bool					mShopDevice_0_ServerState = false;
	private bool					mShopDevice_1_ServerState = false;
	private bool					mShopDevice_2_ServerState = false;
	public UnityEngine.UI.Image		mCctvImage;
	public UnityEngine.UI.Image		mRightCctvImage;
	/// <summary>
	/// Seconds accumulated toward the next 60-second server recheck.
	/// </summary>
	private int						mServerCheckTime = 0;

	/// <summary>
	/// Buff 0 is active for 7200 seconds; its cooldown starts at the same moment and lasts 10800
	/// seconds.
	/// </summary>
	private bool					mBuff_0_State = false;
	private int						mBuff_0_IngTime = 0;
	private int						mBuff_0_EndTime = 7200;
	private bool					mBuff_0_CoolState = false;
	private int						mBuff_0_CoolITimeIng = 0;
	private int						mBuff_0_CoolTime = 10800;

	/// <summary>
	/// Buff 1 is active for 3600 seconds, with a 5400-second cooldown.
	/// </summary>
	private bool					mBuff_1_State = false;
	private int						mBuff_1_IngTime = 0;
	private int						mBuff_1_EndTime = 3600;
	private bool					mBuff_1_CoolState = false;
	private int						mBuff_1_CoolITimeIng = 0;
	private int						mBuff_1_CoolTime = 5400;

	/// <summary>
	/// "Y" means the zone is active and "W" means it is waiting for the next window; both count
	/// down mEnergyZoneRemainingTime. "End" follows expiry. The field is empty until a schedule is
	/// set.
	/// </summary>
	private string					mEnergyZoneState = string.Empty;
	private int						mEnergyZoneRemainingTime = 0;

	/// <summary>
	/// mDayStart enables the day/night countdown; mDayState holds the current phase.
	/// </summary>
	private bool					mDayStart = false;
	private bool					mDayState = false;
	private int						mDayRemainingTime = 0;

	public static csTimerCheckedUtill _instance = null;
	/// <summary>
	/// Stays true until InitData runs with a play controller present. GetTimeFormServer calls
	/// InitData only while this is true.
	/// </summary>
	private bool mInitData = true;

	/// <summary>
	/// Keeps this object alive across scene loads so the clock keeps running.
	/// </summary>
	void Awake() 
	{
		DontDestroyOnLoad(transform.gameObject); 
	}
	
	/// <summary>
	/// Creates the timer object on first use and starts the server-time fetch for it. _instance is
	/// assigned only here.
	/// </summary>
	public static csTimerCheckedUtill GetTimerUtill()
	{
		if( _instance == null )
		{
			GameObject obj = new GameObject("TimerCheckedUtill");
			obj.AddComponent<csTimerCheckedUtill>();
			_instance = obj.GetComponent<csTimerCheckedUtill>();
			// A newly added component still has mUpdate false, so this starts the first fetch.
			if (_instance.mUpdate == false)
			{
				_instance.GetServerTime();
			}
		}
		
		return _instance;
	}

	/// <summary>
	/// Needs the play controller. Without it, nothing is restored and mInitData stays true.
	/// </summary>
	public void InitData()
	{
		if (csPlayGameController.GetPlayGameController() != null)
		{
			this.mInitData = false;
			string data = csPlayerSecure.GetInstance().GetString("EnergyEndTime");
			// Values are stored as "Time_<seconds>". A missing value becomes "0" so int.Parse does
			// not fail on an empty string.
			data = data.Replace("Time_", string.Empty);

			if (data == string.Empty)
			{
				data = "0";
			}

			this.mEnergyEndTime = int.Parse(data);
			int maxEnergy;
			int currentEnergy;
			int currentTme;
			int addCount;
			int refilledEnergy;

			// A zero end time means no refill was pending when the game was saved.
			if ( this.mEnergyEndTime > 0 )
			{
				// If the due time passed while the game was away, offline refills are granted.
				// Otherwise the countdown resumes.
				if (this.mServerTime > this.mEnergyEndTime)
				{
					maxEnergy = int.Parse(csPlayGameController.GetPlayGameController().GetMaxEnergy());
					currentEnergy = int.Parse(csPlayGameController.GetPlayGameController().GetCurrentEnergy());

					if (maxEnergy > currentEnergy)
					{
						// Grants the energy due at the saved end time and one more per full
						// mEnergyEndValue (120 s) elapsed past it; the next is due the rest of the
						// interval from now. For example, 500 s elapsed gives addCount 5 and the
						// next in 100 s.
						currentTme = this.mServerTime - this.mEnergyEndTime;
						addCount = currentTme / this.mEnergyEndValue + 1;
						currentTme -= this.mEnergyEndValue * (addCount - 1);

						this.mEnergyEndTime = this.mServerTime + this.mEnergyEndValue - currentTme;
						this.mEnergyRefreshState = true;
						
						refilledEnergy = currentEnergy + addCount;
						// Clamps the grant so energy never passes max. With max 10, current 8 and
						// addCount 4, refilledEnergy is 12, so only 2 are added.
						if (maxEnergy < refilledEnergy)
						{
							addCount = maxEnergy - currentEnergy;
						}
						
						// Saves the new due time before energy is added.
						csPlayerSecure.GetInstance().SetString("EnergyEndTime", "Time_" + this.mEnergyEndTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
						csPlayGameController.GetPlayGameController().AddEnergy(addCount, false);
					}
					else
					{
						// At or above max energy, the countdown is cleared instead.
						csPlayerSecure.GetInstance().SetString("EnergyEndTime", "Time_0", csDataReadWriteManager.FlushState.FlushState_Default);
						this.mEnergyRefreshState = false;
						this.mEnergyEndTime = 0;
					}
				}
				else
				{
					// The due time is still ahead, so the saved countdown is re-armed.
					this.mEnergyRefreshState = true;
				}
			}
			
			// Device 0 resumes from its saved elapsed seconds. If neither timer nor server state
			// is active, it makes the same RailSpeedSetting(2) call that Update makes when device
			// 0's timer ends.
			string state = csPlayerSecure.GetInstance().GetString("ShopDevice_0_TimeState");
			if (state == "Y")
			{
				data = csPlayerSecure.GetInstance().GetString("ShopDevice_0_IngTIme").Replace("Time_", string.Empty);
				this.mShopDevice_0_IngTIme = int.Parse(data);
				this.mShopDevice_0_State = true;
			}
			else if (this.mShopDevice_0_ServerState == false)
			{
				csPlayGameController.GetPlayGameController().mUiRightController.RailSpeedSetting(2);
			}
			
			state = csPlayerSecure.GetInstance().GetString("ShopDevice_1_TimeState");
			if (state == "Y")
			{
				data = csPlayerSecure.GetInstance().GetString("ShopDevice_1_IngTIme").Replace("Time_", string.Empty);
				this.mShopDevice_1_IngTIme = int.Parse(data);
				this.mShopDevice_1_State = true;
			}
			
			// If a server device was saved as active, each one is rechecked. Devices 0 and 1 are
			// rechecked only when their local timer is not running; device 2 is always rechecked.
			string serverState = csPlayerSecure.GetInstance().GetString("ShopDeviceServerState");
			if (serverState == "Y")
			{
				if (this.mShopDevice_0_State == false )
				{
					this.ShopDeviceCheck("ShopDevice_0");
				}
				
				if (this.mShopDevice_1_State == false )
				{
					this.ShopDeviceCheck("ShopDevice_1");
				}
				
				this.ShopDeviceCheck("ShopDevice_2");
			}
			
			// Rebuilds elapsed seconds from saved start times. A missing or zero start time is
			// replaced with now, so counting restarts at zero. For example, a start of 1000 and a
			// clock of 4600 give an IngTime of 3600, which leaves 3600 of the 7200 seconds.
			string state1 = csPlayerSecure.GetInstance().GetString("Buff_0");
			if (state1 == "Y")
			{
				this.mBuff_0_State = true;
				
				// A saved cooldown is restored only when the buff itself is saved as active.
				string coolState = csPlayerSecure.GetInstance().GetString("Buff_0_CoolState");
				if (coolState == "Y")
				{
					this.mBuff_0_CoolState = true;

					string startTime = csPlayerSecure.GetInstance().GetString("Buff_CoolStartTime_0").Replace("Time_", string.Empty);
					if (startTime == string.Empty)
					{
						startTime = "0";
					}

					int value = int.Parse(startTime);
					if( value == 0 )
					{
						csPlayerSecure.GetInstance().SetString("Buff_CoolStartTime_0", "Time_" + mServerTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
						this.mBuff_0_CoolITimeIng = 0;
					}
					else
					{
						this.mBuff_0_CoolITimeIng = this.mServerTime - value;
					}
				}
				
				string start = csPlayerSecure.GetInstance().GetString("Buff_StartTime_0").Replace("Time_", string.Empty);
				if (start == string.Empty)
				{
					start = "0";
				}

				int value1 = int.Parse(start);
				if (value1 == 0)
				{
					csPlayerSecure.GetInstance().SetString("Buff_StartTime_0", "Time_" + mServerTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
					this.mBuff_0_IngTime = 0;
				}
				else
				{
					this.mBuff_0_IngTime = this.mServerTime - value1;
				}

				csPlayGameController.GetPlayGameController().BuffImageChange("0", true);
			}
			else
			{
				csPlayGameController.GetPlayGameController().BuffImageChange("0", false);
			}
			
			// Same restore as buff 0, using the buff 1 keys and fields.
			state1 = csPlayerSecure.GetInstance().GetString("Buff_1");
			if (state1 == "Y")
			{
				this.mBuff_1_State = true;
				
				string coolState = csPlayerSecure.GetInstance().GetString("Buff_1_CoolState");
				if (coolState == "Y")
				{
					this.mBuff_1_CoolState = true;
					string startTime = csPlayerSecure.GetInstance().GetString("Buff_CoolStartTime_1").Replace("Time_", string.Empty);
					if (startTime == string.Empty)
					{
						startTime = "0";
					}

					int value = int.Parse(startTime);
					if (value == 0)
					{
						csPlayerSecure.GetInstance().SetString("Buff_CoolStartTime_1", "Time_" + mServerTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
						this.mBuff_1_CoolITimeIng = 0;
					}
					else
					{
						this.mBuff_1_CoolITimeIng = this.mServerTime - value;
					}
				}
				
				string start = csPlayerSecure.GetInstance().GetString("Buff_StartTime_1").Replace("Time_", string.Empty);
				if (start == string.Empty)
				{
					start = "0";
				}

				int value1 = int.Parse(start);
				if (value1 == 0)
				{
					csPlayerSecure.GetInstance().SetString("Buff_StartTime_1", "Time_" + mServerTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
					this.mBuff_1_IngTime = 0;
				}
				else
				{
					this.mBuff_1_IngTime = this.mServerTime - value1;
				}
				
				csPlayGameController.GetPlayGameController().BuffImageChange("1", true);
			}
			else
			{
				csPlayGameController.GetPlayGameController().BuffImageChange("1", false);
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Tick mode runs once the server time is known.
		if (this.mUpdate == true)
		{
			// The UI references are picked up lazily because the play controller may not exist
			// yet.
			if (this.mEnergyTime == null)
			{
				if (csPlayGameController.GetPlayGameController() != null)
				{	
					this.mEnergyTime = csPlayGameController.GetPlayGameController().mEnergyTime;
					this.mRightEnergyTime = csPlayGameController.GetPlayGameController().mRightEnergyTime;
					this.mCctvImage = csPlayGameController.GetPlayGameController().mCctvImage;
					this.mRightCctvImage = csPlayGameController.GetPlayGameController().mRightCctvImage;
				}
			}
			
			// Only whole seconds are added, and mUpdateTime resets to now, so a 1.7 s gap adds 1
			// and the 0.7 s is not carried over.
			float currentTime = Time.realtimeSinceStartup - this.mUpdateTime;
			
			if (currentTime >= this.mTime)
			{
				mPause = false;
				mServerTime += (int)currentTime;

				csPlayerSecure.GetInstance().SetString("ServerTime", "Time_" + mServerTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
				mUpdateTime = Time.realtimeSinceStartup;

				// When the due time is reached with a refill armed, EnergyAdd grants energy and
				// clears the armed flag. No further refill follows until CheckEnergyAdd arms one
				// again.
				if ( mServerTime >= mEnergyEndTime && mEnergyRefreshState == true)
				{
					if( this.mEnergyTime != null)
					{
						this.mEnergyTime.gameObject.SetActive(false);
						this.mRightEnergyTime.gameObject.SetActive(false);
					}

					if( csPlayGameController.GetPlayGameController() != null)
					{	
						this.EnergyAdd();
					}
				}
				else
				{
					if( this.mEnergyTime != null)
					{
						if (mEnergyEndTime > 0)
						{
							this.mEnergyTime.gameObject.SetActive(true);
							this.mRightEnergyTime.gameObject.SetActive(true);
						}
						else
						{
							this.mEnergyTime.gameObject.SetActive(false);
							this.mRightEnergyTime.gameObject.SetActive(false);
						}

						// Shows the remaining seconds as minutes and seconds; for example, 95
						// seconds shows "01:35".
						int time = mEnergyEndTime - mServerTime;
						int i_m = time / 60;
						int i_s = time % 60;
						mEnergyTime.text = string.Format("{0,2:00}:{1,2:00}", i_m, i_s);
						mRightEnergyTime.text = string.Format("{0,2:00}:{1,2:00}", i_m, i_s);
					}
				}

				// Device 0 counts up by the tick's seconds. At 900 its saved time-state and device
				// keys become "N".
				if (this.mShopDevice_0_State == true)
				{
					this.mShopDevice_0_IngTIme += (int)currentTime;
					csPlayerSecure.GetInstance().SetString("ShopDevice_0_IngTIme", "Time_" + mShopDevice_0_IngTIme.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
					if (this.mShopDevice_0_IngTIme >= this.mShopDevice_0_EndTIme)
					{
						csPlayerSecure.GetInstance().SetString("ShopDevice_0_TimeState", "N", csDataReadWriteManager.FlushState.FlushState_Default);
						csPlayerSecure.GetInstance().SetString("ShopDevice_0", "N", csDataReadWriteManager.FlushState.FlushState_Default);
						if (this.mShopDevice_0_ServerState == false)
						{
							csPlayGameController.GetPlayGameController().mUiRightController.RailSpeedSetting(2);
						}					
					}
				}
				
				if (this.mShopDevice_1_State == true)
				{
					this.mShopDevice_1_IngTIme += (int)currentTime;
					csPlayerSecure.GetInstance().SetString("ShopDevice_1_IngTIme", "Time_" + mShopDevice_1_IngTIme.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
					if (this.mShopDevice_1_IngTIme >= this.mShopDevice_1_EndTime)
					{
						csPlayerSecure.GetInstance().SetString("ShopDevice_1_TimeState", "N", csDataReadWriteManager.FlushState.FlushState_Default);
						csPlayerSecure.GetInstance().SetString("ShopDevice_1", "N", csDataReadWriteManager.FlushState.FlushState_Default);
					}
				}
				
				// Server-tracked devices are rechecked once at least 60 seconds have accumulated.
				if (this.mShopDevice_0_ServerState == true  || this.mShopDevice_1_ServerState == true || this.mShopDevice_2_ServerState == true )
				{
					this.mServerCheckTime += (int)currentTime;
					if (this.mServerCheckTime >= 60)
					{
						this.mServerCheckTime = 0;
						if (this.mShopDevice_0_ServerState == true)
						{
							this.ShopDeviceCheck("ShopDevice_0");
						}
						
						if (this.mShopDevice_1_ServerState == true)
						{
							this.ShopDeviceCheck("ShopDevice_1");
						}
						if (this.mShopDevice_2_ServerState == true)
						{
							this.ShopDeviceCheck("ShopDevice_2");
						}
					}
				}

				// The active time and the cooldown run independently. The buff ends first, and the
				// cooldown can end later.
				if (this.mBuff_0_State == true)
				{
					this.mBuff_0_IngTime += (int)currentTime;
					if (this.mBuff_0_IngTime >= this.mBuff_0_EndTime)
					{
						this.mBuff_0_State = false;
						this.mBuff_0_IngTime = 0;
						csPlayerSecure.GetInstance().SetString("Buff_0", "N", csDataReadWriteManager.FlushState.FlushState_Default);

						csPlayGameController instance = csPlayGameController.GetPlayGameController();
						if (instance)
						{
							instance.BuffImageChange("0", false);
						}
					}
				}
				
				if (this.mBuff_0_CoolState == true)
				{
					this.mBuff_0_CoolITimeIng += (int)currentTime;
					if ( this.mBuff_0_CoolITimeIng >= this.mBuff_0_CoolTime )
					{
						this.mBuff_0_CoolITimeIng = 0;
						this.mBuff_0_CoolState = false;
						csPlayerSecure.GetInstance().SetString("Buff_0_CoolState", "N", csDataReadWriteManager.FlushState.FlushState_Default);
					}
				}
				
				if (this.mBuff_1_State == true)
				{
					this.mBuff_1_IngTime += (int)currentTime;
					if (this.mBuff_1_IngTime >= this.mBuff_1_EndTime)
					{
						this.mBuff_1_State = false;
						this.mBuff_1_IngTime = 0;
						csPlayerSecure.GetInstance().SetString("Buff_1", "N", csDataReadWriteManager.FlushState.FlushState_Default);

						csPlayGameController instance = csPlayGameController.GetPlayGameController();
						if (instance)
						{
							instance.BuffImageChange("1", false);
						}
					}
				}
				
				if (this.mBuff_1_CoolState == true)
				{
					this.mBuff_1_CoolITimeIng += (int)currentTime;
					if ( this.mBuff_1_CoolITimeIng >= this.mBuff_1_CoolTime )
					{
						this.mBuff_1_CoolITimeIng = 0;
						this.mBuff_1_CoolState = false;
						csPlayerSecure.GetInstance().SetString("Buff_1_CoolState", "N", csDataReadWriteManager.FlushState.FlushState_Default);
					}
				}

				// The countdown runs in both the active and waiting states. At zero, the saved
				// zone is cleared and OneDayDataSetting is asked for the next schedule.
				if (this.mEnergyZoneState == "Y" || this.mEnergyZoneState == "W")
				{
					this.mEnergyZoneRemainingTime -= (int)currentTime;
					if (this.mEnergyZoneRemainingTime <= 0)
					{
						csPlayerSecure.GetInstance().SetString("EnergyZoneMap", string.Empty, csDataReadWriteManager.FlushState.FlushState_Default);
						csPlayerSecure.GetInstance().SetString("EnergyZoneOunce", string.Empty, csDataReadWriteManager.FlushState.FlushState_Default);
						csPlayerSecure.GetInstance().SetString("EnergyZoneState", "N", csDataReadWriteManager.FlushState.FlushState_Default);
						this.mEnergyZoneState = "End";
						OneDayDataSetting();
					}
				}

				// Each time the countdown reaches zero the phase flips and the next phase lasts
				// 1800 seconds. The popup appears only when the camera state is "C", the game is
				// not paused (timeScale above 0) and no popup is open.
				if (this.mDayStart == true)
				{
					this.mDayRemainingTime -= (int)currentTime;
					if (this.mDayRemainingTime <= 0)
					{
						this.mDayState = !this.mDayState;
						this.mDayRemainingTime = 1800;
						
						if (csPlayGameController.GetPlayGameController() != null)
						{
							if (csPlayGameController.GetPlayGameController().mCameraPosState == "C" && Time.timeScale > 0 && csPlayGameController.GetPlayGameController().mPopupController.mCurrentPopup == null)
							{
								csPlayGameController.GetPlayGameController().ButtonActionDayPopup();
							}
							
							string imgName = string.Empty;
							if (this.mDayState == true)
							{
								imgName = "Ui_Icon_Day_On";
							}
							else
							{
								imgName = "Ui_Icon_Night_On";
							}
							
							csPlayGameController.GetPlayGameController().mDayIcon.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(imgName);
							csPlayGameController.GetPlayGameController().mRightDayIcon.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(imgName);
						}
					}
				}
			}
		}
		else 
		{
			// Retry mode: the fetch repeats every mGetServerTime seconds until a time is accepted.
			float currentTime = Time.realtimeSinceStartup - this.mUpdateTime;
			if (currentTime >= this.mGetServerTime)
			{
				mUpdateTime = Time.realtimeSinceStartup;
				this.GetServerTime();
			}
		}
	}

	/// <summary>
	/// Asks the server about one device through DayItemGet. On success, the device's saved flag and
	/// server state are cleared and its effect is undone (rail speed, the "Ui_CCTV2" sprite, or
	/// removal of Robo_24). On failure, the server state is set.
	/// </summary>
	private void ShopDeviceCheck( string _type )
	{
		csSolrofenHttpManager.GetInstance().DayItemGet( _type, (string _status, Valvivel.JSON.JSONObject _json, bool _isSuccess) =>
		{
			if( _isSuccess == true )
			{
				csPlayerSecure.GetInstance().SetString(_type, "N", csDataReadWriteManager.FlushState.FlushState_Default);

				if( _type == "ShopDevice_0")
				{
					this.mShopDevice_0_ServerState = false;
					if (this.mShopDevice_0_State == false)
					{
						csPlayGameController.GetPlayGameController().mUiRightController.RailSpeedSetting(2);
					}
				}
				else if( _type == "ShopDevice_1")
				{
					this.mShopDevice_1_ServerState = false;
					if( mCctvImage != null )
					{
						mCctvImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_CCTV2");
						mRightCctvImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_CCTV2");
					}
				}
				else if( _type == "ShopDevice_2")
				{
					Debug.Log("ShopDevice_2 === False");
					this.mShopDevice_2_ServerState = false;
					// Returns the first robot keyed "Robo_24" to its slot, then removes that
					// robot's info.
					if (csGameInfoController.GetGameInfoController().GetRobotInfo("Robo_24") != null)
					{
						Debug.Log("RobotInfo Delete");
						List<GameObject> robots = csRobotController.GetRobotController().mRobotContainer;
						for (int i = 0; i < robots.Count; i++)
						{
							csRobotBase robot = robots[i].GetComponent<csRobotBase>();
							if (robot.mRobotKey == "Robo_24")
							{
								robot.RobotToSlot();
								break;
							}
						}

						csGameInfoController.GetGameInfoController().RemoveRobotInfo("Robo_24");
					}
				}

				// Once all three devices are cleared, the saved flag becomes "N", so InitData
				// skips rechecks after a restart.
				if (this.mShopDevice_0_ServerState == false && this.mShopDevice_1_ServerState == false && this.mShopDevice_2_ServerState == false)
				{
					csPlayerSecure.GetInstance().SetString("ShopDeviceServerState", "N", csDataReadWriteManager.FlushState.FlushState_Default);
				}
			}
			else
			{
				// Device 0 is marked active only when the failure reply has a "result" field.
				// Devices 1 and 2 are marked on any failure.
				if( _type == "ShopDevice_0")
				{
					if (_json.HasField("result"))
					{
						Debug.Log("ShopDevice_0 === True");
						this.mShopDevice_0_ServerState = true;
					}
				}
				else if( _type == "ShopDevice_1")
				{
					Debug.Log("ShopDevice_1 === True");
					this.mShopDevice_1_ServerState = true;
					if( mCctvImage != null )
					{
						mCctvImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_CCTV");
						mRightCctvImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_CCTV");
					}
				}
				else if( _type == "ShopDevice_2")
				{
					Debug.Log("ShopDevice_2 === True");
					this.mShopDevice_2_ServerState = true;
				}
			}
		});
	}

	/// <summary>
	/// Switches the device on (its ShopDevice_ key "Y") and restarts the local timer from zero and
	/// saves it, so a restart resumes from here.
	/// </summary>
	public void ShopDeviceStart( int _index )
	{
		csPlayerSecure.GetInstance().SetString("ShopDevice_" + _index, "Y", csDataReadWriteManager.FlushState.FlushState_Default);
		if( _index == 0)
		{
			this.mShopDevice_0_IngTIme = 0;
			csPlayerSecure.GetInstance().SetString("ShopDevice_0_IngTIme", "Time_0", csDataReadWriteManager.FlushState.FlushState_Default);
			csPlayerSecure.GetInstance().SetString("ShopDevice_0_TimeState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
			this.mShopDevice_0_State = true;
		}
		else if( _index == 1)
		{
			this.mShopDevice_1_IngTIme = 0;
			csPlayerSecure.GetInstance().SetString("ShopDevice_1_IngTIme", "Time_0", csDataReadWriteManager.FlushState.FlushState_Default);
			csPlayerSecure.GetInstance().SetString("ShopDevice_1_TimeState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
			this.mShopDevice_1_State = true;
			// Sets the same "Ui_CCTV" sprite that ShopDeviceServerStart uses. ShopDeviceCheck
			// switches it to "Ui_CCTV2" on success.
			if( mCctvImage != null )
			{
				mCctvImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_CCTV");
				mRightCctvImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_CCTV");
			}
		}
	}

	/// <summary>
	/// Marks a device as server-tracked so Update polls it every 60 seconds. Device 2 also creates
	/// Robo_24 with default values if it is not owned. The saved "Y" flag makes InitData recheck
	/// the device after a restart.
	/// </summary>
	public void ShopDeviceServerStart(int _index)
	{
		if( _index == 0)
		{
			this.mShopDevice_0_ServerState = true;
		}
		else if( _index == 1)
		{
			this.mShopDevice_1_ServerState = true;
			if( mCctvImage != null )
			{
				mCctvImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_CCTV");
				mRightCctvImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_CCTV");
			}
		}
		else if( _index == 2)
		{
			this.mShopDevice_2_ServerState = true;
			if (csGameInfoController.GetGameInfoController().GetRobotInfo("Robo_24") == null)
			{
				Dictionary<string, string> savedata = new Dictionary<string, string>();
				savedata.Add("Key", "Robo_24");
				savedata.Add("Level", "0");
				savedata.Add("AddSkillKey", "None");
				savedata.Add("Grade", "A");
				savedata.Add("Origin", "A");
				savedata.Add("BattleState", "N");
				savedata.Add("RefresehTime", "0");
				savedata.Add("BrokenState", "N");
				savedata.Add("Count", "0");
				savedata.Add("Equip_1", "N");
				savedata.Add("Equip_2", "N");
				savedata.Add("Equip_3", "N");
				savedata.Add("Equip_4", "N");
				savedata.Add("Equip_5", "N");
				csGameInfoController.GetGameInfoController().SaveCreateRobotInfo(savedata, true);
			}
		}

		csPlayerSecure.GetInstance().SetString("ShopDeviceServerState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
	}

	/// <summary>
	/// Reports reachability only: true for carrier data or local network, false otherwise. No ping
	/// is sent.
	/// </summary>
	public bool CheckNetwork()
	{
		bool isPingSuccess;

		switch (Application.internetReachability) 
		{
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			isPingSuccess = true;
			break;
			
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			isPingSuccess = true;
			break;
			
		default:
			isPingSuccess = false;
			break;
		}

		return isPingSuccess;
	}

	public void GetServerTime()
	{
		StartCoroutine(GetTimeFormServer());
	}
	
	/// <summary>
	/// Fetches a plain integer body. The reply is used only when the body is non-empty and the
	/// clock is still zero, so a later fetch never overwrites a running clock. A non-numeric body
	/// makes int.Parse throw before mUpdate is set.
	/// </summary>
	public IEnumerator GetTimeFormServer()
	{
		WWW www = new WWW("http://gamedb1.example/project/api/checkusertime.php");
		
		yield return www;
		
		if(www.text != string.Empty && mServerTime == 0 )
		{
			string result = www.text;
			Debug.Log("ServerTimeGet ======= " + result);
			this.mServerTime = int.Parse(result);
			this.mUpdate = true;
			// With the clock known, the day's energy zone countdown starts.
			OneDayDataSetting();

			// InitData runs here only if it has not already restored state.
			if( this.mInitData == true   )
			{
				this.InitData();
			}
		}
	}
	
	// 해당 게임을 task 에서 강제시에 실행되는 이벤트
	void OnApplicationPause(bool _pause) 
	{
		// The pause is recorded only once the clock is running. On resume, GetTime catches up the
		// elapsed time.
		if (_pause)
		{
			if (mUpdate == true)
			{
				mPause = true;
			}
		}
		else
		{
			if (mPause == true )
			{
				GetTime();
			}
		}
	}

	/// <summary>
	/// Returns the clock. If a pause is pending, it first adds the whole real seconds elapsed since
	/// the last tick, provided at least mTime passed.
	/// </summary>
	public int GetTime()
	{
		if (mPause == true && mUpdate == true)
		{
			mPause = false;

			float currentTime = Time.realtimeSinceStartup - this.mUpdateTime;
			Debug.Log(currentTime);
			if (currentTime >= this.mTime)
			{
				mServerTime += (int)currentTime;
				csPlayerSecure.GetInstance().SetString("ServerTime", "Time_" + mServerTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
				mUpdateTime = Time.realtimeSinceStartup;
			}
		}

		return this.mServerTime;
	}

	/// <summary>
	/// Acts only while no refill is armed. Below max energy, it reuses a positive saved due time or
	/// schedules now plus 120 seconds. At max energy, it clears the countdown, but only if the play
	/// controller exists.
	/// </summary>
	public void CheckEnergyAdd( int _current, int _max )
	{
			
		if (this.mEnergyRefreshState == false)
		{
			if (_current < _max)
			{
				if (this.mEnergyRefreshState == false)
				{
					this.mEnergyRefreshState = true;

					string data = csPlayerSecure.GetInstance().GetString("EnergyEndTime");
					data = data.Replace("Time_", string.Empty);
					if (data == string.Empty)
					{
						data = "0";
					}

					this.mEnergyEndTime = int.Parse(data);
					if (this.mEnergyEndTime <= 0)
					{
						this.mEnergyEndTime = mServerTime + this.mEnergyEndValue;
						csPlayerSecure.GetInstance().SetString("EnergyEndTime", "Time_" + this.mEnergyEndTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
					}
				}
			}
			else
			{
				if (csPlayGameController.GetPlayGameController())
				{
					csPlayerSecure.GetInstance().SetString("EnergyEndTime", "Time_0", csDataReadWriteManager.FlushState.FlushState_Default);
					this.mEnergyRefreshState = false;
					this.mEnergyEndTime = 0;
					
					if( this.mEnergyTime != null)
					{
						this.mEnergyTime.gameObject.SetActive(false);
						this.mRightEnergyTime.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Grants 1 energy, or 2 while buff 0 is active, and clears the saved due time. The next refill
	/// waits for CheckEnergyAdd to arm it.
	/// </summary>
	private void EnergyAdd()
	{
		this.mEnergyRefreshState = false;
		csPlayerSecure.GetInstance().SetString("EnergyEndTime", "Time_0", csDataReadWriteManager.FlushState.FlushState_Default);

		int iResult = 1;
		if (this.mBuff_0_State == true)
		{
			iResult *= 2;
		}

		csPlayGameController.GetPlayGameController().AddEnergy(iResult, false);
	}

	/// <summary>
	/// Returns the remaining cooldown as minutes and seconds, floored at zero. An unknown type
	/// gives "00:00". For example, 10800 minus 3600 elapsed gives "120:00".
	/// </summary>
	public string BuffTimeTextGet(string _type)
	{
		int result = 0;
		if (_type == "0")
		{
			result = this.mBuff_0_CoolTime - this.mBuff_0_CoolITimeIng;
		}
		else if (_type == "1")
		{
			result = this.mBuff_1_CoolTime - this.mBuff_1_CoolITimeIng;
		}

		if (result <= 0)
		{
			result = 0;
		}
		
		int time = result;
		int i_m = time / 60;
		int i_s = time % 60;
		string strResult = string.Format("{0,2:00}:{1,2:00}", i_m, i_s);

		return strResult;
	}

	/// <summary>
	/// Any type other than "0" reads buff 1.
	/// </summary>
	public bool GetBuffState(string _type)
	{
		if (_type == "0")
		{
			return this.mBuff_0_State;
		}
		else
		{
			return this.mBuff_1_State;
		}
	}

	public bool GetBuffCoolState(string _type)
	{
		return _type == "0" ? this.mBuff_0_CoolState : this.mBuff_1_CoolState;
	}

	/// <summary>
	/// Starts the buff and its cooldown together at the current clock and saves both start times,
	/// which InitData uses to rebuild elapsed time.
	/// </summary>
	public void SetBuffState(string _type)
	{
		if (_type == "0")
		{
			csPlayerSecure.GetInstance().SetString("Buff_StartTime_0", "Time_" + mServerTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
			csPlayerSecure.GetInstance().SetString("Buff_CoolStartTime_0", "Time_" + mServerTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);

			this.mBuff_0_CoolState = true;
			this.mBuff_0_CoolITimeIng = 0;

			this.mBuff_0_State = true;
			this.mBuff_0_IngTime = 0;

			csPlayGameController.GetPlayGameController().BuffImageChange("0", true);
		}
		else if (_type == "1")
		{
			csPlayerSecure.GetInstance().SetString("Buff_StartTime_1", "Time_" + mServerTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
			csPlayerSecure.GetInstance().SetString("Buff_CoolStartTime_1", "Time_" + mServerTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
			
			this.mBuff_1_CoolState = true;
			this.mBuff_1_CoolITimeIng = 0;

			this.mBuff_1_State = true;
			this.mBuff_1_IngTime = 0;
			
			csPlayGameController.GetPlayGameController().BuffImageChange("1", true);
		}
	}

	/// <summary>
	/// "Y" marks the zone as active for _time seconds.
	/// </summary>
	public void EnergyZoneStart( int _time )
	{
		this.mEnergyZoneRemainingTime = _time;
		this.mEnergyZoneState = "Y";
	}

	/// <summary>
	/// "W" marks the wait until the next zone window.
	/// </summary>
	public void EnergyZoneWaitStart( int _time)
	{
		this.mEnergyZoneRemainingTime = _time;
		this.mEnergyZoneState = "W";
	}

	public string EnergyZoneState()
	{
		return this.mEnergyZoneState;
	}

	/// <summary>
	/// True only while the zone is active and both the current map number and the current ounce
	/// match the saved zone. The "Map0" prefix is removed first, so "Map03" compares as "3".
	/// </summary>
	public bool EnergyZoneMapState()
	{
		if (this.mEnergyZoneState == "Y")
		{
			string mapKey = csGameInfoController.GetGameInfoController ().GetCurrentMapKey().Replace("Map0", string.Empty);
			string ounceKey = csGameInfoController.GetGameInfoController().GetCurrentOunce();
			string mapIndex = csPlayerSecure.GetInstance().GetString("EnergyZoneMap");
			string ounceIndex = csPlayerSecure.GetInstance().GetString("EnergyZoneOunce");
		
			if(mapKey == mapIndex)
			{
				if( ounceKey == ounceIndex)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Compares only the map against the saved zone map.
	/// </summary>
	public bool EnergyZoneMap( string _index )
	{
		string mapIndex = csPlayerSecure.GetInstance().GetString("EnergyZoneMap");

		if(_index == mapIndex)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// True when the saved ounce index does not exceed the given map's max ounce.
	/// </summary>
	public bool EnergyZoneOunce(string _index)
	{
		int maxOunce = csGameInfoController.GetGameInfoController().GetMaxOunce("Map0" + _index);
		int ounceIndex = int.Parse(csPlayerSecure.GetInstance().GetString("EnergyZoneOunce"));

		if (maxOunce >= ounceIndex)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// On a new server date, the login reward and zone state are reset. The zone is then scheduled
	/// from the server time. Hours 12 and 18 open a zone once per saved state; if that window was
	/// already used, nothing is scheduled. For example, 09:20 gives (11-9)*3600+40*60 = 9600 s of
	/// waiting, until 12:00; 19:30 waits 16.5 hours, until 12:00 the next day.
	/// </summary>
	private void OneDayDataSetting()
	{
		csSolrofenHttpManager.GetInstance().GetServerDate((Valvivel.JSON.JSONObject _jsonResult, bool _isSuccess) =>
		{
			if (_isSuccess == true)
			{
				string date = _jsonResult.GetField("DATE").str;
				string savedata = csPlayerSecure.GetInstance().GetString("ServerDate");
				if (date != savedata)
				{
					csPlayerSecure.GetInstance().SetString("ServerDate", date, csDataReadWriteManager.FlushState.FlushState_Default);
					csPlayerSecure.GetInstance().SetString("LoginRewardState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
					csPlayerSecure.GetInstance().SetString("EnergyZoneState", "N", csDataReadWriteManager.FlushState.FlushState_Default);
				}
					
				string time = _jsonResult.GetField("TIME").str;
				string[] timeData = time.Split(':');

				int hour = int.Parse(timeData[0]);
				int minute = int.Parse(timeData[1]);
				int second = int.Parse(timeData[2]);
				string energyZoneState = csPlayerSecure.GetInstance().GetString("EnergyZoneState");
				if (hour <= 12)
				{
					if (hour == 12)
					{
						if (energyZoneState != "12")
						{
							csPlayerSecure.GetInstance().SetString("EnergyZoneState", "12", csDataReadWriteManager.FlushState.FlushState_Default);
							int addTime = this.EnergyZoneTimSetting(minute);
							this.EnergyZoneSetting(addTime);
						}
					}
					else
					{
						this.EnergyZoneRemainigTimeSetting(11, hour, minute);
					}
				}
				else if (hour <= 18)
				{
					if (hour == 18)
					{
						if (energyZoneState != "18")
						{
							csPlayerSecure.GetInstance().SetString("EnergyZoneState", "18", csDataReadWriteManager.FlushState.FlushState_Default);
							int addTime = this.EnergyZoneTimSetting(minute);
							this.EnergyZoneSetting(addTime);
						}
					}
					else
					{
						this.EnergyZoneRemainigTimeSetting(17, hour, minute);
					}
				}
				else
				{
					this.EnergyZoneRemainigTimeSetting(35, hour, minute);
				}
			}
		});
	}

	/// <summary>
	/// Seconds left in the current hour; for example, minute 15 gives 2700, so the zone ends on the
	/// hour.
	/// </summary>
	private int EnergyZoneTimSetting( int _min )
	{
		int value = 60 - _min;
		value *= 60;
		return value;
	}

	/// <summary>
	/// _subTime is the hour before the target window. For example, hour 14, minute 10 with _subTime
	/// 17 gives 3*3600+50*60 = 13800 s, until 18:00.
	/// </summary>
	private void EnergyZoneRemainigTimeSetting( int _subTime, int _hour, int _min )
	{
		int timeValue = _subTime - _hour;
		int minValue = 60 - _min;
		timeValue *= 3600;
		minValue *= 60;
		int result = timeValue + minValue;
		csTimerCheckedUtill.GetTimerUtill().EnergyZoneWaitStart(result);
	}

	/// <summary>
	/// Picks a random map from 1 to max, because Random.Range excludes the upper bound for ints.
	/// The ounce runs from 70% of the map's max up to max minus 1; for example, max 30 gives 21 to
	/// 29. A map with fewer than 20 gets the range 1 to 20.
	/// </summary>
	private void EnergyZoneSetting( int _time )
	{
		int maxMap = int.Parse(csGameInfoController.GetGameInfoController().GetMaxMapKey().Replace("Map", string.Empty));
		int mapIndex = Random.Range(1, maxMap + 1);
		int ounce = csGameInfoController.GetGameInfoController().GetMaxOunce("Map0" + mapIndex.ToString());
		int minOunce = 1;
		if (ounce < 20)
		{
			ounce = 21;
		}
		else
		{
			minOunce = (int)(ounce * 0.7f);
		}

		int ounceIndex = Random.Range(minOunce, ounce);
		csPlayerSecure.GetInstance().SetString("EnergyZoneMap", mapIndex.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
		csPlayerSecure.GetInstance().SetString("EnergyZoneOunce", ounceIndex.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
		csTimerCheckedUtill.GetTimerUtill().EnergyZoneStart(_time);
	}

	/// <summary>
	/// Starts the day/night countdown; Update flips the phase when it reaches zero.
	/// </summary>
	public void DaySetting( bool _state, int _remaining )
	{
		this.mDayState = _state;
		this.mDayRemainingTime = _remaining;
		this.mDayStart = true;
	}

	public bool GetDayState()
	{
		return mDayState;
	}

	public int GetDayRemainingTime()
	{
		return mDayRemainingTime;
	}
}
