// Stand-in for Prime31's Flurry Analytics plug-in: the session key and every logged event (name
// and a copy of its parameters) are recorded and logged; nothing is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public static string SessionApiKey { get; private set; }
		public static readonly List<KeyValuePair<string, Dictionary<string, string>>> LoggedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

		public static void startSession(string apiKey, bool enableCrashReporting)
		{
			SessionApiKey = apiKey;
			Debug.Log("Flurry: session started");
		}

		public static void logEvent(string eventName, bool isTimed) { logEvent(eventName, null, isTimed); }

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
		{
			var copy = parameters == null ? null : new Dictionary<string, string>(parameters);
			LoggedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, copy));
			var parts = new List<string>();
			if (copy != null) foreach (var p in copy) parts.Add(p.Key + "=" + p.Value);
			Debug.Log("Flurry: " + eventName + (parts.Count > 0 ? " {" + string.Join(", ", parts) + "}" : ""));
		}

		internal static void ResetStandIn()
		{
			SessionApiKey = null;
			LoggedEvents.Clear();
		}
	}
}
