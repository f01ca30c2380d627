/*
 * Animates a full-screen button in and out by scale. Show grows it from 0.01 to its enabled scale
 * with a bounce-style curve. Hide shrinks it linearly over half a second, then runs the base hide.
 */
using UnityEngine;
using System.Collections;

public class FullscreenButtonUI : UIButton {
	
	//defaults	
	static FullscreenButtonUI s_Instance = null;
	Vector3 fullScale;
	public static FullscreenButtonUI i {
		get {
			if( s_Instance == null ) {
				s_Instance = FindObjectOfType(typeof(FullscreenButtonUI)) as FullscreenButtonUI;
				if( s_Instance == null ) {
					Debug.Log("Error: There needs to be exactly one FullscreenButtonUI in the scene.");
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
		// Read on every enable, so the full size is whatever scale the object has when it becomes
		// active.
		fullScale = transform.localScale;
	}
	
	public override void Show() {
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		base.Show();
		StartCoroutine("BerpIn");
	}
	
	/// <summary>
	/// The immediately flag is ignored; hiding here goes through BerpOut in every case.
	/// </summary>
	public override void Hide( bool immediately = true ) {
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		StartCoroutine("BerpOut");
	}
	
	public override void InputDown() {
		base.InputDown();			
	}
	
	public override void InputUp( bool finished ) {
		base.InputUp( finished );
	}
	
	IEnumerator BerpIn() {
		float timer = 0;
		float length = 0.5f;
		Vector3 startScale = Vector3.one * 0.01f;
		Vector3 targetScale = fullScale;
		while( timer < length ) {
			transform.localScale = Vector3x.Berp( startScale, targetScale, timer / length );
			timer += Time.deltaTime;
			yield return null;	
		}
	}
	
	IEnumerator BerpOut() {
		float timer = 0.0f;
		float length = 0.5f;
		Vector3 targetScale = Vector3.one * 0.01f;
		// Starting from the current scale lets a Hide that interrupts BerpIn shrink from wherever
		// growth stopped.
		Vector3 startScale = transform.localScale;
		while( timer < length ) {
			transform.localScale = Vector3.Lerp( startScale, targetScale, timer / length );
			timer += Time.deltaTime;
			yield return null;	
		}
		transform.localScale = fullScale;
		base.Hide( true );
	}
}
