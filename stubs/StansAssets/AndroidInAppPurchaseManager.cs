// Stand-in for Stan's Assets' Android billing client: it takes no payment, so a purchase ends unpaid (its
// receipt never comes) and Consume reports that nothing was consumed.
// TestPays is for tests only (off by default; nothing else sets it): a test that sets it is paid for
// each purchase, and that product can then be consumed once.
using System;
using System.Collections.Generic;

public class AndroidInAppPurchaseManager
{
	public static readonly AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

	/// <summary>Test-only: the store takes the payment.</summary>
	public static bool TestPays { get; set; }

	/// <summary>The store's answer to Consume: the product and whether it was consumed.</summary>
	public event Action<string, bool> ActionProductConsumed;

	readonly List<string> mOwned = new List<string>();

	/// <summary>Buys sku; onPurchased gets the store's receipt once it is paid.</summary>
	public void Purchase(string sku, Action<string> onPurchased)
	{
		if (!TestPays) return;
		mOwned.Add(sku);
		onPurchased("{\"productId\":\"" + sku + "\",\"purchaseToken\":\"" + Guid.NewGuid().ToString("N") + "\"}");
	}

	public void Consume(string sku)
	{
		bool consumed = mOwned.Remove(sku);
		if (ActionProductConsumed != null) ActionProductConsumed(sku, consumed);
	}
}
