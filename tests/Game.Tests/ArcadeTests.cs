/*
 * Runs the Game scene frame by frame through GameTest's helpers. Ride waits for the player's bike,
 * CarBeside parks a car at a chosen sideways offset from it, and UntilEndScreen waits for the end
 * screen's buttons. An offset of 2 units gives a close call and an offset of 0 gives a crash. Each
 * test then checks the outcome on game objects, UI text and PlayerPrefs, which start empty with
 * the random seed set to 1 by GameTest's constructor.
 */
using System.Linq;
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
			// Two units to the side is near enough to score without a hit, and the 4 s wait covers
			// the ride up to the car.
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
			// The n0 format adds the current culture's digit-group separators, so 1234 reads
			// "1,234 Close Calls" in English and 1 reads "1 Close Call".
			Assert.Equal(score.ToString("n0") + (score == 1 ? " Close Call" : " Close Calls"), EndGameScreen.i.scoreTextMesh.Text);
			Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
			Assert.Equal(GameManager.i.EarnedGasCaps, PlayerPrefs.GetInt("GasCaps"));
			int medicalCosts = PlayerPrefs.GetInt("totalmedicalcosts");
			// Starting from the 5000 set above, the total must have grown by at least 10000 with
			// this crash.
			Assert.True(medicalCosts >= 15000);
			Assert.Equal(medicalCosts, Prime31.PlayGameServices.Scores("board_total_medical_costs")[0].value); // the lifetime total
			Assert.Equal((int)bike.DistanceTraveled(), PlayerPrefs.GetInt("distanceTraveled"));
			Assert.Equal(1, PlayerPrefs.GetInt("accidents"));
			Assert.InRange(bike.RiderRagdoll.TimeInAir, 0f, 10f); // seconds in the air, not frames
			Vector3 splat = BloodManager.i.bloodPrefab.transform.localScale;
			// No splat may be wider than the prefab by more than 0.2, and the extra 0.0001 absorbs
			// float rounding.
			Assert.All(Object.FindObjectsOfType<BloodSplat>(), b => Assert.True(b.transform.localScale.x <= splat.x + 0.2001f));

			driver.Wait(1f); // the buttons listen 0.2 s after they unlock
			driver.Run("tap Ride Again Button");
			driver.Wait(4f);
			Assert.False(EndGameScreen.i.Visible);
			Assert.Equal(GameState.Playing, GameManager.i.GameState);
			Assert.Equal(0, MotorcycleManager.i.Player.Score);
			AssertNoExceptions();
		}

		[Fact]
		public void ATapDuringTheBillEndsTheRunWithoutRecordingItTwice()
		{
			Start("Game");
			CarBeside(Ride(), 0f);
			// Runs up to 3000 frames until the crash's accident count is saved, then records caps
			// and distance so the tap's effect on them can be compared.
			for (int i = 0; i < 3000 && PlayerPrefs.GetInt("accidents") == 0; i++) driver.Frame();
			int caps = PlayerPrefs.GetInt("GasCaps"), distance = PlayerPrefs.GetInt("distanceTraveled");
			TapScreen();
			UntilEndScreen();

			Assert.True(EndGameScreen.i.Visible);
			Assert.Equal(1, PlayerPrefs.GetInt("accidents"));
			Assert.Equal(caps, PlayerPrefs.GetInt("GasCaps"));
			Assert.Equal(distance, PlayerPrefs.GetInt("distanceTraveled"));
		}

		[Fact]
		public void TheSpeedometerAndBoostsSlideBackToTheirPlaceAfterAnAnimatedHide()
		{
			Start("Game");
			Ride();
			driver.Wait(1.5f);
			Component[] hud = { GameManager.i.speedometerUI, GameManager.i.boostsUI };
			Vector3[] home = hud.Select(c => c.transform.position).ToArray();
			GameManager.i.speedometerUI.Hide(false);
			GameManager.i.boostsUI.Hide(false);
			driver.Wait(1.5f);
			GameManager.i.speedometerUI.Show();
			GameManager.i.boostsUI.Show();
			driver.Wait(1.5f);
			Assert.Equal(home, hud.Select(c => c.transform.position));
		}

		[Fact]
		public void TheRagdollsSlideSoundLoopsAgainOnTheNextGroundContact()
		{
			Start("Game");
			Motorcycle bike = Ride();
			CarBeside(bike, 0f);
			for (int i = 0; i < 900 && bike.IsAlive; i++) driver.Frame();
			driver.Wait(6f); // the rider lies still, before the bill
			Ragdoll ragdoll = bike.RiderRagdoll;
			AudioSource slide = ragdoll.bodyRenderer.GetComponent<AudioSource>();
			// Two rounds: each first waits half a second without ground contact so the loop stops,
			// then a ground hit must start the sliding clip again.
			for (int contact = 0; contact < 2; contact++)
			{
				driver.Wait(0.5f); // 0.3 s without ground contact stops the loop
				ragdoll.Hit(Globals.LayerGround, null, 0f);
				Assert.True(slide.isPlaying);
				Assert.Same(RagdollManager.i.slidingClip, slide.clip);
			}
		}
	}
}
