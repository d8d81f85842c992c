/*
 * Creates one csSolrofenFacebookManager on a new GameObject when GetInstance first runs, then
 * returns the cached component on later calls.
 */
using UnityEngine;

public class csSolrofenFacebookManager : MonoBehaviour {
    public static csSolrofenFacebookManager _instance = null;

    public static csSolrofenFacebookManager GetInstance() {
        if( _instance == null )
            _instance = new GameObject("csSolrofenFacebookManager").AddComponent<csSolrofenFacebookManager>();

        return _instance;
    }

    void Update () {
    }
}
