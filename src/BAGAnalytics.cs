/*
 * Sends named events to Flurry, through the Prime31 plugin, and to Unity Analytics, logging each
 * one through Debugx first. Screen tracking only logs. Start opens a Flurry session when the
 * component starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class BAGAnalytics : MonoBehaviour {

	private string flurryiOSKey = "YOUR_FLURRY_IOS_KEY";
	private string flurryAndroidKey = "YOUR_FLURRY_ANDROID_KEY";
	private string flurryAmazonKey = "YOUR_FLURRY_AMAZON_KEY";

	private void Start() {
		Prime31.FlurryAnalytics.startSession(flurryAndroidKey, false);
	}

	public static void TrackEvent(string name) {
		Debugx.Log("tracking " + name);
		Prime31.FlurryAnalytics.logEvent(name, false);
		UnityEngine.Analytics.Analytics.CustomEvent(name, null);
	}

	public static void TrackEvent(string name, Dictionary<string, string> metaDict) {
		Debugx.Log("tracking " + name);
		Prime31.FlurryAnalytics.logEvent(name, metaDict, false);
		// Unity Analytics takes object-valued parameters, so the string metadata is copied pair by
		// pair into a new dictionary.
		Dictionary<string, object> notAStupidDict = new Dictionary<string, object>();
		foreach(KeyValuePair<string, string> pair in metaDict) notAStupidDict[pair.Key] = pair.Value;
		UnityEngine.Analytics.Analytics.CustomEvent(name, notAStupidDict);
	}

	public static void TrackScreen(string name) {
		Debugx.Log("tracking " + name + " screen");
	}

}
