/*
 * On start, scales x from startWidth times the original width back to the original over length
 * seconds using Mathfx.Berp, one step per frame.
 */
using UnityEngine;
using System.Collections;

public class Stretcher : MonoBehaviour
{
	Vector3 startScale;
	public float startWidth = 1.25f;
	public float length = 0.6f;
	
	// Use this for initialization
	IEnumerator Start ()
	{
		startScale = transform.localScale;
		float timer=0;
		
		while(timer < length)
		{
			float scale = Mathfx.Berp(startWidth, 1, timer/length);
			transform.localScale = new Vector3(startScale.x*scale, startScale.y, startScale.z);
			
			timer += Time.deltaTime;
			yield return null;
		}
		
		// Sets the exact original scale, since the loop's last frame stops short of timer/length
		// reaching 1.
		transform.localScale = startScale;
	}
}
