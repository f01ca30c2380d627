/*
 * Shows the two-player result of a multiplayer race and handles the buttons that follow it. Show
 * fills both columns from the character, multiplayer, motorcycle and game managers. It labels each
 * side Winner, Loser or Tie by comparing scores. When the scores differ, it starts
 * GiveGasCapsHelper, which flies a gas-cap graphic to the higher scorer's column and adds 10 to
 * that side. The handlers then leave for the title scene, ask for a rematch, or jump to a new
 * match; the title and new-match paths may show an interstitial ad first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndGameScreenMP : UIScreen {
	//defaults:	
	public Renderer playerIcon1Renderer;
	public UIText player1NameText;
	public UIText player1ScoreText;
	public UIText player1GasText;
	public UIText player1StatusText;//win, lose, tie 
	public Renderer playerIcon2Renderer;
	public UIText player2NameText;
	public UIText player2ScoreText;
	public UIText player2GasText;
	public UIText player2StatusText;//win, lose, tie
	public Transform gasCapsTransform = null;
	
	public UIButton rideAgainButton = null;
	public UIButton newMatchButton = null;
	public UIButton mainMenuButton = null;
	
	public Renderer waitingOnOpponentRenderer = null;
	public Renderer opponentLeftRenderer = null;
	public UIButton watchReplayButton = null;
	
	public AudioClip showRewardClip = null;
	public AudioClip rewardFlyClip = null;
	
	/// <summary>
	/// Captured once in Start; GiveGasCapsHelper moves the graphic back here before each flight, so
	/// a repeated Show starts the flight from the same spot.
	/// </summary>
	Vector3 gasCapsStartPos;
	static EndGameScreenMP s_Instance = null;
	/// <summary>
	/// Finds the instance in the scene on first use and caches it; if none exists it logs an error
	/// and returns null, so callers must handle null.
	/// </summary>
	public static EndGameScreenMP i { 
		get {
			if( s_Instance == null ) {
				s_Instance = FindObjectOfType(typeof(EndGameScreenMP)) as EndGameScreenMP;
				if( s_Instance == null ) {
					Debug.Log("Error: There needs to be exactly one EndGameScreenMP in the scene.");
				}
			}
			return s_Instance;
		}
	}
				
	public override void OnDisable() {
		s_Instance = null;		
	}
				
	public override void OnEnable() {
		s_Instance = this;
	}
		
	//*// // DEFAULTS //*//

	void Start() {
		gasCapsStartPos = gasCapsTransform.position;
	}
	
	public override void Show() {
		Texture2D texture1 = SingletonScript<CharacterManager>.i.IconTexture( SingletonScript<CharacterManager>.i.SelectedCharacterID );
		Texture2D texture2 = SingletonScript<CharacterManager>.i.IconTexture( SingletonScript<MultiplayerManager>.i.OpponentCharacterID );
		
		if( texture1 != null ) {
			playerIcon1Renderer.material.mainTexture = texture1;	
		}
		if( texture2 != null )
			playerIcon2Renderer.material.mainTexture = texture2;
		
		player1NameText.Text = SingletonScript<MultiplayerManager>.i.Alias();
		player2NameText.Text = SingletonScript<MultiplayerManager>.i.opponentName;
		
		// The n0 format groups digits and drops decimals, so a score of 12345 shows as 12,345pts
		// where the culture uses commas.
		player1ScoreText.Text = SingletonScript<MotorcycleManager>.i.Player.Score.ToString( "n0" ) + "pts";
		player2ScoreText.Text = SingletonScript<MotorcycleManager>.i.Opponent.Score.ToString( "n0" ) + "pts";
		
		player1GasText.Text = SingletonScript<GameManager>.i.EarnedGasCaps.ToString( "n0" );
		player2GasText.Text = SingletonScript<GameManager>.i.OpponentEarnedGasCaps.ToString( "n0" );
		
		// Only the two scores decide the result; equal scores, including 0 to 0, give Tie to both
		// sides.
		if( SingletonScript<MotorcycleManager>.i.Player.Score > SingletonScript<MotorcycleManager>.i.Opponent.Score ) {
			player1StatusText.Text = "Winner";
			player2StatusText.Text = "Loser";
		}
		else if( SingletonScript<MotorcycleManager>.i.Player.Score < SingletonScript<MotorcycleManager>.i.Opponent.Score ) {
			player1StatusText.Text = "Loser";
			player2StatusText.Text = "Winner";
		}
		else {
			player1StatusText.Text = "Tie";
			player2StatusText.Text = "Tie";
		}
		
		base.Show();
		
		Utilityx.SetVisibility( gasCapsTransform, false );
		
		SingletonScript<Vignette>.i.Show();
		watchReplayButton.Hide( true );
		
		if( SingletonScript<MotorcycleManager>.i.Player.Score != SingletonScript<MotorcycleManager>.i.Opponent.Score ) {
			StartCoroutine( GiveGasCapsHelper() );	
		}
		
		waitingOnOpponentRenderer.enabled = false;
		opponentLeftRenderer.enabled = false;
		newMatchButton.Show();
		
		// With the opponent gone a rematch cannot happen, so the ride-again button is hidden and
		// the notice shown, while New Match stays available.
		if( !SingletonScript<MultiplayerManager>.i.connected ) {
			opponentLeftRenderer.enabled = true;
			rideAgainButton.Hide( true );
		}
	}
	
	IEnumerator SlideInHelper() {
		yield return new WaitForSeconds( 1.2f );
		playerIcon1Renderer.enabled = true;
		SlideIn.SlideInTransform( playerIcon1Renderer.transform, 0.5f, Vector3.up * -0.9f );
	}
	
	/// <summary>
	/// Runs about four seconds in all: 1.2 s before the graphic appears with the reward sound, 2.5
	/// s on display, then a 0.3 s flight before the counts change.
	/// </summary>
	IEnumerator GiveGasCapsHelper() {
		yield return new WaitForSeconds( 1.2f );
		
		gasCapsTransform.position = gasCapsStartPos;
		Utilityx.SetVisibility( gasCapsTransform, true );
		
		SingletonScript<AudioManager>.i.PlayClip( showRewardClip, 1.0f, 1.0f );
		yield return new WaitForSeconds( 2.5f );
		
		SingletonScript<AudioManager>.i.PlayClip( rewardFlyClip, 1.0f, 1.0f );
		
		Vector3 startPos = gasCapsStartPos;
		Vector3 targetPos = player1GasText.transform.position;
		
		// This coroutine only starts when the scores differ, so testing for a lower player score
		// is enough to pick the higher scorer's gas text.
		if( SingletonScript<MotorcycleManager>.i.Player.Score < SingletonScript<MotorcycleManager>.i.Opponent.Score ) {
			targetPos = player2GasText.transform.position;
		}
		
		float timer = 0;
		float length = 0.3f;
		while( timer < length ) {
			gasCapsTransform.position = Vector3.Lerp( startPos, targetPos, timer / length );
			timer += Time.deltaTime;
			yield return null;	
		}
		
		Utilityx.SetVisibility( gasCapsTransform, false );
		
		if( SingletonScript<MotorcycleManager>.i.Player.Score > SingletonScript<MotorcycleManager>.i.Opponent.Score ) {
			SingletonScript<GameManager>.i.EarnGasCaps( 10 );	
		}
		else {
			SingletonScript<GameManager>.i.OpponentEarnedGasCaps += 10;
		}
		
		SingletonScript<CharacterManager>.i.GiveGasCaps( SingletonScript<GameManager>.i.EarnedGasCaps );
		
		player1GasText.Text = SingletonScript<GameManager>.i.EarnedGasCaps.ToString( "n0" );
		player2GasText.Text = SingletonScript<GameManager>.i.OpponentEarnedGasCaps.ToString( "n0" );
	}
	
	void MainMenuButtonPressed() {
		if( SingletonScript<MultiplayerManager>.i ) {
			SingletonScript<MultiplayerManager>.i.LeaveMatch();
		}
		StartCoroutine( "PlayAdAndReturnToMainMenu" );
	}
	
	IEnumerator PlayAdAndReturnToMainMenu() {
		// An ad is shown when nothing has been bought, when the device reports as jailbroken, or
		// when the debug flag forces it.
		if( !PackManager.HasBoughtSomething() || SingletonScript<DeviceManager>.i.IsJailbroken() || SingletonScript<AdManager>.i.debugForceShow ) {
			SingletonScript<AdManager>.i.ShowInterstitial();
			// The half-second wait gives the ad time to report itself as showing; the loop then
			// polls each frame until both the interstitial and the video are done.
			yield return new WaitForSeconds( 0.5f );
			while( SingletonScript<AdManager>.i.ShowingInterstitial() || SingletonScript<AdManager>.i.ShowingVideo() ) {
				yield return null;	
			}
		}
		
		SingletonScript<Fader>.i.Set( 1.0f );
		Application.LoadLevel( "Title" );
	}
	
	void RideAgainButtonPressed() {
		rideAgainButton.Hide( true );
		waitingOnOpponentRenderer.enabled = true;
		// Checking first avoids sending a second rematch request when one is already pending.
		if( !SingletonScript<MultiplayerManager>.i.WaitingForRematch() ) {
			SingletonScript<MultiplayerManager>.i.Rematch();	
		}
	}
	
	void NewMatchButtonPressed() {
		if( !PackManager.HasBoughtSomething() || SingletonScript<DeviceManager>.i.IsJailbroken() || SingletonScript<AdManager>.i.debugForceShow ) {
			// Uses the same ad test as the main-menu path and resets the stored count of plays
			// since the last ad to zero.
			PlayerPrefsx.SetInt( "PlaysSinceAndroidAd", 0 );
			SingletonScript<AdManager>.i.ShowInterstitial();
		}
		SingletonScript<Fader>.i.Set( 1.0f );
		SingletonScript<MultiplayerManager>.i.LeaveMatch();
		SingletonScript<MultiplayerManager>.i.JumpToMultiplayer();
	}
	
	public override void Hide() {
		base.Hide();
		EndGameMPScene.i.Hide();
	}
	
	void WatchReplayPressed() {
		Everyplay.PlayLastRecording();
	}
}
