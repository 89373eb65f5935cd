/*
 * Holds inspector strings for a prefab path conversion; Unity adds the required GameMapChanger to
 * the same object.
 */
using UnityEngine;

[RequireComponent(typeof(GameMapChanger))]
public class GameResourceConverter : MonoBehaviour {

    public string gameCodeName;
    public string oldPrefabPath;
    public string newPrefabPath;
    public string newPrefabName;    
}
