/*
 * Shows a device's details and its level-up ("develop") panel. ShowPopup stores the key, shows the
 * name, icon and level-adjusted description, then calls ShowPopupDevelop. That method recomputes
 * the required materials, price and shortage state into fields. ButtonActionDevelop acts only on
 * those fields, so ShowPopupDevelop must run first. If development is allowed, it charges gold,
 * raises the stored level, subtracts materials and refreshes. Otherwise it shows a message or the
 * material purchase popup. Closing works in layers: the purchase popup closes first, then the
 * develop panel, and only then the popup itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class csDeviceInfo : csPopupBase {
	public csOperateMatSale mPopupMatBuy;
	
	public GameObject mDevelopObj;
    public Text mDevDec;
    public Text mDevValueUp;
    public Text mDevPrice;
    /// <summary>
    /// Set by ShowPopupDevelop and charged by ButtonActionDevelop.
    /// </summary>
    private int mPrice;
	
	public Text mItemName;
	public Image mItemImage;
	public Text mItemDec;
	
	public List<GameObject> mDevItemCover = new List<GameObject>();	//발전시 들어가는 소재가 무엇인지를 알려주는 오브젝트
	public List<GameObject> mDevCountCover = new List<GameObject>();	//발전시 들어가는 소재의 숫자가 표시된 오브젝트
	
	public List<Image> mGradeIcon = new List<Image>();	//발전에 사용하는 소재의 등급아이콘
	public List<Text> mGradeText = new List<Text>();	//등급아이콘 아래에 붙은 글자, N, R, U, S
	
	private List<string> mNeedMatKey = new List<string>();	//발전시 요구되는 소재의 키값을 담은 변수
	private List<int> mNeedMatCount = new List<int>();	//발전시 요구되는 개수만큼 담는 변수
	
	private bool mDevelopState = true;	//발전은 기본적으로 가능하다고 체크
	public List<Image> mDevMatList = new List<Image>();
    public List<Text> mDevMatCount = new List<Text>();
	
	/// <summary>
	/// Parallel lists: entry i of each describes the same short material. They are turned into the
	/// purchase popup's data.
	/// </summary>
	private List<string> mShortageKey = new List<string>();
	private List<int> mShortageCount = new List<int>();
	private List<string> mShortageMatGrade = new List<string>();
	/// <summary>
	/// Holds "Level", "Gold", "Mat" or empty; ButtonActionDevelop picks its message from it.
	/// </summary>
	private string mShortageState = string.Empty;
	private string mDeviceKey = string.Empty;
	
	public void ShowPopup(csPopupController _popup, string _key){
		SetPopup(_popup);
		mDeviceKey = _key;
		mCloseState = true;
		
		Dictionary<string, string> tableInfo = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey);
		mItemName.text = LO.UILabelString(tableInfo["Name"]);
		
		mItemImage.sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(tableInfo["Image_Name"].Replace("__1", "_1"));
		
		string dec = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey, "Dec"));
		// The level is stored as "Level_n", so "Level_3" gives 3.
		int currentLevel = int.Parse(csPlayerSecure.GetInstance().GetString(mDeviceKey+"_Level").Replace("Level_", string.Empty));
		float itemOtherLvValue = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey, "LvValue"));
		float itemValue = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey, "Value"));
		// With Value 10, LvValue 2 and level 3, this gives 10 + 2*2 = 14.
		itemValue = itemValue+((currentLevel-1)*itemOtherLvValue);
		dec = dec.Replace("[VALUE]", itemValue.ToString());
		mItemDec.text = dec;
		
		ShowPopupDevelop();
	}
	
	/// <summary>
	/// Shows the develop panel and the cash object, then recomputes so the panel reflects current
	/// holdings.
	/// </summary>
	public void ButtonActionDevelopPoupp(){
		csSoundDelegater.PlayEffect("Button00");
		csPlayGameController.GetPlayGameController().mPopupCashObj.SetActive(true);
		mDevelopObj.SetActive(true);
		
		ShowPopupDevelop();
	}
	
	public void ButtonActionDevClose(){
		csSoundDelegater.PlayEffect("Button00");
		csPlayGameController.GetPlayGameController().mPopupCashObj.SetActive(false);
		mDevelopObj.SetActive(false);
	}
	
	public override void ButtonActionClose (bool _popup = false)
	{
		// Each press closes only the topmost layer that is open.
		if(mPopupMatBuy.gameObject.activeSelf){	//상점으로 이동하기가 켜져있다면
			mPopupMatBuy.ButtonActionClose();
		}else{
			if(mDevelopObj.activeSelf){	//발전하기 상태가 켜져있다면
				csSoundDelegater.PlayEffect("Button00");
				csPlayGameController.GetPlayGameController().mPopupCashObj.SetActive(false);
				mDevelopObj.SetActive(false);
			}else{
				base.ButtonActionClose (_popup);
			}
		}
	}
	
	/// <summary>
	/// Every list and flag is reset first, so nothing from an earlier device or level carries over.
	/// </summary>
	public void ShowPopupDevelop(){
		mShortageKey = new List<string>();
		mShortageCount = new List<int>();
		mShortageMatGrade = new List<string>();
		mShortageState = string.Empty;
		
		mDevelopState = true;	//발전은 기본적으로 가능하다고 체크
		mNeedMatKey = new List<string>();
		mNeedMatCount = new List<int>();
		
		Dictionary<string, string> tableInfo = csTableManager.GetInstance().GetTableDictionary(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey);
		int currentLevel = int.Parse(csPlayerSecure.GetInstance().GetString(mDeviceKey+"_Level").Replace("Level_", string.Empty));
		float itemOtherLvValue = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey, "LvValue"));
		float currentItemValue = float.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey, "Value"));
		// Next-level value is Value + level*LvValue: with the numbers above, 16, against 14 for
		// the current level.
		float nextLvValue = currentItemValue + (currentLevel*itemOtherLvValue);
		currentItemValue = currentItemValue+((currentLevel-1)*itemOtherLvValue);
		
		string currentLvDec = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey, "SubDec1"));
		currentLvDec = currentLvDec.Replace("[VALUE]", currentItemValue.ToString());
		string nextLvDec = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey, "SubDec2"));
		nextLvDec = nextLvDec.Replace("[VALUE]", nextLvValue.ToString());
		// The next-level text is wrapped in a rich-text color tag, so it shows in a different
		// color.
		mDevValueUp.text = currentLvDec+" >> "+"<color=#38D1FFFF>"+nextLvDec+"</color>";
		
		string dec = LO.UILabelString(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey, "Dec"));
		dec = dec.Replace("[VALUE]", currentItemValue.ToString());
		mDevDec.text = dec;
		
		// The loop indexes Material and MaterialValue by slot count, so both dash lists need at
		// least mDevMatList.Count entries.
		string[] needMatKey = tableInfo["Material"].Split('-');	//필요한 소재 키값 받은다음 소재 업데이트 시키기
		int itemMaxLevel = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey, "MaxLevel"));
		// The material and gold checks below overwrite mShortageState, in that order; a max level
		// sets "Level" again after them.
		if(currentLevel == itemMaxLevel){	//현재 레벨이 최대치와 같다면
			mShortageState = "Level";
			mDevelopState = false;
		}
		
		string[] needMatCount = csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey, "MaterialValue").Split('-');
		for(int i=0;i<mDevMatList.Count;i++){
			mDevMatList[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Material, needMatKey[i], "ImageName"));
			// The base amount is multiplied by the current level, so "5" at level 3 requires 15.
			int tmpCountValue = int.Parse(needMatCount[i]);	//총 필요한 양을 곱한다
			tmpCountValue = tmpCountValue * currentLevel;
			
			int currentMatCount = csGameInfoController.GetGameInfoController().GetMaterialCount(needMatKey[i]);	//현재 보유중인 소재정보
			
			// The grade comes from a substring test in C, B, A order, so a key containing both C
			// and B counts as C. A key with none of these letters keeps the default C, and "S" is
			// never produced here.
			string grade = "C";
			if(needMatKey[i].Contains("C")){
				grade = "C";
			}else if(needMatKey[i].Contains("B")){
				grade = "B";
			}else if(needMatKey[i].Contains("A")){
				grade = "A";
			}
			mGradeIcon[i].sprite = csSpriteController.GetSpriteController().GetUiSpriteByName(GradeIconImage(grade));
			mGradeText[i].text = GradeIconString(grade);
			
			// Needing 15 while holding 9 records a shortage of 6 and shows the covers for that
			// slot.
			if(currentMatCount<tmpCountValue){	//더 요구된다면
				mDevelopState = false;
				mDevItemCover[i].SetActive(true);
				mDevCountCover[i].SetActive(true);
				mShortageKey.Add(needMatKey[i]);
				int tmpShortageMatCount = tmpCountValue - currentMatCount;
				mShortageCount.Add(tmpShortageMatCount);
				mShortageMatGrade.Add(grade);
				mShortageState = "Mat";
			}else{
				mDevItemCover[i].SetActive(false);
				mDevCountCover[i].SetActive(false);
			}
			mDevMatCount[i].text = "x"+tmpCountValue.ToString();	//카운팅정보 보여주기
			// Every slot is recorded, short or not; these totals are what a successful develop
			// subtracts.
			mNeedMatKey.Add(needMatKey[i]);
			mNeedMatCount.Add(tmpCountValue);
			
			// The price is recomputed on every pass with the same result: Price + level*Price, so
			// Price 100 at level 3 costs 400.
			mPrice = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey, "Price"));
			int mPriceValue = int.Parse(csTableManager.GetInstance().GetDataFromTable(csTableManager.TableKey_DicType.TableKey_DicType_Device, mDeviceKey, "LvPrice"));
			mPrice = mPrice + (currentLevel*mPrice);
			mDevPrice.text = mPrice.ToString();
			
			int currentGold = csCashItemInfoManager.GetInstance().GetItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD);	//현재 보유중인 골드 체크
			// This runs after the material check in the same pass, so when gold is also short the
			// state ends as "Gold". The player then sees the gold message rather than the purchase
			// popup.
			if(currentGold<mPrice){
				mDevelopState = false;
				mShortageState = "Gold";
			}
		}
		if(currentLevel == itemMaxLevel){
			mShortageState = "Level";
		}
	}
	
	public void ButtonActionDevelop(){
		// Also false at max level, which ShowPopupDevelop sets even when materials and gold
		// suffice.
		if(mDevelopState){
			csCashItemInfoManager.GetInstance().SubItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GOLD, mPrice);	//골드 빼기
			int mCurrentLevelData = int.Parse(csPlayerSecure.GetInstance().GetString(mDeviceKey+"_Level").Replace("Level_", string.Empty));
			mCurrentLevelData = mCurrentLevelData + 1;
			// The level is written back in the same "Level_n" form that is parsed above.
			csPlayerSecure.GetInstance().SetString(mDeviceKey+"_Level", "Level_"+mCurrentLevelData, csDataReadWriteManager.FlushState.FlushState_Default);	//장비개발 레벨 올리기
			
			for(int i=0;i<mNeedMatKey.Count;i++){
				csGameInfoController.GetGameInfoController().SubMaterialInfo(mNeedMatKey[i], mNeedMatCount[i]);
			}
			// Re-running ShowPopup recomputes the text and the develop fields for the new level.
			ShowPopup(mPopupController, mDeviceKey);	//다시 갱신시켜준다
			csDeviceController.GetDeviceController().RefreshDevice(mDeviceKey);	//해당 장비아이템 갱신처리
			ButtonActionDevClose();
		}else{
			csSoundDelegater.PlayEffect("Button00");
			// Only one of these checks can match, because the state holds a single value.
			if(mShortageState == "Level"){	//최대치와 같을 때
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1451"), 3f);
			}
			if(mShortageState == "Gold"){	//골드가 부족할 경우
				csPlayGameController.GetPlayGameController().mPopupController.ShowPopupSystem(LO.UILabelString("Text1265"), 3f);
			}else if(mShortageState == "Mat"){	//소재가 부족할 경우
				// Keyed by material key, each value is [key, shortage count, grade].
				// Dictionary.Add throws if the Material list repeats a key that is short.
				Dictionary<string, List<string>> shortageData = new Dictionary<string, List<string>>();
				for(int i=0;i<mShortageKey.Count;i++){
					List<string> tmpList = new List<string>();
					tmpList.Add(mShortageKey[i]);
					tmpList.Add(mShortageCount[i].ToString());
					tmpList.Add(mShortageMatGrade[i]);
					shortageData.Add(mShortageKey[i], tmpList);
				}
				mPopupMatBuy.ShowMatSale(shortageData, mNeedMatKey);
			}
		}
	}
	
	/// <summary>
	/// Maps grades C, B, A and S to icon sprite names; any other grade returns an empty name.
	/// </summary>
	public string GradeIconImage(string _grade){	//이미지 보여주기 스트링 값
		string gradeImageName = string.Empty;
        if(_grade == "C"){
            gradeImageName = "Ui_Icon_Chara_Grade1";
        }else if(_grade == "B"){
            gradeImageName = "Ui_Icon_Chara_Grade2";
        }else if(_grade == "A"){
            gradeImageName = "Ui_Icon_Chara_Grade3";
        }else if(_grade == "S"){
            gradeImageName = "Ui_Icon_Chara_Grade4";
        }
		
		return gradeImageName;
	}
	
	/// <summary>
	/// Maps grades to display letters, C to N, B to R, A to U and S to S; anything else gives an
	/// empty string.
	/// </summary>
	public string GradeIconString(string _grade){	//이미지 텍스트 정보
		if(_grade == "C"){
            return "N";
        }else if(_grade == "B"){
            return "R";
        }else if(_grade == "A"){
            return "U";
        }else if(_grade == "S"){
            return "S";
        }
		return string.Empty;
	}
}
