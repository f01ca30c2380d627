/*
 * At quality level 0 only, checks every 0.4 s whether the main camera is within 500 units and
 * changes visibility when the answer changes; at higher levels it does nothing.
 */
using UnityEngine;
using System.Collections;

public class TreeGroup : MonoBehaviour {
	Camera mainCamera;
	bool visible;
	float drawDistance = 500;
	
	void OnEnable(){
		mainCamera = Camera.main;
	}
	
	// Use this for initialization
	void Start () {
		if(QualitySettings.GetQualityLevel() == 0){
			visible = true;
			StartCoroutine( RenderHelper() );
		}
	}
	
	IEnumerator RenderHelper(){
		while(true){
			// Comparing squared lengths avoids a square root, so 500 becomes 250,000.
			bool shouldRender = (mainCamera.transform.position - transform.position).sqrMagnitude < (drawDistance * drawDistance);
			if(shouldRender != visible){
				Utilityx.SetVisibility( transform, shouldRender );
				visible = shouldRender;
			}
			
			yield return new WaitForSeconds( 0.4f );
		}
	}
}
