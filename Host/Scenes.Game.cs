// The Game scene: GameManager's run (the highway and its traffic from SpawnManager, the rider's bike
// from MotorcycleManager at the player start, the camera intro, near-miss scoring, the crash, ragdoll
// and medical bill, the end screen and its Ride Again and Main Menu buttons), with the managers,
// UI prefabs, screens and the car, cone, road block and highway prefabs (in Resources) it reaches.
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void Game() { GameScene.Create(); }
	}

	/// <summary>The Game scene's parts.</summary>
	public static class GameScene
	{
		/// <summary>The UI layer: the UI camera draws it and UIButton raycasts on it.</summary>
		public const int UILayer = 5;
		/// <summary>Where the UI camera sits, away from the highway.</summary>
		static readonly Vector3 UIOrigin = new Vector3(0f, 500f, 0f);
		/// <summary>The road surface: Highway places its first segment this low, and cars drive at it.</summary>
		public const float RoadHeight = -5.1f;

		public static void Create()
		{
			Common.Managers();
			Common.CharacterManager(null);
			Common.VOManager(null);
			Common.RagdollManager(null);
			Common.MusicManager(null);
			Common.MotorcycleManager(null);
			Transform managers = Build.Obj("Managers").transform;
			GameManagers(managers);

			// The cameras: the main camera under the rig GameCamera moves, and the UI camera.
			var rig = Build.Obj("Camera Rig", null, new Vector3(0f, 0f, -6f));
			Camera main = Common.MainCamera(Vector3.zero);
			main.transform.SetParent(rig.transform, false);
			main.cullingMask = ~(1 << UILayer);
			Build.Add<CameraShake>(main.gameObject);
			Build.Add<CameraSway>(main.gameObject);
			var ui = Build.Obj("UI Camera", null, UILayer, "UICamera");
			ui.transform.position = UIOrigin;
			Build.Add<Camera>(ui, c => { c.orthographic = true; c.orthographicSize = 1f; c.depth = 1f; c.cullingMask = 1 << UILayer; c.clearFlags = CameraClearFlags.Depth; });
			Transform u = ui.transform;
			var blocker = Build.Box(Build.Obj("Input Blocker", u, new Vector3(0f, 0f, 6f)), new Vector3(4f, 2f, 0.1f));
			blocker.enabled = false;
			Build.Add<GameCamera>(main.gameObject, g => g.inputBlocker = blocker);

			// Overlays on the UI camera: the intro's black bars, the crash vignette and the photo flash.
			Build.Add<BlackBars>(Build.Obj("Black Bars", u), b =>
			{
				b.topBar = Build.Quad("Top Bar", u, new Vector3(0f, 0.85f, 2f), new Vector3(4f, 0.3f, 1f)).transform;
				b.bottomBar = Build.Quad("Bottom Bar", u, new Vector3(0f, -0.85f, 2f), new Vector3(4f, 0.3f, 1f)).transform;
			});
			Build.Add<Vignette>(Build.Quad("Vignette", u, new Vector3(0f, 0f, 2.5f), Vector3.one).gameObject);
			Build.Add<WhiteOverlay>(Build.Obj("White Overlay", u), w => w.quad = Build.Quad("Quad", w.transform, new Vector3(0f, 0f, 1.5f), new Vector3(4f, 2f, 1f)));

			// The run: GameManager, the player start (the bike drives along -forward, so it faces -z) and the highway's spawner.
			var start = Build.Obj("Player Start", null, new Vector3(0f, RoadHeight, 0f));
			start.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			var gm = Build.Obj("GameManager");
			Build.Add<AudioSource>(gm, s => s.playOnAwake = false);
			AudioSource Loop(string name) { return Build.Add<AudioSource>(Build.Obj(name, gm.transform), s => { s.loop = true; s.playOnAwake = false; s.clip = Build.Clip(name, 4f); }); }
			Build.Add<GameManager>(gm, g =>
			{
				g.playerStartTransform = start.transform;
				g.scoreUIPrefab = ScoreUIPrefab();
				g.speedometerUIPrefab = SpeedometerPrefab();
				g.boostsUIPrefab = BoostsUIPrefab();
				g.multiplayerEndText = Build.Text("MP End Text", u, new Vector3(0f, 0.3f, 3f)).GetComponent<TextMesh>();
				g.multiplayerEndSubText = Build.Text("MP End Sub Text", u, new Vector3(0f, 0.1f, 3f)).GetComponent<TextMesh>();
				g.endGameHospitalClip = Build.Clip("End Game Hospital", 10f);
				g.endGamePoliceStationClip = Build.Clip("End Game Police Station", 10f);
				g.boostCrumb = Common.Crumb("Boost");
				g.scoreCrumb = Common.Crumb("Score");
				g.perfectScoreCrumb = Common.Crumb("Perfect Score");
				g.medicalBillCrumb = Common.Crumb("Medical Bill");
				g.medicalBillItemCrumb = Common.Crumb("Medical Bill Item");
				g.wooshCrumb = Common.Crumb("Woosh");
				g.endGameMultiplayerCrumb = Common.Crumb("End Game Multiplayer");
				g.highwayAmbientObj = Loop("Highway Ambient");
				g.slowMoAudioObj = Loop("Slow Mo Audio");
				g.endGameFloatingTextPrefab = FloatingTextPrefab("End Game Floating Text");
				g.fugitiveStartClips = Build.Clips("Fugitive Start", 2);
			});
			Build.Add<Backgrounds>(Build.Obj("Backgrounds"), b => b.highwayBackgrounds = new HighwayBackground[0]);
			Build.Add<SpawnManager>(Build.Obj("SpawnManager"), s =>
			{
				s.laneCount = 2;
				s.botPrefabs = new[] { CarPrefab("Sedan", new Vector3(2f, 1.4f, 4.5f)), CarPrefab("Pickup", new Vector3(2.2f, 1.8f, 5.5f)), CarPrefab("Semi Truck", new Vector3(2.6f, 4f, 14f)) };
				s.hazardPrefabs = new[] { ConePrefab() };
				s.roadBlockPrefabs = new[] { RoadBlockPrefab() };
				s.roadblockClips = Build.Clips("Roadblock Warning", 2);
			});
			foreach (int id in new[] { 1000, 1001, 1002 }) HighwayPrefab(id); // the ones Title can select
			Build.Add<HighwayManager>(Build.Obj("HighwayManager", managers));

			GameUI(u, gm);
			EndScreen(gm, main);
			Scenes.ScoreboardControls(); // the scoreboard's paging, sign-in and name entry (Scenes.Game.Scoreboard.cs)
			Scenes.OnlineGame(); // the online match's parts (Scenes.Online.cs)
			Scenes.PhotoAndShare(); // the crash photo, share and reward buttons (Scenes.Photo.cs)
			Scenes.PoliceAndLevels(); // the police chase's and level builder's parts (Scenes.Game.Police.cs)
		}

		/// <summary>The managers the run reaches, each on its own object under PARENT.</summary>
		static void GameManagers(Transform p)
		{
			GameObject M(string name) { return Build.Obj(name, p); }
			Build.Add<ConsoleController>(M("ConsoleController"));
			Build.Add<Controller>(M("Controller"));
			Build.Add<UIManager>(M("UIManager"), m =>
			{
				m.clickClip = Build.Clip("Click"); m.altClickClip = Build.Clip("Alt Click"); m.backClip = Build.Clip("Back");
				m.dialogShowClip = Build.Clip("Dialog Show"); m.dialogCancelClip = Build.Clip("Dialog Cancel");
				m.titleWidgetsShowClip = Build.Clip("Title Widgets"); m.storeShowClip = Build.Clip("Store Show"); m.gasCapsClickClip = Build.Clip("Gas Caps Click");
			});
			Build.Add<BoostManager>(M("BoostManager"));
			Build.Add<LevelManager>(M("LevelManager"));
			var ads = M("AdManager");
			Build.Add<SupersonicEvents>(ads);
			Build.Add<AdManager>(ads);
			Build.Add<LeaderboardManager>(M("LeaderboardManager"), l => l.leaderboards =
				new[] { "CLOSE_CALLS", "CLOSE_CALLS_FUGITIVE", "TOTAL_MEDICAL_COSTS", "DISTANCE_TRAVELED", "TOTAL_ACCIDENTS" }
					.Select(n => new Leaderboard(n, "board_" + n.ToLowerInvariant(), n)).ToArray());
			Build.Add<LocalHighScoreManager>(M("LocalHighScoreManager"));
			Build.Add<PlayServicesHighScoreManager>(M("PlayServicesHighScoreManager"));
			Build.Add<PushRewardManager>(M("PushRewardManager"), r => { r.giveRewardCrumb = Common.Crumb("Give Reward"); r.notifications = Scenes.Notifications(r.gameObject); }); // (Scenes.Photo.cs)
			Build.Add<MissionManager>(M("MissionManager"), Scenes.Missions); // (Scenes.Game.Pause.cs)
			Build.Add<BloodManager>(M("BloodManager"), b =>
			{
				GameObject splat = Build.Prefab("Blood Splat");
				Build.Renderer(splat);
				b.bloodPrefab = Build.Add<BloodSplat>(splat);
			});
		}

		/// <summary>The UI on the UI camera: the screens, widgets and the camera button the run shows.</summary>
		static void GameUI(Transform u, GameObject gm)
		{
			Build.Add<FloatingTextUI>(Build.Obj("Floating Text UI", u, new Vector3(0f, 0.45f, 3f)), f =>
			{
				f.textMesh = Build.Text("Text", f.transform, Vector3.zero);
				f.gasCapRenderer = Build.Quad("Gas Cap", f.transform, new Vector3(0.4f, 0f, 0f), Vector3.one * 0.1f);
				f.backgroundRenderer = Build.Quad("Background", f.transform, new Vector3(0f, 0f, 0.1f), new Vector3(1f, 0.15f, 1f));
				f.originalColor = Color.white;
				f.moveVel = Vector3.up * 0.1f;
			});
			Build.Add<HighScoreUI>(Build.Obj("High Score UI", u, new Vector3(-1.4f, 0.5f, 3f)), h =>
			{
				h.pictureRenderer = Build.Quad("Picture", h.transform, Vector3.zero, Vector3.one * 0.15f);
				h.text = Build.Text("Record", h.transform, new Vector3(0.2f, 0f, 0f));
			});
			Build.Add<ChallengesUI>(Build.Obj("Challenges UI", u, new Vector3(0f, 0.7f, 3f)), c =>
			{
				c.earnedGasCapClip = Build.Clip("Earned Gas Caps");
				c.challenges = new[] { 0f, -0.2f }.Select((y, i) =>
				{
					Transform t = Build.Obj("Challenge " + (i + 1), c.transform, new Vector3(0f, y, 0f)).transform;
					Transform earned = Build.Obj("Earned Gas Caps", t, new Vector3(0.6f, 0f, 0f)).transform;
					return new ChallengeItem
					{
						transform = t, background = Build.Quad("Background", t, Vector3.zero, new Vector3(1.2f, 0.15f, 1f)).transform,
						text = Build.Text("Text", t, Vector3.zero), animationMultiplier = 1f,
						earnedGasCapsTransform = earned, earnedGasCapsText = Build.Text("Text", earned, Vector3.zero),
					};
				}).ToArray();
			});
			Build.Add<PauseScreen>(Build.Obj("Pause Screen", u, new Vector3(0f, 0f, 3f)), s =>
			{
				s.gasCapCount = Build.Text("Gas Caps", s.transform, new Vector3(0f, 0.4f, 0f)).GetComponent<TextMesh>();
				s.buttonsTransform = Build.Obj("Buttons", s.transform).transform;
				Button("Resume Button", s.buttonsTransform, new Vector3(0f, 0f, 0f), gm, "ResumeButtonPressed");
				Button("Quit Button", s.buttonsTransform, new Vector3(0f, -0.3f, 0f), gm, "MenuButtonPressed");
			});
			Build.Add<OpponentDistanceUI>(Build.Quad("Opponent Distance UI", u, new Vector3(0f, -0.6f, 3f), new Vector3(0.5f, 0.1f, 1f)).gameObject,
				o => o.textMesh = Build.Text("Distance", o.transform, Vector3.zero).GetComponent<TextMesh>());
			Scenes.GameControls(u, gm); // the camera, back and tutorial buttons, the tutorial hint (Scenes.Game.Pause.cs)
		}

		/// <summary>The end screen (a root object: GameManager finds its buttons by path), the crash photo
		/// widget and the scoreboard beside it.</summary>
		static void EndScreen(GameObject gm, Camera main)
		{
			foreach (string q in new[] { "High", "Low" })
			{
				Build.Tex("End Game Arcade-" + q, "Textures/End Game Arcade-" + q);
				Build.Tex("End Game Fugitive-" + q, "Textures/End Game Fugitive-" + q);
			}
			var photoWidget = Build.Obj("Crash Photo Widget", null, UILayer);
			photoWidget.transform.position = UIOrigin + new Vector3(-0.9f, 0.2f, 4.5f);
			Build.Add<UIScreen>(photoWidget);
			MeshRenderer photo = Build.Quad("Photo", photoWidget.transform, Vector3.zero, new Vector3(0.8f, 0.45f, 1f));
			Build.Add<Jitter>(photo.gameObject);
			Build.Add<ScreenshotButton>(photo.gameObject, b =>
			{
				b.enlargeTransform = Build.Obj("Enlarged", photoWidget.transform, new Vector3(0.9f, -0.2f, -0.5f)).transform;
				b.shadowTransform = Build.Quad("Shadow", photo.transform, new Vector3(0.02f, -0.02f, 0.01f), Vector3.one).transform;
				b.noteTextMesh = Build.Text("Note", photo.transform, new Vector3(0f, -0.6f, 0f)).GetComponent<TextMesh>();
				b.viewCrumb = Common.Crumb("Photo View");
			});
			Build.Add<ScreenshotManager>(Build.Obj("ScreenshotManager"), s =>
			{
				s.whiteTexture = Build.Tex("White");
				s.screenshotCameras = new[] { main };
				s.cullingMask = ~(1 << UILayer);
				s.screenshotCrumb = Common.Crumb("Screenshot");
			});

			var board = Build.Obj("Scoreboard", null, UILayer);
			board.transform.position = UIOrigin + new Vector3(0.9f, 0.2f, 4.5f);
			Transform b2 = board.transform;
			Build.Add<Scoreboard>(board, s =>
			{
				s.leaderboardNames = new[] { "CLOSE_CALLS", "CLOSE_CALLS_FUGITIVE" };
				s.titleText = Build.Text("Title", b2, new Vector3(0f, 0.35f, 0f));
				s.scoreEntries = Enumerable.Range(0, 3).Select(i =>
				{
					Transform row = Build.Obj("Score " + (i + 1), b2, new Vector3(0f, 0.2f - i * 0.12f, 0f)).transform;
					UIText name = Build.Text("Name", row, Vector3.zero);
					return new Score
					{
						score = Build.Text("Score", row, new Vector3(0.4f, 0f, 0f)), playerName = name,
						icon = Build.Quad("Icon", row, new Vector3(-0.4f, 0f, 0f), Vector3.one * 0.1f),
						editableText = Build.Add<UIEditableText>(name.gameObject, e => { e.target = board; e.messageName = "ScoreNameEdited"; }),
					};
				}).ToArray();
				s.stats = new[] { "Distance Traveled", "Accidents" }.Select((n, i) =>
				{
					Transform row = Build.Obj(n, b2, new Vector3(0f, 0.2f - i * 0.12f, 0f)).transform;
					return new Stat { label = Build.Text("Label", row, Vector3.zero), score = Build.Text("Score", row, new Vector3(0.4f, 0f, 0f)) };
				}).ToArray();
				s.loadingRenderer = Build.Quad("Loading", b2, Vector3.zero, Vector3.one * 0.1f);
				s.signInToGameCenter = Build.Quad("Sign In To Game Center", b2, Vector3.zero, Vector3.one * 0.2f).transform;
				s.signInToOK = Build.Quad("Sign In", b2, Vector3.zero, Vector3.one * 0.2f).transform;
				s.friendIcon = Build.Tex("Friend Icon");
				s.playerColor = new Color(1f, 0.8f, 0.1f, 1f);
			});

			var screen = Build.Obj("End Game Screen", null, UILayer);
			screen.transform.position = UIOrigin + new Vector3(0f, 0f, 5f);
			Transform t = screen.transform;
			Transform replay = Build.Obj("Replay Buttons", t).transform;
			Build.Add<EndGameScreen>(screen, e =>
			{
				e.screenshotRenderer = photo;
				e.background = Build.Quad("Background", t, new Vector3(0f, 0f, 0.5f), new Vector3(4f, 2f, 1f)).gameObject;
				e.backgroundCharacter = Build.Quad("Background Character", t, new Vector3(-1.3f, -0.3f, 0.4f), new Vector3(0.8f, 1.2f, 1f)).gameObject;
				e.playerIconRenderer = Build.Quad("Player Icon", t, new Vector3(-0.2f, 0.75f, 0f), Vector3.one * 0.2f);
				e.scoreTextMesh = Build.Text("Score", t, new Vector3(0f, 0.75f, 0f));
				e.gasCapsText = Build.Text("Gas Caps", t, new Vector3(0.6f, 0.75f, 0f));
				e.watchAdButton = Button("Watch Ad Button", t, new Vector3(0f, -0.45f, 0f), screen, "WatchVungleAdPressed");
			});
			Button("Main Menu Button", t, new Vector3(-0.6f, -0.75f, 0f), gm, "MainMenuButtonPressed");
			UIButton rideAgain = Button("Ride Again Button", replay, new Vector3(0.6f, -0.75f, 0f), gm, "RideAgainButtonPressed");
			// Online only the MP end screen's Ride Again Button is active, so its bare name reaches that one.
			rideAgain.gameObject.SetActive(PlayerPrefs.GetInt("GameType") != (int)GameType.ArcadeMultiplayer);
		}

		// ---- UI pieces ----

		/// <summary>A UIButton that sends MESSAGE to TARGET when tapped, with its collider on its layer.</summary>
		static UIButton Button(string name, Transform parent, Vector3 localPosition, GameObject target, string message)
		{
			return Build.Button<UIButton>(name, parent, localPosition, target, message, 0.5f, new Texture2D[0]);
		}

		static FloatingText FloatingTextPrefab(string name)
		{
			GameObject g = Build.Prefab(name);
			return Build.Add<FloatingText>(g, f => { f.textMesh = Build.Text("Text", g.transform, Vector3.zero); f.originalColor = Color.white; f.fadeStart = 1.5f; });
		}

		/// <summary>The HUD prefabs GameManager clones under the UI camera at their own (UI camera) positions.</summary>
		static GameObject HudPrefab(string name, Vector3 offset)
		{
			GameObject g = Build.Prefab(name);
			g.layer = UILayer;
			g.transform.position = UIOrigin + offset;
			return g;
		}

		static ScoreUI ScoreUIPrefab()
		{
			GameObject g = HudPrefab("Score UI", new Vector3(-1.4f, 0.75f, 3f));
			return Build.Add<ScoreUI>(g, s =>
			{
				s.background = Build.Quad("Background", g.transform, Vector3.zero, Vector3.one * 0.3f).gameObject;
				s.spinningText = Build.Quad("Spinning Text", g.transform, Vector3.zero, Vector3.one * 0.35f).transform;
				s.scoreText = Build.Text("Score", g.transform, Vector3.zero).GetComponent<TextMesh>();
				s.singleplayerColor = Color.white; s.multiplayerMainColor = Color.red; s.multiplayerAltColor = Color.blue;
				s.multiplayerTexs = new[] { Build.Tex("MP Score 1"), Build.Tex("MP Score 2") };
			});
		}

		static Speedometer SpeedometerPrefab()
		{
			GameObject g = HudPrefab("Speedometer", new Vector3(1.4f, -0.7f, 3f));
			return Build.Add<Speedometer>(g, s =>
			{
				s.background = Build.Quad("Background", g.transform, Vector3.zero, Vector3.one * 0.3f).gameObject;
				s.needleTransform = Build.Quad("Needle", g.transform, Vector3.zero, new Vector3(0.02f, 0.12f, 1f)).transform;
				s.speedText = Build.Text("Speed", g.transform, new Vector3(0f, -0.08f, 0f)).GetComponent<TextMesh>();
			});
		}

		static BoostsUI BoostsUIPrefab()
		{
			GameObject g = HudPrefab("Boosts UI", new Vector3(1.4f, -0.3f, 3f));
			return Build.Add<BoostsUI>(g, b =>
			{
				b.boostText = Build.Text("Boosts", g.transform, new Vector3(0.15f, 0f, 0f));
				b.boostBar = Build.Quad("Boost Bar", g.transform, Vector3.zero, new Vector3(0.3f, 0.05f, 1f)).gameObject;
				b.straps = Build.Quad("Straps", g.transform, Vector3.zero, new Vector3(0.3f, 0.1f, 1f)).gameObject;
				b.background = Build.Quad("Background", g.transform, new Vector3(0f, 0f, 0.1f), new Vector3(0.4f, 0.15f, 1f)).gameObject;
				b.tank = Build.Quad("Tank", g.transform, new Vector3(-0.15f, 0f, 0f), Vector3.one * 0.1f).gameObject;
				Build.Add<Jitter>(b.tank).enabled = false;
			});
		}

		// ---- traffic and highway prefabs ----

		/// <summary>A traffic car on the Car layer: its body box (lighter than the bike, which ploughs on
		/// and throws its rider), kinematic while pooled, lights, wheels and horn.</summary>
		static Car CarPrefab(string name, Vector3 size)
		{
			GameObject g = Build.Prefab(name);
			g.layer = Globals.LayerCar;
			Build.Add<Rigidbody>(g, r => { r.mass = 10f; r.drag = 1f; r.useGravity = false; r.isKinematic = true; r.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation; });
			Build.Box(g, size).center = new Vector3(0f, size.y * 0.5f + 0.1f, 0f);
			Build.Add<AudioSource>(g, s => { s.loop = true; s.playOnAwake = false; s.clip = Build.Clip(name + " Engine", 2f); });
			Build.Quad("Body", g.transform, new Vector3(0f, size.y * 0.5f, 0f), size);
			Build.Add<Scorable>(g);
			return Build.Add<Car>(g, c =>
			{
				CarParts(c, size);
				c.shadow = Build.Quad("Shadow", g.transform, Vector3.zero, new Vector3(size.x, 0.01f, size.z));
				c.hornClips = Build.Clips(name + " Horn", 2, 0.5f);
			});
		}

		/// <summary>What every car drives with: its front, four wheels and the two signal lights.</summary>
		internal static void CarParts(Car c, Vector3 size)
		{
			Transform t = c.transform;
			c.frontTransform = Build.Obj("Front", t, new Vector3(0f, 0.5f, size.z * 0.5f)).transform;
			c.wheelTransforms = new[] { -1f, 1f }.SelectMany(x => new[] { -1f, 1f }.Select(z =>
				Build.Obj("Wheel", t, new Vector3(x * size.x * 0.45f, 0.35f, z * size.z * 0.35f)).transform)).ToArray();
			c.signalLights = new[] { -1f, 1f }.Select(x => (Renderer)Build.Quad(x < 0 ? "Signal Left" : "Signal Right", t, new Vector3(x * size.x * 0.45f, 0.8f, -size.z * 0.5f), Vector3.one * 0.2f)).ToArray();
		}

		/// <summary>A construction cone for the shoulders, on the Construction layer.</summary>
		static Hazard ConePrefab()
		{
			GameObject g = Build.Prefab("Cone");
			g.layer = Globals.LayerConstruction;
			Build.Add<Rigidbody>(g, r => { r.useGravity = false; r.isKinematic = true; r.constraints = RigidbodyConstraints.FreezeAll; });
			Build.Box(g, new Vector3(0.6f, 1f, 0.6f)).center = new Vector3(0f, 0.6f, 0f);
			Build.Quad("Cone", g.transform, new Vector3(0f, 0.5f, 0f), new Vector3(0.6f, 1f, 0.6f));
			Build.Add<Scorable>(g);
			return Build.Add<Hazard>(g, h => h.enabled = false); // it runs once shown (a placed copy has no rider yet)
		}

		/// <summary>A police road block (Fugitive) with its markers for police cars.</summary>
		static RoadBlock RoadBlockPrefab()
		{
			GameObject g = Build.Prefab("Road Block");
			g.layer = Globals.LayerConstruction;
			return Build.Add<RoadBlock>(g, r => r.policeCarsTransform = Build.Obj("Police Cars", g.transform).transform);
		}

		/// <summary>Highway ID in Resources ("Highways/Highway (ID)"): one Straight segment 500 long (Highway
		/// pools four of it), its road, ground and guardrails, and the end where the next one attaches.</summary>
		internal static Highway HighwayPrefab(int id)
		{
			GameObject g = Build.Prefab("Highway (" + id + ")", "Highways/Highway (" + id + ")");
			Transform segments = Build.Obj("Segments", g.transform).transform;
			GameObject seg = Build.Obj("Straight", segments, new Vector3(0f, RoadHeight, 31.24525f));
			seg.transform.localRotation = Quaternion.Euler(0f, -180f, 0f);
			Build.Quad("Road", seg.transform, new Vector3(0f, 0f, -250f), new Vector3(28f, 0.01f, 500f)).gameObject.tag = "Road";
			Transform colliders = Build.Obj("Colliders", seg.transform).transform;
			Build.Box(Build.Obj("Ground", colliders, new Vector3(0f, -0.5f, -250f), Globals.LayerGround), new Vector3(60f, 1f, 500f));
			foreach (float x in new[] { -14.5f, 14.5f })
				Build.Box(Build.Obj("Guardrail", colliders, new Vector3(x, 0.75f, -250f), 22), new Vector3(0.5f, 1.5f, 500f));
			Build.Add<HighwaySegment>(seg, s =>
			{
				s.type = HighwaySegmentType.Regular;
				s.end = Build.Obj("End", seg.transform, new Vector3(0f, 0f, -500f)).transform;
				s.spawner = Build.Add<Spawner>(Build.Obj("Spawner", seg.transform));
			});
			return Build.Add<Highway>(g, h =>
			{
				h.id = id;
				h.displayName = "Highway " + id;
				h.segmentsTransform = segments;
				h.fogColor = new Color(0.7f, 0.8f, 0.9f, 1f);
			});
		}
	}
}
