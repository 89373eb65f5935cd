using UnityEngine;

/// <summary>
/// Gear selection of the drivable car for parking; the gear can be locked.
/// </summary>
public class DORVANEX_ParkingMode : MonoBehaviour
{
	public enum DORVANEX_GearType { drive, reverse }   // drive first: the default

	public bool gearLocked = false;

	public DORVANEX_GearType current_inputGear { get; private set; }

	public float getSpeed()
	{
		return GetComponent<Rigidbody>().velocity.magnitude;
	}

	/// <summary>
	/// While locked the gear stays; returns the gear in force.
	/// </summary>
	public DORVANEX_GearType setGear(DORVANEX_GearType gear)
	{
		if (!gearLocked)
			current_inputGear = gear;
		return current_inputGear;
	}
}
