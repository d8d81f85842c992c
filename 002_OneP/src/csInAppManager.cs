/*
 * A MonoBehaviour whose Start and Update callbacks are both empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class csInAppManager : MonoBehaviour
{
    void Start()
    {
    }
        
    void Update()
    {
    }
}
