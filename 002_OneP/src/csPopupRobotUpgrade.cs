/*
 * Drives the robot level-up popup. ShowPopup stores the robot's info dictionary, and RobotInfo
 * reads the robot and upgrade tables to work out the gold price, copy and chip needs and the
 * failure chance. RobotInfo then fills both this popup and the result panel, and records in
 * mUpgradeState and mShortageKey whether the upgrade may run. ButtonActionUpgrade rolls the
 * outcome in advance and starts the scan object. The ScanEnd tag applies the level or the failure
 * and spends gold and chips; WhiteFlashEnd refreshes the info panels and list, shows the result
 * panel and hides this popup. ButtonActionDoneClose closes the result and reselects the upgraded
 * slot, reopening this popup or the gear tuning popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using OneP.InfinityScrollView;

public class csPopupRobotUpgrade : csEventListener
{
	/// <summary>
	/// True while the result on screen belongs to this popup; ButtonActionDoneClose uses it to tell
	/// a robot result from a gear tuning result, and both close paths clear it.
	/// </summary>
	private bool mShow;
    private string mSelectKey = string.Empty;

    private string mGrade = string.Empty;
    private string mXmlKey = string.Empty;
    
	public csPopupRobotGearManager mManager;

	public csPopupRobotInfoManager mRobotInfo;
    public csPopupRobotFluInfo mRobotFluInfo;
    public csPopupGearInfoManager mGearInfo;
    public csPopupRobotTuning mGearUpgrade;

    public InfinityScrollView   mScroll;

    public GameObject           mScanObj;
	public GameObject			mWhiteFlash;

	public GameObject			mDonePopup;
    public Image                mDoneImage;
    public Image                mDoneBg;
    public Image                mDoneIcon;
    public Text                 mDoneLevel;
    public Text                 mDoneName;
    public Text                 mDoneDec;
    public Text                 mDoneTitle;
    public GameObject			mSuccessEff;
	public Text                 mCurrName;
    public Text                 mNextName;
    public Text                 mCurrValue;
    public Text					mNextValue;
    public Text                 mValueTypeText;
	public GameObject			mGoldTypeMatObj;
    public GameObject           mDefaculTypeMatObj;
	public Image                mItemImage;
	public Text                 mItemName;
	public Image                mItemBg;
	public Image                mIconGrade;
	public Text                 mLevelText;

    public Image                mChipImage;
	public GameObject			mChipCover;
	public GameObject			mChipCountCover;
	public Text                 mChipCount;
	public Text                 mGoldCount;
    public Text                 mGoldFluCount;
	public GameObject			mGoldCover;
	public GameObject			mGoldTextCover;
	public GameObject			mGoldCover_1;
	public GameObject			mGoldTextCover_1;

    public Text                 mPerText;

    /// <summary>
    /// Failure chance in percent, capped in RobotInfo; a roll in ButtonActionUpgrade succeeds only
    /// when it is above this value.
    /// </summary>
    float                       mUpgradePer;
	/// <summary>
	/// Outcome chosen in ButtonActionUpgrade before the scan plays; both Listener tags read it
	/// later.
	/// </summary>
	bool 						mUpgradSuccessState = false;

	int							mPrice;
	int							mLevel;
	int							mNeedChipCount;

    /// <summary>
    /// False when copies, chips or gold fall short; ButtonActionUpgrade then plays only the button
    /// sound and a shortage message.
    /// </summary>
    bool                        mUpgradeState = false;
    /// <summary>
    /// True when enough copies remain after this upgrade to pay for the next level;
    /// ButtonActionDoneClose reopens the popup only then.
    /// </summary>
    bool                        mNextUpgradeState = false;

    private string              mTypeIndex = string.Empty;

    /// <summary>
    /// Holds the last shortage found; the checks run robot, chip, gold in that order, so a later
    /// shortage overwrites an earlier one.
    /// </summary>
    private string              mShortageKey = string.Empty;
    
    /// <summary>
    /// Copies spent on success, taken from MaxCount; zero for the gold type.
    /// </summary>
    int                         mNeedRobotCount;

    bool                        mGoldType = false;

    Dictionary<string, string>  mInfo = new Dictionary<string, string>();
    Dictionary<string, string>  mXmlInfo = new Dictionary<string, string>();

	public void ShowPopup(Dictionary<string, string> _info)
    {
		csPlayGameController.GetPlayGameController().mPopupCashObj.SetActive(true);
				
		mShow = true;

		// The dictionary is kept by reference, so ScanEnd's writes to Level and Count also change
		// the dictionary the caller passed in.
		mInfo = _info;
		RobotInfo();
	}

	private void RobotInfo()
    {
        mUpgradeState = true;
        mShortageKey = string.Empty;
        
        mSelectKey = mInfo["Key"];
        mGrade = mInfo["Grade"];
        // Inserts the grade after the first four characters: key Robo_101 with grade A gives
        // Robo_A_101, the robot table row for that grade.
        mXmlKey = mSelectKey.Insert(4, "_" + mGrade);

        mXmlInfo = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Robot, mXmlKey);
		
		// UpGradePrice is only the base cost; it is scaled by level once the copy checks are done.
		mPrice = int.Parse(mXmlInfo["UpGradePrice"]);
		mLevel = int.Parse(mInfo["Level"]);

		
		// Robo_101 alone is the gold type: it swaps the material panel, later halves the failure
		// chance and spends no chips.
		if (mSelectKey == "Robo_101")
		{
			mValueTypeText.text = LO.UILabelString("Text1497");

			mDefaculTypeMatObj.SetActive(false);
			mGoldTypeMatObj.SetActive(true);


			mGoldType = true;

		}

		else
		{
			mValueTypeText.text = LO.UILabelString("Text985");


			mDefaculTypeMatObj.SetActive(true);
			mGoldTypeMatObj.SetActive(false);



			mGoldType = false;
		}

		if (mGoldType)
		{
			// Gold type skips the copy checks, so only the gold check further down can clear
			// mUpgradeState. It spends no copies.
			mUpgradeState = true;
			mNextUpgradeState = true;
			mNeedRobotCount = 0;
		}

		else
		{	
			// Level cap per grade, used only for the next-upgrade check: 999999 for A, 30 for B,
			// 15 for any other grade.
			int iMaxLevel = 15;
			if (mGrade == "A")
			{
				iMaxLevel = 999999;
			}

			else if (mGrade == "B")
			{
				iMaxLevel = 30;
			}

			
			// Origin is the robot's starting grade, which MaxCount uses to raise the copy cost of
			// a robot that rose in grade.
			mNeedRobotCount = MaxCount(mLevel, mGrade, csGameInfoController.GetGameInfoController().GetRobotInfo(mSelectKey, "Origin"));
			
			int iRobotCount = int.Parse(csGameInfoController.GetGameInfoController().GetRobotInfo(mSelectKey, "Count"));
			
			if (mNeedRobotCount > iRobotCount)
			{
				mUpgradeState = false;
				mShortageKey = "Robot";
			}
			
			// The next upgrade is offered only while the level after it stays below the cap: for
			// grade B (cap 30), level 27 passes (29 < 30) and level 28 fails.
			if ((mLevel+2) < iMaxLevel)
			{
				// Copies for the next level are added to this level's, because both upgrades draw
				// on the same stock.
				int iNeedCount = MaxCount(mLevel+1, mGrade, csGameInfoController.GetGameInfoController().GetRobotInfo(mSelectKey, "Origin"));
				
				iNeedCount = iNeedCount + mNeedRobotCount;
				
				if (iNeedCount <= iRobotCount)
				{
					mNextUpgradeState = true;
				}
				
				else
				{
					mNextUpgradeState = false;
				}
				
			}
			
			else
			{
				mNextUpgradeState = false;
			}	

		}

		// Price grows linearly with level: a base of 100 at level 3 gives 100 + 300 = 400.
		mPrice = mPrice + (mPrice * mLevel);

		mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mXmlInfo["SlotIcon"]);
		mItemBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite(mGrade));
		mIconGrade.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(mGrade));

		mLevelText.text = mInfo["Level"];

		// iLevel is the level reached on success, shown in the next-name text and on the result
		// panel.
		int iLevel = mLevel + 1;

		string strName = LO.UILabelString(mXmlInfo["Name"]);

		mItemName.text = strName;

		mCurrName.text = strName + "<color=#1AAFECFF>(+" + mInfo["Level"] + ")</color>";
		mNextName.text = strName + "<color=#F8BC51FF>(+" + iLevel.ToString() + ")</color>";


		if (mGoldType)
		{
			int iRobotTire1Loadage = int.Parse(mXmlInfo["Loadage"]);
			int iRobotTire2Loadage = iRobotTire1Loadage;


			// The gold type shows Loadage growing 25 per level: a base of 100 at level 2 shows 150
			// now and 175 next.
			iRobotTire1Loadage = iRobotTire1Loadage + (mLevel * 25);
			iRobotTire2Loadage = iRobotTire2Loadage + ((mLevel + 1) * 25);

			mCurrValue.text = iRobotTire1Loadage.ToString();
			mNextValue.text = iRobotTire2Loadage.ToString();
		}

		else
		{
			// Other robots show 20 percent per level, e.g. +60% at level 3 and +80% next.
			mCurrValue.text = "+" + (mLevel * 20).ToString() + "%";
			mNextValue.text = "+" + (iLevel * 20).ToString() + "%";
		}


		base.gameObject.SetActive(true);
        
        //성공창갱신
        mDoneImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mXmlInfo["SlotIcon"]);
        // These result values assume success; on failure ScanEnd rewrites the title, level, name
        // and description, and keeps the images.
        mDoneBg.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeChangeBgSprite(mGrade));
        mDoneIcon.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeImage(mGrade));
        mDoneLevel.text = iLevel.ToString();
		mDoneName.text = strName + "<color=#F8BC51FF>(+" + iLevel.ToString() + ")</color>";

		if (mGoldType)
		{
			string strFormat = LO.UILabelString("Text1498");

			
			strFormat = strFormat.Replace("[VALUE]", mNextValue.text);

			
			mDoneDec.text = strFormat;
		}

		else
		{
			string strFormat = LO.UILabelString("Text394");
		
			
			// The non-gold description always shows 20, the per-level step used in the value texts
			// above.
			strFormat = strFormat.Replace("[VALUE]", "20");
			
			
			mDoneDec.text = strFormat;
		}

		//재료갱신
		mTypeIndex = mXmlInfo["TypeIndex"];
        // Chips are counted per TypeIndex of the robot row, so robots sharing a TypeIndex draw on
        // the same stock.
        int iHaveChipCount = csGameInfoController.GetGameInfoController().GetEtcMaterialCount("Mat_R_" + mTypeIndex);
        mNeedChipCount = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Upgrade, "Robot_" + mGrade, "Value"));

        // The first five levels count as zero in the formula: level 3 gives 0, level 8 gives 3.
        int iLevelValue = mLevel - 5;
        if (iLevelValue < 0)
        {
            iLevelValue = 0;
        }
        
        float fX = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Upgrade, "Robot_" + mGrade, "Formula1"));
        float fY = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Upgrade, "Robot_" + mGrade, "Formula2"));

        // Failure chance = levelValue^Formula1 + Formula2; with levelValue 0 and a positive
        // Formula1 the power term is 0, so the chance is Formula2 alone.
        mUpgradePer = Mathf.Pow(iLevelValue, fX) + fY;
        
        // The gold type halves the chance and caps it at 92, others cap at 96, so the shown
        // success never drops below 8% or 4%.
        if (mSelectKey == "Robo_101")
        {
            mUpgradePer = mUpgradePer / 2;
            
            if (mUpgradePer > 92)
            {
                mUpgradePer = 92;
            }
        }
        
        else
        {
            if (mUpgradePer > 96)
            {
                mUpgradePer = 96;
            }
        }

        // The cast truncates the failure chance, so 37.6 shows as 63% while the roll still
        // compares against 37.6.
        int iSuccessPer = 100 - (int)mUpgradePer;
        mPerText.text = iSuccessPer.ToString() + "%";

        int iIncrementValue = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Upgrade, "Robot_" + mGrade, "LvValue"));

        // No chips at level 0; otherwise Value plus LvValue per level: Value 5 and LvValue 2 at
        // level 3 give 11.
        if (mLevel == 0)
        {
            mNeedChipCount = 0;
        }

        else
        {
            mNeedChipCount = mNeedChipCount + (iIncrementValue * mLevel);    
        }

        if (mGoldType == false)
        {
            if (iHaveChipCount < mNeedChipCount)
            {
                mUpgradeState = false;
                
                mShortageKey = "Chip";
                
                mChipCover.SetActive(true);
                mChipCountCover.SetActive(true);
            }

            else
            {
                mChipCover.SetActive(false);
                mChipCountCover.SetActive(false);
            }

            mChipImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName("Chip_" + mTypeIndex);
            mChipCount.text = "x" + mNeedChipCount.ToString() + "(" + iHaveChipCount.ToString() + ")";
        }

        // Gold applies to both types and is checked again in ButtonActionUpgrade just before the
        // roll.
        int iHavegold = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);

        if (iHavegold < mPrice)
        {
            mUpgradeState = false;
            
            mShortageKey = "Gold";
            
            mGoldCover.SetActive(true);
            mGoldCover_1.SetActive(true);
		}

        else
        {
            mGoldCover.SetActive(false);
            mGoldCover_1.SetActive(false);   
        }
        
        mGoldCount.text = mPrice.ToString();
        mGoldFluCount.text = mPrice.ToString();
    }

	/// <summary>
	/// Maps grades C, B and A to their background sprites; any other grade gets the fourth box.
	/// </summary>
	private string GradeChangeBgSprite(string _grade)
	{
		if (_grade == "C")
		{
			return "Ui_Box_Chara1";
		}
		
		if (_grade == "B")
		{
			return "Ui_Box_Chara2";
		}
		
		if (_grade == "A")
		{
			return "Ui_Box_Chara3";
		}
		
		return "Ui_Box_Chara4";
	}
	
	/// <summary>
	/// Same grade mapping as GradeChangeBgSprite, for the grade icon.
	/// </summary>
	private string GradeImage(string _grade)
	{
		string strSprite = string.Empty;
		if (_grade == "C")
		{
			strSprite = "Ui_Icon_Chara_Grade1";
		}
		
		else if (_grade == "B")
		{
			strSprite = "Ui_Icon_Chara_Grade2";
		}
		
		else if (_grade == "A")
		{
			strSprite = "Ui_Icon_Chara_Grade3";
		}
		
		else
		{
			strSprite = "Ui_Icon_Chara_Grade4";
		}
		
		return strSprite;
	}
	
	public void ButtonActionUpgrade()
	{
		if (mUpgradeState)
		{
            // Gold is read again because the balance may have changed since RobotInfo ran; with
            // too little gold only the button sound plays.
            int iHaveGold = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);

            if (iHaveGold >= mPrice)
            {
                csSoundDelegater.PlayEffect("Reinforce00");

                // Success needs a roll above the failure chance: with mUpgradePer at 30, about 70%
                // of rolls in [0, 100] succeed.
                float fPer = Random.Range(0f, 100f);
                
                if (fPer > mUpgradePer)
                {
                    mUpgradSuccessState = true;
                }
                
                else
                {
                    mUpgradSuccessState = false;
                }
                
                // Nothing is spent yet; the active scan object marks the upgrade as running and
                // blocks ButtonActionClose until ScanEnd hides it.
                mScanObj.SetActive(true);
            }

            else
            {
                csSoundDelegater.PlayEffect("Button00");
            }
        }

		else
		{
			csSoundDelegater.PlayEffect("Button00");
			
			// Any key other than Chip or Robot, including Gold, falls to the last message.
			if (mShortageKey == "Chip")
			{
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1296"), 3.0f);
			}
			
			else if (mShortageKey == "Robot")
			{
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1383"), 3.0f);
			}
			
			else
			{
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1265"), 3.0f);
			}
		}
	}

	public void ButtonActionClose()
	{
		csSoundDelegater.PlayEffect("Button00");
		
		// Closing is refused while the scan object is active, so a started roll always reaches
		// ScanEnd.
		if (mScanObj.activeSelf == false)
		{
			csPlayGameController.GetPlayGameController().mPopupCashObj.SetActive(false);
			
			base.gameObject.SetActive(false);
			
			mShow = false;
		}
	}

	public void ButtonActionDoneClose()
	{
		csSoundDelegater.PlayEffect("Button00");

		mDonePopup.SetActive(false);

		string strKey = string.Empty;

		if (mShow)
		{
			// The level-up popup hid itself for the result: it is shown again only by ShowPopup, so a
			// later gear reinforce's result takes the gear branch.
			mShow = false;
			if (mNextUpgradeState)
			{
				// Reloads the robot's stored info so RobotInfo recomputes price, copies and chips
				// for the new level.
				ShowPopup(csGameInfoController.GetGameInfoController().GetRobotInfo(mInfo["Key"]));
			}
			
			strKey = mSelectKey;
		}
		
		else
		{
			// This branch serves a result raised by the gear tuning popup: it refreshes the gear
			// info and reopens that popup for its selected key.
			mGearInfo.Refresh();

			mGearUpgrade.ShowPopup(csGameInfoController.GetGameInfoController().GetGearInfo(mGearUpgrade.mSelectKey), "Gear");

			strKey = mGearUpgrade.mSelectKey;
		}

		//새로운기어로 선택			
		bool bFind = false;
		
		// Finds the slot holding the upgraded key among the scroll's rows and triggers its select
		// button; bFind stops the outer loop after the first match, and nothing is selected if no
		// slot matches.
		List<GameObject> objList = mScroll.GetItemList();
		
		for (int i = 0; i < objList.Count; i++)
		{
			if (bFind)
			{
				break;
			}
			
			List<csPopupManagerItemListSlot> list = objList[i].GetComponent<csPopupManagerItemList>().mSlotList;
			
			for (int j = 0; j < list.Count; j++)
			{
				if (list[j].mSelectKey == strKey)
				{
					list[j].ButtonActionSelect();
					
					bFind = true;
					break;
				}
			}
		}
	}

	public override void Listener(string _tag,  Dictionary<string, string> _info = null)
	{
		// ScanEnd applies the outcome rolled in ButtonActionUpgrade and starts the white flash;
		// WhiteFlashEnd then shows the result.
		if (_tag == "ScanEnd")
		{
			mScanObj.SetActive(false);
			mWhiteFlash.SetActive(true);
			
			if (mUpgradSuccessState)
			{
				mDoneTitle.text = LO.UILabelString("Text393");

				// Level and Count are written into mInfo and saved through SetRobotInfo, and a
				// live robot object with this key is refreshed.
				mLevel = mLevel + 1;
				mInfo["Level"] = mLevel.ToString();

				//갯수 차감
				int iCount = int.Parse(mInfo["Count"]);
				iCount = iCount - mNeedRobotCount;

				// Count is clamped at zero if it falls below the copies spent.
				if (iCount < 0)
				{
					iCount = 0;
				}

				mInfo["Count"] = iCount.ToString();

				csGameInfoController.GetGameInfoController().SetRobotInfo(mSelectKey, mInfo, true);
						
				GameObject obj = csRobotController.GetRobotController().GetRobotObjectFromPid(mSelectKey);
						
				if (obj != null)
				{
					obj.GetComponent<csRobotBase>().RefreshRobotInfo(true);
				}
			}

			else
			{
				mDoneTitle.text = LO.UILabelString("Text1324");

				// On failure the result panel goes back to the current level and the plain name,
				// replacing the success values RobotInfo set.
				mDoneLevel.text = mLevel.ToString();

				string strXmlKey = mInfo["Key"];
				strXmlKey = strXmlKey.Insert(4, "_" + mInfo["Grade"]);
				
				mDoneName.text = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Robot, strXmlKey, "Name"));

				mDoneDec.text = LO.UILabelString("Text1325");
			}

            // Gold and chips are taken on both success and failure; the gold type takes no chips.
            csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, mPrice);
            
			if (mGoldType == false)
			{
				csGameInfoController.GetGameInfoController().SubEtcInfo("Mat_R_" + mTypeIndex, mNeedChipCount);
			}
		}
		
		else if (_tag == "WhiteFlashEnd")
		{
			// The key in mInfo picks which info panel and list mode to refresh, matching the
			// gold-type test in RobotInfo.
			if (mInfo["Key"] == "Robo_101")
			{
				mRobotFluInfo.RefreshInfo();

                mManager.RefreshList(false, true);
            }
			
			else
			{
				mRobotInfo.RefreshInfo();

                mManager.RefreshList(false, false);
            }

			// Both outcomes hide this popup behind the result panel; ButtonActionDoneClose then
			// decides whether it comes back.
			if (mUpgradSuccessState)
			{
				mSuccessEff.SetActive(true);
				
				csSoundDelegater.PlayEffect("Success00");
				
				mDonePopup.SetActive(true);
				
				base.gameObject.SetActive(false);
			}
			
			else
			{
				csSoundDelegater.PlayEffect("MachineOff01");

				mSuccessEff.SetActive(false);
				
				mDonePopup.SetActive(true);
				
				base.gameObject.SetActive(false);
			}
			
			mWhiteFlash.SetActive(false);
		}
	}

	//갯수계산식
	int MaxCount(int _level, string _grade, string _firstGrade)
	{
		// Copies needed: a base of 1, or 2, 4 or 8 when the robot rose from C to B, C to A or B to
		// A, plus 1 at level 0 or 2 per level after that; origin C, grade A, level 3 gives 4 + 6 =
		// 10.
		int iCount = 1;
		
		if (_firstGrade == "C" && _grade == "B")
		{
			iCount = 2;
		}
		
		else if (_firstGrade == "C" && _grade == "A")
		{
			iCount = 4;
		}
		
		else if (_firstGrade == "B" && _grade == "A")
		{
			iCount = 8;
		}
		
		if (_level == 0)
		{
			iCount++;
		}
		
		else
		{
			iCount = iCount + (2 * _level);
		}
		
		return iCount;
	}
}
