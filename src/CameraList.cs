/*
 * Maps each camera's cameraName to its index in list when Start runs; a duplicate name makes Add
 * throw, and nameToIndex is null before Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraList : MonoBehaviour
{
    public List<CarCameraBase> list = new List<CarCameraBase>();
    public Dictionary<string, int> nameToIndex { get; private set; }
    void Start()
    {
        nameToIndex = new Dictionary<string, int>();
        for (int i = 0; i < list.Count; ++i)
            nameToIndex.Add(list[i].cameraName, i);
    }
}
