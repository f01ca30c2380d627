/*
 * Shows the player's gas-cap count on a button and keeps it current by rereading CharacterManager
 * every 0.8 seconds. Show and Hide switch all child renderers and the collider together. Show also
 * turns on the shimmer and slides the count in from the side.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GasCapsUI : UIButton {
	
	//defaults	
	static GasCapsUI s_Instance = null;
	public static GasCapsUI i {
		get {
			if( s_Instance == null ) {
				s_Instance = FindObjectOfType(typeof(GasCapsUI)) as GasCapsUI;
				if( s_Instance == null ) {
					Debug.Log("Error: There needs to be exactly one GasCapsUI in the scene.");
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
	
	//start-up
	public UIText countText;
	public Shimmer shimmer;
	
	private Vector3 startupScale;
	
	new private Collider collider;
	
	/// <summary>
	/// The collider is cached in Awake because Start calls Hide, which needs it.
	/// </summary>
	void Awake() {
		collider = GetComponent<Collider>();
	}
	void Start() {
		startupScale = transform.localScale;
		// Start hides the button at once, so it stays invisible and untouchable until Show runs.
		buttonCrumb.clip = SingletonScript<UIManager>.i.gasCapsClickClip;
		Hide( true );
		shimmer.enabled = false;
		
		countText.Text = SingletonScript<CharacterManager>.i.GasCaps.ToString( "n0" );
		StartCoroutine( CheckForBoostsHelper() );
	}
	
	IEnumerator CheckForBoostsHelper() {
		// The count is polled rather than pushed, so the label can lag a change by up to 0.8
		// seconds.
		while( true ) {
			countText.Text = SingletonScript<CharacterManager>.i.GasCaps.ToString( "n0" );
			yield return new WaitForSeconds( 0.8f );
		}
	}
	
	public override void Show() {
		// The Visible guard stops repeated Show calls from stacking another FadeInFromSide
		// component on the count text.
		if( Visible ) {
			return;	
		}
		
		StopCoroutine( "BerpIn" );
		StopCoroutine( "BerpOut" );
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach( Renderer renderer in renderers ) {
			renderer.enabled = true;
		}
		collider.enabled = true;
		shimmer.enabled = true;
		
		// Each appearance adds a fresh FadeInFromSide lasting 0.8 s, with a start offset of 0.5
		// units to the left.
		FadeInFromSide fadeInX = countText.gameObject.AddComponent<FadeInFromSide>();
		fadeInX.length = 0.8f;
		fadeInX.startOffset = Vector3.right * -0.5f;
		
		base.Show();
	}
	
	/// <summary>
	/// Ignores the immediately argument and always hides at once.
	/// </summary>
	public override void Hide( bool immediately = false ) {
		StopCoroutine( "BerpIn" );
		StopCoroutine( "BerpOut" );
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach( Renderer renderer in renderers ) {
			renderer.enabled = false;
		}
		collider.enabled = false;
		
		base.Hide( true );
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
		Vector3 targetScale = startupScale;
		while( timer < length ) {
			transform.localScale = Vector3x.Berp( startScale, targetScale, timer / length );
			timer += Time.deltaTime;
			yield return null;	
		}
		transform.localScale = targetScale;
	}
	
	IEnumerator BerpOut() {
		float timer = 0.0f;
		float length = 0.5f;
		Vector3 targetScale = Vector3.one * 0.01f;
		Vector3 startScale = startupScale;
		while( timer < length ) {
			transform.localScale = Vector3.Lerp( startScale, targetScale, timer / length );
			timer += Time.deltaTime;
			yield return null;	
		}
		transform.localScale = startScale;
		base.Hide( true );
	}
}
