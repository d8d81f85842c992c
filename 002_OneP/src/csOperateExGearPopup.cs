/*
 * Builds the extra-gear crafting view inside the shared csPopupMakeItem controller and starts the
 * crafting job. ShowExGearOperate runs RefreshList, which picks three required materials, fills
 * the controller's material slots, records shortages, and leaves mBaseMatSetState true only when
 * every material and the gold cost are covered. ButtonActionOperate acts only on that flag: it
 * takes the gold and materials, saves the job's result key, start time and duration through
 * csPlayerSecure, and clears the saved material roll. RefreshList must run first, since
 * ButtonActionOperate reuses the mNeedMatKey, mNeedMatCount, mSelectIndex and mProductKey values
 * it set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;


public class csOperateExGearPopup : MonoBehaviour
{
	/// <summary>
	/// Shared popup controller whose product rows, UI slot arrays, shortage lists and state flags
	/// are read and written here.
	/// </summary>
	public csPopupMakeItem mBaseController;

	/// <summary>
	/// Set to 26 by RefreshList and then raised by ButtonActionOperate to build the result key, so
	/// ButtonActionOperate adds onto whatever RefreshList last set.
	/// </summary>
	private int mSelectIndex = 0;
	
	private string mSelectKey = string.Empty;
	private string mProductKey = string.Empty;

	/// <summary>
	/// Required material keys in slot order: the product's own material at index 0, then the two
	/// rolled ones. Indexes match mNeedMatCount and the controller's slot arrays.
	/// </summary>
	private List<string> mNeedMatKey = new List<string>();
	
	/// <summary>
	/// Required amounts per slot, matched by index with mNeedMatKey.
	/// </summary>
	private List<int> mNeedMatCount = new List<int>();


	public void ShowExGearOperate()
	{
		RefreshList();
	}

	private void RefreshList()
	{


		// Cleared first so that each refresh ends with exactly three keys.
		mNeedMatKey.Clear();


		mProductKey = "Gear_EX";


		// "Y" means a material pair was already rolled and saved. Reusing it keeps the
		// requirements the same each time the popup opens, until a craft resets the flag.
		string stateMatKey = csPlayerSecure.GetInstance().GetString("ExGearMatKeyState");

		string exmMat = mBaseController.mProductInfo[mProductKey]["NeedMaterial"];


		mNeedMatKey.Add(exmMat);

		if(stateMatKey == "Y")
		{
			string exmMatB = csPlayerSecure.GetInstance().GetString("ExmNeedMatKey_0");
			string exmMatC = csPlayerSecure.GetInstance().GetString("ExmNeedMatKey_1");

			mNeedMatKey.Add(exmMatB);
			mNeedMatKey.Add(exmMatC);
		}
		else
		{
			int ranInt = 0;
			ranInt = Random.Range(1,7);
			// Random.Range with int arguments excludes the upper bound, so ranInt is 1 to 6; a
			// roll of 3 gives "Mat_B_03". The key is stored before use so that later refreshes
			// read the same value.
			csPlayerSecure.GetInstance().SetString("ExmNeedMatKey_0", "Mat_B_0" + ranInt.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
			
			mNeedMatKey.Add("Mat_B_0" + ranInt.ToString());
			
			ranInt = Random.Range(1,7);
			csPlayerSecure.GetInstance().SetString ("ExmNeedMatKey_1", "Mat_A_0" + ranInt.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
			
			mNeedMatKey.Add("Mat_A_0" + ranInt.ToString());
			
			// The flag is set only after both keys are written, so the next refresh takes the
			// stored branch.
			csPlayerSecure.GetInstance().SetString("ExGearMatKeyState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
		}




		mSelectIndex = 26;
		
		mProductKey = "Gear_EX";
		
		
		
		
		// Amounts are the table's MaterialValue for the base material, then a fixed 50 and 30 for
		// the two rolled ones.
		mNeedMatCount.Clear();
		
		
		
		mNeedMatCount.Add(int.Parse(mBaseController.mProductInfo[mProductKey]["MaterialValue"]));
		mNeedMatCount.Add(50);
		
		mNeedMatCount.Add(30);


		// Stays true only while every material checked so far is in stock. The gold check below
		// runs only if it is still true after the loop.
		bool engineState = true;

		mBaseController.mMakeMatKey = new List<string>();

		for(int i=0; i<mNeedMatKey.Count; i++)
		{
			mBaseController.mMaterialGrade[i].gameObject.SetActive(true);
			
			// The grade comes from the first capital letter found, checked in the order C, B, A,
			// S, and the match is case-sensitive. "Mat_A_05" has no C or B, so it shows grade A. A
			// key with none of these letters hides the grade icon.
			if(mNeedMatKey[i].Contains("C"))
			{
				mBaseController.mMaterialGrade[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("C"));
				mBaseController.mMaterialGradeText[i].text = mBaseController.GradeIconString("C");
			}
			else if(mNeedMatKey[i].Contains("B"))
			{
				mBaseController.mMaterialGrade[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("B"));
				mBaseController.mMaterialGradeText[i].text = mBaseController.GradeIconString("B");
			}
			else if(mNeedMatKey[i].Contains("A"))
			{
				mBaseController.mMaterialGrade[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("A"));
				mBaseController.mMaterialGradeText[i].text = mBaseController.GradeIconString("A");
			}
			else if(mNeedMatKey[i].Contains ("SS") || mNeedMatKey[i].Contains ("S"))
			{
				mBaseController.mMaterialGrade[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(mBaseController.GradeIconImage("S"));
				mBaseController.mMaterialGradeText[i].text = mBaseController.GradeIconString("S");
			}
			else
			{
				mBaseController.mMaterialGrade[i].gameObject.SetActive(false);
			}

			
			mBaseController.mMakeMatKey.Add(mNeedMatKey[i]);

			
			mBaseController.mMaterialCount[i].text = "x " + mNeedMatCount[i].ToString();
			
			mBaseController.mMaterialImage[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, mNeedMatKey[i] , "ImageName"));

			int matCount = 0;
			
			
			
			// Keys containing SS are counted from the separate etc inventory; all other keys use
			// the normal material inventory.
			if(mNeedMatKey[i].Contains("SS"))
			{
				matCount = csGameInfoController.GetGameInfoController().GetEtcMaterialCount(mNeedMatKey[i]);
			}
			else
			{
				matCount = csGameInfoController.GetGameInfoController().GetMaterialCount(mNeedMatKey[i]);
			}
			
			if(matCount >= mNeedMatCount[i])
			{
				if(engineState)
				{
					engineState = true;
				}
				mBaseController.mMaterialCover[i].SetActive(false);
				mBaseController.mMaterialCountCover[i].SetActive(false);
			}
			else
			{
				mBaseController.mMaterialCover[i].SetActive(true);
				mBaseController.mMaterialCountCover[i].SetActive(true);
				
				// The controller's shortage lists are not cleared here, so a key that is already
				// listed is skipped to avoid duplicates. SS keys are never listed.
				if(!mBaseController.mShortageMatKey.Contains(mNeedMatKey[i]))
				{
					if(!mNeedMatKey[i].Contains("SS"))
					{
						mBaseController.mShortageMatKey.Add(mNeedMatKey[i]);
						
						// For example, needing 50 with 12 in stock records a shortage of 38.
						int countValue = mNeedMatCount[i] - matCount;
						mBaseController.mShortageMatCount.Add(countValue);
						
						// Any listed key without B is recorded as grade A, and that includes the
						// base product material.
						if(mNeedMatKey[i].Contains("B"))
						{
							mBaseController.mShortageMatGrade.Add("B");
						}
						else
						{
							mBaseController.mShortageMatGrade.Add("A");
						}
					}
				}


				
				engineState = false;
			}
		}
		
		
		
		
		// The gold cost is always displayed. It is compared with the player's gold only when all
		// materials suffice; otherwise mShortageGold keeps its earlier value.
		string goldValue = mBaseController.mProductInfo[mProductKey]["Gold" ];
		
		
		
		
		
		mBaseController.mGoldText.text = goldValue;
		
		
		
		
		
		if(engineState)
		{
			int goldInfo = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);
			int findGold = int.Parse(goldValue);
			
			if(goldInfo >= findGold)
			{
				if(engineState)
				{
					mBaseController.mShortageGold = false;
					engineState = true;
				}
			}
			else
			{
				mBaseController.mShortageGold = true;
				engineState = false;
			}
		}

		
		
		// ButtonActionOperate proceeds only when this flag is true.
		mBaseController.mBaseMatSetState = engineState;
	}

	public  void ButtonActionOperate()
	{
		// Gold is checked again when the button is pressed; if the balance no longer covers the
		// cost, nothing happens.
		if(mBaseController.mBaseMatSetState)
		{
			int findGold = int.Parse(mBaseController.mProductInfo[mProductKey]["Gold" ]);

			int goldInfo = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);


			if(goldInfo >= findGold)
			{
				csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, findGold);	
				mBaseController.RefresCash();

				// SS keys are taken from the etc inventory, matching how RefreshList counted them.
				for(int i=0; i<mNeedMatKey.Count; i++)
				{			
					

					if(!mNeedMatKey[i].Contains("SS"))
					{
						csGameInfoController.GetGameInfoController().SubMaterialInfo(mNeedMatKey[i], mNeedMatCount[i]);
					}
					else
					{
						csGameInfoController.GetGameInfoController().SubEtcInfo(mNeedMatKey[i], mNeedMatCount[i]);
					}
				}




				// Extra materials stored under PlusInfo_0 and PlusInfo_1 are also removed, always
				// from the normal material inventory.
				if(mBaseController.mPlusMatInfo.Count > 0)
				{
					for(int count=0; count<2; count++)
					{
						if(mBaseController.mPlusMatInfo.ContainsKey("PlusInfo_" + count.ToString()))
						{
							csGameInfoController.GetGameInfoController().SubMaterialInfo(mBaseController.mPlusMatInfo["PlusInfo_" + count.ToString()]["Key"], 
							                                                             int.Parse(mBaseController.mPlusMatInfo["PlusInfo_" + count.ToString()]["Count"]));
						}
					}
				}
				
				
				
				
				
				string needTime = mBaseController.mProductInfo[mProductKey]["NeedTime"];
				
				
				// A positive device value shortens the time by that fraction, rounded up. NeedTime
				// 600 with 0.25 removes ceil(150)=150, leaving 450.
				float per = csDeviceController.GetDeviceController().GetDeviceValue("Device_5_3");
				if(per > 0.0f)
				{			
					int findValue = int.Parse (needTime);
					findValue -= (int)(Mathf.Ceil(per * findValue));
					needTime = findValue.ToString();
				}

				

				// The stored ExEventKey selects a block of five result keys. With "2", engineInt
				// becomes 1, so mSelectIndex becomes 26+5 plus a random 0 to 4, giving Gear_S_31
				// to Gear_S_35. int.Parse throws if the stored value is not numeric.
				string engineString = csPlayerSecure.GetInstance().GetString("ExEventKey");
				
				int engineInt = int.Parse(engineString);
				engineInt--;

				int ranInt = Random.Range(0, 5);

				mSelectIndex += (engineInt * 5);
				mSelectIndex += ranInt;
				mSelectKey = "Gear_S_" + mSelectIndex.ToString();
				
				
				// Times are saved as strings prefixed with "Time_". The start time comes from
				// csTimerCheckedUtill, and the elapsed time starts at zero.
				csPlayerSecure.GetInstance().SetString("ProductExGearState", "Y", csDataReadWriteManager.FlushState.FlushState_Default);
				csPlayerSecure.GetInstance().SetString("ProductExGearEndTime", "Time_" + needTime, csDataReadWriteManager.FlushState.FlushState_Default);
				
				int nowtime = csTimerCheckedUtill.GetTimerUtill().GetTime();
				
				csPlayerSecure.GetInstance().SetString("ProductExGearStartTime", "Time_" +  nowtime.ToString(), csDataReadWriteManager.FlushState.FlushState_Default);
				csPlayerSecure.GetInstance().SetString("ProductExGearIngTime", "Time_0", csDataReadWriteManager.FlushState.FlushState_Default);
				
				csPlayerSecure.GetInstance().SetString("ProductExGearKey", mSelectKey, csDataReadWriteManager.FlushState.FlushState_Default);
				csPlayerSecure.GetInstance().SetString("ProductExGearXmlKey", mProductKey, csDataReadWriteManager.FlushState.FlushState_Default);



				// Resetting the flag to N makes the next RefreshList roll a new material pair.
				csPlayerSecure.GetInstance().SetString("ExGearMatKeyState", "N", csDataReadWriteManager.FlushState.FlushState_Default);

				mBaseController.ButtonActionBack( false);
			}
		}
	}

}
