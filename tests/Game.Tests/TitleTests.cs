/*
 * Starts Title, waits until its menu takes taps, and taps menu items by name. It checks renderer
 * and button visibility, the saved GameType and the loaded scene, and that mute lasts across a
 * driver restart.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	/// <summary>Title's 3D menu: taps through Camera.main on its MenuText, and the mute widget on the UI camera.</summary>
	public class TitleTests : GameTest
	{
		[Fact]
		public void NewGameThenArcadeSavesTheGameTypeAndLoadsGame()
		{
			Start("Title");
			driver.Wait(8f);
			driver.Tap("New Game");
			driver.Wait(2f);
			Assert.False(GameObject.Find("New Game").GetComponent<Renderer>().enabled);
			Assert.True(GameObject.Find("Highway1").GetComponent<UIButton>().Visible);
			driver.Tap("Arcade");
			driver.Wait(1f);
			// One second after Arcade the scene is still Title; GameType is saved and Game loads
			// only within the next three seconds.
			Assert.Equal("Title", Runtime.LoadedScene);
			driver.Wait(3f);
			Assert.True(PlayerPrefs.HasKey("GameType"));
			Assert.Equal((int)GameType.Arcade, PlayerPrefs.GetInt("GameType"));
			Assert.Equal("Game", Runtime.LoadedScene);
		}

		[Fact]
		public void MuteStopsTheMusicAndTheNextStartComesUpMuted()
		{
			Start("Title");
			driver.Wait(9f);
			driver.Tap("Mute Button");
			driver.Wait(0.5f);
			Assert.False(MusicManager.i.GetComponent<AudioSource>().isPlaying);
			AssertNoExceptions();
			// A stop and start shows that the mute was stored, not just applied to the running
			// scene.
			driver.Stop();
			Start("Title");
			driver.Wait(9f);
			Assert.True(MusicManager.i.Muted);
			Assert.False(MusicManager.i.GetComponent<AudioSource>().isPlaying);
		}
	}
}
