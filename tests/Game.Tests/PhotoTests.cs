using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The crash photo: taken in the run, applied to the end screen once the run is over, enlarged
	/// by a tap and saved as a PNG file under the data path.</summary>
	public class PhotoTests : GameTest
	{
		[Fact]
		public void ACrashPhotoShowsOnTheEndScreenAndSavesAsAPng()
		{
			Crash();
			Assert.True(ScreenshotManager.i.ScreenshotTaken && ScreenshotManager.i.ProcessedScreenshot);
			var photo = (Texture2D)EndGameScreen.i.screenshotRenderer.sharedMaterial.mainTexture;
			Assert.Equal(640, photo.width); // half the 1280 x 720 screen
			Assert.True(EndGameScreen.i.screenshotRenderer.enabled);
			Assert.False(string.IsNullOrEmpty(ScreenshotButton.i.noteTextMesh.text));

			driver.Run("tap Photo");
			driver.Wait(1f);
			Assert.True(ScreenshotButton.i.transform.localScale.x > 4f); // enlarged six times
			driver.Run("tap Save Photo Button");
			driver.Wait(0.5f);
			string png = Directory.GetFiles(dataPath, "crashphoto *.png").Single();
			Assert.Equal(photo.EncodeToPNG(), File.ReadAllBytes(png));
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(png).Take(4).ToArray());
			Assert.Null(GameObject.Find("Save Photo Button"));

			driver.Run("tap Photo"); // shrinks it: the enlarged photo covers the end screen
			driver.Wait(1f);
			driver.Run("tap End Game Screen/Replay Buttons/Watch Replay Button");
			Assert.Equal(1, Everyplay.Replays);
			Assert.Equal(1, Everyplay.Recordings);
			AssertNoExceptions();
		}
	}
}
