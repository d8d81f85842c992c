using UnityEngine;

/// <summary>
/// No behaviour yet; the lifecycle methods are empty.
/// </summary>
public class csBalloonPooling : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
