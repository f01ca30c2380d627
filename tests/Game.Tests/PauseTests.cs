/*
 * Checks pause and resume, leaving and returning to the app, and the camera button in the Game
 * scene. Each test starts the scene, takes the player's bike from Ride, then sends driver commands
 * such as key, tap, background and foreground. It then asserts on GameManager.i.Paused,
 * Time.timeScale and which UIButtons are visible. While paused, timeScale must be exactly 0.001;
 * after resume it must equal the value read before pausing.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The in-run controls of the Game scene: pause and resume, and the camera view button.</summary>
	public class PauseTests : GameTest
	{
		[Fact]
		public void EscapePausesWithThePauseScreenAndResumeGoesOnAtTheSameSpeed()
		{
			Start("Game");
			Motorcycle bike = Ride();
			driver.Wait(5f); // the mission banner of the start has gone
			// The scale and speed from before the pause are kept so that resume is checked against
			// them, not against fixed numbers.
			float scale = Time.timeScale, speed = bike.Speed;
			driver.Run("key Escape 0.1");
			Assert.True(GameManager.i.Paused);
			Assert.Equal(0.001f, Time.timeScale);
			float z = bike.transform.position.z;
			driver.Wait(2f);
			// z was read after pausing, so these bounds of plus or minus 0.5 units allow only a
			// small drift over two seconds of waiting.
			Assert.InRange(bike.transform.position.z - z, -0.5f, 0.5f); // time nearly stops
			Assert.True(UIButton.Find("Resume Button").Visible && UIButton.Find("Tutorial Button").Visible);
			Assert.False(UIButton.Find("Camera Button").Visible || UIButton.Find("Back Button").Visible);
			Assert.Equal(CharacterManager.i.GasCaps.ToString("n0"), PauseScreen.i.gasCapCount.text);
			Assert.Contains(ChallengesUI.i.challenges, c => c.text.Text == MissionManager.i.CurrentMission.description && c.text.GetComponent<Renderer>().enabled);

			driver.Run("tap Resume Button");
			driver.Frame(); // PauseHelper sees the flag cleared
			Assert.False(GameManager.i.Paused);
			Assert.Equal(scale, Time.timeScale);
			Assert.False(UIButton.Find("Resume Button").Visible);
			// The speed must come back within 1 unit either way of the speed read before the
			// pause.
			Assert.InRange(bike.Speed, speed - 1f, speed + 1f);
			driver.Wait(1f);
			// z is the position from the paused moment, so more than 10 units after one second
			// shows that the bike is moving at speed again.
			Assert.True(bike.transform.position.z - z > 10f);
		}

		[Fact]
		public void TheAppGoingToTheBackgroundAndBackLeavesTheRunPaused()
		{
			Start("Game");
			Ride();
			driver.Run("background");
			driver.Run("foreground");
			// One frame after foreground comes back lets the pause take effect before the asserts.
			driver.Frame();
			Assert.True(GameManager.i.Paused);
			Assert.Equal(0.001f, Time.timeScale);
			Assert.True(UIButton.Find("Resume Button").Visible);
		}

		[Fact]
		public void TheCameraButtonStepsFirstPersonThirdBirdseyeAndHidesTheRiderInFirstPerson()
		{
			Start("Game");
			Motorcycle bike = Ride();
			driver.Wait(0.5f);
			// Birdseye is the starting view, and each tap steps First, Third and then back to
			// Birdseye.
			Assert.Equal(CameraType.Birdseye, GameCamera.i.CameraType);
			driver.Run("tap Camera Button");
			Assert.Equal(CameraType.First, GameCamera.i.CameraType);
			Assert.False(bike.BikerRenderer.enabled);
			driver.Run("tap Camera Button");
			Assert.Equal(CameraType.Third, GameCamera.i.CameraType);
			Assert.True(bike.BikerRenderer.enabled);
			driver.Run("tap Camera Button");
			Assert.Equal(CameraType.Birdseye, GameCamera.i.CameraType);
			// After three taps the view is back at the start, and the preference holds the enum's
			// integer value.
			Assert.Equal((int)CameraType.Birdseye, PlayerPrefs.GetInt("ThirdPersonCamera"));
		}
	}
}
