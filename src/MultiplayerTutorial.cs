/*
 * Shows multiplayer tutorial text for about five seconds, setting the static visible flag while it
 * lives so other code can test it, then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerTutorial : SingletonScript<MultiplayerTutorial> {	
	public TextMesh textMesh;
	public Transform textTransform;
	public static bool visible = false;
	
	private Vector3 centerPos;
	
	IEnumerator Start() {
		visible = true;
		
		centerPos = textTransform.position;
		yield return null;
		yield return new WaitForSeconds( 1.0f );
		yield return new WaitForSeconds( 4.0f );
		visible = false;
		Destroy( gameObject );
	}
	
	/// <summary>
	/// Moves the text from startPos to endPos over length seconds and snaps it to endPos at the
	/// end.
	/// </summary>
	IEnumerator BerpIn( Vector3 startPos, Vector3 endPos, float length ) {
		float timer = 0;
		while( timer < length ) {
			textTransform.position = Vector3x.Berp( startPos, endPos, timer / length );
			timer += Time.deltaTime;
			yield return null;	
		}
		textTransform.position = endPos;
	}
}
