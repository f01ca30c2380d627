/*
 * Scales a button in from almost nothing with a bounce-style Berp when shown, treating the scale
 * it had at start as its full size.
 */
using UnityEngine;
using System.Collections;

public class FacebookButtonUI : UIButton {
	
	//non-keyboard - defaults
	Vector3 startScale;
	
	static FacebookButtonUI s_Instance = null;
	public static FacebookButtonUI i {
		get {
			if( s_Instance == null ) {
				s_Instance = FindObjectOfType(typeof(FacebookButtonUI)) as FacebookButtonUI;
				if( s_Instance == null ) {
					Debug.Log("Error: There needs to be exactly one FacebookButtonUI in the scene.");
				}
			}
			return s_Instance;
		}
	}
	
	void OnDisable() {
		s_Instance = null;
	}
	
	void OnEnable() {
		s_Instance = this;
	}
	
	/// <summary>
	/// The button is hidden at start, and its current scale is remembered as the size BerpIn grows
	/// to.
	/// </summary>
	void Start() {
		GetComponent<Renderer>().enabled = false;
		startScale = transform.localScale;
	}
	
	public override void Show() {
		// Both animations are stopped first, so a Show during an unfinished animation restarts
		// growth from 0.01.
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		base.Show();
		StartCoroutine("BerpIn");
	}
	
	public override void Hide( bool immediately = true ) {
		base.Hide( immediately );
	}
	
	IEnumerator BerpIn() {
		float timer = 0.0f;
		float length = 0.5f;
		while( timer < length ) {
			transform.localScale = Vector3x.Berp( Vector3.one * 0.01f, startScale, timer / length );
			timer += Time.deltaTime;
			yield return null;	
		}
	}
	
	IEnumerator BerpOut() {
		float timer = 0.0f;
		float length = 0.5f;
		while( timer < length ) {
			transform.localScale = Vector3.Lerp( startScale, Vector3.one * 0.01f, timer / length );
			timer += Time.deltaTime;
			yield return null;	
		}
		// Full scale is restored before hiding, so the hidden button is left at its normal size.
		transform.localScale = startScale;
		Hide( true );
	}
}
