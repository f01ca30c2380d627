// The crash photo, sharing, ads and come-back rewards in the Game and Title scenes: the photo's own
// button (ScreenshotPressed) and its Save Photo button, the pause screen's take-photo button, the end
// screen's replay, Facebook and Twitter buttons (SocialManager), the one-button dialog the video and
// return rewards show, and PushRewardManager's notifications with the return rewards' callbacks.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The Game scene's photo, share and reward parts (after its end screen is built).</summary>
		public static void PhotoAndShare()
		{
			Transform managers = GameObject.Find("Managers").transform;
			GameObject social = Build.Obj("SocialManager", managers);
			Build.Add<SocialManager>(social);
			OneButtonDialog(managers);

			// The photo is its own button; Save Photo (shown while it is enlarged) sits in front of it.
			var shot = Object.FindObjectOfType<ScreenshotButton>();
			Build.Box(shot.gameObject, new Vector3(1f, 1f, 0.1f));
			Build.Button<UIButton>(shot.gameObject, shot.gameObject, "ScreenshotPressed");
			GameObject manager = Object.FindObjectOfType<ScreenshotManager>().gameObject;
			Build.Button<UIButton>("Save Photo Button", shot.transform.parent, new Vector3(0.9f, -0.85f, -1f), manager, "SavePhotoButtonPressed");

			// The pause screen's take-photo button (TakeScreenshotButton finds the UIButton beside it).
			GameObject take = Build.ButtonQuad("Take Photo Button", Object.FindObjectOfType<PauseScreen>().buttonsTransform, new Vector3(0f, -0.9f, 0f));
			Build.Button<UIButton>(take, take, "TakeScreenshot");
			Build.Add<TakeScreenshotButton>(take);

			// The end screen's replay and share buttons.
			var end = Object.FindObjectOfType<EndGameScreen>();
			Transform t = end.transform;
			end.watchReplayButton = Build.Button<UIButton>("Watch Replay Button", t.Find("Replay Buttons"), new Vector3(0f, -0.75f, 0f), end.gameObject, "WatchReplayPressed");
			Build.Button<FacebookButtonUI>("Facebook Button", t, new Vector3(1.45f, -0.45f, 0f), social, "FacebookButtonPressed");
			Build.Button<TwitterButtonUI>("Twitter Button", t, new Vector3(1.45f, -0.75f, 0f), social, "TwitterButtonPressed");
		}

		/// <summary>Title's return rewards: the notifications' callbacks and the dialog they show.</summary>
		public static void ReturnRewards()
		{
			var push = Object.FindObjectOfType<PushRewardManager>();
			push.notifications = Notifications(push.gameObject);
			OneButtonDialog(Object.FindObjectOfType<DialogManager>().transform.parent);
		}

		/// <summary>PushRewardManager's notifications: two reminders for new players, then the four-hour
		/// and one-day ones, whose callbacks (on CALLBACK) give the return rewards of 50 and 100 caps.</summary>
		public static PushRewardManager.Notification[] Notifications(GameObject callback)
		{
			return new[] { ("TEN_MINUTES_REMINDER", 10, null), ("ONE_HOUR_REMINDER", 60, null), ("FOUR_HOURS_REMINDER", 240, "FourHourReturnReward"), ("GIVE_REWARD", 1440, "OneDayReturnReward") }
				.Select(n => new PushRewardManager.Notification
				{
					identifier = n.Item1, minutes = n.Item2, title = "Highway Rider", subTitle = "Come back",
					pushMessages = new List<string> { n.Item3 == null ? "The road is waiting." : "Gas caps are waiting for you." }, pushButtonName = "Ride",
					callbackObject = n.Item3 == null ? null : callback, callbackMessage = n.Item3,
				}).ToArray();
		}

		/// <summary>A DialogManager (made under PARENT when the scene has none) with its one-button dialog.</summary>
		static void OneButtonDialog(Transform parent)
		{
			var d = Object.FindObjectOfType<DialogManager>() ?? Build.Add<DialogManager>(Build.Obj("DialogManager", parent), m => m.slideInCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
			if (d.oneButtonDialogPrefab == null) d.oneButtonDialogPrefab = TitleParts.Dialog<Dialog>("One Button Dialog", "Button 1");
		}
	}
}
