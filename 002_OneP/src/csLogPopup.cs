/*
 * Shows achievement progress in a popup with six map tabs, six achievement rows per map and one
 * shared "all" achievement, and grants rewards when a row is claimed. ShowLogPopup opens the tab
 * for the current map. BUttonActionTap sets mMapIndex and calls RefreshList, which reads stored
 * levels and values from csPlayerSecure and thresholds and reward types from the Log table.
 * RefreshList fills the UI lists and caches the claimable and max-level flags. The claim handlers
 * act only on those cached flags, so RefreshList must run before them. After granting a reward
 * they raise the stored counters and call RefreshList again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Popup for the achievement log. SetPopup and mCloseState come from csPopupBase.
/// </summary>
public class csLogPopup : csPopupBase
{
	/// <summary>
	/// One cover per tab. Only the selected tab's cover is hidden.
	/// </summary>
	public List<GameObject> mTapCover = new List<GameObject>();
	/// <summary>
	/// One cover per row. It is shown when the row cannot be claimed, either because the threshold
	/// is not reached or the row is at max level, and hidden when the reward is ready.
	/// </summary>
	public List<GameObject> mListCover = new List<GameObject>();
	/// <summary>
	/// These lists run in parallel and are indexed by row, where index = achievement number minus
	/// one (0..5). Each must hold at least six entries because RefreshList indexes all six.
	/// </summary>
	public List<Text> mListName = new List<Text>();
	public List<Image> mListReward_1 = new List<Image>();
	public List<Text> mListRewardCoutn_1 = new List<Text>();
	public List<Image> mListReward_2 = new List<Image>();
	public List<Text> mListRewardCoutn_2 = new List<Text>();
	/// <summary>
	/// Each fillAmount is set to value divided by threshold for its row.
	/// </summary>
	public List<Image> mListProgress = new List<Image>();
	public List<Text> mListValue = new List<Text>();
	public List<Text> mButtonText = new List<Text>();

	/// <summary>
	/// Widgets for the cross-map achievement. Its table rows are "Achieve7_&lt;level&gt;" and its
	/// progress is stored under "Achieve_ALl_*" keys, which do not depend on the map.
	/// </summary>
	public Text mAllName;
	public Image mAllImage;
	public Text mAllLevel;
	public Image mAllProgress;
	public Image mAllReward;
	public Text mAllRewardCount;
	public Text mAllValue;
	public GameObject mAllCover;
	public Text mAllButtonText;

	/// <summary>
	/// Set by RefreshList and read by ButtonActionAllReward, so it reflects the state at the last
	/// refresh.
	/// </summary>
	private bool mAllRewardGetState = false;
	private bool mAllMaxLevel = false;	
	/// <summary>
	/// Per-row claimable and max-level flags, six entries each, rewritten by every RefreshList.
	/// </summary>
	private List<bool> mRewardGetState = new List<bool>(){false,false,false,false,false,false};
	private List<bool> mMaxLevel = new List<bool>(){false,false,false,false,false,false};

	/// <summary>
	/// One-based map number kept as a string, because it is concatenated into storage keys and also
	/// indexes mMapName.
	/// </summary>
	private string mMapIndex = "1";
	/// <summary>
	/// Cached level per row, so ButtonActionReward builds the same table key that RefreshList
	/// displayed.
	/// </summary>
	private List<string> mSelectLevel = new List<string>(){"1","1","1","1","1","1"};
	/// <summary>
	/// Localization keys for the map names, indexed by map number minus one. The name replaces
	/// "[VALUE]" in each row's title.
	/// </summary>
	private List<string> mMapName = new List<string>(){"Text516","Text517","Text518","Text519","Text520","Text521"};

	public void ShowLogPopup(csPopupController _popup)
	{
		csNewIconController.GetNewIconController().LogNewIconState(false);

		SetPopup(_popup);
		mCloseState = true;

		// Strips the map-key prefix, e.g. "Map03" becomes "3", which opens tab index 2 below.
		mMapIndex = csGameInfoController.GetGameInfoController().GetCurrentMapKey().Replace("Map0",string.Empty);
		// Goes through the tab handler, so the tab covers are set and the list refreshed in one
		// place. That handler also plays the button sound.
		BUttonActionTap(int.Parse(mMapIndex)-1);
	}

	public void RefreshList()
	{
		// Used only to look up the map name; storage keys use the string form.
		int __mapIndex = int.Parse(mMapIndex);
		for(int __i=1; __i<=6; __i++)
		{
			// Stored per map and row, e.g. map 3 row 2 reads "Achieve_3_2_Level". A missing value
			// means level 1.
			mSelectLevel[__i-1] = csPlayerSecure.GetInstance().GetString("Achieve_" + mMapIndex + "_" + __i.ToString() + "_Level");
			if(mSelectLevel[__i-1] == string.Empty){mSelectLevel[__i-1] = "1";}

			int __selectLevel = int.Parse(mSelectLevel[__i-1]);
			// Level 10 or higher counts as max: the row can never be claimed and the button reads
			// "Max".
			if(__selectLevel >= 10)
			{
				mMaxLevel[__i-1] = true;
			}
			else
			{
				mMaxLevel[__i-1] = false;
			}

			// Per-map progress count for this row. A missing value counts as 0.
			string __count = csPlayerSecure.GetInstance().GetString("Achieve_" + mMapIndex + "_" + __i.ToString() + "_Value");
			if(__count == string.Empty){__count = "0";}			

			// The table key uses row and level but not the map, e.g. row 2 at level 4 gives
			// "Achieve2_4". Thresholds and rewards are therefore shared by all maps, while
			// progress is stored per map.
			string __key = ("Achieve" + __i.ToString() + "_" + mSelectLevel[__i-1]);			
			// The threshold is read even at max level so the progress text and bar can still be
			// drawn.
			int __limitCount = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"TermsValue"));					
			int __userCount = int.Parse(__count);			
			
			if(!mMaxLevel[__i-1])
			{
				// Claimable once the count reaches the threshold. For example, 50 against 50 hides
				// the cover and sets the flag; 49 against 50 does not.
				if(__limitCount <= __userCount)
				{						
					mListCover[__i-1].SetActive(false);
					mRewardGetState[__i-1] = true;
					mButtonText[__i-1].text = LO.UILabelString("Text962");
				}
				else
				{
					mListCover[__i-1].SetActive(true);
					mRewardGetState[__i-1] = false;
					mButtonText[__i-1].text = LO.UILabelString("Text962");
				}
			}
			else
			{
				mListCover[__i-1].SetActive(true);
				mRewardGetState[__i-1] = false;
				mButtonText[__i-1].text = "Max";
			}
			
			// Float division gives a fractional fill, e.g. 30 / 50 = 0.6.
			float __rate = (float)__userCount / (float)__limitCount;
			mListProgress[__i-1].fillAmount = __rate;

			mListValue[__i-1].text = __count + " / " + __limitCount.ToString();

			// The title comes from the row's Name localization key with the map name substituted,
			// then " Lv.<level>" is appended.
			string __name = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Name"));
			__name=__name.Replace("[VALUE]",LO.UILabelString(mMapName[__mapIndex-1]));
			mListName[__i-1].text = __name + " Lv." + mSelectLevel[__i-1];
			
			// Chooses the first reward icon by type. For a Box, the box type is looked up in the
			// Box table to get its PostImg sprite. An unlisted type leaves the sprite it had
			// before.
			string __message = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"RewardType1");
			
			if(__message == "Gold")
			{
				mListReward_1[__i-1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_08");
			}
			else if(__message == "Energy")
			{
				mListReward_1[__i-1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_10");
			}
			else if(__message == "Box")
			{
				string __type = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"RewardType1_1");
				string __image = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Box,__type,"PostImg");
				mListReward_1[__i-1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(__image);
			}
			else if(__message == "Soline")
			{
				mListReward_1[__i-1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_07");
			}
			else if(__message == "Mat")
			{
				mListReward_1[__i-1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Oper_material_25");
			}
			
			// The count is shown exactly as the table string, prefixed with "x".
			mListRewardCoutn_1[__i-1].text = "x" + csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Reward1");
			
			// The second reward is drawn the same way from the RewardType2, RewardType2_1 and
			// Reward2 columns.
			__message = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"RewardType2");
			
			if(__message == "Gold")
			{
				mListReward_2[__i-1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_08");
			}
			else if(__message == "Energy")
			{
				mListReward_2[__i-1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_10");
			}
			else if(__message == "Box")
			{
				string __type = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"RewardType2_1");
				string __image = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Box,__type,"PostImg");
				mListReward_2[__i-1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(__image);
			}
			else if(__message == "Soline")
			{
				mListReward_2[__i-1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Post_07");
			}
			else if(__message == "Mat")
			{
				mListReward_2[__i-1].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Oper_material_25");
			}
			
			mListRewardCoutn_2[__i-1].text = "x" + csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Reward2");
		}

		// Level of the shared achievement, defaulting to 1. Level 6 or higher counts as max.
		string __allReward = csPlayerSecure.GetInstance().GetString("Achieve_ALl_Level");		
		if(__allReward == string.Empty){__allReward = "1";}

		int __reward = int.Parse(__allReward);
		if(__reward >= 6)
		{
			mAllMaxLevel = true;
		}
		else
		{
			mAllMaxLevel = false;
		}
		
		int __limitAllCount = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,"Achieve7_" + __allReward,"TermsValue"));
		
		// Counts claimed row rewards across all maps, since ButtonActionReward adds one per claim.
		string __allUserCount = csPlayerSecure.GetInstance().GetString("Achieve_ALl_Value");
		if(__allUserCount == string.Empty){__allUserCount = "0";}

		int __userAllCount = int.Parse(__allUserCount);
		
		if(!mAllMaxLevel)
		{
			if(__limitAllCount <= __userAllCount)
			{						
				mAllRewardGetState = true;
				mAllCover.SetActive(false);
				mAllButtonText.text = LO.UILabelString("Text962");
			}
			else
			{
				mAllRewardGetState = false;
				mAllCover.SetActive(true);
				mAllButtonText.text = LO.UILabelString("Text962");
			}
		}
		else
		{
			mAllRewardGetState = false;
			mAllCover.SetActive(true);
			mAllButtonText.text = "Max";
		}
				
		string __message99 = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,"Achieve7_" + __allReward,"RewardType1");
		
		// The icon is always the material sprite, matching ButtonActionAllReward, which always
		// grants material.
		mAllReward.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Oper_material_25");

		mAllLevel.text = "Lv." + __allReward;
		
		// e.g. 12 claims against a threshold of 20 fills 0.6 of the bar.
		float __allRate = (float)__userAllCount / (float)__limitAllCount;			
		mAllProgress.fillAmount = __allRate;

		mAllValue.text = __allUserCount + " / " + __limitAllCount.ToString();
			
		mAllRewardCount.text = "x" + csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,"Achieve7_" + __allReward,"Reward1");
	}

	/// <summary>
	/// _index is the one-based row number as a string, e.g. "3" selects list index 2. It is also
	/// reused directly in the table and storage keys.
	/// </summary>
	public void ButtonActionReward(string _index)
	{
		csSoundDelegater.PlayEffect("Button00");

		int __index = int.Parse(_index) - 1;

		// Decided by the flags cached at the last RefreshList, not by re-reading progress.
		if(mRewardGetState[__index])
		{
			// Same key RefreshList used, because mSelectLevel was cached there.
			string __key = ("Achieve" + _index + "_" + mSelectLevel[__index]);		
			
			// Gold and Soline are added through the cash manager and Energy through AddEnergy. Mat
			// adds Mat_SS_01, and Box is sent as local mail instead of being granted directly.
			string __message = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"RewardType1");
			
			if(__message == "Gold")
			{
				int __count = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Reward1"));
				csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD,__count);				
				
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1487"),3f);
			}
			else if(__message == "Soline")
			{
				int __count = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Reward1"));
				csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM,__count);
				
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1487"),3f);
			}
			else if(__message == "Energy")
			{
				int __count = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Reward1"));
				csPlayGameController.GetPlayGameController().AddEnergy(__count,true);

				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1487"),3f);
			}
			else if(__message == "Box")
			{
				string __type = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"RewardType1_1");
				string __value = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Reward1");
				
				// Mail payload for the box. Key is the box type, and Type2 is that type with "Box"
				// removed, e.g. "Box3" becomes "3".
				Dictionary<string, string> __dic = new Dictionary<string, string>();
				__dic.Add("Type","Box");
				__dic.Add("Bonus","N");
				__dic.Add("Key",__type);
				__dic.Add("Count",__value);
				__dic.Add("Grade","A");
				__dic.Add("Type2",__type.Replace("Box",string.Empty));

				csMailController.GetMailController().SendLocalMail(__dic,LO.UILabelString("Text1488"),LO.UILabelString("Text1487"));
			}
			else if(__message == "Mat")
			{
				int __count = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Reward1"));
				csGameInfoController.GetGameInfoController().AddEtcMaterialInfo("Mat_SS_01",__count);

				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1487"),3f);
			}
			
			
			// Second reward, same handling as the first. In this branch a Box reward also shows an
			// extra system message.
			__message = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"RewardType2");
			
			if(__message == "Gold")
			{
				int __count = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Reward2"));
				csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD,__count);
				
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1487"),3f);
			}
			else if(__message == "Soline")
			{
				int __count = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Reward2"));
				csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM,__count);
				
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1487"),3f);
			}
			else if(__message == "Energy")
			{
				int __count = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Reward2"));
				csPlayGameController.GetPlayGameController().AddEnergy(__count,true);

				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1487"),3f);
			}
			else if(__message == "Box")
			{
				string __type = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"RewardType2_1");
				string __value = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Reward2");

				Dictionary<string, string> __dic = new Dictionary<string, string>();
				__dic.Add("Type","Box");
				__dic.Add("Bonus","N");
				__dic.Add("Key",__type);
				__dic.Add("Count",__value);
				__dic.Add("Grade","A");
				__dic.Add("Type2",__type.Replace("Box",string.Empty));
				
				csMailController.GetMailController().SendLocalMail(__dic,LO.UILabelString("Text1488"),LO.UILabelString("Text1487"));

				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1274"),3f);
			}
			else if(__message == "Mat")
			{
				int __count = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,__key,"Reward2"));
				csGameInfoController.GetGameInfoController().AddEtcMaterialInfo("Mat_SS_01",__count);

				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1487"),3f);
			}
			
			// The level is re-read from storage rather than the cache, then incremented and saved,
			// e.g. 4 becomes 5, so the next refresh reads "Achieve2_5".
			string __level = csPlayerSecure.GetInstance().GetString("Achieve_" + mMapIndex + "_" + _index + "_Level");		
			if(__level == string.Empty){__level = "1";}					
			int __levelCount = int.Parse(__level);
			__levelCount++;
			csPlayerSecure.GetInstance().SetString("Achieve_" + mMapIndex + "_" + _index + "_Level",__levelCount.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);

			// Every row claim adds one to the shared progress, whatever the map or level.
			string __allReward = csPlayerSecure.GetInstance().GetString("Achieve_ALl_Value");		
			if(__allReward == string.Empty){__allReward = "0";}					
			int __allRewardCount = int.Parse(__allReward);
			__allRewardCount++;
			csPlayerSecure.GetInstance().SetString("Achieve_ALl_Value",__allRewardCount.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);

			// Recomputes the flags, so the same level cannot be claimed twice without progress
			// reaching the new threshold.
			RefreshList();
		}
		else if(mMaxLevel[__index])
		{
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1489"),3f);
		}
		else
		{
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1470"),3f);
		}
	}
	
	/// <summary>
	/// Claims the shared achievement when the cached flag allows it.
	/// </summary>
	public void ButtonActionAllReward()
	{
		csSoundDelegater.PlayEffect("Button00");
		
		if(mAllRewardGetState)
		{
			string __allReward = csPlayerSecure.GetInstance().GetString("Achieve_ALl_Level");		
			if(__allReward == string.Empty){__allReward = "1";}					
			
			// The reward is always Mat_SS_01, and the count comes from Reward1 of
			// "Achieve7_<level>".
			string __message = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Log,"Achieve7_" + __allReward,"Reward1");
							
			int __count = int.Parse(__message);
			csGameInfoController.GetGameInfoController().AddEtcMaterialInfo("Mat_SS_01",__count);							
	
			// Only the level is raised. Achieve_ALl_Value is not reset, so the accumulated count
			// is measured against the next level's threshold.
			int __countd = int.Parse(__allReward);
			__countd++;
			
			csPlayerSecure.GetInstance().SetString("Achieve_ALl_Level",__countd.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);

			RefreshList();
		}
		else
		{
			// The same message is shown when the threshold is not reached and when the level is at
			// max, since the max case also leaves the flag false.
			csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1470"),3f);
		}
	}

	/// <summary>
	/// _index is the zero-based tab (0..5).
	/// </summary>
	public void BUttonActionTap(int _index)
	{
		csSoundDelegater.PlayEffect("Button00");
		
		for(int i=0; i<6; i++)
		{
			if(i == _index)
			{
				mTapCover[i].SetActive(false);
			}
			else
			{
				mTapCover[i].SetActive(true);
			}
		}
		
		// Stored one-based for the key strings and map-name lookup, then the list is redrawn for
		// the new map.
		mMapIndex = (_index+1).ToString();
		RefreshList();
	}
}
