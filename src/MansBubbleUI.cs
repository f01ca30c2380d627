/*
 * Shows a speech bubble with a BerpIn component attached for one second; in Fugitive games the
 * bubble is lowered and scaled down.
 */
using UnityEngine;
using System.Collections;

public class MansBubbleUI : SingletonScript<MansBubbleUI> {
	public Renderer bubbleRenderer;
	private Vector3 startPos;

	void Awake() {
		startPos = transform.position;
	}
	
	public void Show() {
		bubbleRenderer.enabled = true;
		
		if( SingletonScript<GameManager>.i.GameType == GameType.Fugitive ) {
			// The offset is taken from the position saved in Awake, so calling Show again does not
			// push the bubble any lower.
			transform.position = startPos + Vector3.up * -0.5f;
			bubbleRenderer.transform.localScale = Vector3.one * 0.8f;
		}
		
		StartCoroutine( BerpIn() );
	}
	
	IEnumerator BerpIn() {
		BerpIn berp = gameObject.AddComponent( typeof(BerpIn) ) as BerpIn;
		yield return new WaitForSeconds( 1.0f );
		Destroy( berp );
	}
}
