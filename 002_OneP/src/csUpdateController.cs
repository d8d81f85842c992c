/*
 * Holds game-wide update hooks and, on Start, syncs the stored current day with the server's date.
 * CheckPlayerDate starts a WWW request for the server time, and the CheckPlayerDateServer
 * coroutine parses the JSON reply. RefreshStateDay then saves the date in secure player storage
 * when it differs from the stored one. Other code reaches the class through the cached
 * GetUpdateController lookup.
 */
using System;
using System.Collections.Generic;
using Valvivel.JSON;
using UnityEngine;

public class csUpdateController : MonoBehaviour
{
    public enum UpdateType
    {
        UpdateType_Default,
        UpdateType_TopCash,
        UpdateType_EmpoloyeeState,
        UpdateType_FoodItemList
    }

    public enum BuffStateChange
    {
        BuffStateChangeDefault,
        BuffStateChangeSpeed,
        BuffStateChangeTaste,
        BuffStateChangeGuest
    }

    public GameObject mLuckyBoxParent;

    public List<GameObject> mLuckyBoxContainer = new List<GameObject>();

    public Dictionary<string, string> mUpdateInfoContainer = new Dictionary<string, string>();

    public List<Dictionary<string, string>> mDisableStaffList = new List<Dictionary<string, string>>();

    public static csUpdateController _instance;

    public csUpdateController()
    {
    }

    private void Start()
    {
        CheckPlayerDate();
    }

    private void Update()
    {
    }

    private void Destroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Lazily finds the component on the play game controller's GameObject and caches it; returns
    /// null if that controller is missing.
    /// </summary>
    public static csUpdateController GetUpdateController()
    {
        if (_instance == null)
        {
            csPlayGameController csPlayGameController = csPlayGameController.GetPlayGameController();
            if (csPlayGameController != null)
            {
                _instance = csPlayGameController.gameObject.GetComponent<csUpdateController>();
            }
        }
        return _instance;
    }

    /// <summary>
    /// Only UpdateType_EmpoloyeeState dispatches to a method; the other values, including
    /// UpdateType_FoodItemList which has no case, do nothing.
    /// </summary>
    public void RefreshGameState(csUpdateController.UpdateType _type)
    {
        switch (_type)
        {
            case csUpdateController.UpdateType.UpdateType_Default:
                break;
            case csUpdateController.UpdateType.UpdateType_TopCash:
                break;
            case csUpdateController.UpdateType.UpdateType_EmpoloyeeState:
                this.UpdateEmpState();
                break;
        }
    }

    public void UpdateEmpState()
    {
    }

    public void CheckPlayerDate()
    {
        string url = csStringUtill.CURRENT_SOLROFEN_SERVER + "/util/time";
        base.StartCoroutine(this.CheckPlayerDateServer(new WWW(url)));
    }

    /// <summary>
    /// Yields the request itself until it finishes, then expects a JSON object with a status field
    /// and, when status is "1", a data object holding DATE. Quote marks are removed from each
    /// field's text so status compares as a bare 1 and the date is stored without quotes. Any other
    /// status leaves the stored day untouched.
    /// </summary>
    public System.Collections.IEnumerator CheckPlayerDateServer(WWW _www)
    {
        while (!_www.isDone)
        {
            yield return _www;
        }
        string resultString = _www.text;
        JSONObject jsonMain = new JSONObject(resultString, -2, false, false);
        string status = jsonMain.GetField("status").ToString().Replace("\"", string.Empty);
        if (status == "1")
        {
            JSONObject dataObject = jsonMain.GetField("data");
            string date = dataObject.GetField("DATE").ToString().Replace("\"", string.Empty);
            this.RefreshStateDay(date);
        }
    }

    public void RefreshStateDay(string _currentDay)
    {
        string savedDay = csPlayerSecure.GetInstance().GetString("CURRENT_DAY_STRING");
        Debug.Log("RefreshStateDay:" + savedDay + "->" + _currentDay);
        // Writing only on change avoids a save when the day is the same; the value is stored
        // exactly as the server sent it.
        if (savedDay != _currentDay)
        {
            csPlayerSecure.GetInstance().SetString("CURRENT_DAY_STRING", _currentDay, csDataReadWriteManager.FlushState.FlushState_Default);
        }
    }

    public void BuffStateBegin(csUpdateController.BuffStateChange _state)
    {
        if (_state == csUpdateController.BuffStateChange.BuffStateChangeSpeed)
        {
        }
        else if (_state == csUpdateController.BuffStateChange.BuffStateChangeTaste)
        {
        }
        else if (_state == csUpdateController.BuffStateChange.BuffStateChangeGuest)
        {
        }
    }

    public void BuffStateFinish(csUpdateController.BuffStateChange _state)
    {
        if (_state == csUpdateController.BuffStateChange.BuffStateChangeSpeed)
        {
        }
        else if (_state == csUpdateController.BuffStateChange.BuffStateChangeTaste)
        {
        }
        else if (_state == csUpdateController.BuffStateChange.BuffStateChangeGuest)
        {
        }
    }
}
