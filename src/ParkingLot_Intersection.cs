using UnityEngine;

public class ParkingLot_Intersection : MonoBehaviour
{
    public delegate void delegate_set_collider(Collider collider);
    public delegate_set_collider intersection_changed;
    void OnTriggerEnter(Collider other)
    {
        // Only objects named "ParkingCollider" count. intersection_changed must be assigned, as
        // ParkingLot.Start does, before any trigger fires.
        if (other.name != "ParkingCollider") return;
        intersection_changed(other);
    }
    void OnTriggerExit(Collider other)
    {
        if (other.name != "ParkingCollider") return;
        intersection_changed(null);
    }

}
