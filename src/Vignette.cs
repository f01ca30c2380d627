using UnityEngine;
using System.Collections;

/// <summary>
/// Singleton full-screen overlay whose renderer alpha fades in and out by coroutine. Start hides it
/// at zero alpha and sizes it from the UI camera's aspect. Show and Hide do nothing at quality
/// level 0 on iPad or when useLowQuality is set; otherwise they go through Fade, which cancels any
/// running fade so only one runs at a time. Visible and Animating report the renderer state and
/// whether a fade is in progress.
/// </summary>
public class Vignette : SingletonScript<Vignette>
{
	private bool animating = false;
	private bool useLowQuality = false;
	private Renderer rend;

	public bool Visible
	{
		get
		{
			return rend.enabled;
		}
	}

	public bool Animating
	{
		get
		{
			return animating;
		}
	}

	void Awake ()
	{
		rend = GetComponent<Renderer>();
	}

	// Use this for initialization
	void Start ()
	{
		rend.enabled = false;
		rend.material.color = new Color(1f, 1f, 1f, 0f);
		// Needs an object tagged UICamera; aspect 1.5 gives a scale of 3 by 2.
		Camera cam = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		transform.localScale = new Vector3(cam.aspect*2, 2, 1);
	}

	public void Show()
	{
		if (QualitySettings.GetQualityLevel() == 0 && SingletonScript<DeviceManager>.i.IsiPad()) 
			return;
		
		if (useLowQuality)
			return;
		rend.enabled = true;
		// Fading from the current alpha lets a Show during a fade-out continue from where it was.
		Fade(rend.material.color.a, 1f, .3f);
	}

	public void Hide(bool immediately = true)
	{
		if (QualitySettings.GetQualityLevel() == 0 && SingletonScript<DeviceManager>.i.IsiPad()) 
			return;

		if (useLowQuality)
			return;
		if (!immediately)
		{
			Fade (rend.material.color.a, 0f, .2f);
		}
		else
		{
			rend.enabled = false;
			// Stopping the fade here keeps it from re-enabling the renderer afterward.
			StopAllCoroutines();
			animating = false;
		}
	}

	void Fade(float startOpacity, float targetOpacity, float length)
	{
		StopAllCoroutines();
		// A coroutine started by name takes one argument, so the three floats travel packed in a
		// Vector3.
		StartCoroutine("FadeHelper", new Vector3(startOpacity, targetOpacity, length));
	}

	IEnumerator FadeHelper(Vector3 args)
	{
		float timer = 0f;
		float startOpacity = args.x;
		float targetOpacity = args.y;
		float length = args.z;
		animating = true;

		rend.enabled = true;
		while (timer < length)
		{
			// Progress runs from 0 to 1 over length seconds.
			rend.material.color = new Color(1f, 1f, 1f, Mathfx.Hermite(startOpacity, targetOpacity, timer/length));
			timer += Time.deltaTime;
			yield return null;
		}
		animating = false;
		rend.material.color = new Color(1f, 1f, 1f, targetOpacity);
		// Only a fade to near zero disables the renderer.
		if (targetOpacity<0.001f)
			rend.enabled = false;
	}

	/// <summary>
	/// Unlike Hide, skips the quality checks and does not stop a running fade.
	/// </summary>
	public void Reset()
	{
		rend.enabled = false;
		rend.material.color = new Color(1f, 1f, 1f, 0);
	}
}
