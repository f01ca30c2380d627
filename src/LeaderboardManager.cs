using System;
using UnityEngine;
using Prime31;

[Serializable]
public class Leaderboard {
	public string name;
	public string androidID;
	public string macName;

	public Leaderboard(string n, string a, string m) {
		name = n;
		androidID = a;
		macName = m;
	}
}

public class LeaderboardManager : SingletonScript<LeaderboardManager> {
	public Leaderboard[] leaderboards;

	public void ReportScore(long score, string leaderboardName) {
		ReportScore(score, 0, leaderboardName);
	}
	
	public void ReportScore(long score, ulong context, string leaderboardName) {
		Leaderboard l = GetLeaderboard(leaderboardName);

		#if UNITY_ANDROID
		PlayGameServices.submitScore(l.androidID, (int)score, string.Empty);
		#elif UNITY_OSX
		#else
		#endif
	}
	
	public void ShowLeaderboard(string name) {
		Leaderboard l = GetLeaderboard(name);

		#if UNITY_ANDROID
		PlayGameServices.showLeaderboard(l.androidID);
		#elif UNITY_OSX
		#else
		#endif
	}
	
	public Leaderboard GetLeaderboard(string name) {
		for (int i = 0; i < leaderboards.Length; i++) {
			if (leaderboards[i].name == name) return leaderboards[i];
		}
		Debug.Log("Leaderboard not found: " + name);
		return null;
	}
}
