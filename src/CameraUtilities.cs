/*
 * Moves the main camera between two transforms' poses and changes its field of view over a set
 * number of real seconds, each as a coroutine run on the CameraUtilities component of Camera.main.
 * The static entry points look that component up and start the coroutine, returning it so callers
 * can yield until it ends. Stop methods clear the static panning and zooming flags, and the
 * running loop checks them every frame. A pan or zoom that completes its time snaps to the exact
 * end value.
 */
using System.Collections;
using UnityEngine;
public class CameraUtilities : MonoBehaviour {
	public Transform cameraTransform;
	public static float defaultFOV = 60.0f;
	public static bool panning = false;
	public static bool zooming = false;
	static int panStops = 0;
	/// <summary>
	/// Needs a CameraUtilities component on Camera.main; the instance it finds moves its own
	/// cameraTransform.
	/// </summary>
	public static Coroutine PanCamera(Transform start, Transform end, float length, bool updateEnds, Vector3InterpolationFunction iFunc) {
		return Camera. main. GetComponent<CameraUtilities>().Pan(start, end, length, updateEnds, iFunc);
	}
	
	public static Coroutine PanCamera(Transform start, Transform end, float length, bool updateEnds) {
		return Camera.main.GetComponent<CameraUtilities>().Pan(start, end, length, updateEnds, Vector3InterpolationFunction.Lerp);
	}
	
	public Coroutine Pan(Transform start, Transform end, float length, bool updateEnds, Vector3InterpolationFunction iFunc) {
		return StartCoroutine(PanHelper(start, end, length, updateEnds, iFunc));
	}
	
	/// <summary>
	/// Stops any running pan on its next frame, leaving the camera wherever that pan last put it.
	/// </summary>
	public void StopPan() {
		panning = false;
		panStops++;
	}
	
	IEnumerator PanHelper(Transform start, Transform end, float length, bool updateEnds, Vector3InterpolationFunction iFunc) {
		float timer = 0.0f;
		// One shared static flag for every pan, so StopPan, or any pan finishing, ends all pans
		// that are running. A pan started after StopPan sets the flag again, so the stop count
		// still ends the pans that were running before it.
		int stopsAtStart = panStops;
		panning = true;
		// The end poses are read once here, so if updateEnds is false, later movement of start or
		// end is ignored.
		Vector3 startPos = start.position;
		Vector3 endPos = end.position;
		Quaternion startRot = start.rotation;
		Quaternion endRot = end.rotation;
		
		while (timer < length) {
			// Unscaled time keeps the pan duration in real seconds during slow motion and pauses.
			timer += Time.unscaledDeltaTime;
			// Checked before the pose is written, so a stopped pan never snaps to the end pose.
			if (!panning || panStops != stopsAtStart)
				yield break;
			if (updateEnds) {
				startPos = start.position;
				endPos = end.position;
				startRot = start.rotation;
				endRot = end.rotation;
			}
			// Any other iFunc value leaves position untouched while rotation still turns.
			if (iFunc == Vector3InterpolationFunction.Lerp)
				cameraTransform.transform.position = Vector3.Lerp(startPos, endPos, timer/length);
			else if (iFunc == Vector3InterpolationFunction.Hermite)
				cameraTransform.transform.position = Vector3x.Hermite(startPos, endPos, timer/length);
			else if (iFunc == Vector3InterpolationFunction.Berp)
				cameraTransform.transform.position = Vector3x.Berp(startPos, endPos, timer/length);
			cameraTransform.transform.rotation = Quaternion.Slerp(startRot, endRot, timer/length);
			yield return null;
		}
		// Also covers a length of zero or less: the loop never runs and the camera jumps straight
		// to the end pose.
		cameraTransform.transform.position = endPos;
		cameraTransform.transform.rotation = endRot;
		panning = false;
	}
	
	// Zoom stuff
	public static Coroutine ZoomCamera(float start, float end, float length, InterpolationFunction iFunc) {
		return Camera.main.GetComponent<CameraUtilities>().Zoom(start, end, length, iFunc);
	}
	
	public static Coroutine ZoomCamera(float start, float end, float length) {
		return Camera.main.GetComponent<CameraUtilities>().Zoom(start, end, length, InterpolationFunction.Lerp);
	}
	
	
	public Coroutine Zoom(float start, float end, float length, InterpolationFunction iFunc) {
		return StartCoroutine(ZoomHelper(start, end, length, iFunc));
	}

	/// <summary>
	/// No stop counter here, so a zoom started later sets the flag again and any older zoom still
	/// running carries on.
	/// </summary>
	public void StopZoom() {
		zooming = false;
	}
	IEnumerator ZoomHelper(float start, float end, float length, InterpolationFunction iFunc) {
		float timer = 0.0f;
		zooming = true;
		while (timer < length) {
			timer += Time.unscaledDeltaTime;
			if (!zooming)
				yield break;
			// Only Lerp changes the field of view per frame; any other value holds it until the
			// final snap to end.
			if (iFunc == InterpolationFunction.Lerp) {
				Camera.main.fieldOfView = Mathf.Lerp(start, end, timer/length);
			}
			yield return null;
		}
		Camera.main.fieldOfView = end;		
		zooming = false;
	}

}
