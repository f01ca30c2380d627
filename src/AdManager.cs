/*
 * Wraps the Supersonic agent to show interstitial and rewarded-video ads. OnEnable subscribes the
 * handlers to the SDK and game events, and OnDisable removes them. While an ad is open, a flag is
 * set and the AudioListener is muted; closing restores the volume. Each closed interstitial is
 * reloaded at once. A rewarded video's reward event runs the callback passed to ShowRewardedVideo
 * and resets the games-played counter. ShouldShowRewardedVideoAd reads that counter, which
 * newGameEvent increments.
 */
using UnityEngine;

public class AdManager : SingletonScript<AdManager>
{
    /// <summary>
    /// Awake sets this back to false, so a value ticked in the inspector is overwritten at startup.
    /// </summary>
    public bool debugForceShow = false;
    bool showingAd;
    bool showingRewardedVideoAd;

    /// <summary>
    /// Counts games started since the last rewarded video paid out, and is compared with
    /// incentivizedVideoDelay.
    /// </summary>
    int playsSinceIncentivizedVideoShow;

    float lastVideoShowTime;

    public delegate void FinishedVideoPlaybackDelegate();

    /// <summary>
    /// Holds only the latest callback: calling ShowRewardedVideo again before a reward arrives
    /// replaces the earlier one.
    /// </summary>
    FinishedVideoPlaybackDelegate finishedVideoPlaybackDelegate;

    string supersonicIOSAppKey = "YOUR_SUPERSONIC_IOS_APP_KEY";
    string supersonicAndroidAppKey = "YOUR_SUPERSONIC_ANDROID_APP_KEY";

    /// <summary>
    /// With 5, ShouldShowRewardedVideoAd turns true on the fifth new game after a reward.
    /// </summary>
    const int incentivizedVideoDelay = 5;
    public bool ShowingInterstitial()
    {
        return showingAd;
    }

    public bool ShowingVideo()
    {
        return showingRewardedVideoAd;
    }

    void OnEnable()
    {
        SupersonicEvents.onInterstitialInitSuccessEvent += InterstitialInitSuccessEvent;
        SupersonicEvents.onInterstitialOpenEvent += InterstitialAdOpenedEvent;
        SupersonicEvents.onInterstitialCloseEvent += InterstitialAdClosedEvent;
        SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;

        GameManager.newGameEvent += newGameEvent;
    }

    void OnDisable()
    {
        SupersonicEvents.onInterstitialInitSuccessEvent -= InterstitialInitSuccessEvent;
        SupersonicEvents.onInterstitialOpenEvent -= InterstitialAdOpenedEvent;
        SupersonicEvents.onInterstitialCloseEvent -= InterstitialAdClosedEvent;
        SupersonicEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
        SupersonicEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
        SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;

        GameManager.newGameEvent -= newGameEvent;
    }

    void Awake()
    {
        debugForceShow = false;
        
        // Only logs the problem; the manager keeps running without the component.
        if( GetComponent<SupersonicEvents>() == null )
            Debug.LogError("No SupersonicEvents found on AdManager!");
    }

    void Start()
    {
        // The agent is started before either ad type is initialised.
        Supersonic.Agent.start();
        
        Supersonic.Agent.initInterstitial(supersonicAndroidAppKey, Supersonic.Agent.getAdvertiserId() );
        Supersonic.Agent.initRewardedVideo(supersonicAndroidAppKey, Supersonic.Agent.getAdvertiserId() );
    }

    void newGameEvent(bool firstRun)
    {
        playsSinceIncentivizedVideoShow++;
    }

    void InterstitialInitSuccessEvent()
    {
        // The first interstitial is loaded only for players who have bought nothing, on jailbroken
        // devices, or when the debug flag is forced.
        if ( !PackManager.HasBoughtSomething() || DeviceManager.i.IsJailbroken() || debugForceShow )
        {
            CacheInterstitial();
        }
    }

    public void CacheInterstitial()
    {
        Supersonic.Agent.loadInterstitial();
    }

    public void ShowInterstitial()
    {
        // Players who bought something see none, by the same test as caching after init (other
        // callers cache one anyway).
        if ( PackManager.HasBoughtSomething() && !DeviceManager.i.IsJailbroken() && !debugForceShow ) return;
        Supersonic.Agent.showInterstitial();
    }

    public void CacheRewardedVideo()
    {
    }

    public void ShowRewardedVideo(FinishedVideoPlaybackDelegate callbackFunction, string placement = "DefaultRewardedVideo")
    {
        // The callback is stored before showing, so the reward event that arrives later can find
        // it.
        finishedVideoPlaybackDelegate = callbackFunction;
        Supersonic.Agent.showRewardedVideo(placement);
    }

    void InterstitialAdOpenedEvent()
    {
        showingAd = true;
        // Game audio stays muted until the close event restores it.
        AudioListener.volume = 0;
    }

    void InterstitialAdClosedEvent()
    {
        showingAd = false;

        AudioListener.volume = 1;
        // Reloads straight away so the next ShowInterstitial has an ad ready.
        CacheInterstitial();
    }

    void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("vid started");
        showingRewardedVideoAd = true;
        AudioListener.volume = 0;
    }

    void RewardedVideoAdClosedEvent()
    {
        Debug.Log("vid ended");
        showingRewardedVideoAd = false;
        AudioListener.volume = 1;
    }

    void RewardedVideoAdRewardedEvent(SupersonicPlacement placement)
    {
        CacheRewardedVideo();

        // Resets the counter, so ShouldShowRewardedVideoAd stays false until enough new games have
        // been played.
        playsSinceIncentivizedVideoShow = 0;

        if (finishedVideoPlaybackDelegate != null)
            finishedVideoPlaybackDelegate();

        lastVideoShowTime = Time.timeSinceLevelLoad;
    }

    public void SelectAdNetwork()
    {
    }

    public bool ShouldShowRewardedVideoAd()
    {
        // Worked case: after 4 games it returns false, after 5 it returns true; a delay of 0 would
        // always return true.
        return incentivizedVideoDelay == 0 ||  (playsSinceIncentivizedVideoShow >= incentivizedVideoDelay);
    }
    
    /// <summary>
    /// Forwards the app's pause and resume state to the SDK.
    /// </summary>
    void OnApplicationPause(bool isPaused) {
        if(isPaused) {
            Supersonic.Agent.onPause();
        } else {
            Supersonic.Agent.onResume();
        }
    }
}
