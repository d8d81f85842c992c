using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the small in-game UI objects. Each tag's prefab is Resources/pooling/<tag name>.
/// </summary>
public class csPoolingController
{
    public enum PoolingTag
    {
        PoolingTag_TargetAim,
        PoolingTag_Robot_Aim,
        PoolingTag_Robot_MatGet,
        PoolingTag_Robot_SubEnergy,
        PoolingTag_RobotEnergyProgress
    }

    static csPoolingController _instance = null;

    public static csPoolingController GetPoolingController()
    {
        if (_instance == null)
        {
            _instance = new csPoolingController();
        }
        return _instance;
    }

    // The tag of every object this pool built, and the ones handed back for reuse.
    Dictionary<GameObject, PoolingTag> mTags = new Dictionary<GameObject, PoolingTag>();
    List<GameObject> mRestList = new List<GameObject>();

    /// <summary>
    /// An active object for the tag: a handed-back one when there is one, else a new one.
    /// </summary>
    public GameObject GetPoolingObject(PoolingTag _tag)
    {
        // Objects dropped with their scene are gone.
        mRestList.RemoveAll(o => o == null);

        GameObject tObj = mRestList.Find(o => mTags[o] == _tag);
        if (tObj != null)
        {
            mRestList.Remove(tObj);
        }
        else
        {
            tObj = Object.Instantiate(Resources.Load<GameObject>("pooling/" + _tag));
            mTags[tObj] = _tag;

            csPoolingObjectBase tBase = tObj.GetComponent<csPoolingObjectBase>();
            if (tBase != null)
            {
                tBase.mPoolingTag = _tag;
                tBase.mPoolingController = this;
            }
        }

        tObj.SetActive(true);
        return tObj;
    }

    /// <summary>
    /// Hides the object and keeps it for the next GetPoolingObject of its tag.
    /// </summary>
    public void ObjectRestState(GameObject _obj)
    {
        _obj.SetActive(false);
        mRestList.Add(_obj);
    }
}
