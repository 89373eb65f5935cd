using UnityEngine;

/// <summary>
/// Head and red lights of a car, each a child group under "Lights" holding
/// renderers (the lit material) and Light components. A light marked static is shown by its
/// material only; its Light stays off.
/// </summary>
public class DORVANEX_CarController_Lights : MonoBehaviour
{
	public bool staticRedLight = true;
	public bool staticBrakeLight = true;
	public bool staticReverseLight = true;

	public void enableHeadLights(float intensity) // 0 is off
	{
		setLights("Lights/HeadLights", intensity > 0f, false, intensity);
	}

	public void enableRedLights(bool enable)
	{
		setLights("Lights/RedLights", enable, staticRedLight, 1f);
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
