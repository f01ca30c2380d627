/*
 * On each ShowButton broadcast, slides the button from its resting position plus offset back to
 * rest over length seconds. Input is blocked during the slide, and the earlier input setting is
 * restored afterwards.
 */
using UnityEngine;
using System.Collections;

public class UIButtonSlider : MonoBehaviour
{
	public Vector3 offset;
	public float length = 1;
	
	Vector3 endPos;
	bool acceptsInput;
	bool sliding;

	void ShowButton()
	{
		StopAllCoroutines();
		StartCoroutine(AnimateInHelper(offset, length));
	}
	
	IEnumerator AnimateInHelper(Vector3 offset, float length)
	{
		UIButton button = GetComponent<UIButton>();
		float timer = 0;
		// A button shown again mid-slide keeps the first slide's end and input setting.
		if(!sliding)
		{
			endPos = transform.position;
			acceptsInput = button.AcceptsInput;
		}
		sliding = true;
		button.AcceptsInput = false;
		Vector3 startPos = endPos + offset;
		while(timer < length)
		{
			transform.position = Vector3x.Berp(startPos, endPos, timer / length);
			// Scaled deltaTime means a timeScale of 0 stalls the slide. The assignment after the
			// loop snaps exactly to endPos.
			timer += Time.deltaTime;
			yield return null;
		}
		
		transform.position = endPos;
		button.AcceptsInput = acceptsInput;
		sliding = false;
	}
}
