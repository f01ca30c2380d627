// Stand-in for the Supersonic ads plug-in (Supersonic.Agent, the SupersonicEvents component and
// SupersonicPlacement): a loaded interstitial opens on the next frame and closes on the one after;
// a rewarded video opens, then rewards (with its placement) and closes. No ad is drawn.
using System;
using Plugins;
using UnityEngine;

public class SupersonicPlacement
{
	readonly string placementName;
	public SupersonicPlacement(string placementName) { this.placementName = placementName; }
	public string getPlacementName() { return placementName; }
	public override string ToString() { return placementName; }
}

public class SupersonicEvents : MonoBehaviour
{
	public static event Action onInterstitialInitSuccessEvent;
	public static event Action onInterstitialOpenEvent;
	public static event Action onInterstitialCloseEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;

	internal static void InterstitialInitSuccess() { onInterstitialInitSuccessEvent?.Invoke(); }
	internal static void InterstitialOpen() { onInterstitialOpenEvent?.Invoke(); }
	internal static void InterstitialClose() { onInterstitialCloseEvent?.Invoke(); }
	internal static void RewardedVideoOpened() { onRewardedVideoAdOpenedEvent?.Invoke(); }
	internal static void RewardedVideoClosed() { onRewardedVideoAdClosedEvent?.Invoke(); }
	internal static void RewardedVideoRewarded(SupersonicPlacement p) { onRewardedVideoAdRewardedEvent?.Invoke(p); }
	internal static void ResetStandIn()
	{
		onInterstitialInitSuccessEvent = null; onInterstitialOpenEvent = null; onInterstitialCloseEvent = null;
		onRewardedVideoAdOpenedEvent = null; onRewardedVideoAdClosedEvent = null; onRewardedVideoAdRewardedEvent = null;
	}
}

public class Supersonic
{
	public static Supersonic Agent { get; private set; } = new Supersonic();

	bool interstitialReady, interstitialLoaded, rewardedVideoReady;
	public bool Started { get; private set; }
	public bool Paused { get; private set; }
	public int InterstitialsShown { get; private set; }
	public int RewardedVideosShown { get; private set; }

	public void start() { Started = true; }
	public void onPause() { Paused = true; }
	public void onResume() { Paused = false; }
	/// <summary>
	/// A made-up id built from the player id, not the device's advertising id.
	/// </summary>
	public string getAdvertiserId() { return "advertiser-" + StandIns.PlayerId; }

	public void initInterstitial(string appKey, string userId)
	{
		interstitialReady = true;
		StandIns.Post(SupersonicEvents.InterstitialInitSuccess);
	}

	public void initRewardedVideo(string appKey, string userId) { rewardedVideoReady = true; }

	/// <summary>
	/// Loading succeeds at once whenever the interstitial was initialised, whereas a real load has
	/// to fetch an ad and can fail.
	/// </summary>
	public void loadInterstitial() { interstitialLoaded = interstitialReady; }

	public void showInterstitial()
	{
		if (!interstitialLoaded) { Debug.Log("Supersonic: no interstitial loaded"); return; }
		interstitialLoaded = false;
		InterstitialsShown++;
		Debug.Log("Supersonic: interstitial shown");
		StandIns.Post(() =>
		{
			SupersonicEvents.InterstitialOpen();
			StandIns.Post(SupersonicEvents.InterstitialClose);
		});
	}

	public void showRewardedVideo(string placementName)
	{
		if (!rewardedVideoReady) { Debug.Log("Supersonic: rewarded video not initialised"); return; }
		RewardedVideosShown++;
		Debug.Log("Supersonic: rewarded video shown (" + placementName + ")");
		// Every video that is shown gives its reward, whether or not it would have been watched to
		// the end.
		StandIns.Post(() =>
		{
			SupersonicEvents.RewardedVideoOpened();
			StandIns.Post(() =>
			{
				SupersonicEvents.RewardedVideoRewarded(new SupersonicPlacement(placementName));
				SupersonicEvents.RewardedVideoClosed();
			});
		});
	}

	internal static void ResetStandIn()
	{
		Agent = new Supersonic();
		SupersonicEvents.ResetStandIn();
	}
}
