using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Missions in Arcade runs: the current one shows at the start, completes in a run with its
	/// reward and the next level saved, and after the last mission play loops to loopStartingOnMissionNum.</summary>
	public class MissionTests : GameTest
	{
		static bool Shown(Func<ChallengeItem, UIText> part, string text)
		{
			return Array.Exists(ChallengesUI.i.challenges, c => part(c).Text == text && part(c).GetComponent<Renderer>().enabled);
		}

		[Fact]
		public void CompletingTheMissionInARunEarnsItsRewardAndSavesTheNextLevel()
		{
			Start("Game");
			Mission first = MissionManager.i.missions[0];
			Motorcycle bike = Ride();
			driver.Wait(1f); // the banner slides in as the run starts
			Assert.Same(first, MissionManager.i.CurrentMission);
			Assert.True(Shown(c => c.text, first.description));
			void Car(float x) // a broken-down car ahead, its centre X from the bike's
			{
				int index = SpawnManager.i.CarsList.FindIndex(c => !c.IsAlive() && !c.IsReserved());
				SpawnManager.i.SpawnObject((int)SpawnType.Car, index, 0, bike.transform.position.x + x - SpawnManager.i.LaneNumberToPosition(0), 30f, 30f);
			}
			while (!MissionManager.i.CompletedMission && bike.IsAlive) // close calls
			{
				int score = bike.Score;
				Car(3f);
				for (int f = 0; f < 300 && bike.Score == score; f++) driver.Frame();
			}
			Assert.True(Logged("Completed mission: " + first.objectiveType));
			Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
			int caps = GameManager.i.EarnedGasCaps;
			for (int f = 0; f < 300 && !Shown(c => c.earnedGasCapsText, "+" + first.reward); f++) driver.Frame(); // the completed panel, then "+reward"
			Assert.True(Shown(c => c.earnedGasCapsText, "+" + first.reward));
			Assert.True(GameManager.i.EarnedGasCaps >= caps + first.reward);

			Car(0f); // the crash, the end screen with the caps saved, and the next run
			UntilEndScreen();
			Assert.Equal(GameManager.i.EarnedGasCaps, PlayerPrefs.GetInt("GasCaps"));
			driver.Wait(1f);
			driver.Run("tap Ride Again Button");
			Ride();
			driver.Wait(1f);
			Assert.Same(MissionManager.i.missions[1], MissionManager.i.CurrentMission);
			Assert.True(Shown(c => c.text, MissionManager.i.missions[1].description));
		}

		[Fact]
		public void AfterTheLastMissionTheLevelLoops()
		{
			Start("Game");
			int last = MissionManager.i.missions.Length;
			driver.Run("pref CurrentLevel " + last);
			driver.Run("load Game");
			Ride();
			Mission mission = MissionManager.i.CurrentMission;
			Assert.Same(MissionManager.i.missions[last - 1], mission);
			MissionManager.i.LogEvent(mission.objectiveType, mission.targetScore, false);
			Assert.Equal(MissionManager.i.loopStartingOnMissionNum, PlayerPrefs.GetInt("CurrentLevel"));
			driver.Run("load Game");
			Ride();
			Assert.Same(MissionManager.i.missions[MissionManager.i.loopStartingOnMissionNum - 1], MissionManager.i.CurrentMission);
		}
	}
}
