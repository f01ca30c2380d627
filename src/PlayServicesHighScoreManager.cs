using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class PlayServicesHighScoreManager : SingletonScript<PlayServicesHighScoreManager> {
	private Dictionary<string, List<GPGScore>> globalLeaderboardsDict;
	private Dictionary<string, List<GPGScore>> friendlyLeaderboardsDict;
	private Dictionary<string, GPGScore> playerScoreDict;
	
	private int retrievingScoreboards = -1;
	public static event Action scoresUpdated;

	void OnEnable() {
		GPGManager.loadScoresFailedEvent += loadScoresFailed;
		GPGManager.loadScoresSucceededEvent += loadScoresSucceededEvent;
	}
	
	
	void OnDisable() {
		GPGManager.loadScoresFailedEvent -= loadScoresFailed;
		GPGManager.loadScoresSucceededEvent -= loadScoresSucceededEvent;
	}

	void Awake() {
		globalLeaderboardsDict = new Dictionary<string, List<GPGScore>>();
		friendlyLeaderboardsDict = new Dictionary<string, List<GPGScore>>();
		playerScoreDict = new Dictionary<string, GPGScore>();
	}
	
	public string Alias() {
		#if UNITY_ANDROID
		if (PlayGameServices.getLocalPlayerInfo() == null) return string.Empty;
		return PlayGameServices.getLocalPlayerInfo().name;
		#elif UNITY_OSX
		if (PlayGameServices.getLocalPlayerInfo() == null) return string.Empty;
		return PlayGameServices.getLocalPlayerInfo().name;
		#else
		
		return null;
		#endif
	}
	
	public string PlayerId() {
		#if UNITY_ANDROID
		if (PlayGameServices.getLocalPlayerInfo() == null) return string.Empty;
		return PlayGameServices.getLocalPlayerInfo().playerId;
		#elif UNITY_OSX
		if (PlayGameServices.getLocalPlayerInfo() == null) return string.Empty;
		return PlayGameServices.getLocalPlayerInfo().playerId;
		#else
		
		return null;
		#endif
	}
	
	public void UpdateScores(string[] leaderboardNames) {
		#if UNITY_ANDROID
		retrievingScoreboards = 0;
		StopCoroutine("UpdateScoresHelper");
		StartCoroutine("UpdateScoresHelper", leaderboardNames);
		#elif UNITY_OSX
		retrievingScoreboards = 0;
		StopCoroutine("UpdateScoresHelper");
		StartCoroutine("UpdateScoresHelper", leaderboardNames);
		#else
		
		#endif
	}
	
	private IEnumerator UpdateScoresHelper(string[] leaderboardNames) {
		while (!PlayGameServices.isSignedIn()) { yield return null; }
		foreach(string leaderboardName in leaderboardNames) {
			// The friends' scores are loaded anew, so an improved score replaces the old one.
			friendlyLeaderboardsDict.Remove(leaderboardName);
			PlayGameServices.loadScoresForLeaderboard(leaderboardName, GPGLeaderboardTimeScope.AllTime, true, false); 
			retrievingScoreboards++;
		}
	}

	private void loadScoresSucceededEvent(List<GPGScore> scores) {
		string localId = PlayerId();


		foreach (GPGScore score in scores) {
			string leaderboardId = score.leaderboardId;
			if (!globalLeaderboardsDict.ContainsKey(leaderboardId)) globalLeaderboardsDict[leaderboardId] = new List<GPGScore>();
			if (!friendlyLeaderboardsDict.ContainsKey(leaderboardId)) friendlyLeaderboardsDict[leaderboardId] = new List<GPGScore>();

			if (score.playerId == localId) {
				playerScoreDict[leaderboardId] = score;
			}
			else {
				friendlyLeaderboardsDict[leaderboardId].Add(score);
			}
		}

		retrievingScoreboards--;
		if (scoresUpdated != null && retrievingScoreboards <= 0) {
			scoresUpdated();
			retrievingScoreboards = 0;
		}
	}

	private void loadScoresFailed(string leaderboardId, string error) {
		Debug.Log("loadScoresFailed: " + leaderboardId + " " + error);
		retrievingScoreboards--;
		if (scoresUpdated != null && retrievingScoreboards <= 0) {
			scoresUpdated();
			retrievingScoreboards = 0;
		}
	}

	public List<GPGScore> AllScorers(string leaderboardName, int maxCount) {
		List<GPGScore> friendScores = new List<GPGScore>();
		GPGScore playerScore = null;

		if (friendlyLeaderboardsDict.ContainsKey(leaderboardName)) friendScores = friendlyLeaderboardsDict[leaderboardName];
		if (playerScoreDict.ContainsKey(leaderboardName)) playerScore = playerScoreDict[leaderboardName];

		List<GPGScore> localLeaderboard = ScortedScores(friendScores, playerScore, true, maxCount);

		return localLeaderboard;
	}

	public List<GlobalScore> AllScorersAsGlobalScores(string leaderboardName, int maxCount) {
		List<GPGScore> friendScores = new List<GPGScore>();
		GPGScore playerScore = null;
		
		if (friendlyLeaderboardsDict.ContainsKey(leaderboardName)) friendScores = friendlyLeaderboardsDict[leaderboardName];
		if (playerScoreDict.ContainsKey(leaderboardName)) playerScore = playerScoreDict[leaderboardName];
		
		List<GPGScore> localLeaderboard = ScortedScores(friendScores, playerScore, true, maxCount);

		List<GlobalScore> globalLeaderboard = new List<GlobalScore>();
		foreach (GPGScore score in localLeaderboard) {
			globalLeaderboard.Add(new GlobalScore(score.displayName, score.playerId, (int)score.value, string.Empty));
		}
		return globalLeaderboard;
	}
	 	
	public List<GPGScore> ScortedScores(List<GPGScore> friendScores, GPGScore playerScore, bool includePlayer, int maxCount) {
		string localId = PlayerId();
		List<GPGScore> retval = new List<GPGScore>();

		foreach (GPGScore score in friendScores) {
			if (score.playerId == localId) continue;
			if (retval.Find(a => a.playerId == score.playerId) == null) retval.Add(score);
		}
		if (playerScore != null) retval.Add(playerScore);
		
		retval.Sort((a,b)=>a.value.CompareTo(b.value));
		retval.Reverse();

		if (maxCount != -1) {
			if (retval.Count > maxCount) retval.RemoveRange(maxCount, retval.Count-maxCount);
			if (playerScore != null && includePlayer && !retval.Contains(playerScore)) retval[2] = playerScore;
		}


		return retval;
	}
}
