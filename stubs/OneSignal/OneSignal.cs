// Stand-in for the push notification SDK (OneSignal): takes the start-up calls and keeps the opened-notification handler; written for this project's callers.

public class OSNotificationOpenedResult
{
}

public class OneSignal
{
	public delegate void NotificationOpened(OSNotificationOpenedResult result);

	/// <summary>The handler set at start-up (no notification ever arrives here).</summary>
	public static NotificationOpened notificationOpened;
	public static string appId;

	public static UnityBuilder StartInit(string appId, string googleProjectNumber = null)
	{
		return new UnityBuilder() { appID = appId };
	}

	public class UnityBuilder
	{
		public string appID;
		NotificationOpened opened;

		public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
		{
			opened = handler;
			return this;
		}

		public void EndInit()
		{
			OneSignal.appId = appID;
			OneSignal.notificationOpened = opened;
		}
	}
}
