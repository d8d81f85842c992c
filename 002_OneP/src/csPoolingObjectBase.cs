/*
 * Base for pooled objects: RestItem returns the object to its pooling controller, or destroys it
 * when no controller is assigned.
 */
using UnityEngine;


public class csPoolingObjectBase : csEventListener
{
    public csPoolingController.PoolingTag mPoolingTag;
    public csPoolingController mPoolingController = null;

    public virtual void RestItem()
    {
        if (mPoolingController != null)
        {
            mPoolingController.ObjectRestState(this.gameObject);
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }
    }
}
