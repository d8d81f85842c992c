/*
 * Runs a five-slot production popup in which the player starts, watches, speeds up with gems,
 * cancels and collects productions, and the matching item or energy is granted. ShowPopup restores
 * the saved slot index and calls RefreshList, which reads each slot's stored state ("Y" running,
 * "Complete" finished, anything else idle) and sets sprites, labels and buttons; for a running
 * selected slot it prices the gem skip and starts the one-second tick through TimeSetting. Update
 * moves swipe input through ScrollDrag, MoveList and ListNextChange back into RefreshList, and
 * ticks TimeRefresh, which stores "Complete" once elapsed time reaches the end time.
 * ButtonActionComplete sends the selected index to its own grant routine, which stores "N",
 * refreshes and opens mProduceDone, and then rolls a bonus core. The key names mStateKey, mIngKey,
 * mStartKey and mEndKey are chosen by RefreshList and read by every later step, so RefreshList
 * must run before timing, skipping or collecting.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class csPopupProduce : csPopupBase
{

	/// <summary>
	/// Root of the slot strip; ScrollDrag moves it sideways with the pointer and MoveList puts it
	/// back at the origin.
	/// </summary>
	public GameObject mListBaseObj = null;
	public Animator mListAnim = null;
	/// <summary>
	/// Position 0 of each visible list is the selected slot. RefreshList writes positions 0 to 4,
	/// so both lists need at least five entries.
	/// </summary>
	public List<Image> mListImage = new List<Image>();
	public List< Text> mListNameText = new List<Text>();
	/// <summary>
	/// Player-storage key names for the selected slot, chosen in RefreshList; the values under them
	/// are stored as "Time_" followed by an integer.
	/// </summary>
	private string mIngKey = string.Empty;
	private string mStartKey = string.Empty;
	private string mEndKey = string.Empty;
	/// <summary>
	/// Result popup; while it is active, dragging is ignored and close requests go to it instead of
	/// this popup.
	/// </summary>
	public csPopupProduceDone mProduceDone = null;
	public Text mInfoText = null;
	public Text mIngName = null;
	public Text mCountPerText = null;
	public GameObject mCountPerObj = null;
	public Text mProceedingPerText = null;
	public GameObject mProceedingObj = null;
	public Image mProceedingImage = null;
	public GameObject mOperateButton = null;
	public GameObject mIngOperateButton = null;
	public GameObject mCompleteButton = null;
	public GameObject mSelectObj = null;
	public GameObject mSelectIngObj = null;
	public Text mGoldText = null;
	public Text mSolineText = null;
	public Text mGemPriceText = null;
	public GameObject mTuto_OperButton = null;

	/// <summary>
	/// Shown only while slot 4 is selected, and mNorEffectObj is hidden then; mExGearDay shows the
	/// stored "ExEventEndTime" string as it is.
	/// </summary>
	public GameObject mExEffectObj;
	public Text mExGearDay;
	public GameObject mNorEffectObj;

	/// <summary>
	/// Set by ButtonActionOperate during the tutorial so that exactly one ButtonActionClose call
	/// goes through; ButtonActionClose clears it.
	/// </summary>
	private bool mTutoClose = false;

	/// <summary>
	/// mStartTime is the start timestamp and mIngTime the elapsed time; mEndTime is compared with
	/// the elapsed time, so it acts as the total duration in the same units.
	/// </summary>
	private int mIngTime = 0;
	private int mStartTime = 0;
	private int mEndTime = 0;

	/// <summary>
	/// mTimeState enables the tick in Update; mTimeRefresh collects unscaled seconds until one full
	/// second has passed.
	/// </summary>
	private bool mTimeState = false;
	private float mTimeRefresh = 0f;

	/// <summary>
	/// Drag flags: mDragState while the finger follows the strip, mMoveState while MoveList settles
	/// it, and mChangeState when the release should switch slots.
	/// </summary>
	private bool mDragState = false;
	private float mStartPosX = 0f;
	private bool mMoveState = false;
	private bool mChangeState = false;

	/// <summary>
	/// Selected slot, kept in 0 to 4: 0 robot, 1 gear, 2 blueprint, 3 material, 4 EX gear, matching
	/// the key sets in RefreshList.
	/// </summary>
	private int mCurrentIndex = 0;

	/// <summary>
	/// Filled by RobotComplete from the two add-material slots, mapping a robot type to its extra
	/// percentage; RobotTypeCheck reads both.
	/// </summary>
	private Dictionary<string, string> mRobotAddType = new Dictionary<string, string>();
	private Dictionary<string, float> mRobotAddPer = new Dictionary<string, float>();

	/// <summary>
	/// True when the last drag offset was zero or positive (right), which ListNextChange turns into
	/// the previous slot.
	/// </summary>
	private bool mDirState;

	private string mInfoTextKey = string.Empty;
	private string mStateKey = string.Empty;

	/// <summary>
	/// Four parallel lists indexed by slot number 0 to 4: slot name, highlighted sprite, dimmed
	/// sprite and state key name.
	/// </summary>
	private List<string> mSlotName = new List<string>();
	private List<string> mSlotImage = new List<string>();
	private List<string> mSlotNoImage = new List<string>();
	private List<string> mStateKeyList = new List<string>();

	/// <summary>
	/// mBasicGemPrice is the table price for one 180-unit block; mSelectGemPrice is that price
	/// times the blocks still remaining.
	/// </summary>
	private int mSelectGemPrice = 0;
	private int mBasicGemPrice = 0;

	/// <summary>
	/// Opens the popup. The parallel slot lists are filled only on the first call, because the
	/// Count check stops reopening from adding duplicates.
	/// </summary>
	public void ShowPopup( csPopupController _popupController )
	{

		SetPopup( _popupController );

		if( this.mSlotName.Count == 0 )
		{
			this.mSlotName.Add( LO.UILabelString( "Text536" ) );
			this.mSlotName.Add( LO.UILabelString( "Text537" ) );
			this.mSlotName.Add( LO.UILabelString( "Text539" ) );
			this.mSlotName.Add( LO.UILabelString( "Text538" ) );
			this.mSlotName.Add( LO.UILabelString( "Text1212" ) );

			this.mSlotImage.Add( "Produce_01" );
			this.mSlotImage.Add( "Produce_02" );
			this.mSlotImage.Add( "Produce_04" );
			this.mSlotImage.Add( "Produce_03" );
			this.mSlotImage.Add( "Produce_05" );

			this.mSlotNoImage.Add( "Produce_06" );
			this.mSlotNoImage.Add( "Produce_07" );
			this.mSlotNoImage.Add( "Produce_09" );
			this.mSlotNoImage.Add( "Produce_08" );
			this.mSlotNoImage.Add( "Produce_10" );

			this.mStateKeyList.Add( "ProductRobotState" );
			this.mStateKeyList.Add( "ProductGearState" );
			this.mStateKeyList.Add( "ProductBluePrintState" );
			this.mStateKeyList.Add( "ProductMaterialState" );
			this.mStateKeyList.Add( "ProductExGearState" );
		}

		this.SetPopup( _popupController );

		// An empty stored value means slot 0; int.Parse throws on any other non-number.
		string value = csPlayerSecure.GetInstance().GetString( "ProduceSelectIndex" );
		if( value == string.Empty )
			value = "0";
		this.mCurrentIndex = int.Parse( value );

		this.RefreshList();

		// The tutorial starts only when "ProduceTuto" isn't "Y" and no tutorial is already
		// running; the tutorial controller gets this popup's operate button to point at.
		string aTuto = csPlayerSecure.GetInstance().GetString( "ProduceTuto" );
		if( aTuto != "Y" && csPlayGameController.GetPlayGameController().GetTutorialState() == false)
		{
			csPlayGameController.GetPlayGameController().mTutorialController.StartTutorial( false );
			csPlayGameController.GetPlayGameController().mTutorialController.mOperButton = this.mTuto_OperButton;
		}
	}

	private void Update()
	{

		// Swipe handling is off during the tutorial. Settling (MoveList) takes precedence over
		// following the finger (ScrollDrag).
		if( csPlayGameController.GetPlayGameController().GetTutorialState() == false)
		{
			if( this.mMoveState == true )
			{
				this.MoveList();
			}
			else if( this.mDragState == true )
			{
				this.ScrollDrag();
			}
		}

		// Unscaled time keeps the tick running when the game's time scale is changed. Resetting
		// the counter to 0 drops any fraction over one second, so ticks can run slightly slower
		// than real time.
		if( this.mTimeState == true )
		{
			this.mTimeRefresh += Time.unscaledDeltaTime;
			if( this.mTimeRefresh >= 1f )
			{
				this.mTimeRefresh = 0f;
				this.TimeRefresh();
			}
		}
	}

	/// <summary>
	/// Rebuilds the whole view from stored state. It stops the tick first, and only TimeSetting
	/// turns it back on, so a refresh of an idle or finished slot leaves the timer off.
	/// </summary>
	private void RefreshList()
	{

		this.mCloseState = true;
		this.mTimeState = false;

		this.mGoldText.text = csCashItemInfoManager.GetInstance().GetItemCountCash( csCashItemInfoManager.CashStateType.CashStateType_GOLD ).ToString();
		this.mSolineText.text = csCashItemInfoManager.GetInstance().GetItemCountCash( csCashItemInfoManager.CashStateType.CashStateType_GEM ).ToString();

		// The loop runs five times and aImageIndex wraps past the last slot. Example: with
		// mCurrentIndex 3, visible positions 0 to 4 show slots 3, 4, 0, 1, 2.
		int aLastIndex = this.mCurrentIndex + 5;
		int aTextIndex = 0;
		int aImageIndex = this.mCurrentIndex;

		this.mExEffectObj.SetActive(false);
		this.mNorEffectObj.SetActive(true);

		// Picks the storage keys for the selected slot. A value outside 0 to 4 would leave the
		// keys from the previous call in place.
		if( mCurrentIndex == 0 )
		{
			this.mStateKey = "ProductRobotState";
			this.mIngKey = "ProductRobotIngTime";
			this.mStartKey = "ProductRobotStartTime";
			this.mEndKey = "ProductRobotEndTime";
			this.mInfoTextKey = "Text458";
		}
		else if( mCurrentIndex == 1 )
		{
			this.mStateKey = "ProductGearState";
			this.mIngKey = "ProductGearIngTime";
			this.mStartKey = "ProductGearStartTime";
			this.mEndKey = "ProductGearEndTime";
			this.mInfoTextKey = "Text459";
		}
		else if( mCurrentIndex == 2 )
		{
			this.mStateKey = "ProductBluePrintState";
			this.mIngKey = "ProductBluePrintIngTime";
			this.mStartKey = "ProductBluePrintStartTime";
			this.mEndKey = "ProductBluePrintEndTime";
			this.mInfoTextKey = "Text461";
		}
		else if( mCurrentIndex == 3 )
		{
			this.mStateKey = "ProductMaterialState";
			this.mIngKey = "ProductMaterialIngTime";
			this.mStartKey = "ProductMaterialStartTime";
			this.mEndKey = "ProductMaterialEndTime";
			this.mInfoTextKey = "Text460";
		}
		else if( mCurrentIndex == 4 )
		{
			// 랩 이펙트 연출

			this.mExEffectObj.SetActive(true);
			this.mExGearDay.text = csPlayerSecure.GetInstance().GetString("ExEventEndTime");
			this.mNorEffectObj.SetActive(false);

			this.mStateKey = "ProductExGearState";
			this.mIngKey = "ProductExGearIngTime";
			this.mStartKey = "ProductExGearStartTime";
			this.mEndKey = "ProductExGearEndTime";
			this.mInfoTextKey = "Text1188";
		}

		this.mInfoText.text = LO.UILabelString( this.mInfoTextKey );

		for( int i = this.mCurrentIndex; i < aLastIndex; i++ )
		{

			this.mListNameText[aTextIndex].text = this.mSlotName[aImageIndex];

			string aStateKey = csPlayerSecure.GetInstance().GetString( this.mStateKeyList[aImageIndex] );

			// Until the tutorial is under way or finished ("ProduceTuto" is neither "Ing" nor
			// "Y"), any running or finished slot is forced back to "N" and saved, so no production
			// carries over.
			string aTutoState = csPlayerSecure.GetInstance().GetString( "ProduceTuto" );
			if( aTutoState != "Ing" && aTutoState != "Y")
			{
				if( aStateKey == "Y" || aStateKey == "Complete" )
				{
					// 튜토리얼 중에는 초기화 하지 않음
					csPlayerSecure.GetInstance().SetString( this.mStateKeyList[aImageIndex], "N", csDataReadWriteManager.FlushState.FlushState_Default );
					aStateKey = "N";
				}
			}

			// A busy slot at position 0 is the selected one, so the info text and idle selector
			// are swapped for the in-progress panel. A finished slot shows a full bar, or "n/n"
			// for the material slot.
			if( aStateKey == "Y" || aStateKey == "Complete" )
			{

				if( aTextIndex == 0 )
				{
					this.mInfoText.gameObject.SetActive( false );
					this.mSelectObj.SetActive( false );
					this.mSelectIngObj.SetActive( true );

					if( aStateKey == "Complete" )
					{
						this.mProceedingImage.fillAmount = 1f;
						if( this.mCurrentIndex != 3 )
						{
							this.mProceedingPerText.text = "100%";
						}
						else
						{
							int aCount = int.Parse(csPlayerSecure.GetInstance().GetString( "ProductMaterialCount" ).Replace( "Count_", string.Empty ) );
							this.mCountPerText.text = aCount.ToString() + "/" + aCount.ToString();;
						}
					}
				}

				// Busy slots use one shared sprite, whatever their position.
				this.mListImage[aTextIndex].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName( "Produce_11" );

				// For the blueprint slot, the stored item name is looked up in the Gear table when
				// the stored XML key contains "Gear", and in the Robot table otherwise; the
				// material slot treats the key "Energy" separately from the material table.
				if( this.mCurrentIndex == 2 )
				{
					string aKey = csPlayerSecure.GetInstance().GetString( "ProductBluePrintItemName" );
					if( aKey != string.Empty )
					{
						csTableManager.TableKey_DicType aType = csTableManager.TableKey_DicType.TableKey_DicType_Robot;
						if( csPlayerSecure.GetInstance().GetString( "ProductBluePrintXmlKey" ).Contains( "Gear" ) == true )
							aType = csTableManager.TableKey_DicType.TableKey_DicType_Gear;

						string aName = csTableManager.GetInstance().GetDataFromTable( aType, aKey, "Name" );
						this.mIngName.text = LO.UILabelString( "Text1430" ).Replace( "[VALUE]", LO.UILabelString( aName ) );
					}
				}
				else if( this.mCurrentIndex == 3 )
				{

					string aKey = csPlayerSecure.GetInstance().GetString( "ProductMaterialKey" );
					if( aKey.Equals( "Energy" ) == true )
					{
						this.mIngName.text = LO.UILabelString( "Text1430" ).Replace( "[VALUE]", LO.UILabelString( "Text381" ) );
					}
					else
					{
						string aName = csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Material, aKey, "Name" );
						this.mIngName.text = LO.UILabelString( "Text1430" ).Replace( "[VALUE]", LO.UILabelString( aName ) );
					}
				}
				else
				{
					this.mIngName.text = this.mSlotName[this.mCurrentIndex];
				}
			}
			else
			{
				// Idle slot: position 0 gets the highlighted sprite and the other positions get
				// the dimmed one.
				if( aTextIndex == 0 )
				{
					this.mInfoText.gameObject.SetActive( true );
					this.mSelectObj.SetActive( true );
					this.mSelectIngObj.SetActive( false );
				}

				if( aTextIndex == 0 )
				{
					this.mListImage[aTextIndex].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName( this.mSlotImage[aImageIndex] );
				}

				else
				{
					this.mListImage[aTextIndex].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName( this.mSlotNoImage[aImageIndex] );
				}
			}

			// Wraps the slot index back to 0 after the last slot, so the strip is circular.
			aImageIndex++;
			if( aImageIndex >= this.mSlotName.Count )
				aImageIndex -= this.mSlotName.Count;
			aTextIndex++;
		}

		// The buttons follow the selected slot's state only, not the other four.
		string aSelectState = csPlayerSecure.GetInstance().GetString( this.mStateKey );
		if( aSelectState == "Y" )
		{
			this.mOperateButton.SetActive( false );
			this.mIngOperateButton.SetActive( true );
			this.mCompleteButton.SetActive( false );
			this.mProceedingObj.SetActive( false );
			this.mCountPerObj.SetActive( false );

			// The price per block comes from the Product table. Slots 0 and 4 use fixed rows;
			// slots 1 to 3 use the row saved for the current production. The material slot shows
			// the count panel instead of the bar.
			if( this.mCurrentIndex == 0 )
			{
				// 로봇 생산
				this.mSelectGemPrice = int.Parse( csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Product, "Robot_01", "GemPrice" ) );

				this.mProceedingObj.SetActive( true );

			}
			else if( this.mCurrentIndex == 1 )
			{
				// 기어 생산
				string aKey = csPlayerSecure.GetInstance().GetString( "ProductGearKey" );
				this.mSelectGemPrice = int.Parse( csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Product, aKey, "GemPrice" ) );

				this.mProceedingObj.SetActive( true );
			}
			else if( this.mCurrentIndex == 2 )
			{
				// 설계도 생산
				string aKey = csPlayerSecure.GetInstance().GetString( "ProductBluePrintXmlKey" );
				this.mSelectGemPrice = int.Parse( csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Product, aKey, "GemPrice" ) );

				this.mProceedingObj.SetActive( true );
			}
			else if( this.mCurrentIndex == 3 )
			{
				// 제작 제료
				string aKey = csPlayerSecure.GetInstance().GetString( "ProductMaterialKey" );
				this.mSelectGemPrice = int.Parse( csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Product, aKey, "GemPrice" ) );
				
				this.mCountPerObj.SetActive( true );

			}
			else if( this.mCurrentIndex == 4 )
			{
				// EX
				this.mSelectGemPrice = int.Parse( csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Product, "Gear_EX", "GemPrice" ) );
				
				this.mProceedingObj.SetActive( true );

			}

			// Kept so that TimeRefresh can price the skip again each second from the one-block
			// price.
			this.mBasicGemPrice = this.mSelectGemPrice;

			// These parse "Time_<n>" strings; a missing or malformed value makes int.Parse throw.
			this.mStartTime = int.Parse( csPlayerSecure.GetInstance().GetString( this.mStartKey ).Replace( "Time_", string.Empty ) );
			this.mEndTime = int.Parse( csPlayerSecure.GetInstance().GetString( this.mEndKey ).Replace( "Time_", string.Empty ) );
			this.mIngTime = int.Parse( csPlayerSecure.GetInstance().GetString( this.mIngKey ).Replace( "Time_", string.Empty ) );

			// Remaining time is split into 180-unit blocks, rounded up. Example: end 600, elapsed
			// 250 leaves 350, which is 1 full block plus 170 left over, so 2 blocks and twice the
			// base price. Elapsed here is still the stored value, before TimeSetting recomputes
			// it.
			int aMinusTime = this.mEndTime - this.mIngTime;
			if( aMinusTime < 0 )
				aMinusTime = 0;

			int aDivideTime = aMinusTime / 180;
			float aModTime = aMinusTime % 180;
			if( aModTime > 0f )
				aDivideTime++;

			this.mSelectGemPrice *= aDivideTime;

			// During the tutorial the label shows 0, while mSelectGemPrice keeps the computed
			// price.
			if( csPlayGameController.GetPlayGameController().GetTutorialState() == false )
			{
				this.mGemPriceText.text = this.mSelectGemPrice.ToString();
			}
			else
			{
				this.mGemPriceText.text = "0";
			}

			this.TimeSetting( this.mStartTime, this.mEndTime, this.mIngTime );
			
		}
		else if( aSelectState == "Complete" )
		{
			this.mOperateButton.SetActive( false );
			this.mIngOperateButton.SetActive( false );
			this.mCompleteButton.SetActive( true );

			this.mCountPerObj.SetActive( false );
			this.mProceedingObj.SetActive( false );

			if( this.mCurrentIndex == 3 )
			{
				this.mCountPerObj.SetActive( true );
			}
			else
			{
				this.mProceedingObj.SetActive( true );
			}
		}
		else
		{
			this.mOperateButton.SetActive( true );
			this.mIngOperateButton.SetActive( false );
			this.mCompleteButton.SetActive( false );
		}
	}

	/// <summary>
	/// Works from the fields RefreshList set. A stored start later than the current timer value is
	/// pulled back to now and saved, and elapsed time is then measured from the stored start.
	/// </summary>
	private void TimeSetting( int _start, int _end, int _ing )
	{
		int aCurrent = csTimerCheckedUtill.GetTimerUtill().GetTime();
		if( this.mStartTime > aCurrent )
		{
			this.mStartTime = aCurrent;
			csPlayerSecure.GetInstance().SetString( this.mStartKey, "Time_" + this.mStartTime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default );
		}
		this.mIngTime = aCurrent - this.mStartTime;

		// Example: elapsed 90 and end 360 give 25% and a fill of 0.25. This first reading isn't
		// capped at 100.
		int aPereTime = ( int )( ( float )this.mIngTime / ( float )this.mEndTime * 100f );
		float aCountPreTime = ( float )this.mIngTime / ( float )this.mEndTime;

		if( this.mCurrentIndex != 3 )
		{
			this.mProceedingPerText.text = aPereTime.ToString() + "%";
		}
		else
		{
			// 재료 수량 계산
			int aCount = int.Parse(csPlayerSecure.GetInstance().GetString( "ProductMaterialCount" ).Replace( "Count_", string.Empty ) );
			// The produced count is rounded down: 10 items at 0.25 of the time shows "2/10".
			int aCurrentCount = ( int )( ( float )aCount * aCountPreTime );
			this.mCountPerText.text = aCurrentCount.ToString() + "/" + aCount.ToString();;
		}

		this.mProceedingImage.fillAmount = aCountPreTime;

		// The tick starts only outside the tutorial, so during it the display stays at this first
		// reading.
		if( csPlayGameController.GetPlayGameController().GetTutorialState() == false )
		{
			this.mTimeState = true;
		}
	}

	/// <summary>
	/// Each tick adds one to the elapsed counter instead of reading the clock again, then prices
	/// the skip again from the one-block price. Example: base 5, end 600, elapsed 421 leaves 179,
	/// which is 0 full blocks plus a remainder, so 1 block costs 5.
	/// </summary>
	private void TimeRefresh()
	{
		this.mIngTime++;

		int aMinusTime = this.mEndTime - this.mIngTime;
		if( aMinusTime < 0 )
			aMinusTime = 0;

		int aDivideTime = aMinusTime / 180;
		float aModTime = aMinusTime % 180;
		if( aModTime > 0f )
			aDivideTime++;

		this.mSelectGemPrice = this.mBasicGemPrice;
		this.mSelectGemPrice *= aDivideTime;

		this.mGemPriceText.text = this.mSelectGemPrice.ToString();

		// The text is capped at 100%; the fill amount isn't capped here.
		int aPereTime = ( int )( ( float )this.mIngTime / ( float )this.mEndTime * 100f );
		if( aPereTime >= 100 )
			aPereTime = 100;

		float aCountPreTime = ( float )this.mIngTime / ( float )this.mEndTime;

		if( this.mCurrentIndex != 3 )
		{
			this.mProceedingPerText.text = aPereTime.ToString() + "%";
		}
		else
		{
			// 재료 수량 계산
			int aCount = int.Parse(csPlayerSecure.GetInstance().GetString( "ProductMaterialCount" ).Replace( "Count_", string.Empty ) );
			int aCurrentCount = ( int )( ( float )aCount * aCountPreTime );
			this.mCountPerText.text = aCurrentCount.ToString() + "/" + aCount.ToString();
		}

		this.mProceedingImage.fillAmount = aCountPreTime;

		// When time is up, the tick stops, "Complete" is saved for this slot and the view is
		// rebuilt, which shows the collect button.
		if( this.mIngTime >= this.mEndTime )
		{
			this.mTimeState = false;

			csPlayerSecure.GetInstance().SetString( mStateKey, "Complete", csDataReadWriteManager.FlushState.FlushState_Default );
			this.RefreshList();
		}
	}

	/// <summary>
	/// Collects the selected slot: mCloseState is cleared, the slot's grant routine runs, then the
	/// bonus core roll runs, whichever slot it was. During the tutorial the robot slot gives the
	/// fixed tutorial robot instead of a random one.
	/// </summary>
	public void ButtonActionComplete()
	{
		csSoundDelegater.PlayEffect( "Button00" );

		this.mCloseState = false;

		if( this.mCurrentIndex == 0 )
		{
			if( csPlayGameController.GetPlayGameController().GetTutorialState() == false )
			{
				this.RobotComplete();
			}
			else
			{
				this.TutoRobotComplete();
			}
		}
		else if( this.mCurrentIndex == 1 )
		{
			this.GearComplete();
		}
		else if( this.mCurrentIndex == 2 )
		{
			this.BluePrintComplete();
		}
		else if( this.mCurrentIndex == 3 )
		{
			this.MaterialComplete();
		}
		else if( this.mCurrentIndex == 4 )
		{
			this.ExGearComplete();
		}

		this.CompleteCoreGet();
	}


	/// <summary>
	/// The device value "Device_4_2" is a chance in percent, checked against a roll from 0 to 100;
	/// a value of 12 passes about 12% of the time. On "Map06" one of Mat_S_01 to Mat_S_05 is
	/// picked, since the integer Range leaves out its upper bound; on any other map the map table's
	/// Core entry is used.
	/// </summary>
	private void CompleteCoreGet()
	{

		float aPer = csDeviceController.GetDeviceController().GetDeviceValue( "Device_4_2" );
		float aRand = UnityEngine.Random.Range( 0f, 100f );
		if( aPer > aRand )
		{
			string aMapKey = csGameInfoController.GetGameInfoController().GetMaxMapKey();
			string aItemKey = string.Empty;
			if( aMapKey.Equals( "Map06" ) == true )
			{
				aItemKey = "Mat_S_0" + UnityEngine.Random.Range( 1, 6 ).ToString();
			}
			else
			{
				aItemKey = csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Map, aMapKey, "Core" );
			}

			csGameInfoController.GetGameInfoController().AddCoreMaterialInfo( aItemKey, 1 );
		}
	}

	// Robot
	private void RobotComplete()
	{

		this.mRobotAddType.Clear();
		List<string> aGradeList = new List<string>();

		this.mRobotAddPer.Clear();

		float aCPlus = float.Parse( csPlayerSecure.GetInstance().GetString( "ProductRobotNorPer" ).Replace( "Per_", string.Empty ) );
		float aBPlus = aCPlus + float.Parse( csPlayerSecure.GetInstance().GetString( "ProductRobotRarePer" ).Replace( "Per_", string.Empty ) );
		float aAPlus = aCPlus + aBPlus + float.Parse( csPlayerSecure.GetInstance().GetString( "ProductRobotUniPer" ).Replace( "Per_", string.Empty ) );
		float aGradeRand = UnityEngine.Random.Range( 0f, 100f );

		string aGrade = "C";
		string aXmlKey = "BCSortPer";
		string aGradeKey = "Grade";
		if( aGradeRand < aCPlus )
		{
			aGrade = "C";
		}
		else if( aGradeRand < aBPlus )
		{
			aGrade = "B";
		}
		else
		{
			aGrade = "A";
			aXmlKey = "ASortPer";
		}

		aGradeKey += aGrade;

		// Up to two add-material slots raise the chance of a robot type: each adds its table
		// RobPer times the stored count (RobPer 2 times count 3 adds 6). A second material of the
		// same type is added onto the first.
		string aAddKey = csPlayerSecure.GetInstance().GetString( "Operate_Robot_Add_Key_0" );
		if( aAddKey.Equals( string.Empty ) == false )
		{
			string aType = csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Material, aAddKey, "RobType" );
			float aTypePer = float.Parse( csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Material, aAddKey, "RobPer" ) );

			this.mRobotAddType.Add( aType, aType );

			int aCount = int.Parse( csPlayerSecure.GetInstance().GetString( "Operate_Robot_Add_Count_0" ).Replace( "Count_", string.Empty ) );
			aTypePer *= aCount;

			this.mRobotAddPer.Add( aType, aTypePer );
		}

		aAddKey = csPlayerSecure.GetInstance().GetString( "Operate_Robot_Add_Key_1" );
		if( aAddKey.Equals( string.Empty ) == false )
		{
			string aType = csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Material, aAddKey, "RobType" );
			float aTypePer = float.Parse( csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Material, aAddKey, "RobPer" ) );

			if( this.mRobotAddType.ContainsKey( aType ) == false )
			{
				this.mRobotAddType.Add( aType, aType );
			}

			int aCount = int.Parse( csPlayerSecure.GetInstance().GetString( "Operate_Robot_Add_Count_1" ).Replace( "Count_", string.Empty ) );
			aTypePer *= aCount;
			if( this.mRobotAddPer.ContainsKey( aType ) == false )
			{
				this.mRobotAddPer.Add( aType, aTypePer );
			}
			else
			{
				this.mRobotAddPer[aType] += aTypePer;
			}
		}

		// Candidate robot numbers for the grade: the base numbers always, the shop robots whose
		// purchase flag is "Y", and any other robots of that grade whose "Produce_Robot_" flag is
		// "Y". The base and shop keys are removed from the grade list first so that no number is
		// added twice.
		List<int> aCreateIdex = new List<int>();

		if( aGrade.Equals( "C" ) == true )
		{
			aCreateIdex.Add( 1 );
			aCreateIdex.Add( 17 );
			aCreateIdex.Add( 21 );

			string aState = csPlayerSecure.GetInstance().GetString( "Shop_Buy_Robot_Index_2_Sate" );
			if( aState.Equals( "Y" ) == true )
			{
				aCreateIdex.Add( 2 );
			}

			aState = csPlayerSecure.GetInstance().GetString( "Shop_Buy_Robot_Index_13_Sate" );
			if( aState.Equals( "Y" ) == true )
			{
				aCreateIdex.Add( 13 );
			}

			aState = csPlayerSecure.GetInstance().GetString( "Shop_Buy_Robot_Index_20_Sate" );
			if( aState.Equals( "Y" ) == true )
			{
				aCreateIdex.Add( 20 );
			}

			List<string> aKeyList = csGameInfoController.GetGameInfoController().RobotGradeInfo("C");
			aKeyList.Remove( "Robo_C_01" );
			aKeyList.Remove( "Robo_C_17" );
			aKeyList.Remove( "Robo_C_21" );
			aKeyList.Remove( "Robo_C_02" );
			aKeyList.Remove( "Robo_C_13" );
			aKeyList.Remove( "Robo_C_20" );

			for( int i = 0; i < aKeyList.Count; i++ )
			{
				string aUseState = csPlayerSecure.GetInstance().GetString( "Produce_Robot_" + aKeyList[i] );
				if( aUseState == "Y" )
				{
					aCreateIdex.Add( int.Parse( aKeyList[i].Replace( "Robo_C_", string.Empty ) ) );
				}
			}
		}
		else if( aGrade.Equals( "B" ) == true )
		{
			aCreateIdex.Add( 12 );

			string aState = csPlayerSecure.GetInstance().GetString( "Shop_Buy_Robot_Index_4_Sate" );
			if( aState.Equals( "Y" ) == true )
			{
				aCreateIdex.Add( 4 );
			}
			
			aState = csPlayerSecure.GetInstance().GetString( "Shop_Buy_Robot_Index_6_Sate" );
			if( aState.Equals( "Y" ) == true )
			{
				aCreateIdex.Add( 6 );
			}
			
			aState = csPlayerSecure.GetInstance().GetString( "Shop_Buy_Robot_Index_10_Sate" );
			if( aState.Equals( "Y" ) == true )
			{
				aCreateIdex.Add( 10 );
			}

			List<string> aKeyList = csGameInfoController.GetGameInfoController().RobotGradeInfo("B");
			aKeyList.Remove( "Robo_B_12" );
			aKeyList.Remove( "Robo_B_04" );
			aKeyList.Remove( "Robo_B_06" );
			aKeyList.Remove( "Robo_B_10" );

			for( int i = 0; i < aKeyList.Count; i++ )
			{
				string aUseState = csPlayerSecure.GetInstance().GetString( "Produce_Robot_" + aKeyList[i] );
				if( aUseState == "Y" )
				{
					aCreateIdex.Add( int.Parse( aKeyList[i].Replace( "Robo_B_", string.Empty ) ) );
				}
			}
		}
		else if( aGrade.Equals( "A" ) == true )
		{
			aCreateIdex.Add( 15 );

			List<string> aKeyList = csGameInfoController.GetGameInfoController().RobotGradeInfo("A");
			aKeyList.Remove( "Robo_A_15" );

			for( int i = 0; i < aKeyList.Count; i++ )
			{
				string aUseState = csPlayerSecure.GetInstance().GetString( "Produce_Robot_" + aKeyList[i] );
				if( aUseState == "Y" )
				{
					aCreateIdex.Add( int.Parse( aKeyList[i].Replace( "Robo_A_", string.Empty ) ) );
				}
			}
		}

		// Robot type of each candidate, kept parallel to aCreateIdex; single-digit numbers are
		// padded, so 7 is read from the key "Robo_C_07".
		List<string> aTypeKey = new List<string>();
		for( int i = 0; i < aCreateIdex.Count; i++ )
		{
			int aIndex = aCreateIdex[i];
			string aIndexKey = aIndex.ToString();
			if( aIndexKey.Length == 1 )
				aIndexKey = "0" + aIndexKey;

			aTypeKey.Add( csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Robot, "Robo_" + aGrade + "_" + aIndexKey, "Type" ) );
		}

		// The weight row is split on '-'; RobotTypeCheck uses its length to tell the five-type row
		// from the three-type row.
		string[] aRobotTypePerInfo = csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Product, "Robot_01", aXmlKey ).Split( '-' );
		string aCreateRobotType = this.RobotTypeCheck( aRobotTypePerInfo, aTypeKey, this.mRobotAddType, this.mRobotAddPer );

		// Only candidates of the drawn type remain. aGradeList stays parallel to aCreateOkList, so
		// one random index picks both the number and the graded key.
		List<int> aCreateOkList = new List<int>();
		for( int i = 0; i < aCreateIdex.Count; i++ )
		{
			int aIndex = aCreateIdex[i];
			string aIndexKey = aIndex.ToString();
			if( aIndexKey.Length == 1 )
				aIndexKey = "0" + aIndexKey;

			string aTempType = csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Robot, "Robo_" + aGrade + "_" + aIndexKey, "Type" );
			if( aTempType == aCreateRobotType )
			{
				aCreateOkList.Add( aCreateIdex[i] );
				aGradeList.Add("Robo_" + aGrade + "_" + aIndexKey);
			}
		}

		// The integer Range leaves out its upper bound, so the index is always a valid one for a
		// non-empty list.
		int aSelsectIndex = UnityEngine.Random.Range( 0, aCreateOkList.Count );

		string aKey = string.Empty;
		aKey = aCreateOkList[aSelsectIndex].ToString();

		if( aKey.Length == 1 )
			aKey = "0" + aKey;

		// Saved robots are keyed "Robo_<nn>" without the grade. A robot already owned gets its
		// Count raised by one; a new one is saved with Count 0.
		Dictionary<string, string> aCheckInfo = csGameInfoController.GetGameInfoController().GetRobotInfo( "Robo_" + aKey );
		if( aCheckInfo != null )
		{
			int aCount = int.Parse( aCheckInfo["Count"] );
			aCount++;
			aCheckInfo["Count"] = aCount.ToString();
			csGameInfoController.GetGameInfoController().SetRobotInfo( "Robo_" + aKey, aCheckInfo, false );
		}
		else
		{
			aCheckInfo = new Dictionary<string, string>();
			aCheckInfo.Add( "Key", "Robo_" + aKey );
			aCheckInfo.Add( "Level", "0" );
			aCheckInfo.Add( "AddSkillKey", "None" );
			aCheckInfo.Add( "Grade", aGrade );
			aCheckInfo.Add( "Origin", aGrade );
			aCheckInfo.Add( "BattleState", "N" );
			aCheckInfo.Add( "RefresehTime", "0" );
			aCheckInfo.Add( "BrokenState", "N" );
			aCheckInfo.Add( "Count", "0" );
			aCheckInfo.Add( "Equip_1", "N" );
			aCheckInfo.Add( "Equip_2", "N" );
			aCheckInfo.Add( "Equip_3", "N" );
			aCheckInfo.Add( "Equip_4", "N" );
			aCheckInfo.Add( "Equip_5", "N" );
			csGameInfoController.GetGameInfoController().SaveCreateRobotInfo( aCheckInfo, true );
		}

		// The slot is reset to idle before the result popup opens, so the view shows it free
		// again.
		csPlayerSecure.GetInstance().SetString( this.mStateKey, "N", csDataReadWriteManager.FlushState.FlushState_Default );
		this.RefreshList();

		this.mProduceDone.ShowPopup( "Robo_" + aKey, aGradeList[ aSelsectIndex ], "1" );
	}

	/// <summary>
	/// Tutorial result: saves a fixed grade C record for robot 21 with the usual default fields,
	/// resets the slot, shows it and moves the tutorial to its next step.
	/// </summary>
	private void TutoRobotComplete()
	{
		string aKey = "21";
		Dictionary<string, string> aCheckInfo = csGameInfoController.GetGameInfoController().GetRobotInfo( "Robo_" + aKey );
		aCheckInfo = new Dictionary<string, string>();
		aCheckInfo.Add( "Key", "Robo_" + aKey );
		aCheckInfo.Add( "Level", "0" );
		aCheckInfo.Add( "AddSkillKey", "None" );
		aCheckInfo.Add( "Grade", "C" );
		aCheckInfo.Add( "Origin", "C" );
		aCheckInfo.Add( "BattleState", "N" );
		aCheckInfo.Add( "RefresehTime", "0" );
		aCheckInfo.Add( "BrokenState", "N" );
		aCheckInfo.Add( "Count", "0" );
		aCheckInfo.Add( "Equip_1", "N" );
		aCheckInfo.Add( "Equip_2", "N" );
		aCheckInfo.Add( "Equip_3", "N" );
		aCheckInfo.Add( "Equip_4", "N" );
		aCheckInfo.Add( "Equip_5", "N" );
		csGameInfoController.GetGameInfoController().SaveCreateRobotInfo( aCheckInfo, true );

		csPlayerSecure.GetInstance().SetString( this.mStateKey, "N", csDataReadWriteManager.FlushState.FlushState_Default );
		this.RefreshList();
		this.mProduceDone.ShowPopup( "Robo_21", "Robo_C_21", "1" );

		csPlayGameController.GetPlayGameController().mTutorialController.ButtonActionNext();
	}

	/// <summary>
	/// Draws a robot type with one roll from 0 to 100. Each candidate gets its own entry (its
	/// type's base weight plus any add bonus), so a type with more candidates gets more weight in
	/// total. The five-weight row is read in the order C, B, E, D, I.
	/// </summary>
	private string RobotTypeCheck( string[] _per, List<string> _type, Dictionary<string, string> _add, Dictionary<string, float> _addPer )
	{
		float aRand = UnityEngine.Random.Range( 0f, 100f );

		string aResultType = string.Empty;
		if( _per.Length == 5 )
		{
			List<float> aResultTypePer = new List<float>();
			float aTotalPer = 0f;
			int aCheckIndex = 0;

			for( int i = 0; i < _type.Count; i++ )
			{
				if( _type[i].Equals( "C" ) == true )
				{
					float aConvert = float.Parse( _per[0] );
					if( _add.ContainsKey( "C" ) == true )
						aConvert += _addPer["C"];

					aResultTypePer.Add( aConvert );
				}
				else if( _type[i].Equals( "B" ) == true )
				{
					float aConvert = float.Parse( _per[1] );
					if( _add.ContainsKey( "B" ) == true )
						aConvert += _addPer["B"];

					aResultTypePer.Add( aConvert );
				}
				else if( _type[i].Equals( "E" ) == true )
				{
					float aConvert = float.Parse( _per[2] );
					if( _add.ContainsKey( "E" ) == true )
						aConvert += _addPer["E"];

					aResultTypePer.Add( aConvert );
				}
				else if( _type[i].Equals( "D" ) == true )
				{
					float aConvert = float.Parse( _per[3] );
					if( _add.ContainsKey( "D" ) == true )
						aConvert += _addPer["D"];

					aResultTypePer.Add( aConvert );
				}
				else if( _type[i].Equals( "I" ) == true )
				{
					float aConvert = float.Parse( _per[4] );
					if( _add.ContainsKey( "I" ) == true )
						aConvert += _addPer["I"];

					aResultTypePer.Add( aConvert );
				}

				// aCheckIndex tracks the entry with the largest weight, which later takes any
				// shortfall below 100.
				aTotalPer += aResultTypePer[aResultTypePer.Count - 1];

				if( aResultTypePer[i] > aResultTypePer[aCheckIndex] )
				{
					aCheckIndex = i;
				}
			}

			// Whatever is left of 100 is shared equally. Example: entries C 30 and B 20 sum to 50,
			// each gets 25, giving 55 and 45, and cumulative totals of 55 and 100, so a roll of 60
			// returns B. If the weights add up to more than 100, the share is negative and lowers
			// every entry.
			aTotalPer = 100f - aTotalPer;
			aTotalPer /= aResultTypePer.Count;

			float aCheckTotalPer = 0f;
			for( int i = 0; i < aResultTypePer.Count; i++ )
			{
				aResultTypePer[i] += aTotalPer;
				aCheckTotalPer += aResultTypePer[i];
			}

			if( aCheckTotalPer < 100f )
			{
				aCheckTotalPer = 100f - aCheckTotalPer;
				aResultTypePer[aCheckIndex] += aCheckTotalPer;
			}

			// Running totals; the first total greater than the roll decides the entry, and the
			// first candidate's type is the fallback.
			List<float> aResultNewTypePer = new List<float>();
			for( int i = 0; i < aResultTypePer.Count; i++ )
			{
				float aTemp = aResultTypePer[i];
				if( aResultNewTypePer.Count > 0 )
				{
					aTemp += aResultNewTypePer[aResultNewTypePer.Count - 1];
				}
				aResultNewTypePer.Add( aTemp );
			}

			for( int i = 0; i < aResultNewTypePer.Count; i++ )
			{
				if( aResultNewTypePer[i] > aRand )
				{
					return _type[i];
				}
			}

			return _type[0];
		}
		else
		{
			// The three-weight row is read in the order D, I, S. An S entry keeps its base weight
			// and gets no share of the remainder, so the share is divided among the other entries.
			bool aExState = false;
			int aExIndex = 0;

			List<float> aResultTypePer = new List<float>();
			float aTotalPer = 0f;
			int aCheckIndex = 0;

			for( int i = 0; i < _type.Count; i++ )
			{
				if( _type[i].Equals( "D" ) == true )
				{
					float aConvert = float.Parse( _per[0] );
					if( _add.ContainsKey( "D" ) == true )
						aConvert += _addPer["D"];

					aResultTypePer.Add( aConvert );
				}
				else if( _type[i].Equals( "I" ) == true )
				{
					float aConvert = float.Parse( _per[1] );
					if( _add.ContainsKey( "I" ) == true )
						aConvert += _addPer["I"];

					aResultTypePer.Add( aConvert );
				}
				else if( _type[i].Equals( "S" ) == true )
				{
					float aConvert = float.Parse( _per[2] );
					aResultTypePer.Add( aConvert );
					aExState = true;
					aExIndex = i;
				}

				aTotalPer += aResultTypePer[aResultTypePer.Count - 1];

				if( aResultTypePer[i] > aResultTypePer[aCheckIndex] )
				{
					aCheckIndex = i;
				}
			}

			aTotalPer = 100f - aTotalPer;
			int aDiVideCount = aResultTypePer.Count;
			if( aExState == true )
				aDiVideCount -= 1;

			aTotalPer /= aDiVideCount;

			float aCheckTotalPer = 0f;
			for( int i = 0; i < aResultTypePer.Count; i++ )
			{
				if( aExState == false )
				{
					aResultTypePer[i] += aTotalPer;
				}
				else if( aExIndex != i )
				{
					aResultTypePer[i] += aTotalPer;
				}
				aCheckTotalPer += aResultTypePer[i];
			}

			if( aCheckTotalPer < 100f )
			{
				aCheckTotalPer = 100f - aCheckTotalPer;
				aResultTypePer[aCheckIndex] += aCheckTotalPer;
			}

			// Cumulative totals are compared with the roll, as above.
			float aSumPer = 0f;
			for( int i = 0; i < aResultTypePer.Count; i++ )
			{
				aSumPer += aResultTypePer[i];
				if( aSumPer > aRand )
				{
					return _type[i];
				}
			}
		}

		return _type[0];
	}

	/// <summary>
	/// Grants a random gear of the stored gear type. The grade is rolled on cumulative thresholds,
	/// as for robots, and also picks the sort key Nor, Rare or Uni.
	/// </summary>
	private void GearComplete()
	{
		float aCPlus = float.Parse( csPlayerSecure.GetInstance().GetString( "ProductGearNorPer" ).Replace( "Per_", string.Empty ) );
		float aBPlus = aCPlus + float.Parse( csPlayerSecure.GetInstance().GetString( "ProductGearRarePer" ).Replace( "Per_", string.Empty ) );
		float aAPlus = aBPlus + float.Parse( csPlayerSecure.GetInstance().GetString( "ProductGearUniPer" ).Replace( "Per_", string.Empty ) );
		float aGradeRand = UnityEngine.Random.Range( 0f, 100f );
		
		string aGrade = "C";
		string aGradeKey = "Grade";
		string aSortXmlKey = "Nor";
		if( aGradeRand < aCPlus )
		{
			aGrade = "C";
			aSortXmlKey = "Nor";
		}
		else if( aGradeRand < aBPlus )
		{
			aGrade = "B";
			aSortXmlKey = "Rare";
		}
		else
		{
			aGrade = "A";
			aSortXmlKey = "Uni";
		}
		
		aGradeKey += aGrade;

		
		string aKey = csPlayerSecure.GetInstance().GetString( "ProductGearKey" );
		// The gear type is the stored key without "Gear_0", so "Gear_03" gives "3".
		string aEnd = aKey.Replace( "Gear_0", string.Empty );
		
		Dictionary<string, Dictionary<string, string>> aGearInfo = csTableManager.GetInstance().GetTableInfo( csTableManager.TableKey_DicType.TableKey_DicType_Gear );
		List<string> aGearDataList = new List<string>();
		foreach( string aCheckKey in aGearInfo.Keys )
		{
			// Character 5 of a gear key is its grade, so "Gear_B_12" is grade B. Only gears of the
			// rolled grade and the stored type are candidates.
			char aGearGrad = aCheckKey[5];
			if( aGearGrad.ToString() == aGrade )
			{
				if( aGearInfo[aCheckKey]["GearType"] == aEnd )
				{
					aGearDataList.Add( aCheckKey );
				}
			}
		}

		Dictionary<string, Dictionary<string, string>> aGearSortInfo = csGameInfoController.GetGameInfoController().GetGearTypeInfo( aSortXmlKey, aEnd );
		
		int aSelectIndex = UnityEngine.Random.Range( 0, aGearDataList.Count );
		
		string aGearKey = aGearDataList[aSelectIndex];
		
		Dictionary<string, string> aAddInfo = new Dictionary<string, string>();

		// A float Range includes both of its bounds, so this check passes only when the roll hits
		// exactly 0.01; the gear is then replaced by an S-grade gear from the list for its type.
		float aExRadn = UnityEngine.Random.Range( 0.01f, 100f );
		if( aExRadn <= 0.01f )
		{
			List<string> aExGearList = new List<string>();

			if( aEnd == "1" )
			{
				aExGearList = new List<string>(){ 
					"28", 
					"33", 
					"38", 
					"43" 
				};
			}
			else if( aEnd == "2" )
			{
				aExGearList = new List<string>(){ 
					"30", 
					"35", 
					"40", 
					"45"
				};
			}
			else if( aEnd == "3" )
			{
				aExGearList = new List<string>(){ 
					"29", 
					"34", 
					"39", 
					"44"
				};
			}
			else if( aEnd == "4" )
			{
				aExGearList = new List<string>(){ 
					"27", 
					"32", 
					"37", 
					"42"
				};
			}
			else if( aEnd == "5" )
			{
				aExGearList = new List<string>(){ 
					"26", 
					"31", 
					"36", 
					"41"
				};
			}

			// The integer Range leaves out its upper bound, so the pick is index 1, 2 or 3 of the
			// four entries.
			int aExSelectIndex = UnityEngine.Random.Range( 1, aExGearList.Count );

			aGrade = "S";
			aGearKey = "Gear_S_" + aExGearList[ aExSelectIndex ];

			Debug.Log( "ExGear Create");
		}

		aAddInfo.Add( "Key", aGearKey );
		aAddInfo.Add( "Grade", aGrade );
		aAddInfo.Add( "Level", "0" );
		aAddInfo.Add( "Equip", "N" );
		aAddInfo.Add( "SkillType", "NULL" );
		aAddInfo.Add( "EquipRobotKey", "N" );
		aAddInfo.Add( "GearType", csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Gear, aGearKey, "GearType" ) );
		
		// 보관함 체크하여여 넣어주기
		int aCheckCount = csPlayGameController.GetPlayGameController().RemainingGearCount();
		if( aCheckCount >= 1 )
		{
			string aGearPid = csGameInfoController.GetGameInfoController().CreateGearPrivateKey();
			aAddInfo.Add( "PidKey", aGearPid );
			csGameInfoController.GetGameInfoController().AddGearInfo( aAddInfo );
		}
		else
		{
			Dictionary<string, string> aMailInfo = new Dictionary<string, string>();
			aMailInfo.Add( "Type", "Gear" );
			aMailInfo.Add( "Bonus", "N" );
			aMailInfo.Add( "Key", aGearKey );
			aMailInfo.Add( "Count", "1" );
			aMailInfo.Add( "Grade", aGrade );
			
			csMailController.GetMailController().SendLocalMail( aMailInfo, LO.UILabelString( "Text1344" ), LO.UILabelString( "Text1345" ) );
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem( LO.UILabelString( "Text1328" ), 3f );
		}

		csPlayerSecure.GetInstance().SetString( this.mStateKey, "N", csDataReadWriteManager.FlushState.FlushState_Default );
		this.RefreshList();
		this.mProduceDone.ShowPopup( "Gear", aGearKey, "1" );
	}

	/// <summary>
	/// Grants the stored material count, or energy. The stored state is reset before granting here,
	/// while the key and count are read from storage first.
	/// </summary>
	private void MaterialComplete()
	{
		string aKey = csPlayerSecure.GetInstance().GetString( "ProductMaterialKey" );
		int aCount = int.Parse(csPlayerSecure.GetInstance().GetString( "ProductMaterialCount" ).Replace( "Count_", string.Empty ) );

		csPlayerSecure.GetInstance().SetString( this.mStateKey, "N", csDataReadWriteManager.FlushState.FlushState_Default );
		this.RefreshList();
		
		// The grade is taken from the letters in the key, checked in the order B, A, S; a key with
		// none of them stays C.
		string aGrade = "C";
		if( aKey != "Energy" )
		{
			if( aKey.Contains( "B" ) == true )
			{
				aGrade = "B";
			}
			else if( aKey.Contains( "A" ) == true )
			{
				aGrade = "A";
			}
			else if( aKey.Contains( "S" ) == true )
			{
				aGrade = "S";
			}

			// 보관함 체크하여여 넣어주기
			int aCheckCount = csPlayGameController.GetPlayGameController().RemainingStorageCount();
			// The whole count must fit in storage; otherwise all of it goes to mail, none of it to
			// storage.
			if( aCheckCount >= aCount )
			{
				csGameInfoController.GetGameInfoController().AddMaterialInfo( aKey, aCount, false );
			}
			else
			{
				Dictionary<string, string> aMailInfo = new Dictionary<string, string>();
				aMailInfo.Add( "Type", "Mat" );
				aMailInfo.Add( "Bonus", "N" );
				aMailInfo.Add( "Key", aKey );
				aMailInfo.Add( "Count", aCount.ToString() );
				aMailInfo.Add( "Grade", aGrade );
				
				csMailController.GetMailController().SendLocalMail( aMailInfo, LO.UILabelString( "Text1330" ), LO.UILabelString( "Text1331" ) );
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem( LO.UILabelString( "Text1326" ), 3f );
			}

			this.mProduceDone.ShowPopup( "Mat", aKey, aCount.ToString() );
		}
		else if( aKey == "Energy" )
		{
			// 에너지는 바로 더함
			csPlayGameController.GetPlayGameController().AddEnergy( aCount, true );
			this.mProduceDone.ShowPopup( "Energy", aKey, aCount.ToString() );
			aGrade = "A";
		}
	}
	
	/// <summary>
	/// Grants a blueprint result. When no type is stored, a key containing "Robo" means a robot and
	/// any other key means a gear.
	/// </summary>
	private void BluePrintComplete()
	{
		string aKey		= csPlayerSecure.GetInstance().GetString( "ProductBluePrintKey" );
		string aType	= csPlayerSecure.GetInstance().GetString( "ProductBluePrintType" );
		if( aType == string.Empty )
		{
			if( aKey.Contains( "Robo" ) == true )
			{
				aType = "Robot";
			}
			else
			{
				aType = "Gear";
			}
		}

		if( aType == "Robot" )
		{
			string aGrade		= csGameInfoController.GetGameInfoController().BluePrintGrade( aKey );
			// The grade is inserted after "Robo": "Robo_07" with grade B becomes "Robo_B_07", the
			// key the robot list and the draw read as unlocked. The saved record keeps the key
			// without the grade.
			string aResultKey	= aKey.Insert( 4, "_" + aGrade );
			csPlayerSecure.GetInstance().SetString( "Produce_Robot_" + aResultKey, "Y", csDataReadWriteManager.FlushState.FlushState_Default );

			Dictionary<string, string> aCheckInfo = csGameInfoController.GetGameInfoController().GetRobotInfo( aKey );

			// Same record rule as RobotComplete: an owned robot gets Count plus one, a new one is
			// saved with Count 0 and the blueprint grade.
			if( aCheckInfo != null )
			{
				int aCount = int.Parse( aCheckInfo["Count"] );
				aCount++;
				aCheckInfo["Count"] = aCount.ToString();
				csGameInfoController.GetGameInfoController().SetRobotInfo( aKey, aCheckInfo, false );
			}
			else
			{
				aCheckInfo = new Dictionary<string, string>();
				aCheckInfo.Add( "Key", aKey );
				aCheckInfo.Add( "Level", "0" );
				aCheckInfo.Add( "AddSkillKey", "None" );
				aCheckInfo.Add( "Grade", aGrade );
				aCheckInfo.Add( "Origin", aGrade );
				aCheckInfo.Add( "BattleState", "N" );
				aCheckInfo.Add( "RefresehTime", "0" );
				aCheckInfo.Add( "BrokenState", "N" );
				aCheckInfo.Add( "Count", "0" );
				aCheckInfo.Add( "Equip_1", "N" );
				aCheckInfo.Add( "Equip_2", "N" );
				aCheckInfo.Add( "Equip_3", "N" );
				aCheckInfo.Add( "Equip_4", "N" );
				aCheckInfo.Add( "Equip_5", "N" );
				csGameInfoController.GetGameInfoController().SaveCreateRobotInfo( aCheckInfo, true );
			}
			
			this.mProduceDone.ShowPopup( aKey, aResultKey, "1" );
		}
		else if( aType == "Gear" )
		{
			// The grade is the first character after "Gear_", so "Gear_A_05" gives "A". The gear
			// then goes to storage if there is a free slot, or to mail otherwise.
			string aGrade = aKey.Replace( "Gear_", string.Empty );
			aGrade = aGrade.Remove( 1 );

			// 보관함 체크하여여 넣어주기
			int aCheckCount = csPlayGameController.GetPlayGameController().RemainingGearCount();
			if( aCheckCount >= 1 )
			{
				string aGearPid = csGameInfoController.GetGameInfoController().CreateGearPrivateKey();
				
				Dictionary<string, string> aAddInfo = new Dictionary<string, string>();
				aAddInfo.Add( "PidKey", aGearPid );
				aAddInfo.Add( "Key", aKey );
				aAddInfo.Add( "Grade", aGrade );
				aAddInfo.Add( "Level", "0" );
				aAddInfo.Add( "Equip", "N" );
				aAddInfo.Add( "SkillType", "NULL" );
				aAddInfo.Add( "EquipRobotKey", "N" );
				aAddInfo.Add( "GearType", csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Gear, aKey, "GearType" ) );
				
				csGameInfoController.GetGameInfoController().AddGearInfo( aAddInfo );
			}
			else
			{
				Dictionary<string, string> aMailInfo = new Dictionary<string, string>();
				aMailInfo.Add( "Type", "Gear" );
				aMailInfo.Add( "Bonus", "N" );
				aMailInfo.Add( "Key", aKey );
				aMailInfo.Add( "Count", "1" );
				aMailInfo.Add( "Grade", aGrade );
				
				csMailController.GetMailController().SendLocalMail( aMailInfo, LO.UILabelString( "Text1344" ), LO.UILabelString( "Text1345" ) );
			}

			this.mProduceDone.ShowPopup( "Gear", aKey, "1" );

		}

		// Unlike the other grant routines, this one resets the slot after the result popup is
		// opened.
		csPlayerSecure.GetInstance().SetString( this.mStateKey, "N", csDataReadWriteManager.FlushState.FlushState_Default );
		this.RefreshList();
	}

	/// <summary>
	/// Grants the stored EX gear at grade S, to storage when a gear slot is free and otherwise by
	/// local mail, with no notice shown.
	/// </summary>
	public void ExGearComplete()
	{
		string aKey = csPlayerSecure.GetInstance().GetString( "ProductExGearKey" );

		int aCheckCount = csPlayGameController.GetPlayGameController().RemainingGearCount();
		if( aCheckCount >= 1 )
		{
			string aGearPid = csGameInfoController.GetGameInfoController().CreateGearPrivateKey();
			
			Dictionary<string, string> aAddInfo = new Dictionary<string, string>();
			aAddInfo.Add( "PidKey", aGearPid );
			aAddInfo.Add( "Key", aKey );
			aAddInfo.Add( "Grade", "S" );
			aAddInfo.Add( "Level", "0" );
			aAddInfo.Add( "Equip", "N" );
			aAddInfo.Add( "EquipRobotKey", "N" );
			aAddInfo.Add( "SkillType", "NULL" );
			aAddInfo.Add( "GearType", csTableManager.GetInstance().GetDataFromTable( csTableManager.TableKey_DicType.TableKey_DicType_Gear, aKey, "GearType" ) );
			
			csGameInfoController.GetGameInfoController().AddGearInfo( aAddInfo );
		}
		else
		{
			Dictionary<string, string> aMailInfo = new Dictionary<string, string>();
			aMailInfo.Add( "Type", "Gear" );
			aMailInfo.Add( "Bonus", "N" );
			aMailInfo.Add( "Key", aKey );
			aMailInfo.Add( "Count", "1" );
			aMailInfo.Add( "Grade", "S" );
			
			csMailController.GetMailController().SendLocalMail( aMailInfo, LO.UILabelString( "Text1344" ), LO.UILabelString( "Text1345" ) );
		}
		
		csPlayerSecure.GetInstance().SetString( this.mStateKey, "N", csDataReadWriteManager.FlushState.FlushState_Default );
		this.RefreshList();
		this.mProduceDone.ShowPopup( "Gear", aKey, "1" );
	}

	/// <summary>
	/// The strip follows the pointer's offset from where the touch began. Screen.width is an
	/// integer, so the threshold uses integer division: a width of 1080 gives 180.
	/// </summary>
	private void ScrollDrag()
	{
		float aInPutX = Input.mousePosition.x;


		aInPutX -= this.mStartPosX;

		Vector3 aCal = this.mListBaseObj.transform.localPosition;
		aCal.x = aInPutX;

		this.mListBaseObj.transform.localPosition = aCal;

		if( aInPutX < 0f )
		{
			this.mDirState = false;
		}
		else
		{
			this.mDirState = true;
		}

		float aDevice = Screen.width / 6;
		// Passing the threshold either way commits a slot change; MoveList then settles the strip
		// and switches slots.
		if( aInPutX >= aDevice || aInPutX <= -aDevice )
		{
			this.mChangeState = true;
			this.mMoveState = true;
			this.mDragState = false;
			this.mListAnim.SetTrigger( "on" );
		}

		// With no touches left, the drag ends without a change and the strip goes back.
		int aPointCount = Input.touchCount;
		if( aPointCount <= 0 )
		{
			this.mChangeState = false;
			this.mMoveState = true;
			this.mDragState = false;
			this.mListAnim.SetTrigger( "on" );
		}
	}

	/// <summary>
	/// Puts the strip back at the origin at once, so the distance check passes in the same frame
	/// and a pending slot change runs right away.
	/// </summary>
	private void MoveList()
	{
		this.mListBaseObj.transform.localPosition = Vector3.zero;

		float aDist = Vector2.Distance( this.mListBaseObj.transform.localPosition, Vector3.zero );
		if( aDist < 0.02f )
		{
			this.mMoveState = false;
			if( this.mChangeState == true )
			{
				this.ListNextChange();
			}
		}
	}

	/// <summary>
	/// A drag to the right steps back one slot and a drag to the left steps forward, wrapping
	/// within 0 to 4: slot 0 dragged right becomes 4.
	/// </summary>
	private void ListNextChange()
	{
		this.mChangeState = false;
		if( this.mDirState == true )
		{
			this.mCurrentIndex--;
		}
		else
		{
			this.mCurrentIndex++;
		}

		if( this.mCurrentIndex < 0 )
		{
			this.mCurrentIndex = 4;
		}
		else if( this.mCurrentIndex > 4 )
		{
			this.mCurrentIndex = 0;
		}

		this.RefreshList();
	}

	/// <summary>
	/// Receives popup events. "TouchBegan" starts a drag only when the result popup is hidden, this
	/// popup is on top and no tutorial is running; a repeat touch during a drag keeps the original
	/// start position.
	/// </summary>
	public override void Listener( string _tag, Dictionary< string, string > _info = null )
	{
		if( _tag == "TouchBegan" )
		{
			if( this.mProduceDone.gameObject.activeSelf == false 
			    && csPlayGameController.GetPlayGameController().mPopupController.IsCurrentPopupShowing( this.gameObject ) == true 
			    && csPlayGameController.GetPlayGameController().GetTutorialState() == false )
			{
				if( this.mDragState == false )
				{
					this.mListAnim.SetTrigger( "drag" );
					this.mStartPosX = Input.mousePosition.x;
				}

				this.mDragState = true;
			}
		}
		else if( _tag == "GemComplete" )
		{
			csPlayerSecure.GetInstance().SetString( this.mStateKey, "Complete", csDataReadWriteManager.FlushState.FlushState_Default );
			this.mTimeState = false;
			csCashItemInfoManager.GetInstance().SubItemCountCash( csCashItemInfoManager.CashStateType.CashStateType_GEM, this.mSelectGemPrice );

			this.RefreshList();
			this.ButtonActionComplete();
		}
	}

	/// <summary>
	/// Opens the operate screen for the selected slot and saves the index so that reopening returns
	/// to it; closing with false keeps that saved index. In the tutorial, only steps T_2_4 and
	/// T_2_32 go ahead, and T_2_32 always uses slot 1.
	/// </summary>
	public void ButtonActionOperate()
	{
		if( csPlayGameController.GetPlayGameController().GetTutorialState() == false )
		{
			csPlayGameController.GetPlayGameController().ButtonActionShowGearOperate( this.mCurrentIndex );
			csPlayerSecure.GetInstance().SetString( "ProduceSelectIndex", this.mCurrentIndex.ToString(), csDataReadWriteManager.FlushState.FlushState_Default );
			this.ButtonActionClose( false );
		}
		else
		{
			if( csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex == "T_2_4" )
			{
				csPlayGameController.GetPlayGameController().ButtonActionShowGearOperate( this.mCurrentIndex );
				csPlayerSecure.GetInstance().SetString( "ProduceSelectIndex", this.mCurrentIndex.ToString(), csDataReadWriteManager.FlushState.FlushState_Default );
				this.mTutoClose = true;
				this.ButtonActionClose( false );
				csPlayGameController.GetPlayGameController().mTutorialController.ButtonActionNext();
			}
			else if ( csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex == "T_2_32" )
			{
				csPlayGameController.GetPlayGameController().ButtonActionShowGearOperate( 1 );
				csPlayerSecure.GetInstance().SetString( "ProduceSelectIndex", "1", csDataReadWriteManager.FlushState.FlushState_Default );
				this.mTutoClose = true;
				this.ButtonActionClose( false );
				csPlayGameController.GetPlayGameController().mTutorialController.ButtonActionNext();
			}
		}
	}

	/// <summary>
	/// Outside the tutorial, an open result popup is closed first and this popup stays open. A
	/// close with _popup true resets the saved slot to 0. During the tutorial, only a close allowed
	/// by mTutoClose goes through, and it uses up that permission.
	/// </summary>
	public override void ButtonActionClose( bool _popup = true )
	{
		if( csPlayGameController.GetPlayGameController().GetTutorialState() == false )
		{
			if( this.mProduceDone.gameObject.activeSelf == true )
			{
				this.mProduceDone.ButtonActionClose();
			}
			else
			{
				base.ButtonActionClose( false );
				if( _popup == true )
				{
					csPlayerSecure.GetInstance().SetString( "ProduceSelectIndex", "0", csDataReadWriteManager.FlushState.FlushState_Default );
				}
			}
		}
		else
		{
			if( this.mTutoClose == true )
			{
				this.mTutoClose = false;
				if( this.mProduceDone.gameObject.activeSelf == true )
				{
					this.mProduceDone.ButtonActionClose();
				}
				else
				{
					base.ButtonActionClose( false );
				}
			}
		}
	}

	/// <summary>
	/// Outside the tutorial, returns the selected slot to idle by saving "N" and rebuilding the
	/// view.
	/// </summary>
	public void ButtonActionCancel()
	{
		if( csPlayGameController.GetPlayGameController().GetTutorialState() == false )
		{
			csSoundDelegater.PlayEffect( "Button00" );

			csPlayerSecure.GetInstance().SetString( this.mStateKey, "N", csDataReadWriteManager.FlushState.FlushState_Default );
			this.RefreshList();
		}
	}

	/// <summary>
	/// With enough gems for the current price, a confirmation notice is shown whose "GemComplete"
	/// tag is handled in Listener; otherwise a short system message is shown. In the tutorial, step
	/// T_2_23 completes the slot at once with no gem charge.
	/// </summary>
	public void ButtonActionGemDone()
	{
		if( csPlayGameController.GetPlayGameController().GetTutorialState() == false )
		{
			csSoundDelegater.PlayEffect( "Button00" );

			int aGem = csCashItemInfoManager.GetInstance().GetItemCountCash( csCashItemInfoManager.CashStateType.CashStateType_GEM );
			if( aGem >= this.mSelectGemPrice )
			{
				Dictionary<string, string> aInfo = new Dictionary<string, string>();
				aInfo.Add( "Title", "Text511" );
				aInfo.Add( "Dec", "Text957" );
				aInfo.Add( "Tag", "GemComplete" );
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupNotice( this, aInfo, true );
			}
			else
			{
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem( LO.UILabelString( "Text1216" ), 3f );
			}

		}
		else
		{
			if( csPlayGameController.GetPlayGameController().mTutorialController.mTutorialIndex == "T_2_23" )
			{
				csSoundDelegater.PlayEffect( "Button00" );
				
				csPlayerSecure.GetInstance().SetString( this.mStateKey, "Complete", csDataReadWriteManager.FlushState.FlushState_Default );
				this.mTimeState = false;
				this.RefreshList();
				
				this.ButtonActionComplete();
			}

		}



	}

}
