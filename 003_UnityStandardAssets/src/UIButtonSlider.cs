using UnityEngine;
using System.Collections;

public class UIButtonSlider : MonoBehaviour
{
	public Vector3 offset;
	public float length = 1;

	/// <summary>
	/// Slides the button in from position + offset each time it is shown.
	/// </summary>
	void ShowButton()
	{
		StartCoroutine(AnimateInHelper(offset, length));
	}
	
	IEnumerator AnimateInHelper(Vector3 offset, float length)
	{
		UIButton button = GetComponent<UIButton>();
		float timer = 0;
		// Input stays off during the slide, so a moving button cannot be pressed.
		button.AcceptsInput = false;
		Vector3 startPos = transform.position + offset, endPos = transform.position;
		while(timer < length)
		{
			transform.position = Vector3x.Berp(startPos, endPos, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}
		
		// Snaps to the end because the last frame of the loop may stop short of 1.
		transform.position = endPos;
		button.AcceptsInput = true;
	}
}
