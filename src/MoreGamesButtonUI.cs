/*
 * Animates the more-games button by scale. Showing grows it from 0.01 to its start scale with a
 * bounce curve, and hiding shrinks it linearly over half a second.
 */
using UnityEngine;
using System.Collections;

public class MoreGamesButtonUI : UIButton {
	
	//non-keyboard - defaults
	private Vector3 startScale;
	
	static MoreGamesButtonUI s_Instance = null;
	public static MoreGamesButtonUI i {
		get {
			if( s_Instance == null ) {
				s_Instance = FindObjectOfType(typeof(MoreGamesButtonUI)) as MoreGamesButtonUI;
				if( s_Instance == null ) {
					Debug.Log("Error: There needs to be exactly one MoreGamesButtonUI in the scene.");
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
	/// The renderer starts off, and the start scale becomes the full size both animations use.
	/// </summary>
	void Start() {
		GetComponent<Renderer>().enabled = false;
		startScale = transform.localScale;
	}
	
	public override void Show() {
		StopCoroutine( "BerpIn" );
		StopCoroutine( "BerpOut" );
		StartCoroutine( "BerpIn" );
	}
	
	public override void Hide( bool immediately = true ) {
		StopCoroutine( "BerpIn" );
		StopCoroutine( "BerpOut" );
		StartCoroutine( "BerpOut" );
	}
	
	IEnumerator BerpIn() {
		float timer = 0.0f;
		float length = 0.5f;
		// The base show runs before the first yield, so the button becomes visible in the same
		// frame Show is called.
		base.Show();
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
		// Full scale is restored before the base hide, leaving the hidden button at normal size.
		transform.localScale = startScale;
		base.Hide( true );
	}
}
