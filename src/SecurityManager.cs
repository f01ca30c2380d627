/*
 * Holds a list of allowed address prefixes and a helper that lower-cases a string and reports
 * whether it starts with any of them.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SecurityManager : MonoBehaviour {
	public string[] allowed = {
		"http://studio.example",
		"http://www.studio.example",
		"http://studiogames.example",
		"http://www.studiogames.example",
		"http://gameapp.example",
		"http://www.gameapp.example",
		"https://build.cloud.unity3d.com"
	};

	private void Start() {
		if (Application.isEditor) return;
	}

	private static bool StringBeginsWithAny(string str, string[] arr) {
		str = str.ToLower();
		foreach(string test in arr) if (str.StartsWith(test)) return true;
		return false;
	}
}
