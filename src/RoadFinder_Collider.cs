/*
 * Forwards this object's trigger enter and exit events to collision_changed, which has to be
 * assigned before the first event.
 */
using UnityEngine;

public class RoadFinder_Collider : MonoBehaviour {

    public delegate void Function(Collider collider, bool enter); // true: enter, false: exit
    public Function collision_changed;
    
    void OnTriggerEnter(Collider other) {
        collision_changed(other, true);
    }

    void OnTriggerExit(Collider other) {
        collision_changed(other, false);
    }
}
