using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for components that receive tagged callbacks (buttons, animation events, notices, ads).
/// </summary>
public class csEventListener : MonoBehaviour
{
    public virtual void Listener(string _tag, Dictionary<string, string> _info = null)
    {
    }
}
