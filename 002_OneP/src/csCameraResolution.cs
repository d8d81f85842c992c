/*
 * Sets the orthographic camera size from the screen aspect so the visible width stays fixed.
 */
using UnityEngine;

public class csCameraResolution : MonoBehaviour {

    public csCameraResolution()
    {

    }
    // Use this for initialization
    void Start () {
        SettingCameraResolution();
	}

    //리소로션 기본 (16:9)
    private void SettingCameraResolution()
    {
        float tWidth = (float)Screen.width;
        float tHeight = (float)Screen.height;
        // For 1920x1080 this gives 0.5625 * 1.7777778 * 3.6 = 3.6, and for 1024x768 it gives 4.8.
        float tScreenResolution = ( tHeight / tWidth ) * 1.7777778f * 3.6f;
        Camera tCam = gameObject.GetComponent<Camera>();

        if( tCam != null )
        {
            tCam.orthographicSize = tScreenResolution;
        }
    }
}
