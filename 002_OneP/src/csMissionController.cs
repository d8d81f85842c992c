/*
 * Declares a component whose Start and Update hooks are empty, so attaching it has no effect.
 */
using UnityEngine;

public class csMissionController : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
