using UnityEngine;

/// <summary>
/// Builds objects from the prefabs in a Resources folder.
/// </summary>
public class csGameObjectManager
{
    static csGameObjectManager _instance = null;

    public static csGameObjectManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new csGameObjectManager();
        }
        return _instance;
    }

    /// <summary>
    /// A new instance of Resources/<folder>/<prefabName>. A missing prefab is logged as the error a
    /// failed load gives, and a blank object of that name stands in so that the caller goes on.
    /// </summary>
    public GameObject GetGameObjectFromPrefabString(string _prefabName, string _folder)
    {
        GameObject tPrefab = Resources.Load<GameObject>(_folder + "/" + _prefabName);
        if (tPrefab == null)
        {
            Debug.LogError("The prefab Resources/" + _folder + "/" + _prefabName + " could not be loaded.");
            return new GameObject(_prefabName);
        }
        return Object.Instantiate(tPrefab);
    }
}
