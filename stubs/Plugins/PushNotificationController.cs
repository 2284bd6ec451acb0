// Stand-in for the push notification plugin (not in the repository): the calls asked for are counted; without
// permission nothing is registered or shown.
public static class PushNotificationController
{
	public static int RegisterCount { get; private set; }

	public static int ClearCount { get; private set; }

	public static void RegisterNotification()
	{
		PushNotificationController.RegisterCount++;
	}

	public static void ClearNotification()
	{
		PushNotificationController.ClearCount++;
	}
}
