/*
 * Runs the title scene: it places the camera, spawns the selected rider's motorcycle, scrolls the
 * highway under it, and animates the menus, the store and the multiplayer screens. Start plays the
 * optional intro, then launches long-running coroutines for input, horn honks and idle taunts.
 * HandleInput raycasts presses onto MenuText buttons and routes each release to DoButtonAction,
 * which starts the show and hide helpers. Those helpers share the selectingGameType,
 * selectingMultiplayerGame and shouldShowBackButton flags, and BackButtonPressed reads them to
 * choose how to unwind. Leaving the scene goes through NewGameHelper, which drives the bike off,
 * fades to black and loads the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TitleManager : SingletonScript<TitleManager>
{
	
	/// <summary>
	/// Pose that the code moves directly; it is copied from startTransform, mainTransform or
	/// customizeTransform depending on which screen is up.
	/// </summary>
	public Transform cameraTransform;
	public CameraSway cameraSway;
	public Transform startTransform;
	public Transform mainTransform;
	/// <summary>
	/// Copied into mainTransform in Awake, so every later use of mainTransform means this pose.
	/// </summary>
	public Transform mainTransformAlt;
	public Transform skyTransform;
	public Transform customizeTransform;
	public Dialog settingsDialog;
	public Dialog moreGamesDialogPrefab;
	private MoreGamesDialog moreGamesDialog;
	/// <summary>
	/// Replaced by SpawnCharacter whenever the shown rider changes; LateUpdate skips all its work
	/// while this is null.
	/// </summary>
	private Motorcycle titleMotorcycle;
	public Transform motorcycleTransform;
	public TitleTruck titleTruck;
	
	/// <summary>
	/// Trimmed in Start to only the buttons whose GameObject was active, so the show and hide loops
	/// and their 0.25 s stagger count only those. Example: five entries with one inactive leave
	/// four, revealed over one second.
	/// </summary>
	public MenuText[] mainMenuButtons;
	public MenuText[] gameMenuButtons;
	/// <summary>
	/// Unlike the two arrays above, this one is not trimmed in Start, so every entry gets Show,
	/// Hide and a 0.25 s wait.
	/// </summary>
	public MenuText[] multiplayerButtons;
	
	public Motorcycle TitleMotorcycle {
		get {
			return titleMotorcycle;
		}
	}
	
	/// <summary>
	/// Rebuilt by ModifyHighway; FadeColor tints the shared material of every entry to darken the
	/// scene behind the store.
	/// </summary>
	List<Renderer> darkenRenderers = new List<Renderer>();
	
	public AudioCrumb showCrumb;
	public AudioCrumb wooshCrumb;
	public AudioCrumb hornCrumb;
	
	/// <summary>
	/// Set only after all game-type buttons have appeared; BackButtonPressed uses it to go back to
	/// the main menu.
	/// </summary>
	private bool selectingGameType;
	public bool SelectingGameType {
		get {
			return selectingGameType;
		}
	}
	private bool selectingMultiplayerGame;
	
	/// <summary>
	/// True while the game-type, store, multiplayer or matchmaking screens are up; cleared when the
	/// main menu returns.
	/// </summary>
	private bool shouldShowBackButton;
	public bool ShouldShowBackButton {
		get {
			return shouldShowBackButton;
		}
	}
	/// <summary>
	/// Reset to zero whenever the back button becomes visible and grown by frame time in Update.
	/// </summary>
	private float timeSinceBackButtonVisible;
	
	/// <summary>
	/// The handler is added here and removed in OnDisable, so the static event does not call into a
	/// disabled or destroyed manager.
	/// </summary>
	private void OnEnable()
	{
		HighwayManager.highwayChangedEvent += highwayChangedEvent;
	}
	
	private void OnDisable()
	{
		HighwayManager.highwayChangedEvent -= highwayChangedEvent;
	}
	
	private void Awake()
	{
		// From here on, every use of the main camera pose means the alternate transform.
		mainTransform = mainTransformAlt;
		
		BAGAnalytics.TrackScreen("Title");
		
		QualitySettings.shadowDistance = 20;
	}
	
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine, so the yields below spread the menu setup
	/// over frames without blocking the scene.
	/// </summary>
	private IEnumerator Start()
	{
		// Forces normal time speed, since the WaitForSeconds delays and pans in this scene run on
		// scaled time.
		Time.timeScale = 1;
		
		SingletonScript<Fader>.i.Set(1);
		
		Camera.main.fieldOfView = 50;
		
		Resources.UnloadUnusedAssets();
		SingletonScript<GameCamera>.i.CameraState = CameraState.Moving;
		
		// The camera begins at the start pose, which is where the intro pan sets off from.
		cameraTransform.position = startTransform.position;
		cameraTransform.rotation = startTransform.rotation;
		
		SpawnCharacter(SingletonScript<CharacterManager>.i.SelectedCharacterID);
		
		wooshCrumb.Play();
		
		SingletonScript<SpawnManager>.i.CreateHighway(false);
		ModifyHighway();
		
		if(SingletonScript<MusicManager>.i.Muted){
			MuteButtonUI.i.Toggle();
		} else {
			SingletonScript<MusicManager>.i.PlayTitleMusic();
		}
		
		SingletonScript<AdManager>.i.SelectAdNetwork();
		
		// Started by name so StopCoroutine(string) can reach them; Unity only stops named
		// coroutines started with the same string. Both loop forever.
		StartCoroutine("HonkHornHelper");
		StartCoroutine("HandleInput");
		
		List<MenuText> mainMenuButtonsList = new List<MenuText>(mainMenuButtons);
		mainMenuButtonsList.RemoveAll(a => !a.gameObject.activeSelf);
		mainMenuButtons = mainMenuButtonsList.ToArray();
		
		List<MenuText> gameMenuButtonsList = new List<MenuText>(gameMenuButtons);
		gameMenuButtonsList.RemoveAll(a => !a.gameObject.activeSelf);
		gameMenuButtons = gameMenuButtonsList.ToArray();
		
		// A nonzero ForceMultiplayer preference skips the intro and goes straight to connecting;
		// it is reset to 0 further down, so only one load is affected.
		if(PlayerPrefsx.GetIntSimple("ForceMultiplayer",0) == 0){
			// Intro animation
			yield return SingletonScript<Fader>.i.FadeFromBlack(1);
			StartCoroutine("IntroAnimation");
			// Any press while the intro runs stops it and clears the pan and zoom flags that the
			// waits below check.
			while(playingIntroAnimation){
				if(Inputx.InputDown()){
					StopCoroutine("IntroAnimation");
					CameraUtilities.panning = false;
					CameraUtilities.zooming = false;
					playingIntroAnimation = false;
				}
				yield return null;
			}
		} else {
			SingletonScript<Fader>.i.Set(0);
		}
		// Snaps to the main pose whether or not the intro was skipped; this is the same target the
		// intro pan heads for.
		cameraTransform.transform.position = mainTransform.position;
		cameraTransform.transform.rotation = mainTransform.rotation;
		Camera.main.fieldOfView = CameraUtilities.defaultFOV;
		while(CameraUtilities.panning){
			yield return null;
		}
		yield return null;
		
		if(PlayerPrefsx.GetIntSimple("ForceMultiplayer",0) == 0){
			SingletonScript<PushRewardManager>.i.CheckForLocalNotifications();
			
			// Zero delay, so the main menu buttons start appearing at once instead of after the
			// default 2 s.
			ReturnToMainMenu(0);
		} else {
			ShowConnectingMultiplayer();
			SingletonScript<MultiplayerManager>.i.ManualConnect();
		}
		
		StartCoroutine("TrickHelper");
		
		cameraSway.swayLength = 2;
		cameraSway.Begin();
		
		PlayerPrefsx.SetIntSimple("ForceMultiplayer",0);
		
		// Reports the player's current currency, skins, boosts and rider when the menu opens.
		Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
		analyticsDict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		analyticsDict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		analyticsDict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		BAGAnalytics.TrackEvent("Scene Main Menu", analyticsDict);
	}
	
	/// <summary>
	/// Rebuilds the highway through SpawnManager and strips it again, so a highway change keeps the
	/// title scene free of signs and colliders and refreshes darkenRenderers.
	/// </summary>
	private void highwayChangedEvent(int highwayID)
	{
		
		SingletonScript<SpawnManager>.i.CreateHighway(false);
		
		ModifyHighway();
	}
	
	/// <summary>
	/// Removes all signs and colliders from the current highway.
	/// </summary>
	/// <remarks>
	/// Also adds the highway's road renderers and title truck to darkenRenderers.
	/// </remarks>
	private void ModifyHighway()
	{
		Highway highway = SingletonScript<SpawnManager>.i.Highway;
		// Cleared first, so renderers from a replaced highway do not stay in the list.
		darkenRenderers.Clear();
		darkenRenderers.Add(titleTruck.bodyRenderer);
		
		foreach(Renderer rend in highway.RoadRenderers){
			darkenRenderers.Add(rend);
		}
		
		highway.RemoveSigns();
		
		highway.RemoveColliders();
	}
	
	/// <summary>
	/// True only while IntroAnimation runs; Start polls it to tell when the intro is over and
	/// clears it when a press cancels the intro.
	/// </summary>
	bool playingIntroAnimation;
	IEnumerator IntroAnimation(){
		playingIntroAnimation = true;
		// Timing: a 2 s hold, then a 3.8 s pan and zoom from 50 to the default FOV. The flag drops
		// 1 s later, so Start's panning wait covers the remaining 2.8 s.
		yield return new WaitForSeconds(2f);
		
		CameraUtilities.PanCamera(startTransform, mainTransform, 3.8f, false);
		CameraUtilities.ZoomCamera(50, CameraUtilities.defaultFOV, 3.8f);
		
		yield return new WaitForSeconds(1f);
		playingIntroAnimation = false;
	}
	
	/// <summary>
	/// Hides the connecting overlay, marks multiplayer disconnected if that manager exists, and
	/// restarts the menu animation; stopping the helper first keeps two copies from revealing
	/// buttons at once.
	/// </summary>
	public void ReturnToMainMenu(float startDelay = 2){
		SingletonScript<ConnectingUI>.i.Hide();
		
		if(SingletonScript<MultiplayerManager>.Exists()){
			SingletonScript<MultiplayerManager>.i.connected = false;
		}
		
		StopCoroutine("ReturnToMainMenuHelper");
		StartCoroutine("ReturnToMainMenuHelper",startDelay);
	}
	
	private IEnumerator ReturnToMainMenuHelper(float startDelay = 2)
	{
		// Snaps the camera only when no pan is running, so a pan already under way is not cut
		// short.
		if(!CameraUtilities.panning){
			cameraTransform.position = mainTransform.position;
			cameraTransform.rotation = mainTransform.rotation;
		}
		
		StopCoroutine("ShowStoreHelper");
		
		// Reset state
		selectingGameType = false;
		selectingMultiplayerGame = false;
		
		// Reset UI buttons
		
		shouldShowBackButton = false;
		// Waits first, then hides every menu group before revealing the main buttons 0.25 s apart.
		// With startDelay 2 and four buttons, the side widgets appear about 3.12 s after the call
		// (2 + 4 × 0.25 + 0.12).
		yield return new WaitForSeconds(startDelay);
		for(int i=0;i<mainMenuButtons.Length;i++){
			mainMenuButtons[i].Hide();
		}
		for(int i=0;i<gameMenuButtons.Length;i++){
			gameMenuButtons[i].Hide();
		}
		for(int i=0;i<multiplayerButtons.Length;i++){
			multiplayerButtons[i].Hide();
		}
		for(int i=0;i<mainMenuButtons.Length;i++){
			mainMenuButtons[i].Show();
			yield return new WaitForSeconds(0.25f);
		}
		yield return new WaitForSeconds(0.12f);
		SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.titleWidgetsShowClip, 1, 1);
		FacebookButtonUI.i.Show();
		MuteButtonUI.i.Show();
		MoreGamesButtonUI.i.Show();
		UIButton.Show("Settings Button");
		GasCapsUI.i.Show();
	}
	
	/// <summary>
	/// Turns presses into button clicks: it waits for a press, follows the pointer while it is
	/// held, and acts on release; it runs for the whole scene.
	/// </summary>
	private IEnumerator HandleInput()
	{
		while(true){
			// Wait for input down
			MenuText downMenuText = null;
			while(!Inputx.InputDown()){
				yield return null;
			}
			// While the press is held, each frame casts a ray against layer 29 only (mask bit 29).
			// Moving onto another button releases the old one, and moving off every button
			// releases it too.
			while(Inputx.InputDown()){
				Ray touchRay = Camera.main.ScreenPointToRay(Inputx.InputPosition());
				
				LayerMask buttonLayerMask = 1<<29;
				RaycastHit hitDetails;
				if(Physics.Raycast(touchRay, out hitDetails, float.PositiveInfinity, buttonLayerMask)){
					MenuText newMenuText = hitDetails.collider.gameObject.GetComponent(typeof(MenuText)) as MenuText;
					if(newMenuText != null){
						// Called on every frame the press stays over a button, not only on first
						// contact.
						newMenuText.InputDown();
						if(downMenuText != null && newMenuText != downMenuText){
							downMenuText.InputUp();
						}
						downMenuText = newMenuText;
					}
				} else {
					// Hit nothing
					if(downMenuText != null){
						downMenuText.InputUp();
						downMenuText = null;
					}
				}
				yield return null;
			}
			// A release counts as a click only if a button is still under the pointer and no
			// camera pan is running; otherwise the button is just released.
			if(downMenuText != null && !CameraUtilities.panning){
				// Input up
				SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.clickClip, 1, 1);
				downMenuText.InputUp();
				DoButtonAction(downMenuText.buttonType);
			} else if(downMenuText != null && CameraUtilities.panning){
				downMenuText.InputUp();
				downMenuText = null;
			}
		}
	}
	
	public void DoButtonAction(ButtonType buttonType){
		
		// Stops pending menu animations so they cannot re-show buttons over the new screen.
		StopCoroutine("ReturnToMainMenuHelper");
		StopCoroutine("ShowMainMenuHelper");
		
		// Leaderboards open without hiding the menu.
		if(buttonType != ButtonType.LocalScores){
			HideMenus();
		}
		
		if(buttonType == ButtonType.NewGame){
			StartCoroutine("ShowGameTypesHelper");
		} else if(buttonType == ButtonType.Store){
			ShowStore();
		} else if(buttonType == ButtonType.LocalScores){
			Prime31.PlayGameServices.showLeaderboards();
		} else if(buttonType == ButtonType.Singleplayer){
			// Arcade and police outrun both go through StartSingleplayer and differ only in the
			// stored game type.
			StartSingleplayer((int)GameType.Arcade);
		} else if(buttonType == ButtonType.PoliceOutrun){
			StartSingleplayer((int)GameType.Fugitive);
		} else if(buttonType == ButtonType.Multiplayer){
			ShowMultiplayer();
		} else if(buttonType == ButtonType.Quit){
			Application.Quit();
		} else if(buttonType == ButtonType.FindMatch){
			HideMenus();
			SingletonScript<MultiplayerManager>.i.FindMatch(false);
			shouldShowBackButton = true;
		} else if(buttonType == ButtonType.PlayFriend){
			HideMenus();
			SingletonScript<MultiplayerManager>.i.FindMatch(true);
			shouldShowBackButton = true;
		}
	}
	
	/// <summary>
	/// Hides the game buttons and widgets, shows the connecting overlay and the back button, and
	/// resets the back-button timer.
	/// </summary>
	public void ShowConnectingMultiplayer(){
		shouldShowBackButton = true;
		timeSinceBackButtonVisible = 0;
		for(int i=0;i<gameMenuButtons.Length;i++){
			gameMenuButtons[i].Hide();
		}
		GasCapsUI.i.Hide(true);
		SelectHighwayScreen.i.Hide();
		SingletonScript<ConnectingUI>.i.Show("Connecting to Player...");
	}
	
	/// <summary>
	/// Hides every menu group and the side widgets in one frame; GasCapsUI is not hidden here, so
	/// callers that need it gone hide it themselves.
	/// </summary>
	public void HideMenus(){
		for(int i=0;i<mainMenuButtons.Length;i++){
			mainMenuButtons[i].Hide();
		}
		for(int i=0;i<gameMenuButtons.Length;i++){
			gameMenuButtons[i].Hide();
		}
		for(int i=0;i<multiplayerButtons.Length;i++){
			multiplayerButtons[i].Hide();
		}
		FacebookButtonUI.i.Hide(true);
		MuteButtonUI.i.Hide(true);
		MoreGamesButtonUI.i.Hide(true);
		UIButton.Hide("Settings Button");
	}
	
	/// <summary>
	/// Every 5 to 20 s, unless the store is open, plays an idle voice line and a taunt from the
	/// bike.
	/// </summary>
	private IEnumerator TrickHelper(){
		while(true){
			yield return new WaitForSeconds(UnityEngine.Random.Range(5.0f, 20.0f));
			if(!SingletonScript<Store>.i.Visible){
				// Integer Random.Range(0, 2) returns 0 or 1, so once 30 s have passed since the
				// scene loaded, about half the idle lines are the funny kind.
				if(Time.timeSinceLevelLoad > 30 && UnityEngine.Random.Range(0, 2) == 0){
					SingletonScript<VOManager>.i.Play(VOManager.Type.MenuIdleFunny);
				} else {
					SingletonScript<VOManager>.i.Play(VOManager.Type.MenuIdle);
				}
				titleMotorcycle.TauntWithoutVO();
			}
		}
	}
	
	/// <summary>
	/// Stores the chosen mode under the GameType preference, then plays the ride line and starts
	/// the exit animation.
	/// </summary>
	private void StartSingleplayer(int gametype){
		PlayerPrefsx.SetIntSimple("GameType",gametype);
		SingletonScript<VOManager>.i.Play(VOManager.Type.MenuLetsRide);
		StartCoroutine(NewGameHelper());
		titleMotorcycle.TauntWheelie();
		
		// Any mode other than Arcade is reported under the Fugitive event name.
		string levelScene = gametype == (int)GameType.Arcade ? "Selected Arcade" : "Selected Fugitive";
		
		Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
		analyticsDict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		analyticsDict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Level Scene"] = SingletonScript<HighwayManager>.i.CurrentHighway.ToString();
		analyticsDict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		analyticsDict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		analyticsDict["Camera View"] = SingletonScript<GameCamera>.i.CameraType.ToString();
		
		BAGAnalytics.TrackEvent(levelScene, analyticsDict);
	}
	
	/// <summary>
	/// Same exit path as StartSingleplayer, but for the multiplayer game type; it also hides the
	/// connecting overlay.
	/// </summary>
	private void MultiplayerGameStart(){
		SingletonScript<ConnectingUI>.i.Hide();
		PlayerPrefsx.SetIntSimple("GameType",(int)GameType.ArcadeMultiplayer);
		SingletonScript<VOManager>.i.Play(VOManager.Type.MenuLetsRide);
		StartCoroutine(NewGameHelper());
		
		Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
		analyticsDict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		analyticsDict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		analyticsDict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		BAGAnalytics.TrackEvent("Selected Multiplayer", analyticsDict);
	}
	
	/// <summary>
	/// Hides the main buttons one by one, then reveals the game buttons. The flags are set only
	/// after the last button appears, so until then BackButtonPressed finds no game-type screen to
	/// leave.
	/// </summary>
	private IEnumerator ShowGameTypesHelper(){
		for(int i=0;i<mainMenuButtons.Length;i++){
			mainMenuButtons[i].Hide();
			yield return new WaitForSeconds(0.25f);
		}
		SelectHighwayScreen.i.Show();
		GasCapsUI.i.Show();
		for(int i=0;i<gameMenuButtons.Length;i++){
			gameMenuButtons[i].Show();
			yield return new WaitForSeconds(0.25f);
		}
		selectingGameType = true;
		shouldShowBackButton = true;
		timeSinceBackButtonVisible = 0;
	}
	
	/// <summary>
	/// Clears the flags at once, then hides and reveals buttons one at a time. Example: three game,
	/// two multiplayer and four main buttons take 9 × 0.25 = 2.25 s before the widgets come back.
	/// </summary>
	private IEnumerator ShowMainMenuHelper(){
		// Reset state
		selectingGameType = false;
		selectingMultiplayerGame = false;
		
		// Reset UI buttons
		
		shouldShowBackButton = false;
		SelectHighwayScreen.i.Hide();
		for(int i=0;i<gameMenuButtons.Length;i++){
			gameMenuButtons[i].Hide();
			yield return new WaitForSeconds(0.25f);
		}
		for(int i=0;i<multiplayerButtons.Length;i++){
			multiplayerButtons[i].Hide();
			yield return new WaitForSeconds(0.25f);
		}
		for(int i=0;i<mainMenuButtons.Length;i++){
			mainMenuButtons[i].Show();
			yield return new WaitForSeconds(0.25f);
		}
		SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.titleWidgetsShowClip, 1, 1);
		FacebookButtonUI.i.Show();
		MuteButtonUI.i.Show();
		MoreGamesButtonUI.i.Show();
		UIButton.Show("Settings Button");
		GasCapsUI.i.Show();
	}
	
	/// <summary>
	/// Blends a gray level from start to end through Mathfx.Hermite on timer/length over 1 s. The
	/// loop exits before timer/length reaches 1, so the last loop sets the exact end value.
	/// </summary>
	IEnumerator FadeColor(float start, float end){
		float timer = 0;
		float length = 1;
		while(timer < length){
			float col = Mathfx.Hermite(start, end, timer/length);
			foreach(Renderer rend in darkenRenderers){
				rend.sharedMaterial.color = Color.white * col;
			}
			timer += Time.deltaTime;
			yield return null;
		}
		
		foreach(Renderer rend in darkenRenderers){
			rend.sharedMaterial.color = Color.white * end;
		}
	}
	
	/// <summary>
	/// Clears the menu, the highway picker and the gas caps before the store animation starts.
	/// </summary>
	public void ShowStore(){
		BAGAnalytics.TrackScreen("Store");
		HideMenus();
		SelectHighwayScreen.i.Hide();
		GasCapsUI.i.Hide(true);
		StartCoroutine("ShowStoreHelper");
	}
	
	private IEnumerator ShowStoreHelper(){
		SingletonScript<Store>.i.Show();
		
		SingletonScript<MusicManager>.i.PlayMusic();
		
		StopCoroutine("TrickHelper");
		// Pans from the main pose to the customize pose over 2 s while zooming to 38; once the pan
		// ends, LateUpdate keeps the camera on customizeTransform.
		CameraUtilities.PanCamera(mainTransform, customizeTransform, 2, true);
		CameraUtilities.ZoomCamera(CameraUtilities.defaultFOV, 38.0f, 2);
		titleMotorcycle.ShowName();
		shouldShowBackButton = true;
		timeSinceBackButtonVisible = 0;
		
		// Darkening to 0.82 starts half a second into the pan.
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(FadeColor(1, 0.82f));
	}
	
	/// <summary>
	/// Reverses ShowStoreHelper: it hides the store, pans and zooms back over 2.4 s, restores the
	/// music state, restarts the taunts and brightens the scene.
	/// </summary>
	private IEnumerator HideStoreHelper(){
		SingletonScript<Store>.i.Hide();
		// Starts from cameraTransform's current pose, which is where LateUpdate left the camera.
		CameraUtilities.PanCamera(cameraTransform, mainTransform, 2.4f, false);
		CameraUtilities.ZoomCamera(38.0f, CameraUtilities.defaultFOV, 2.4f);
		if(!SingletonScript<MusicManager>.i.Muted){
			SingletonScript<MusicManager>.i.PlayTitleMusic();
		} else {
			SingletonScript<MusicManager>.i.StopMusic();
		}
		// Respawns only if the rider changed while the store was open; otherwise the same bike
		// keeps driving.
		if(titleMotorcycle.characterID != SingletonScript<CharacterManager>.i.SelectedCharacter.id){
			SpawnCharacter(SingletonScript<CharacterManager>.i.SelectedCharacterID);
		}
		titleMotorcycle.HideName();
		titleMotorcycle.Taunt();
		StartCoroutine("TrickHelper");
		titleMotorcycle.SetFlames(false, false);
		shouldShowBackButton = false;
		StartCoroutine(FadeColor(0.82f, 1));
		yield return null;
	}
	
	public void ShowMultiplayer(){
		BAGAnalytics.TrackScreen("Multiplayer");
		HideMenus();
		GasCapsUI.i.Hide(true);
		StartCoroutine("ShowMultiplayerHelper");
	}
	
	private IEnumerator ShowMultiplayerHelper(){
		// Waits 0.4 s, then reveals the buttons 0.25 s apart; the flags flip only after the last
		// button is shown.
		yield return new WaitForSeconds(0.4f);
		for(int i=0;i<multiplayerButtons.Length;i++){
			multiplayerButtons[i].Show();
			yield return new WaitForSeconds(0.25f);
		}
		selectingMultiplayerGame = true;
		shouldShowBackButton = true;
	}
	
	private IEnumerator HonkHornHelper(){
		while(true){
			yield return new WaitForSeconds(UnityEngine.Random.Range(15.0f, 30.0f));
			hornCrumb.Play();
		}
	}
	/// <summary>
	/// Exit animation: hides the menus, stops the taunts, drives the bike off, fades to black and
	/// loads the game scene.
	/// </summary>
	private IEnumerator NewGameHelper(){
		float timer = 0;
		float length = 1.8f;
		for(int i=0;i<gameMenuButtons.Length;i++){
			gameMenuButtons[i].Hide();
		}
		for(int i=0;i<mainMenuButtons.Length;i++){
			mainMenuButtons[i].Hide();
		}
		GasCapsUI.i.Hide(true);
		StopCoroutine("TrickHelper");
		yield return new WaitForSeconds(0.3f);
		SelectHighwayScreen.i.Hide();
		titleMotorcycle.StopTitleDriving(false);
		titleMotorcycle.engineScoreCrumb.Play();
		
		Vector3 startPos = titleMotorcycle.transform.position;
		// The target is 25 units along the bike's local negative Z, reached over 1.8 s by Hermite
		// interpolation on timer/length.
		Vector3 endPos = startPos + titleMotorcycle.transform.TransformDirection(new Vector3(0, 0, -25.0f));
		
		while(timer < length){
			titleMotorcycle.transform.position = Vector3x.Hermite(startPos, endPos, timer/length);
			timer += Time.deltaTime;
			yield return null;
		}
		wooshCrumb.Play();
		yield return SingletonScript<Fader>.i.FadeToBlack(1);
		
		Application.LoadLevel("Game");
	}
	
	public void SpawnCharacter(int characterID)
	{
		if(titleMotorcycle){
			Destroy(titleMotorcycle);
		}
		// Spawned at the motorcycleTransform pose with collisions off; the textures come from the
		// stored body and bike skin indices for this character.
		titleMotorcycle = Instantiate(SingletonScript<CharacterManager>.i.CharacterPrefab(characterID), motorcycleTransform.position, motorcycleTransform.rotation) as Motorcycle;
		titleMotorcycle.StopCollisions();
		// Renderer.material gives this renderer its own material instance, so the textures change
		// only this bike.
		titleMotorcycle.BikerRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BodyTexture(characterID,SingletonScript<CharacterManager>.i.GetBodyIndex(characterID));
		titleMotorcycle.BikeRenderer.material.mainTexture = SingletonScript<CharacterManager>.i.BikeTexture(characterID,SingletonScript<CharacterManager>.i.GetBikeIndex(characterID));
		// Matches ShowStoreHelper, so a rider spawned while the store is open still shows its
		// name.
		if(SingletonScript<Store>.i.Visible){
			titleMotorcycle.ShowName();
		}
		
		titleMotorcycle.StartTitleDriving();
	}
	
	/// <summary>
	/// Scrolls the highway backward along its own forward axis at 110 units per second, so the bike
	/// appears to drive; at 60 fps that is about 1.83 units a frame. While the truck or highway is
	/// missing, all of this is skipped, including the back-button timer.
	/// </summary>
	private void Update()
	{
		Highway highway = SingletonScript<SpawnManager>.i.Highway;
		
		if(titleTruck == null || highway == null){
			return;
		}
		
		highway.transform.position += highway.transform.forward * Time.deltaTime * -110;
		
		timeSinceBackButtonVisible += Time.deltaTime;
	}
	
	private void LateUpdate()
	{
		if(titleMotorcycle == null){
			return;
		}
		
		if(SingletonScript<Store>.i.Visible){
			// Aims the customize pose at a point 0.7 units above the bike each frame; LateUpdate
			// runs after every Update, so it sees the bike's final position for the frame.
			customizeTransform.LookAt(titleMotorcycle.transform.position + Vector3.up * 0.7f);
		}
		
		if(!CameraUtilities.panning && SingletonScript<Store>.i.Visible){
			cameraTransform.position = customizeTransform.position;
			cameraTransform.rotation = customizeTransform.rotation;
		}
	}
	
	/// <summary>
	/// Checks in order: a connected match, then the game-type or multiplayer screens, then the
	/// store. The overlay is hidden and the back clip plays even when no branch matched.
	/// </summary>
	private void BackButtonPressed()
	{
		if(SingletonScript<MultiplayerManager>.i.connected){
			SingletonScript<MultiplayerManager>.i.LeaveMatch();
			StartCoroutine("ShowMainMenuHelper");
		} else if(selectingGameType || selectingMultiplayerGame){
			StartCoroutine("ShowMainMenuHelper");
		} else if (SingletonScript<Store>.i.Visible){
			StartCoroutine("ShowMainMenuHelper");
			StartCoroutine("HideStoreHelper");
		}
		SingletonScript<ConnectingUI>.i.Hide();
		SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.backClip, 1, 1);
	}
	
	public void MuteButtonPressed()
	{
		// Flips the flag first, then stops or restarts the title music to match it.
		SingletonScript<MusicManager>.i.Muted = !SingletonScript<MusicManager>.i.Muted;
		if(SingletonScript<MusicManager>.i.Muted){
			SingletonScript<MusicManager>.i.StopMusic();
			BAGAnalytics.TrackEvent("Pressed Music Audio Off Button");
		} else {
			SingletonScript<MusicManager>.i.PlayTitleMusic();
			BAGAnalytics.TrackEvent("Pressed Music Audio On Button");
		}
	}
	
	private void FullscreenButtonPressed()
	{
		// Toggles between fullscreen at the display's current resolution and a 1024×640 window.
		if(!Screen.fullScreen){
			Screen.SetResolution(Screen.currentResolution.width,Screen.currentResolution.height,true);
		} else {
			Screen.SetResolution(1024,640,false);	
		}
	}
	
	private void FacebookButtonPressed()
	{
		SingletonScript<SocialManager>.i.FacebookButtonPressed();
		BAGAnalytics.TrackEvent("Pressed Facebook Button");
	}
	
	private void BAGButtonPressed()
	{
		moreGamesDialog = Instantiate(moreGamesDialogPrefab) as MoreGamesDialog;
		BAGAnalytics.TrackEvent("Pressed BAG Button");
	}
	
	private void BoostPressed()
	{
		ShowStore();
	}
	
	/// <summary>
	/// Written by ShowMoreApps from realtimeSinceStartup, which time scale does not affect.
	/// </summary>
	float timeOfLastAd;
	
	private void SettingsPressed()
	{
		Dialog settings = Instantiate(settingsDialog);
		// Wires the dialog's Done Button to its own Close.
		settings.SetEvent("Done Button", settings.gameObject, "Close");
	}
	
	private void ShowMoreApps()
	{
		timeOfLastAd = Time.realtimeSinceStartup;
		
		BAGAnalytics.TrackScreen("More Apps");
	}
	
	/// <summary>
	/// Ignores pause events in the first second after the scene loads; when the app resumes after
	/// that, local notifications are checked again, as in Start.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if(Time.timeSinceLevelLoad < 1){
			return;
		}
		if(!pause){
			SingletonScript<PushRewardManager>.i.CheckForLocalNotifications();
		}
	}
	
}
