/*
 * Photo card for the Arcade and Fugitive modes that toggles between a resting pose and an enlarged
 * one when pressed. Enlarging logs an analytics event, stops the Jitter component, and shows the
 * save and escape buttons found by name. It then moves, turns and scales the card toward
 * enlargeTransform over 0.35 seconds. Shrinking hides those buttons, plays the reverse motion and
 * restarts Jitter. The resting pose is whatever the card had in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenshotButton : SingletonScript<ScreenshotButton> {

	public Transform enlargeTransform;
	public Transform shadowTransform;
	public TextMesh noteTextMesh;
	public AudioCrumb viewCrumb;
	
	/// <summary>
	/// UpdateNote picks one of these at random as the card's caption.
	/// </summary>
	private string[] notes = new string[]{"No Hands!", "Good Form!", "Highway Cowboy", "Before My Coma", "Accidents Happen", "Not My Fault", "Roadkill", "Ooops!", "Break A Leg"};
	
	private bool enlarged = false;
	private Vector3 startPosition;
	private Quaternion startRotation;
	private Vector3 startScale;
	
	void Start () {	
		// Destroy takes effect at the end of the frame, so the rest of Start still runs before the
		// object is removed.
		if(GameManager.i.GameType != GameType.Arcade && GameManager.i.GameType != GameType.Fugitive) 
		{
			Destroy(gameObject);
		}
		startPosition = transform.position;
		startRotation = transform.rotation;
		startScale = transform.localScale;
	}
	
	public void UpdateNote()
	{
		// The int overload of Random.Range excludes its maximum, so every index from 0 to
		// notes.Length − 1 can be drawn.
		noteTextMesh.text = notes[Random.Range(0, notes.Length)];
	}
	
	void OnEnable () {

	}
	
	void OnDisable () {
		
	}
	
	
	
	public void Show()
	{
		
		// Buttons are looked up by object name on each call, and a missing one is skipped.
		if(GameObject.Find("Save Photo Button"))
			(GameObject.Find("Save Photo Button").GetComponent(typeof(UIButton)) as UIButton).Hide(true);
		
		if(GameObject.Find("Escape Button"))
			(GameObject.Find("Escape Button").GetComponent(typeof(UIButton)) as UIButton).Hide(true);
	}
	
	
	void ScreenshotPressed()
	{
		// enlarged changes only when an animation finishes, so a press during an animation starts
		// a new one in the same direction.
		if(!enlarged)
		{
			StartCoroutine(EnlargeHelper());
		}
		else
		{
			StartCoroutine(ShrinkHelper());
		}
	}
		
	IEnumerator EnlargeHelper()
	{
		float timer = 0.0f;
		float length = 0.35f;
		
		Dictionary<string, string> analyticsDict = new Dictionary<string, string>();
		analyticsDict["Close Calls"] = SingletonScript<GameManager>.i.CloseCallsScore.ToString();
		analyticsDict["Gas Caps Earned"] = SingletonScript<GameManager>.i.EarnedGasCaps.ToString();
		analyticsDict["Gas Caps"] = SingletonScript<CharacterManager>.i.GasCaps.ToString();
		analyticsDict["Unclaimed SessionM Achievements"] = SessionMManager.UnclaimedSessionCount().ToString();
		
		analyticsDict["Player Skin"] = SingletonScript<CharacterManager>.i.GetBodyIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		analyticsDict["Bike Skin"] = SingletonScript<CharacterManager>.i.GetBikeIndex(SingletonScript<CharacterManager>.i.SelectedCharacter.id).ToString();
		
		analyticsDict["Boosts"] = SingletonScript<BoostManager>.i.Boosts.ToString();
		analyticsDict["Selected Rider"] = SingletonScript<CharacterManager>.i.SelectedCharacter.id.ToString();
		analyticsDict["SessionM Achievements Awarded"] = SessionMManager.AchievementsAwarded().ToString();
		
		BAGAnalytics.TrackEvent("Photo Button Pressed", analyticsDict);
		
		viewCrumb.Play();
		
		(GetComponent(typeof(Jitter)) as Jitter).enabled = false;
		if(GameObject.Find("Save Photo Button"))
			(GameObject.Find("Save Photo Button").GetComponent(typeof(UIButton)) as UIButton).Show();
		
		if(GameObject.Find("Escape Button"))
			(GameObject.Find("Escape Button").GetComponent(typeof(UIButton)) as UIButton).Show();
			
		while(timer < length)
		{
			transform.position = Vector3x.Berp(startPosition, enlargeTransform.position, timer / length);
			transform.rotation = Quaternion.Slerp(startRotation, enlargeTransform.rotation, timer / length);
			// The card grows to six times its resting scale at the enlarged pose.
			transform.localScale = Vector3x.Berp(startScale, startScale * 6.0f, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}
		
		enlarged = true;
		
	}
	
	IEnumerator ShrinkHelper()
	{
		float timer = 0.0f;
		float length = 0.35f;
		
		viewCrumb.Play();
		
		if(GameObject.Find("Save Photo Button"))
			(GameObject.Find("Save Photo Button").GetComponent(typeof(UIButton)) as UIButton).Hide(true);
		
		if(GameObject.Find("Escape Button"))
			(GameObject.Find("Escape Button").GetComponent(typeof(UIButton)) as UIButton).Hide(true);
			
		// The loop does not set the final pose afterward, so the card stops at the last step
		// before t reaches 1.
		while(timer < length)
		{
			transform.position = Vector3x.Berp(enlargeTransform.position, startPosition, timer / length);
			transform.rotation = Quaternion.Slerp(enlargeTransform.rotation, startRotation, timer / length);
			transform.localScale = Vector3x.Berp(startScale * 6.0f, startScale, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}
		
		(GetComponent(typeof(Jitter)) as Jitter).enabled = true;
		enlarged = false;
	}
}
