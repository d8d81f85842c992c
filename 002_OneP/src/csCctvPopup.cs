/*
 * Shows a camera panel that follows one world object with an aim marker and runs a start, find and
 * end animation before hiding. Animation events call the three AnimationEnd methods in that order,
 * each firing the next trigger. A request that arrives while a target is shown is kept and played
 * once the end animation finishes.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using LitJson;
using Solrofen.Common;
using Valvivel.JSON;

public class csCctvPopup : csEventListener
{
    public Animator mBaseAnim;
    public GameObject mAimObj;
    public Text mStateText;

    private GameObject mTargetObj;
    private GameObject mNextObj;

    public void ShowCCTV(GameObject _obj)
    {
        // The panel plays only in camera state "C", and its end animation is what frees the target,
        // so nothing is taken while the camera is elsewhere.
        if (!csPlayGameController.GetPlayGameController().mCameraPosState.Equals("C"))
        {
            return;
        }

        // With the panel free, the object becomes the target; otherwise it replaces any waiting
        // request, so only the newest one is kept.
        if (mTargetObj == null)
        {
            mTargetObj = _obj;
            gameObject.SetActive(true);

            RectTransform _rootTransform = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
            Camera _mainCamera = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();

            mAimObj.GetComponent<RectTransform>().anchoredPosition = csUTILLHelper.WorldToCanvasPosition(_rootTransform, _mainCamera, mTargetObj.transform.position);

            mStateText.text = LO.UILabelString("Text1340");
        }
        else
        {
            mNextObj = _obj;
        }
    }

    /// <summary>
    /// Re-projects the target into canvas space each frame so the marker tracks it as it or the
    /// camera moves.
    /// </summary>
    void Update()
    {
        if (mTargetObj != null)
        {
            RectTransform _rootTransform = csPlayGameController.GetPlayGameController().mInGameoUiObj.GetComponent<RectTransform>();
            Camera _mainCamera = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();

            mAimObj.GetComponent<RectTransform>().anchoredPosition = csUTILLHelper.WorldToCanvasPosition(_rootTransform, _mainCamera, mTargetObj.transform.position);
        }
    }

    public void StartAnimationEnd()
    {
        mBaseAnim.SetTrigger("Find");
        mAimObj.SetActive(true);
    }

    public void FindAnimationEnd()
    {
        mBaseAnim.SetTrigger("End");
    }

    /// <summary>
    /// The target is cleared before ShowCCTV so the waiting object is taken as the new target; the
    /// Start trigger then replays the sequence.
    /// </summary>
    public void EndAnimationEnd()
    {
        mTargetObj = null;
        if (mNextObj == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            ShowCCTV(mNextObj);
            mBaseAnim.SetTrigger("Start");
        }

        mNextObj = null;
    }

    /// <summary>
    /// AimEnd hides the marker and switches the status text.
    /// </summary>
    public override void Listener(string _tag, Dictionary<string, string> _info = null)
    {
        if (_tag == "AimEnd")
        {
            mAimObj.SetActive(false);
            mStateText.text = LO.UILabelString("Text1341");
        }
    }
}
