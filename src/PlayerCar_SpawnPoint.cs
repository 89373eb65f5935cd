/*
 * Marks a spawn point and carries one boolean flag set in the inspector.
 */
using UnityEngine;

public class PlayerCar_SpawnPoint : MonoBehaviour {

    public bool playerCar;
}
