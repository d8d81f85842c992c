using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The monthly pack (quaretra_package_contract), built from Resources/popup/PopupPayment by its
/// purchase (csInappItemController) and by closing the attendance board (csAttendPopup). On a day
/// after the purchase whose payment is due (Month_Pack_State_Get_Today "Y") it pays the day's reward,
/// counts Month_Pack_Count down (the pack ends at 0: Month_Pack_State "N") and clears the day's flag;
/// on the day of the purchase it shows the pack's start.
/// </summary>
public class csPopupPayment : csPopupBase
{
	/// <summary>
	/// The code names no daily amount: 10 Soline a day, 150 over the pack's 15 days (five times the
	/// smallest Soline pack, quaretra_inapp_3000).
	/// </summary>
	const int mDailySoline = 10;

	public GameObject mStartObj;
	public GameObject mDailyObj;
	public Text mRewardText;
	public Text mDayText;

	void Start()
	{
		SetPopup(csPlayGameController.GetPlayGameController().mPopupController);
		csPlayerSecure tSave = csPlayerSecure.GetInstance();
		string tCount = tSave.GetString("Month_Pack_Count");
		bool tDaily = tSave.GetString("Month_Pack_Date") != tSave.GetString("ServerDate") && tSave.GetString("Month_Pack_State_Get_Today") == "Y";
		if (tDaily)
		{
			tSave.SetString("Month_Pack_State_Get_Today", "N", csDataReadWriteManager.FlushState.FlushState_Default);
			tCount = (int.Parse(tCount) - 1).ToString();
			tSave.SetString("Month_Pack_Count", tCount, csDataReadWriteManager.FlushState.FlushState_Default);
			if (tCount == "0")
			{
				tSave.SetString("Month_Pack_State", "N", csDataReadWriteManager.FlushState.FlushState_Default);
			}
			csCashItemInfoManager.GetInstance().AddItemCountCash(csCashItemInfoManager.CashStateType.CashStateType_GEM, mDailySoline);
		}
		mStartObj.SetActive(!tDaily);
		mDailyObj.SetActive(tDaily);
		mRewardText.text = "x" + mDailySoline.ToString();
		mDayText.text = tCount;
	}

	/// <summary>
	/// Each opening builds the popup anew, so closing removes it.
	/// </summary>
	public override void ButtonActionClose(bool _popup = false)
	{
		base.ButtonActionClose(_popup);
		Destroy(gameObject);
	}
}
