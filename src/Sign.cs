/*
 * Culls a sign by polling every 0.3 s after a 0.1 s delay. The sign is hidden when it is more than
 * 410 units from the main camera along z, or when the camera has passed it; otherwise it is shown.
 */
using UnityEngine;
using System.Collections;

public class Sign : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
		StartCoroutine (CullHelper());
	}

	IEnumerator CullHelper(){
		yield return new WaitForSeconds(0.1f);

		while(true){
			float cameraZ = Camera.main.transform.position.z;
			float distance = Mathf.Abs (transform.position.z - cameraZ);
			if( distance > 410 || (cameraZ > transform.position.z) ){
				Utilityx.SetVisibility(transform, false);
		    }else{
				Utilityx.SetVisibility(transform, true);
			}

			yield return new WaitForSeconds(0.3f);
		}
	}
}
