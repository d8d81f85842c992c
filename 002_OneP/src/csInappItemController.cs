/*
 * Grants in-app purchase rewards chosen by a product key string and, for one pack, schedules timed
 * shop devices through the HTTP manager. InappItemReward compares the key against fixed strings. A
 * matching branch may write string flags through csPlayerSecure, add gems, queue local mail,
 * register blueprints or open a popup under the play controller's big popup transform. Afterwards
 * the generic Text1348 popup shows unless the branch cleared is_messege, and an open shop popup
 * has its package and Soline lists refreshed. The component itself is found lazily through the
 * play game controller's GameObject.
 */
using UnityEngine;
using GameDataEditor;
using System.Collections.Generic;

public class csInappItemController : MonoBehaviour
{
	/// <summary>
	/// Cached component reference, filled on the first successful GetController call and cleared by
	/// Destroy.
	/// </summary>
	public static csInappItemController _instance;

	/// <summary>
	/// Clears the static reference, after which GetController repeats the lookup.
	/// </summary>
	void Destroy()
	{
		_instance = null;
	}
	/// <summary>
	/// Returns the cached instance or, when it is null, looks for the component on the play game
	/// controller's GameObject. It returns null if there is no play controller or the component
	/// isn't attached, and a later call tries the lookup again.
	/// </summary>
	public static csInappItemController GetController() {
		
		if (_instance == null) {
			csPlayGameController play_controller = csPlayGameController.GetPlayGameController ();
			if (play_controller != null) {
				_instance = play_controller.gameObject.GetComponent<csInappItemController> ();
			}
		}
		
		return _instance;
	}

	/// <summary>
	/// Matching is exact and case-sensitive, and the first equal key wins. An unknown key grants
	/// nothing but still shows the generic Text1348 popup, since is_messege stays true.
	/// </summary>
	public void InappItemReward(string _key) {

		// Each gem branch, the contract branch and the area branch clear this. Every package
		// branch from quaretra_package_product onward leaves it true, so those purchases also show
		// the generic popup after their rewards.
		bool is_messege = true;

		// Bonus keys set a flag indexed 0 to 4 and grant twice the gems of the matching plain key.
		// For example, quaretra_inapp_100000_bonus adds 2000 against 1000 for
		// quaretra_inapp_100000, and the 3000 pair gives 60 against 30.
		if (_key == "quaretra_inapp_100000_bonus") {

			csPlayerSecure.GetInstance().SetString("Soline_Bonus_State_0", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

			csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 2000);

			is_messege = false;

		}

		else if (_key == "quaretra_inapp_70000_bonus") {

			csPlayerSecure.GetInstance().SetString("Soline_Bonus_State_1", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

			csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 1400);

			is_messege = false;

		}

		else if (_key == "quaretra_inapp_50000_bonus") {

			csPlayerSecure.GetInstance().SetString("Soline_Bonus_State_2", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

			csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 1000);

			is_messege = false;

		}

		else if (_key == "quaretra_inapp_10000_bonus") {

			csPlayerSecure.GetInstance().SetString("Soline_Bonus_State_3", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

			csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 200);

			is_messege = false;

		}

		else if (_key == "quaretra_inapp_3000_bonus") {

			csPlayerSecure.GetInstance().SetString("Soline_Bonus_State_4", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

			csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 60);

			is_messege = false;

		}

		else if (_key == "quaretra_inapp_100000") {

			// Plain gem keys write no flag, so each repeated call with the same key adds the gems
			// again.
			csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 1000);

			is_messege = false;

		}

		else if (_key == "quaretra_inapp_70000") {

			csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 700);

