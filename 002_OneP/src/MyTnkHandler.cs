/// <summary>
/// The game's handler for the Tnk offerwall; no Tnk SDK is present, so there is nothing to initialise.
/// </summary>
public class MyTnkHandler
{
	static MyTnkHandler _instance = null;

	public static MyTnkHandler GetInstance()
	{
		if (_instance == null)
		{
			_instance = new MyTnkHandler();
		}
		return _instance;
	}
}
