using UnityEngine;

/// <summary>
/// The player's key/value save, kept in PlayerPrefs.
/// </summary>
public class csPlayerSecure
{
    static csPlayerSecure _instance = null;

    public static csPlayerSecure GetInstance()
    {
        if (_instance == null)
        {
            _instance = new csPlayerSecure();
        }
        return _instance;
    }

    /// <summary>
    /// string.Empty when the key was never set.
    /// </summary>
    public string GetString(string _key)
    {
        return PlayerPrefs.GetString(_key);
    }

    public void SetString(string _key, string _value)
    {
        PlayerPrefs.SetString(_key, _value);
        csDataReadWriteManager.GetInstance().SetChangedKey(_key);
    }

    /// <summary>
    /// Stores the value and writes the save out at once (and to the server, when signed in).
    /// </summary>
    public void SetString(string _key, string _value, csDataReadWriteManager.FlushState _flush)
    {
        SetString(_key, _value);
        csDataReadWriteManager.GetInstance().FlushData(null);
    }
}
