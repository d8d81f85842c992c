using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// String helpers plus the player's nickname and the ids of this install.
/// </summary>
public class csStringUtill
{
    // The build number compared with the server's "android" version.
    public const string GAME_VERSION = "1";

    public static string CURRENT_SOLROFEN_SERVER
    {
        get { return csStaticGameSetting.Valvivel_API_Server; }
    }

    /// <summary>
    /// Turns "\uXXXX" escapes in server text into their characters.
    /// </summary>
    public static string DecodeEncodedNonAsciiCharacters(string _value)
    {
        return Regex.Replace(_value, @"\\u([0-9a-fA-F]{4})",
            m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
    }

    public static string GetPlayerNickName()
    {
        return PlayerPrefs.GetString("PlayerNickName");
    }

    public static void SetPlayerNickName(string _nick)
    {
        PlayerPrefs.SetString("PlayerNickName", _nick);
    }

    /// <summary>
    /// An id made once per install and kept in the save.
    /// </summary>
    public static string GetDeviceUID()
    {
        string tUID = PlayerPrefs.GetString("DeviceUID");
        if (tUID == string.Empty)
        {
            tUID = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString("DeviceUID", tUID);
            PlayerPrefs.Save();
        }
        return tUID;
    }

    public static string GetUniqueKey()
    {
        return GetDeviceUID();
    }

    /// <summary>
    /// The user id the game server gave at login (csSolrofenHttpManager.SetUID), string.Empty before that.
    /// </summary>
    public static string GetUniqueKeyCloud()
    {
        return PlayerPrefs.GetString("PlayerUID");
    }

    public static string GetChangeToTimeStringWithHour(int _seconds)
    {
        return string.Format("{0,2:00}:{1,2:00}:{2,2:00}", _seconds / 3600, _seconds % 3600 / 60, _seconds % 60);
    }

    public static void PrintDictionary(Dictionary<string, string> _dic)
    {
        foreach (KeyValuePair<string, string> tPair in _dic)
        {
            Debug.Log(tPair.Key + " : " + tPair.Value);
        }
    }
}
