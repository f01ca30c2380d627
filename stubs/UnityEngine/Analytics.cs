// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics.CustomEvent): each custom event
// (name and a copy of its data) is recorded and logged; nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, eventData == null ? null : new Dictionary<string, object>(eventData)));
			Debug.Log("Analytics: " + customEventName);
		}
	}
}
