/*
 * Shows the seconds left in a multiplayer match and plays a tick as the count reaches 3, 2 and 1.
 * The static i property finds the instance on demand, and enabling or disabling the object sets or
 * clears it.
 */
using UnityEngine;
using System.Collections;

public class MPClockUI : UIScreen {
	public UIText text;
	public AudioClip tickClip;
	
	private static MPClockUI s_Instance = null;
	public static MPClockUI i{
		get{
 			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof (MPClockUI)) as MPClockUI;
				if (s_Instance == null)
					Debug.Log ("Error: There needs to be exactly one MPClockUI in the scene.");
			}
			return s_Instance;
		}
	}
	
	public override void OnDisable(){
		s_Instance = null;
	}
	public override void OnEnable(){
		s_Instance = this;
	}
	
	private Vector3 startPos;
	public override void Awake(){
		base.Awake();
		startPos = transform.localPosition;
	}
	

	public override void Show(){
		base.Show();
	}

	public override void Hide(){
		base.Hide();
	}
	
	/// <summary>
	/// Slides the panel sideways by outOffset along a Berp curve over 0.9 seconds, then hides it.
	/// </summary>
	IEnumerator AnimateOut( float outOffset ){
		float timer = 0;
		float length = 0.9f;
		while( timer < length ){
			transform.localPosition = new Vector3( Mathfx.Berp(startPos.x, startPos.x + outOffset, timer / length), startPos.y, startPos.z );
			timer += Time.deltaTime;
			yield return null;
		}
		base.Hide();
	}
	
	float lastTimeLeft;

	void FixedUpdate(){
		if(!Visible){ 
			return;
		}

		// Rounds up the gap between the match end and the network clock, then clamps it to
		// 0..multiplayerGameLength.
		float timeLeft = Mathf.Ceil(MultiplayerManager.i.matchEndTime - NetworkTime.Time());
		timeLeft = Mathf.Clamp(timeLeft, 0f, GameManager.i.multiplayerGameLength);

		// A tick fires only when a threshold is crossed between updates: lastTimeLeft 4 and
		// timeLeft 3 ticks once, and staying at 3 does not tick again.
		if( lastTimeLeft > 3 && timeLeft <= 3 ){
			AudioManager.i.PlayClip(tickClip, 1f, 0.5f);
		} else if( lastTimeLeft > 2 && timeLeft <= 2 ){
			AudioManager.i.PlayClip(tickClip, 1f, 0.5f);
		} else if( lastTimeLeft > 1 && timeLeft <= 1 ){
			AudioManager.i.PlayClip(tickClip, 1f, 0.5f);
		}

		text.Text = timeLeft.ToString("n0") + "s";
		lastTimeLeft = timeLeft;
	}
}
