/*
 * An empty MonoBehaviour with no fields or callbacks of its own.
 */
using UnityEngine;

public class StoreKitEventListener : MonoBehaviour {
	
}
