/*
 * Runs a blueprint production popup: a selected grade or robot index yields a blueprint key and a
 * product key, RefreshList reads ownership, piece counts and costs to set covers, icons and the
 * count text, and ButtonActionOperate spends gold and pieces and stores the production job.
 * ShowBluePrintOperate and ButtonActionSelectGrade both end in RefreshList, which writes
 * mBaseMatSetState and mShortageGold back to the shared mBaseController. ButtonActionOperate reads
 * mSelectKey, mProductKey, mItemXmlKey and mBluePrintInfo as the last RefreshList left them, so a
 * refresh has to run first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class csOperateBluePrintPopup : MonoBehaviour
{
	public csPopupMakeItem mBaseController;

	private string mSelectKey = string.Empty;
	private string mProductKey = string.Empty;


	/// <summary>
	/// Indexed by grade as 0 = C, 1 = B, 2 = A; the entry for the chosen grade is hidden and the
	/// other two are shown.
	/// </summary>
	public List<GameObject> mCoverObj = new List<GameObject>();
	/// <summary>
	/// Same C, B, A indexing as mCoverObj; an entry is shown when that gear grade already has
	/// enough pieces.
	/// </summary>
	public List<GameObject> mNewIconObj = new List<GameObject>();

	/// <summary>
	/// Both entries are always toggled together; they are shown whenever the selected blueprint
	/// can't be produced.
	/// </summary>
	public List<GameObject> mPrintCoverObj = new List<GameObject>();


	public Text mDrawCount;

	public Image mMaterialGrade;
	public Text mMaterialGradeText;


	private int mSelectIndex = 0;
	private string mItemXmlKey = string.Empty;
	private string mTapType = "Robot";
	private string mSelectGrade = "C";

	/// <summary>
	/// Filled only when the selected blueprint is owned; ButtonActionOperate later reads its "Type"
	/// entry.
	/// </summary>
	private Dictionary<string,string> mBluePrintInfo = new Dictionary<string, string>();

	private string mNeedCount = "0";

	private bool mSelectItemState = false;

	/// <summary>
	/// Every enable resets the grade, so the popup reopens on grade C.
	/// </summary>
	void OnEnable()
	{
		mSelectGrade = "C";
	}
	public void ShowBluePrintOperate(string _type)
	{
		mTapType = _type;

		ButtonActionSelectGrade (mSelectGrade);

		RefreshList ();
	}

	void RefreshList()
	{
		// The robot branch uses this index minus one, while gear keys use it as is.
		mSelectIndex = mBaseController.mCurrentIndex;
		mBaseController.mShortageGold = false;



		if(mTapType == "Gear")
		{
			// For example, grade "B" and index 3 give the key "Gear_B_3" and the product key
			// "Gear_B".
			mSelectKey = "Gear_" + mSelectGrade + "_" + mSelectIndex.ToString ();
			mProductKey = "Gear_" + mSelectGrade;

			mMaterialGrade.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage(mSelectGrade));
			mMaterialGradeText.text = mBaseController.GradeIconString(mSelectGrade);
		}
		else
		{
			mSelectKey = csGameInfoController.GetGameInfoController().GetBluePrintRobotKey(mSelectIndex-1);


			// Contains tests the whole key in the order C, B, A, so a key holding a 'C' anywhere
			// maps to Robo_C even if it also holds a 'B'.
			if(mSelectKey.Contains("C")) mProductKey = "Robo_C";
			else if(mSelectKey.Contains("B")) mProductKey = "Robo_B";
			else mProductKey = "Robo_A";

			// Removes the two characters at positions 4 and 5; the Robot branch below puts a
			// two-character grade marker back at position 4 of the item key.
			mSelectKey = mSelectKey.Remove(4,2);


			// For robots the grade comes from the key, overriding whatever the grade buttons
			// chose.
			if(mProductKey == "Robo_C")
			{
				mMaterialGrade.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("C"));
				mMaterialGradeText.text = mBaseController.GradeIconString("C");
				mSelectGrade = "C";
			}
			else if(mProductKey == "Robo_B")
			{
				mMaterialGrade.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("B"));
				mMaterialGradeText.text = mBaseController.GradeIconString("B");
				mSelectGrade = "B";
			}
			else if(mProductKey == "Robo_A")
			{
				mMaterialGrade.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("A"));
				mMaterialGradeText.text = mBaseController.GradeIconString("A");
				mSelectGrade = "A";
			}
		}

		mSelectItemState = csGameInfoController.GetGameInfoController().CheckBluePrintKey (mSelectKey);

		// BValue is the number of pieces needed, and Gold is the cost, kept as a string for the
		// label at the end.
		mNeedCount = mBaseController.mProductInfo[mProductKey]["BValue"];
		string gold = mBaseController.mProductInfo[mProductKey]["Gold"];
		
		



		if(mSelectItemState)
		{
			mPrintCoverObj[0].SetActive(false);
			mPrintCoverObj[1].SetActive(false);

			mBluePrintInfo = csGameInfoController.GetGameInfoController().GetBluePrintInfo(mSelectKey);


			int goldCount = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);
			int needGold = int.Parse(gold);
			// Enough gold only allows production so far; the piece check further down can still
			// set mBaseMatSetState to false.
			if(goldCount >= needGold)
			{
				mBaseController.mBaseMatSetState = true;
			}
			else
			{
				mBaseController.mBaseMatSetState = false;
				mBaseController.mShortageGold = true;
			}
			
			
			string type = mBluePrintInfo["Type"];
			string resName = string.Empty;
			
			
			mItemXmlKey = mBluePrintInfo["ItemKey"];
			
			string checkKey,blueKey;
			int needCount,haveCount;
			
			
			if(type == "Robot")
			{
				if(mProductKey.Contains("C")) mItemXmlKey = mItemXmlKey.Insert(4, "_C");
				else if(mProductKey.Contains("B")) mItemXmlKey = mItemXmlKey.Insert(4, "_B");
				else mItemXmlKey = mItemXmlKey.Insert(4, "_A");
				
				resName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mItemXmlKey, "BPrintIcon");
			}
			else if(type == "Gear")
			{
				resName = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Gear, mBluePrintInfo["ItemKey"], "BPrintIcon");
				
				// Checks all three gear grades for the current index, not only the selected one,
				// so each grade tab can show its own icon.
				for(int i=0;i<3;i++)
				{
					checkKey  = "Gear_C";
					blueKey = "Gear_C_"+mSelectIndex.ToString();
					
					if(i == 1)
					{
						checkKey  = "Gear_B";
						blueKey = "Gear_B_"+mSelectIndex.ToString();
					}
					else if(i ==2)
					{
						checkKey  = "Gear_A";
						blueKey = "Gear_A_"+mSelectIndex.ToString();
					}
					
					if(csGameInfoController.GetGameInfoController().CheckBluePrintKey(blueKey))
					{
						needCount = int.Parse(mBaseController.mProductInfo[checkKey]["BValue"]);
						haveCount = int.Parse(csGameInfoController.GetGameInfoController().GetBluePrintItemCount(blueKey));
						
						if(haveCount >= needCount)
						{
							mNewIconObj[i].SetActive(true);
						}
						else
						{
							mNewIconObj[i].SetActive(false);
						}
					}
					else
					{
						mNewIconObj[i].SetActive(false);
					}
				}
			}
			
			
			
			
			int nowCount = int.Parse(csGameInfoController.GetGameInfoController().GetBluePrintItemCount(mSelectKey));
			// Shows owned over needed pieces, for example "3/5".
			mDrawCount.text = nowCount.ToString() + "/" + mNeedCount;
			
			int needC = int.Parse(mNeedCount);
			// With 3 owned and 5 needed this branch runs and disables production even when gold
			// suffices.
			if(nowCount < needC)
			{
				mPrintCoverObj[0].SetActive(true);
				mPrintCoverObj[1].SetActive(true);
				
				mBaseController.mBaseMatSetState = false;
			}
		}
		else
		{
			// Without the blueprint, mBluePrintInfo and mItemXmlKey keep the values from the last
			// owned refresh.
			mPrintCoverObj[0].SetActive(true);
			mPrintCoverObj[1].SetActive(true);

			mBaseController.mBaseMatSetState = false;

			// The count is shown as zero, e.g. "0/5", without querying the piece count.
			mDrawCount.text = "0" + "/" + mNeedCount;



			if(mTapType == "Gear")
			{
				for(int i=0;i<3;i++)
				{
					string checkKey  = "Gear_C";
					string blueKey = "Gear_C_"+mSelectIndex.ToString();
					
					if(i == 1)
					{
						checkKey  = "Gear_B";
						blueKey = "Gear_B_"+mSelectIndex.ToString();
					}
					else if(i ==2)
					{
						checkKey  = "Gear_A";
						blueKey = "Gear_A_"+mSelectIndex.ToString();
					}
					

					if(csGameInfoController.GetGameInfoController().CheckBluePrintKey(blueKey))
					{
						int needCount = int.Parse(mBaseController.mProductInfo[checkKey]["BValue"]);
						int haveCount = int.Parse(csGameInfoController.GetGameInfoController().GetBluePrintItemCount(blueKey));
						
						if(haveCount >= needCount)
						{
							mNewIconObj[i].SetActive(true);
						}
						else
						{
							mNewIconObj[i].SetActive(false);
						}
					}
					else
					{
						mNewIconObj[i].SetActive(false);
					}
				}
			}
		}

		
		 

		mBaseController.mGoldText.text = gold;
	}

	public void ButtonActionOperate()
	{
		// Gold is the only condition tested here; with too little gold the method does nothing.
		int gold = int.Parse (mBaseController.mProductInfo [mProductKey] ["Gold"]);
		int goldCount = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);
		
		if(goldCount >= gold)
		{
			csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, gold);
			mBaseController.RefresCash();
			
			
			
			
			string needTime = mBaseController.mProductInfo[mProductKey]["NeedTime"];
			
			float per = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_3");		
			// The reduction is rounded up, so per = 0.1 on 95 seconds gives ceil(9.5) = 10 and a
			// time of 85.
			if(per > 0)
			{
				int trueTime = int.Parse(needTime);
				trueTime-= (int)Mathf.Ceil(per * trueTime);
				
				needTime = trueTime.ToString();
			}
			
			
			// Removes the needed number of pieces from the blueprint stored under the selected
			// key.
			csGameInfoController.GetGameInfoController().SubBluePrint(mSelectKey,int.Parse(mNeedCount));
			
			csPlayerSecure.GetInstance().SetString("ProductBluePrintItemName", mItemXmlKey, csDataReadWriteManager.FlushState.FlushState_Default);
			csPlayerSecure.GetInstance().SetString("ProductBluePrintState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
			// Stores the possibly shortened duration, not an absolute time, with a "Time_" prefix
			// like the other time values.
			csPlayerSecure.GetInstance().SetString("ProductBluePrintEndTime", "Time_" + needTime, csDataReadWriteManager.FlushState.FlushState_Default);
			
			
			int nowtime = csTimerCheckedUtill.GetTimerUtill().GetTime();
			csPlayerSecure.GetInstance().SetString("ProductBluePrintStartTime", "Time_" + nowtime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
			// The elapsed time starts at zero for the new job.
			csPlayerSecure.GetInstance().SetString("ProductBluePrintIngTime", "Time_" + 0.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
			
			
			csPlayerSecure.GetInstance().SetString("ProductBluePrintKey", mSelectKey, csDataReadWriteManager.FlushState.FlushState_Default);
			
			
			// Stores the product key ("Gear_B", "Robo_C" and so on), which selects the row in
			// mProductInfo.
			csPlayerSecure.GetInstance().SetString("ProductBluePrintXmlKey", mProductKey, csDataReadWriteManager.FlushState.FlushState_Default);
			
			 
			
			csPlayerSecure.GetInstance().SetString("ProductBluePrintType", mBluePrintInfo["Type"], csDataReadWriteManager.FlushState.FlushState_Default);
			csPlayerSecure.GetInstance().SetString("ProductBluePrintGrade", mSelectGrade, csDataReadWriteManager.FlushState.FlushState_Default);
			
			
			mBaseController.ButtonActionBack(false);
		}
	}


	public void ButtonActionSelectGrade(string _grade)
	{
		// During the tutorial the sound, the grade and the covers stay unchanged, but RefreshList
		// below still runs.
		if (!csPlayGameController.GetPlayGameController().GetTutorialState())
		{
			csSoundDelegater.PlayEffect ("Button00");

			mSelectGrade = _grade;
			
			
			// A grade other than C, B or A is stored but leaves the covers as they were.
			if(_grade == "C")
			{
				mCoverObj[0].SetActive (false);
				mCoverObj[1].SetActive (true);
				mCoverObj[2].SetActive (true);
			}
			else if(_grade == "B")
			{
				mCoverObj[0].SetActive (true);
				mCoverObj[1].SetActive (false);
				mCoverObj[2].SetActive (true);
			}
			else if(_grade == "A")
			{
				mCoverObj[0].SetActive (true);
				mCoverObj[1].SetActive (true);
				mCoverObj[2].SetActive (false);
			}
		}
		
		RefreshList ();
	}
}