			is_messege = false;

		}

		else if (_key == "quaretra_inapp_50000") {

			csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 500);

			is_messege = false;

		}

		else if (_key == "quaretra_inapp_10000") {

			csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 100);

			is_messege = false;

		}

		else if (_key == "quaretra_inapp_3000") {

			csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, 30);

			is_messege = false;

		}

		else if (_key == "quaretra_package_contract") {

			// The contract stores an active flag, a counter starting at "15" and the current
			// ServerDate string, all as strings since csPlayerSecure stores strings.
			csPlayerSecure.GetInstance().SetString("Month_Pack_State", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
			csPlayerSecure.GetInstance().SetString("Month_Pack_Count", "15", csDataReadWriteManager.FlushState.FlushState_Default);
			// Whatever GetString returns for ServerDate is copied unchanged into Month_Pack_Date.
			string _date = csPlayerSecure.GetInstance ().GetString ("ServerDate");
			csPlayerSecure.GetInstance().SetString("Month_Pack_Date", _date, csDataReadWriteManager.FlushState.FlushState_Default);
			// Creates the payment popup from its prefab and parents it under the big popup
			// transform. Position and scale are reset after parenting so it sits at the parent's
			// origin at unit scale, whatever the prefab's own values.
			GameObject _msg_contract = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("PopupPayment", "popup");
			_msg_contract.transform.parent = csPlayGameController.GetPlayGameController().mPopupController.mBigPopupTransform;
			_msg_contract.transform.localPosition = Vector3.zero;
			_msg_contract.transform.localScale = Vector3.one;
			is_messege = false;

		}

		else if (_key == "quaretra_package_area") {
			// The flag is written before the UI steps, so it is stored even if the popup work
			// below fails.
			csPlayerSecure.GetInstance().SetString("AreaRewardPack", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
			// The shop's area pack popup is hidden only when the current popup has a shop
			// controller; the reward popup from AreaRewardItem opens either way.
			if (csPlayGameController.GetPlayGameController () && csPlayGameController.GetPlayGameController ().mPopupController.mCurrentPopup.GetComponent<csShopController>()) {
				csPlayGameController.GetPlayGameController ().mPopupController.mCurrentPopup.GetComponent<csShopController>().mShopPackage.mAreaPopup.SetActive (false);
			}
			AreaRewardItem ();
			is_messege = false;
		}

		else if (_key == "quaretra_package_product") {

			csPlayerSecure.GetInstance().SetString("Shop_Product_Buy_State", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

			// StorageSlotBuyCount is stored with a "Count_" prefix, and stripping it leaves the
			// number, so "Count_12" becomes "12". An empty result leaves the count at 0.
			string _item_count = csPlayerSecure.GetInstance().GetString("StorageSlotBuyCount").Replace("Count_", string.Empty);
			int _count = 0;

			if (_item_count != string.Empty) {

				// int.Parse throws on any remainder that isn't a plain integer, which would stop
				// the rest of this branch, including the mail.
				_count = int.Parse(_item_count);
			}

			// Adds five and caps at 5000. "Count_12" is saved as "Count_17", and a stored 4998
			// becomes 5003 and is clamped to 5000.
			_count += 5;
			if (_count > 5000) {
				_count = 5000;
			}

			csPlayerSecure.GetInstance().SetString("StorageSlotBuyCount", "Count_"+_count.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);

			string _item_count_2 = csPlayerSecure.GetInstance().GetString("GearSlotCount");

			// GearSlotCount has no prefix, and an empty value counts as 0.
			if(_item_count_2 == string.Empty) { _item_count_2 = "0"; }

			int _count_2 = int.Parse(_item_count_2);

			// Adds five and caps at 40, so 38 becomes 43 and is clamped to 40.
			_count_2 += 5;

			if (_count_2 > 40) {
				_count_2 = 40;
			}

			csPlayerSecure.GetInstance().SetString("GearSlotCount", _count_2.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);

			// Mail payload: each outer key names one entry and must be distinct, because
			// Dictionary.Add throws on a duplicate. Each inner dictionary carries Type, Bonus,
			// Key, Count, Grade and Type2.
			Dictionary <string,Dictionary<string,string>> _data = new Dictionary<string, Dictionary<string, string>>();

			Dictionary <string,string> _item = new Dictionary<string, string>();

			_item.Add ("Type", "Box");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Box3");
			_item.Add ("Count", "5");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "3");

			_data.Add ("Box3", _item);

			// Unity's integer Random.Range excludes its maximum, so the gold amount is 1000 to
			// 100000 inclusive.
			int _r_gold = Random.Range(1000,100001);

			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Gold");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Gold");
			_item.Add ("Count", _r_gold.ToString());
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "Gold");

			_data.Add ("Gold", _item);

			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Soline");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Soline");
			_item.Add ("Count", "300");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "Soline");

			_data.Add ("Soline", _item);

			// All three entries go out in one local mail titled and worded by the Text1346 and
			// Text1347 label strings.
			csMailController.GetMailController().SendLocalMail(_data, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));
		}

		else if (_key == "quaretra_package_blueprint") {

			csPlayerSecure.GetInstance().SetString("Shop_BluePrint_Buy_State", "Y", csDataReadWriteManager.FlushState.FlushState_Default);


			// The two boxes are each mailed on their own as a single item dictionary, and the
			// material and Soline entries follow together in a third mail.
			Dictionary <string,Dictionary<string,string>> _data = new Dictionary<string, Dictionary<string, string>>();

			Dictionary <string,string> _item = new Dictionary<string, string>();

			_item.Add ("Type", "Box");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Box4");
			_item.Add ("Count", "7");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "4");

			csMailController.GetMailController().SendLocalMail(_item, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));

			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Box");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Box5");
			_item.Add ("Count", "7");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "5");

			csMailController.GetMailController().SendLocalMail(_item, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));


			// Draws 1 to 3 materials, as the upper bound 4 is excluded.
			int _random_mat = Random.Range(1,4);

			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Mat");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Mat_SS_01");
			_item.Add ("Count", _random_mat.ToString());
			_item.Add ("Grade", "SS");
			_item.Add ("Type2", "Mat");

			_data.Add ("Mat", _item);

			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Soline");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Soline");
			_item.Add ("Count", "300");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "Soline");

			_data.Add ("Soline", _item);

			csMailController.GetMailController().SendLocalMail(_data, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));

		}

		else if (_key == "quaretra_package_dismantle") {

			csPlayerSecure.GetInstance().SetString("Shop_Dismantle_Buy_State", "Y", csDataReadWriteManager.FlushState.FlushState_Default);


			Dictionary <string,Dictionary<string,string>> _data = new Dictionary<string, Dictionary<string, string>>();

			Dictionary <string,string> _item = new Dictionary<string, string>();

			_item.Add ("Type", "Soline");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Soline");
			_item.Add ("Count", "30");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "Soline");

			_data.Add ("Soline", _item);




			// Draws 1 to 200 energy.
			int _random_count_eng = Random.Range(1,201);

			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Energy");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Energy");
			_item.Add ("Count", _random_count_eng.ToString());
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "Energy");

			_data.Add ("Energy", _item);

			csMailController.GetMailController().SendLocalMail(_data, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));

			// Schedules three shop devices. Through DayItem's table, the pairs (0,2), (1,2) and
			// (2,1) send the values 0, 168 and 24.
			DayItem (0, 2);
			DayItem (1, 2);
			DayItem (2, 1);
		}

		else if (_key == "quaretra_package_orichalcum") {

			csPlayerSecure.GetInstance().SetString("Shop_Orichalcum_Buy_State", "Y", csDataReadWriteManager.FlushState.FlushState_Default);


			Dictionary <string,Dictionary<string,string>> _data = new Dictionary<string, Dictionary<string, string>>();

			Dictionary <string,string> _item = new Dictionary<string, string>();

			_item.Add ("Type", "Box");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Box4");
			_item.Add ("Count", "3");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "4");

			_data.Add ("Box4", _item);

			// Draws 5 to 20 materials.
			int _random_mat = Random.Range(5,21);

			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Mat");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Mat_SS_01");
			_item.Add ("Count", _random_mat.ToString());
			_item.Add ("Grade", "SS");
			_item.Add ("Type2", "Mat");

			_data.Add ("Mat", _item);

			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Soline");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Soline");
			_item.Add ("Count","30");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "Soline");

			_data.Add ("Soline", _item);

			csMailController.GetMailController().SendLocalMail(_data, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));


		}


		else if (_key == "quaretra_package_boom") {

			csPlayerSecure.GetInstance().SetString("Shop_Boom_Buy_State", "Y", csDataReadWriteManager.FlushState.FlushState_Default);



			// The boom, electronic and grind packs follow the same order. Each registers a Robot_C
			// blueprint with Count 28 through AddBluePrint, mails Soline and then sets its
			// Shop_Buy_Robot_Index flag.
			Dictionary <string,string> _item = new Dictionary<string, string>();

			_item.Add ("Key", "Robot_C");
			_item.Add ("Type", "Robot");
			_item.Add ("ItemKey", "Robo_02");
			_item.Add ("Count", "28");

			csGameInfoController.GetGameInfoController().AddBluePrint (_item);


			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Soline");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Soline");
			_item.Add ("Count", "180");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "Soline");

			csMailController.GetMailController().SendLocalMail(_item, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));

			csPlayerSecure.GetInstance().SetString("Shop_Buy_Robot_Index_2_Sate", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

		}

		else if (_key == "quaretra_package_electronic") {

			csPlayerSecure.GetInstance().SetString("Shop_Electronic_Buy_State", "Y", csDataReadWriteManager.FlushState.FlushState_Default);



			Dictionary <string,string> _item = new Dictionary<string, string>();

			_item.Add ("Key", "Robot_C");
			_item.Add ("Type", "Robot");
			_item.Add ("ItemKey", "Robo_13");
			_item.Add ("Count", "28");

			csGameInfoController.GetGameInfoController().AddBluePrint (_item);


			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Soline");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Soline");
			_item.Add ("Count", "180");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "Soline");

			csMailController.GetMailController().SendLocalMail(_item, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));

			csPlayerSecure.GetInstance().SetString("Shop_Buy_Robot_Index_13_Sate", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

		}

		else if (_key == "quaretra_package_grind") {

			csPlayerSecure.GetInstance().SetString("Shop_Grind_Buy_State", "Y", csDataReadWriteManager.FlushState.FlushState_Default);



			Dictionary <string,string> _item = new Dictionary<string, string>();

			_item.Add ("Key", "Robot_C");
			_item.Add ("Type", "Robot");
			_item.Add ("ItemKey", "Robo_20");
			_item.Add ("Count", "28");

			csGameInfoController.GetGameInfoController().AddBluePrint (_item);


			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Soline");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Soline");
			_item.Add ("Count", "350");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "Soline");

			csMailController.GetMailController().SendLocalMail(_item, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));

			csPlayerSecure.GetInstance().SetString("Shop_Buy_Robot_Index_20_Sate", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

		}

		else if (_key == "quaretra_package_install") {

			csPlayerSecure.GetInstance().SetString("Shop_Install_Buy_State", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

			// Install, gunfire and disassemble use the same order with Robot_B blueprints of Count
			// 8, 13 and 18 and Soline mails of 800, 1000 and 1200.
			Dictionary <string,string> _item = new Dictionary<string, string>();

			_item.Add ("Key", "Robot_B");
			_item.Add ("Type", "Robot");
			_item.Add ("ItemKey", "Robo_04");
			_item.Add ("Count", "8");

			csGameInfoController.GetGameInfoController().AddBluePrint (_item);


			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Soline");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Soline");
			_item.Add ("Count", "800");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "Soline");

			csMailController.GetMailController().SendLocalMail(_item, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));

			csPlayerSecure.GetInstance().SetString("Shop_Buy_Robot_Index_4_Sate", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

		}

		else if (_key == "quaretra_package_gunfire") {

			csPlayerSecure.GetInstance().SetString("Shop_Gunfire_Buy_State", "Y", csDataReadWriteManager.FlushState.FlushState_Default);


			Dictionary <string,string> _item = new Dictionary<string, string>();

			_item.Add ("Key", "Robot_B");
			_item.Add ("Type", "Robot");
			_item.Add ("ItemKey", "Robo_10");
			_item.Add ("Count", "13");

			csGameInfoController.GetGameInfoController().AddBluePrint (_item);


			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Soline");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Soline");
			_item.Add ("Count", "1000");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "Soline");

			csMailController.GetMailController().SendLocalMail(_item, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));

			csPlayerSecure.GetInstance().SetString("Shop_Buy_Robot_Index_10_Sate", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

		}

		else if (_key == "quaretra_package_disassemble") {

			csPlayerSecure.GetInstance().SetString("Shop_Disassemble_Buy_State", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

			Dictionary <string,string> _item = new Dictionary<string, string>();

			_item.Add ("Key", "Robot_B");
			_item.Add ("Type", "Robot");
			_item.Add ("ItemKey", "Robo_06");
			_item.Add ("Count", "18");

			csGameInfoController.GetGameInfoController().AddBluePrint (_item);


			_item = new Dictionary<string, string>();

			_item.Add ("Type", "Soline");
			_item.Add ("Bonus", "N");
			_item.Add ("Key", "Soline");
			_item.Add ("Count", "1200");
			_item.Add ("Grade", "A");
			_item.Add ("Type2", "Soline");

			csMailController.GetMailController().SendLocalMail(_item, LO.UILabelString("Text1346"), LO.UILabelString("Text1347"));

			csPlayerSecure.GetInstance().SetString("Shop_Buy_Robot_Index_6_Sate", "Y", csDataReadWriteManager.FlushState.FlushState_Default);

		}

		// Shows the generic purchase popup for three seconds.
		if (is_messege) {
			csPlayGameController.GetPlayGameController ().mPopupController.ShowPopupSystem (LO.UILabelString ("Text1348"), 3f);
		}

		// Runs after every key, matched or not, so the open shop's package and Soline lists are
		// rebuilt after the rewards above have been written.
		if (csPlayGameController.GetPlayGameController () && csPlayGameController.GetPlayGameController ().mPopupController.mCurrentPopup.GetComponent<csShopController>()) {

		
			csPlayGameController.GetPlayGameController ().mPopupController.mCurrentPopup.GetComponent<csShopController>().mShopPackage.RefreshList ();
			csPlayGameController.GetPlayGameController ().mPopupController.mCurrentPopup.GetComponent<csShopController>().mShopSoline.RefreshList ();

		}
	}

	/// <summary>
	/// Opens the area reward popup under the big popup transform, resetting local position and
	/// scale as the contract popup does. It is public, so it can also be called outside a purchase.
	/// </summary>
	public void AreaRewardItem() {
		GameObject _msg_box = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("PopupAreaReward", "popup");
		_msg_box.transform.parent = csPlayGameController.GetPlayGameController().mPopupController.mBigPopupTransform;
		_msg_box.transform.localPosition = Vector3.zero;
		_msg_box.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Picks a value from the _item index and _day and sends it under the key "ShopDevice_" plus
	/// the index. For example, _item 1 with _day 2 sends "168" for "ShopDevice_1".
	/// </summary>
	void DayItem(int _item, int _day) {

		// Stays 0 for any pair not listed below, so such a pair sends "0".
		int _date = 0;

		if (_item == 0) {
			if (_day == 1) {
				_date = 168;
			} else if (_day == 2) {
				_date = 0;
			}
		}

		else if (_item == 1) {
			if (_day == 1) {
				_date = 8;
			} else if (_day == 2) {
				_date = 168;
			}
		}

		else if (_item == 2) {
			if (_day == 1) {
				_date = 24;
			} else if (_day == 1) {
				_date = 168;
			} else if (_day == 2) {
				_date = 720;
			}
		}

		// The callback captures _item, so the flag key and timer slot match the request that was
		// sent. Nothing is stored or started when the call reports failure.
		csSolrofenHttpManager.GetInstance().DayItemSet("ShopDevice_"+_item.ToString(), _date.ToString(), 
			delegate (string _status, Valvivel.JSON.JSONObject _json, bool _isSuccess){
				if(_isSuccess) {
					
					// The flag is stored before the timer for that slot starts.
					csPlayerSecure.GetInstance().SetString("ShopDevice_"+_item.ToString(), "Y", csDataReadWriteManager.FlushState.FlushState_Default); 
					csTimerCheckedUtill.GetTimerUtill().ShopDeviceServerStart(_item);
				}
			});

	}
}
