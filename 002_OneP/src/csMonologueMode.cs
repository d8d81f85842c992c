/*
 * Shows one monologue step of a story and then hands control to whichever story mode the step
 * names. ShowMonolog builds the key scene_index_number (scene "0", index "1", number "8" gives
 * "0_1_8"), stores it with the table row it fetches from mStoryController, and shows the row's
 * Dialog text. When Dialog is "None", the keys "0_1_8" and "0_1_26" instead advance on their own,
 * on a timer or after a nickname popup. ButtonActionTextBox relies on the fields ShowMonolog set,
 * so it must run after it. The "CreateNickName" event resumes the flow after the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class csMonologueMode : csEventListener
{
	public csStorySceneController mStoryController;

	public GameObject mMonologObj;
	public Text mText;

	string mStoryScene = string.Empty;
	string mStoryIndex = string.Empty;
	string mStoryNumber = string.Empty;

	string mStoryKey = string.Empty;

	Dictionary<string, string> mInfo = new Dictionary<string, string>();

	public void ShowMonolog(string _scene, string _index, string _number)
	{
		mStoryScene = _scene;
		mStoryIndex = _index;
		mStoryNumber = _number;
		mStoryKey = mStoryScene + "_" + mStoryIndex + "_" + mStoryNumber;

		mMonologObj.SetActive(true);

       

        // The lookups below index mInfo directly, so a row without a "Dialog" or later "NextType"
        // entry throws KeyNotFoundException.
        mInfo = mStoryController.GetDataFromTable(csStorySceneController.TableKey_DicType.TableKey_Monolog, mStoryKey);
        if (mInfo["Dialog"] != "None")
        {
        // Dialog values containing "Text" are passed through LO.UILabelString; any other value is
        // displayed unchanged.
        if (mInfo["Dialog"].Contains("Text"))
            mText.text = LO.UILabelString(mInfo["Dialog"]);
        else
            mText.text = mInfo["Dialog"];

        }

        else if (mStoryKey == "0_1_8")
        { Invoke("ButtonActionTextBox", 3f); }
        else if (mStoryKey == "0_1_26")
        {
            string nickName = csStringUtill.GetPlayerNickName();
            // With no stored nickname the popup opens and the flow waits for the "CreateNickName"
            // event; otherwise it advances at once.
            if (nickName == string.Empty)
            mStoryController.mNickNamePopup.SetActive(true);
            else
                ButtonActionTextBox();
        }
    }

	public override void Listener(string _tag, Dictionary<string, string> _info = null)
	{
		if (_tag == "CreateNickName")
		{
			ButtonActionTextBox ();
		}
	}

	public void ButtonActionTextBox()
	{
        // Cancels the 3-second advance scheduled for "0_1_8" so that a manual press before then
        // does not advance twice.
        if (IsInvoking("ButtonActionTextBox"))
            CancelInvoke("ButtonActionTextBox");
        
        string nextType = mInfo["NextType"];
		// The step number is advanced as an integer, so "8" becomes "9"; a non-numeric number
		// makes int.Parse throw.
		int number = int.Parse (mStoryNumber);
		number++;
		mStoryNumber = number.ToString();

		// The panel is hidden before the hand-off, and a following Monolog step reactivates it; an
		// unrecognised NextType leaves nothing shown.
		mMonologObj.SetActive (false);
		if (nextType == "Dialog") 
		{
			mStoryController.mDialogueMode.ShowDialogue (mStoryScene, mStoryIndex, mStoryNumber, true);
		}
		else if (nextType == "Ingame") 
		{
			mStoryController.mMiniTextMode.ShowInGameStory (mStoryScene, mStoryIndex, mStoryNumber);
		}
		else if (nextType == "Monolog") {
			ShowMonolog (mStoryScene, mStoryIndex, mStoryNumber);
		}
		else if (nextType == "ArtCaption") {
			mStoryController.mItemPopupMode.ShowItemPopup (mStoryScene, mStoryIndex, mStoryNumber);
		}
		else if (nextType == "End") {
			mStoryController.EndAnim ();
		}
	}
}
