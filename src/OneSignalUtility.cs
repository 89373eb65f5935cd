/*
 * Initializes the OneSignal push SDK in Start with the app ID and project number set in the
 * inspector, and registers a notification-opened handler that only writes a log line.
 */
using UnityEngine;

public class OneSignalUtility : MonoBehaviour
{


	public string appID = "";
	public string googleProjectNumber = "";

	
	void Start()
	{
		OneSignal.StartInit(appID, googleProjectNumber)
			.HandleNotificationOpened(HandleNotificationOpened)
				.EndInit();
	}

	// Gets called when the player opens the notification.
	private static void HandleNotificationOpened(OSNotificationOpenedResult result)
	{
		LogManager.Log("[OneSignal] push notification received.");
	}


}
