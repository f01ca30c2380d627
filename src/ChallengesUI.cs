/*
 * Shows a challenge banner in one of two ChallengeItem slots, chosen by whether the bird's-eye
 * camera is on. The banner slides in vertically, then its text changes to the current mission's
 * description and it hides itself 2.5 s later. The completed path also shows the mission reward,
 * plays a sound and awards the gas caps. challengeNum and startPos are shared by the show, animate
 * and hide steps, so ShowImmediately and Hide use whichever slot was chosen last.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ChallengeItem {
	public Transform transform;
	public Transform background;
	public UIText text;
	public float animationMultiplier;
	public Transform earnedGasCapsTransform;
	public UIText earnedGasCapsText;
}

public class ChallengesUI:SingletonScript<ChallengesUI> {
	public AudioClip earnedGasCapClip;
	
	public ChallengeItem[] challenges;
	
	private Vector3 startPos;
	private Vector3 startPos1;
	private Vector3 startPos2;
	private int challengeNum;
	
	// Use this for initialization
	void Awake () {
		startPos1 = challenges[0].transform.localPosition;
		startPos2 = challenges[1].transform.localPosition;
	}
	
	public void Show () {
		challengeNum = (!SingletonScript<GameCamera>.i.BirdsEyeCamera ? 0 : 1);
		
		startPos = (challengeNum == 0 ? startPos1 : startPos2);

		challenges[challengeNum].text.Text = "Next Challenge".ToUpper();
		challenges[challengeNum].transform.localPosition = startPos;
		Utilityx.SetVisibility(challenges[challengeNum].background, true);
		Utilityx.SetVisibility(challenges[challengeNum].text.transform, true);
		StartCoroutine("ShowHelper");
	}
	
	IEnumerator ShowHelper() {
		// Slides in from animationMultiplier units above the start position down to it.
		yield return StartCoroutine(Animate(1 * challenges[challengeNum].animationMultiplier, 0));
		yield return new WaitForSeconds(1.0f);
		Mission currentMission = SingletonScript<MissionManager>.i.CurrentMission;
		challenges[challengeNum].text.Text = currentMission.description;
		BerpIn.BerpInTransform(challenges[challengeNum].text.transform, 0.2f, 1.05f);
		StartCoroutine(AutoHide());
	}
	
	public void ShowImmediately() {
		Mission currentMission = SingletonScript<MissionManager>.i.CurrentMission;
		challenges[challengeNum].text.Text = currentMission.description;
		
		challenges[challengeNum].transform.localPosition = startPos;
		Utilityx.SetVisibility(challenges[challengeNum].background, true);
		Utilityx.SetVisibility(challenges[challengeNum].text.transform, true);

	}
	
	[ContextMenu("Complete Tester")]
	void ShowTester() {
		ShowCompleted();
	}
	
	/// <summary>
	/// Chosen slot and start position work the same way as in Show.
	/// </summary>
	public void ShowCompleted () {
		challengeNum = (!SingletonScript<GameCamera>.i.BirdsEyeCamera ? 0 : 1);
		startPos = (challengeNum == 0 ? startPos1 : startPos2);		
		
		challenges[challengeNum].text.Text = "Completed Challenge!".ToUpper();
		challenges[challengeNum].transform.localPosition = startPos;
		Utilityx.SetVisibility(challenges[challengeNum].background, true);
		Utilityx.SetVisibility(challenges[challengeNum].text.transform, true);
		StartCoroutine(ShowCompletedHelper());
	}
	
	IEnumerator ShowCompletedHelper() {
		yield return StartCoroutine(Animate(1 * challenges[challengeNum].animationMultiplier, 0));
		yield return new WaitForSeconds(1.0f);
		Mission currentMission = SingletonScript<MissionManager>.i.CurrentMission;
		challenges[challengeNum].text.Text = currentMission.description;
		BerpIn.BerpInTransform(challenges[challengeNum].text.transform, 0.2f, 1.05f);		
		yield return new WaitForSeconds(1.2f);
		Utilityx.SetVisibility(challenges[challengeNum].earnedGasCapsTransform, true);		
		challenges[challengeNum].earnedGasCapsText.Text = "+" + currentMission.reward.ToString();
		SingletonScript<AudioManager>.i.PlayClipAtPosition(earnedGasCapClip, Camera.main.transform.position, 1, 1);
		BerpIn.BerpInTransform(challenges[challengeNum].earnedGasCapsTransform, 0.2f, 1.05f);		
		// The reward is granted about 3.1 s after ShowCompleted: 0.9 s of sliding, then waits of
		// 1.0 s and 1.2 s.
		SingletonScript<GameManager>.i.EarnGasCaps(currentMission.reward);
		StartCoroutine(AutoHide());
	}

	/// <summary>
	/// Eases y from startPos.y plus aOffset to startPos.y plus bOffset over 0.9 s, using scaled
	/// time so pauses freeze it.
	/// </summary>
	IEnumerator Animate(float aOffset, float bOffset) {
		float timer = 0.0f;
		float length = 0.9f;		
		while (timer < length) {
			challenges[challengeNum].transform.localPosition = new Vector3(startPos.x, Mathfx.Berp(startPos.y + aOffset, startPos.y + bOffset, timer/length), startPos.z);					
			timer += Time.deltaTime;
			yield return null;
		}		
	}
	
	IEnumerator AutoHide() {
		yield return new WaitForSeconds(2.5f);
		Hide();
	}
	
	public void Hide() {
		StartCoroutine(HideHelper());
	}
	
	public void HideImmediately() {
		// Only ShowHelper was started by name, so it is the only coroutine this call can stop.
		StopCoroutine("ShowHelper");
		Utilityx.SetVisibility(transform, false);
	}
	
	IEnumerator HideHelper() {
		StartCoroutine(Animate(0, 1 * challenges[challengeNum].animationMultiplier));
		// The 0.9 s wait matches Animate's length, so the banner hides just as the slide out ends.
		yield return new WaitForSeconds(0.9f);
		Utilityx.SetVisibility(transform, false);
	}
}
