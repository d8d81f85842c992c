using UnityEngine;

/// <summary>
/// Bridge to the Android native plug-in. Off the device nothing opens: the request is only logged.
/// </summary>
public class csAndroidPlugInManager
{
	static csAndroidPlugInManager _instance = null;

	public static csAndroidPlugInManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new csAndroidPlugInManager();
		}
		return _instance;
	}

	public void MoveOtherProcess(string _url)
	{
		Debug.Log("MoveOtherProcess " + _url);
	}
}
