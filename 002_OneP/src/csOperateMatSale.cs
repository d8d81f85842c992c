/*
 * Puts the values of the shortage dictionary into the item slots in index order and hides any slot
 * left over, then shows the panel. The shop button closes the panel before it opens the shop.
 * mItemImage, mItemCount and mGradeText are read at the same index as mItemObj.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the materials that are short (each value is [key, missing count, grade]) and offers to go
/// to the shop for them.
/// </summary>
public class csOperateMatSale : MonoBehaviour
{
	public List<GameObject> mItemObj = new List<GameObject>();
	public List<Image> mItemImage = new List<Image>();
	public List<Text> mItemCount = new List<Text>();
	public List<Text> mGradeText = new List<Text>();

	public void ShowMatSale(Dictionary<string, List<string>> _shortage, List<string> _needKeys)
	{
		// Values come in the dictionary's enumeration order, and any beyond mItemObj.Count are not
		// shown. For example, 3 shortages and 5 slots fill slots 0 to 2 and hide 3 and 4.
		List<List<string>> items = new List<List<string>>(_shortage.Values);
		for (int i = 0; i < mItemObj.Count; i++)
		{
			mItemObj[i].SetActive(i < items.Count);
			if (i < items.Count)
			{
				mItemImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, items[i][0], "ImageName"));
				mItemCount[i].text = "x" + items[i][1];
				mGradeText[i].text = items[i][2];
			}
		}
		gameObject.SetActive(true);
	}

	public void ButtonActionShop()
	{
		ButtonActionClose();
		// Tab 0 of the shop, opened as a popup.
		csPlayGameController.GetPlayGameController().mPopupController.ShowPopupShop(0, true);
	}

	public void ButtonActionClose()
	{
		csSoundDelegater.PlayEffect("Button00");
		gameObject.SetActive(false);
	}
}
