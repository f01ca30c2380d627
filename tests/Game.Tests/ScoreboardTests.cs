using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The end screen's scoreboard: the local top scores with name entry, and the online board
	/// after the sign-in prompt.</summary>
	public class ScoreboardTests : GameTest
	{
		Scoreboard Board { get { return UnityEngine.Object.FindObjectOfType<Scoreboard>(); } }

		/// <summary>Rides until the bike is the player's, passes PASSES cars close, then hits one and waits for the end screen.</summary>
		int RideAndCrash(int passes)
		{
			Motorcycle bike = Ride();
			for (int i = 0; i <= passes; i++)
			{
				CarBeside(bike, i < passes ? 2f : 0f);
				if (i < passes) driver.Wait(4f);
			}
			int score = bike.Score;
			UntilEndScreen();
			driver.Wait(1f);
			return score;
		}

		static bool Shown(UIText t) { return t.GetComponent<Renderer>().enabled; }

		[Fact]
		public void TheLocalBoardListsRunsHighestFirstAndKeepsTheNameTypedOnTheNewest()
		{
			Start("Game");
			int[] scores = new[] { 1, 3, 2 }.Select((passes, run) =>
			{
				if (run > 0) driver.Run("tap Ride Again Button");
				return RideAndCrash(passes);
			}).ToArray();
			Assert.Equal(3, scores.Distinct().Count());

			driver.Run("tap Scoreboard Next Button");
			driver.Wait(0.5f);
			Assert.Equal("Local Scores", Board.titleText.Text);
			int[] sorted = scores.OrderByDescending(s => s).ToArray();
			Texture icon = CharacterManager.i.IconTexture(CharacterManager.i.SelectedCharacterID);
			for (int i = 0; i < 3; i++)
			{
				Score row = Board.scoreEntries[i];
				Assert.Equal(sorted[i].ToString("n0"), row.score.Text);
				Assert.Equal("Speed Junkie", row.playerName.Text); // LocalHighScoreManager's default name
				Assert.Same(icon, row.icon.material.mainTexture);
				Assert.Equal(sorted[i] == scores[2] ? Board.playerColor : Color.white, row.score.GetComponent<Renderer>().material.color);
			}

			// The newest row opens the keyboard; the name is cut to 15 letters and saved.
			int newest = Array.IndexOf(sorted, scores[2]);
			driver.Run("tap Scoreboard/Score " + (newest + 1) + "/Name");
			driver.Run("type Ghost Rider of Route 66");
			driver.Wait(0.2f);
			Assert.Equal("Ghost Rider of ", Board.scoreEntries[newest].playerName.Text);

			// A restart reads the scores back with the typed name.
			driver.Stop();
			Start("Game");
			Assert.Equal("Ghost Rider of ", LocalHighScoreManager.i.LocalScoresDict["CLOSE_CALLS"][newest].name);
			AssertNoExceptions();
		}

		[Fact]
		public void SigningInFromThePromptFillsTheOnlineBoardSortedWithThePlayersRowColoured()
		{
			try
			{
				// Earlier starts on this device by the player and two others put scores on the service.
				foreach (var (id, name, score) in new[] { ("player1", "Player", 7), ("rival", "Rival With A Long Name", 40), ("friend", "Friend", 3) })
				{
					Environment.SetEnvironmentVariable("PLAYER_ID", id);
					Environment.SetEnvironmentVariable("PLAYER_NAME", name);
					Start("Game");
					driver.Wait(0.5f);
					LeaderboardManager.i.ReportScore(score, "CLOSE_CALLS");
				}

				Environment.SetEnvironmentVariable("PLAYER_ID", null);
				Environment.SetEnvironmentVariable("PLAYER_NAME", null);
				Environment.SetEnvironmentVariable("PLAYER_SIGNED_OUT", "1");
				Start("Game");
				RideAndCrash(0);
				Assert.Equal("Arcade All Time", Board.titleText.Text);
				Assert.True(Board.signInToOK.GetComponent<Renderer>().enabled);
				Assert.False(Shown(Board.scoreEntries[0].score));

				driver.Run("tap Sign In");
				driver.Wait(0.5f);
				Assert.False(Board.signInToOK.GetComponent<Renderer>().enabled);
				Score[] rows = Board.scoreEntries;
				Assert.Equal(new[] { "Rival With A Lo", "Player", "Friend" }, rows.Select(r => r.playerName.Text));
				Assert.Equal(new[] { "40", "7", "3" }, rows.Select(r => r.score.Text));
				Assert.Equal(new[] { Color.white, Board.playerColor, Color.white }, rows.Select(r => r.playerName.GetComponent<Renderer>().material.color));
				Assert.All(rows, r => Assert.True(Shown(r.score)));

				// The rival betters their score elsewhere; the next end screen shows it in place of the old one.
				Environment.SetEnvironmentVariable("PLAYER_ID", "rival");
				LeaderboardManager.i.ReportScore(60, "CLOSE_CALLS");
				Environment.SetEnvironmentVariable("PLAYER_ID", null);
				driver.Run("tap Ride Again Button");
				RideAndCrash(0);
				Assert.Equal(new[] { "60", "7", "3" }, Board.scoreEntries.Select(r => r.score.Text));
			}
			finally
			{
				foreach (string v in new[] { "PLAYER_ID", "PLAYER_NAME", "PLAYER_SIGNED_OUT" }) Environment.SetEnvironmentVariable(v, null);
			}
		}
	}
}
