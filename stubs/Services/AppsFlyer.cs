// Stand-in for the AppsFlyer analytics SDK: records the events sent.
using System.Collections.Generic;

public static class AppsFlyer
{
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> SentEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void sendEvent(string eventName, Dictionary<string, string> eventValues)
	{
		SentEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
	}
}
