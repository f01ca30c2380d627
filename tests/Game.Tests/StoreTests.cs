/*
 * Tests the store reached from Title. Each test saves a GasCaps amount, starts Title and taps
 * through named objects. Tap waits one second after each tap so that dialogs and moves can finish.
 * The tests check caps, rider selection and unlocks, boosts, and the log line of a refused
 * purchase.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Title's store: a rider unlocked with gas caps, boosts bought with caps or a video, and gas-cap packs the billing stand-in refuses.</summary>
	public class StoreTests : GameTest
	{
		/// <summary>
		/// The caps are saved before Start so that the scene reads them when it loads; the 8-second
		/// wait comes before the first tap.
		/// </summary>
		void OpenStore(int caps)
		{
			PlayerPrefs.SetInt("GasCaps", caps);
			PlayerPrefs.Save();
			Start("Title");
			driver.Wait(8f);
			Tap("Store");
		}

		void Tap(string name) { driver.Tap(name); driver.Wait(1f); }

		[Fact]
		public void UnlockingALegendSpendsItsCostSelectsItAndSurvivesARestart()
		{
			OpenStore(2500);
			Tap("Next Type");
			Tap("Icon 1");
			Tap("Unlock Button");
			Tap("Button 1");
			// 2500 minus the 500 left means this rider cost 2000 caps.
			Assert.Equal(500, CharacterManager.i.GasCaps);
			Assert.Equal(1002, TitleManager.i.TitleMotorcycle.characterID);
			// Stopping and starting again reads everything back from saved prefs, which shows that
			// caps, selection and unlock persist.
			driver.Stop();
			Start("Title");
			Assert.Equal(500, CharacterManager.i.GasCaps);
			Assert.Equal(1002, CharacterManager.i.SelectedCharacterID);
			Assert.True(CharacterManager.i.CharacterIsUnlocked(1002));
		}

		[Fact]
		public void TenBoostsCost500CapsAndTheVideoGivesTwo()
		{
			OpenStore(600);
			Tap("Previous Type");
			Tap("Boost 2");
			Tap("Button 1");
			Assert.Equal(10, BoostManager.i.Boosts);
			// 600 minus 500 for ten boosts leaves 100.
			Assert.Equal(100, CharacterManager.i.GasCaps);
			// Boost 1 adds two boosts, making 12, with the caps unchanged at 100.
			Tap("Boost 1");
			Assert.Equal(12, PlayerPrefs.GetInt("Boosts"));
			Assert.Equal(100, CharacterManager.i.GasCaps);
		}

		[Fact]
		public void TooFewCapsOffersThePacksAndARefusedPurchaseGivesNoCaps()
		{
			OpenStore(100);
			Tap("Next Type");
			Tap("Icon 1");
			Tap("Unlock Button");
			Assert.Equal("NOT ENOUGH GAS CAPS", Object.FindObjectOfType<Dialog>().titleText.Text);
			Tap("Button 1");
			Assert.Equal(new[] { "?", "?", "?" }, Object.FindObjectOfType<BuyGasCapsDialog>().priceText.Select(t => t.Text));
			Tap("Button 1");
			// The refused purchase is logged, and the caps stay at 100 with the rider still
			// locked.
			Assert.True(Logged("purchaseFailedEvent: purchase of 1k_gas_caps not paid"));
			Assert.Equal(100, CharacterManager.i.GasCaps);
			Assert.False(CharacterManager.i.CharacterIsUnlocked(1002));
		}
	}
}
