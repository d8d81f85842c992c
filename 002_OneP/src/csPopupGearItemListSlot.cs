using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gear cell of the gear list; hidden past the selected tab's gear. Tapping it opens the gear in
/// the equip screen to equip it on the list's robot.
/// </summary>
public class csPopupGearItemListSlot : MonoBehaviour
{
	public csPopupGearPopupList mGearList;
	public Image mBgImage;
	public Image mItemImage;
	public Text mLevel;

	Dictionary<string, string> mInfo;

	public void ShowList(int _index)
	{
		mInfo = mGearList.GetGearInfo(_index);
		gameObject.SetActive(mInfo != null);
		if (mInfo == null)
		{
			return;
		}
		mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, mInfo["Key"], "ImageName"));
		mBgImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Box_Chara" + ("CBAS".IndexOf(mInfo["Grade"]) + 1));
		mLevel.text = mInfo["Level"];
	}

	public void ButtonActionSelect()
	{
		csSoundDelegater.PlayEffect("Button00");
		mGearList.mManagerController.mGearEquipSetting.ShowPopup(mGearList.mRobotKey, mInfo["Key"], mInfo["PidKey"], mInfo["GearType"], mInfo["Grade"], int.Parse(mInfo["Level"]), true);
		mGearList.gameObject.SetActive(false);
	}
}
