// Stand-in for Prime31's Play Game Services plug-in (sign-in, leaderboards, achievements): one
// local player (Plugins.StandIns: PLAYER_ID / PLAYER_NAME) signs in on the next frame, silently too
// unless PLAYER_SIGNED_OUT=1; reported scores (best per leaderboard and player) are kept in
// Leaderboards.txt next to the PlayerPrefs, as the service keeps them for later starts and other
// players, and loaded back sorted; achievements are kept in memory. Toasts and the leaderboard
// screens are only logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Plugins;
using UnityEngine;

namespace Prime31
{
	public enum GPGLeaderboardTimeScope { Today = 1, ThisWeek = 2, AllTime = 3 }

	public class GPGPlayerInfo
	{
		public string playerId;
		public string name;
	}

	public class GPGScore
	{
		public string leaderboardId;
		public string playerId;
		public string displayName;
		public long value;
	}

	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action<List<GPGScore>> loadScoresSucceededEvent;
		public static event Action<string, string> loadScoresFailedEvent;

		internal static void AuthenticationSucceeded(string playerId) { authenticationSucceededEvent?.Invoke(playerId); }
		internal static void AuthenticationFailed(string error) { authenticationFailedEvent?.Invoke(error); }
		internal static void LoadScoresSucceeded(List<GPGScore> scores) { loadScoresSucceededEvent?.Invoke(scores); }
		internal static void LoadScoresFailed(string leaderboardId, string error) { loadScoresFailedEvent?.Invoke(leaderboardId, error); }
		internal static void ResetStandIn()
		{
			authenticationSucceededEvent = null; authenticationFailedEvent = null;
			loadScoresSucceededEvent = null; loadScoresFailedEvent = null;
		}
	}

	public static class PlayGameServices
	{
		static bool signedIn, loaded;
		// leaderboard id -> player id -> best score
		static readonly Dictionary<string, Dictionary<string, GPGScore>> boards = new Dictionary<string, Dictionary<string, GPGScore>>();

		public static readonly HashSet<string> UnlockedAchievements = new HashSet<string>();
		public static readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();

		public static void authenticate()
		{
			StandIns.Post(() =>
			{
				signedIn = true;
				Debug.Log("PlayGameServices: signed in as " + StandIns.PlayerName + " (" + StandIns.PlayerId + ")");
				GPGManager.AuthenticationSucceeded(StandIns.PlayerId);
			});
		}

		// The device's player signs in silently, unless they never signed in on it (PLAYER_SIGNED_OUT=1):
		// then only authenticate, the sign-in screen, signs them in.
		public static void attemptSilentAuthentication()
		{
			if (StandIns.Env("PLAYER_SIGNED_OUT", "0") != "1") authenticate();
			else StandIns.Post(() => GPGManager.AuthenticationFailed("not signed in on this device"));
		}

		public static bool isSignedIn() { return signedIn; }

		public static GPGPlayerInfo getLocalPlayerInfo()
		{
			return signedIn ? new GPGPlayerInfo { playerId = StandIns.PlayerId, name = StandIns.PlayerName } : null;
		}

		public static string getLaunchInvitation() { return null; }

		/// <summary>
		/// Placement and offset are ignored, and no toast is ever shown.
		/// </summary>
		public static void setAchievementToastSettings(GPGToastPlacement placement, int offset) { }
		public static void setWelcomeBackToastSettings(GPGToastPlacement placement, int offset) { }

		public static void showLeaderboards() { Debug.Log("PlayGameServices: show leaderboards"); }
		public static void showLeaderboard(string leaderboardId) { Debug.Log("PlayGameServices: show leaderboard " + leaderboardId); }

		public static void submitScore(string leaderboardId, long score, string scoreTag = "")
		{
			if (!signedIn) { Debug.Log("PlayGameServices: not signed in, score " + score + " for " + leaderboardId + " dropped"); return; }
			string id = StandIns.PlayerId;
			Debug.Log("PlayGameServices: score " + score + " submitted to " + leaderboardId);
			if (Board(leaderboardId).TryGetValue(id, out var best) && best.value >= score) return;
			Board(leaderboardId)[id] = new GPGScore { leaderboardId = leaderboardId, playerId = id, displayName = StandIns.PlayerName, value = score };
			var lines = new List<string>();
			foreach (var b in boards.Values)
				foreach (var s in b.Values) lines.Add(s.leaderboardId + "\t" + s.playerId + "\t" + s.value.ToString(CultureInfo.InvariantCulture) + "\t" + Uri.EscapeDataString(s.displayName));
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "Leaderboards.txt"); } }

		// A leaderboard's scores by player, after the kept boards are read on first use.
		static Dictionary<string, GPGScore> Board(string leaderboardId)
		{
			if (!loaded && (loaded = true) && File.Exists(FilePath))
				foreach (string[] p in Array.ConvertAll(File.ReadAllLines(FilePath), l => l.Split('\t')))
					if (p.Length == 4)
						Board(p[0])[p[1]] = new GPGScore { leaderboardId = p[0], playerId = p[1], value = long.Parse(p[2], CultureInfo.InvariantCulture), displayName = Uri.UnescapeDataString(p[3]) };
			if (!boards.TryGetValue(leaderboardId, out var board)) boards[leaderboardId] = board = new Dictionary<string, GPGScore>();
			return board;
		}

		// The kept scores of a leaderboard, best first.
		public static List<GPGScore> Scores(string leaderboardId)
		{
			var list = new List<GPGScore>();
			foreach (var s in Board(leaderboardId).Values)
				list.Add(new GPGScore { leaderboardId = s.leaderboardId, playerId = s.playerId, displayName = s.displayName, value = s.value });
			list.Sort((a, b) => b.value.CompareTo(a.value));
			return list;
		}

		/// <summary>
		/// The time scope, isSocial and personalWindow are ignored, so every kept score of the
		/// board comes back best first, whereas Play Games filters scores by time span and by
		/// public or social collection.
		/// </summary>
		public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
		{
			StandIns.Post(() =>
			{
				if (!signedIn) GPGManager.LoadScoresFailed(leaderboardId, "not signed in");
				else GPGManager.LoadScoresSucceeded(Scores(leaderboardId));
			});
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification = true)
		{
			if (!signedIn) { Debug.Log("PlayGameServices: not signed in, achievement " + achievementId + " dropped"); return; }
			// No completion notification is shown, whatever showsCompletionNotification says.
			if (UnlockedAchievements.Add(achievementId)) Debug.Log("PlayGameServices: achievement unlocked " + achievementId);
		}

		public static void incrementAchievement(string achievementId, int numSteps)
		{
			if (!signedIn) { Debug.Log("PlayGameServices: not signed in, achievement " + achievementId + " dropped"); return; }
			// Steps add up without limit and never unlock the achievement, whereas a Play Games
			// incremental achievement stops at its total steps and unlocks when it reaches them.
			AchievementSteps.TryGetValue(achievementId, out int steps);
			AchievementSteps[achievementId] = steps + numSteps;
			Debug.Log("PlayGameServices: achievement " + achievementId + " at " + (steps + numSteps) + " steps");
		}

		internal static void ResetStandIn()
		{
			signedIn = loaded = false;
			boards.Clear();
			UnlockedAchievements.Clear();
			AchievementSteps.Clear();
			GPGManager.ResetStandIn();
		}
	}
}
