/*
 * Makes the canvas scaler match width or height, depending on whether the screen is taller than
 * 16:9.
 */
using UnityEngine;
using UnityEngine.UI;

public class csCanvasResolution : MonoBehaviour
{

    public CanvasScaler mCanvasScaler;

    // Use this for initialization
    void Start()
    {
        float tWidth = (float)Screen.width;
        float tHeight = (float)Screen.height;

        float tCameraResolution = tHeight / tWidth;
        Debug.Log(gameObject.name + ": Resolution : " + tCameraResolution);

        // A 4:3 screen gives 0.75 > 0.5625, so it matches width (0). A 16:9 screen gives exactly
        // 0.5625, so it matches height (1).
        if (tCameraResolution > (9.0f / 16.0f))
        {
            mCanvasScaler.matchWidthOrHeight = 0.0f;

        }
        else
        {
            mCanvasScaler.matchWidthOrHeight = 1.0f;
        }
    }
}
