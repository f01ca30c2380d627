/*
 * Runs each round of the game from setup to the results screen. Awake reads the saved game type
 * and Start calls NewGame, which resets time, UI, highway and audio. NewGame then hands off to
 * NewGameHelper, which spawns the riders, plays the intro and finally sets gameActive; only after
 * that do Update, FixedUpdate and Score act. A player crash runs CrashHelper, which records scores
 * once through GetMedicalScores and calls EndGame; EndGame clears gameActive, stops every
 * coroutine and hands over to EndGameHelper for the results screen. Online matches skip the
 * medical sequence, stream the local bike's state each physics step and end when the shared end
 * time passes, while Ride Again, Rematch, pause and back buttons loop back into NewGame or Pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : SingletonScript<GameManager>
{	
	/// <summary>
	/// Raised near the end of NewGame; the flag is true only for the call made from Start.
	/// </summary>
	public static System.Action<bool> newGameEvent;
	public static System.Action startGameEvent;
	/// <summary>
	/// Raised from Score with the scoring bike and the car distance, before any points are added.
	/// </summary>
	public static System.Action<Motorcycle, float> scoreEvent;
	/// <summary>
	/// Raised during the single-player crash sequence after scores are recorded and, in Arcade and
	/// Fugitive, once the screenshot exists.
	/// </summary>
	public static System.Action tallyMedicalBillsEvent;
	/// <summary>
	/// Raised by EndGame after time scale and field of view are restored, just before EndGameHelper
	/// starts.
	/// </summary>
	public static System.Action<GameType, EndGameType> endGameEvent;
	
	/// <summary>
	/// Captured in Awake from playerStartTransform and handed to SetupPlayers each round, so later
	/// moves of that transform don't change the spawn point.
	/// </summary>
	Vector3 initialPlayerPos;
	Quaternion initialPlayerRot;
	public Transform playerStartTransform;

	/// <summary>
	/// Instantiated per round by NewGame and destroyed at the next NewGame; single-player rounds
	/// make scoreUI, speedometerUI and boostsUI, online rounds only scoreUI and scoreUIAlt.
	/// </summary>
	public ScoreUI scoreUI;
	public ScoreUI scoreUIAlt;
	public ScoreUI scoreUIPrefab;
	public Speedometer speedometerUI;
	public Speedometer speedometerUIPrefab;
	public BoostsUI boostsUI;
	public BoostsUI boostsUIPrefab;

	public TextMesh multiplayerEndText;
	public TextMesh multiplayerEndSubText;
	public GameObject endGameMultiplayerPrefab;
	/// <summary>
	/// Destroyed at the start of NewGame when set.
	/// </summary>
	GameObject endGameMP;
	
	public AudioClip endGameHospitalClip;
	public AudioClip endGamePoliceStationClip;
	
	public AudioCrumb boostCrumb;
	public AudioCrumb scoreCrumb;
	public AudioCrumb perfectScoreCrumb;
	public AudioCrumb medicalBillCrumb;
	public AudioCrumb medicalBillItemCrumb;
	public AudioCrumb wooshCrumb;
	public AudioCrumb endGameMultiplayerCrumb;
	
	AudioSource audioSource;
	public AudioSource highwayAmbientObj;
	public AudioSource slowMoAudioObj;
	
	public FloatingText endGameFloatingTextPrefab;
	
	Transform uiCameraTransform;
	
	/// <summary>
	/// Starts at EndGame so the first NewGame passes its guard; Playing, Crashing and EndGame are
	/// the states this class sets.
	/// </summary>
	GameState gameState = GameState.EndGame;
	
	/// <summary>
	/// True only between the end of NewGameHelper's intro and EndGame; Update, Score and EndGame do
	/// nothing while it is false.
	/// </summary>
	bool gameActive;
	GameType gameType;
	bool paused;
	
	/// <summary>
	/// Set to 0 when the player's crash sequence starts and grown by IncreaseBill; GetMedicalScores
	/// picks a random amount for Arcade and Fugitive when it is still 0.
	/// </summary>
	int medicalBill;
	/// <summary>
	/// Lifetime total read from prefs plus this run's bill, also used for the achievement
	/// percentage.
	/// </summary>
	int totalMedicalCosts;
	
	/// <summary>
	/// Gas caps gained this run through Score and EarnGasCaps, handed to CharacterManager by
	/// GetMedicalScores.
	/// </summary>
	int earnedGasCaps;
	int opponentEarnedGasCaps;
	
	public float multiplayerMotorcycleStartSpeed = 140;
	public float multiplayerGameLength = 10f;
	/// <summary>
	/// Reset to multiplayerMotorcycleStartSpeed by every NewGame.
	/// </summary>
	float multiplayerMotorcycleSpeed;
	
	/// <summary>
	/// The main camera's culling mask as read in Start; NewGame restores it after EndGameHelper
	/// sets the mask to 0 for single-player results.
	/// </summary>
	int renderEverythingCameraMask;
	
	float timeSinceBackButtonVisible;
	bool shouldShowBackButton = false;
	
	/// <summary>
	/// Scaled seconds since the last accepted SlowMo; SlowMo ignores calls under 0.2 seconds apart.
	/// </summary>
	float secondsSinceLastSlowMo;
	
	/// <summary>
	/// Set by ShowMainAd and read by EndGameHelper to add a short gap after the ad.
	/// </summary>
	bool didShowAd = false;
	
	/// <summary>
	/// Set by PlayAgainHelper to block a second Ride Again press and to keep EndGameHelper from
	/// re-enabling the end buttons; NewGame clears it.
	/// </summary>
	bool playingAgain = false;
	
	bool medicalScoresRecorded = false;
	
	public AudioClip[] fugitiveStartClips;
	
	public bool GameActive
	{
		get
		{
			return this.gameActive;	
		}
	}
	
	public GameType GameType
	{
		get
		{
			return this.gameType;	
		}
	}
	
	public GameState GameState
	{
		get
		{
			return this.gameState;	
		}
	}
	
	public bool Paused
	{
		get
		{
			return this.paused;	
		}
	}
	
	/// <summary>
	/// Reads the live score from MotorcycleManager's player rather than a copy kept here.
	/// </summary>
	public int CloseCallsScore
	{
		get
		{
			return SingletonScript<MotorcycleManager>.i.Player.Score;
				
		}
	}
	
	public int OpponentScore
	{
		get
		{
			return SingletonScript<MotorcycleManager>.i.Opponent.Score;
				
		}
	}
	
	public int EarnedGasCaps
	{
		get
		{
			return this.earnedGasCaps;
		}
	}
	
	public int OpponentEarnedGasCaps
	{
		get
		{			
			return this.opponentEarnedGasCaps;
		}
		set
		{
			this.opponentEarnedGasCaps = value;
		}
	}
	
	/// <summary>
	/// A stored 0, or no stored value, means the long first-run intro still has to play;
	/// NewGameHelper stores 1 after the camera pan and TutorialButtonPressed stores 0 again.
	/// </summary>
	public bool FirstRunOfSession
	{
		get
		{
			return PlayerPrefsx.GetIntSimple("FirstRunOfSession", 0) == 0;	
		}
	}
	
	public float MultiplayerMotorcycleSpeed
	{
		get
		{
			return this.multiplayerMotorcycleSpeed;	
		}
	}
	
	/// <summary>
	/// Levels counts as single player and ArcadeMultiplayer is the only online type, so for each of
	/// the four types Awake can set, exactly one of this and MultiplayerGame holds.
	/// </summary>
	public bool SingleplayerGame
	{
		get
		{
			return gameType == GameType.Arcade || gameType == GameType.Fugitive || gameType == GameType.Levels;
		}
	}
	
	public bool MultiplayerGame
	{
		get
		{
			return gameType == GameType.ArcadeMultiplayer;
		}
	}
	
	/// <summary>
	/// Handlers are added here and removed in OnDisable so a disabled manager receives no crash,
	/// alert or disconnect calls.
	/// </summary>
	void OnEnable()
	{
		Prime31.EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
		Motorcycle.motorcycleCrashedEvent += motorcycleCrashedEvent;
		MultiplayerManager.opponentDisconnectedEvent += opponentDisconnectedEvent;
	}
	
	void OnDisable()
	{
		Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
		Motorcycle.motorcycleCrashedEvent -= motorcycleCrashedEvent;
		MultiplayerManager.opponentDisconnectedEvent -= opponentDisconnectedEvent;
	}
	
	// Use this for initialization
	void Awake()
	{
		this.initialPlayerPos = this.playerStartTransform.position;
		this.initialPlayerRot = this.playerStartTransform.rotation;
		
		// Maps the stored index 0 to 3 onto a game type; any other index is logged and leaves
		// gameType at its default value.
		switch(PlayerPrefsx.GetIntSimple("GameType", 0))
		{
		case 0:
			this.gameType = GameType.Arcade;
			break;
		case 1:
			this.gameType = GameType.ArcadeMultiplayer;
			break;			
		case 2:
			this.gameType = GameType.Fugitive;
			break;
		case 3:
			this.gameType = GameType.Levels;
			break;
		default:
			Debug.Log("No gametype with index: " + PlayerPrefsx.GetIntSimple("GameType", 0));
			break;
		}
		
		this.gameActive = false;
		this.paused = false;
		
		this.audioSource = this.GetComponent<AudioSource>();
		
		// Needs a camera tagged UICamera in the scene; the per-round UI objects are parented to
		// its transform.
		this.uiCameraTransform = GameObject.FindWithTag("UICamera").GetComponent<Camera>().transform;
	}
	// Use this for initialization
	IEnumerator Start()
	{	
		SingletonScript<Fader>.i.Set(1.0f);
		
		// Waits one frame before reading the camera's culling mask, which becomes the value
		// NewGame restores each round.
		yield return null;
		
		this.renderEverythingCameraMask = SingletonScript<GameCamera>.i.MainCamera.cullingMask;
		
		NewGame(true);
	}
	
	public bool ShouldShowBackButton
	{
		get
		{
			return this.shouldShowBackButton;	
		}
	}
	
	/// <summary>
	/// Resets all per-round state and the scene, builds the UI for the game type, then hands
	/// spawning and the intro to NewGameHelper. It refuses to run while a round is Playing or
	/// active, so it works only after EndGame or from the initial EndGame state; Start,
	/// PlayAgainHelper and Rematch call it.
	/// </summary>
	private void NewGame(bool firstRun)
	{		
		if(this.gameState == GameState.Playing || gameActive)
		{
			Debugx.Log("Can't start new game" + gameState + " " + this.gameActive);
			return;
		}
		
		this.gameState = GameState.Playing;
		
		// Stops any slow motion still running so the time scale set below is not overwritten on a
		// later frame.
		StopCoroutine("SlowMoHelper");
		
		Time.timeScale = 1.0f;
		// 0.02 is the normal physics step; SlowMoHelper halves it at half speed, so both values
		// are restored together.
		Time.fixedDeltaTime = 0.02f;
		
		playingAgain = false;
		medicalScoresRecorded = false;
		
		Camera.main.fieldOfView = 60;
		
		
		this.totalMedicalCosts = 0;
		
		this.earnedGasCaps = 0;
		this.opponentEarnedGasCaps = 0;
		
		this.paused = false;
		
		SingletonScript<Fader>.i.Set(1.0f);
		
		SingletonScript<Vignette>.i.Reset();
		
		SingletonScript<BlackBars>.i.ShowImmediately();

	
		// Quality levels above 1 get a shadow distance of 160; the crash and end code drop it back
		// to 30.
		if(QualitySettings.GetQualityLevel() > 1)
		{
			QualitySettings.shadowDistance = 160;
		}
		else
		{
			QualitySettings.shadowDistance = 30;
		}
		
		EndGameScreen.i.Hide();
		
		if(gameType == GameType.Arcade || gameType == GameType.Fugitive)
		{
			SingletonScript<ScreenshotManager>.i.Reset();
		}
		
		this.shouldShowBackButton = false;
		this.timeSinceBackButtonVisible = 0;
		
		SingletonScript<GameCamera>.i.NewGame();
		
		multiplayerMotorcycleSpeed = multiplayerMotorcycleStartSpeed;
		
		SingletonScript<PauseScreen>.i.Hide();
		
		// Listeners run after the camera and pause screen are reset but before the UI is rebuilt
		// and the highway created.
		if(newGameEvent != null)
		{
			newGameEvent(firstRun);
		}
		
		GameObject oppLeft = GameObject.Find("MP Opponent Left");
		
		if(oppLeft)
		{
			oppLeft.GetComponent<Renderer>().enabled = false;	
		}
		
		if(endGameMP != null)
		{
			GameObject.Destroy(endGameMP.gameObject);
		}
		
		audioSource.Stop();
		SingletonScript<MusicManager>.i.PlayMusic();
		
		multiplayerEndText.GetComponent<Renderer>().enabled = false;
		multiplayerEndSubText.GetComponent<Renderer>().enabled = false;
		
		// Destroys last round's UI objects before new ones are instantiated, so none pile up
		// across rounds.
		if(speedometerUI)
		{			
			GameObject.Destroy(speedometerUI.gameObject);
		}
		
		if(boostsUI)
		{			
			GameObject.Destroy(boostsUI.gameObject);
		}
		
		if(scoreUI)
		{			
			GameObject.Destroy(scoreUI.gameObject);
		}
		
		if(scoreUIAlt)
		{			
			GameObject.Destroy(scoreUIAlt.gameObject);
		}
		
		// Single-player rounds get a speedometer, boost display and score display parented to the
		// UI camera.
		if(SingleplayerGame)
		{
			speedometerUI = Script.Instantiate(speedometerUIPrefab) as Speedometer;
			boostsUI = Script.Instantiate(boostsUIPrefab) as BoostsUI;
			scoreUI = Script.Instantiate(scoreUIPrefab) as ScoreUI;
			
			speedometerUI.transform.parent = uiCameraTransform;
			boostsUI.transform.parent = uiCameraTransform;
			scoreUI.transform.parent = uiCameraTransform;
		}
		else if(gameType == GameType.ArcadeMultiplayer)
		{
			scoreUI = Script.Instantiate(scoreUIPrefab) as ScoreUI;
			scoreUIAlt = Script.Instantiate(scoreUIPrefab) as ScoreUI;
			
			// Mirrors the second score display about x = 0.2, set before parenting: a main display
			// at x = 1.0 puts the other at -0.6.
			scoreUIAlt.transform.position = new Vector3(-scoreUI.transform.position.x + .4f, scoreUI.transform.position.y, scoreUI.transform.position.z);
			
			scoreUI.transform.parent = uiCameraTransform;
			scoreUIAlt.transform.parent = uiCameraTransform;
			
			
			// Both colours come from scoreUI's fields; scoreUI, which Score updates for the
			// player, gets texture 0 and scoreUIAlt, updated for the opponent, gets 1.
			scoreUI.SetColor(scoreUI.multiplayerMainColor);
			scoreUIAlt.SetColor(scoreUI.multiplayerAltColor);
			
			scoreUI.SetMPTexture(0);
			scoreUIAlt.SetMPTexture(1);
			
			
			if(speedometerUI)
			{
				GameObject.Destroy(speedometerUI.gameObject);
			}
			
			if(boostsUI)
			{
				GameObject.Destroy(boostsUI.gameObject);
			}
		}
		
		// Levels mode loads its saved level and selects the saved highway before CreateHighway
		// builds it; other modes switch LevelManager off.
		if(gameType == GameType.Levels)
		{
			SingletonScript<LevelManager>.i.Load();
			SingletonScript<LevelManager>.i.running = true;
			SingletonScript<HighwayManager>.i.SetHighway(SingletonScript<LevelManager>.i.savedHighway.highwayNum);
		}
		else
		{
			SingletonScript<LevelManager>.i.running = false;	
		}
		
		SingletonScript<SpawnManager>.i.CreateHighway(true);
		SingletonScript<AdManager>.i.CacheInterstitial();
		
		// Displays start hidden at once and are shown by NewGameHelper after the intro animation,
		// with the same -2 and 2 arguments.
		if(speedometerUI)
		{
			speedometerUI.Hide(true);
		}
		
		if(boostsUI)
		{
			boostsUI.Hide(true);
		}
		
		if(scoreUI)
		{
			scoreUI.Hide(true, -2);
		}
		
		if(scoreUIAlt)
		{
			scoreUIAlt.Hide(true, 2);
		}
		
		slowMoAudioObj.Stop();
		highwayAmbientObj.Play();
		
		SingletonScript<Vignette>.i.Hide(true);
		
		SingletonScript<GameCamera>.i.MainCamera.cullingMask = renderEverythingCameraMask;
		
		SingletonScript<BloodManager>.i.ClearBlood();
		
		// The rest of the round start runs over several frames in NewGameHelper.
		StartCoroutine(NewGameHelper());
		
		// Online rounds allow the back button from the start; single-player rounds wait until
		// NewGameHelper finishes the camera pan.
		if(MultiplayerGame)
		{
			shouldShowBackButton = true;	
		}
	}
	
	/// <summary>
	/// Sequences the round start: online it first sends an in-game packet and waits for the
	/// opponent, then it spawns traffic and riders, points the camera at the player, plays the
	/// intro and pan, shows the UI, and finally sets gameActive and raises startGameEvent.
	/// </summary>
	IEnumerator NewGameHelper()
	{
		Debugx.Log(gameType.ToString());
		
		if(scoreUI)
		{
			scoreUI.Reset();
		}
		
		if(gameType == GameType.ArcadeMultiplayer)
		{
			// The loop body runs once because of the break; the inner wait ends when the opponent
			// is flagged in game or after one second of scaled time.
			while(true)
			{	
				ByteStream bytestream = new ByteStream();
				bytestream.Serialize((int) PacketType.OPPONENT_IN_GAME);	
				MultiplayerManager.SendPacket(bytestream.Bytes, true);
				float timer = 0;
				while(!SingletonScript<MultiplayerManager>.i.OpponentInGame 
				   && timer < 1.0f)
				{
					timer += Time.deltaTime;
					yield return null;
				}
				
				Debugx.Log("done waiting for opponent: "+ timer);
				break;			
			}
			
			
		}
		
		Debugx.Log("spawning");
		
		SingletonScript<SpawnManager>.i.NewGameHelper();		
		
		// Players must exist before the camera is given the player and before the drive-in
		// coroutines below read Player and Opponent.
		SingletonScript<MotorcycleManager>.i.SetupPlayers(gameType, initialPlayerPos, initialPlayerRot);

		
		SingletonScript<GameCamera>.i.SetPlayer(SingletonScript<MotorcycleManager>.i.Player);
		SingletonScript<GameCamera>.i.CameraSway.Begin();
		SingletonScript<GameCamera>.i.CameraState = CameraState.Moving;
		
		SingletonScript<Fader>.i.FadeFromBlack(2.0f);
		
		if(SingleplayerGame || MultiplayerGame)
		{
			// Starts a gameplay recording when supported; EndGameHelper stops it.
			if(Everyplay.IsSupported() && Everyplay.IsRecordingSupported())
			{
				Everyplay.StartRecording();
			}
		}
		
		// Drive-ins run alongside the intro animation instead of being awaited.
		StartCoroutine(DriveInHelper(SingletonScript<MotorcycleManager>.i.Player));
		
		if(SingletonScript<GameManager>.i.MultiplayerGame)
		{
			StartCoroutine(OpponentDriveInHelper());	
			StartCoroutine(DriveInHelper(SingletonScript<MotorcycleManager>.i.Opponent));
		}
		
		// Waits for the camera's intro animation before the black bars lift and the UI appears.
		yield return SingletonScript<GameCamera>.i.IntroAnimation();
		
		SingletonScript<BlackBars>.i.Hide(.65f);
		
		if(speedometerUI)
		{
			speedometerUI.Show();
		}
		
		if(boostsUI)
		{
			boostsUI.Show();
		}
		
		if(scoreUI)
		{
			scoreUI.Show(-2);
		}
		
		if(scoreUIAlt)
		{
			scoreUIAlt.Show(2);
		}
		
		if(MultiplayerGame)
		{
			MPClockUI.i.Show();
		}
		
		
		if(SingleplayerGame && SingletonScript<MissionManager>.i.ShouldShow)
		{
			SingletonScript<ChallengesUI>.i.Show();
		}
		
		yield return SingletonScript<GameCamera>.i.PanToPlayer();
		
		if(gameType == GameType.ArcadeMultiplayer)
		{
			SingletonScript<MotorcycleManager>.i.Opponent.HideName();	
		}
		
		// Only now can the back button act, and the stored flag makes later drive-ins short.
		this.shouldShowBackButton = true;
		
		PlayerPrefsx.SetIntSimple("FirstRunOfSession", 1);
		
		SingletonScript<GameCamera>.i.CameraState = CameraState.FollowingPlayer;
		
		// From here Update, Score, EndGame and pausing respond.
		gameActive = true;
		
		if(startGameEvent != null)
		{
			startGameEvent();
		}
		
		// Fugitive rounds play a random start clip 1 to 1.5 seconds after the round goes live.
		yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f, 1.5f));
		
		if(gameType == GameType.Fugitive)
		{
			SingletonScript<AudioManager>.i.PlayClip(fugitiveStartClips[UnityEngine.Random.Range(0, fugitiveStartClips.Length)], 1.0f, 1.0f);
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Plays one rider's entrance. After the first run, single-player bikes are shifted 2.82 units
	/// along negative x, wait 0.5 seconds and animate driving in. On the first run, or online, it
	/// waits 10.8 seconds and only the player does a wheelie with a start voice line; online it
	/// also waits until the match is ready.
	/// </summary>
	IEnumerator DriveInHelper(Motorcycle moto)
	{
		if(!SingletonScript<GameManager>.i.FirstRunOfSession && !SingletonScript<GameManager>.i.MultiplayerGame)
		{
			moto.transform.position += Vector3.right * -2.82f;
		}
		
		// FirstRunOfSession is read before NewGameHelper stores 1, so the first round waits the
		// full 10.8 seconds.
		float waitTime = SingletonScript<GameManager>.i.FirstRunOfSession ? 10.8f : .5f;
		
		yield return null;
		yield return new WaitForSeconds(waitTime);
	
		if(SingletonScript<GameManager>.i.MultiplayerGame)
		{
			while(!SingletonScript<MultiplayerManager>.i.MatchReady())
			{
				yield return null;	
			}
		}
		
		moto.engineRevCrumb.Play();
		
		if(!SingletonScript<GameManager>.i.FirstRunOfSession && !SingletonScript<GameManager>.i.MultiplayerGame)
		{
			moto.AnimateDriveIn();
		}
		else if(moto == SingletonScript<MotorcycleManager>.i.Player)
		{
			moto.MotorcycleAnimation.TauntWheelie();
			SingletonScript<VOManager>.i.Play(VOManager.Type.LevelStart);
		}
		
	}	
	
	/// <summary>
	/// Over two seconds eases the opponent's z from 4 units behind the player to level with it,
	/// keeping the opponent's own x and y; the Hermite curve starts and ends slowly.
	/// </summary>
	IEnumerator OpponentDriveInHelper()
	{
		Motorcycle player = SingletonScript<MotorcycleManager>.i.Player;
		Motorcycle opponent = SingletonScript<MotorcycleManager>.i.Opponent;		
		
		Vector3 newPos = Vector3.zero;
		
		float timer = 0;
		float length = 2.0f;
		while(timer < length)
		{
			newPos.x = opponent.transform.position.x;
			newPos.y = opponent.transform.position.y;
			newPos.z = player.transform.position.z + Mathfx.Hermite(-4, 0, timer/length);
			
			opponent.transform.position = newPos;
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	void Update()
	{
		if(!gameActive ||
			this.paused)
		{
			return;
		}
		
		// While no crash plays out, shows the gap when the opponent is more than 1.2 units behind
		// the player: a z difference of -12.4 reads as 12 ft.
		if(gameType == GameType.ArcadeMultiplayer
		&& gameState != GameState.Crashing)
		{
			Motorcycle player = SingletonScript<MotorcycleManager>.i.Player;
			Motorcycle opponent = SingletonScript<MotorcycleManager>.i.Opponent;
			
			float distance = opponent.transform.position.z - player.transform.position.z;
			
			if(distance < -1.2f)
			{
				SingletonScript<OpponentDistanceUI>.i.Show();
				SingletonScript<OpponentDistanceUI>.i.textMesh.
					text = Mathf.Abs(distance).ToString("n0") + " ft";
			}
			else
			{
				SingletonScript<OpponentDistanceUI>.i.Hide();
			}
		}
		
		// The early return above runs while paused, so holding the key can't unpause; Pause
		// applies the same checks as the pause button.
		if(Input.GetKey("escape"))
		{
			if(this.CanPause())
			{
				this.Pause();
			}
		}
	}
	
	/// <summary>
	/// Online, once the match is ready and an end time is set, sends the local bike's state every
	/// physics step in an unreliable packet and ends the round when network time passes
	/// matchEndTime.
	/// </summary>
	void FixedUpdate()
	{
		if(SingletonScript<GameManager>.i.MultiplayerGame
		&& SingletonScript<GameManager>.i.GameActive
		&& SingletonScript<MultiplayerManager>.i.MatchReady() 
		&& SingletonScript<MultiplayerManager>.i.matchEndTime > 0)
		{
			Motorcycle player = SingletonScript<MotorcycleManager>.i.Player;
			Motorcycle opponent = SingletonScript<MotorcycleManager>.i.Opponent;
			
			ByteStream bytestream = new ByteStream();
			bytestream.Serialize((int) PacketType.MOTORCYCLE_UPDATE);	
			bytestream.Serialize(NetworkTime.Time());		
			// Fields are written in a fixed order: packet type, network time, x, z offset,
			// rotation, speed, brake and throttle flags as 0 or 1, then turn value.
			bytestream.Serialize(player.transform.position.x);
			
			// The server sends a z offset of 0; the client sends how far its player is ahead of
			// the opponent along z.
			if(SingletonScript<MultiplayerManager>.i.isServer)
			{
				bytestream.Serialize(0.0f);
			}
			else
			{
				bytestream.Serialize(player.transform.position.z - opponent.transform.position.z);
			}
			
			
			bytestream.Serialize(player.transform.rotation);
			bytestream.Serialize(player.Speed);
			bytestream.Serialize(player.isBraking == true ? 1 : 0);
			bytestream.Serialize(player.isAccelerating == true ? 1 : 0);
			bytestream.Serialize(player.TurnValue);
			
			MultiplayerManager.SendPacket(bytestream.Bytes, false);
			
			//sync up the ending time
			if(NetworkTime.Time() > SingletonScript<MultiplayerManager>.i.matchEndTime)
			{
				SingletonScript<GameManager>.i.EndGame(EndGameType.FinishedOnline);
			}
		}
		
		if(shouldShowBackButton)
		{
			timeSinceBackButtonVisible += Time.deltaTime;
		}
		
		// Inside FixedUpdate Time.deltaTime is the physics step, so this adds 0.02 per step at
		// normal speed and 0.01 × 0.5 = 0.005 during slow motion.
		secondsSinceLastSlowMo += Time.deltaTime * Time.timeScale;
	}
	
	/// <summary>
	/// Lets a tap end the crash sequence early in single-player games. While the camera button is
	/// visible, presses with x above 75% of the width and y below 20% of the height are ignored: on
	/// a 1000 × 600 screen a press at (800, 100) is skipped. It then records scores and ends the
	/// game.
	/// </summary>
	IEnumerator SkipMedicalBillHelper()
	{
		if(MultiplayerGame)
		{
			yield break;
		}
		
		while(true)
		{
			if(Inputx.InputDownStart())
			{
				//ignore if the camera button is visible & the person is trying to position their 3D camera
				UIButton cameraButton = UIButton.Find("Camera Button");
				if(!cameraButton.Visible || !(Inputx.InputPosition().x > Screen.width*.75f &&
					Inputx.InputPosition().y < Screen.height*.2f))
				{
					break;
				}
			}
			
			yield return null;
		}
		
		// GetMedicalScores does nothing if the crash sequence already recorded, so a late tap
		// doesn't count the run twice.
		GetMedicalScores();
		
		//hardcoded maximum for achievement
		AchievementManager.ReportAchievement("INSURANCE_NIGHTMARE", ((float)totalMedicalCosts/10000000.0f)*100.0f);
		
		// EndGame stops every coroutine, including CrashHelper, which is how a tap cuts the
		// sequence short.
		EndGame(EndGameType.Crashed);
	}
	
	/// <summary>
	/// Adds to the current bill; CrashHelper sets the bill to 0 when the player's crash starts, so
	/// only amounts added after that are counted.
	/// </summary>
	public void IncreaseBill(int amount)
	{
		medicalBill += amount;
	}
	
	/// <summary>
	/// Adds close-call points for a bike that passed a car at carDistance. Single-player points
	/// depend on closeness: InverseLerp maps 1.5 to 3.5 onto 0 to 1, so 1.5 or less gives 5, 1.8
	/// gives 0.15 and so 4, 2.0 gives 0.25 and so 3, 2.2 gives 0.35 and so 2, and 2.5 or more gives
	/// 1. Online every close call is worth 1.
	/// </summary>
	public void Score(Motorcycle scoringMotorcycle, float carDistance)
	{
		// Ignored before the round goes live and for a bike that is not alive.
		if(!gameActive ||
			!scoringMotorcycle.IsAlive)
		{
			return;
		}
		
		Motorcycle player = SingletonScript<MotorcycleManager>.i.Player;
		Motorcycle opponent = SingletonScript<MotorcycleManager>.i.Opponent;
		
		scoreEvent(scoringMotorcycle, carDistance);
		
		float distabs = Mathf.InverseLerp(1.5f, 3.50f, carDistance);
		
		int toAdd = 1;
		
		if(SingleplayerGame)
		{
			if(distabs < 0.1f)
			{
				toAdd = 5;
			}
			else if(distabs < 0.2f)
			{
				toAdd = 4;
			}
			else if(distabs < 0.3f)
			{
				toAdd = 3;
			}
			else if(distabs < 0.5f)
			{
				toAdd = 2;
			}
			else
			{
				toAdd = 1;
			}
		}
		
		// Any bike other than the player is counted as the opponent.
		if(scoringMotorcycle == player)
		{
			this.earnedGasCaps += toAdd;
		}
		else
		{
			opponentEarnedGasCaps += toAdd;
		}
		
		scoringMotorcycle.IncreaseScore(toAdd);
		
		if(scoringMotorcycle == player)
		{
			if(scoreUI)
			{
				scoreUI.SetScore(scoringMotorcycle.Score);
			}
			
			// The player's online score is sent reliably along with the car distance.
			if(MultiplayerGame)
			{
				ByteStream bytestream = new ByteStream();
				bytestream.Serialize((int) PacketType.SCORE);	
				bytestream.Serialize(carDistance);
				bytestream.Serialize(scoringMotorcycle.Score);
				MultiplayerManager.SendPacket(bytestream.Bytes, true);
			}
		}
		else
		{
			if(scoreUIAlt)
			{
				scoreUIAlt.SetScore(opponent.Score);
			}
		}
		
		// Online only the player speeds up, by 4 per close call; single-player rounds call
		// IncreaseSpeed with 0.
		if(MultiplayerGame)
		{
			if(scoringMotorcycle == player)
			{
				scoringMotorcycle.IncreaseSpeed(4);
			}
		}
		else
		{
			scoringMotorcycle.IncreaseSpeed(0);
		}
		
		// A 5-point pass plays the perfect sound instead of the normal one; the boost sound plays
		// either way.
		if(toAdd == 5)
		{
			perfectScoreCrumb.Play();
		}
		else
		{
			scoreCrumb.Play();
		}
		boostCrumb.Play();
	}
	
	/// <summary>
	/// Starts or restarts slow motion, ignored online and within 0.2 seconds of the last one. In
	/// Arcade and Fugitive it also asks for a screenshot after timeUntilScreenshot seconds when
	/// that is positive, the player has taken none and quality is above level 0.
	/// </summary>
	public void SlowMo(float timeUntilScreenshot)
	{
		if(secondsSinceLastSlowMo < .2f
		|| MultiplayerGame)
		{
			return;
		}
		
		// Started by name so it can be stopped by name here and in NewGame; stopping first makes
		// each call replay the full effect.
		this.StopCoroutine("SlowMoHelper");
		this.StartCoroutine("SlowMoHelper");
		
		if(this.gameType == GameType.Arcade 
		|| this.gameType == GameType.Fugitive)
		{
			if(timeUntilScreenshot > 0
			&& !SingletonScript<ScreenshotManager>.i.PlayerTookScreenshot
			&& QualitySettings.GetQualityLevel() != 0)
			{
				SingletonScript<ScreenshotManager>.i.TakeScreenshotInSeconds(timeUntilScreenshot);
			}
		}
		
		secondsSinceLastSlowMo = 0;
	}
	
	/// <summary>
	/// Halves time for half a real second, holds, then eases time scale, physics step, music pitch
	/// and slow-motion volume back to normal over one real second.
	/// </summary>
	IEnumerator SlowMoHelper()
	{
		float timer = 0;
		float length = .5f;
		
		Time.timeScale = .5f;
		// The physics step is halved with the time scale, so physics still runs 50 steps per real
		// second.
		Time.fixedDeltaTime = .01f;
		
		SingletonScript<MusicManager>.i.SetPitch(.5f);
		
		slowMoAudioObj.Play();
		slowMoAudioObj.volume = 1;
		
		while(timer < length)
		{
			// Dividing by timeScale turns scaled delta into real seconds, so the 0.5 length is
			// half a real second.
			timer += Time.deltaTime / Time.timeScale;
	
			yield return null;
		}
		
		// WaitForSeconds counts scaled time, so at half speed this lasts about two real seconds.
		yield return new WaitForSeconds(1.0f);
		
		timer = 0;
		length = 1.0f;
		while(timer < length)
		{
			Time.timeScale = Mathf.Lerp(.5f, 1.0f, timer/length);
			// Keeps the physics step proportional to the time scale: at the midpoint the scale is
			// 0.75 and the step 0.015.
			Time.fixedDeltaTime = .02f  * Mathf.Lerp(.5f, 1.0f, timer/length);
			
			slowMoAudioObj.volume = Mathf.Lerp(1.0f, 0, timer/length);
			
			SingletonScript<MusicManager>.i.SetPitch(Mathf.Lerp(.5f, 1.0f, timer/length));
			
			timer += Time.deltaTime / Time.timeScale;
	
			yield return null;
		}
		
		// Snaps to exact normal values in case the loop stopped short of 1.
		Time.timeScale = 1.0f;
		Time.fixedDeltaTime = .02f;
		
		SingletonScript<MusicManager>.i.SetPitch(1.0f);
		slowMoAudioObj.Stop();
	}
	
	/// <summary>
	/// Fades music volume from 1 to 0 over one real second, then stops the music.
	/// </summary>
	IEnumerator FadeOutMusicHelper()
	{
		float timer = 0;
		float length = 1.0f;
		
		while(timer < length)
		{
			SingletonScript<MusicManager>.i.SetVolume(Mathf.Lerp(1.0f, 0, timer/length));
			
			timer += Time.deltaTime / Time.timeScale;
	
			yield return null;
		}

		SingletonScript<MusicManager>.i.StopMusic();
	}
	
	/// <summary>
	/// Single-player crashes start the crash sequence. Online, a player crash is sent reliably with
	/// the collision layer, and any crashed bike respawns after 3 seconds without ending the round.
	/// </summary>
	void motorcycleCrashedEvent(Motorcycle motorcycleCrashed, int crashObjCollisionLayer)
	{
		if(!MultiplayerGame)
		{	
			this.Crash(motorcycleCrashed);
		}
		else
		{
			if(SingletonScript<MotorcycleManager>.i.Player == motorcycleCrashed)
			{				
    		    ByteStream bytestream = new ByteStream();
        		bytestream.Serialize((int) PacketType.CRASH);	
        		bytestream.Serialize(crashObjCollisionLayer);
    			MultiplayerManager.SendPacket(bytestream.Bytes, true);
			}
			
			motorcycleCrashed.RespawnInSeconds(3);
		}
	}
	
	/// <summary>
	/// Runs CrashHelper as a coroutine; EndGame later stops it along with every other coroutine.
	/// </summary>
	public void Crash(Motorcycle motorcycleCrashed)
	{
		StartCoroutine("CrashHelper", motorcycleCrashed);
	}
	
	/// <summary>
	/// Plays the crash ending. A crash by any bike other than the player ends the round after 2
	/// seconds. For the player it sets Crashing, hides gameplay UI, moves the camera to the ragdoll
	/// and starts the tap-to-skip watcher; online it ends after 5 seconds, otherwise it waits for
	/// the ragdoll to settle, records scores, lists each broken bone and the total bill, and ends
	/// the round.
	/// </summary>
	public IEnumerator CrashHelper(Motorcycle motorcycleCrashed)
	{
		Debugx.Log("crash helper " + gameState);
		
		if(MultiplayerGame)
		{
			SingletonScript<OpponentDistanceUI>.i.Hide();
		}
		
		if(motorcycleCrashed != SingletonScript<MotorcycleManager>.i.Player)
		{	
			Debugx.Log("=== starting end game crash");
			yield return new WaitForSeconds(2.0f);
			Debugx.Log("=== end game crash " + gameState);
			this.GetMedicalScores();
			EndGame(EndGameType.Crashed);
			yield break;
		}
		
		// Crashing blocks pausing and stops Update's online distance display.
		gameState = GameState.Crashing;
		
		//end game   camera angles can't see shadows,cost of drawing too high with shadows
		QualitySettings.shadowDistance = 30;
		
		StartCoroutine(FadeOutMusicHelper());
		
		if(SingleplayerGame)
		{
			SingletonScript<GameCamera>.i.CameraSway.Stop();
		}
		
		//show end game vignette
		if(QualitySettings.GetQualityLevel() >= 2)
		{
			SingletonScript<Vignette>.i.Show();
		}
		
		SingletonScript<GameCamera>.i.MoveCameraToRagdoll();
		
		medicalBill = 0;
		
		if(speedometerUI)
		{		
			speedometerUI.Hide(true);
		}
		
		if(boostsUI)
		{
			boostsUI.Hide(true);
		}
		
		if(scoreUI)
		{			
			scoreUI.Hide(true, -2);
		}
		
		if(scoreUIAlt)
		{			
			scoreUIAlt.Hide(true, 2);
		}
		
		SingletonScript<FloatingTextUI>.i.Hide();
		
		if(SingleplayerGame)
		{
			HighScoreUI.i.Hide();
		}
		
		// Started by name so it can be stopped by name before the normal EndGame at the end.
		StartCoroutine("SkipMedicalBillHelper");
		
		shouldShowBackButton = false;

		if(!MultiplayerGame)
		{
			UIButton.Show("Camera Button");
		}
		
		yield return new WaitForSeconds(5);
		
		if(MultiplayerGame)
		{
			GetMedicalScores();
			EndGame(EndGameType.Crashed);
			yield break;
		}
		
		// Waits until the ragdoll moves at 1 unit per second or less, giving up after 20 seconds
		// of scaled time.
		float timeSafety = 0;
		while(motorcycleCrashed.RiderRagdoll.body.velocity.magnitude > 1f
				&& timeSafety < 20f)
		{
			timeSafety += Time.deltaTime;
			yield return null;
		}
		
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.4f));
		SingletonScript<VOManager>.i.Play(VOManager.Type.Crashed);
		
		yield return new WaitForSeconds(2.5f);
		
		UIButton.Hide("Camera Button");
		
		List<string> brokenBoneNames = motorcycleCrashed.RiderRagdoll.BrokenBoneNames();
		List<RagdollJoint> brokenBoneJoints = motorcycleCrashed.RiderRagdoll.BrokenBoneJoints();
		// Scores are recorded before the bill is shown, so a tap during the rest of the sequence
		// finds them already stored.
		GetMedicalScores();
		
		// In Arcade and Fugitive the tally waits for the screenshot that GetMedicalScores requests
		// when none was taken.
		while(!SingletonScript<ScreenshotManager>.i.ScreenshotTaken && (gameType == GameType.Arcade || gameType == GameType.Fugitive))
		{
			yield return null;	
		}
		
		if(tallyMedicalBillsEvent != null)
		{
			tallyMedicalBillsEvent();	
		}
		
		
		yield return SingletonScript<GameCamera>.i.ZoomOutFromRagdoll();
		
		yield return new WaitForSeconds(.3f);
		// Spawns one floating label per broken bone 0.8 units above the rider every 0.53 seconds
		// and reveals the joint at the same index.
		for(int i=0;i<brokenBoneNames.Count;i++)
		{
			if(motorcycleCrashed == null ||
				motorcycleCrashed.RiderRagdoll == null ||
				motorcycleCrashed.RiderRagdoll.bipedTransform == null)
			{
				Debug.Log("motorcycle crashed ragdoll bipedtransform is null");
				yield return null;
			}
			
			FloatingText text = Script.Instantiate(endGameFloatingTextPrefab, 
						motorcycleCrashed.RiderRagdoll.bipedTransform.transform.position + Vector3.up * .8f, 
						Quaternion.identity) as FloatingText;
								
			text.moveVel = Vector3.up * .675f;
			text.Spawn(brokenBoneNames[i]);
			brokenBoneJoints[i].ShowBone();
			
			medicalBillItemCrumb.Play();
			
			yield return new WaitForSeconds(.53f);
		}
		
		yield return new WaitForSeconds(1);
		
		if(motorcycleCrashed == null ||
				motorcycleCrashed.RiderRagdoll == null ||
				motorcycleCrashed.RiderRagdoll.bipedTransform == null)
		{
			Debug.Log("motorcycle crashed ragdoll bipedtransform is null 2");
			yield return null;
		}
		
		// The last label shows the bill with thousands separators, for example 15500 as $15,500.
		FloatingText billText = Script.Instantiate(endGameFloatingTextPrefab, 
						motorcycleCrashed.RiderRagdoll.bipedTransform.transform.position + Vector3.up * .8f, 
						Quaternion.identity) as FloatingText;
		
		billText.moveVel = Vector3.up * .5f;
		billText.Spawn("Estimated Medical Expenses: $" + medicalBill.ToString("n0"));
		
		if(!MultiplayerGame)
		{
			// Reports lifetime costs as a percentage of 10,000,000: a total of 2,500,000 gives 25.
			AchievementManager.ReportAchievement("INSURANCE_NIGHTMARE", ((float)totalMedicalCosts/10000000.0f)*100.0f);
		}
		
		medicalBillItemCrumb.Play();
		medicalBillCrumb.Play();
		
		yield return new WaitForSeconds(3);
		
		// Half the time adds a gibberish line, starts the bird emitter when there is one and waits
		// 3 more seconds.
		if(Random.Range(0, 2) == 0)
		{	
			SingletonScript<VOManager>.i.Play(VOManager.Type.Gibberish);
			
			if(motorcycleCrashed.RiderRagdoll.birdsEmitter)
			{
				motorcycleCrashed.RiderRagdoll.birdsEmitter.emit = true;
			}
			
			yield return new WaitForSeconds(3);
		}
		
		yield return new WaitForSeconds(2);
		// The skip watcher is stopped before ending normally.
		StopCoroutine("SkipMedicalBillHelper");
		
		EndGame(EndGameType.Crashed);
	}
	
	/// <summary>
	/// Sets the state from outside and moves the camera to match; a switch to Playing also respawns
	/// the player. Setting the current state again does nothing.
	/// </summary>
	public void ForceState(GameState gs)
	{
		if(gs == this.gameState)
		{
			return;
		}
		
		this.gameState = gs;
		
		if(gameState == GameState.Crashing)
		{
			SingletonScript<GameCamera>.i.CameraState = CameraState.Crashing;
		}
		else if(this.gameState == GameState.Playing)
		{
			SingletonScript<GameCamera>.i.CameraState = CameraState.FollowingPlayer;
			SingletonScript<MotorcycleManager>.i.Player.Respawn();
		}
	}
	
	/// <summary>
	/// Records the end of a run: high score, leaderboards, local scores, the medical bill, gas caps
	/// and lifetime distance and accident counts. Online games record nothing here. Only the first
	/// call of a run records; a skip tap after the crash sequence has recorded adds nothing again.
	/// </summary>
	void GetMedicalScores()
	{
		if(medicalScoresRecorded)
		{
			return;
		}
		medicalScoresRecorded = true;
		
		Motorcycle player = SingletonScript<MotorcycleManager>.i.Player;
		
		if(!this.MultiplayerGame)
		{
			if(this.gameType == GameType.Arcade || this.gameType == GameType.Fugitive)
			{
				if(!SingletonScript<ScreenshotManager>.i.ScreenshotTaken)
				{
					SingletonScript<ScreenshotManager>.i.TakeScreenshot(true);
				}
			}
			
			// Arcade keeps its high score under one key; every other type reaching here uses the
			// Fugitive key.
			string key = gameType == GameType.Arcade ? 
				"HighScore" : "HighScore-Fugitive";
			
			int highScore = PlayerPrefsx.GetIntSimple(key, 0);
			
			if(player.Score > highScore)
			{
				PlayerPrefsx.SetIntSimple(key, player.Score);
				highScore = player.Score;
			}
			
			if(gameType == GameType.Arcade)
			{
				SingletonScript<LeaderboardManager>.i.ReportScore(player.Score,
					SingletonScript<CharacterManager>.i.ProfileBitMask(), "CLOSE_CALLS");
			}
			else if(gameType == GameType.Fugitive)
			{
				SingletonScript<LeaderboardManager>.i.ReportScore(player.Score,
					SingletonScript<CharacterManager>.i.ProfileBitMask(), "CLOSE_CALLS_FUGITIVE");
			}
			
			
			
			if(gameType == GameType.Arcade)
			{
				SingletonScript<LocalHighScoreManager>.i.ReportScore(SingletonScript<LocalHighScoreManager>.i.defaultName,
					player.Score,
					SingletonScript<CharacterManager>.i.SelectedCharacterID.ToString(), "CLOSE_CALLS");
			}
			else if(gameType == GameType.Fugitive)
			{
				SingletonScript<LocalHighScoreManager>.i.ReportScore(SingletonScript<LocalHighScoreManager>.i.defaultName,
					player.Score,
					SingletonScript<CharacterManager>.i.SelectedCharacterID.ToString(), "CLOSE_CALLS_FUGITIVE");
			}
			
			if(this.gameType == GameType.Arcade 
			|| this.gameType == GameType.Fugitive)
			{
				// When nothing was added to the bill since the crash started, one of six fixed
				// amounts is picked at random.
				if(medicalBill == 0)
				{
					int[] possibleBills = new int[]{10000, 15500, 22250, 40000, 42000, 46000};
					medicalBill = possibleBills[UnityEngine.Random.Range(0, possibleBills.Length)];
				}
				
				// Adds this run's bill to the lifetime total in prefs and reports that total.
				totalMedicalCosts = PlayerPrefsx.GetIntSimple("totalmedicalcosts", 0) + medicalBill;
				
				PlayerPrefsx.SetIntSimple("totalmedicalcosts", totalMedicalCosts);
				SingletonScript<LeaderboardManager>.i.ReportScore(totalMedicalCosts, "TOTAL_MEDICAL_COSTS");
				
				SingletonScript<ScreenshotButton>.i.UpdateNote();
			}
			
			SingletonScript<CharacterManager>.i.GiveGasCaps(earnedGasCaps);
			
			// This run's distance is truncated to whole units before being added to the lifetime
			// total; accidents grow by one per recorded run.
			int distanceTraveled = PlayerPrefsx.GetInt("distanceTraveled") + (int)player.DistanceTraveled();
			PlayerPrefsx.SetInt("distanceTraveled", distanceTraveled);
			
			int totalAccidents = PlayerPrefsx.GetInt("accidents") + 1;
			PlayerPrefsx.SetInt("accidents", totalAccidents);
			
			
			SingletonScript<LeaderboardManager>.i.ReportScore(distanceTraveled, "DISTANCE_TRAVELED");
			SingletonScript<LeaderboardManager>.i.ReportScore(totalAccidents, "TOTAL_ACCIDENTS");
		
			Scoreboard.i.SetStats(distanceTraveled, totalAccidents);
		}
	}
	
	/// <summary>
	/// Ends the round once: a second call, or one before the round is live, returns at once. It
	/// logs analytics, ends the online match, stops all coroutines, resets time scale, physics step
	/// and field of view, raises endGameEvent and starts EndGameHelper.
	/// </summary>
	public void EndGame(EndGameType endType)
	{
		if(!gameActive)
		{
			return;
		}
		
		gameActive = false;
		
		gameState = GameState.EndGame;
		
		QualitySettings.shadowDistance = 30;
		
		Debug.Log("ending game: " + endType);

		if(!MultiplayerGame)
		{
			Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
			analyticsDict["Close Calls"] = SingletonScript<GameManager>.i.CloseCallsScore.ToString();
			analyticsDict["Gas Caps Earned"] = SingletonScript<GameManager>.i.EarnedGasCaps.ToString();
			analyticsDict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
			analyticsDict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
			analyticsDict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
			analyticsDict["Mission Number"] = SingletonScript<MissionManager>.i.CurrentLevel.ToString();
			
			BAGAnalytics.TrackEvent("Game Over", analyticsDict);
		}
		else
		{
			Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
			analyticsDict["Your Close Calls"] = SingletonScript<GameManager>.i.CloseCallsScore.ToString();
			analyticsDict["Their Close Calls"] = SingletonScript<GameManager>.i.OpponentScore.ToString();
			analyticsDict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
			analyticsDict["Player Skill"] = SingletonScript<MultiplayerSkillManager>.i.PlayerSkillLevel.ToString();
			analyticsDict["Opponent Skill"] = SingletonScript<MultiplayerSkillManager>.i.OpponentSkillLevel.ToString();
			analyticsDict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
			analyticsDict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
			
			BAGAnalytics.TrackEvent("Multiplayer Game Over", analyticsDict);
			
			SingletonScript<MultiplayerManager>.i.EndMatch();
		}
		
		BAGAnalytics.TrackScreen("End");
		
		if(SingleplayerGame)
		{
		 	SingletonScript<GameCamera>.i.CameraState = CameraState.Moving;
		}

		// Stops CrashHelper, SlowMoHelper, SkipMedicalBillHelper and every other coroutine of this
		// manager, so none of them undoes the resets below.
		StopAllCoroutines();
		
		UIButton.Hide("Camera Button");
		
		if(scoreUI)
		{
			scoreUI.Hide(true, -2);
		}
		
		if(scoreUIAlt)
		{
			scoreUIAlt.Hide(true, 2);
		}
		
		SingletonScript<OpponentDistanceUI>.i.Hide();
		
		Time.timeScale = 1.0f;
		Time.fixedDeltaTime = .02f;
		slowMoAudioObj.Stop();
		
		Camera.main.fieldOfView = 60;
		
		if(endGameEvent != null)
		{
			endGameEvent(gameType, endType);
		}
		
		StartCoroutine(EndGameHelper());	
	}
	
	/// <summary>
	/// Builds the results screen. Online it slows the player's ghost bike to a stop over 2.5
	/// seconds and fades to black, then shows the win, loss or tie screen. For both modes it saves
	/// boosts and clears traffic and riders; single-player it plays the end clip, shows the ad and
	/// the end screen, and keeps the end buttons disabled until the fade back in finishes.
	/// </summary>
	IEnumerator EndGameHelper()
	{
		UIButton mainMenuButton = UIButton.Find("End Game Screen/Main Menu Button");
		UIButton rideAgainButton = UIButton.Find("End Game Screen/Replay Buttons/Ride Again Button");
		
		if(MultiplayerGame)
		{
			float timer = 0;
			float length = 2.5f;
			
			Motorcycle player = SingletonScript<MotorcycleManager>.i.Player;
			
			Vector3 startVel = player.GhostMotorcycle.velocity;
			
			if(SingletonScript<GameCamera>.i.FirstPersonCamera)
			{
				player.BikerRenderer.enabled = true;		
			}
			
			endGameMultiplayerCrumb.Play();
			
			while(timer < length)
			{
				player.GhostMotorcycle.indepedent = true;
				// Hermite eases the velocity from its value at the end to zero, starting and
				// ending slowly.
				player.GhostMotorcycle.velocity = Vector3x.Hermite(startVel, Vector3.zero, timer / length);
				
				timer += Time.deltaTime;
				yield return null;
			}
			
			yield return SingletonScript<Fader>.i.FadeToBlack(1.0f);
		}
		
		
		
		SingletonScript<BoostManager>.i.SaveBoost();
		
		SingletonScript<SpawnManager>.i.EndGame();
		SingletonScript<MotorcycleManager>.i.Clear();
		
		
		if(SingletonScript<Vignette>.i.Visible)
		{
			SingletonScript<Vignette>.i.Hide(true);
		}
		
		highwayAmbientObj.Stop();
		
		SingletonScript<Fader>.i.Set(1);
		
		if(MultiplayerGame)
		{
			SingletonScript<HighwayManager>.i.Revert();
		}
		
		if(MultiplayerGame)
		{
			SingletonScript<GameCamera>.i.CameraState = CameraState.Moving;
			MPClockUI.i.Hide();
			EndGameMPScene.i.Show();
			EndGameScreenMP.i.Show();
			
			// Compares final scores: a higher score wins, a lower one loses, equal scores tie.
			MultiplayerGameResult result = MultiplayerGameResult.Tie;
			
			if(SingletonScript<MotorcycleManager>.i.Player.Score > SingletonScript<MotorcycleManager>.i.Opponent.Score)
			{
				result = MultiplayerGameResult.Win;
			}
			else if(SingletonScript<MotorcycleManager>.i.Player.Score < SingletonScript<MotorcycleManager>.i.Opponent.Score)
			{
				result = MultiplayerGameResult.Loss;
			}
			
			SingletonScript<MultiplayerSkillManager>.i.EndMatchResult(result);
			
			yield return new WaitForSeconds(.1f);
		}
		else
		{
			// A mask of 0 makes the main camera draw nothing behind the single-player end screen;
			// NewGame restores it.
			SingletonScript<GameCamera>.i.MainCamera.cullingMask = 0;
			
			if(!SingletonScript<MusicManager>.i.Muted)
			{	
				SingletonScript<MusicManager>.i.StopMusic();
		
				if(gameType == GameType.Arcade)
				{
					audioSource.clip = endGameHospitalClip;
				}
				else if(gameType == GameType.Fugitive)
				{
					audioSource.clip = endGamePoliceStationClip;
				}
				
				audioSource.Play();
			}
			
			if(mainMenuButton)
			{
				mainMenuButton.AcceptsInput = false;
			}
			
			if(rideAgainButton)
			{
				rideAgainButton.AcceptsInput = false;
			}
		}
		
		if(SingleplayerGame || MultiplayerGame)
		{
			Everyplay.StopRecording();
		
			Everyplay.SetMetadata("player_name", SingletonScript<CharacterManager>.i.SelectedCharacter.name);
			Everyplay.SetMetadata("score", SingletonScript<MotorcycleManager>.i.Player.Score);
		}
		
		SingletonScript<PushRewardManager>.i.CancelLocalNotifications();
		
		// Reminder notifications are scheduled only on a first launch with fewer than 5 plays this
		// session; the reward one always.
		bool newPlayer = Utilityx.FirstLaunch() && SingletonScript<CharacterManager>.i.playsThisSession < 5;
		
		if(newPlayer)
		{
			SingletonScript<PushRewardManager>.i.ScheduleLocalNotifications("TEN_MINUTES_REMINDER");
			SingletonScript<PushRewardManager>.i.ScheduleLocalNotifications("ONE_HOUR_REMINDER");
			SingletonScript<PushRewardManager>.i.ScheduleLocalNotifications("FOUR_HOURS_REMINDER");
		}
		
		SingletonScript<PushRewardManager>.i.ScheduleLocalNotifications("GIVE_REWARD");
		
		// Single-player rounds wait for the ad before showing the end screen, with a 0.15 second
		// gap after it.
		if(!MultiplayerGame)
		{
			yield return StartCoroutine(ShowMainAd());	
				
			if (didShowAd == true)
		   	{
				yield return new WaitForSeconds(.15f);
			}
		}
		
		if(!MultiplayerGame)
		{
			EndGameScreen.i.Show();
			
			if(gameType == GameType.Arcade || gameType == GameType.Fugitive)
			{
				SingletonScript<ScreenshotButton>.i.Show();
			}
			
			if(GameObject.Find("MP Waiting"))
			{
				GameObject.Find("MP Waiting").GetComponent<Renderer>().enabled = false;
			}
			
			if(GameObject.Find("MP Opponent Left"))
			{
				GameObject.Find("MP Opponent Left").GetComponent<Renderer>().enabled = false;
			}
		}
		
		
		if(gameType == GameType.Arcade 
		|| gameType == GameType.Fugitive)
		{
			// Arcade and Fugitive wait until the screenshot is processed before fading in.
			while(!SingletonScript<ScreenshotManager>.i.ProcessedScreenshot)
			{
				yield return null;
			}
		}
		
		SingletonScript<Fader>.i.FadeFromBlack(.8f);
	
		yield return new WaitForSeconds(.85f);
		
		// Buttons come back only if Ride Again wasn't pressed meanwhile.
		if(!MultiplayerGame && !playingAgain)
		{
			if(mainMenuButton)
			{
				mainMenuButton.AcceptsInput = true;
			}
			
			if(rideAgainButton)
			{
				rideAgainButton.AcceptsInput = true;
			}
		}
		
		yield return new WaitForSeconds(1.0f);
	}
	
	/// <summary>
	/// Asks for the interstitial ad and marks it shown, then waits 0.75 seconds and for any
	/// interstitial or video to close. Online it just waits one frame.
	/// </summary>
	IEnumerator ShowMainAd()
	{
		didShowAd = false;
		
		if(!MultiplayerGame)
		{
			SingletonScript<AdManager>.i.ShowInterstitial();
			didShowAd = true;
			
			yield return new WaitForSeconds(.75f);
			
			while(SingletonScript<AdManager>.i.ShowingInterstitial() 
			   || SingletonScript<AdManager>.i.ShowingVideo())
			{
				yield return null;
			}
		}
		
		yield return null;
	}	
	
	/// <summary>
	/// Runs after Ride Again: logs analytics, locks the end buttons, fades music and screen, and
	/// calls NewGame 1 + 0.75 + 0.75 = 2.5 seconds later.
	/// </summary>
	IEnumerator PlayAgainHelper()
	{
		UIButton mainMenuButton = UIButton.Find("End Game Screen/Main Menu Button");
		UIButton rideAgainButton = UIButton.Find("End Game Screen/Replay Buttons/Ride Again Button");

		Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
		analyticsDict["Close Calls"] = SingletonScript<GameManager>.i.CloseCallsScore.ToString();
		analyticsDict["Gas Caps Earned"] = SingletonScript<GameManager>.i.EarnedGasCaps.ToString();
		analyticsDict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		analyticsDict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		analyticsDict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();

		BAGAnalytics.TrackEvent("Ride Again After Game Over", analyticsDict);


		if(mainMenuButton)
		{
			mainMenuButton.AcceptsInput = false;
		}
		
		rideAgainButton.AcceptsInput = false;
		
		// Blocks further Ride Again presses and keeps EndGameHelper from unlocking the buttons;
		// NewGame clears it.
		playingAgain = true;
		
		SingletonScript<CharacterManager>.i.playsThisSession++;
		
		StartCoroutine(FadeOutMusicHelper());
		SingletonScript<VOManager>.i.Play(VOManager.Type.PlayAgain);
		
		yield return new WaitForSeconds(1.0f);
		
		SingletonScript<Fader>.i.FadeToBlack(.75f);
		
		yield return new WaitForSeconds(.75f);
		
		yield return new WaitForSeconds(.75f);
		
		NewGame(false);
	}
	
	/// <summary>
	/// Online restart: hides the results screen and starts a round with the short intro flag.
	/// </summary>
	public void Rematch()
	{
		EndGameScreenMP.i.Hide();
		NewGame(false);
	}
	
	/// <summary>
	/// Pausing is allowed only in a live single-player round that is not crashing.
	/// </summary>
	public bool CanPause()
	{
		if(MultiplayerGame)
		{
			return false;
		}
		
		if(!this.GameActive)
		{
			return false;
		}
		
		if(gameState == GameState.Crashing)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Toggles pause: when paused it clears the flag, which lets PauseHelper finish; otherwise it
	/// starts PauseHelper.
	/// </summary>
	public void Pause()
	{		
		if(!CanPause())
		{
			return;
		}
		
		if(paused)
		{
			paused = false;	
		}
		else
		{		
			StartCoroutine(PauseHelper());
		}
	}
	
	/// <summary>
	/// Saves the current time scale to restore on resume and drops it to 0.001 rather than 0. The
	/// pause screen appears one frame later and stays until paused is cleared.
	/// </summary>
	IEnumerator PauseHelper()
	{
		float startTimeScale = Time.timeScale;
		
		paused = true;
		Time.timeScale = 0.001f;
		
		yield return null;
		
		SingletonScript<PauseScreen>.i.Show();
		while(paused)
		{
			yield return null;
		}
		
		Time.timeScale = startTimeScale;
		SingletonScript<PauseScreen>.i.Hide();
	}
	
	public void EarnGasCaps(int gascaps)
	{
		earnedGasCaps += gascaps;
	}
	
	/// <summary>
	/// Unpauses only; does nothing when not paused.
	/// </summary>
	void ResumeButtonPressed()
	{
		if(paused)
		{
			Pause();
		}
	}
	
	/// <summary>
	/// Storing 0 makes the next round play the long first-run intro; reloading the Game scene
	/// starts over from Awake.
	/// </summary>
	void TutorialButtonPressed()
	{
		PlayerPrefsx.SetIntSimple("FirstRunOfSession", 0);
		Application.LoadLevel("Game");
	}
	
	/// <summary>
	/// Cycles the camera through three types: 0 to 1, 1 to 2, and 2 back to 0.
	/// </summary>
	void CameraButtonPressed()
	{
		int newCamType = ((int)SingletonScript<GameCamera>.i.CameraType) + 1;
		if(newCamType >= 3)
		{
			newCamType = 0;
		}
		
		SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.clickClip, 1.0f, 1.0f);
		
		SingletonScript<GameCamera>.i.SetCameraType((CameraType) newCamType);
	}
	
	/// <summary>
	/// Acts only during an unpaused round that has not ended and after the back button is enabled.
	/// Online it asks for confirmation in a dialog whose Leave button is handled by
	/// alertButtonClickedEvent; single-player it pauses.
	/// </summary>
	void BackButtonPressed()
	{
		if(this.gameState != GameState.EndGame && this.shouldShowBackButton &&
			!this.paused)
		{
			if(MultiplayerGame)
			{
				Prime31.EtceteraAndroid.showAlert("Leave Match", "Are you sure you want to leave this match?", "Leave", "Cancel");
			}
			else
			{
				Pause();	
			}
		}
	}
	
	/// <summary>
	/// Single-player starts PlayAgainHelper once per results screen. Online it asks for a rematch
	/// unless already waiting, hides the button and shows the waiting label.
	/// </summary>
	void RideAgainButtonPressed()
	{
		if(!MultiplayerGame)
		{
			if(!this.playingAgain)
			{
				wooshCrumb.Play();
				StartCoroutine(PlayAgainHelper());
			}
		}
		else
		{
			if(!SingletonScript<MultiplayerManager>.i.WaitingForRematch())
			{
				UIButton.Hide("Ride Again Button");
				
				if(GameObject.Find("MP Waiting"))
				{
					GameObject.Find("MP Waiting").GetComponent<Renderer>().enabled = true;
				}
				
				SingletonScript<MultiplayerManager>.i.Rematch();
				wooshCrumb.Play();
			}
		}
	}
	
	void MenuButtonPressed()
	{
		// Leaves a match only when a MultiplayerManager instance exists.
		if(SingletonScript<MultiplayerManager>.i)
		{
			SingletonScript<MultiplayerManager>.i.LeaveMatch();
		}
		
		
		
		
		Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
		analyticsDict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		analyticsDict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		analyticsDict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		
		BAGAnalytics.TrackEvent("Quit Game", analyticsDict);
		
		
		
		Application.LoadLevel("Title");
	}
	
	void MainMenuButtonPressed()
	{
		if(SingletonScript<MultiplayerManager>.i)
		{
			SingletonScript<MultiplayerManager>.i.LeaveMatch();
		}
		
		
		
		Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
		analyticsDict["Close Calls"] = SingletonScript<GameManager>.i.CloseCallsScore.ToString();
		analyticsDict["Gas Caps Earned"] = SingletonScript<GameManager>.i.EarnedGasCaps.ToString();
		analyticsDict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		analyticsDict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		analyticsDict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();

		BAGAnalytics.TrackEvent("Main Menu After Game Over", analyticsDict);
		
		Application.LoadLevel("Title");
	}
	
	/// <summary>
	/// Same as alertButtonClickedEvent: the Leave choice leaves the match and loads Title; any
	/// other button does nothing.
	/// </summary>
	public void AlertButtonClicked(string buttonName)
	{
		if(buttonName == "Leave")
		{
			SingletonScript<MultiplayerManager>.i.LeaveMatch();
			Application.LoadLevel("Title");
		}
	}
	
	/// <summary>
	/// Subscribed in OnEnable for the native dialog shown by BackButtonPressed.
	/// </summary>
	void alertButtonClickedEvent(string buttonName)
	{
		if(buttonName == "Leave")
		{
			SingletonScript<MultiplayerManager>.i.LeaveMatch();
			Application.LoadLevel("Title");
		}
	}
	
	/// <summary>
	/// Acts only while the online results screen is visible: shows the opponent-left label and
	/// hides the waiting label and the Ride Again button.
	/// </summary>
	void opponentDisconnectedEvent()
	{
		if(SingletonScript<GameManager>.i.MultiplayerGame
		&& EndGameScreenMP.i.Visible)
		{
			if(GameObject.Find("MP Opponent Left"))
			{
				GameObject.Find("MP Opponent Left").GetComponent<Renderer>().enabled = true;
			}
			
			if(GameObject.Find("MP Waiting"))
			{
				GameObject.Find("MP Waiting").GetComponent<Renderer>().enabled = false;
			}
			
			if(GameObject.Find("Ride Again Button"))
			{
				GameObject.Find("Ride Again Button").GetComponent<UIButton>().Hide(true);
			}
		}
	}
	
	/// <summary>
	/// Editor menu action that sets the match end one second ahead, so FixedUpdate ends the round
	/// then.
	/// </summary>
	[ContextMenu("End Match")]
	void EndMatch()
	{
		SingletonScript<MultiplayerManager>.i.matchEndTime = NetworkTime.Time() + 1.0f;	
	}
	
	/// <summary>
	/// When the app goes to the background during an unpaused round, pauses it; Pause itself
	/// refuses online, before the round is live and during a crash.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
	    if (pauseStatus && !paused) {
			Pause();	
	    }
	}	
}
