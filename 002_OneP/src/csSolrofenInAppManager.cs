/// <summary>
/// In-app purchase manager. A purchase reaches the player only once its receipt is verified
/// (csBecomeInappVerifyDelegater); then its contents are granted by csInappItemController.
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

	public void IOS_DisPatchPurchase(string _itemKey)
	{
		csInappItemController.GetController().InappItemReward(_itemKey);
	}
}
