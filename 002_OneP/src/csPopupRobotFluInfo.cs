/*
 * Fills the robot detail popup for one selected robot and handles selling it. ShowInfo turns a
 * list index into a robot key through csGameInfoController, then calls RefreshInfo. RefreshInfo
 * builds the table key from the key and grade, reads that table row, and writes the name, grade
 * label, sprites, level and stats. The upgrade button opens mUpgradePopup with the robot's stored
 * info. On "BuyAccept", Listener pays out the table SellPrice as gold, removes the robot and asks
 * the manager to refresh its list. It relies on mSelectKey and mXmlKey from the last RefreshInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class csPopupRobotFluInfo : csEventListener 
{
	public csPopupRobotGearManager mController;
	public csPopupRobotUpgrade mUpgradePopup;
	public Image mUpgradeButton;
	public Text mRobotNameText;
	public Text mRobotGradeText;
	public Image mRobotIconGrade;
	public Text mRobotLevel;
	public Image mRobotBgImage;
	public Image mRobotImage;
	public Text mRobotAtt;
	public Text mRobotEnergy;
	public Text mRobotTime;
	public Text mRobotTrouble;
	public Text mRobotLoadage;
	public Text mTypeText;

	public int mSelectIndex;

	private int mAtt;
	private int mAi;
	private float mWorkTime;
	private int mLoadage;
	private string mSelectKey = string.Empty;
	private string mXmlKey = string.Empty;
	private string mGrade = string.Empty;

	private Dictionary<string, string> mRobotInfo = new Dictionary<string, string>();
	private string mRobotType = string.Empty;

	public void ShowInfo(int _index)
	{
		mSelectIndex = _index;

		// The key is kept in mSelectKey so that RefreshInfo can be called again later without an
		// index.
		mSelectKey = csGameInfoController.GetGameInfoController().GetRobotPopupKey(mSelectIndex);

		RefreshInfo();
	}

	public void RefreshInfo()
	{
		ValueReset();
		
		mGrade = csGameInfoController.GetGameInfoController().GetRobotInfo(mSelectKey, "Grade");
		// Inserts "_" plus the grade after the fourth character, so "ABCD01" with grade "A"
		// becomes "ABCD_A01". A key shorter than four characters makes Insert throw.
		mXmlKey = mSelectKey.Insert(4, "_" + mGrade);
		mRobotInfo = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mXmlKey);

		mRobotNameText.text = LO.UILabelString(mRobotInfo["Name"]);
		mRobotGradeText.text = GradeChange(mGrade);		
		mRobotImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mXmlKey, "SlotIcon"));
		mRobotBgImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite(mGrade));
		mRobotIconGrade.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(mGrade));
		
		// The level comes from the player's stored robot info, not from the table. int.Parse
		// throws if the value is missing or not a number.
		int level = int.Parse(csGameInfoController.GetGameInfoController().GetRobotInfo(mSelectKey, "Level"));
		mRobotLevel.text = level.ToString();
		
		mAtt = int.Parse(mRobotInfo["Att"]);
		// Tired is parsed as an int and stored as a float. A negative value means unlimited work
		// time.
		mWorkTime = int.Parse(mRobotInfo["Tired"]);
		mAi = int.Parse(mRobotInfo["AI"]);
		mLoadage = int.Parse(mRobotInfo["Loadage"]);

		// Loadage grows by 25 per level: a base of 100 at level 3 shows as 175 G.
		mLoadage += level * 25;
		
		mRobotAtt.text = mAtt.ToString();
		mRobotEnergy.text = mRobotInfo["EnergyValue"];
		
		// A negative work time shows the infinity sign. Otherwise the number is followed by the
		// localized suffix from Text949.
		if(mWorkTime < 0f)
		{
			mRobotTime.text = "∞";
		}
		else
		{ 
			mRobotTime.text = mWorkTime.ToString() + LO.UILabelString("Text949");
		}
		
		mRobotTrouble.text = mAi.ToString();
		mRobotLoadage.text = mLoadage.ToString() + " G";
		
		mRobotType = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mXmlKey, "Type");
	}
	
	/// <summary>
	/// Sets a base count from the grade step: C to B gives 2, C to A gives 4, B to A gives 8,
	/// anything else 1. It then adds 1 at level 0, or 2 per level otherwise. For example, first
	/// grade C, grade A, level 3 gives 4 + 6 = 10.
	/// </summary>
	private int MaxCount(int _level, string _grade, string _firstGrade)
	{
		int maxCount = 1;
		
		if(_firstGrade == "C" && _grade == "B")
		{
			maxCount = 2;
		}
		else if(_firstGrade == "C" && _grade == "A")
		{
			maxCount = 4;
		}
		else if(_firstGrade == "B" && _grade == "A")
		{
			maxCount = 8;
		}
		
		if(_level == 0)
		{
			maxCount += 1;
		}
		else
		{
			maxCount += 2 * _level;
		}
		
		return maxCount;
	}
	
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
	/// Unlike the slot's version, any grade other than C, B or A, an empty one included, falls
	/// through to the fourth icon.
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
		else
		{
			gradeImage = "Ui_Icon_Chara_Grade4";	
		}
		
		return gradeImage;
	}
	
	/// <summary>
	/// Turns grade letters into colored rich-text labels. An unknown grade comes back unchanged.
	/// </summary>
	private string GradeChange(string _grade)
	{
		if(_grade == "C")
		{
			_grade = "<color=#9b9b9b>NORMAL</color>";
		}
		else if(_grade == "B")
		{
			_grade = "<color=#1cbdff>RARE</color>";
		}
		else if(_grade == "A")
		{
			_grade = "<color=#ec4dff>UNIQUE</color>";
		}
		else if(_grade == "S")
		{
			_grade = "<color=#FFC84DFF>EX</color>";
		}
		
		return _grade;
	}

	public void ButtonActionUpgrade()
	{
		csSoundDelegater.PlayEffect("Button00");
		// Passes the selected robot's whole stored info, using the one-argument GetRobotInfo.
		mUpgradePopup.ShowPopup(csGameInfoController.GetGameInfoController().GetRobotInfo(mSelectKey));
	}

	public override void Listener(string _tag, Dictionary<string,string> _info = null)
	{
		switch(_tag)
		{
		case "BuyAccept":
			
			// The order matters: the price is read and paid from the current table key before the
			// robot is removed and the list refreshed.
			int addMoney = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mXmlKey, "SellPrice"));
			csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, addMoney);
			csGameInfoController.GetGameInfoController().RemoveRobotInfo(mSelectKey);
			mController.RefreshList(true, false);
			
			break;
		}
	}

	/// <summary>
	/// Zeroes the numeric stats before RefreshInfo reads them again.
	/// </summary>
	private void ValueReset()
	{
		mAtt = 0;
		mAi = 0;
		mWorkTime = 0;
		mLoadage = 0;
	}
}
