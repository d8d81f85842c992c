using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens every screen of the play scene. The big popups are built once from their prefabs in
/// Resources/popup and kept; the small ones (notice, system message, guide, energy charge, robot
/// recharge, device found, dungeon result, buff) are panels of this object. The open big
/// popups form a stack whose top is mCurrentPopup.
/// </summary>
public class csPopupController : csEventListener
{
	public GameObject mCurrentPopup;
	public GameObject mMainUiCanvas;
	public Transform mBigPopupTransform;

	public GameObject mNoticeObj;
	public Text mNoticeTitle;
	public Text mNoticeDec;

	public GameObject mSystemObj;
	public Text mSystemText;

	public GameObject mGuideObj;
	public Image mGuideImage;

	public GameObject mEnergyObj;
	public Text mEnergyText;
	public Text mEnergyPriceText;

	public GameObject mRobotRefreshObj;
	public Text mRobotRefreshText;

	public GameObject mDeviceGetObj;
	public Image mDeviceGetImage;
	public Text mDeviceGetName;
	public Text mDeviceGetText;

	public GameObject mDungeonClearObj;
	public GameObject mDungeonFailObj;

	public GameObject mBuffObj;
	public Text mBuffText;

	public csPopupMaterialReward mMatRewardPopup;

	List<GameObject> mPopupList = new List<GameObject>();
	Dictionary<string, GameObject> mPopupDic = new Dictionary<string, GameObject>();

	csEventListener mNoticeListener;
	Dictionary<string, string> mNoticeInfo;
	float mSystemTime;
	int mEnergyNeed;
	int mEnergyPrice;
	csBottomRobotList mRefreshSlot;
	int mRefreshEnergy;
	string mBuffType = string.Empty;

	GameObject[] SmallPopups()
	{
		return new GameObject[] { mNoticeObj, mGuideObj, mEnergyObj, mRobotRefreshObj, mDeviceGetObj, mDungeonClearObj, mDungeonFailObj, mBuffObj };
	}

	void Awake()
	{
		foreach (GameObject obj in SmallPopups())
		{
			obj.SetActive(false);
		}
		mSystemObj.SetActive(false);
		mMatRewardPopup.gameObject.SetActive(false);
	}

	void Update()
	{
		// Unscaled, so the message also goes away while a popup has stopped time.
		if (mSystemObj.activeSelf)
		{
			mSystemTime -= Time.unscaledDeltaTime;
			if (mSystemTime <= 0f)
			{
				mSystemObj.SetActive(false);
			}
		}
	}

	void LateUpdate()
	{
		// The back key closes the top popup. It runs after the play controller's Update, which
		// opens the quit notice only when no popup is open.
		if (Input.GetKeyDown(KeyCode.Escape) && mCurrentPopup != null && !IsSmallPopupShowing())
		{
			mCurrentPopup.GetComponent<csPopupBase>().ButtonActionClose(true);
		}
	}

