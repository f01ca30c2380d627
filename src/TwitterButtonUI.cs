/*
 * UIButton subclass with a static instance that grows into view whenever it is shown. OnEnable
 * registers the enabled object as the instance and OnDisable clears it, so the getter searches the
 * scene only when none is registered. Start records the authored scale, and both scale animations
 * treat it as the full size. Hiding goes straight to the base class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TwitterButtonUI : UIButton
{

	private Vector3 startUpScale;

	private static TwitterButtonUI s_Instance = null;
	public static TwitterButtonUI i
	{
		get
		{
			if (s_Instance == null)
			{
				// FindObjectOfType returns null when no active instance exists; only a log line is
				// written then, so callers get null.
				s_Instance = FindObjectOfType(typeof(TwitterButtonUI)) as TwitterButtonUI;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one TwitterButtonUI in the scene.");
			}
			return s_Instance;
		}
	}
	void OnDisable()
	{
		s_Instance = null;
	}
	void OnEnable()
	{
		s_Instance = this;
	}

	void Start()
	{
		startUpScale = transform.localScale;
	}

	public override void Show()
	{
		// Stopping both coroutines by name first keeps a running scale animation from fighting the
		// new one.
		StopCoroutine("BerpIn");
		StopCoroutine("BerpOut");
		base.Show();
		StartCoroutine("BerpIn");
	}

	public override void Hide(bool immediately = true)
	{
		// The immediately argument is not forwarded; the base is always told to hide at once.
		base.Hide(true);
	}

	public override void InputDown()
	{
		base.InputDown();
	}

	public override void InputUp(bool finished)
	{
		base.InputUp(finished);
	}

	IEnumerator BerpIn()
	{
		float timer = 0f;
		float length = .5f;

		Vector3 startScale = Vector3.one * 0.01f;
		while (timer < length)
		{
			// Progress runs from 0 to 1 over half a second; at timer 0.25, Berp gets 0.5.
			transform.localScale = Vector3x.Berp(startScale, startUpScale, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}
		// The loop exits before progress reaches 1, so the final size is set exactly here.
		transform.localScale = startUpScale;
	}

	IEnumerator BerpOut()
	{
		float timer = 0f;
		float length = .5f;

		Vector3 targetScale = Vector3.one * 0.01f;
		while (timer < length)
		{
			transform.localScale = Vector3.Lerp(startUpScale, targetScale, timer / length);
			timer += Time.deltaTime;
			yield return null;
		}
		// The recorded scale is restored before the base hide, so the object is at full size while
		// hidden.
		transform.localScale = startUpScale;
		base.Hide(true);
	}

}
