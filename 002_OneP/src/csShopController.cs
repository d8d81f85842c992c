/*
 * Shop popup that switches between tab pages and shows the player's gem and gold totals. ShowShop
 * registers the popup, records whether it was opened from a timed popup, selects a tab and
 * refreshes the totals. Tab index i addresses entry i of mBaseObj, mCoverObj and mShopTapName
 * together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class csShopController : csPopupBase {

	public csShopPackage mShopPackage;
	public csShopSoline mShopSoline;

	public List<GameObject> mBaseObj;
	public List<GameObject> mCoverObj;
	List<string> mShopTapName;

	public GameObject mPopupObj;
	public Text mSubTitle;
	public Text mSolineText;
	public Text mGoldText;

	public bool mAgoPopup;
	public csShopController(){
		mBaseObj = new List<GameObject>();
		mCoverObj = new List<GameObject>();

		// Subtitle label keys by tab position; selecting tab i reads entry i, so a selectable tab
		// index must be below seven.
		mShopTapName = new List<string> () {"Text994","Text400","Text995","Text996","Text997","Text998","Text999"};

	}

	public void ShowShop (csPopupController _popup , int _index = 0 , bool _timePopup = false) {

		SetPopup (_popup);

		mCloseState = true;

		mAgoPopup = _timePopup;

		ButtonActionTap (_index);
		RefreshCash ();
	}

	public void RefreshCash () {

		mSolineText.text = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM ).ToString();

		mGoldText.text = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD ).ToString();

	}

	public void ButtonActionTap( int _index ) {


		csSoundDelegater.PlayEffect("Button00");

		// Every tab other than _index is hidden; an index matching no entry hides all tabs and
		// leaves the subtitle unchanged.
		for(int i  = 0 ; i < mBaseObj.Count ; i++){

			if(!_index.Equals(i)){

				mBaseObj[i].SetActive(false);
				mCoverObj[i].SetActive(false);

			} else{

				mSubTitle.text = LO.UILabelString(mShopTapName[i]);

				mBaseObj[i].SetActive(true);
				mCoverObj[i].SetActive(true);
			}
		}
	}

	public override void ButtonActionClose ( bool _popup = true ) {

		// Closing first dismisses the inner mPopupObj if it is open; only when it is already
		// hidden does the shop itself close, passing false to the base.
		if (mPopupObj.activeSelf) {

			csSoundDelegater.PlayEffect("Button00");

			mPopupObj.SetActive(false);

		} else {
		
			base.ButtonActionClose (false);
		}

	}

	public void ButtonActionPopupClose () {

		csSoundDelegater.PlayEffect("Button00");

		// The top-left cash display is refreshed before the inner popup is hidden, so it reflects
		// any purchase made there.
		csPlayGameController.GetPlayGameController().LeftTopCashRefresh();

		mPopupObj.SetActive(false);
	}

}
