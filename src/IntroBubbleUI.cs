/*
 * Reveals an intro bubble by enabling its renderer and attaching a BerpIn component for one
 * second, after which that component is destroyed.
 */
using UnityEngine;
using System.Collections;

public class IntroBubbleUI : MonoBehaviour {
	
	//defaults	
	static IntroBubbleUI s_Instance = null;
	/// <summary>
	/// Finds and caches the scene instance on first use; logs an error and returns null if none
	/// exists.
	/// </summary>
	public static IntroBubbleUI i {
		get {
			if( s_Instance == null ) {
				s_Instance = FindObjectOfType(typeof(IntroBubbleUI)) as IntroBubbleUI;
				if( s_Instance == null ) {
					Debug.Log("Error: There needs to be exactly one IntroBubbleUI in the scene.");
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
	
	public Renderer bubbleRenderer;
	
	public void Show() {
		bubbleRenderer.enabled = true;
		
		StartCoroutine( BerpIn() );
	}
	
	IEnumerator BerpIn() {
		BerpIn berp = gameObject.AddComponent( typeof(BerpIn) ) as BerpIn;
		yield return new WaitForSeconds( 1.0f );
		Destroy( berp );
	}
}
