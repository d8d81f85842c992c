// Stand-in for Stan's Assets' Android billing client: nothing is bought through it, so Consume does nothing.
public class AndroidInAppPurchaseManager
{
	public static readonly AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

	public void Consume(string sku)
	{
	}
}
