using System;
using UnityEngine;

/// <summary>
/// Writes the save out and keeps the user-data version the server reported at login.
/// </summary>
public class csDataReadWriteManager
{
    public enum FlushState
    {
        FlushState_Default
    }

    const string DATA_VERSION_KEY = "UserDataVersion";

    static csDataReadWriteManager _instance = null;

    public static csDataReadWriteManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new csDataReadWriteManager();
        }
        return _instance;
    }

    public void FlushData(Action _done)
    {
        PlayerPrefs.Save();
        if (_done != null)
        {
            _done();
        }
    }

    /// <summary>
    /// Saves, then runs the callback (which quits the app).
    /// </summary>
    public void WaitForQuit(Action _onReady)
    {
        FlushData(_onReady);
    }

    /// <summary>
    /// Records the server's data version after login; the login screen goes on into the game itself.
    /// </summary>
    public void TryToStartSaveManager(int _dataVersion)
    {
        PlayerPrefs.SetString(DATA_VERSION_KEY, _dataVersion.ToString());
        FlushData(null);
    }

    /// <summary>
    /// The local data version sent in the "dataversion" header ("0" before the first login).
    /// </summary>
    public static string GetCurrentUserDataVersion()
    {
        return PlayerPrefs.GetString(DATA_VERSION_KEY, "0");
    }
}
