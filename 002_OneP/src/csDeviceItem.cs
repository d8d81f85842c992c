/*
 * Collectible item that keeps a key and destroys itself 30 seconds after SettingItem. A click
 * whose raycast hits one of its Device-tagged colliders shows a pickup popup with the key and
 * destroys it earlier.
 */
using UnityEngine;

public class csDeviceItem : MonoBehaviour {

    private bool mGetState = false;

    private string mDeviceKey = string.Empty;

	public csDeviceItem()
    {

    }

	public void SettingItem( string _key )
    {
        mDeviceKey = _key;
        // Invoke finds DestrodyObj by name, so renaming that method silently stops the timeout. No
        // timer runs until SettingItem is called.
        Invoke("DestrodyObj", 30.0f);
    }

    // Update is called once per frame
    void Update () {

        // Every item raycasts on each click and collects itself only when its own collider is hit.
        if( Input.GetMouseButtonDown(0) )
        {
            var cameraRaycast = csPlayGameController.GetPlayGameController().mCameraController.GetComponent<Camera>();
            Ray ray = new Ray();
            RaycastHit[] results = null;

            ray = cameraRaycast.ScreenPointToRay(Input.mousePosition);
            results = Physics.RaycastAll(ray);
            RaycastCheck(results);
        }
    }

    public virtual void RaycastCheck( RaycastHit[] _raycastList )
    {
        int getCount = _raycastList.Length;
        if( getCount <= 0 )
        {
            return;
        }
        for( int i = 0; i < _raycastList.Length; ++ i )
        {
            RaycastHit getRaycast = _raycastList[i];
            string getTag = getRaycast.collider.tag;
            // IsChildOf is also true for this transform itself, so a collider on the item's own
            // object counts.
            if( getTag == "Device" && getRaycast.collider.transform.IsChildOf(transform) )
            {
                // Destroy only takes effect at the end of the frame, so this flag stops a second
                // matching hit in the same results from opening another popup.
                if( mGetState == false )
                {
                    GetDeviceItem();
                }
            }
        }
    }

    public void GetDeviceItem()
    {
        mGetState = true;
        csPlayGameController.GetPlayGameController().mPopupController.ShowPopupDiviceGet(mDeviceKey, "Text1292");
        Destroy(gameObject);
    }

    private void DestrodyObj()
    {
        Destroy(gameObject);
    }

}
