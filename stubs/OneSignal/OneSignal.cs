// Stand-in for the push notification SDK (OneSignal): takes the start-up calls; no notification ever arrives; written for this project's callers.

public class OSNotificationOpenedResult
{
}

public class OneSignal
{
	public delegate void NotificationOpened(OSNotificationOpenedResult result);

	public static UnityBuilder StartInit(string appId, string googleProjectNumber)
	{
		return new UnityBuilder();
	}

	public class UnityBuilder
	{
		public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
		{
			return this;
		}

		public void EndInit()
		{
		}
	}
}
