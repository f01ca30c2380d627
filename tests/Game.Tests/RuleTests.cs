using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Rules the jobs rest on: the online skill ladder and who may ride.</summary>
	public class RuleTests : GameTest
	{
		[Fact]
		public void SkillRisesAfterFourEvenWinsOfFiveAndUnevenMatchesCountForNothing()
		{
			var skill = new GameObject("Skill").AddComponent<MultiplayerSkillManager>();
			skill.OpponentSkillLevel = 2;
			skill.EndMatchResult(MultiplayerGameResult.Win); // uneven: not counted
			Assert.Empty(skill.recentResults);

			skill.OpponentSkillLevel = 0;
			skill.EndMatchResult(MultiplayerGameResult.Win);
			skill.EndMatchResult(MultiplayerGameResult.Tie);
			skill.EndMatchResult(MultiplayerGameResult.Win);
			Assert.Equal(0, skill.PlayerSkillLevel);
			skill.EndMatchResult(MultiplayerGameResult.Win);
			Assert.Equal(1, skill.PlayerSkillLevel);
			Assert.Equal(1, PlayerPrefs.GetInt("PlayerSkillLevel"));
		}

		[Fact]
		public void ALockedRiderCannotBeSelectedAndAnUnlockChargesOnce()
		{
			Start("Warning");
			CharacterManager riders = CharacterManager.i;
			riders.GiveGasCaps(5000);
			Assert.False(riders.SetCharacter(1003));
			Assert.Equal(1000, riders.SelectedCharacterID);

			riders.UnlockCharacter(1003);
			riders.UnlockCharacter(1003);
			Assert.Equal(5000 - riders.CharacterFromID(1003).cost, riders.GasCaps);
			Assert.True(riders.SetCharacter(1003));
			Assert.Equal(1003, PlayerPrefs.GetInt("SelectedCharacterID"));
		}
	}
}
