using UnityEngine;

/// <summary>
/// Loads the Korean text resource and makes a clone of it when constructed.
/// </summary>
public class csLocalizationManager: MonoBehaviour
{
    public static csLocalizationManager _instance = null;

    csLocalizationManager()
    {
        //넘겨주는 객체를 복제하여 넣어준다. 역참조가 안됨.
        GameObject.Instantiate(Resources.Load("Texts/KO"));
    }

    public static csLocalizationManager GetInstance()
    {
        if (_instance == null)
        {
            // Created with new instead of AddComponent, so the object is not attached to any
            // GameObject.
            _instance = new csLocalizationManager();
        }

        return _instance;
    }

}
