/*
 * Lazily created singleton that loads a UI sprite by name from Resources on every call. An unknown
 * name gives null.
 */
using UnityEngine;

/// <summary>
/// Looks up UI sprites by name.
/// </summary>
public class csSpriteController
{
    static csSpriteController _instance = null;

    public static csSpriteController GetSpriteController()
    {
        if (_instance == null)
        {
            _instance = new csSpriteController();
        }
        return _instance;
    }

    public Sprite GetUiSpriteByName(string _name)
    {
        return Resources.Load<Sprite>(_name);
    }
}
