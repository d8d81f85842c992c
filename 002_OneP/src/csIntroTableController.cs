using UnityEngine;
using GameDataEditor;

public class csIntroTableController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Called only for its side effect; the returned instance is not kept.
		csTableManager.GetInstance ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
