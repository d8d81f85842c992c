/*
 * Shows one slot of the robot or gear list. ShowList first resets the slot. It then reads the item
 * key by type: from the manager's mRobotInfo list for Robot, or from csGameInfoController's gear
 * list for Gear. An empty key shows a blank box; otherwise the grade, table key, sprites, name and
 * level are filled in. While the manager's mFirst is set, slot 0 selects itself and clears the
 * flag. ButtonActionSelect passes this slot's index and selection marker back to the manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class csPopupManagerItemListSlot : MonoBehaviour 
{
	public csPopupManagerItemList mListController;
	
	public GameObject mEnableObj;
	public GameObject mSelectObj;
	public Image mBgImage;
	public Image mItemImage;
	public Text mItemName;
	public Image mIconGrade;
	public Text mLevel;
	public GameObject mEquipObj;

	private int mIndex;
	public string mType = string.Empty;
	public string mSelectKey = string.Empty;
	private string mGrade = string.Empty;
	private string mXmlKey = string.Empty;

	public void ShowList(int _index, string _type)
	{
		mType = _type;
		mIndex = _index;
		// The key is cleared before the type check. For a type other than Robot or Gear the key
		// stays empty, so ButtonActionSelect does nothing.
		mSelectKey = string.Empty;
		mSelectObj.SetActive(false);

		if(mType == "Robot")
		{
			// Robot slots never show the equip marker.
			mEquipObj.SetActive(false);
			// Bounds check: an index past the end of mRobotInfo keeps the empty key and renders as
			// an empty slot.
			if(mListController.mManagerController.mRobotInfo.Count > _index){
				mSelectKey = mListController.mManagerController.mRobotInfo[mIndex]["Key"];
			}

			if(mSelectKey != string.Empty)
			{
				// Only slot 0 is auto-selected, and clearing mFirst stops later reloads from
				// selecting it again.
				if(mListController.mManagerController.mFirst && _index == 0)
				{
					ButtonActionSelect();
					mListController.mManagerController.mFirst = false;
				}

				mEnableObj.SetActive(true);

				mGrade = mListController.mManagerController.mRobotInfo[mIndex]["Grade"];
				// The table key is the item key with "_" and the grade inserted after its fourth
				// character. For example, "ABCD01" with grade "B" becomes "ABCD_B01". A key
				// shorter than four characters makes Insert throw.
				mXmlKey = mSelectKey.Insert(4, "_" + mGrade);
				mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mXmlKey, "SlotIcon"));
				mBgImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite(mGrade));
				mItemName.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mXmlKey, "Name"));
				mIconGrade.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(mGrade));
				mLevel.text = mListController.mManagerController.mRobotInfo[mIndex]["Level"];
			}
			else
			{
				mBgImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_box_Skill2");
				mEnableObj.SetActive(false);
			}
		}
		else if(mType == "Gear")
		{
			// Gear keys come from csGameInfoController by slot index rather than from the
			// manager's list. An empty result is treated as no gear in this slot.
			mSelectKey = csGameInfoController.GetGameInfoController().GetGearPid(mIndex);
			if(mSelectKey != string.Empty)
			{
				if(mListController.mManagerController.mFirst && _index == 0)
				{
					ButtonActionSelect();
					mListController.mManagerController.mFirst = false;
				}			

				mEnableObj.SetActive(true);

				mGrade = csGameInfoController.GetGameInfoController().GetGearInfo(mSelectKey, "Grade");
				// Unlike robots, the gear's table key is read straight from its stored info
				// instead of being built from key and grade.
				mXmlKey = csGameInfoController.GetGameInfoController().GetGearInfo(mSelectKey, "Key");
				mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, mXmlKey, "ImageName"));
				mBgImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite(mGrade));
				mItemName.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, mXmlKey, "Name"));
				mIconGrade.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(mGrade));
				mLevel.text = csGameInfoController.GetGameInfoController().GetGearInfo(mSelectKey, "Level");				

				// Any Equip value other than "N", an empty one included, shows the equipped
				// marker.
				if(csGameInfoController.GetGameInfoController().GetGearInfo(mSelectKey, "Equip") != "N")
				{
					mEquipObj.SetActive(true);
				}
				else
				{
					mEquipObj.SetActive(false);
				}
			}
			else
			{
				mBgImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Ui_box_Skill2");
				mEnableObj.SetActive(false);
			}
		}
	}

	public void ButtonActionSelect()
	{
		if(mSelectKey != string.Empty)
		{
			if(mType == "Robot")
			{
				mListController.mManagerController.ShowRobotInfoList(mIndex, mSelectObj);
			}
			else if(mType == "Gear")
			{
				mListController.mManagerController.ShowGearInfoList(mIndex, mSelectObj);
			}
		}
	}

	/// <summary>
	/// Maps grades C, B, A and S to background sprite names. Any other grade returns an empty name.
	/// </summary>
	private string GradeChangeBgSprite(string _grade)
	{
		if(_grade == "C")
		{	
			return "Ui_Box_Chara1";		
			
		}
		else if(_grade == "B")
		{
			return "Ui_Box_Chara2";
		}
		else if(_grade == "A")
		{
			return "Ui_Box_Chara3";
		}
		else if(_grade == "S")
		{
			return "Ui_Box_Chara4";
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Uses the same grade order for the grade icon. Here an unknown grade also yields an empty
	/// name.
	/// </summary>
	private string GradeImage(string _grade)
	{
		string gradeImage = string.Empty;
		
		if(_grade == "C")
		{
			gradeImage = "Ui_Icon_Chara_Grade1";
		}
		else if(_grade == "B")
		{
			gradeImage = "Ui_Icon_Chara_Grade2";
		}
		else if(_grade == "A")
		{
			gradeImage = "Ui_Icon_Chara_Grade3";	
		}
		else if(_grade == "S")
		{
			gradeImage = "Ui_Icon_Chara_Grade4";	
		}
		
		return gradeImage;
	}
}
