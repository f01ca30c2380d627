/*
 * Tests rules that other behaviour depends on. The skill test drives a MultiplayerSkillManager on
 * a bare GameObject with EndMatchResult calls and needs no scene. The rider tests start Warning so
 * that CharacterManager.i exists, then check locking, unlock charging and saved selection against
 * PlayerPrefs. The last test scores eight semi trucks from the Game pool one after another.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Rules the jobs rest on: the online skill ladder, who may ride, and the semi truck streak.</summary>
	public class RuleTests : GameTest
	{
		[Fact]
		public void SkillRisesAfterFourEvenWinsFallsAfterFourLossesAndUnevenMatchesCountForNothing()
		{
			var skill = new GameObject("Skill").AddComponent<MultiplayerSkillManager>();
			skill.OpponentSkillLevel = 2;
			skill.EndMatchResult(MultiplayerGameResult.Win); // uneven: not counted
			Assert.Empty(skill.recentResults);

			// With the opponent level equal to the player's 0, results count: Win, Tie, Win leaves
			// the level at 0, and the next Win raises it to 1 and saves it.
			skill.OpponentSkillLevel = 0;
			skill.EndMatchResult(MultiplayerGameResult.Win);
			skill.EndMatchResult(MultiplayerGameResult.Tie);
			skill.EndMatchResult(MultiplayerGameResult.Win);
			Assert.Equal(0, skill.PlayerSkillLevel);
			skill.EndMatchResult(MultiplayerGameResult.Win);
			Assert.Equal(1, skill.PlayerSkillLevel);
			Assert.Equal(1, PlayerPrefs.GetInt("PlayerSkillLevel"));

			skill.OpponentSkillLevel = 1;
			skill.EndMatchResult(MultiplayerGameResult.Win); // the first match at the new level keeps it
			Assert.Equal(1, skill.PlayerSkillLevel);
			// Three losses after that win keep level 1; the fourth loss drops the player back to
			// 0.
			for (int i = 0; i < 3; i++) skill.EndMatchResult(MultiplayerGameResult.Loss);
			Assert.Equal(1, skill.PlayerSkillLevel);
			skill.EndMatchResult(MultiplayerGameResult.Loss);
			Assert.Equal(0, skill.PlayerSkillLevel);
		}

		[Fact]
		public void ALockedRiderCannotBeSelectedAndAnUnlockChargesOnce()
		{
			Start("Warning");
			CharacterManager riders = CharacterManager.i;
			// 5000 caps is enough to pay for the unlock below.
			riders.GiveGasCaps(5000);
			// Rider 1003 is still locked, so SetCharacter refuses it and the selection stays at
			// 1000.
			Assert.False(riders.SetCharacter(1003));
			Assert.Equal(1000, riders.SelectedCharacterID);

			riders.UnlockCharacter(1003);
			// The second unlock of the same rider must not charge again, as the cost check on the
			// next line shows.
			riders.UnlockCharacter(1003);
			Assert.Equal(5000 - riders.CharacterFromID(1003).cost, riders.GasCaps);
			Assert.True(riders.SetCharacter(1003));
			Assert.Equal(1003, PlayerPrefs.GetInt("SelectedCharacterID"));
		}

		[Fact]
		public void ASavedRiderThatNoLongerExistsFallsBackToTheFirstDefaultRider()
		{
			// The test treats 4242 as an ID with no rider, saved before Start so that
			// CharacterManager reads it while loading.
			PlayerPrefs.SetInt("SelectedCharacterID", 4242);
			PlayerPrefs.Save();
			Start("Warning");
			CharacterManager riders = CharacterManager.i;
			Assert.Equal(riders.defaultCharacters[0], riders.SelectedCharacterID);
			Assert.Equal(riders.defaultCharacters[0], riders.PlayerMotorcyclePrefab().characterID);
		}

		[Fact]
		public void EightSemiTrucksPassedInARowEarnTheFleetAchievement()
		{
			Start("Game");
			Ride();
			Scorable[] semis = SpawnManager.i.CarsList.Where(c => c.name.Contains("Semi Truck")).Select(c => c.GetComponent<Scorable>()).Take(8).ToArray();
			// Exactly eight must exist, so the streak below cannot come up short.
			Assert.Equal(8, semis.Length);
			// Scoring them one after another, with nothing else scored between, makes them a row.
			foreach (Scorable semi in semis) semi.Score();
			Assert.Contains("FLEET_FRIENDLY", Prime31.PlayGameServices.UnlockedAchievements);
		}
	}
}
