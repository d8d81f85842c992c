/*
 * Fills one row of an InfinityScrollView with a single reward from a box opening, driven by the
 * row dictionaries that mController.GetBoxInfo(false) returns. The scroll view calls Reload with a
 * row index. If mController.mIsPaly is set, Reload reads that row's Type, Grade, Key, Count, Bonus
 * and Type2 values. Type decides which image is shown and which table (Robot, Gear or Material)
 * supplies the sprite name. Grade is mapped to a background frame and a grade icon by the two
 * helpers at the end of the file. The count goes into mItemCount for item-image types and into
 * mCountText for material and currency types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using OneP.InfinityScrollView;

public class csShopBoxOpenItem : InfinityBaseItem {

	public csShopBoxOpen mController;
	public Image mItemImage;
	public Text mItemCount;
	public Image mItemMatImage;
	public Image mItemBg;
	public Image mItemIconGrade;

	public GameObject mProduceIcon;
	public GameObject mBonusObj;
	public Text mCountText;

	/// <summary>
	/// Row index from the last Reload; Reload itself reads the list with both this field and
	/// _index, which hold the same value.
	/// </summary>
	int mIndex;

	public override void Reload(InfinityScrollView infinity, int _index)
	{
		base.Reload(infinity, _index);

		mIndex = _index;

		// When mIsPaly is false the row is left exactly as it was last drawn; nothing is reset or
		// hidden.
		if (mController.mIsPaly) {

			// The list is fetched again on every Reload, so the index must be in range or the
			// indexer throws ArgumentOutOfRangeException, and a missing key throws
			// KeyNotFoundException.
			List<Dictionary<string ,string>> boxList = mController.GetBoxInfo (false);

			// Only the exact string "Y" shows the bonus marker; any other value, including "y",
			// hides it.
			if (boxList [mIndex] ["Bonus"] == "Y") {

				mBonusObj.SetActive (true);

			} else{
				mBonusObj.SetActive (false);
			}

			string type = boxList[_index]["Type"];

			// Hidden first so a recycled row that last showed a ProduceRobot does not keep the
			// icon; only the ProduceRobot branch turns it back on.
			mProduceIcon.SetActive (false);

			// Robot, Gear, BluePrint and ProduceRobot show the item image and grade icon; every
			// other type, including Mat, Gold, Soline, Energy and unknown ones, shows the material
			// image instead.
			if (type.Equals ("Robot") || type.Equals ("Gear") || type.Equals ("BluePrint")){

				mItemMatImage.gameObject.SetActive(false);
				mItemImage.gameObject.SetActive(true);
				mItemIconGrade.gameObject.SetActive(true);

			} else if (type.Equals ("ProduceRobot")) {

				mProduceIcon.SetActive (true);

				mItemMatImage.gameObject.SetActive(false);
				mItemImage.gameObject.SetActive(true);
				mItemIconGrade.gameObject.SetActive(true);

			} else {
				mItemMatImage.gameObject.SetActive(true);
				mItemImage.gameObject.SetActive(false);
				mItemIconGrade.gameObject.SetActive(false);
			}

			if (type.Equals ("Robot") || type.Equals("ProduceRobot")){

				string grade = boxList[_index]["Grade"];

				string key = boxList[_index]["Key"];

				// Robot table keys carry the grade after the fourth character, e.g. Key "AB12X"
				// with grade "A" becomes "AB12_AX"; a Key shorter than four characters makes
				// Insert throw.
				key = key.Insert(4, "_" + grade);

				Debug.Log("OpenKey === " + key);

				Dictionary<string ,string> dic = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Robot , key);

				// Robots use the SlotIcon column, while Gear and Material use ImageName.
				mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(dic["SlotIcon"]);

				mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite(grade));

				mItemIconGrade.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(grade));

				mItemCount.text = "x" + boxList[_index]["Count"];

			} else if (type.Equals ("Gear")) {

				string grade = boxList[_index]["Grade"];

				// Gear keys are looked up as given, with no grade inserted.
				Dictionary<string ,string> dic = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Gear , boxList[_index]["Key"]);

				mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(dic["ImageName"]);

				mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite(grade));

				mItemIconGrade.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(grade));

				mItemCount.text = "x" + boxList[_index]["Count"];

			} else if (type.Equals ("Mat")) {

				string grade = boxList[_index]["Grade"];

				Dictionary<string ,string> dic = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Material , boxList[_index]["Key"]);

				// Mat writes its sprite to the material image and its count to mCountText, because
				// the item image and grade icon were hidden above.
				mItemMatImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(dic["ImageName"]);

				mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite(grade));

				mCountText.text = "x" + boxList[_index]["Count"];
				
				// Parsing throws FormatException on a non-numeric Count; a count of four or more
				// only writes a log line and the display is unchanged.
				int count = int.Parse(boxList[_index]["Count"]);

				if (count >= 4) {

					Debug.Log("Mat_SS_Error_List");

				}

			} else if (type.Equals ("BluePrint")) {

				// A Type2 containing "Robo" selects the Robot table with the grade-suffixed key,
				// and anything else selects the Gear table with the raw key; both read the
				// BPrintIcon column.
				string type2 = boxList[_index]["Type2"];

				string grade = boxList[_index]["Grade"];

				Dictionary<string ,string> dic = new Dictionary<string, string>();

				if (type2.Contains("Robo")) {

					string key = boxList[_index]["Key"];

					key = key.Insert(4, "_" + grade);

					dic = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Robot , key);

				} else {

					dic = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Gear , boxList[_index]["Key"]);

				}

				mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(dic["BPrintIcon"]);

				mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite(grade));

				mItemIconGrade.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(grade));

				mItemCount.text = "x" + boxList[_index]["Count"];

			
			} else if (type.Equals ("Gold")) {

				// Gold, Soline and Energy use fixed sprite names and always the grade-C background
				// frame.
				mItemMatImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Small_gold");

				mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite("C"));

				mCountText.text = "x" + boxList[_index]["Count"];

			} else if (type.Equals ("Soline")) {

				mItemMatImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Small_Soline");

				mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite("C"));

				mCountText.text = "x" + boxList[_index]["Count"];

			} else if (type.Equals ("Energy")) {

				mItemMatImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Small_Energy");

				mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite("C"));

				mCountText.text = "x" + boxList[_index]["Count"];
			}
		}
	}

	/// <summary>
	/// Maps C, B and A to grade icons 1, 2 and 3; any other grade, S and SS included, returns an
	/// empty string, which is then passed to GetUiSpriteByName.
	/// </summary>
	string GradeImage(string _grade){

		string img = string.Empty;

		if (_grade.Equals("C")){
			img = "Ui_Icon_Chara_Grade1";

		} else if  (_grade.Equals("B")) {

			img = "Ui_Icon_Chara_Grade2";

		} else if  (_grade.Equals("A")) {

			img = "Ui_Icon_Chara_Grade3";

		}

		return img;

	}

	/// <summary>
	/// Maps C, B and A to frames 1 to 3 and both S and SS to frame 4; the comparison is ordinal and
	/// case-sensitive, so "a" or any unknown grade gives an empty string.
	/// </summary>
	string GradeChangeBgSprite(string _grade){

		string sprite = string.Empty ;

		if (_grade.Equals ("C")) {
			sprite = "Ui_Box_Chara1";

			return sprite;

		} else if (_grade.Equals ("B")) {
			
			sprite = "Ui_Box_Chara2";
			
			return sprite;

		} else if (_grade.Equals ("A")) {
			
			sprite = "Ui_Box_Chara3";
			
			return sprite;

		} else if (_grade.Equals ("S") || _grade.Equals ("SS")) {
			
			sprite = "Ui_Box_Chara4";
			
			return sprite;
		}

		return string.Empty;
	}
}
