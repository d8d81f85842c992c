/*
 * Slides the camera sideways between three fixed views: center at x 0, left at -12.8 and right at
 * 12.8. A second camera object moves in step with it. Each request goes through CameraViewChange,
 * which records the new view and starts a coroutine that steps both transforms every frame until
 * they arrive exactly. MoveLeft and MoveRight move one view at a time.
 */
using UnityEngine;
using System.Collections;

/************************************************
 *  카메라 조정
 ************************************************/
public class csCameraController : MonoBehaviour {
    public enum CameraViewStatus
    {
        CameraViewStatus_Center,        // 가운데 위치(필드 보이는 중)
        CameraViewStatus_Left,          // 좌측 이동(전력 보강실, 선수 뽑기)
        CameraViewStatus_Right          // 우측 이동(전선 갤러리)
    }

    public GameObject mBlurCam;
    private bool mIsMoving = false;
    /// <summary>
    /// Starts as Center, the first enum value, so the camera is assumed to begin in the middle
    /// view.
    /// </summary>
    private CameraViewStatus mCurrentViewStatus;

    public CameraViewStatus GetCameraViewStatus()
    {
        return mCurrentViewStatus;
    }

    public void CameraViewChange(CameraViewStatus _status)
    {
        // Requests made while a move is running are dropped rather than queued.
        if(mIsMoving)
        {
            return;
        }

        if(mCurrentViewStatus == _status)
        {
            return;
        }

        float moveSpeed = 100f;
        float destX = 0;

        // A jump between left and right covers 25.6 units, so the speed triples to 300 units per
        // second; a one-step change covers 12.8 units at 100.
        if (mCurrentViewStatus == CameraViewStatus.CameraViewStatus_Left && _status == CameraViewStatus.CameraViewStatus_Right)
        {
            moveSpeed = 300f;
        } else if (mCurrentViewStatus == CameraViewStatus.CameraViewStatus_Right && _status == CameraViewStatus.CameraViewStatus_Left)
        {
            moveSpeed = 300f;
        }

        // The status is set before the move finishes, so GetCameraViewStatus reports the
        // destination while the camera is still travelling.
        mCurrentViewStatus = _status;

        if(mCurrentViewStatus == CameraViewStatus.CameraViewStatus_Center)
        {
            destX = 0f;
        } else if(mCurrentViewStatus == CameraViewStatus.CameraViewStatus_Left)
        {
            destX = -12.8f;
        } else if (mCurrentViewStatus == CameraViewStatus.CameraViewStatus_Right)
        {
            destX = 12.8f;
        }

        StartCoroutine(MovingCamera(new Vector2(destX, 0), moveSpeed));
    }

    IEnumerator MovingCamera(Vector2 _pos, float _speed)
    {
        mIsMoving = true;
        // The first step is taken on the next frame. mIsMoving is already true, so calls made in
        // this frame are ignored.
        yield return null;
        while (true)
        {
            float distance = Vector2.Distance(transform.localPosition, _pos);

            // The exact zero check ends the loop because MoveTowards lands exactly on the target
            // once a step exceeds the remaining distance. For example, at 100 units per second and
            // 0.016-second frames, each step is 1.6 units, so 12.8 units takes 8 frames.
            if (distance == 0)
            {
                MovedDoneListener();
                break;
            }
            else
            {
                Vector2 pos = Vector2.MoveTowards(transform.localPosition, _pos, Time.deltaTime * _speed);
                // Both cameras get a z of -25.5, whatever depth they had before.
                transform.localPosition = new Vector3(pos.x, pos.y, -25.5f);
                mBlurCam.transform.localPosition = new Vector3(pos.x, pos.y, -25.5f);

            }
            yield return null;
        }
        mIsMoving = false;
    }
        
    public void MovedDoneListener()
    {
    }

    /// <summary>
    /// From Left this only returns to Center. Reaching Right needs a second call after that move
    /// ends.
    /// </summary>
    public void MoveRight()
    {
        if(mCurrentViewStatus == CameraViewStatus.CameraViewStatus_Right)
        {
            return;
        }

        if (mCurrentViewStatus == CameraViewStatus.CameraViewStatus_Center)
        {
            CameraViewChange(CameraViewStatus.CameraViewStatus_Right);
        }
        else if (mCurrentViewStatus == CameraViewStatus.CameraViewStatus_Left)
        {
            CameraViewChange(CameraViewStatus.CameraViewStatus_Center);
        }
    }

    public void MoveLeft()
    {
        if(mCurrentViewStatus == CameraViewStatus.CameraViewStatus_Left)
        {
            return;
        }
        if (mCurrentViewStatus == CameraViewStatus.CameraViewStatus_Center)
        {
            CameraViewChange(CameraViewStatus.CameraViewStatus_Left);
        }
        else if (mCurrentViewStatus == CameraViewStatus.CameraViewStatus_Right)
        {
            CameraViewChange(CameraViewStatus.CameraViewStatus_Center);
        }
    }

}
