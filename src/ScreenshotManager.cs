/*
 * Captures a half-resolution screenshot of the selected cameras and shows it on the end game
 * screen. Start allocates a render texture and a matching Texture2D, and destroys this object in
 * multiplayer games. TakeScreenshot renders each camera into the render texture and reads the
 * pixels back. The upload to the GPU and the assignment to the end game material wait until the
 * game is no longer active. A screenshot that is not silent also plays a sound and a white flash.
 * Reset cancels a pending delayed shot and clears the status flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class ScreenshotManager : SingletonScript<ScreenshotManager>
{
	public Texture2D whiteTexture;
	public Camera[] screenshotCameras;
	public LayerMask cullingMask;
	public AudioCrumb screenshotCrumb;
	
	private RenderTexture renderTexture;
	private Texture2D texture;
	
	private int originalCameraMask;
	
	private bool takingScreenshot;
	private bool screenshotTaken;
	private bool playerTookScreenshot;
	private bool processedScreenshot;
	public bool ScreenshotTaken {get{return screenshotTaken;}}
	public bool PlayerTookScreenshot {get{return playerTookScreenshot;}}
	public bool ProcessedScreenshot {get{return processedScreenshot;}}
	
	// FX
	private float whiteOverlay;
	
	void Start()
	{
		if (GameManager.i.MultiplayerGame)
			Destroy (gameObject);
		
		int width = Screen.width;
		int height = Screen.height;
		
		if (DeviceManager.i.IsiPad())
		{
			width = 1024;
			height = 768;
		}		
		
		// Both sizes are halved, e.g. an iPad forced to 1024x768 captures at 512x384.
		width /= 2;
		height /= 2;
		
		renderTexture = new RenderTexture(width, height, 24);
		texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		renderTexture.Create();
	}
	
	public void TakeScreenshotInSeconds(float time)
	{
		// The coroutine is started by name so that Reset can stop it with
		// StopCoroutine("ScreenshotHelper").
		StartCoroutine("ScreenshotHelper", time);
	}
	
	private IEnumerator ScreenshotHelper(float timeUntilScreenshot)
	{
		yield return new WaitForSeconds(timeUntilScreenshot);
		
		// If the game ended during the delay, no screenshot is taken.
		if (!GameManager.i.GameActive)
			yield break;
		
		TakeScreenshot(true);
	}
	
	public void TakeScreenshot(bool silently = true)
	{
		takingScreenshot = true;
		if (!silently)
		{
			screenshotCrumb.Play();
			StartCoroutine(WhiteFlashHelper());
			playerTookScreenshot = true;
		}
		
		foreach (Camera cam in screenshotCameras)
		{
			int oldMask = cam.cullingMask;
			// Each camera renders only the layers in both masks, and its old mask and target are
			// restored so normal rendering is unaffected.
			cam.cullingMask = cullingMask & cam.cullingMask;
			cam.targetTexture = renderTexture;
			cam.Render();
			
			cam.targetTexture = null;
			cam.cullingMask = oldMask;
		}
		
		// Screenshot values
		RenderTexture.active = renderTexture;
		// ReadPixels reads from RenderTexture.active, which is why the render texture is made
		// active first and cleared afterward.
		texture.ReadPixels(new Rect(0,0,renderTexture.width, renderTexture.height), 0, 0, false);
		RenderTexture.active = null;
		renderTexture.DiscardContents();
		
		takingScreenshot = false;
		screenshotTaken = true;
		Debugx.Log("screenshot taken");
		
		// The pixels are only applied once GameActive turns false.
		StartCoroutine(ApplyPixelsHelper());
	}
	
	private IEnumerator ApplyPixelsHelper()
	{
		while (GameManager.i.GameActive)
		{
			yield return null;
		}
		
		// Screenshot values
		texture.Apply();
		
		EndGameScreen.i.screenshotRenderer.sharedMaterial.mainTexture = texture;
		
		processedScreenshot = true;
		
		Debugx.Log("screenshot processed");
	}
	
	private void SavePhotoButtonPressed()
	{
		byte[] bytes = texture.EncodeToPNG();
		
		string path =Application.persistentDataPath+"/crashphoto.png";

		//switch culture so you get "-" for date separator
		var culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
		var dtfi = culture.DateTimeFormat;
		dtfi.DateSeparator = "-";
		// With the "-" separator, the "d" format gives year-month-day joined by hyphens, so the
		// date adds no slashes to the file name.
		dtfi.ShortDatePattern = "yyyy/MM/dd";

        path = Application.persistentDataPath + "/crashphoto "+ System.DateTime.Now.ToString("d", dtfi) +".png";

		File.WriteAllBytes(path, bytes);
		SingletonScript<VOManager>.i.Play(VOManager.Type.CloseCall);

		GameObject.Find("Save Photo Button").SetActive(false);
	}
	
	public void Reset()
	{
		StopCoroutine("ScreenshotHelper");
		
		screenshotTaken = false;
		processedScreenshot = false;
		playerTookScreenshot = false;
	}
	
	private IEnumerator WhiteFlashHelper()
	{
		float timer = 0f;
		float length = 0.3f;
		
		// StartCoroutine runs this up to its first yield while takingScreenshot is still true, so
		// the fade starts on a later frame, after the capture.
		while (takingScreenshot)
		{
			yield return null;
		}
		
		while (timer < length)
		{
			// The overlay fades linearly from 1 to 0 over 0.3 seconds, e.g. 0.5 at timer 0.15.
			whiteOverlay = Mathf.Lerp(1f,0f, timer / length);
			
			WhiteOverlay.i.Set(whiteOverlay);
			
			timer+=Time.deltaTime;
			yield return null;
		}
		
		whiteOverlay = 0f;

		// Setting 0 at the end clears the overlay, because the loop can stop at a value just above
		// zero.
		WhiteOverlay.i.Set(0f);
	}
}
