/*
 * Runs a map selection popup with a normal and a dungeon tab, plus a per-slot mining countdown
 * component. RefreshInfo walks every map slot, reads that slot's open, mining, robot and reward
 * keys from csPlayerSecure, sets its icons, then hands the two-digit slot key to the slot's
 * csMapTime. csMapTime counts mining seconds up to a stored maximum, writes "End" when it gets
 * there, and calls back ChipStateOn. ChipStateOn rolls the slot's reward once and shows it as a
 * chip. ButtonActionGetReward pays that reward out and clears the roll flag so the next cycle
 * rolls again. Tab switches and closing wait for an "AnimEnd" message through Listener.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class csMapPopup : csPopupBase
{
	public csMapInfoPopup mInfoPopup;
	public GameObject mGravityInfo;

	public Animator mNorAnim;
	public Animator mDunAnim;

	/// <summary>
	/// The per-slot lists below are parallel and indexed by zero-based slot, so slot i is map
	/// number i+1. RefreshInfo indexes each of them up to mMapButton.Count, so each must hold at
	/// least that many entries.
	/// </summary>
	public List <csMapTime> mTimeController = new List<csMapTime>();

	public Text mGoldText;
	public Text mEnergyText;

	public List <Image> mMapButton = new List<Image>();
	public List <GameObject> mMapSelect = new List<GameObject>();
	public List <Image> mRobotImage = new List<Image>();
	public List <GameObject> mPlus = new List<GameObject>();
	public List <GameObject> mLock = new List<GameObject>();
	
	public List <GameObject> mChipButton = new List<GameObject>();
	public List <Image> mChipImage = new List<Image>();
	public List <Text> mChipCount = new List<Text>();

	public List <GameObject> mEnterObj = new List<GameObject>();
	public List <GameObject> mEnterText = new List<GameObject>();
	public List <GameObject> mMoveText = new List<GameObject>();
	public List <GameObject> mFailText = new List<GameObject>();

	public List <Animator> mPostionEff = new List<Animator>();

	public GameObject mRewardPopup;
	public Image mRewardItem;
	public Text mRewardText;
	
	// 리워드 등급
	private List <string> mTextState = new List<string>(){string.Empty,		string.Empty,		string.Empty,		string.Empty,		string.Empty,		string.Empty};
	/// <summary>
	/// Level shown as [VALUE2] in the locked-map message. Entry 0 belongs to map 02, so locked map
	/// n reads entry n-2; for example, map 03 shows "30".
	/// </summary>
	private List <string> mMapOpenText = new List<string>(){"10", "30", "50", "80", "80"};
	
	public GameObject mDungeonBase;
	public GameObject mDunCover;
	public GameObject mNorBase;
	public GameObject mNorCover;
	
	/// <summary>
	/// One-based number of the map the player is on, parsed from the current map key; for example,
	/// "Map03" gives 3.
	/// </summary>
	private int mCurrentMap;
	private bool mAnimState;
	
	private int mEnergyZoneIndex;
	/// <summary>
	/// Gate for tab switches and closing. It is cleared when a tab switch starts and set again only
	/// by the "AnimEnd" message in Listener.
	/// </summary>
	private bool mAnimEndState;

	public void ShowPopup(csPopupController _popup)
	{
		// 맵 Show 일단 new icon 을 끈다.
		csNewIconController.GetNewIconController().MapNewIconState(false);
		mIsTime = true;
		SetPopup(_popup);
		mCloseState = true;
		// Set before the first tab call so the gate in ButtonActionTap lets it through. Both bases
		// are hidden first, and the Nor tab then turns its own base back on.
		mAnimEndState = true;
		
		mNorBase.SetActive(false);
		mDungeonBase.SetActive(false);
		
		ButtonActionTap("Nor");
		
		RefreshInfo();
	}
	
	public void ButtonActionTap(string _type)
	{
		if(mAnimEndState)
		{
			csSoundDelegater.PlayEffect("Button00");
			mAnimEndState = false;
			// Any tap that passes the gate clears it, even one with an unknown type, so the popup
			// waits for the next AnimEnd either way.
			if( _type == "Nor" )
			{
				mNorBase.SetActive(true);
				mNorCover.SetActive(false);
				
				mDungeonBase.SetActive(false);
				mDunCover.SetActive(true);
				
				mCurrentMap = int.Parse( csGameInfoController.GetGameInfoController().GetCurrentMapKey().Replace("Map",string.Empty));
				// Plays the marker effect on the current map's slot, whose index is one less than
				// the map number.
				mPostionEff[mCurrentMap-1].SetTrigger("On");
			}
			else if( _type == "Dun" )
			{
				mNorBase.SetActive(false);
				mNorCover.SetActive(true);
				
				mDungeonBase.SetActive(true);
				mDunCover.SetActive(false);				
			}		
		}
	}
	
	void CashRefresh()
	{	
		mGoldText.text = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD).ToString();
		string tCurEnergy 	= csPlayGameController.GetPlayGameController().GetCurrentEnergy();
		string tMaxEnergy 	= csPlayGameController.GetPlayGameController().GetMaxEnergy();
		// Only the slash and the max value sit inside the color tag, so the current energy keeps
		// the default text color.
		mEnergyText.text = tCurEnergy + "<color=#BAD0C3FF>/" + tMaxEnergy + "</color>";	
	}
	
	public void RefreshInfo()
	{
		CashRefresh();
		
		mCurrentMap = int.Parse( csGameInfoController.GetGameInfoController().GetCurrentMapKey().Replace("Map",string.Empty));
		
		// Each slot is reset to entry-open with all texts off. The current slot then gets the
		// selected icon and enter text, and slots that are not open get the lock and fail text
		// instead.
		for( int i = 0; i < mMapButton.Count; i++)
		{
			mEnterObj[i].SetActive(true);
			mEnterText[i].SetActive(false);
			mMoveText[i].SetActive(false);
			mFailText[i].SetActive(false);
			
			if( i == mCurrentMap-1 )
			{
				mMapButton[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_position2");
				mMapSelect[i].SetActive(true);	
				mEnterText[i].SetActive(true);	
			}
			else
			{
				mMapButton[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_position");
				mMapSelect[i].SetActive(false);		
			}
			
			mRobotImage[i].gameObject.SetActive(false);
			mPlus[i].SetActive(false);
			mLock[i].SetActive(false);

			// Builds the two-digit key used in every stored name; for example, i = 2 gives "03".
			// The leading zero is fixed, so this holds only for the first nine slots.
			string	tIndex = "0" + (i+1).ToString();
			
			string tStateMent = csPlayerSecure.GetInstance().GetString("MapOpenState_" + tIndex);
			if(tStateMent == "Y")
			{
				if( i != mCurrentMap-1 )
				{
					mMoveText[i].SetActive(true);	
				}
				
				string tMiningState = csPlayerSecure.GetInstance().GetString("MapMiningState_" + tIndex);
				string tUseRobot = csPlayerSecure.GetInstance().GetString("MapSettingRobot_" + tIndex);
				string tKey = csPlayerSecure.GetInstance().GetString("MapSettingRobotXmlKey_" + tIndex);
				
				// "Ing" hides the chip here, and the TimeSetting call below shows it again if time
				// is already up. "End" leaves the chip for TimeSetting to show. Any other state
				// shows the plus sign for an empty slot.
				if(tMiningState == "Ing")
				{
					mRobotImage[i].gameObject.SetActive(true);
					// The robot icon is replaced only when a robot table key is stored; otherwise
					// the image keeps its current sprite.
					if(tKey != string.Empty)
						mRobotImage[i].sprite = csSpriteController.GetSpriteController().
							GetUiSpriteByName(csTableManager.GetInstance().
							                  GetDataFromTable(
								csTableManager.TableKey_DicType.TableKey_DicType_Robot,
								tKey,"SlotIcon"));
					
					ChipStateOff(i);
				}
				else if(tMiningState == "End")
				{
					mRobotImage[i].gameObject.SetActive(true);
					if(tKey != string.Empty)
						mRobotImage[i].sprite = csSpriteController.GetSpriteController().
							GetUiSpriteByName(csTableManager.GetInstance().
							                  GetDataFromTable(
								csTableManager.TableKey_DicType.TableKey_DicType_Robot,
								tKey,"SlotIcon"));
				}
				else
				{
					ChipStateOff(i);
					mPlus[i].SetActive(true);
				}
				
				// Must come after the chip handling above, because the countdown may call
				// ChipStateOn for this same slot.
				mTimeController[i].TimeSetting(tIndex);
			}
			else
			{
				mEnterObj[i].SetActive(false);
				mFailText[i].SetActive(true); // 막기
				mLock[i].SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Called by the slot's csMapTime when mining is done. It makes sure a reward is rolled, then
	/// shows its count and a chip sprite chosen by grade: Chip_6 for C, Chip_7 otherwise.
	/// </summary>
	public void ChipStateOn(int _index)
	{
		string tIndex = "0" + (_index+1).ToString();
		
		RewadEndSetting(tIndex);
		
		string tGrade 		= csPlayerSecure.GetInstance().GetString("MapReward_Grade_" + tIndex);
		string tCountString = csPlayerSecure.GetInstance().GetString("MapReward_Count_" + tIndex);			
			
		mChipCount[_index].text = "x" + tCountString;
		if(tGrade == "C")
			mChipImage[_index].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Chip_6");
		else
			mChipImage[_index].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Chip_7");
		
		mChipButton[_index].SetActive(true);	
	}
	public void ChipStateOff(int _index)
	{
		mChipButton[_index].SetActive(false);	
	}
	
	/// <summary>
	/// Rolls a reward only while the slot's MapRewardSetting_ value is not "Y", then stores grade
	/// and count and sets the flag. Repeated refreshes therefore keep the same reward until
	/// ButtonActionGetReward sets the flag back to "N".
	/// </summary>
	private void RewadEndSetting(string _index)
	{
		string tSetMent = csPlayerSecure.GetInstance().GetString("MapRewardSetting_" + _index);
		
		if(tSetMent != "Y")
		{
			int tRemainingStorageCount 	= csPlayGameController.GetPlayGameController().RemainingStorageCount();
	
			Dictionary<string, string> tInfoDic = new Dictionary<string, string>();
			tInfoDic.Add("Type", "Mat");
			tInfoDic.Add("Bonus", "N");
			
			// Integer UnityEngine.Random.Range excludes its upper bound, so this yields 0 to 99,
			// and every count range below ends one lower than written.
			int tProbability = UnityEngine.Random.Range(0, 100);
			
			// The default of one grade C is kept for any key not listed below.
			int tCount = 1;
			string tGrade = "C";
			if(_index == "01")
			{
				tCount = UnityEngine.Random.Range(1, 8);
				tGrade	= "C";	
			}
			else if(_index == "02")
			{
				// Example for slot 02: a roll of 0 to 89 (90 percent) gives grade C with a count
				// of 3 to 10, and a roll of 90 to 99 gives a single grade B.
				if(tProbability < 90)
				{
					tCount = UnityEngine.Random.Range(3, 11);
					tGrade	= "C";
				}
				else
				{
					tCount = 1;
					tGrade	= "B";
				}
			}
			else if(_index == "03")
			{
				if(tProbability < 70)
				{
					tCount = UnityEngine.Random.Range(5, 16);
					tGrade	= "C";	
				}
				else
				{
					tCount = UnityEngine.Random.Range(1, 4);
					tGrade	= "B";
				}
			}
			else if(_index == "04")
			{
				if(tProbability < 60)
				{
					tCount = UnityEngine.Random.Range(5, 13);
					tGrade	= "C";
				}
				else
				{
					tCount = UnityEngine.Random.Range(3, 7);
					tGrade	= "B";
				}
			}
			else if(_index == "05")
			{
				if(tProbability < 50)
				{
					tCount = UnityEngine.Random.Range(7, 15);
					tGrade	= "C";
				}
				else
				{
					tCount = UnityEngine.Random.Range(3, 7);
					tGrade	= "B";
				}
			}
			else if(_index == "06")
			{
				if(tProbability < 40)
				{
					tCount = UnityEngine.Random.Range(10, 21);
					tGrade	= "C";
				}
				else
				{
					tCount = UnityEngine.Random.Range(5, 11);
					tGrade	= "B";
				}
			}
			
			csPlayerSecure.GetInstance().SetString("MapReward_Grade_" + _index, tGrade);
			csPlayerSecure.GetInstance().SetString("MapReward_Count_" + _index, tCount.ToString());
			
			csPlayerSecure.GetInstance().SetString("MapRewardSetting_" + _index, "Y");
		}
	}
	
	public void ButtonActionShowInfo(string _index)
	{
		csSoundDelegater.PlayEffect("Button00");
		
		string	tStateMent = csPlayerSecure.GetInstance().GetString("MapOpenState_" + _index);
		if(tStateMent == "Y")
		{
			mInfoPopup.ShowInfo(_index);
		}
		else
		{
			// Locked path, where the message names the map before this one. For "03", tMapIndex is
			// 1, which gives level "30", and the name is read for Map02.
			int tIndex = int.Parse(_index);
			
			int tMapIndex = tIndex - 2;
			tIndex--;
			_index = "0" + tIndex.ToString();
			string tMapName = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(	csTableManager.TableKey_DicType.TableKey_DicType_Map,
				     																			"Map" + _index
				     																			,"Name"));
			// 값1은 맵이름, 값2는 맵레벨
			string tString 		= LO.UILabelString("Text1287");
				                                    
			tString = tString.Replace("[VALUE1]",tMapName);
			tString = tString.Replace("[VALUE2]",mMapOpenText[tMapIndex]);
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(tString, 3.0f);	
		}
	}
	
	/// <summary>
	/// Checks only slot 01. When its stored start time lies after the current time, the stored
	/// start is reset to now and the stored elapsed time to 0.
	/// </summary>
	private void TimeSetting()
	{
		string	tIndex = "01";
		string tMiningStartTime = csPlayerSecure.GetInstance().GetString("MapMiningStartTime_" + tIndex);
		tMiningStartTime = tMiningStartTime.Replace("Time_",string.Empty);
		if(tMiningStartTime == string.Empty)
		    tMiningStartTime ="0";
		
		if(tMiningStartTime != "0")
		{
			int NowTime = csTimerCheckedUtill.GetTimerUtill().GetTime();
			int tStartTime = int.Parse(tMiningStartTime);
			int tTime = NowTime - tStartTime;
		
			if(tTime < 0)
			{
				csPlayerSecure.GetInstance().SetString("MapMiningStartTime_" + tIndex, "Time_" + NowTime);
				csPlayerSecure.GetInstance().SetString("MapMiningIngTime_" + tIndex, "Time_" + 0);

				tTime = 0;				
			}
		}
	}

	/// <summary>
	/// Closes the topmost layer first: the reward popup, then the info popup, then the gravity
	/// info, and only when none of these is open, the popup itself. Nothing happens while a tab
	/// animation runs.
	/// </summary>
	public override void ButtonActionClose(bool _popup = false)
	{
		if(mAnimEndState)
		{
			if(mRewardPopup.activeSelf == true)
			{
				csSoundDelegater.PlayEffect("Button00");
				mRewardPopup.SetActive(false);
			}
			else if(mInfoPopup.gameObject.activeSelf == true)
			{		
				mInfoPopup.ButtonActionClose();
			}
			else if(mGravityInfo.activeSelf == true)
			{
				csSoundDelegater.PlayEffect("Button00");
				mGravityInfo.SetActive(false);	
			}
			else
			{
				base.ButtonActionClose(_popup);
			}
		}
	}

	public override void Listener( string _tag, Dictionary<string, string> _info = null )
	{
		if( _tag == "AnimEnd" )
		{
			mAnimEndState = true;
		}
		else if( _tag == "ButtonAction" )
		{
			// INFO carries the zero-based slot, so "2" means key "03" and map 3.
			string tValue = _info["INFO"];
			
			int tIndex = int.Parse(tValue);
			int tTagIndex = tIndex+1;
			string tKey = "0" + tTagIndex.ToString();
			
			string	tStateMent = csPlayerSecure.GetInstance().GetString("MapOpenState_" + tKey);
			if(tStateMent == "Y")
			{
				int tMoveMap 	= tIndex+1;
				int tCurrentMap = int.Parse( csGameInfoController.GetGameInfoController().GetCurrentMapKey().Replace("Map",string.Empty));
			
				// Moving to another open map hides the main UI and stores the new map key with its
				// max ounce. It then clears mIsTime and closes this popup through the normal close
				// chain.
				if(tMoveMap != tCurrentMap)
				{
					csSoundDelegater.PlayEffect("MapMove00");
					
					csPlayGameController.GetPlayGameController().UiActiveSetting(false);
					csPlayGameController.GetPlayGameController().mPopupController.mMainUiCanvas.gameObject.SetActive(false);
					string	tMapKey 			= "Map0" + tMoveMap.ToString();
					int		tMaxOunce   		= csGameInfoController.GetGameInfoController().GetMaxOunce(tMapKey);
					
					csGameInfoController.GetGameInfoController().SetCurrentMapKey(tMoveMap, tMaxOunce.ToString());

					csJunkController.GetJunkController().MapChnage(false);

					mIsTime = false;
					
					ButtonActionClose(false);
				}
				else
				{	
					// Tapping the map the player is already on only shows a three-second system
					// message.
					csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1172"), 3.0f);	
				}
			}
			else
			{
				csSoundDelegater.PlayEffect("Button00");
				// This locked path mirrors ButtonActionShowInfo: tIndex is the previous map's
				// number, so index 2 names Map02 and reads level entry 1.
				string tPrevKey		= "0" + tIndex.ToString();
				string tString 		= LO.UILabelString("Text1287");
				string tMapName		= LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(	csTableManager.TableKey_DicType.TableKey_DicType_Map,
				     																						"Map" + tPrevKey
				     																						,"Name"));
				int tMapIndex = tIndex-1;
				tString = tString.Replace("[VALUE1]",tMapName);
				tString = tString.Replace("[VALUE2]",mMapOpenText[tMapIndex]);
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(tString, 3.0f);	
			}
		}
	}
	
	/// <summary>
	/// Pays out only when the slot's mining state is "End". Clearing MapRewardSetting_ first lets
	/// the next ChipStateOn roll a fresh reward.
	/// </summary>
	public void ButtonActionGetReward(string _index)
	{
		string tMiningState = csPlayerSecure.GetInstance().GetString("MapMiningState_" + _index);
		
		if(tMiningState == "End")
		{	
			csSoundDelegater.PlayEffect("Button00");
			csPlayerSecure.GetInstance().SetString("MapRewardSetting_" + _index, "N");
			
			string tGrade 		= csPlayerSecure.GetInstance().GetString("MapReward_Grade_" + _index);
			int tCount 			= int.Parse(csPlayerSecure.GetInstance().GetString("MapReward_Count_" + _index));
			
			// The material key is built from the grade; for example, grade B gives Mat_B_100.
			csGameInfoController.GetGameInfoController().AddEtcMaterialInfo("Mat_" + tGrade + "_100", tCount);
			
			mRewardPopup.SetActive(true);	
			
			string tRewardSprite = "Chip_6";
			if(tGrade == "B")
				tRewardSprite = "Chip_7";
			
			mRewardItem.sprite 	= csSpriteController.GetSpriteController().
				GetUiSpriteByName(tRewardSprite);	
			
			mRewardText.text 	= LO.UILabelString("Text1418").Replace("[VALUE]",tCount.ToString());
			
			mInfoPopup.ButtonActionRewardOk(_index);
		}

	}
	
	public void RewardGetOk()
	{
		csSoundDelegater.PlayEffect("Button00");
		mRewardPopup.SetActive(false);
	}

}

/// <summary>
/// Counts one map slot's mining time in whole seconds and shows the time left. mIndex must match
/// the slot's position in the popup's lists, because it is passed to ChipStateOn.
/// </summary>
public class csMapTime : MonoBehaviour
{
	public csMapPopup mController;
	
	public int mIndex;
	public GameObject	mTimeBase;
	public Text 		mTimeText;

	/// <summary>
	/// Elapsed and total mining seconds; TimeTextSetting displays their difference.
	/// </summary>
	private int     mIngTime;
	private int     mMaxTime;
	
	private float   mUpdateTime;

	private bool	mUpdateState;

	private string	mMapKey = string.Empty;

	/// <summary>
	/// Adds unscaled frame time, so the count is unaffected by Time.timeScale. Each time a second
	/// passes, the leftover fraction is dropped rather than carried, and TimeRefresh adds exactly
	/// one second.
	/// </summary>
	void Update()
	{
		if(mUpdateState == true)
		{
			mUpdateTime += Time.unscaledDeltaTime;
			if(mUpdateTime >= 1.0f)
			{
				mUpdateTime = 0.0f;
				
				TimeRefresh();
			}
		}
	}
	
	/// <summary>
	/// _key is the two-digit slot key. Stored times carry a "Time_" prefix that is stripped before
	/// parsing, and an empty value counts as 0.
	/// </summary>
	public void TimeSetting(string _key)
	{
		mMapKey = _key;
		
		string	tStateMent = csPlayerSecure.GetInstance().GetString("MapOpenState_" + mMapKey);
		string tMiningState = csPlayerSecure.GetInstance().GetString("MapMiningState_" + mMapKey);
		mTimeBase.SetActive(false);
		mUpdateState = false;
		// "End" skips the timer and just shows the chip. "N" or an empty state means no mining, so
		// the timer stays hidden.
		if( tMiningState != "End" )
		{
			if(tMiningState == "N" || tMiningState == string.Empty)
			{
				mTimeBase.SetActive(false);
				mTimeText.text = "00:00:00";
			}
			else
			{
				string tMiningStartTime = csPlayerSecure.GetInstance().GetString("MapMiningStartTime_" + mMapKey);
				
				tMiningStartTime = tMiningStartTime.Replace("Time_",string.Empty);
				if(tMiningStartTime == string.Empty)
				{
					tMiningStartTime ="0";
				}
				int NowTime = csTimerCheckedUtill.GetTimerUtill().GetTime();
				int tStartTime;
				
				if(tMiningStartTime != "0")
				{	
					tStartTime = int.Parse(tMiningStartTime);
					mIngTime = NowTime - tStartTime;

					// A start time later than now is reset to now, so elapsed time restarts at 0
					// instead of going negative.
					if(mIngTime < 0)
					{
						csPlayerSecure.GetInstance().SetString("MapMiningStartTime_" + mMapKey, "Time_" + NowTime);
						csPlayerSecure.GetInstance().SetString("MapMiningIngTime_" + mMapKey, "Time_" + 0);

						mIngTime = 0;							
					}
				}
				else
				{
					csPlayerSecure.GetInstance().SetString("MapMiningStartTime_" + mMapKey, "Time_" + NowTime);
					
					csPlayerSecure.GetInstance().SetString("MapMiningIngTime_" + mMapKey, "Time_" + 0);
					mIngTime = 0;
				}
				
				string tMapMiningMaxTime = csPlayerSecure.GetInstance().GetString("MapMiningMaxTime_" + mMapKey);
				tMapMiningMaxTime = tMapMiningMaxTime.Replace("Time_",string.Empty);
				if(tMapMiningMaxTime == string.Empty)
				{
					tMapMiningMaxTime = "0";
				}
				
				mMaxTime = int.Parse(tMapMiningMaxTime);
				
				
				
				// If time is already up on open, the chip is shown and TimeRefresh then passes the
				// max again, which writes "End" and leaves updates off. A max of 0 lands here at
				// once.
				if(mIngTime >= mMaxTime)
				{
					mController.ChipStateOn(mIndex);	
					
					TimeRefresh();
				}
				else
				{
					mTimeBase.SetActive(true);
					mTimeText.text = TimeTextSetting();	
					
					mUpdateState = true;
				}
			}
		}
		else
		{
			mController.ChipStateOn(mIndex);	
		}
	}
	
	private string TimeTextSetting()
	{
		// Converts seconds left into hours, minutes and seconds; for example, 3725 gives "01 : 02
		// : 05". Hours are not wrapped at 24.
		int tTime = mMaxTime - mIngTime;
		int tHour = tTime/3600;
		int tMinute  = ( ( tTime % 3600 ) / 60 );
		int tSecond  = ( tTime % 60 );
		
		string tHourS = tHour.ToString();
		
		if(tHourS.Length == 1 )
			tHourS = "0" + tHourS;
		
		string tMinuteS = tMinute.ToString();
		
		if(tMinuteS.Length == 1 )
			tMinuteS = "0" + tMinuteS;
		
		string tSecondS = tSecond.ToString();
		
		if(tSecondS.Length == 1 )
			tSecondS = "0" + tSecondS;
		
		return tHourS + " : " + tMinuteS + " : " + tSecondS;
	}
	
	/// <summary>
	/// Each call counts one second. Reaching the max hides the timer, stores "End" so RefreshInfo
	/// treats the slot as finished, and shows the chip.
	/// </summary>
	private void TimeRefresh()
	{
		mIngTime++;
		if(mIngTime >= mMaxTime)
		{
			mTimeBase.SetActive(false);
			csPlayerSecure.GetInstance().SetString("MapMiningState_" + mMapKey, "End");
			
			mController.ChipStateOn(mIndex);
			
			mUpdateState = false;
		}
		else
		{
			mTimeText.text = TimeTextSetting();	
		}
	}
}
