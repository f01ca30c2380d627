using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The police chase (Fugitive, GameType 2): police cars in the traffic pool, the helicopter, a
	/// near miss scoring, and a road block ending the run with the Fugitive high score and end screen.</summary>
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
	}
}
