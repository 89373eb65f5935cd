// Stand-in for the third-party car controller (RCCCarControllerV2): the control switch, the car's wheels and parking mode, the sound-muting call (no sound here); no driving physics; written for this project's callers.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
	public bool canControl = true;
	public bool dorvanex_CarController_Wheels_enabled = true;

	DORVANEX_CarController_Wheels wheels;
	int wheelsOwnerId;

	/// <summary>Built from this car's "Wheel Transforms" and "Wheel Colliders" on first use.</summary>
	public DORVANEX_CarController_Wheels dorvanex_wheels
	{
		get {
			// built again for a copy of this car, whose wheels are its own
			if (wheels == null || wheelsOwnerId != gameObject.GetInstanceID()) {
				wheels = new DORVANEX_CarController_Wheels(gameObject);
				wheelsOwnerId = gameObject.GetInstanceID();
			}
			return wheels;
		}
	}

	public DORVANEX_ParkingMode parkingMode { get { return GetComponent<DORVANEX_ParkingMode>(); } }

	public void muteAllSounds(bool mute)
	{
	}
}
