/*
 * A title-screen truck that destroys its headlight objects at Start and then moves along x
 * forever. Each leg picks a random duration of 2 to 8 s and a target x in -4.5 to -1.8. It eases
 * there from its current x with Mathfx.Hermite and then snaps to the target. FixedUpdate spins
 * each wheel about its own right axis at a fixed rate.
 */
using UnityEngine;
using System.Collections;

public class TitleTruck : MonoBehaviour {
	public Transform[] wheelTransforms; 
	public Renderer[] rearLights;
	public Renderer[] signalLights;
	public Transform[] headLights;
	public Renderer bodyRenderer;
	// Use this for initialization
	void Start () {
		foreach( Transform headlight in headLights ){
			Destroy( headlight.gameObject );
		}
		
		StartCoroutine("TruckDriveHelper");
	}
	
	IEnumerator TruckDriveHelper() {		
		while( true ){
			float timer = 0.0f;
			float length = Random.Range(2.0f, 8.0f);
			float startOffset = transform.position.x;
			float targetOffset = Random.Range(-4.5f, -1.8f);
			
			while( timer < length ){
				Vector3 truckPos = transform.position;
				truckPos.x = Mathfx.Hermite(startOffset, targetOffset, timer / length);
				transform.position = truckPos;
				timer += Time.deltaTime;
				yield return null;
			}	
			Vector3 finalPos = transform.position;
			finalPos.x = targetOffset;
			transform.position = finalPos;
		}	
	}
	
	void FixedUpdate(){
		float speed = 50;
		
		foreach( Transform wheel in wheelTransforms ){
			// The angle is 1000 × 50 × deltaTime degrees, so a 0.02 s step turns a wheel 1000
			// degrees.
			wheel.RotateAround(wheel.position, -wheel.right, 1000.0f * speed * Time.deltaTime ); 			
		}	
	}
}
