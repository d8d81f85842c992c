/*
 * Spawns named effect prefabs through csGameObjectManager and places them in the scene. Each call
 * parents the new instance to a given transform or to the field, mirrors it on x when needed, then
 * moves it to the requested point.
 */
using UnityEngine;

public class csEffectCreateController : MonoBehaviour
{
    /// <summary>
    /// Resolved lazily from the play game controller's object, like the other controllers.
    /// </summary>
    public static csEffectCreateController _instance;

    /// <summary>
    /// Parent used when a caller passes no base transform.
    /// </summary>
    public Transform mFieldTransform;

    private void Destroy()
    {
        _instance = null;
    }

    public static csEffectCreateController GetEffectController()
    {
        if (_instance == null)
        {
            csPlayGameController instance = csPlayGameController.GetPlayGameController();
            if (instance != null)
            {
                _instance = instance.gameObject.GetComponent<csEffectCreateController>();
            }
        }

        return _instance;
    }

    /// <summary>
    /// _pos is applied as a world position after parenting, so the parent does not offset it.
    /// Passing false for _direction sets the x scale to -1.
    /// </summary>
    public GameObject CreateEffect(Vector3 _pos, string _name, bool _direction = true, Transform _base = null)
    {
        GameObject effect = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString(_name, "FX_C");

        if (_base != null)
        {
            effect.transform.parent = _base;
        }
        else
        {
            effect.transform.parent = mFieldTransform;
        }

        if (_direction)
        {
            effect.transform.localScale = Vector3.one;
        }
        else if (!_direction)
        {
            effect.transform.localScale = new Vector3(-1, 1, 1);
        }

        effect.transform.position = _pos;

        return effect;
    }
}
