/*
 * Walks every descendant of a transform and enables or disables each BoxCollider and Button.
 * Objects tagged TutorialMessage are left untouched. Objects whose tag matches _useTag are forced
 * on, and all others get _enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class csTutorialFindObject : MonoBehaviour
{
    Dictionary<string, string> container = new Dictionary<string, string>();
    public List<GameObject> hierarchyContainer = new List<GameObject>();

    public void FindHeirachyTransform(Transform parent, bool _enable, string _useTag = "")
    {
        // A leaf returns here. For other objects, each child's subtree is handled before that
        // child's own components.
        if (parent.childCount <= 0)
        {
            return;
        }
        foreach (Transform child in parent)
        {
            FindHeirachyTransform(child, _enable, _useTag);
            BoxCollider bc = child.GetComponent<BoxCollider>();
            if (bc != null)
            {
                if(child.tag != "TutorialMessage")
                    bc.enabled = child.tag != _useTag ? _enable : true;
            }
            Button b = child.GetComponent<Button>();
            if (b != null)
            {
                if (child.tag != "TutorialMessage")
                    b.enabled = child.tag != _useTag ? _enable : true;
            }

        }
    }
}
