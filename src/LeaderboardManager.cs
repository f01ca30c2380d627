using System;
using UnityEngine;
using Prime31;

[Serializable]
public class Leaderboard {
	public string name;
	public string androidID;
	public string macName;

	public Leaderboard(string name, string androidID, string macName) {
		this.name = name;
		this.androidID = androidID;
		this.macName = macName;
	}
}

public class LeaderboardManager : SingletonScript<LeaderboardManager> {
	public Leaderboard[] leaderboards;

	public void ReportScore(long score, string leaderboardName) {
		ReportScore(score, 0, leaderboardName);
	}
	
	public void ReportScore(long score, ulong context, string leaderboardName) {
		Leaderboard leaderboard = GetLeaderboard(leaderboardName);

		#if UNITY_ANDROID
		PlayGameServices.submitScore(leaderboard.androidID, (int)score, string.Empty);
		#elif UNITY_OSX
		#else
		#endif
	}
	
	public void ShowLeaderboard(string name) {
		Leaderboard leaderboard = GetLeaderboard(name);

		#if UNITY_ANDROID
		PlayGameServices.showLeaderboard(leaderboard.androidID);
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
