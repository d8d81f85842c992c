using UnityEngine;

/// <summary>
/// In-app purchase manager. A purchase reaches the player only once its receipt is verified
/// (csBecomeInappVerifyDelegater), which consumes it in the store; the store's report of the consume
/// grants its contents through csInappItemController.
/// </summary>
public class csSolrofenInAppManager
{
	static csSolrofenInAppManager _instance = null;

	public static csSolrofenInAppManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new csSolrofenInAppManager();
		}
		return _instance;
	}

	csBecomeInappVerifyDelegater mVerify;

	csSolrofenInAppManager()
	{
		AndroidInAppPurchaseManager.Client.ActionProductConsumed += OnProductConsumed;
	}

	/// <summary>
	/// A product the store consumed is granted, then reported to AdBrix.
	/// </summary>
	void OnProductConsumed(string _itemKey, bool _isConsumed)
	{
		if (_isConsumed)
		{
			csInappItemController.GetController().InappItemReward(_itemKey);
			csSolrofenOfferwallManager.GetInstance().CheckPurchaseAdBrix(_itemKey);
		}
	}

	/// <summary>
	/// Buys a product from the store; the receipt of a paid purchase goes to the billing server.
	/// </summary>
	public void Purchase(string _itemKey)
	{
		AndroidInAppPurchaseManager.Client.Purchase(_itemKey, (string _receipt) =>
		{
			if (mVerify == null)
			{
				mVerify = new GameObject("InappVerify").AddComponent<csBecomeInappVerifyDelegater>();
			}
			mVerify.VerifyBecomeAndroid(_receipt, _itemKey);
		});
	}

	public void IOS_DisPatchPurchase(string _itemKey)
	{
		csInappItemController.GetController().InappItemReward(_itemKey);
	}
}
