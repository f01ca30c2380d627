/*
 * Plays a one-off instruction animation and then removes itself. It moves from an offscreen marker
 * to the centre and tilts to the left marker. It then swings between the left and right markers
 * while waiting, and finally shrinks to nothing and is destroyed. Each leg interpolates position
 * with Berp and rotation with Slerp, reading the marker transforms every frame.
 */
using UnityEngine;
using System.Collections;

public class Instructions : MonoBehaviour {
	public Transform offscreenTransform;
	public Transform centerTransform;
	public Transform leftRotTransform;
	public Transform rightRotTransform;

	/// <summary>
	/// RotateHelper is not awaited, so it runs alongside the 2 s wait and the 1 s shrink. The
	/// object is destroyed after those 3 s, which stops the swing before the 4 s it would need to
	/// finish.
	/// </summary>
	IEnumerator Start() {
		yield return StartCoroutine( ShowHelper() );
		yield return StartCoroutine( RotateLeftHelper() );
		StartCoroutine( RotateHelper() );
		yield return new WaitForSeconds( 2.0f );
		yield return StartCoroutine( FadeOutHelper() );
		Destroy( gameObject );
		yield return null;
	}
	
	IEnumerator ShowHelper() {
		float timer = 0;
		float length = 1.0f;
		while( timer < length ) {
			transform.position = Vector3x.Berp( offscreenTransform.position, centerTransform.position, timer / length );
			transform.rotation = Quaternion.Slerp( offscreenTransform.rotation, centerTransform.rotation, timer / length );
			timer += Time.deltaTime;
			yield return null;	
		}
	}
	
	IEnumerator RotateLeftHelper() {
		float timer = 0;
		float length = 0.5f;
		while( timer < length ) {
			transform.position = Vector3x.Berp( centerTransform.position, leftRotTransform.position, timer / length );
			transform.rotation = Quaternion.Slerp( centerTransform.rotation, leftRotTransform.rotation, timer / length );
			timer += Time.deltaTime;
			yield return null;	
		}
	}
	
	/// <summary>
	/// Two cycles, each a 1 s left-to-right leg followed by a 1 s return.
	/// </summary>
	IEnumerator RotateHelper() {
		for( int i = 0; i < 2; i++ ) {
			float timer = 0;
			float length = 1;
			while( timer < length ) {
				transform.position = Vector3x.Berp( leftRotTransform.position, rightRotTransform.position, timer / length );
				transform.rotation = Quaternion.Slerp( leftRotTransform.rotation, rightRotTransform.rotation, timer / length );
				timer += Time.deltaTime;
				yield return null;	
			}
			timer = 0;
			while( timer < length ) {
				transform.position = Vector3x.Berp( rightRotTransform.position, leftRotTransform.position, timer / length );
				transform.rotation = Quaternion.Slerp( rightRotTransform.rotation, leftRotTransform.rotation, timer / length );
				timer += Time.deltaTime;
				yield return null;	
			}	
		}
	}
	
	IEnumerator FadeOutHelper() {
		float timer = 0.0f;
		float length = 1.0f;
		Vector3 startScale = transform.localScale;
		while( timer < length ) {
			// Scales uniformly toward zero over one second while the swing keeps moving the
			// position.
			transform.localScale = Vector3.Lerp( startScale, Vector3.zero, timer / length );
			timer += Time.deltaTime;
			yield return null;	
		}
	}
}
