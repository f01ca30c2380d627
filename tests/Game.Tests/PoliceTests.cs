using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The police chase (Fugitive, GameType 2): police cars in the traffic pool, the helicopter, a
	/// near miss scoring, a road block ending the run with the Fugitive high score and end screen, and traffic
	/// that keeps coming after a run ended during a road block's warning.</summary>
	public class PoliceTests : GameTest
	{
		[Fact]
		public void AFugitiveRunEndsOnARoadBlockWithItsOwnHighScoreSaved()
		{
			Start("Title");
			driver.Run("pref GameType 2");
			driver.Run("load Game");
			Motorcycle bike = Ride();
			SpawnManager s = SpawnManager.i;
			Assert.Equal(4, s.CarsList.Count(c => c is PoliceCar)); // pool slots 0, 9, 18 and 27
			Assert.NotNull(s.Helicopter);

			// A broken-down car 2 units beside the rider's path scores; then a road block across the lanes.
			int car = s.CarsList.FindIndex(c => !(c is PoliceCar) && !c.IsAlive() && !c.IsReserved());
			s.SpawnObject((int)SpawnType.Car, car, 0, bike.transform.position.x + 2f - s.LaneNumberToPosition(0), 30f, 30f);
			driver.Wait(2f);
			s.SpawnObject((int)SpawnType.RoadBlock, 0, 0, 0f, 0f, 0f);
			Assert.Equal(2, s.RoadBlocksList[0].GetComponentsInChildren<PoliceCar>().Length);
			for (int i = 0; i < 3000 && !EndGameScreen.i.Visible; i++) driver.Frame();

			Assert.Equal(1, PlayerPrefs.GetInt("constructioncrash")); // the barricade (Construction layer)
			Assert.True(bike.Score > 0);
			Assert.Equal(bike.Score, PlayerPrefs.GetInt("HighScore-Fugitive"));
			Assert.False(PlayerPrefs.HasKey("HighScore"));
			Assert.Equal(bike.Score, PlayerPrefs.GetInt("LocalScore-CLOSE_CALLS_FUGITIVE0Score"));
			Assert.StartsWith("End Game Fugitive", EndGameScreen.i.background.GetComponent<Renderer>().sharedMaterial.mainTexture.name);
			AssertNoExceptions();
		}

		[Fact]
		public void ARunThatEndsWhileARoadBlockIsWarnedLeavesTheNextRunsTrafficComing()
		{
			Start("Title");
			driver.Run("pref GameType 2");
			driver.Run("load Game");
			Motorcycle bike = Ride();
			FieldInfo warning = typeof(SpawnManager).GetField("spawningRoadBlock", BindingFlags.NonPublic | BindingFlags.Instance);
			for (int i = 0; i < 1200 && !(bool)warning.GetValue(SpawnManager.i); i++) driver.Frame();
			CarBeside(bike, 0f);
			for (int i = 0; i < 300 && bike.IsAlive; i++) driver.Frame();
			TapScreen(); // skips the bill, so the run ends before the road block comes
			UntilEndScreen();
			driver.Wait(1f);
			driver.Run("tap Ride Again Button");
			Ride();
			driver.Wait(6f);
			Assert.True(SpawnManager.i.CarsList.Count(c => c.IsAlive()) > 1);
		}
	}
}
