/*
 * Fills a popup describing a device looked up by key in the device table. It shows the device's
 * name, a description with [VALUE] replaced by the table's base Value, and the "_3" variant of its
 * icon. A status line then uses one label key when the device's Map differs from the current map.
 * When the maps match, it uses one of two other keys, depending on whether the current ounce falls
 * within the device's Ounce range.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class csDeviceDisable : csPopupBase {
	public Image mItemImage;
	public Text mNameText;
	public Text mDecText;
	public Text mMapInfoText;
	private string mKey = string.Empty;
	
	
	public void ShowPopup(csPopupController _popup, string _key){
		SetPopup(_popup);
		mCloseState = true;
		mKey = _key;
		mNameText.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mKey, "Name"));
		string dec = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mKey, "Dec"));
		dec = dec.Replace("[VALUE]", csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mKey, "Value"));
		mDecText.text = dec;
		string iconText = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mKey, "Image_Name");
		iconText = iconText.Replace("__1", "_3");
		mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(iconText);

		string mapOunceInfoKey = "Text1277";
		string map = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mKey, "Map");
		// Ounce is read as "min-max", so "3-7" gives ounce[0] = "3" and ounce[1] = "7". It is
		// parsed only when the maps match.
		string[] ounce = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mKey, "Ounce").Split('-');
		string currentMap = csGameInfoController.GetGameInfoController().GetCurrentMapKey();
		if(map == currentMap){
			int min = int.Parse(ounce[0]);
			int max = int.Parse(ounce[1]);
			int currentOunce = int.Parse(csGameInfoController.GetGameInfoController().GetCurrentOunce());
			// Both ends are inclusive: with "3-7", a current ounce of 3 or 7 counts as inside the
			// range.
			if(min <= currentOunce && max >= currentOunce){
				mapOunceInfoKey = "Text1279";
			}else{
				mapOunceInfoKey = "Text1278";
			}
		}
		mMapInfoText.text = LO.UILabelString(mapOunceInfoKey);
	}
}
