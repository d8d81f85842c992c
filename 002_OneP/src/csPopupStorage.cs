/*
 * Storage screen. ShowPopup clears the storage new-icon, writes the used / max label and opens the
 * "Mat" tab. Each tab change stores the tab in mTapState, sizes the scroll to that tab's row count
 * and blanks the detail text. Rows then call ShowRightInfo with their index, and mTapState picks
 * the same list the count came from.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Storage screen: tabs "Mat", "Core", "Etc" and "Blue" over the storage list (rows
/// csPopupStorageItemList), the detail panel of the selected row and the used/max storage count.
/// </summary>
public class csPopupStorage : csPopupBase
{
	public csPopupStorageScroll mScroll;
	public string mTapState = "Mat";
	public bool mIsFirst;

	public Image mInfoImage;
	public Text mInfoName;
	public Text mInfoCount;
	public Text mStorageCountText;
	public GameObject mSelectObj;

	public void ShowPopup(csPopupController _popup)
	{
		SetPopup(_popup);
		csNewIconController.GetNewIconController().StorageNewIconState(false);
		int remain = csPlayGameController.GetPlayGameController().RemainingStorageCount();
		int used = csGameInfoController.GetGameInfoController().AllMaterialCount();
		// Max is derived: with 40 used and 60 remaining, the label reads "40 / 100".
		mStorageCountText.text = used.ToString() + " / " + (used + remain).ToString();
		ButtonActionTap("Mat");
	}

	public void ButtonActionTap(string _tap)
	{
		mTapState = _tap;
		mIsFirst = true;
		// A tab name outside the four leaves the count at 0, so the list is empty.
		int count = 0;
		if (_tap == "Mat")
		{
			count = csGameInfoController.GetGameInfoController().GetMaterialTypeCount();
		}
		else if (_tap == "Core")
		{
			count = csGameInfoController.GetGameInfoController().GetCoreMaterialTypeCount();
		}
		else if (_tap == "Etc")
		{
			count = csGameInfoController.GetGameInfoController().GetEtcMaterialTypeCount();
		}
		else if (_tap == "Blue")
		{
			count = csGameInfoController.GetGameInfoController().GetBluePrintCount();
		}
		// Only the text is blanked; the detail image keeps its last sprite.
		mInfoName.text = string.Empty;
		mInfoCount.text = string.Empty;
		mScroll.ItemListCountSetting(count);
	}

	/// <summary>
	/// Fills the detail panel for row _index of the current tab and moves the highlight to _select.
	/// </summary>
	public void ShowRightInfo(int _index, GameObject _select)
	{
		// Only the previous highlight is turned off, and only when a different row is picked; this
		// method never turns _select on.
		if (mSelectObj != null && mSelectObj != _select)
		{
			mSelectObj.SetActive(false);
		}
		mSelectObj = _select;

		csGameInfoController info = csGameInfoController.GetGameInfoController();
		csTableManager.TableKey_DicType table = csTableManager.TableKey_DicType.TableKey_DicType_Material;
		string key = string.Empty;
		string count = string.Empty;
		// Column holding the sprite name: ImageName for materials, BPrintIcon for blueprints.
		string image = "ImageName";
		if (mTapState == "Mat")
		{
			key = info.GetMaterialKey(_index);
			count = info.GetMaterialInfo(key)["Count"];
		}
		else if (mTapState == "Core")
		{
			key = info.GetCoreMaterialKey(_index);
			count = info.GetCoreMaterialInfo(key)["Count"];
		}
		else if (mTapState == "Etc")
		{
			key = info.GetEtcMaterialKey(_index);
			count = info.GetEtcMaterialInfo(key)["Count"];
		}
		else
		{
			// Blueprints name their robot or gear as the storage rows do.
			key = info.GetBluePrintKey(_index);
			Dictionary<string, string> bluePrint = info.GetBluePrintInfo(key);
			count = bluePrint["Count"];
			image = "BPrintIcon";
			// A blueprint whose Type contains "Gear" is looked up in the Gear table by its own
			// key. Any other blueprint goes to the Robot table.
			if (bluePrint["Type"].Contains("Gear"))
			{
				table = csTableManager.TableKey_DicType.TableKey_DicType_Gear;
			}
			else
			{
				table = csTableManager.TableKey_DicType.TableKey_DicType_Robot;
				// Robot table keys carry the grade after the fourth character: key "Robo_01" with
				// Key "Robot_B" becomes "Robo_B_01".
				key = key.Insert(4, "_" + bluePrint["Key"].Replace("Robot_", string.Empty));
			}
		}

		mInfoName.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(table, key, "Name"));
		mInfoImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(table, key, image));
		mInfoCount.text = "x" + count;
	}
}
