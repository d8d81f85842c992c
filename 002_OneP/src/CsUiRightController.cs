/*
 * Drives the right-hand play panel, which holds the ounce level, the rail speed and the second
 * tongs slot. Most of its state lives in csPlayerSecure string keys, and each handler reads or
 * writes those keys before it updates the sprites and texts. AllRefresh rebuilds the whole panel
 * from storage and pushes the saved speed to the rail controller. The button handlers change one
 * value each, keep it within its bounds and tell the controllers that depend on it.
 * RailAnimationEnd shows the rail tutorial once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.Advertisements;
using Facebook.Unity;

public class csUiRightController : MonoBehaviour
{
    // UI Object //
	public csRailController mRailController;	// 레일 컨트롤러 //
	public Text mRailSpeedText;
	public Image mOunceLockImage;
	public Text mOunceText;

	public Image mSecondTongsImage;
	public GameObject mSecondTongsOffObj;
	public Text mSecondEnergyText;

	// Etc whatever //
	private int mRailSpeed = 2;
	
	void Start()
	{
		// Runs AllRefresh on start, which also resolves mRailController, so the speed handlers
		// that use it directly depend on this having run first.
		AllRefresh();
	}

	void OnEnable()
	{
		
	}
	
	public void AllRefresh()
	{
		string _state = csPlayerSecure.GetInstance().GetString("OunceUpLockState");
		
		// Only "Y" shows the locked icon; "N", empty or any other value shows Lock4.
		if(_state == "Y")
		{
			mOunceLockImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Lock3");
		}
		else
		{
			mOunceLockImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Lock4");
		}
		
		string _ounce = csGameInfoController.GetGameInfoController().GetCurrentOunce();
		mOunceText.text = _ounce + " Ounce";

		string _railSpeed = csPlayerSecure.GetInstance().GetString("RailSpeed");
		// A missing key falls back to the field's own default of 2, so int.Parse gets "2" instead
		// of an empty string.
		if(_railSpeed == string.Empty)	_railSpeed = "2";
		mRailSpeed = int.Parse(_railSpeed);
		mRailSpeedText.text = "x" + mRailSpeed.ToString();
		// When no controller is assigned in the inspector, it is looked up by the scene object
		// named "Rail".
		if(mRailController==null)
		{
			GameObject _gameobject = GameObject.Find("Rail");
			mRailController = _gameobject.GetComponent<csRailController>();
		}
		mRailController.SetRailSpeed(mRailSpeed);

		csJunkController.GetJunkController().RadioActiveRefresh();

		// Tongs //
		
		TongsRefresh();
	}
	
	public void ButtonActionOunceLock()
	{
		csSoundDelegater.PlayEffect("Button00");

		string _state = csPlayerSecure.GetInstance().GetString("OunceUpLockState");
		// Flips the flag between "Y" and "N" and keeps the icon in step; any value other than "Y"
		// counts as unlocked and becomes "Y".
		if(_state == "Y")
		{
			mOunceLockImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Lock4");
			csPlayerSecure.GetInstance().SetString("OunceUpLockState", "N");
		}
		else
		{
			mOunceLockImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Lock3");
			csPlayerSecure.GetInstance().SetString("OunceUpLockState", "Y");
		}
	}
	
	public void ButtonActionOunceDown()
	{
		int _ounce = int.Parse(csGameInfoController.GetGameInfoController().GetCurrentOunce());
		// The lower bound is 1, and the early return also skips the click sound at the limit.
		if(_ounce <= 1)		return;

		csSoundDelegater.PlayEffect("Button00");

		--_ounce;
		// The new value is stored before OunceRefresh so the junk controller reads the updated
		// ounce.
		csGameInfoController.GetGameInfoController().SetCurrentOunce(_ounce);
		csJunkController.GetJunkController().OunceRefresh();

		mOunceText.text = _ounce.ToString() + " Ounce";
	}
	
	public void ButtonActionOunceUp()
	{
		int _ounce = int.Parse(csGameInfoController.GetGameInfoController().GetCurrentOunce());
		
		int _maxOunce = csGameInfoController.GetGameInfoController().GetMaxOunce();
		// The upper bound comes from GetMaxOunce; at the maximum, nothing changes and no sound
		// plays.
		if(_ounce >= _maxOunce)		return;

		csSoundDelegater.PlayEffect("Button00");

		++_ounce;
		csGameInfoController.GetGameInfoController().SetCurrentOunce(_ounce);
		csJunkController.GetJunkController().OunceRefresh();

		mOunceText.text = _ounce.ToString() + " Ounce";
	}
	
	public void RailSpeedSetting(int _speed)
	{
		// Takes any value without the 1/2/4/6 steps used by the buttons, saves it and shows it.
		mRailSpeed = _speed;
		
		mRailController.SetRailSpeed(mRailSpeed);
		
		csPlayerSecure.GetInstance().SetString("RailSpeed", mRailSpeed.ToString());
		
		mRailSpeedText.text = "x" + mRailSpeed.ToString();
	}
	
	public void ButtonActionRailSpeedDown()
	{
		string _dataString = csPlayerSecure.GetInstance().GetString("ShopDevice_0");
		// Speed can be changed only when ShopDevice_0 is "Y"; otherwise the shop popup opens on
		// page 3.
		if(_dataString == "Y")
		{
			if(mRailSpeed <= 1)		return;

			csSoundDelegater.PlayEffect("Off00");

			// Steps down through 6→4→2→1, so 4 becomes 2. A value off that ladder, such as 3,
			// matches no branch but is still saved and shown unchanged.
			if(mRailSpeed == 2)			mRailSpeed = 1;
			else if(mRailSpeed == 4)	mRailSpeed = 2;
			else if(mRailSpeed == 6)	mRailSpeed = 4;
			
			mRailController.SetRailSpeed(mRailSpeed);
			
			csPlayerSecure.GetInstance().SetString("RailSpeed", mRailSpeed.ToString());
			
			mRailSpeedText.text = "x" + mRailSpeed.ToString();
		}
		else
		{
			csSoundDelegater.PlayEffect("Button00");

			// Shop Show //
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupShop(3);
		}
	}
	
	public void ButtonActionRailSpeedUp()
	{
		string _dataString = csPlayerSecure.GetInstance().GetString("ShopDevice_0");
		if(_dataString == "Y")
		{
			if(mRailSpeed >= 6)		return;

			csSoundDelegater.PlayEffect("Start00");

			// Steps up through 1→2→4→6, so 2 becomes 4, and 6 is the cap checked above.
			if(mRailSpeed == 1)			mRailSpeed = 2;
			else if(mRailSpeed == 2)	mRailSpeed = 4;
			else if(mRailSpeed == 4)	mRailSpeed = 6;
			
			mRailController.SetRailSpeed(mRailSpeed);
			
			csPlayerSecure.GetInstance().SetString("RailSpeed", mRailSpeed.ToString());
			
			mRailSpeedText.text = "x" + mRailSpeed.ToString();
		}
		else
		{
			csSoundDelegater.PlayEffect("Button00");

			// Shop Show //
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupShop(3);
		}
	}


	//// Tongs ////

	public void TongsRefresh()
	{
		string _secondTongsName = csPlayerSecure.GetInstance().GetString("SecondTongs");
		// An empty name means no second tongs is owned; otherwise the sprite comes from the
		// table's "ObjName" column and the energy text from "Energy".
		if(!_secondTongsName.Equals(string.Empty))
		{
			mSecondTongsOffObj.SetActive(true);

			mSecondTongsImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Tongs,
			                                                          _secondTongsName,
			                                                          "ObjName"));

			mSecondEnergyText.text = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Tongs,
			                                                                      _secondTongsName,
			                                                                      "Energy");
		}
		else
		{
			// Shows only the placeholder icon and leaves the off object and the energy text as
			// they were.
			mSecondTongsImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Tongs");
		}
	}

	public void ButtonActionFirstTongsInfo()
	{
		// The first slot always shows the info for "Tongs_1".
		csPlayGameController.GetPlayGameController().mPopupController.ShowPopupTongsInfo("Tongs_1");
	}

	public void ButtonActionSecondTongsInfo()
	{
		string _secondTongsName = csPlayerSecure.GetInstance().GetString("SecondTongs");
		// Passes the stored name as is, which is empty when no second tongs is owned.
		csPlayGameController.GetPlayGameController().mPopupController.ShowPopupTongsInfo(_secondTongsName);
	}

	public void ButtonActionSecondTongsBuy()
	{
		csPlayGameController.GetPlayGameController().mPopupController.ShowPopupTongsBuy();
	}

	public void RailAnimationEnd()
	{
		string _data = csPlayerSecure.GetInstance().GetString("RailTutoTip");
		// The tutorial appears only until the flag is set to "Y" below.
		if(_data != "Y")
		{
			GameObject _gameobject = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("Tuto_Rail", "StoryMode");
			// It is placed under the main UI canvas and its position and scale are reset, so it
			// shows centred at normal size.
			_gameobject.transform.parent = csPlayGameController.GetPlayGameController().mPopupController.mMainUiCanvas.transform;
			_gameobject.transform.localPosition = Vector3.zero;
			RectTransform _rect = _gameobject.GetComponent<RectTransform>();
			_rect.localScale = Vector2.one;
			
			csPlayerSecure.GetInstance().SetString("RailTutoTip", "Y");
		}
	}
}
