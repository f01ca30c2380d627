// The Game scene's in-run controls and missions: the camera view button (ChangeViewButton) and the
// back button (GameBackButton) on the UI camera, the pause screen's tutorial button, the first-run
// tutorial hint, and MissionManager's missions (objective types the game logs through LogEvent).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>MissionManager's missions, one a level: the objective types Scorable and Motorcycle log
		/// (close calls, semi-truck close calls, taunts, shown speed, distance, distance with no close call,
		/// seconds alive), each reachable in one Arcade run; after the last, play loops from level 3.</summary>
		internal static void Missions(MissionManager m)
		{
			m.missions = new[]
			{
				new Mission(1, "CLOSE_CALLS", 3, "Get 3 close calls in one ride", 25),
				new Mission(2, "TAUNT", 3, "Show off 3 times in one ride", 50),
				new Mission(3, "SPEED_TARGET", 70, "Reach 70 mph", 75),
				new Mission(4, "ALIVE_TIME", 30, "Stay alive for 30 seconds", 100),
				new Mission(5, "CLOSE_CALLS_SEMI", 1, "Get a close call with a semi truck", 100),
				new Mission(6, "DISTANCE_NO_SCORE", 1, "Ride 1 mile without a close call", 125),
				new Mission(7, "CLOSE_CALLS", 10, "Get 10 close calls in one ride", 150),
				new Mission(8, "DISTANCE_TRAVELED", 3, "Ride 3 miles in one ride", 200),
			};
			m.loopStartingOnMissionNum = 3;
		}

		/// <summary>The camera view and back buttons (shown by their own Update while they may be used),
		/// the tutorial button beside the pause screen's others, and the hint Tutorial plays on a first run.</summary>
		internal static void GameControls(Transform u, GameObject gm)
		{
			Build.Button<ChangeViewButton>("Camera Button", u, new Vector3(1.5f, 0.85f, 3f), gm, "CameraButtonPressed", 0.5f);
			Build.Button<GameBackButton>("Back Button", u, new Vector3(-1.5f, 0.85f, 3f), gm, "BackButtonPressed", 0.5f);
			Build.Button<UIButton>("Tutorial Button", Object.FindObjectOfType<PauseScreen>().buttonsTransform, new Vector3(0f, -0.6f, 0f), gm, "TutorialButtonPressed", 0.5f);
			GameObject hint = Build.Obj("Tutorial", u, new Vector3(0f, -0.4f, 3f));
			Build.Anim(hint, 4f, "Tilt To Steer");
			Build.Add<Tutorial>(hint, t => { t.afterSeconds = 15f; t.playAnimation = "Tilt To Steer"; t.baseRenderer = Build.Renderer(hint); });
		}
	}
}
