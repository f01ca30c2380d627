/*
 * Fades a black full-screen quad in and out by setting its material alpha, and reports the current
 * darkness through BlackOverlay. Set and both fades first stop any running fade, so the latest
 * call takes over.
 */
using UnityEngine;
using System.Collections;

public class Fader : SingletonScript<Fader>
{
	public Renderer quad;
	Material quadMat;
	Color quadColor;

	float blackOverlay = 0;
	public float BlackOverlay {
		get { return blackOverlay; }
	}

	void Awake()
	{
		quadMat = quad.material;
		quadColor = Color.black;
	}

	public void Set(float alpha)
	{
		blackOverlay = alpha;
		StopAllCoroutines();
		quadColor.a = alpha;
		quadMat.color = quadColor;
		// The renderer is switched off at near-zero alpha, e.g. 0.005, so an almost clear quad is
		// not drawn.
		quad.enabled = alpha > 0.01f ? true : false;
	}
	
	/// <summary>
	/// Returns the Coroutine so a caller can yield on it to wait for the fade.
	/// </summary>
	public Coroutine FadeFromBlack(float length)
	{
		StopAllCoroutines();
		return StartCoroutine(FadeFromBlackHelper(length));
	}

	IEnumerator FadeFromBlackHelper(float length)
	{
		float timer = 0;
		quad.enabled = true;
		while (timer < length) {
			blackOverlay = Mathf.Lerp(1, 0, timer/length);
			quadColor.a = blackOverlay;
			quadMat.color = quadColor;
			// Dividing by timeScale keeps the fade near real time when the game is slowed, e.g. at
			// timeScale 0.5 each frame adds twice deltaTime.
			timer += Time.deltaTime / Time.timeScale;
			yield return null;
		}
		// The loop can exit a little short of clear, so the end state is set to 0 with the quad
		// hidden.
		blackOverlay = 0;
		quad.enabled = false;
	}

	public Coroutine FadeToBlack(float length)
	{
		StopAllCoroutines();
		return StartCoroutine(FadeToBlackHelper(length));
	}

	IEnumerator FadeToBlackHelper(float length)
	{
		float timer = 0;
		quad.enabled = true;
		while (timer < length) {
			blackOverlay = Mathf.Lerp(0, 1, timer/length);
			quadColor.a = blackOverlay;
			quadMat.color = quadColor;
			timer += Time.deltaTime / Time.timeScale;
			yield return null;
		}
		// The final alpha is forced to 1 and the quad stays enabled, so the screen remains black
		// until Set or FadeFromBlack.
		blackOverlay = 1;
		quadColor.a = blackOverlay;
		quadMat.color = quadColor;
	}
}
