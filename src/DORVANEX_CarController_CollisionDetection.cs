/*
 * Forwards trigger entry to collision_changed with the entering collider, and trigger exit with
 * null.
 */
using UnityEngine;

public class DORVANEX_CarController_CollisionDetection : MonoBehaviour 
{
	public delegate void delegate_set_collider( Collider collider );
	public delegate_set_collider collision_changed;

	void OnTriggerEnter(Collider other) {
		collision_changed(other);
	}
	
	void OnTriggerExit(Collider other) {
		collision_changed(null);
	}
}
