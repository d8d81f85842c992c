/*
 * Shows the attendance board: total-login stamps that wrap every 28 logins and a streak row that
 * wraps every 20 days. ShowPopup asks the server for the login reward and compares the server's
 * counts with the last counts stored in csPlayerSecure. It turns on the stamps already earned and
 * remembers the slot for any new stamp. Update waits 1.5 s after the answer; then CheckObjEffect
 * shows the new stamps with a sound and allows closing, and ButtonActionClose does nothing before
 * that.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using LitJson;
using Solrofen.Common;
using Valvivel.JSON;

public class csAttendPopup : csPopupBase
{
    public List<GameObject> mCheckObjList = new List<GameObject>();
    public List<GameObject> mContinuityCheckList = new List<GameObject>();
    public Text mContinuityLoginText;

    private int mCheckObjIndex;
    private int mCntCheckObjIndex;
    private bool mCheckObjState;
    // Below 0 until the server answers; the stamp delay counts from the answer.
    private float mIngTime = -1f;

    public void ShowPopup(csPopupController _popup)
    {
        base.SetPopup(_popup);
        csPlayerSecure.GetInstance().SetString("LoginRewardState", "N"); //지급받기안함
        csSolrofenHttpManager.GetInstance().LoginReward((JSONObject _jsonResult, bool _isSuccess) =>
        {
            // Set on success and failure alike, so the delayed stamp step and closing always
            // follow the server's answer.
            mIngTime = 0f;
            if (_isSuccess)
            {
                Debug.Log("LoginReward Success");
                Dictionary<string, string> _resultDic = _jsonResult.GetField("result").ToDictionary();
                int _continuityLogin = int.Parse(_resultDic["CNT"]);
                mContinuityLoginText.text = _continuityLogin.ToString() + " <color=#80B2D5FF>" + LO.UILabelString("Text1138") + " </color>";

                // The stored streak is kept as "Count_N", and missing storage reads as 0. If the
                // server's streak is more than one ahead, the stored value is raised to one less,
                // so at most one new streak step is animated.
                string _continuityCount = csPlayerSecure.GetInstance().GetString("LoginCntCount").Replace("Count_", string.Empty);
                if (_continuityCount == string.Empty)
                {
                    _continuityCount = "0";
                }
                int _continuityCountMemory = int.Parse(_continuityCount);
                if (_continuityCountMemory + 1 < _continuityLogin)
                {
                    _continuityCountMemory = _continuityLogin - 1;
                }

                // Both streak values wrap only above 20: 21 becomes 1, while 20 itself stays 20.
                if (_continuityLogin > 20)
                {
                    _continuityLogin = _continuityLogin % 20;
                }
                if (_continuityCountMemory > 20)
                {
                    _continuityCountMemory = _continuityCountMemory % 20;
                }

                int _totalCount = int.Parse(_resultDic["CNT_TOTAL"]);
                string _totalLoginCount = csPlayerSecure.GetInstance().GetString("LoginTotalCount").Replace("Count_", string.Empty);
                if (_totalLoginCount == string.Empty)
                {
                    _totalLoginCount = "0";
                }
                int _totalLoginCountMemory = int.Parse(_totalLoginCount);
                // Same catch-up for the total count; for example, stored 3 and server 7 makes the
                // stored value 6.
                if (_totalLoginCountMemory + 1 < _totalCount)
                {
                    _totalLoginCountMemory = _totalCount - 1;
                }

                int _countTotal = _totalCount;
                if (_countTotal > 28)
                {
                    _countTotal = _countTotal % 28;
                }
                // An unchanged total means no new stamp (-1). Otherwise the new stamp is the slot
                // for the wrapped total: stored 4 and server 5 give index 4, while the loop below
                // turns on slots 0 to 3 at once.
                if (_totalCount == _totalLoginCountMemory)
                {
                    mCheckObjIndex = -1;
                }
                else
                {
                    mCheckObjIndex = _countTotal - 1;
                }
                if (_totalLoginCountMemory > 28)
                {
                    _totalLoginCountMemory = _totalLoginCountMemory % 28;
                }

                for (int i = 0; i < _totalLoginCountMemory; i++)
                {
                    mCheckObjList[i].SetActive(true);
                }

                // Every five streak days fill one slot. When the streak changed and lands exactly
                // on 5, 10, 15 or 20, the newest slot is held back for the delayed stamp. For
                // example, stored 9 and server 10 give index 1, and only slot 0 is shown now.
                int _countIndex = _continuityLogin / 5;
                if (_continuityLogin != _continuityCountMemory)
                {
                    if (_continuityLogin == 5 || _continuityLogin == 10 || _continuityLogin == 15 || _continuityLogin == 20)
                    {
                        mCntCheckObjIndex = _countIndex - 1;
                        _countIndex = _countIndex - 1;
                    }
                    else
                    {
                        mCntCheckObjIndex = -1;
                    }
                }
                else
                {
                    mCntCheckObjIndex = -1;
                }

                for (int i = 0; i < _countIndex; i++)
                {
                    mContinuityCheckList[i].SetActive(true);
                }

                _totalLoginCountMemory++;

                // The streak is saved after wrapping and the total before it, and the next visit
                // compares against these stored values.
                csPlayerSecure.GetInstance().SetString("LoginCntCount", "Count_" + _continuityLogin.ToString());
                csPlayerSecure.GetInstance().SetString("LoginTotalCount", "Count_" + _totalCount.ToString());
                csPlayerSecure.GetInstance().SetString("LoginRewardGetItemState", "Y");
            }
        });
    }

    void Update()
    {
        // Fires once, 1.5 s of unscaled time after the server's answer, so it also runs while
        // timeScale is 0. mCheckObjState stops it from repeating.
        if (!mCheckObjState && mIngTime >= 0f)
        {
            mIngTime += Time.unscaledDeltaTime;
            if (mIngTime >= 1.5f)
            {
                mIngTime = -1f;
                CheckObjEffect();
            }
        }
    }

    /// <summary>
    /// The new total stamp and the new streak stamp each appear if there is one, and the stamp
    /// sound plays at most once even when both appear.
    /// </summary>
    void CheckObjEffect()
    {
        mCheckObjState = true;
        bool _soundState = false;
        if (mCheckObjIndex >= 0)
        {
            mCheckObjList[mCheckObjIndex].SetActive(true);
            csSoundDelegater.PlayEffect("Stamp00");
            _soundState = true;
        }

        if (mCntCheckObjIndex >= 0)
        {
            mContinuityCheckList[mCntCheckObjIndex].SetActive(true);
            if (!_soundState)
            {
                csSoundDelegater.PlayEffect("Stamp00");
            }
        }
        mCloseState = true;
    }

    /// <summary>
    /// Closing works only after the stamps have played. After that, if the monthly pack is active
    /// and today's pack item is flagged, the payment popup is opened under the big-popup parent
    /// with its local position and scale reset.
    /// </summary>
    public override void ButtonActionClose(bool _popup = false)
    {
        if (mCheckObjState)
        {
            base.ButtonActionClose(_popup);

            string _monthPackState = csPlayerSecure.GetInstance().GetString("Month_Pack_State");
            if (_monthPackState == "Y")
            {
                string _monthPackStateToday = csPlayerSecure.GetInstance().GetString("Month_Pack_State_Get_Today");
                if (_monthPackStateToday == "Y")
                {
                    GameObject _popupObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("PopupPayment", "popup");
                    _popupObj.transform.parent = csPlayGameController.GetPlayGameController().mPopupController.mBigPopupTransform;
                    _popupObj.transform.localPosition = Vector3.zero;
                    _popupObj.transform.localScale = Vector3.one;
                }
            }
        }
    }
}
