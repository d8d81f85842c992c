using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sign-in at the game's edge. No provider SDK signs anyone in here: every login, guest or provider,
/// succeeds at once with this install's local id. The login the server confirmed is kept in PlayerPrefs.
/// </summary>
public class csSolrofenAccountManager
{
	public enum LoginType
	{
		LoginType_GooglePlus,
		LoginType_Facebook,
		LoginType_AppleGameCenter,
		LoginType_Guest
	}

	// (type, uid, email) on success; (type) on failure.
	public static event Action<string, string, string> OnRequestUserInfo;
	public static event Action<string> OnRequestUserLoginFail;

	static csSolrofenAccountManager _instance = null;

	public static csSolrofenAccountManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = new csSolrofenAccountManager();
		}
		return _instance;
	}

	public void LoginAccount(LoginType _type)
	{
		string type = "guest";
		switch (_type)
		{
		case LoginType.LoginType_GooglePlus:		type = "google";		break;
		case LoginType.LoginType_Facebook:			type = "facebook";		break;
		case LoginType.LoginType_AppleGameCenter:	type = "gamecenter";	break;
		}

		if (OnRequestUserInfo != null)
		{
			OnRequestUserInfo(type, csStringUtill.GetDeviceUID(), string.Empty);
		}
	}

	/// <summary>
	/// The stored login ("TYPE", "UID", "EMAIL"), or null before the first confirmed login.
	/// </summary>
	public Dictionary<string, string> GetLoginInfo()
	{
		string type = PlayerPrefs.GetString("LoginType");
		if (type == string.Empty)
		{
			return null;
		}
		Dictionary<string, string> info = new Dictionary<string, string>();
		info["TYPE"] = type;
		info["UID"] = PlayerPrefs.GetString("LoginUID");
		info["EMAIL"] = string.Empty;
		return info;
	}

	public void SetUserLoginInfo(string _type, string _uid)
	{
		PlayerPrefs.SetString("LoginType", _type);
		PlayerPrefs.SetString("LoginUID", _uid);
	}
}
