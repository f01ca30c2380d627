/*
 * Animates a title-menu text entry that reacts to touch. Show pops it in after two frames,
 * InputDown grows it to 1.25 times, InputUp snaps it back, and Hide shrinks it away. The touching
 * flag keeps down and up events paired. Only x and y are scaled, so depth stays fixed.
 */
using UnityEngine;
using System.Collections;

public class MenuText : MonoBehaviour {
	public ButtonType buttonType;
	
	private Vector3 startScale;
	
	private bool touching;
	
	new private Collider collider;
	
	// Use this for initialization
	void Awake() {
		// Starts invisible with its collider off, so it cannot be touched before Show.
		Utilityx.SetVisibility( transform, false );
		
		collider = GetComponent<Collider>();
		collider.enabled = false;
		
		touching = false;
		
		startScale = transform.localScale;
	}
	
	public void Show() {
		StopCoroutine( "ShowHelper" );
		StopCoroutine( "GrowHelper" );
		StopCoroutine( "HideHelper" );
		touching = false;
		
		StartCoroutine( "ShowHelper" );
	}
	
	IEnumerator ShowHelper() {
		float timer = 0;
		float length = 0.5f;
		
		// Two empty frames pass before the entry appears and its show sound plays.
		yield return null;
		
		yield return null;
		
		transform.localScale = new Vector3( 0.001f, 0.001f, 0.001f );
		Utilityx.SetVisibility( transform, true );
		collider.enabled = true;
		SingletonScript<TitleManager>.i.showCrumb.Play();
		
		while( timer < length ) {
			float berp = Mathfx.Berp( 0.001f, 1.0f, timer / length );
			transform.localScale = new Vector3( startScale.x * berp, startScale.y * berp, startScale.z );
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	public void InputDown() {
		if( touching ) {
			return;
		}
		StopCoroutine( "ShrinkHelper" );
		touching = true;
		StartCoroutine( "GrowHelper" );
	}
	
	public void InputUp( ) {
		if( !touching ) {
			return;
		}
		
		StopCoroutine( "GrowHelper" );
		
		touching = false;
		StartCoroutine( "ShrinkHelper" );
	}

	IEnumerator GrowHelper() {
		float timer = 0;
		float length = 0.15f;
		while( timer < length ) {
			float berp = Mathfx.Berp( 1.0f, 1.25f, timer / length );
			transform.localScale = new Vector3( startScale.x * berp, startScale.y * berp, startScale.z );
			timer += Time.deltaTime;
			yield return null;
		}
	}
	
	IEnumerator ShrinkHelper() {
		yield return null;
		transform.localScale = startScale;
	}
	
	public void Hide() {
		// Already hidden or hiding entries are skipped, so repeated Hide calls do nothing; a Show
		// still waiting to appear is cancelled.
		if( !GetComponent<Renderer>().enabled || !collider.enabled ) {
			StopCoroutine( "ShowHelper" );
			return;
		}
		
		StopAllCoroutines();
		
		touching = false;
		
		// StartCoroutine runs HideHelper up to its first yield right away, which turns off the
		// collider; the next line then resets the scale so the shrink starts from full size.
		StartCoroutine( "HideHelper" );
		transform.localScale = startScale;
	}
	
	IEnumerator HideHelper() {
		float timer = 0;
		float length = 0.4f;
		collider.enabled = false;
		while( timer < length ) {
			// A linear shrink from 1 to 0.001 over 0.4 s, so at 0.2 s the entry is about half
			// size.
			float berp = Mathf.Lerp( 1.0f, 0.001f, timer / length );
			transform.localScale = new Vector3( startScale.x * berp, startScale.y * berp, startScale.z );
			timer += Time.deltaTime;
			yield return null;	
		}
		Utilityx.SetVisibility( transform, false );
	}
}
