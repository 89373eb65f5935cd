/*
 * Holds a local position and an Euler-angle offset, both zero by default.
 */
using UnityEngine;

public class SpawnPointCalibration : MonoBehaviour {

    public Vector3 localPosition = Vector3.zero;
    public Vector3 localEulerAngles = Vector3.zero;
    
}
