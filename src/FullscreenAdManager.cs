using UnityEngine;


/// <summary>
/// Ad hook with no network attached; the handlers only reset the open and showing flags.
/// </summary>
public class FullscreenAdManager : SingletonScript<FullscreenAdManager>
{
	bool open = false; // shared by both ADS, which we don't support
	public bool Open {
		get { return open; }
	}

	bool showingFullscreenAd = false;
	public bool ShowingFullscreenAd {
		get { return showingFullscreenAd; }
	}
	
	void OnEnable()
	{
		
	}
	
	void OnDisable()
	{
	}


	public bool ShowFullscreenAd()
	{
		// Always reports success without showing anything.
		return true;
	}
	
	void adDidFailEvent(string error)
	{
		open = false;
		Debug.Log("adDidFailEvent: " + error);
	}

	void fullScreenAdDidFailEvent(string error)
	{
		open = false;
		showingFullscreenAd = false;
		Debug.Log("fullScreenAdDidFailEvent: " + error);
	}
	
	void fullScreenAdShownEvent()
	{
		Debug.Log("fullScreenAdShownEvent");
		showingFullscreenAd = true;
	}
	
	void fullScreenAdDismissedEvent()
	{
		// This event is triggered when the full screen ad is dismissed.
		open = false;
		showingFullscreenAd = false;
	}
}
