// Stand-in for Stan's Assets' Android billing client: it takes no payment, so a purchase ends unpaid (its
// receipt never comes) and Consume does nothing.
using System;

public class AndroidInAppPurchaseManager
{
	public static readonly AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

	/// <summary>Buys sku; onPurchased gets the store's receipt once it is paid.</summary>
	public void Purchase(string sku, Action<string> onPurchased)
	{
	}

	public void Consume(string sku)
	{
	}
}
