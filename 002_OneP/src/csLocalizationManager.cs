using UnityEngine;

/// <summary>
/// Loads the Korean text resource and makes a clone of it when it wakes.
/// </summary>
public class csLocalizationManager: MonoBehaviour
{
    public static csLocalizationManager _instance = null;

    csLocalizationManager()
    {
    }

    void Awake()
    {
        //넘겨주는 객체를 복제하여 넣어준다. 역참조가 안됨.
        GameObject.Instantiate(Resources.Load("Texts/KO"));
    }

    public static csLocalizationManager GetInstance()
    {
        if (_instance == null)
        {
            // Created with AddComponent, so the object is attached to its own GameObject.
            _instance = new GameObject("csLocalizationManager").AddComponent<csLocalizationManager>();
        }

        return _instance;
    }

}
