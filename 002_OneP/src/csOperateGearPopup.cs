/*
 * Shows the regular gear recipe selected by the controller's mCurrentIndex and starts its crafting
 * job. RefreshList reads the table row "Gear_NN", whose NeedMaterial and MaterialValue fields are
 * dash-separated lists matched by position. It fills the material slots, records shortages, sets
 * mBaseMatSetState from the material and gold checks, and passes the three grade chances to
 * GradeImageSetting. ButtonActionOperate removes the listed and extra materials, charges the gold
 * shown in mGoldText, and saves the job's key, times and chances through csPlayerSecure. It relies
 * on mSelectIndex from an earlier RefreshList and does not test mBaseMatSetState itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;


public class csOperateGearPopup : MonoBehaviour
{
	public csPopupMakeItem mBaseController;

	/// <summary>
	/// Two-digit index text used to build the table key "Gear_" + mSelectIndex.
	/// </summary>
	private string mSelectIndex = string.Empty;

	public void ShowGearPopup()
	{
		RefreshList();
	}

	public void RefreshList()
	{
		mSelectIndex = mBaseController.mCurrentIndex.ToString();
		
		// Pads single digits: index 7 becomes "07" and the key "Gear_07", while 12 stays "12".
		if(mSelectIndex.Length == 1)
		{
			mSelectIndex = "0" + mSelectIndex;
		}


		string[] matArray = mBaseController.mProductInfo["Gear_" + mSelectIndex]["NeedMaterial"].Split('-');
		
		// Slots from index 0 up to 3 minus the material count are hidden. With two materials slot
		// 0 is turned off; with three, none are.
		for(int forCount=0; forCount<3 - matArray.Length; forCount++)
		{
			mBaseController.mMaterialObj[forCount].SetActive(false);
		}
		
		
		// Amounts are split the same way and read by the same index, so a shorter count list makes
		// countArray[i] go out of range.
		string[] countArray = mBaseController.mProductInfo["Gear_" + mSelectIndex]["MaterialValue"].Split('-');
		List<int> findValue = new List<int>();
		// Once this turns false it stays false. After the first short material, every later
		// material, even one in stock, goes to the else branch: its cover is shown only if it is
		// actually short, but mBaseMatSetState is cleared.
		bool engineState = true;
		
		mBaseController.mMakeMatKey = new List<string>();
		
		for(int i=0; i<matArray.Length; i++)
		{
			mBaseController.mMaterialGrade[i].gameObject.SetActive(true);
			
			// The grade comes from the first capital letter found, in the order C, B, A, S. A key
			// with none of these letters hides the icon.
			if(matArray[i].Contains("C"))
			{
				mBaseController.mMaterialGrade[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("C"));
				mBaseController.mMaterialGradeText[i].text = mBaseController.GradeIconString("C");
			}
			else if(matArray[i].Contains("B"))
			{
				mBaseController.mMaterialGrade[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("B"));
				mBaseController.mMaterialGradeText[i].text = mBaseController.GradeIconString("B");
			}
			else if(matArray[i].Contains("A"))
			{
				mBaseController.mMaterialGrade[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("A"));
				mBaseController.mMaterialGradeText[i].text = mBaseController.GradeIconString("A");
			}
			else if(matArray[i].Contains ("SS") || matArray[i].Contains ("S"))
			{
				mBaseController.mMaterialGrade[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("S"));
				mBaseController.mMaterialGradeText[i].text = mBaseController.GradeIconString("S");
			}
			else
			{
				mBaseController.mMaterialGrade[i].gameObject.SetActive(false);
			}


			mBaseController.mMakeMatKey.Add(matArray[i]);
			
			int matValue = int.Parse (countArray[i]);
			
			findValue.Add (matValue);
			
			mBaseController.mMaterialCount[i].text = "x " + matValue.ToString();
			mBaseController.mMaterialImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, matArray[i] , "ImageName"));
			int matCount = 0;
			
			
			
			// Any key with a capital S is counted from the core inventory and recorded with
			// shortage grade S. All other keys use the normal inventory and grade C.
			if(matArray[i].Contains("S"))
			{
				matCount = csGameInfoController.GetGameInfoController().GetCoreMaterialCount(matArray[i]);
			}
			else
			{
				matCount = csGameInfoController.GetGameInfoController().GetMaterialCount(matArray[i]);
			}
			
			if(matCount >= matValue && engineState != false)
			{
				mBaseController.mBaseMatSetState = true;
				mBaseController.mMaterialCover[i].SetActive(false);
				mBaseController.mMaterialCountCover[i].SetActive(false);
			}
			else
			{
				if(matCount < matValue)
				{
					mBaseController.mMaterialCover[i].SetActive(true);
					mBaseController.mMaterialCountCover[i].SetActive(true);

					
					
					// The shortage lists persist in the controller, so keys that are already
					// listed are not added again.
					if(!mBaseController.mShortageMatKey.Contains(matArray[i]))
					{
						mBaseController.mShortageMatKey.Add(matArray[i]);
						int countValue = findValue[i] - matCount;
						mBaseController.mShortageMatCount.Add(countValue);
						
						if(!matArray[i].Contains("S"))
						{
							mBaseController.mShortageMatGrade.Add("C");
						}
						else
						{
							mBaseController.mShortageMatGrade.Add("S");
						}
					}
				}
				engineState = false;
				mBaseController.mBaseMatSetState = false;
			}
		}
		
		string achieveGold = mBaseController.mProductInfo["Gear_" + mSelectIndex]["Gold" ];

		mBaseController.mGoldText.text = achieveGold;


		// Gold is compared only when the materials passed; otherwise mShortageGold keeps its
		// earlier value.
		if(mBaseController.mBaseMatSetState)
		{
			int goldInfo = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);
			int findGold = int.Parse(achieveGold);
			
			if(goldInfo >= findGold)
			{
				mBaseController.mBaseMatSetState = true;
				mBaseController.mShortageGold = false;
			}
			else
			{
				mBaseController.mBaseMatSetState = false;
				 mBaseController.mShortageGold = true;
			}
		}
		

		// Per holds three dash-separated numbers for the normal, rare and unique chances, in that
		// order. Fewer than three parts, or non-numeric text, makes the parsing below throw.
		string[] per = mBaseController.mProductInfo["Gear_" + mSelectIndex]["Per" ].Split('-');
		mBaseController.mGradeNor = float.Parse (per[0]);
		mBaseController.mGradeRare = float.Parse (per[1]);
		mBaseController.mGradeUni = float.Parse (per[2]);
		
		mBaseController.GradeImageSetting(mBaseController.mGradeNor, mBaseController.mGradeRare, mBaseController.mGradeUni);
	}

	public void ButtonActionOperate()
	{
		// The recipe is read again using the mSelectIndex from the last RefreshList.
		string[] matArray = mBaseController.mProductInfo["Gear_" + mSelectIndex]["NeedMaterial"].Split('-');
		
		for(int forCount=0; forCount<3 - matArray.Length; forCount++)
		{
			mBaseController.mMaterialObj[forCount].SetActive(false);
		}

		string[] countArray = mBaseController.mProductInfo["Gear_" + mSelectIndex]["MaterialValue"].Split('-');
		
		for(int i=0; i<matArray.Length; i++)
		{
			int findCount = int.Parse(countArray[i]);

			// Uses the same S rule as RefreshList: keys with S come from the core inventory.
			if(matArray[i].Contains("S"))
			{
				csGameInfoController.GetGameInfoController().SubCoreInfo(matArray[i], findCount);
			}
			else
			{
				csGameInfoController.GetGameInfoController().SubMaterialInfo(matArray[i], findCount);
			}
		}


		// Each extra material entry is removed according to its Type: "Nor" from normal materials,
		// "Core" from core materials. Any other type removes nothing.
		if(mBaseController.mPlusMatInfo.ContainsKey("PlusInfo_0"))
		{
			string key = mBaseController.mPlusMatInfo["PlusInfo_0"]["Key"];
			int count = int.Parse(mBaseController.mPlusMatInfo["PlusInfo_0"]["Count"]);
			string matType = mBaseController.mPlusMatInfo["PlusInfo_0"]["Type"];
			
			if(matType == "Nor")
			{
				csGameInfoController.GetGameInfoController().SubMaterialInfo(key, count);
			}
			else if(matType == "Core")
			{
				csGameInfoController.GetGameInfoController().SubCoreInfo(key, count);
			}
			
		}
		if(mBaseController.mPlusMatInfo.ContainsKey("PlusInfo_1"))
		{
			string key = mBaseController.mPlusMatInfo["PlusInfo_1"]["Key"];
			int count = int.Parse(mBaseController.mPlusMatInfo["PlusInfo_1"]["Count"]);
			string matType = mBaseController.mPlusMatInfo["PlusInfo_1"]["Type"];
			
			if(matType == "Nor")
			{
				csGameInfoController.GetGameInfoController().SubMaterialInfo(key, count);
			}
			else if(matType == "Core")
			{
				csGameInfoController.GetGameInfoController().SubCoreInfo(key, count);
			}
		}
		
		// The cost is parsed from the displayed gold text, which RefreshList set from the same
		// row's Gold value.
		int goldValue = int.Parse(mBaseController.mGoldText.text);
		
		csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, goldValue);
		
		// The time is read from the product table and then gets the device reduction: 300 with 0.1
		// removes ceil(30)=30, leaving 270.
		string needTime = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Product, "Gear_" + mSelectIndex, "NeedTime");
		
		
		float per = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_3");
		if(per > 0.0f)
		{			
			int findValue = int.Parse (needTime);

			findValue -= (int)(Mathf.Ceil(per * findValue));
			needTime = findValue.ToString();
		}
		
		
		
		csPlayerSecure.GetInstance().SetString("ProductGearState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
		csPlayerSecure.GetInstance().SetString("ProductGearEndTime", "Time_" + needTime, csDataReadWriteManager.FlushState.FlushState_Default);
		
		int nowtime = csTimerCheckedUtill.GetTimerUtill().GetTime();
		
		csPlayerSecure.GetInstance().SetString("ProductGearStartTime", "Time_" +  nowtime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
		csPlayerSecure.GetInstance().SetString("ProductGearIngTime", "Time_0", csDataReadWriteManager.FlushState.FlushState_Default);
		
		// The saved chances come from mCurrNor, mCurrRare and mCurrUni, each prefixed with "Per_",
		// rather than from the mGrade values loaded in RefreshList.
		csPlayerSecure.GetInstance().SetString("ProductGearNorPer", "Per_" + mBaseController.mCurrNor.ToString(), 
		                                       csDataReadWriteManager.FlushState.FlushState_Default);
		csPlayerSecure.GetInstance().SetString("ProductGearRarePer", "Per_" + mBaseController.mCurrRare.ToString(), 
		                                       csDataReadWriteManager.FlushState.FlushState_Default);
		csPlayerSecure.GetInstance().SetString("ProductGearUniPer", "Per_" + mBaseController.mCurrUni.ToString(), 
		                                       csDataReadWriteManager.FlushState.FlushState_Default);
		
		// Stores the recipe key alongside the times before returning through the controller's
		// ButtonActionBack(false).
		csPlayerSecure.GetInstance().SetString("ProductGearKey", "Gear_" + mSelectIndex, csDataReadWriteManager.FlushState.FlushState_Default);
		
		mBaseController.ButtonActionBack( false);
	}
}
