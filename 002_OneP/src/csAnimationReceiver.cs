/*
 * Passes animation-driven signals to mListener as a tag and an optional info dictionary, and
 * destroys or deactivates mBaseObj when it is set, otherwise this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class csAnimationReceiver : MonoBehaviour {

    public csEventListener mListener;

    public GameObject mBaseObj;

    public string mTag = string.Empty;

    public string mFirstTag = string.Empty;

    public Dictionary<string, string> mInfo =  new Dictionary<string, string>();

    // Use this for initialization
	void Start () {

	}

    // Update is called once per frame
	void Update () {
	
	}

    public void AnimationEventType()
    {
        if( mListener != null )
        {
            if( mInfo.Count < 1 )
            {
                // mFirstTag is sent only on the first such call, because it is cleared afterwards;
                // later calls with an empty mInfo send mTag. The info dictionary is passed only
                // when it has entries, otherwise null.
                if( mFirstTag != string.Empty )
                {
                    mListener.Listener(mFirstTag, null);
                    mFirstTag = string.Empty;
                }
                else
                {
                    mListener.Listener(mTag, null);
                }
            }
            else
            {
                mListener.Listener(mTag, mInfo);
            }
        }
    }


    public void AnimationDestroy()
    {
        if (mBaseObj)
            Destroy(mBaseObj);
        else if (mBaseObj == null)
            Destroy(gameObject);
    }

    public void AnimationOff()
    {
        if( mBaseObj != null )
            mBaseObj.SetActive(false);
        else
            gameObject.SetActive(false);
    }

    public void MonsterDisable()
    {
        // Unlike AnimationEventType, this calls mListener without checking it for null.
        mListener.Listener("MonsterDisable", null);
    }
}
