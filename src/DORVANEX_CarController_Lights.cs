using UnityEngine;

/// <summary>
/// Head, red, brake and reverse lights of a car, each a child group under "Lights" holding
/// renderers (the lit material) and Light components. A light marked static is shown by its
/// material only; its Light stays off.
/// </summary>
public class DORVANEX_CarController_Lights : MonoBehaviour
{
	public bool staticRedLight = true;
	public bool staticBrakeLight = true;
	public bool staticReverseLight = true;

	private bool redLights = false;
	private float lastSpeed = 0f;

	public void enableHeadLights(float intensity) // 0 is off
	{
		setLights("Lights/HeadLights", intensity > 0f, false, intensity);
	}

	public void enableRedLights(bool enable)
	{
		redLights = enable;
		setLights("Lights/RedLights", enable, staticRedLight, 1f);
	}

	// Brake lights show while the car slows down, reverse lights while reverse gear is selected.
	void Update()
	{
		DORVANEX_ParkingMode parkingMode = GetComponent<DORVANEX_ParkingMode>();
		Rigidbody rigid = GetComponent<Rigidbody>();
		float speed = (rigid != null) ? rigid.velocity.magnitude : 0f;

		setLights("Lights/RedLights", redLights, staticRedLight, 1f);
		setLights("Lights/BrakeLights", speed < lastSpeed, staticBrakeLight, 1f);
		setLights("Lights/ReverseLights", parkingMode != null && parkingMode.current_inputGear == DORVANEX_ParkingMode.DORVANEX_GearType.reverse, staticReverseLight, 1f);
		lastSpeed = speed;
	}

	private void setLights(string path, bool on, bool isStatic, float intensity)
	{
		Transform group = transform.Find(path);
		if (group == null)
			return;
		foreach (Renderer r in group.GetComponentsInChildren<Renderer>(true))
			r.enabled = on;
		foreach (Light l in group.GetComponentsInChildren<Light>(true))
		{
			l.enabled = on && !isStatic;
			l.intensity = intensity;
		}
	}
}
