using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Package tab of the shop. Each one-time package shows its sold-out cover once bought
/// (csInappItemController saves the flags below); mAreaPopup is the area package offer.
/// </summary>
public class csShopPackage : csShopBase
{
	public GameObject mAreaPopup;

	/// <summary>
	/// In the order of mSoldOutObj.
	/// </summary>
	List<string> mBuyStateKey = new List<string>() { "Shop_Product_Buy_State", "Shop_BluePrint_Buy_State", "Shop_Dismantle_Buy_State", "Shop_Orichalcum_Buy_State", "Shop_Boom_Buy_State", "Shop_Electronic_Buy_State", "Shop_Grind_Buy_State", "Shop_Install_Buy_State", "Shop_Gunfire_Buy_State", "Shop_Disassemble_Buy_State", "AreaRewardPack", "Month_Pack_State" };
	public List<GameObject> mSoldOutObj = new List<GameObject>();

	void OnEnable()
	{
		RefreshList();
	}

	public override void RefreshList()
	{
		for (int i = 0; i < mSoldOutObj.Count; i++)
		{
			mSoldOutObj[i].SetActive(csPlayerSecure.GetInstance().GetString(mBuyStateKey[i]) == "Y");
		}
	}

	/// <summary>
	/// A pack's buy button: a store purchase of _productKey.
	/// </summary>
	public void ButtonActionBuy(string _productKey)
	{
		csSoundDelegater.PlayEffect("Button00");
		csSolrofenInAppManager.GetInstance().Purchase(_productKey);
	}
}
