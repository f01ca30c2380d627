/*
 * Keeps the top three scores for each leaderboard on the device, stored through PlayerPrefsx.
 * Awake loads them. ReportScore inserts a score and rewrites the stored slots. UpdateScoreName
 * renames an entry and saves that name as the default. The last reported score and its leaderboard
 * are held until the next level load, and a flag records whether that score entered the table.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LocalScore {
	public string name;
	public int score;
	public string metadata;

	public LocalScore() {
		
	}

	public LocalScore(string n, int s, string md) {
		name = n;
		score = s;
		metadata = md;
	}
}

public class LocalHighScoreManager : SingletonScript<LocalHighScoreManager> {
	private Dictionary<string, List<LocalScore>> localScoresDict;
	public string defaultName = "Speed Junkie";
	public string[] leaderboardNames = {
		"CLOSE_CALLS",
		"CLOSE_CALLS_FUGITIVE"
	};

	private LocalScore mostRecentScore;
	public LocalScore MostRecentScore {
		get {return mostRecentScore;}
	}

	private string mostRecentScoreLeaderboard;
	public string MostRecentScoreLeaderboard {
		get { return mostRecentScoreLeaderboard; }
	}

	public Dictionary<string, List<LocalScore>> LocalScoresDict {
		get {return localScoresDict;}
	}

	void Awake() {
		localScoresDict = new Dictionary<string, List<LocalScore>>();
		for (int j = 0; j < leaderboardNames.Length; j++) {
			localScoresDict[leaderboardNames[j]] = new List<LocalScore>();
			for (int i = 0; i < 3; i++) {
				// Keys join the prefix, the leaderboard name, the slot index and a field suffix,
				// e.g. "LocalScore-CLOSE_CALLS1Name". All three slots are checked, so a missing
				// slot is skipped rather than ending the load.
				if (PlayerPrefsx.HasKey("LocalScore-" + leaderboardNames[j] + i.ToString() + "Name")) {
					LocalScore score = new LocalScore();
					score.name = PlayerPrefsx.GetStringSimple("LocalScore-" + leaderboardNames[j] + i.ToString() + "Name", string.Empty);
					score.score = PlayerPrefsx.GetIntSimple("LocalScore-" + leaderboardNames[j] + i.ToString() + "Score", 0);

					if (PlayerPrefsx.HasKey("LocalScore-" + leaderboardNames[j] + i.ToString() + "Metadata")) {
						score.metadata = PlayerPrefsx.GetStringSimple("LocalScore-" + leaderboardNames[j] + i.ToString() + "Metadata", string.Empty);
					}
					localScoresDict[leaderboardNames[j]].Add(score);
				}
			}
		}

		if (PlayerPrefsx.HasKey("DefaultName")) {
			defaultName = PlayerPrefsx.GetStringSimple("DefaultName", string.Empty);
		}
	}

	/// <summary>
	/// Writes each slot the list holds; stored slots beyond the list's length are not touched.
	/// </summary>
	private void SaveScores() {
		for (int j = 0; j < leaderboardNames.Length; j++) {
			string leaderboardName = leaderboardNames[j];
			List<LocalScore> scoreList = localScoresDict[leaderboardName];
			for (int i = 0; i < scoreList.Count; i++) {
				PlayerPrefsx.SetStringSimple("LocalScore-" + leaderboardName + i.ToString() + "Name", scoreList[i].name);
				PlayerPrefsx.SetIntSimple("LocalScore-" + leaderboardName + i.ToString() + "Score", scoreList[i].score);
				PlayerPrefsx.SetStringSimple("LocalScore-" + leaderboardName + i.ToString() + "Metadata", scoreList[i].metadata);
			}
		}
	}

	public void ReportScore(string name, int score, string metadata, string leaderboardName) {
		ReportScore(new LocalScore(name, score, metadata), leaderboardName);
	}

	public void ReportScore(LocalScore score, string leaderboardName) {
		// Indexing the dictionary throws if leaderboardName was not among leaderboardNames at
		// Awake.
		List<LocalScore> scoreList = localScoresDict[leaderboardName];
		lastScoreWasHighScore = false;

		// A score equal to one already listed is not inserted and leaves the high-score flag
		// false.
		LocalScore found = scoreList.Find(a => a.score == score.score);
		if (found == null)
		{
			// Rejected only when the table is full and the score is below third place. With 900,
			// 500, 200, a 300 goes in, the list sorts to 900, 500, 300, 200 and is trimmed to
			// three; a 150 is rejected.
			if ((scoreList.Count == 3 && score.score < scoreList[scoreList.Count-1].score) == false)
			{
				scoreList.Add(score);
				// An ascending sort followed by Reverse leaves the list in descending order.
				scoreList.Sort((a,b)=>a.score.CompareTo(b.score));
				scoreList.Reverse();
				if (scoreList.Count > 3) {
					scoreList.RemoveRange(3, scoreList.Count-3);
				}

				lastScoreWasHighScore = true;
				localScoresDict[leaderboardName] = scoreList;
				SaveScores();
			}
		}

		mostRecentScore = score;
		mostRecentScoreLeaderboard = leaderboardName;
	}

	private bool lastScoreWasHighScore;
	public bool LastScoreWasHighScore() { return lastScoreWasHighScore; }

	public void UpdateScoreName(string name, int score, string leaderboardName) {
		List<LocalScore> scoreList = localScoresDict[leaderboardName];

		// Matches on score value alone. ReportScore keeps scores unique in each list, so at most
		// one entry can match.
		LocalScore ls = scoreList.Find(a => a.score == score);
		if (ls == null) {
			Debug.Log("Didn't find match for score: " + score + " " + leaderboardName);
			return;
		}

		for (int i = 0; i < scoreList.Count; i++) {
			if (scoreList[i].score == score) {
				scoreList[i].name = name;
				localScoresDict[leaderboardName] = scoreList;
				defaultName = name;
				PlayerPrefsx.SetStringSimple("DefaultName", defaultName);
				SaveScores();
				return;
			}
		}
	}

	/// <summary>
	/// Clears the last reported score on each level load, so it is only seen in the level where it
	/// was reported.
	/// </summary>
	public override void OnLevelWasLoaded() {
		base.OnLevelWasLoaded();
		mostRecentScore = null;
		mostRecentScoreLeaderboard = string.Empty;
	}
}
