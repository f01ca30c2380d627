/*
 * The end-of-run screen. On iPad, Start scales it down; if the background material has no texture
 * yet, Start also loads background art for the game mode and quality level and the selected
 * character's art. Show toggles the rewarded-ad button and shows the crash photo widget and the
 * scoreboard. In Arcade and Fugitive it also enables the photo buttons, then fills in the score
 * and the earned gas caps. After a rewarded video, finishedVideoCallback opens a dialog whose
 * button leads to CloseDialogEvent.
 */
using UnityEngine;
using System.Collections;

public class EndGameScreen : UIScreen {
	public Renderer screenshotRenderer;
	public Renderer playerIconRenderer;
	public UIText scoreTextMesh;
	public UIText gasCapsText;
	public GameObject background;
	public GameObject backgroundCharacter;
	public UIButton watchAdButton;
	public UIButton watchReplayButton;
	
	float visibleGasCaps;
	float earnedGasCaps;

	#region Singleton
	
	private static EndGameScreen s_Instance = null;	
	public static EndGameScreen i{
		get {
			// The instance is searched for only when nothing is cached; OnEnable and OnDisable
			// keep the cache on the enabled screen, so after a disable, i searches the scene
			// again.
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(EndGameScreen)) as EndGameScreen;
				if (s_Instance == null){
					// This only logs, and i still returns null.
					Debug.Log ("Error: There needs to be exactly one EndGameScreen in the scene.");
				}
			}
			return s_Instance;
		}
	}
	#endregion
		
	public override void OnDisable(){ s_Instance = null; }
	public override void OnEnable(){ s_Instance = this; }

	// Use this for initialization
	void Awake () {
	}
	
	void Start(){
		if(SingletonScript<DeviceManager>.i.IsiPad()){
			transform.localScale = new Vector3(0.92f, 0.92f, 1f);
		}
		
		Renderer rend = background.GetComponent<Renderer>();
			// The textures are set on the shared material, so once it has one, Starts that use the
			// same material skip these loads.
			if(rend.sharedMaterial.mainTexture == null){
			string qualityLevel = "High";
			
			// Quality level 0 uses the Low art and any higher level uses the High art; game types
			// other than Arcade and Fugitive keep the current background.
			if(QualitySettings.GetQualityLevel() >= 1){
				qualityLevel = "High";
			}else{
				qualityLevel = "Low";
			}

			if(SingletonScript<GameManager>.i.GameType == GameType.Arcade){
				rend.sharedMaterial.mainTexture = Resources.Load("Textures/End Game Arcade-" + qualityLevel) as Texture2D;				
			}else if(SingletonScript<GameManager>.i.GameType == GameType.Fugitive){
				rend.sharedMaterial.mainTexture = Resources.Load("Textures/End Game Fugitive-" + qualityLevel) as Texture2D;
			}
			
			backgroundCharacter.GetComponent<Renderer>().sharedMaterial.mainTexture = Resources.Load("Characters/End Game/" + SingletonScript<CharacterManager>.i.SelectedCharacterID) as Texture2D;

		}
		
		Texture2D texture = SingletonScript<CharacterManager>.i.IconTexture(SingletonScript<CharacterManager>.i.SelectedCharacterID);	

		// A null icon leaves the icon texture the renderer already has.
		if(texture != null){
			playerIconRenderer.material.mainTexture = texture;
		}
		
	}
	public override void Show () {
		UIScreen crashPhoto = UIScreen.Find("Crash Photo Widget");
		
		// The rewarded video is cached each time the button is shown.
		if(SingletonScript<AdManager>.i.ShouldShowRewardedVideoAd()){
			SingletonScript<AdManager>.i.CacheRewardedVideo();
			watchAdButton.gameObject.SetActive(true);
		}else{
			watchAdButton.gameObject.SetActive(false);
		}
		
		base.Show();
		crashPhoto.Show();

		if(SingletonScript<GameManager>.i.GameType == GameType.Arcade || SingletonScript<GameManager>.i.GameType == GameType.Fugitive){
			GameObject saveButton = GameObject.Find("Save Photo Button");
			GameObject tweetButton = GameObject.Find("Tweet Photo Button");
			
			screenshotRenderer.enabled = true;

			if(saveButton){
				saveButton.SetActive(true);
			}
			
			if(tweetButton){
				tweetButton.SetActive(true);
			}
		}
		
		StartCoroutine( SlideInHelper() );
		
		if(watchReplayButton != null){
			// The replay button is hidden when Everyplay or its recording is unsupported;
			// otherwise it is left as it is.
			if(!Everyplay.IsSupported() || !Everyplay.IsRecordingSupported()){
				watchReplayButton.Hide(true);
			}		
		}
		
		//Show scoreboard
		Scoreboard.i.Show();
		
		// A score of 1 shows "1 Close Call", and 0 or 1234 shows "0 Close Calls" or "1,234 Close
		// Calls"; "n0" adds culture-dependent group separators and no decimals.
		scoreTextMesh.Text = SingletonScript<MotorcycleManager>.i.Player.Score.ToString("n0") + ((SingletonScript<MotorcycleManager>.i.Player.Score != 1) ? " Close Calls" : " Close Call" );
		
		visibleGasCaps = 0;
		earnedGasCaps = SingletonScript<GameManager>.i.EarnedGasCaps;
		// The text shows the full earned amount at once, even though visibleGasCaps starts at 0.
		gasCapsText.Text = SingletonScript<GameManager>.i.EarnedGasCaps.ToString("n0");
	}
	
	IEnumerator SlideInHelper(){
		playerIconRenderer.enabled = false;
		yield return new WaitForSeconds(0.3f);
		playerIconRenderer.enabled = true;
		// The icon stays hidden for 0.3 s and is then slid in over 0.5 s with an offset of 0.9
		// units down.
		SlideIn.SlideInTransform( playerIconRenderer.transform, 0.5f, Vector3.up * -0.9f );
	}
	
	public override void Hide () {
		UIScreen crashPhoto = UIScreen.Find("Crash Photo Widget");
		
		base.Hide();
		crashPhoto.Hide ();
		Scoreboard.i.Hide();
	}
	
	void WatchReplayPressed(UIButton button){
		Everyplay.PlayLastRecording();
	}
	
	void WatchVungleAdPressed(UIButton button){
		SingletonScript<AdManager>.i.ShowRewardedVideo( finishedVideoCallback, "EndGameRewardedVideo" );
	}	
	
	void finishedVideoCallback(){
		Dialog dialog = DialogManager.ShowOneButtonDialog("Gas Cap Reward", "Here's 50 Gas Caps for your video break.", "Continue");	
		dialog.SetEvent("Button 1", gameObject, "CloseDialogEvent");
		
		// Grants the fixed 50 gas caps that the dialog text promises.
		SingletonScript<CharacterManager>.i.GiveGasCaps(50);
		
		SingletonScript<PushRewardManager>.i.giveRewardCrumb.Play();
		
		BAGAnalytics.TrackScreen("Watch Vungle Ad Reward");
	}
	
	void CloseDialogEvent( Dialog dialog ){
		// Goes through i, so if the screen was hidden while the dialog was open, the ad button is
		// left alone.
		if(i.Visible){
			i.watchAdButton.Hide(true);
		}
		
		dialog.Close();
	}
}
