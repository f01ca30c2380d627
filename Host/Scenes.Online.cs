// The online match's parts of the Title and Game scenes. MultiplayerManager, NetworkTime and
// MultiplayerSkillManager live under the kept DeviceManager object (the match runs from Title into
// Game and back: SetupMatch loads Title and goes on, the handshake's opponent and skill are read in
// Game), made once. The Game scene adds the match clock, the respawn countdown, the MP end screen with
// its "MP Waiting" and "MP Opponent Left" notices, and the two-rider end scene.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The online managers, under the kept DeviceManager object, unless a load kept them.</summary>
		public static void OnlineManagers()
		{
			if (Object.FindObjectOfType<MultiplayerManager>() != null) return;
			Transform online = Build.Obj("Online Managers", Object.FindObjectOfType<DeviceManager>().transform).transform;
			foreach (var t in new[] { typeof(MultiplayerManager), typeof(MultiplayerSkillManager), typeof(NetworkTime) })
				Build.Obj(t.Name, online).AddComponent(t);
		}

		/// <summary>What ArcadeMultiplayer shows in the Game scene (after its UI camera and GameManager).</summary>
		public static void OnlineGame()
		{
			OnlineManagers();
			Transform u = GameObject.FindWithTag("UICamera").transform;
			GameObject clock = Build.Obj("MP Clock UI", u, new Vector3(0f, 0.85f, 3f));
			Build.Add<MPClockUI>(clock, c => { c.text = Build.Text("Time", clock.transform, Vector3.zero); c.tickClip = Build.Clip("Clock Tick"); });
			GameObject countdown = Build.Obj("MP Respawn Countdown UI", u, new Vector3(0f, 0.2f, 3f));
			Build.Add<MPRespawnCountdownUI>(countdown, c =>
			{
				c.text = Build.Text("Count", countdown.transform, Vector3.zero);
				c.tickClip = Build.Clip("Countdown Tick"); c.rideClip = Build.Clip("Countdown Ride");
			});

			// The end screen: a root on the UI layer in front of the UI camera, its buttons sent to itself.
			GameObject screen = Build.Obj("End Game Screen MP", null, GameScene.UILayer);
			screen.transform.position = u.position + new Vector3(0f, 0f, 4.8f);
			Transform s = screen.transform;
			Build.Quad("Background", s, new Vector3(0f, 0f, 0.5f), new Vector3(4f, 2f, 1f));
			UIText T(string name, float x, float y) { return Build.Text(name, s, new Vector3(x, y, 0f)); }
			UIButton B(string name, float x, string message) { return TitleParts.Button<UIButton>(name, s, new Vector3(x, -0.75f, 0f), screen, message); }
			Transform caps = Build.Obj("Gas Caps Reward", s, new Vector3(0f, 0f, -0.1f)).transform;
			Build.Quad("Gas Cap", caps, Vector3.zero, Vector3.one * 0.15f);
			Build.Add<EndGameScreenMP>(screen, e =>
			{
				e.playerIcon1Renderer = Build.Quad("Player 1 Icon", s, new Vector3(-0.8f, 0.6f, 0f), Vector3.one * 0.2f);
				e.player1NameText = T("Player 1 Name", -0.8f, 0.4f); e.player1ScoreText = T("Player 1 Score", -0.8f, 0.25f);
				e.player1GasText = T("Player 1 Gas Caps", -0.8f, 0.1f); e.player1StatusText = T("Player 1 Status", -0.8f, -0.05f);
				e.playerIcon2Renderer = Build.Quad("Player 2 Icon", s, new Vector3(0.8f, 0.6f, 0f), Vector3.one * 0.2f);
				e.player2NameText = T("Player 2 Name", 0.8f, 0.4f); e.player2ScoreText = T("Player 2 Score", 0.8f, 0.25f);
				e.player2GasText = T("Player 2 Gas Caps", 0.8f, 0.1f); e.player2StatusText = T("Player 2 Status", 0.8f, -0.05f);
				e.gasCapsTransform = caps;
				e.mainMenuButton = B("Main Menu Button", -1.2f, "MainMenuButtonPressed");
				e.newMatchButton = B("New Match Button", -0.4f, "NewMatchButtonPressed");
				e.rideAgainButton = B("Ride Again Button", 0.4f, "RideAgainButtonPressed");
				e.watchReplayButton = B("Watch Replay Button", 1.2f, "WatchReplayPressed");
				e.waitingOnOpponentRenderer = Build.Quad("MP Waiting", s, new Vector3(0.4f, -0.5f, 0f), new Vector3(0.8f, 0.1f, 1f));
				e.opponentLeftRenderer = Build.Quad("MP Opponent Left", s, new Vector3(0f, -0.35f, 0f), new Vector3(1.2f, 0.1f, 1f));
				e.showRewardClip = Build.Clip("Show Reward"); e.rewardFlyClip = Build.Clip("Reward Fly");
			});

			// The two riders' end scene, away from the road: they drive in to their marks, the camera looks on.
			GameObject set = Build.Obj("End Game MP Scene", null, new Vector3(200f, GameScene.RoadHeight, 0f));
			Transform m = set.transform;
			Transform Mark(string name, float x, float z) { Transform t = Build.Obj(name, m, new Vector3(x, 0f, z)).transform; t.localRotation = Quaternion.Euler(0f, 180f, 0f); return t; }
			Build.Add<EndGameMPScene>(set, e =>
			{
				e.startTransform1 = Mark("Start 1", -1.2f, 10f); e.startTransform2 = Mark("Start 2", 1.2f, 10f);
				e.endTransform1 = Mark("End 1", -1.2f, 0f); e.endTransform2 = Mark("End 2", 1.2f, 0f);
				e.cameraTransform = Build.Obj("Camera", m, new Vector3(0f, 1.5f, -6f)).transform;
				e.skidClips = Build.Clips("Skid", 2);
			});
		}
	}
}
