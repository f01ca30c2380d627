using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>After a run: the interstitial (none for a player who bought something), and the come-back
	/// reward a notification gives when Title comes back after its time.</summary>
	public class RewardTests : GameTest
	{
		[Fact]
		public void ComingBackFourHoursAfterARunGivesFiftyGasCapsOnceAndADayAfterFromTheBackgroundAHundred()
		{
			Crash();
			Assert.Equal(1, Supersonic.Agent.InterstitialsShown);
			Assert.False(AdManager.i.ShowingInterstitial());
			Assert.Equal(1f, AudioListener.volume);
			int caps = PlayerPrefs.GetInt("GasCaps");

			driver.Run("clock 5");
			driver.Run("load Title");
			driver.Wait(12f);
			Assert.Equal(caps + 50, PlayerPrefs.GetInt("GasCaps"));
			Assert.Equal("LIL' SPENDING MONEY", Object.FindObjectOfType<Dialog>().titleText.Text);
			driver.Run("tap Button 1");
			driver.Run("load Title");
			driver.Wait(12f);
			Assert.Equal(caps + 50, PlayerPrefs.GetInt("GasCaps"));
			Assert.Null(Object.FindObjectOfType<Dialog>());

			// Title checks the notifications again when the app comes back from the background.
			driver.Run("clock 20");
			driver.Run("background");
			driver.Run("foreground");
			driver.Wait(2f);
			Assert.Equal(caps + 150, PlayerPrefs.GetInt("GasCaps"));
		}

		[Fact]
		public void APlayerWhoBoughtSomethingIsShownNoInterstitial()
		{
			PlayerPrefsx.SetInt("BoughtSomething", 1205);
			PlayerPrefs.Save();
			Crash();
			Assert.Equal(0, Supersonic.Agent.InterstitialsShown);
		}
	}
}
