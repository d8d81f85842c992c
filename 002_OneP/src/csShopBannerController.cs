/*
 * Runs a banner carousel that slides a RectTransform along x between fixed stops, pauses 2 seconds
 * of unscaled time at each stop, then moves on, wrapping back to 0 after the last stop. Update
 * drives both the slide and the pause timer. A flag set on arrival starts the pause, and the end
 * of the pause clears it. Mouse press and release over a collider tagged "Banner" form a
 * horizontal swipe. It is only honoured during the pause, and it retargets the slide at a faster
 * speed. Arrival also switches paired on and off indicator objects for the stop just reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class csShopBannerController : MonoBehaviour {

    /// <summary>
    /// Only its anchoredPosition x is moved; y is held at 0.
    /// </summary>
    public RectTransform mBaseMoveObj;
    /// <summary>
    /// Parallel to mOffIndex by position, so mOffIndex needs at least as many entries.
    /// </summary>
    public List<GameObject> mOnIndex = new List<GameObject>();
    public List<GameObject> mOffIndex = new List<GameObject>();

    /// <summary>
    /// Anchored units per second of unscaled time; a swipe sets 800, and the next arrival resets it
    /// to 300.
    /// </summary>
    public float mSpeed = 300;

    private bool mIsPlay = false;
    /// <summary>
    /// Reaching the last stop snaps the content to 0 and lights indicator 0.
    /// </summary>
    private List<int> mTargetPos = new List<int>() { 0, -790, -1580, -2370 };
    /// <summary>
    /// While paused this already points at the following stop, not the one shown.
    /// </summary>
    private int mTargetIndex = 0;
    private float mUpdateTime = 0;
    /// <summary>
    /// True only during the post-arrival pause, which is also the only time a swipe is accepted.
    /// </summary>
    private bool mUpdateTimeState = false;
        
    private float mStartPosX = 0;

    private void OnEnable()
    {
        mIsPlay = true;
    }

	private void OnDisable()
    {
        mIsPlay = false;
    }

    private void Update()
    {
        if (mIsPlay)
        {
            MoveContent();
        }

        if (mUpdateTimeState)
        {
            // Unscaled, so the pause still ends when Time.timeScale is 0.
            mUpdateTime += Time.unscaledDeltaTime;
            
            if (mUpdateTime >= 2f)
            {
                mUpdateTime = 0f;
                mUpdateTimeState = false;
                mIsPlay = true;
            }
        }

        /////////////////////////  레이캐스트  //////////////////////////////
        if (Input.GetMouseButtonDown(0))
        {
            // The ray hits 3D colliders only, through every one along its path.
            Camera _uiCamera = csPlayGameController.GetPlayGameController().mUiCamera;

            Ray _uiRay = new Ray();
            RaycastHit[] _uiRayCast = null;
            _uiRay = _uiCamera.ScreenPointToRay(Input.mousePosition);

            _uiRayCast = Physics.RaycastAll(_uiRay);
            RaycastCheck(_uiRayCast, true);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            Camera _uiCamera = csPlayGameController.GetPlayGameController().mUiCamera;

            Ray _uiRay = new Ray();
            RaycastHit[] _uiRayCast = null;
            _uiRay = _uiCamera.ScreenPointToRay(Input.mousePosition);

            _uiRayCast = Physics.RaycastAll(_uiRay);
            RaycastCheck(_uiRayCast, false);
        }
    }

    void MoveContent()
    {
        Vector3 _target = new Vector3(mTargetPos[mTargetIndex], 0, 0);
        float _distance = Vector2.Distance(this.mBaseMoveObj.anchoredPosition, _target);

        // On arrival, advance the target, update the indicators and start the pause.
        if (_distance <= 0.1f)
        {
            if (this.mSpeed >= 600f)
            {
                this.mSpeed = 300;
            }

            mTargetIndex++;

            if (mTargetIndex >= mTargetPos.Count)
            {
                mTargetIndex = 0;
                this.mBaseMoveObj.anchoredPosition = Vector3.zero;
            }

            // After the increment, minus one gives the stop just reached. For example, arriving at
            // -1580 leaves mTargetIndex 3 and lights indicator 2, while a wrap gives -1, clamped
            // to 0.
            int _index = this.mTargetIndex - 1;
            if(_index == 3)
            {
                _index = 0;
            }
            else if (_index <= 0)
            {
                _index = 0;
            }

            for (int i = 0; i < this.mOnIndex.Count; i++)
            {
                if (_index == i)
                {
                    this.mOnIndex[_index].SetActive(true);
                    this.mOffIndex[_index].SetActive(false);
                }
                else
                {
                    this.mOnIndex[i].SetActive(false);
                    this.mOffIndex[i].SetActive(true);
                }
            }

            mUpdateTimeState = true;
            mIsPlay = false;
        }

        // Skipped on an arrival frame, since the block above cleared mIsPlay.
        if (mIsPlay)
        {
            Vector3 _pos = Vector3.MoveTowards(this.mBaseMoveObj.anchoredPosition, _target, this.mSpeed * Time.unscaledDeltaTime);
            this.mBaseMoveObj.anchoredPosition = _pos;
        }
    }

    /// <summary>
    /// The index must be 0 to 3, or the mTargetPos indexer in MoveContent throws.
    /// </summary>
    public void ButtonActionMoveTarget(int _index)
    {
        this.mIsPlay = false;

        mUpdateTimeState = false;
        this.mTargetIndex = _index;
        this.mUpdateTime = 0;
        this.mIsPlay = true;
    }

    public virtual void RaycastCheck(RaycastHit[] _raycastList, bool _down)
    {
        for (int i = 0; i < _raycastList.Length; i++)
        {
            RaycastHit _ray = _raycastList[i];
            string _tagName = _ray.collider.tag;

            if (_tagName == "Banner")
            {
                if (_down)
                {
                    this.mStartPosX = Input.mousePosition.x;
                }
                else 
                {
                    if (mUpdateTimeState)
                    {
                        float _currentPosX = Input.mousePosition.x;

                        if (_currentPosX > mStartPosX)
                        {
                            // This is 2 here because mUpdateTimeState is true, so it targets the
                            // stop before the shown one. Showing stop 0 gives 1 - 2 = -1, so the
                            // content jumps to -2370 and slides to -1580.
                            int _checkInt = mUpdateTimeState ? 2 : 1;
                                
                            int _index = mTargetIndex - _checkInt;
                            if(_index < 0)
                            {
                                _index = mTargetPos.Count - 2;
                                mBaseMoveObj.anchoredPosition = new Vector2(-2370, 0);
                            }
                            ButtonActionMoveTarget(_index);
                        }
                        else
                        {
                            // This is 0 here, so the target is the stop already queued next.
                            int _checkInt = mUpdateTimeState ? 0 : 1;

                            int _index = mTargetIndex + _checkInt;
                            if(_index >= mTargetPos.Count)
                            {
                                _index = mTargetPos.Count - 1;
                                mBaseMoveObj.anchoredPosition = new Vector2(-2370, 0);
                            }
                            ButtonActionMoveTarget(_index);
                        }

                        // Stays in force until the next arrival, where MoveContent resets it to
                        // 300.
                        this.mSpeed = 800f;
                    }
                }
            }
        }
    }
}
