/*
 * Scales each of a car's four wheels, keeping the mesh and the WheelCollider in step. The
 * constructor finds children RR, RL, FR and FL under "Wheel Transforms" and "Wheel Colliders" and
 * records their starting scale and radius. Later scales apply to those defaults, so repeated calls
 * do not compound. Array indices follow the enum order.
 */
using UnityEngine;

public class DORVANEX_CarController_Wheels {

	public enum DORVANEX_WHEEL_NO{
		RR = 0, RL, FR, FL
	};
	
	private GameObject[] wheels;
	private Vector3[] wheels_defaultScale;

	private WheelCollider[] wheelColliders;
	private float[] wheelColliders_defaultRadius;

	public DORVANEX_CarController_Wheels( GameObject car ) {
		string[] dirs = new string[]{ "RR", "RL", "FR", "FL" };

		// initializing wheels
		Transform wheels_root = car.transform.FindChild("Wheel Transforms");
		wheels = new GameObject[4];
		wheels_defaultScale = new Vector3[4];
		for( int i = 0; i < 4; i++) {
			string dir = dirs[i];
			GameObject wheel = wheels_root.FindChild(dir).gameObject;
			wheels[i] = wheel;
			wheels_defaultScale[i] = wheel.transform.localScale;
		}

		// initializing wheel colliders
		Transform wheels_col_root = car.transform.FindChild("Wheel Colliders");
		wheelColliders = new WheelCollider[4];
		wheelColliders_defaultRadius = new float[4];
		for( int i = 0; i < 4; i++ ){
			string dir = dirs[i];
			WheelCollider wheelCollider = wheels_col_root.FindChild(dir).GetComponent<WheelCollider>();
			wheelColliders[i] = wheelCollider;
			wheelColliders_defaultRadius[i] = wheelCollider.radius;
		}
	}
	
	private void set_wheel_radius( int no, float radiusScale ) {
		// boyuta scale etmek lazim, y ve z
		LogManager.Log ("set_wheel_radius "+no+" "+radiusScale);
		Vector3 defaultScale = wheels_defaultScale [no];
		Vector3 wheels_localScale = wheels [no].transform.localScale;
		// Only y and z change and x is kept. Example: default y 1 and collider radius 0.4 at scale
		// 1.2 give y 1.2 and radius 0.48.
		wheels_localScale.y = defaultScale.y * radiusScale;
		wheels_localScale.z = defaultScale.z * radiusScale;
		wheels [no].transform.localScale = wheels_localScale;

		// collider'i da scale etmek lazim y ve z
		wheelColliders [no].radius = wheelColliders_defaultRadius [no] * radiusScale;
	}

	// 1 = no change
	public void setWheelRadiusScale( float rr, float rl, float fr, float fl )
	{
		// A zero argument leaves that wheel as it is, and 1 restores its default size.
		if (rr != 0) {
			set_wheel_radius (0, rr);
		}

		if (rl != 0) {
			set_wheel_radius (1, rl);
		}

		if (fr != 0) {
			set_wheel_radius (2, fr);
		}

		if (fl != 0) {
			set_wheel_radius (3, fl);
		}
	}

	public void setWheelWidthScale( float rr, float rl, float fr, float fl )
	{
		LogManager.LogError ("ERROR: setWheelWidthScale not implemented");
	}

	public float getWheelRadiusScale( int no ) {
		// collider'in radius'una bakiyor
		return wheelColliders [no].radius / wheelColliders_defaultRadius [no];
	}
}
