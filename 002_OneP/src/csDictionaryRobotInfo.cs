/*
 * Fills the robot card and registers it with the play screen's popup controller. The given key is
 * first turned into a Robot table key. That row then supplies the localised name and description,
 * the icon, a grade frame and the stat texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A robot's card: name, description and stats, for an owned robot ("Robo_01", at its grade) or a
/// Robot table row ("Robo_C_01").
/// </summary>
public class csDictionaryRobotInfo : csPopupBase
{
	public Text mNameText;
	public Text mDecText;
	public Image mRobotImage;
	public Image mBgImage;
	public Text mAttText;
	public Text mEnergyText;
	public Text mTimeText;
	public Text mAiText;
	public Text mLoadageText;

	public void ShowPopup(string _robotKey)
	{
		SetPopup(csPlayGameController.GetPlayGameController().mPopupController);

		string xmlKey = _robotKey;
		// Table keys have '_' at index 6 ("Robo_C_01"). An owned key ("Robo_01") gets its saved
		// grade inserted at 4, so grade "B" gives "Robo_B_01".
		if (_robotKey[6] != '_')
		{
			xmlKey = _robotKey.Insert(4, "_" + csGameInfoController.GetGameInfoController().GetRobotInfo(_robotKey, "Grade"));
		}
		Dictionary<string, string> row = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Robot, xmlKey);

		mNameText.text = LO.UILabelString(row["Name"]);
		mDecText.text = LO.UILabelString(row["Dec"]);
		mRobotImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(row["SlotIcon"]);
		// The grade letter at index 5 picks the frame: C gives 1, B 2, A 3, S 4.
		mBgImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_Box_Chara" + ("CBAS".IndexOf(xmlKey[5]) + 1));
		mAttText.text = row["Att"];
		mEnergyText.text = row["EnergyValue"];
		// A negative Tired value shows as endless; otherwise the value is followed by the label
		// text.
		mTimeText.text = int.Parse(row["Tired"]) < 0 ? "∞" : row["Tired"] + LO.UILabelString("Text949");
		mAiText.text = row["AI"];
		mLoadageText.text = row["Loadage"] + " G";
	}
}
