using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The level builder's menu items (Generate Random Course, Save Level, Clear, Load Level) and a
	/// Levels run (GameType 3) on the course LevelManager loads.</summary>
	public class LevelTests : GameTest
	{
		static string[] Placed() { return GameObject.Find("Object Pool").transform.Cast<Transform>().Select(t => t.name + t.position).ToArray(); }

		[Fact]
		public void ASavedCourseLoadsBackAndALevelsRunRidesItsCars()
		{
			string cwd = Environment.CurrentDirectory;
			Directory.CreateDirectory(dataPath);
			Environment.CurrentDirectory = dataPath; // LevelManager keeps recording.txt in the current folder
			try
			{
				Start("Game");
				driver.Run("menu HighwayBuilder Generate Random Course");
				string[] placed = Placed();
				int cars = GameObject.Find("Object Pool").GetComponentsInChildren<Car>().Length;
				Assert.Equal(12, GameObject.Find("Segment Pool").GetComponent<HighwaySegmentPool>().highwaySegments.Count);
				driver.Run("menu HighwayBuilder Save Level");
				Assert.True(Logged("Level saved") && File.Exists("recording.txt"));
				driver.Run("menu HighwayBuilder Clear");
				Assert.Null(GameObject.Find("Object Pool"));
				HighwayBuilder builder = UnityEngine.Object.FindObjectOfType<HighwayBuilder>();
				int saved = builder.highwayNum;
				builder.highwayNum = saved == 1000 ? 1001 : 1000; // the inspector now names another highway
				driver.Run("menu HighwayBuilder Load Level");
				Assert.Equal(saved, builder.highwayNum);
				Assert.True(Logged("Level has 12 segments") && Logged("Loaded in " + cars + " cars"));
				Assert.Equal(placed, Placed());

				driver.Run("pref GameType 3");
				driver.Run("load Game");
				Motorcycle bike = null;
				Car shown = null;
				for (int i = 0; i < 3000 && shown == null; i++)
				{
					driver.Frame();
					bike = MotorcycleManager.i.Player;
					shown = SpawnManager.i.CarsList.FirstOrDefault(c => c.IsAlive());
				}
				SerCar first = LevelManager.i.savedCars.OrderBy(c => c.startPos.getVector3().z).First();
				// No random traffic: the first car is the course's first, shown as the rider comes within 200 of it.
				Assert.Equal(first.prefabName, shown.name);
				Assert.True(first.startPos.getVector3().z - bike.transform.position.z < 200f);
				for (int i = 0; i < 5000 && !EndGameScreen.i.Visible; i++) driver.Frame();
				Assert.True(EndGameScreen.i.Visible);
				Assert.True(bike.Score > 0);
				Assert.Equal(bike.Score, PlayerPrefs.GetInt("HighScore-Fugitive")); // every solo type but Arcade keeps this key
				AssertNoExceptions();
			}
			finally { Environment.CurrentDirectory = cwd; }
		}
	}
}
