using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Valvivel.JSON;

/// <summary>
/// Writes the save out and keeps it in step with the server's copy (/public/userdata) under the
/// user-data version the server answers.
/// </summary>
public class csDataReadWriteManager
{
    public enum FlushState
    {
        FlushState_Default
    }

    const string DATA_VERSION_KEY = "UserDataVersion";
    // The save's keys, and those changed since the last send, as "|key|key|" (PlayerPrefs cannot list its keys).
    const string DATA_KEYS_KEY = "UserDataKeys";
    const string CHANGED_KEYS_KEY = "UserDataChangedKeys";

    static csDataReadWriteManager _instance = null;

    // The access token of the sign-in that started the sync: only that session syncs.
    string mSyncToken = null;

    public static csDataReadWriteManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new csDataReadWriteManager();
        }
        return _instance;
    }

    /// <summary>
    /// Notes a key of the save (csPlayerSecure) as changed, for the next FlushData.
    /// </summary>
    public void SetChangedKey(string _key)
    {
        AddKey(DATA_KEYS_KEY, _key);
        AddKey(CHANGED_KEYS_KEY, _key);
    }

    static void AddKey(string _listKey, string _key)
    {
        string tList = PlayerPrefs.GetString(_listKey, "|");
        if (tList.Contains("|" + _key + "|") == false)
        {
            PlayerPrefs.SetString(_listKey, tList + _key + "|");
        }
    }

    static string[] GetKeys(string _listKey)
    {
        return PlayerPrefs.GetString(_listKey, "|").Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
    }

    static JSONObject GetSaveData(string[] _keys)
    {
        Dictionary<string, string> tData = new Dictionary<string, string>();
        foreach (string tKey in _keys)
        {
            tData[tKey] = PlayerPrefs.GetString(tKey);
        }
        return new JSONObject(JsonMapper.ToJson(tData));
    }

    /// <summary>
    /// Saves; in a signed-in session the changed keys go to the server and the version it answers is
    /// kept, and the callback runs once the server has answered.
    /// </summary>
    public void FlushData(Action _done)
    {
        PlayerPrefs.Save();
        string[] tKeys = GetKeys(CHANGED_KEYS_KEY);
        if (IsSyncing() == false || tKeys.Length == 0)
        {
            if (_done != null)
            {
                _done();
            }
            return;
        }
        PlayerPrefs.DeleteKey(CHANGED_KEYS_KEY);
        csSolrofenHttpManager.GetInstance().SetUserDataElement((JSONObject _result, csSolrofenHttpManager.ResponseStatus _status) =>
        {
            SendDone(_result, _status, tKeys);
            if (_done != null)
            {
                _done();
            }
        }, GetSaveData(tKeys));
    }

    // Keeps the answered version; a refused send leaves its keys for the next one.
    void SendDone(JSONObject _result, csSolrofenHttpManager.ResponseStatus _status, string[] _keys)
    {
        if (_status == csSolrofenHttpManager.ResponseStatus.ResponseStatus_Success)
        {
            PlayerPrefs.SetString(DATA_VERSION_KEY, _result.GetField("DATA_VERSION").str);
        }
        else
        {
            foreach (string tKey in _keys)
            {
                AddKey(CHANGED_KEYS_KEY, tKey);
            }
        }
        PlayerPrefs.Save();
    }

    bool IsSyncing()
    {
        return string.IsNullOrEmpty(mSyncToken) == false && mSyncToken == csSolrofenHttpManager.GetInstance().GetPlayerAccessToken();
    }

    /// <summary>
    /// Saves, then runs the callback (which quits the app).
    /// </summary>
    public void WaitForQuit(Action _onReady)
    {
        FlushData(_onReady);
    }

    /// <summary>
    /// Starts the sync after sign-in with the server's data version: a server that holds nothing gets
    /// the whole save, a newer server copy is taken into the save, otherwise the changes go up. The
    /// login screen goes on into the game meanwhile.
    /// </summary>
    public void TryToStartSaveManager(int _dataVersion)
    {
        mSyncToken = csSolrofenHttpManager.GetInstance().GetPlayerAccessToken();
        if (mSyncToken == string.Empty)
        {
            return;
        }
        if (_dataVersion == 0)
        {
            string[] tKeys = GetKeys(DATA_KEYS_KEY);
            PlayerPrefs.DeleteKey(CHANGED_KEYS_KEY);
            csSolrofenHttpManager.GetInstance().SetUserDataAll((JSONObject _result, csSolrofenHttpManager.ResponseStatus _status) =>
            {
                SendDone(_result, _status, tKeys);
            }, GetSaveData(tKeys));
        }
        else if (_dataVersion > int.Parse(GetCurrentUserDataVersion()))
        {
            csSolrofenHttpManager.GetInstance().GetUserDataAll((JSONObject _result, csSolrofenHttpManager.ResponseStatus _status) =>
            {
                if (_status == csSolrofenHttpManager.ResponseStatus.ResponseStatus_Success)
                {
                    // The server's copy wins over changes not yet sent.
                    PlayerPrefs.DeleteKey(CHANGED_KEYS_KEY);
                    foreach (KeyValuePair<string, string> tPair in JsonMapper.ToObject<Dictionary<string, string>>(_result.GetField("result").ToString()))
                    {
                        PlayerPrefs.SetString(tPair.Key, tPair.Value);
                        AddKey(DATA_KEYS_KEY, tPair.Key);
                    }
                    PlayerPrefs.SetString(DATA_VERSION_KEY, _result.GetField("DATA_VERSION").str);
                    PlayerPrefs.Save();
                }
            });
        }
        else
        {
            FlushData(null);
        }
    }

    /// <summary>
    /// The local data version sent in the "dataversion" header ("0" before the first login).
    /// </summary>
    public static string GetCurrentUserDataVersion()
    {
        return PlayerPrefs.GetString(DATA_VERSION_KEY, "0");
    }
}
