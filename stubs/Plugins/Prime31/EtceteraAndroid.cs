// Stand-in for Prime31's Etcetera plug-in (Android): alerts are recorded and logged until the
// Host's `answer BUTTON` calls EtceteraAndroid.Answer; local notifications fall due by a device
// clock the Host moves with `clock H` (EtceteraAndroid.AdvanceClock) and are kept, like the phone
// keeps them, in Notifications.txt next to the PlayerPrefs (Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Plugins;
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;
		public static event Action<string> notificationReceivedEvent;

		internal static void AlertButtonClicked(string button) { alertButtonClickedEvent?.Invoke(button); }
		internal static void NotificationReceived(string extraData) { notificationReceivedEvent?.Invoke(extraData); }
		internal static void ResetStandIn() { alertButtonClickedEvent = null; notificationReceivedEvent = null; }
	}

	public static class EtceteraAndroid
	{
		public class Alert
		{
			public string title;
			public string message;
			public string[] buttons;
		}

		public class Notification
		{
			public int requestCode;
			public DateTime due;
			public string title, subtitle, tickerText, extraData;
		}

		static TimeSpan clockOffset;
		static List<Notification> scheduled;

		// Open alerts, the newest last.
		public static readonly List<Alert> OpenAlerts = new List<Alert>();

		public static DateTime DeviceClock { get { return DateTime.Now + clockOffset; } }

		public static void AdvanceClock(double hours)
		{
			clockOffset += TimeSpan.FromHours(hours);
			Debug.Log("Etcetera: device clock now " + DeviceClock.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
		}

		public static void showAlert(string title, string message, string positiveButton) { Show(title, message, positiveButton); }
		public static void showAlert(string title, string message, string positiveButton, string negativeButton) { Show(title, message, positiveButton, negativeButton); }

		static void Show(string title, string message, params string[] buttons)
		{
			OpenAlerts.Add(new Alert { title = title, message = message, buttons = buttons });
			Debug.Log("Etcetera: alert \"" + title + "\": " + message + " [" + string.Join("] [", buttons) + "]");
		}

		// Presses button on the newest open alert that has it; false when none has it.
		public static bool Answer(string button)
		{
			for (int i = OpenAlerts.Count - 1; i >= 0; i--)
			{
				if (Array.IndexOf(OpenAlerts[i].buttons, button) < 0) continue;
				Debug.Log("Etcetera: \"" + OpenAlerts[i].title + "\" answered " + button);
				OpenAlerts.RemoveAt(i);
				StandIns.Post(() => EtceteraAndroidManager.AlertButtonClicked(button));
				return true;
			}
			Debug.Log("Etcetera: no open alert has a button " + button);
			return false;
		}

		// The scheduled local notifications (for tests).
		public static List<Notification> Notifications
		{
			get
			{
				if (scheduled == null) Load();
				return scheduled;
			}
		}

		public static void scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode = -1)
		{
			if (requestCode >= 0) Notifications.RemoveAll(n => n.requestCode == requestCode);
			Notifications.Add(new Notification { requestCode = requestCode, due = DeviceClock.AddSeconds(secondsFromNow), title = title, subtitle = subtitle, tickerText = tickerText, extraData = extraData });
			Save();
			Debug.Log("Etcetera: notification " + extraData + " in " + secondsFromNow + " s");
		}

		public static void cancelAllNotifications()
		{
			Notifications.Clear();
			Save();
		}

		// Delivers every notification that is due by the device clock, oldest first, and drops it.
		public static void checkForNotifications()
		{
			// On a device, Android shows a local notification by itself once it falls due; here
			// one is only delivered when this check runs and finds it due by the shifted device
			// clock.
			DateTime now = DeviceClock;
			var due = Notifications.FindAll(n => n.due <= now);
			if (due.Count == 0) return;
			Notifications.RemoveAll(due.Contains);
			Save();
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (var n in due) StandIns.Post(() => EtceteraAndroidManager.NotificationReceived(n.extraData));
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "Notifications.txt"); } }

		static void Load()
		{
			scheduled = new List<Notification>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split('\t');
				if (p.Length != 6) continue;
				scheduled.Add(new Notification
				{
					requestCode = int.Parse(p[0], CultureInfo.InvariantCulture),
					due = new DateTime(long.Parse(p[1], CultureInfo.InvariantCulture)),
					title = Uri.UnescapeDataString(p[2]), subtitle = Uri.UnescapeDataString(p[3]),
					tickerText = Uri.UnescapeDataString(p[4]), extraData = Uri.UnescapeDataString(p[5])
				});
			}
		}

		static void Save()
		{
			var lines = scheduled.ConvertAll(n => n.requestCode.ToString(CultureInfo.InvariantCulture) + "\t" + n.due.Ticks.ToString(CultureInfo.InvariantCulture) + "\t" +
				Uri.EscapeDataString(n.title ?? "") + "\t" + Uri.EscapeDataString(n.subtitle ?? "") + "\t" + Uri.EscapeDataString(n.tickerText ?? "") + "\t" + Uri.EscapeDataString(n.extraData ?? ""));
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}

		internal static void ResetStandIn()
		{
			OpenAlerts.Clear();
			clockOffset = TimeSpan.Zero;
			scheduled = null;
			EtceteraAndroidManager.ResetStandIn();
		}
	}
}
