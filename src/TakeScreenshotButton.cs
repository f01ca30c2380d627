/*
 * Button component that asks the screenshot manager for a screenshot, hides its own button, then
 * logs a "Take Picture Pressed" analytics event. The event carries the player's gas caps,
 * unclaimed SessionM count, selected rider, that rider's body and bike skin indices, and boosts.
 * The UIButton is fetched in Awake, so it must sit on the same GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class TakeScreenshotButton : MonoBehaviour
{

	private UIButton button;

	private void Awake()
	{
		button = gameObject.GetComponent<UIButton>();
	}

	private void TakeScreenshot()
	{
		SingletonScript<ScreenshotManager>.i.TakeScreenshot(false);
		button.Hide(true);

		Dictionary<string, string> analyticsOptions = new Dictionary<string, string>();
		analyticsOptions["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps + "";
		analyticsOptions["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount() + "";
		// Skin indices are looked up by the selected character's id.
		analyticsOptions["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id) + "";
		analyticsOptions["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id) + "";
		analyticsOptions["Boosts"] = SingletonScript<BoostManager>.i.Boosts + "";
		analyticsOptions["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id + "";
		BAGAnalytics.TrackEvent("Take Picture Pressed", analyticsOptions);
	}

}
