using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The materials a robot brought back (each item has Key and Count), shown with the robot.
/// </summary>
public class csPopupMaterialReward : csPopupBase
{
	public Image mRobotImage;
	public List<GameObject> mItemObj = new List<GameObject>();
	public List<Image> mItemImage = new List<Image>();
	public List<Text> mItemCount = new List<Text>();

	/// <summary>
	/// _robotKey is the Robot table key ("Robo_C_01").
	/// </summary>
	public void ShowPopup(csPopupController _popup, List<Dictionary<string, string>> _items, string _robotKey)
	{
		SetPopup(_popup);
		mRobotImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, _robotKey, "SlotIcon"));
		for (int i = 0; i < mItemObj.Count; i++)
		{
			mItemObj[i].SetActive(i < _items.Count);
			if (i < _items.Count)
			{
				mItemImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Oper_" + csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, _items[i]["Key"], "ImageName"));
				mItemCount[i].text = "x" + _items[i]["Count"];
			}
		}
	}
}
