using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class PushRewardManager : SingletonScript<PushRewardManager> {
	[Serializable]
	public class Notification {
		public int minutes;
		public List<string> pushMessages;
		public string pushButtonName;
		public string title;
		public string subTitle;
		public string identifier = "SAMPLE_NAME";
		public int turnOverMultiplier = 1;
		[HideInInspector]
		public bool hasFired;

		public GameObject callbackObject;
		public string callbackMessage;
	}

	public Notification[] notifications;
	public AudioCrumb giveRewardCrumb;

	void OnEnable() {
		EtceteraAndroidManager.notificationReceivedEvent += notificationReceivedEvent;
	}
	
	void OnDisable() {
		EtceteraAndroidManager.notificationReceivedEvent -= notificationReceivedEvent;
	}

	private Notification GetNotification(string identifier) {
		List<Notification> notificationsList = new List<Notification>(notifications);
		Notification n = notificationsList.Find(a => a.identifier == identifier);
		if (n == null) {
			Debug.Log("Unable to find notification with id: " + identifier);
			return null;
		}
		return n;
	}

	private int NumberForNotification(string id) {
		for (int i = 0; i < notifications.Length; i++) {
			if (notifications[i].identifier == id) return i;
		}
		Debug.Log("Didn't find notification with id: " + id);
		return -1;
	}

	private Notification GetNotificationWithBody(string body) {
		List<Notification> notificationsList = new List<Notification>(notifications);
		Notification n = notificationsList.Find(a => a.pushMessages.Contains(body));
		if (n == null) {
			Debug.Log("Unable to find notification with body: " + body);
			return null;
		}
		return n;
	}

	public void CancelLocalNotifications() {
		#if UNITY_ANDROID
		EtceteraAndroid.cancelAllNotifications();
		#elif UNITY_OSX
		#else
		#endif
	}
	
	public void ScheduleLocalNotifications(string identifier) {
		Notification notification = GetNotification(identifier);
		if (notification == null) return;
		
		string pushMessage = notification.pushMessages[UnityEngine.Random.Range(0, notification.pushMessages.Count)];
		
		#if UNITY_ANDROID
		EtceteraAndroid.scheduleNotification(notification.minutes * 60, notification.title, notification.subTitle, pushMessage, notification.identifier, NumberForNotification(identifier));
		#elif UNITY_OSX
		#else
		#endif
	}
	
	public void CheckForLocalNotifications() {
		#if UNITY_ANDROID
		EtceteraAndroid.checkForNotifications();
		#elif UNITY_OSX
		#else
		#endif
	}

	private void FourHourReturnReward() {
		Dialog d = DialogManager.ShowOneButtonDialog("Lil' Spending Money", "Glad to see you healed up after that terrible crash.  Here's 50 Gas Caps to get back on your feet.", "Continue");
		SingletonScript<CharacterManager>.i.GiveGasCaps(50);
		giveRewardCrumb.Play();
		d.SetEvent("Button 1", gameObject, "CloseDialogEvent");
	}

	private void OneDayReturnReward() {
		Dialog d = DialogManager.ShowOneButtonDialog("Lil' Spending Money", "Glad to see you healed up after that terrible crash.  Here's 100 Gas Caps to get back on your feet.", "Continue");
		SingletonScript<CharacterManager>.i.GiveGasCaps(100);
		giveRewardCrumb.Play();
		d.SetEvent("Button 1", gameObject, "CloseDialogEvent");
	}

	private void CloseDialogEvent(Dialog dialog) {
		dialog.Close();
	}
	
	private void notificationReceivedEvent(string id) {
		Debug.Log("got notification " + id);
		StartCoroutine("WaitToGetNotification", id);
	}

	private IEnumerator WaitToGetNotification(string id) {
		float timer = 0;
		while (timer < 60) {
			if (FindObjectOfType(typeof(TitleManager)) != null) {
				for (int i = 0; i < notifications.Length; i++) {
					if ((notifications[i].identifier == id) && (!notifications[i].hasFired)) {
						if (notifications[i].callbackObject != null) notifications[i].callbackObject.SendMessage(notifications[i].callbackMessage, SendMessageOptions.RequireReceiver);
						notifications[i].hasFired = true;
						break;
					}
				}
				yield break;
			}
			yield return new WaitForSeconds(10);
			timer += 10;
		}
	}
}
