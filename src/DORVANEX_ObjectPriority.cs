/*
 * Holds an integer priority, zero by default, that is set per object in the Unity inspector.
 */
using UnityEngine;

public class DORVANEX_ObjectPriority : MonoBehaviour {
    public int priority = 0;
}
