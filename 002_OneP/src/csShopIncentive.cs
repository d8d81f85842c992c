/*
 * Shows a three-tier event reward panel whose data comes from the server each time the panel is
 * enabled. The ServerGetEventState callback stores the event key, shows the end date and details
 * of the first reward, and fills the counts and thresholds for all three tiers. It also sets the
 * progress bar from USER_SUM_DATA against the third threshold. Covers stay over the tiers whose
 * threshold is not yet reached. ButtonActionGetItem sends the chosen tier's threshold and the
 * event key as a claim and then runs the refresh again. A failed request leaves the panel as it
 * was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Valvivel.JSON;

public class csShopIncentive : csShopBase {

	public csShopController mController;

	public Image mItemImage;
	public Image mMatImage;
	public Text mItemName;
	public Text mItemDec;
	public Text mDayText;
	public Text mCountText;
	public Image mCountSlider;
	public List<Image> mCountSliderPoint = new List<Image>();
	public List<Text> mCountListText = new List<Text>();

	public List<Text> mRewardCountList = new List<Text>();

	public List<GameObject> mGetCoverList = new List<GameObject>();
	public List<GameObject> mGetButton = new List<GameObject>();

	string mEventKey;

	/// <summary>
	/// The three threshold strings from the last successful refresh; a claim sends the entry for
	/// the chosen tier, and all three stay empty until the first success.
	/// </summary>
	List <string> mPointKey;

	public csShopIncentive(){

		mEventKey = string.Empty;

		mPointKey = new List<string>(){string.Empty , string.Empty , string.Empty};

	}

	/// <summary>
	/// Re-querying on every enable means reopening the tab always shows fresh server state.
	/// </summary>
	void OnEnable() {

		RefreshInfo ();
	}

	void RefreshInfo(){

		csSolrofenHttpManager.GetInstance ().ServerGetEventState (delegate(JSONObject _jsonResult, bool _isSuccess) {

			if (_isSuccess) {
			
				Dictionary<string ,string> dic =  _jsonResult.GetField("result").ToDictionary();

				mEventKey = dic["EVENT_KEY"];

				// All three covers start on and are removed below, only for thresholds the
				// player's count has reached.
				mGetCoverList[0].SetActive(true);
				mGetCoverList[1].SetActive(true);
				mGetCoverList[2].SetActive(true);

				string count = dic["USER_SUM_DATA"];

				// The keys "0", "1" and "2" hold one string flag per tier; "true" hides that
				// tier's get button, and any other value shows it.
				if (dic["0"].Equals("true")){

					mGetButton[0].SetActive(false);

					mCountSliderPoint[0].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Soline_Cursor");

				} else {

					mGetButton[0].SetActive(true);
				}

				if (dic["1"].Equals("true")){
					
					mGetButton[1].SetActive(false);
					
					mCountSliderPoint[1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Soline_Cursor");
					
				} else {
					
					mGetButton[1].SetActive(true);
				}

				if (dic["2"].Equals("true")){
					
					mGetButton[2].SetActive(false);
					
					mCountSliderPoint[1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Soline_Cursor");
					
				} else {
					
					mGetButton[2].SetActive(true);
				}

				// END_DT is shown exactly as the server returns it, with no date formatting.
				mDayText.text = dic["END_DT"];

				JSONObject itemKeyList = _jsonResult.GetField("result").GetField("REWARD_ITEM_KEY");

				// Only the first reward entry decides the image, name and description; the other
				// two entries contribute only their counts.
				string type = itemKeyList[0].GetField("itemType").str;

				string key = itemKeyList[0].GetField("itemKey").str;

				// Reset to the item image on every refresh. Only Mat swaps to the material image,
				// and its sprite and texts are read from the Material table.
				mItemImage.gameObject.SetActive(true);
				mMatImage.gameObject.SetActive(false);

				// A type other than Robot, Gear or Mat leaves the previous sprite and texts in
				// place.
				if (type.Equals("Robot")){

					mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot , key ,"DragIcon"));

					// Name and Dec columns hold label keys that go through LO.UILabelString before
					// display.
					mItemName.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot , key ,"Name"));

					mItemDec.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot , key ,"Dec"));

				} else if (type.Equals("Gear")){

					mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear , key ,"ImageName"));
					
					mItemName.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear , key ,"Name"));
					
					mItemDec.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear , key ,"Dec"));

				} else if (type.Equals("Mat")){

					mItemImage.gameObject.SetActive(false);
					mMatImage.gameObject.SetActive(true);

					mMatImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material , key ,"ImageName"));
					
					mItemName.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material , key ,"Name"));
					
					mItemDec.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material , key ,"Dec"));

				}

				string itemCount = itemKeyList[0].GetField("itemCount").str;

				mCountListText[0].text = "x" + itemCount;

				itemCount = itemKeyList[1].GetField("itemCount").str;
				
				mCountListText[1].text = "x" + itemCount;

				itemCount = itemKeyList[2].GetField("itemCount").str;
				
				mCountListText[2].text = "x" + itemCount;

				// The thresholds are shown as text and kept in mPointKey; after these three steps
				// key holds the third threshold, which serves as the bar's maximum.
				JSONObject itemCountList = _jsonResult.GetField("result").GetField("REWARD_NO_JSON");

				key = itemCountList[0].str;
				mRewardCountList[0].text = key;
				mPointKey[0] = key;

				key = itemCountList[1].str;
				mRewardCountList[1].text = key;
				mPointKey[1] = key;

				key = itemCountList[2].str;
				mRewardCountList[2].text = key;
				mPointKey[2] = key;

				// Example: USER_SUM_DATA "45" with thresholds 10, 30 and 60 shows "45 / 60" and a
				// fill amount of 0.75.
				mCountText.text = count + " / " +key;

				// int.Parse throws FormatException if the server sends a non-numeric count or
				// threshold.
				int ingCount = int.Parse(count);

				int maxCount = int.Parse(key);

				float slider = (float)ingCount / (float) maxCount;

				mCountSlider.fillAmount = slider;

				int point1 = int.Parse (itemCountList[0].str);
				int point2 = int.Parse (itemCountList[1].str);
				int point3 = int.Parse (itemCountList[2].str);

				// Tiers are checked in order and a later tier only when the earlier ones passed;
				// with a count of 45 and thresholds 10, 30, 60, tiers 0 and 1 are uncovered and
				// tier 2 stays covered.
				if (point1 <= ingCount){
					mGetCoverList[0].SetActive(false);

					mCountSliderPoint[0].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Soline_Cursor");

					if (point2 <= ingCount){
						mGetCoverList[1].SetActive(false);

						mCountSliderPoint[1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Soline_Cursor");

						if (point3 <= ingCount){
							mGetCoverList[2].SetActive(false);
							mCountSliderPoint[2].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Soline_Cursor");
						}
					}


				} else {

					// Below the first threshold every tier is covered and every slider point shows
					// the lock sprite.
					mGetCoverList[0].SetActive(true);

					mCountSliderPoint[0].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Produce_Lock");

					mGetCoverList[1].SetActive(true);

					mCountSliderPoint[1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Produce_Lock");
					
					mGetCoverList[2].SetActive(true);

					mCountSliderPoint[2].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Icon_Produce_Lock");
				}


			}

		});

	}

	/// <summary>
	/// _index is a tier number as a string, parsed twice; the claim is sent only when that tier's
	/// cover is off, i.e. its threshold was reached at the last refresh.
	/// </summary>
	public void ButtonActionGetItem (string _index ) {


		if (!mGetCoverList[int.Parse(_index)].activeSelf) {

			csSoundDelegater.PlayEffect("Button00");
		
			csSolrofenHttpManager.GetInstance ().ServerGetHuntReward (delegate(JSONObject _jsonResult, bool _isSuccess) {
			
				if (_isSuccess){

				// On success a three-second system message is shown and the panel refreshes, so
				// the claimed tier's flag and button update.
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1274") , 3f);
				
					RefreshInfo();
				}

			} , mPointKey[int.Parse(_index)] , mEventKey);

		}
	}

}
