// Stand-in for the Partytrack install/event tracking SDK (not in the repository). Nothing is sent; the calls
// are kept so that they can be read back.
using System.Collections.Generic;

public static class Partytrack
{
	public static int AppId { get; private set; }

	public static bool IsStarted { get; private set; }

	public static List<int> SentEvents = new List<int>();

	public static Dictionary<string, string> CustomEventParameters = new Dictionary<string, string>();

	public static List<string> SentPayments = new List<string>();

	public static void start(int appId, string appKey)
	{
		Partytrack.AppId = appId;
		Partytrack.IsStarted = true;
	}

	public static void sendEvent(int eventId)
	{
		Partytrack.SentEvents.Add(eventId);
	}

	public static void setCustomEventParameter(string name, string value)
	{
		Partytrack.CustomEventParameters[name] = value;
	}

	/// <summary>
	/// No level events are registered without the service: 0.
	/// </summary>
	public static int getLevelEventId(int newLevel, int oldLevel)
	{
		return 0;
	}

	public static void sendPayment(string itemName, int itemCount, string currency, double price)
	{
		Partytrack.SentPayments.Add(itemName + "," + itemCount + "," + currency + "," + price);
	}
}
