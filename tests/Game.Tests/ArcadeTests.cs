using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The Arcade run in the Game scene: near misses score, a crash ends in the end screen with the
	/// run's figures saved, and Ride Again starts a new run.</summary>
	public class ArcadeTests : GameTest
	{
		[Fact]
		public void PassingCloseToACarScoresAndEarnsGasCaps()
		{
			Start("Game");
			Motorcycle bike = Ride();
			int score = bike.Score, caps = GameManager.i.EarnedGasCaps;
			CarBeside(bike, 2f);
			driver.Wait(4f);

			Assert.True(bike.Score > score);
			Assert.True(GameManager.i.EarnedGasCaps >= caps + 3); // 2 units off: 3 caps
			Assert.Equal(bike.Score.ToString(), GameManager.i.scoreUI.scoreText.text);
			Assert.True(bike.Speed > 115f);
		}

		[Fact]
		public void HittingACarEndsTheRunOnTheEndScreenWithItsFiguresSaved()
		{
			Start("Game");
			PlayerPrefs.SetInt("totalmedicalcosts", 5000); // an earlier run's bill
			Motorcycle bike = Ride();
			CarBeside(bike, 0f);
			UntilEndScreen();

			Assert.True(EndGameScreen.i.Visible);
			Assert.True(Logged("ending game: Crashed"));
			int score = bike.Score;
			Assert.Equal(score.ToString("n0") + (score == 1 ? " Close Call" : " Close Calls"), EndGameScreen.i.scoreTextMesh.Text);
			Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
			Assert.Equal(GameManager.i.EarnedGasCaps, PlayerPrefs.GetInt("GasCaps"));
			int medicalCosts = PlayerPrefs.GetInt("totalmedicalcosts");
			Assert.True(medicalCosts >= 15000);
			Assert.Equal(medicalCosts, Prime31.PlayGameServices.Scores("board_total_medical_costs")[0].value); // the lifetime total
			Assert.Equal((int)bike.DistanceTraveled(), PlayerPrefs.GetInt("distanceTraveled"));
			Assert.Equal(1, PlayerPrefs.GetInt("accidents"));

			driver.Wait(1f); // the buttons listen 0.2 s after they unlock
			driver.Run("tap Ride Again Button");
			driver.Wait(4f);
			Assert.False(EndGameScreen.i.Visible);
			Assert.Equal(GameState.Playing, GameManager.i.GameState);
			Assert.Equal(0, MotorcycleManager.i.Player.Score);
			AssertNoExceptions();
		}
	}
}
