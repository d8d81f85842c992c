/*
 * Handles the shop's item buttons through tagged Listener calls. BoxOpen and Energy requests check
 * the balance and open a confirmation whose answer comes back as "BuyAccept". mBuyType and
 * mBuyInfo carry the request across that popup until BuyAccept deducts the price and delivers the
 * purchase. ToolTip shows one tooltip, and Update hides it after three seconds of unscaled time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class csShopItem : csEventListener {

	public csShopController mController;
	public List<GameObject> mToolTipObj = new List<GameObject>();
	/// <summary>
	/// Index of the tooltip last shown; it starts at 0, so OnEnable hides the first tooltip when
	/// none has been selected.
	/// </summary>
	int mSelectIndex;

	float mUpdateTime;

	bool mUpdateState;

	string mBuyType = string.Empty;

	Dictionary<string,string> mBuyInfo = new Dictionary<string, string>();

 	void OnEnable () {

		mToolTipObj[mSelectIndex].SetActive(false);
	}

	void Update () {

		if (mUpdateState) {

			// Unscaled time keeps the three-second timer running even while Time.timeScale is
			// zero.
			mUpdateTime += Time.unscaledDeltaTime;

			if (mUpdateTime >=3f) {

				mUpdateTime = 0;

				mToolTipObj[mSelectIndex].SetActive (false);

				mUpdateState = false;

			}

		}


	}

	public override void Listener (string _tag, Dictionary<string, string> _info = null)
	{
		if (_tag.Equals("BoxOpen") || _tag.Equals("Energy")) {

			csSoundDelegater.PlayEffect("Button00");

			// Price and PriceType must be present; for an unknown PriceType haveState stays 0, so
			// only a price of zero or less passes the check.
			int price = int.Parse(_info["Price"]);

			string type = _info["PriceType"];

			int haveState = 0;

			if (type.Equals("Gold"))
			{

				haveState = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);

			} else if (type.Equals("Gem")) {

				haveState = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM);

			}


			// An equal balance is enough, e.g. 100 gold against a price of 100 opens the
			// confirmation.
			if (haveState >= price) {

				// Stored because the confirmation only calls back with the "BuyAccept" tag, and
				// the purchase details are read from these fields then.
				mBuyType = _tag;

				mBuyInfo = _info;

				Dictionary<string ,string> dic = new Dictionary<string, string>();

				dic.Add("Title" , "Text480");

				dic.Add("Dec" , "Text481");

				dic.Add("Tag" , "BuyAccept");

				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupNotice(this , dic , true);
			
			} else {

				// Too few gems opens a notice whose "SolineBuy" answer switches the shop to tab 1;
				// too little gold only shows a three-second message; other price types do nothing.
				if (type.Equals("Gem"))
				{
					Dictionary<string ,string> dic = new Dictionary<string, string>();
					
					dic.Add("Title" , "Text511");
					
					dic.Add("Dec" , "Text401");
					
					dic.Add("Tag" , "SolineBuy");
					
					csPlayGameController.GetPlayGameController().mPopupController.ShowPopupNotice(this , dic , true);

				} else if (type.Equals("Gold")) {

					csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1265") , 3f);

				}
			}

		} else if (_tag.Equals("BuyAccept")){

			// Reads the stored request, not _info; without an earlier successful request mBuyInfo
			// is empty and the lookup throws KeyNotFoundException.
			int price = int.Parse(mBuyInfo["Price"]);

			string type = mBuyInfo["PriceType"];

			if (type.Equals("Gold"))
			{
				csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD , price);
			} else if (type.Equals("Gem")) {
				csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM , price);
			}
			
			mController.RefreshCash ();

			if (mBuyType.Equals("BoxOpen")){

				// INFO holds the box and grade joined by an underscore, e.g. "3_2" gives box 3 and
				// grade 2.
				string[] info = mBuyInfo["INFO"].Split('_');

				int box = int.Parse(info[0]);
				int grade = int.Parse(info[1]);

				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupBoxOpen(mController , box , grade , price , type , true);
				mController.gameObject.SetActive(false);

			} else if (mBuyType.Equals ("Energy")){

				string tag = mBuyInfo["INFO"];

				if (tag.Equals("Half")){

					// Half grants half of the maximum with integer division, e.g. a maximum of 25
					// adds 12; any other INFO value grants the full maximum.
					int count = int.Parse(csPlayGameController.GetPlayGameController().GetMaxEnergy())/2;

					csPlayGameController.GetPlayGameController().AddEnergy(count , true);

				} else{	

					int count = int.Parse(csPlayGameController.GetPlayGameController().GetMaxEnergy());
					
					csPlayGameController.GetPlayGameController().AddEnergy(count , true);

				}

			}

		} else if (_tag.Equals("ToolTip")){

			csSoundDelegater.PlayEffect("Button00");

			int index = int.Parse(_info["INFO"]);

			// The previous tooltip is hidden first so only one is visible, and the timer restarts
			// for the new one.
			mToolTipObj[mSelectIndex].SetActive(false);

			mSelectIndex = index;

			mToolTipObj[index].SetActive(true);

			mUpdateTime = 0;

			mUpdateState = true;

		} else if (_tag.Equals("SolineBuy")) {

			mController.ButtonActionTap(1);

		} else if (_tag.Equals("ToolTipOff")){

			csSoundDelegater.PlayEffect("Button00");

			mToolTipObj[mSelectIndex].SetActive(false);

			// The selection is reset to 0 and the timer is stopped, so Update does nothing until
			// the next ToolTip.
			mSelectIndex = 0;

			mUpdateState = false;

			mUpdateTime = 0;
		}

	}
}
