using UnityEngine;

/// <summary>
/// An empty MonoBehaviour with no start or per-frame work.
/// </summary>
public class csTnkManager : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
