using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Soline (gem) tab of the shop. Packs 0..4 show their first-purchase bonus until
/// Soline_Bonus_State_<n> is "Y".
/// </summary>
public class csShopSoline : csShopBase
{
	public List<GameObject> mBonusObj = new List<GameObject>();

	void OnEnable()
	{
		RefreshList();
	}

	public override void RefreshList()
	{
		for (int i = 0; i < mBonusObj.Count; i++)
		{
			mBonusObj[i].SetActive(csPlayerSecure.GetInstance().GetString("Soline_Bonus_State_" + i) != "Y");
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
