/*
 * Keeps a chase camera behind a target car at a fixed distance, smoothing its yaw and height,
 * widening the field of view with speed and rolling it with sideways motion. Start takes the
 * assigned car, or else the first RCCCarControllerV2 in the scene, and caches its Rigidbody and
 * this Camera. Each frame, Update derives the roll target and field of view from the car's
 * velocity. LateUpdate then places and aims the camera after the car has moved. When the car
 * reverses, the target yaw turns 180 degrees, decided by the parking-mode gear or by backward
 * speed depending on reverseRotate_v2.
 */
using UnityEngine;
using Gear = DORVANEX_ParkingMode.DORVANEX_GearType;

public class CarCamera : CarCameraBase
{
	public Transform playerCar;

	private Rigidbody playerRigid;
	private Camera cam;
	private float defaultHeight;

	/// <summary>
	/// Smoothed negative local sideways speed, clamped to ±35 in Update; LateUpdate clamps it again
	/// to ±10 degrees for the camera roll.
	/// </summary>
	private float tiltAngle;

	public float distance = 6.0f;
	public float height = 2.0f;
	public float heightOffset = 0.75f;
	public float heightDamping = 2.0f;
	public float rotationDamping = 3.0f;

	public float minimumFOV = 50f;
	public float maximumFOV = 70f;
	public float maximumTilt = 15f;

	public bool reverseRotate_v2 = true;

	private void Start()
	{

		if (!playerCar) 
		{
			if (FindObjectOfType<RCCCarControllerV2>()) 
			{
				playerCar = FindObjectOfType<RCCCarControllerV2>().transform;
			} 
			else 
			{
				// With no car found, playerRigid and cam stay unset and LateUpdate does nothing
				// until playerCar is assigned.
				return;
			}
		}

		playerRigid = playerCar.GetComponent<Rigidbody>();
		cam = GetComponent<Camera>();

	}

	private void Update()
	{

		if (!playerCar)
			return;

		// Re-reading the Rigidbody picks up a playerCar swapped at runtime.
		if (playerRigid != playerCar.GetComponent<Rigidbody>())
			playerRigid = playerCar.GetComponent<Rigidbody>();
		
		tiltAngle = Mathf.Lerp(tiltAngle, Mathf.Clamp(-playerCar.InverseTransformDirection(playerRigid.velocity).x, -35, 35), Time.deltaTime * 2f);

		if (!cam)
			cam = GetComponent<Camera>();

		// Lerp clamps t to 0..1, so with the defaults a speed of 25 gives t = 0.5 and FOV 60, and
		// anything from 50 upward gives 70.
		cam.fieldOfView = Mathf.Lerp(minimumFOV, maximumFOV, playerRigid.velocity.magnitude * 3.0f / 150.0f);

	}

	private void LateUpdate()
	{ // Make the camera follow the player.

		if (!playerCar || !playerRigid || GameSession.playerCar.isModelOnly())
			return;

		float wantedRotationAngle = playerCar.eulerAngles.y;
		float wantedHeight = playerCar.position.y + height;
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;


        if (reverseRotate_v2) {
            if (GameSession.playerCar.parkingMode_getGear() == Gear.reverse) {
                wantedRotationAngle = playerCar.eulerAngles.y + 180;
            }
        } else
        {
            // Local forward speed times 3; below -2 means moving backward at more than about 0.67
            // units per second.
            float vel = playerRigid.transform.InverseTransformDirection(playerRigid.velocity).z * 3.0f;

            if (vel < -2)  // When car moving backward
            {
                wantedRotationAngle = playerCar.eulerAngles.y + 180;
            }
        }

        // LerpAngle interpolates the short way around 360, so the reverse flip turns smoothly
        // instead of spinning the long way.
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		transform.position = playerCar.position;
		// Backs off distance units along the smoothed yaw, e.g. yaw 0 and distance 6 puts the
		// camera 6 units toward world -z.
		transform.position -= currentRotation * Vector3.forward * distance;
		transform.position = new Vector3(transform.position.x, currentHeight + defaultHeight, transform.position.z);
		transform.LookAt(new Vector3(playerCar.position.x, playerCar.position.y + heightOffset, playerCar.position.z));
		// Keeps the pitch and yaw from LookAt and replaces only the roll.
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Mathf.Clamp(tiltAngle, -10f, 10f));

	}
}
