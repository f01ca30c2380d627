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
			UnityEngine.Random.InitState(1);
		}

		/// <summary>Starts the game on SCENE, as `dotnet run --project Host -- SCENE` does.</summary>
		protected void Start(string scene) { driver.Start(scene); }

		protected bool Logged(string text) { return Runtime.Log.Any(l => l.Contains(text)); }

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
