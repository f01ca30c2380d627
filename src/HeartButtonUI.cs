/*
 * Shows a heart button by growing it over half a second from 0.01 scale to the scale it had at
 * start. Hiding is immediate and turns off every child renderer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeartButtonUI : UIButton {

	//defaults	
	static HeartButtonUI s_Instance = null;
	public static HeartButtonUI i {
		get {
			if( s_Instance == null ) {
				s_Instance = FindObjectOfType(typeof(HeartButtonUI)) as HeartButtonUI;
				if( s_Instance == null ) {
					Debug.Log("Error: There needs to be exactly one PocketChangeButtonUI in the scene.");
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
	
	//custom
	
	private Vector3 startUpScale;
	/// <summary>
	/// All child renderers start off, so the button stays invisible until Show.
	/// </summary>
	void Start() {
		Renderer[] renderers = GetComponentsInChildren<Renderer>();	
		foreach( Renderer renderer in renderers ) {
			renderer.enabled = false;
		}
		startUpScale = transform.localScale;
	}
	
	void ButtonPressed() {
	}
	
	public override void Show() {
		StopCoroutine( "BerpIn" );
		StopCoroutine( "BerpOut" );
		base.Show();
		StartCoroutine( "BerpIn" );
	}
	
	/// <summary>
	/// Child renderers are switched off after the base hide, whatever the argument.
	/// </summary>
	public override void Hide( bool immediately ) {
		base.Hide( true );
		Renderer[] renderers = GetComponentsInChildren<Renderer>();	
		foreach( Renderer renderer in renderers ) {
			renderer.enabled = false;
		}
	}
	
	public override void InputDown() {
		base.InputDown();			
	}
	
	public override void InputUp( bool finished ) {
		base.InputUp( finished );
	}
	
	IEnumerator BerpIn() {
		float timer = 0.0f;
		float length = 0.5f;
		Vector3 startScale = Vector3.one * 0.01f;
		while( timer < length ) {
			transform.localScale = Vector3x.Berp( startScale, startUpScale, timer / length );
			timer += Time.deltaTime;
			yield return null;	
		}
		// Snapping to the start-up scale after the loop makes the final size exact, since the last
		// frame's t stays below 1.
		transform.localScale = startUpScale;
	}
}
