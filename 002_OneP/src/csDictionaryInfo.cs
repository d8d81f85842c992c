/*
 * Fills and opens a material's card from its table row: localised name, the passed type text, the
 * "Oper_" sprite and the owned count. Closing plays the button sound and hides the card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A material's card from its Material table row; _type "Core" for core materials, else "Mat".
/// </summary>
public class csDictionaryInfo : MonoBehaviour
{
	public Text mNameText;
	public Text mTypeText;
	public Text mCountText;
	public Image mItemImage;

	public void ShowInfo(Dictionary<string, string> _row, string _type)
	{
		mNameText.text = LO.UILabelString(_row["Name"]);
		mTypeText.text = _type;
		mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Oper_" + _row["ImageName"]);
		// Any type but "Core" reads the normal material list; a key not owned there counts 0.
		int count = _type == "Core" ? csGameInfoController.GetGameInfoController().GetCoreMaterialCount(_row["Key"]) : csGameInfoController.GetGameInfoController().GetMaterialCount(_row["Key"]);
		mCountText.text = "x" + count;
		gameObject.SetActive(true);
	}

	public void ButtonActionClose()
	{
		csSoundDelegater.PlayEffect("Button00");
		gameObject.SetActive(false);
	}
}
