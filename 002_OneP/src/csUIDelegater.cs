using UnityEngine;

/// <summary>
/// iOS UI bridge (called only under UNITY_IPHONE). No native purchase view exists here: the request is only logged.
/// </summary>
public class csUIDelegater
{
	static csUIDelegater _instance = null;

	public static csUIDelegater GetInstance()
	{
		if (_instance == null)
		{
			_instance = new csUIDelegater();
		}
		return _instance;
	}

	public void ShowIAPView()
	{
		Debug.Log("ShowIAPView");
	}
}
