using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>Each test starts from a fresh engine and empty PlayerPrefs in a data folder of its own.</summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly Driver driver = new Driver();
		protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected GameTest()
		{
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
			PlayerPrefs.Reload(); // the previous test's prefs are forgotten before this test first touches them
			UnityEngine.Random.InitState(1);
		}

		/// <summary>Starts the game on SCENE, as `dotnet run --project Host -- SCENE` does.</summary>
		protected void Start(string scene) { driver.Start(scene); }

		protected bool Logged(string text) { return Runtime.Log.Any(l => l.Contains(text)); }

		/// <summary>Runs frames until the intro hands the bike to the player, and gives the player's bike.</summary>
		protected Motorcycle Ride()
		{
			for (int i = 0; i < 900 && !GameManager.i.GameActive; i++) driver.Frame();
			Assert.True(GameManager.i.GameActive);
			return MotorcycleManager.i.Player;
		}

		/// <summary>A broken-down car on the shoulder, 200 ahead, offset so its centre is X from the bike's; gives the car.</summary>
		protected static Car CarBeside(Motorcycle bike, float x)
		{
			int index = SpawnManager.i.CarsList.FindIndex(c => !c.IsAlive() && !c.IsReserved());
			SpawnManager.i.SpawnObject((int)SpawnType.Car, index, 0, bike.transform.position.x + x - SpawnManager.i.LaneNumberToPosition(0), 30f, 30f);
			return SpawnManager.i.CarsList[index];
		}

		/// <summary>A tap in the middle of the screen for one frame, as the crash sequence's skip listens for.</summary>
		protected void TapScreen()
		{
			driver.Run("touch 640 360");
			driver.Frame();
			driver.Run("release");
		}

		/// <summary>Runs frames until the end screen shows and its Ride Again button takes input.</summary>
		protected void UntilEndScreen()
		{
			for (int i = 0; i < 3000 && !(EndGameScreen.i.Visible && UIButton.Find("Ride Again Button").AcceptsInput); i++) driver.Frame();
		}

		/// <summary>An Arcade run that rides into a car stopped in the bike's lane, to the end screen's buttons.</summary>
		protected void Crash()
		{
			Start("Game");
			CarBeside(Ride(), 0f);
			UntilEndScreen();
			Assert.True(EndGameScreen.i.Visible);
			driver.Wait(1f);
		}

		/// <summary>Fails on any exception a script threw, as the tests promise.</summary>
		protected void AssertNoExceptions()
		{
			Assert.True(Runtime.Exceptions.Count == 0, string.Join("\n", Runtime.Exceptions.Select(e => e.ToString())));
		}

		public void Dispose()
		{
			string thrown = string.Join("\n", Runtime.Exceptions.Select(e => e.ToString()));
			Runtime.Reset();
			if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
			Assert.True(thrown.Length == 0, thrown);
		}
	}
}
