/*
 * Empty MonoBehaviour with no fields or behaviour beyond its constructor.
 */
using UnityEngine;

public class csTurretObjController : MonoBehaviour
{
    public csTurretObjController() {
    }
}