	bool IsSmallPopupShowing()
	{
		foreach (GameObject obj in SmallPopups())
		{
			if (obj.activeSelf)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsPopupShowing()
	{
		return mCurrentPopup != null || IsSmallPopupShowing();
	}

	public bool IsCurrentPopupShowing(GameObject _popup)
	{
		return mCurrentPopup == _popup && !IsSmallPopupShowing();
	}

	public void AddPopup(GameObject _popup)
	{
		mPopupList.Remove(_popup);
		mPopupList.Add(_popup);
		mCurrentPopup = _popup;
	}

	public void RemovePopup(GameObject _popup)
	{
		mPopupList.Remove(_popup);
		mCurrentPopup = mPopupList.Count > 0 ? mPopupList[mPopupList.Count - 1] : null;
	}

	/// <summary>
	/// The popup built from Resources/popup/_name, made on first use and kept. _fresh builds a new one
	/// in place of the kept one, for screens whose state lasts one opening (mail list, stamps, reset).
	/// </summary>
	public T GetPopup<T>(string _name, bool _fresh = false) where T : Component
	{
		GameObject obj;
		if (_fresh && mPopupDic.TryGetValue(_name, out obj) && obj != null)
		{
			Destroy(obj);
			mPopupDic.Remove(_name);
		}
		if (!mPopupDic.TryGetValue(_name, out obj) || obj == null)
		{
			obj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_name, "popup");
			obj.transform.SetParent(mBigPopupTransform, false);
			mPopupDic[_name] = obj;
		}
		return obj.GetComponent<T>();
	}

	public void FirstPopupCreate(string _name)
	{
		GetPopup<Transform>(_name).gameObject.SetActive(false);
	}

	public void ShowPopupStorage()
	{
		GetPopup<csPopupStorage>("PopupStorage").ShowPopup(this);
	}

	public void ShowPopupProduce()
	{
		GetPopup<csPopupProduce>("PopupProduce").ShowPopup(this);
	}

	public void ShowPopupGearOperate(int _index)
	{
		GetPopup<csPopupMakeItem>("PopupGearOperate").ShowPopup(this, _index);
	}

	public void ShowPopupDictionary()
	{
		GetPopup<csDictionaryRobot>("PopupDictionary").ShowPopup(this);
	}

	public void ShowPopupMap()
	{
		GetPopup<csMapPopup>("PopupMap").ShowPopup(this);
	}

	public void ShowPopupRobotGear(string _tap)
	{
		GetPopup<csPopupRobotGearManager>("PopupRobotGear").ShowPopup(this, _tap);
	}

	public void ShowStoryPopup()
	{
		GetPopup<csStoryPopup>("PopupStory").ShowPopup(this);
	}

	public void ShowPopupMenu()
	{
		GetPopup<csMenuPopup>("PopupMenu").ShowPopup(this);
	}

	public void ShowPopupLoginReward()
	{
		GetPopup<csAttendPopup>("PopupAttend", true).ShowPopup(this);
	}

	public void ShowPopupAreaData(string _mapKey)
	{
		GetPopup<csPopupAreaInfo>("PopupAreaInfo").ShowPopup(this, _mapKey);
	}

	public void ShowPopupTongsInfo(string _tongsKey)
	{
		GetPopup<csTongsInfoPopup>("PopupTongsInfo").ShowInfo(this, _tongsKey);
	}

	public void ShowPopupTongsBuy()
	{
		GetPopup<csTongsBuyPopup>("PopupTongsBuy").ShowPopup(this);
	}

	public void ShowPopupShop(int _tab, bool _popup = false)
	{
		GetPopup<csShopController>("PopupShop").ShowShop(this, _tab, _popup);
	}

	/// <summary>
	/// _third is the box grade from the shop, or the number of boxes from a mail.
	/// </summary>
	public void ShowPopupBoxOpen(csShopController _shop, int _box, int _third = 1, int _price = 0, string _priceType = "", bool _flag = false)
	{
		GetPopup<csShopBoxOpen>("BoxOpenPopup").ShowPopup(this, _shop, _box, _third);
	}

	/// <summary>
	/// A device in play ("Play") shows its info and upgrade; any other shows where it drops.
	/// </summary>
	public void ShowPopupDevice(string _status, string _deviceKey)
	{
		if (_status == "Play")
		{
			GetPopup<csDeviceInfo>("PopupDeviceInfo").ShowPopup(this, _deviceKey);
		}
		else
		{
			GetPopup<csDeviceDisable>("PopupDeviceDisable").ShowPopup(this, _deviceKey);
		}
	}

	public void ShowPopupMatReward(List<Dictionary<string, string>> _items, string _robotKey)
	{
		mMatRewardPopup.ShowPopup(this, _items, _robotKey);
	}

	/// <summary>
	/// OK calls _listener.Listener(Tag, info); cancel calls it with "Cancel".
	/// </summary>
	public void ShowPopupNotice(csEventListener _listener, Dictionary<string, string> _info, bool _flag = false)
	{
		mNoticeListener = _listener;
		mNoticeInfo = _info;
		mNoticeTitle.text = LO.UILabelString(_info["Title"]);
		mNoticeDec.text = LO.UILabelString(_info["Dec"]);
		mNoticeObj.SetActive(true);
	}

	public void ButtonActionNoticeOk()
	{
		csSoundDelegater.PlayEffect("Button00");
		mNoticeObj.SetActive(false);
		mNoticeListener.Listener(mNoticeInfo["Tag"], mNoticeInfo);
	}

	public void ButtonActionNoticeCancel()
	{
		csSoundDelegater.PlayEffect("Button00");
		mNoticeObj.SetActive(false);
		mNoticeListener.Listener("Cancel", mNoticeInfo);
	}

	public void ShowPopupSolineBuy(csEventListener _listener, string _tag)
	{
		Dictionary<string, string> info = new Dictionary<string, string>();
		info.Add("Title", "Text511");
		info.Add("Dec", "Text401");
		info.Add("Tag", _tag);
		// No item: a listener that reads INFO from any answer (csTongsBuyPopup) gets it empty.
		info.Add("INFO", string.Empty);
		ShowPopupNotice(_listener, info);
	}

	public override void Listener(string _tag, Dictionary<string, string> _info = null)
	{
		if (_tag == "SolineBuy")
		{
			ShowPopupShop(1, true);
		}
	}

	/// <summary>
	/// A message that hides itself after _time seconds.
	/// </summary>
	public void ShowPopupSystem(string _text, float _time)
	{
		mSystemText.text = _text;
		mSystemTime = _time;
		mSystemObj.SetActive(true);
	}

	public void ShowPopupGuide(int _index = 0)
	{
		mGuideImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Guide_" + _index);
		mGuideObj.SetActive(true);
	}

	public void ButtonActionGuideClose()
	{
		csSoundDelegater.PlayEffect("Button00");
		mGuideObj.SetActive(false);
	}

	/// <summary>
	/// Offers the missing energy for one Soline per 10 energy.
	/// </summary>
	public void ShowPopupEnergyCharge(int _needEnergy)
	{
		mEnergyNeed = _needEnergy;
		mEnergyPrice = _needEnergy / 10;
		mEnergyText.text = _needEnergy.ToString();
		mEnergyPriceText.text = mEnergyPrice.ToString();
		mEnergyObj.SetActive(true);
	}

	public void ButtonActionEnergyBuy()
	{
		csSoundDelegater.PlayEffect("Button00");
		mEnergyObj.SetActive(false);
		if (csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM) >= mEnergyPrice)
		{
			csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, mEnergyPrice);
			csPlayGameController.GetPlayGameController().AddEnergy(mEnergyNeed, true);
			csPlayGameController.GetPlayGameController().LeftTopCashRefresh();
		}
		else
		{
			ShowPopupSolineBuy(this, "SolineBuy");
		}
	}

	public void ButtonActionEnergyClose()
	{
		csSoundDelegater.PlayEffect("Button00");
		mEnergyObj.SetActive(false);
	}

	/// <summary>
	/// Ends a slot's recharge at once for the robot's EnergyValue in energy.
	/// </summary>
	public void ShowPopupRobotRefresh(csBottomRobotList _slot)
	{
		mRefreshSlot = _slot;
		string xmlKey = _slot.mRobotKey.Insert(4, "_" + csGameInfoController.GetGameInfoController().GetRobotInfo(_slot.mRobotKey, "Grade"));
		mRefreshEnergy = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, xmlKey, "EnergyValue"));
		mRobotRefreshText.text = mRefreshEnergy.ToString();
		mRobotRefreshObj.SetActive(true);
	}

	public void ButtonActionRobotRefreshOk()
	{
		ButtonActionRobotRefreshClose();
		int shortage = csPlayGameController.GetPlayGameController().SubEnergy(mRefreshEnergy, true);
		if (shortage == 0)
		{
			mRefreshSlot.ButtonActionRefreshTouch();
		}
		else
		{
			ShowPopupEnergyCharge((shortage + 9) / 10 * 10);
		}
	}

	public void ButtonActionRobotRefreshClose()
	{
		csSoundDelegater.PlayEffect("Button00");
		mRobotRefreshObj.SetActive(false);
		mRefreshSlot.PopupStateReset();
	}

	/// <summary>
	/// A picked-up device goes into play at level 1.
	/// </summary>
	public void ShowPopupDiviceGet(string _deviceKey, string _textKey)
	{
		csPlayerSecure.GetInstance().SetString(_deviceKey, "Play");
		if (csPlayerSecure.GetInstance().GetString(_deviceKey + "_Level") == string.Empty)
		{
			csPlayerSecure.GetInstance().SetString(_deviceKey + "_Level", "Level_1", csDataReadWriteManager.FlushState.FlushState_Default);
		}
		csDeviceController.GetDeviceController().RefreshDevice(_deviceKey);

		Dictionary<string, string> info = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Device, _deviceKey);
		mDeviceGetName.text = LO.UILabelString(info["Name"]);
		mDeviceGetImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(info["Image_Name"].Replace("__1", "_1"));
		mDeviceGetText.text = LO.UILabelString(_textKey);
		mDeviceGetObj.SetActive(true);
	}

	public void ButtonActionDeviceGetClose()
	{
		csSoundDelegater.PlayEffect("Button00");
		mDeviceGetObj.SetActive(false);
	}

	public void ShowPopupDungeonClear()
	{
		mDungeonClearObj.SetActive(true);
	}

	/// <summary>
	/// A cleared stage pays its number in the dungeon's chips (Mat_R_n) and opens the next stage,
	/// then the player goes back to the map played before.
	/// </summary>
	public void ButtonActionDungeonClearOk()
	{
		csSoundDelegater.PlayEffect("Button00");
		mDungeonClearObj.SetActive(false);

		string[] key = csPlayerSecure.GetInstance().GetString("DungeonKey").Split('_');
		int level = int.Parse(key[2]);
		csGameInfoController.GetGameInfoController().AddEtcMaterialInfo("Mat_R_" + key[1], level);
		string openKey = "Dun_" + key[1] + "_OpenLevel";
		if (level >= int.Parse(csPlayerSecure.GetInstance().GetString(openKey)))
		{
			csPlayerSecure.GetInstance().SetString(openKey, (level + 1).ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
		}
		csJunkController.GetJunkController().DungeonClear();
	}

	public void ShowPopupDungeonFail()
	{
		mDungeonFailObj.SetActive(true);
	}

	public void ButtonActionDungeonFailOk()
	{
		csSoundDelegater.PlayEffect("Button00");
		mDungeonFailObj.SetActive(false);
		csJunkController.GetJunkController().DungeonClear();
	}

	/// <summary>
	/// Buff "0" or "1": shows its cooldown and starts it when neither it nor its cooldown runs; the clock
	/// restores a buff saved as running (Buff_N, Buff_N_CoolState) on the next start.
	/// </summary>
	public void ShowBuffPopup(string _type)
	{
		mBuffType = _type;
		mBuffText.text = csTimerCheckedUtill.GetTimerUtill().BuffTimeTextGet(_type);
		mBuffObj.SetActive(true);
	}

	public void ButtonActionBuffStart()
	{
		csSoundDelegater.PlayEffect("Button00");
		mBuffObj.SetActive(false);
		if (!csTimerCheckedUtill.GetTimerUtill().GetBuffState(mBuffType) && !csTimerCheckedUtill.GetTimerUtill().GetBuffCoolState(mBuffType))
		{
			csTimerCheckedUtill.GetTimerUtill().SetBuffState(mBuffType);
			csPlayerSecure.GetInstance().SetString("Buff_" + mBuffType, "Y", csDataReadWriteManager.FlushState.FlushState_Default);
			csPlayerSecure.GetInstance().SetString("Buff_" + mBuffType + "_CoolState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
		}
	}

	public void ButtonActionBuffClose()
	{
		csSoundDelegater.PlayEffect("Button00");
		mBuffObj.SetActive(false);
	}

	/// <summary>
	/// The developer test button's popup: the robot list test popup, whose refreshes add test items.
	/// </summary>
	public void ShowPopupTest(string _text)
	{
		GetPopup<csPopupRobotList>("PopupRobotList").ShowPopup(this);
	}
}
