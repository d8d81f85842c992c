/*
 * Shows one line of a story dialogue and moves on from it. ShowDialogue builds a row key from
 * scene, index and number, fetches that row from the story controller's Dialog table, and fills
 * the portrait, name and text. ButtonActionTextBox advances the number by one. Depending on the
 * current row's NextType, it shows the next dialogue row, or it hides the box and hands scene,
 * index and new number to the in-game, monolog or item-popup mode, or it ends the animation. Both
 * methods share mStoryScene, mStoryIndex, mStoryNumber and mInfo, so ShowDialogue must run before
 * the button is pressed.
 */
using System;
using System.Runtime;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class csDialogueMode : csEventListener
{
    public csStorySceneController mStoryController;

    public GameObject mDialogueObj;

    public Image mLeftImage;
    public Image mRightImage;

    public Text mName;
    public Text mText;

    public GameObject mBg;

    private Image mCurrentImage;

    private string mStoryScene = string.Empty;
    private string mStoryIndex = string.Empty;
    private string mStoryNumber = string.Empty;
    private string mStoryKey = string.Empty;

    private Dictionary<string, string> mInfo = new Dictionary<string, string>();

    public void ShowDialogue(string _scene, string _index, string _number, bool _bg = false)
    {
        mStoryScene = _scene;
        mStoryIndex = _index;
        mStoryNumber = _number;

        // Example: scene "S1", index "2", number "3" gives the row key "S1_2_3".
        mStoryKey = mStoryScene + "_" + mStoryIndex + "_" + mStoryNumber;

        mDialogueObj.SetActive(true);

        // Calls made from ButtonActionTextBox pass no flag, so the background is hidden for
        // follow-on lines.
        mBg.SetActive(_bg);

        mInfo = mStoryController.GetDataFromTable(csStorySceneController.TableKey_DicType.TableKey_Dialog, mStoryKey);

        if (mInfo == null)
        {
            Debug.Log(mStoryKey);
        }

        // A "None" name leaves portrait, name and text as the previous row set them, but mInfo now
        // holds this row, so the next press uses this row's NextType.
        if (mInfo["Name"] == "None")
        {
            return;
        }

        string direction = mInfo["Direction"];

        // mCurrentImage records the shown side so that the sprite assignment below lands on the
        // visible portrait.
        if (direction == "L")
        {
            mRightImage.gameObject.SetActive(false);
            mLeftImage.gameObject.SetActive(true);

            mCurrentImage = mLeftImage;
        }
        else if (direction == "R")
        {
            mRightImage.gameObject.SetActive(true);
            mLeftImage.gameObject.SetActive(false);

            mCurrentImage = mRightImage;
        }

        mCurrentImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mInfo["ImgName"]);

        mName.text = LO.UILabelString(mInfo["Name"]);

        // Dialog values that contain "Text" go through LO.UILabelString like the name; any other
        // value is shown as written.
        if (mInfo["Dialog"].Contains("Text"))
        {
            mText.text = LO.UILabelString(mInfo["Dialog"]);
        }
        else
        {
            mText.text = mInfo["Dialog"];
        }
    }

    public void ButtonActionTextBox()
    {
        // Removes any pending scheduled call of this method so that a press cannot be followed by
        // a second advance.
        if (IsInvoking("ButtonActionTextBox"))
        {
            CancelInvoke("ButtonActionTextBox");
        }

        // NextType is read from the current row before ShowDialogue replaces mInfo with the next
        // one.
        string type = mInfo["NextType"];
        int num = int.Parse(mStoryNumber);

        // Example: "3" becomes "4", the following row in the same scene and index.
        num++;

        mStoryNumber = num.ToString();

        // Any other NextType leaves the box open with mStoryNumber already advanced.
        if (type == "Dialog")
        {
            ShowDialogue(mStoryScene, mStoryIndex, mStoryNumber);
        }
        else if(type == "Ingame")
        {
            mDialogueObj.SetActive(false);
            mStoryController.mMiniTextMode.ShowInGameStory(mStoryScene, mStoryIndex, mStoryNumber);
        }
        else if (type == "Monolog")
        {
            mDialogueObj.SetActive(false);
            mStoryController.mMonologeMode.ShowMonolog(mStoryScene, mStoryIndex, mStoryNumber);
        }
        else if (type == "ArtCaption")
        {
            mDialogueObj.SetActive(false);
            mStoryController.mItemPopupMode.ShowItemPopup(mStoryScene, mStoryIndex, mStoryNumber);
        }
        else if (type == "End")
        {
            mDialogueObj.SetActive(false);
            mStoryController.EndAnim();
        }
    }
}
