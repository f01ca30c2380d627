/*
 * A title-screen tire that bounces when tapped. While the tire is enabled, HandleInput casts a ray
 * for each press against layer 0. If the hit collider carries a TitleTire, it starts TouchTire,
 * which plays a sound and eases the scale from 1.5 times back to the scale it recorded at its
 * start over 0.5 s.
 */
using UnityEngine;
using System.Collections;

public class TitleTire : MonoBehaviour {
	public AudioCrumb bumpCrumb;
	
	private Vector3 startScale;
	
	// Use this for initialization
	void OnEnable () {
		StartCoroutine( "HandleInput" );
	}
	
	void OnDisable(){
		StopCoroutine( "HandleInput" );	
	}
	
	bool Raycast(Vector3 pos, int layerNum, out RaycastHit hitDetails){
		Ray ray = Camera.main.ScreenPointToRay( pos );
		// Layer 0 gives mask 1.
		int mask = (1 << layerNum);
		
		return Physics.Raycast( ray, out hitDetails, Mathf.Infinity, mask );
	}
	
	IEnumerator HandleInput() {
		while( true ){
			while(!Inputx.InputDown()) yield return null;
	
			if( Inputx.InputDown() ){
				RaycastHit hitDetails;
				bool hit = Raycast(Inputx.InputPosition(), 0, out hitDetails);
				
				if( hit && hitDetails.collider.gameObject.GetComponent(typeof(TitleTire)) as TitleTire != null ){
					StartCoroutine("TouchTire");
					// Waiting 0.5 s covers the bounce, so new presses are not checked until it
					// ends.
					yield return new WaitForSeconds(0.5f);
				}

				yield return null;
			}

			while(!Inputx.InputDown()) yield return null;
		}
	}
	
	IEnumerator TouchTire(){
		float timer = 0;
		float length =  0.5f;
		
		startScale = transform.localScale;
		
		bumpCrumb.Play();
		
		while( timer < length ){
			float scale = Mathfx.Berp( 1.5f, 1.0f, timer / length );
			transform.localScale = new Vector3( startScale.x * scale, startScale.y * scale, startScale.z * scale );
			timer += Time.deltaTime;
			yield return null;
		}
		
		transform.localScale = startScale;
	}
}
