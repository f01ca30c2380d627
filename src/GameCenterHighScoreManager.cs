/*
 * Holds one leaderboard entry (alias, player id, score, metadata) and declares a singleton manager
 * that has no members of its own.
 */
using UnityEngine;

public class GlobalScore {
	public string alias;
	public string playerId;
	public int score;
	public string metadata;

	public GlobalScore(string n, string id, int s, string md) {
		alias = n;
		playerId = id;
		score = s;
		metadata = md;
	}
}

public class GameCenterHighScoreManager : SingletonScript<GameCenterHighScoreManager> {
	
}
