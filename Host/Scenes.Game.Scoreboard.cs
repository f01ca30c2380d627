// The end screen's scoreboard controls (after the end screen is built): the Previous and Next buttons
// that page its views, the sign-in prompt as a button (SignInToOpenKitButton), colliders on the score
// rows' names so the newest local row takes a typed name (UIEditableText), and the stats' labels.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		public static void ScoreboardControls()
		{
			var s = Object.FindObjectOfType<Scoreboard>();
			Transform b = s.transform;
			TitleParts.Button<UIButton>("Scoreboard Previous Button", b, new Vector3(-0.45f, -0.2f, 0f), s.gameObject, "PreviousTypePressed");
			TitleParts.Button<UIButton>("Scoreboard Next Button", b, new Vector3(0.45f, -0.2f, 0f), s.gameObject, "NextTypePressed");

			// The prompt sits below the rows; as a child button it listens while the board is shown.
			GameObject signIn = s.signInToOK.gameObject;
			signIn.transform.localPosition = new Vector3(0f, -0.2f, 0f);
			signIn.transform.localScale = new Vector3(0.4f, 0.2f, 1f);
			Build.Box(signIn, new Vector3(1f, 1f, 0.1f));
			Build.Add<SignInToOpenKitButton>(signIn);
			Build.Button<UIButton>(signIn, signIn, "ButtonPressed");
			s.signInToGameCenter.localPosition = signIn.transform.localPosition;

			foreach (Score row in s.scoreEntries) Build.Box(row.playerName.gameObject, new Vector3(0.6f, 0.1f, 0.1f));
			s.stats[0].label.Text = "Distance Traveled";
			s.stats[1].label.Text = "Accidents";
		}
	}
}
