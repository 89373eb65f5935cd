/*
 * Orbits the camera around target at a fixed distance, turning yaw and pitch from the drag of one
 * tracked screen input and clamping pitch between yMinLimit and yMaxLimit.
 */
using UnityEngine;

public class CameraOrbit : CarCameraBase
{
	
	public Transform target; 
	public float distance = 10.0f;
	
	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;
	
	public float yMinLimit = 5f;
	public float yMaxLimit = 90f;
	
	private float x = 0.0f;
	private float y = 0.0f;

    private int inputID = -1;
	
	void Start () 
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;

        // Freezing rotation stops physics from turning the camera against the orbit angles.
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;
    }
	
	void LateUpdate ()
    {
        if (target)
        {
            if (InputManager.screenInputList.Count == 0)
            {
                inputID = -1;
            }
            else
            {
                if (inputID == -1)
                    inputID = InputManager.screenInputList_First;
                // A touch flagged as new is skipped, so its first frame adds no drag.
                if (!InputManager.screenInputList[inputID].newInput)
                {
                    // Drags are scaled by screen size, so a full-width swipe turns the yaw by 100
                    // degrees.
                    float deltaMouseX = (InputManager.screenInputList[inputID].pos.x - InputManager.screenInputList[inputID].pos_old.x)/Screen.width;
                    float deltaMouseY = (InputManager.screenInputList[inputID].pos.y - InputManager.screenInputList[inputID].pos_old.y)/Screen.height;
                    x += deltaMouseX * 100;
                    y += deltaMouseY * 100;
                    y = ClampAngle(y, yMinLimit, yMaxLimit);
                }
            }
            Quaternion rotation = Quaternion.Euler(y, x, 0);
            Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position;

            transform.rotation = rotation;
            transform.position = position;
        }
	}
	
	/// <summary>
	/// Wraps the angle by 360 at most once, then clamps; with the limits 5 to 90, -370 becomes -10
	/// and then 5.
	/// </summary>
	static float ClampAngle (float angle, float min, float max)
	{
		if (angle < -360f)
			angle += 360f;
		if (angle > 360f)
			angle -= 360f;
		return Mathf.Clamp (angle, min, max);
	}
}
