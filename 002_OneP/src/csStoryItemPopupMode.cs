/*
 * Shows a story item popup with a character image and name, an item image and name, and a line of
 * text, all drawn from the controller's item table. ShowItemPopup keys the row as
 * scene_index_number, opens the popup, and fills its fields when ChaName is not "None".
 * ButtonActionNext then reads that row's NextType, increments the step number and opens the
 * matching mode: dialogue, in-game story, monologue, another item popup, or the end animation. The
 * stored scene, index, number and row carry state between the two calls, so the popup must be
 * shown first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class csStoryItemPopupMode : MonoBehaviour 
{
	public csStorySceneController mStoryController;

	public GameObject mItemPopup;
	public Image mItemImage;
	public Text mItemName;
	public Text mText;
	public Image mCharImage;
	public Text mCharName;

	string mStoryScene = string.Empty;
	string mStoryIndex = string.Empty;
	string mStoryNumber = string.Empty;

	string mStoryKey = string.Empty;

	Dictionary<string, string> mInfo = new Dictionary<string, string>();

	public void ShowItemPopup(string _scene, string _index, string _number)
	{
		mStoryScene = _scene;
		mStoryIndex = _index;
		mStoryNumber = _number;
		mStoryKey = mStoryScene + "_" + mStoryIndex + "_" + mStoryNumber;

		mItemPopup.SetActive (true);

		mInfo = mStoryController.GetDataFromTable (csStorySceneController.TableKey_DicType.TableKey_Item, mStoryKey);

		// When ChaName is "None", the popup opens but keeps the text and sprites from the previous
		// popup.
		if (mInfo ["ChaName"] != "None") 
		{
		    mCharName.text = LO.UILabelString (mInfo ["ChaName"]);
			mText.text = LO.UILabelString (mInfo ["Dialog"]);
			mItemName.text = LO.UILabelString (mInfo ["ArtName"]);
			mCharImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mInfo["ChaImgName"]);
			mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mInfo["ArtImgName"]);
		}

	}

	public void ButtonActionNext()
	{
		string nextType = mInfo["NextType"];
		// Increments the step as an integer, so "3" becomes "4"; a non-numeric number makes
		// int.Parse throw.
		int number = int.Parse (mStoryNumber);
		number++;
		mStoryNumber = number.ToString();

		// Hidden before the switch; an "ArtCaption" next step reopens it with the new row, and an
		// unknown NextType leaves nothing shown.
		mItemPopup.SetActive (false);

		if (nextType == "Dialog") 
		{
			mStoryController.mDialogueMode.ShowDialogue (mStoryScene, mStoryIndex, mStoryNumber,false);
		}
		else if (nextType == "Ingame") 
		{
			mStoryController.mMiniTextMode.ShowInGameStory (mStoryScene, mStoryIndex, mStoryNumber);

		}
		else if (nextType == "Monolog") 
		{
			mStoryController.mMonologeMode.ShowMonolog (mStoryScene, mStoryIndex, mStoryNumber);
		}
		else if (nextType == "ArtCaption") 
		{
			ShowItemPopup (mStoryScene, mStoryIndex, mStoryNumber);
		}
		else if (nextType == "End") 
		{
			mStoryController.EndAnim ();
		}
	}


}
