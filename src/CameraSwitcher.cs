using UnityEngine;

public class CameraSwitcher : MonoBehaviour {

	public enum cameraModeEnum {
		FirstPerson,
		FollowNear, //FollowNear camera somehow allows for a somewhat more fluent motorcycle movement. Recommended.
		FollowFar, //Super smooth, fatal for extreme rotations. Not recommended for the bike.
	}

	public cameraModeEnum cameraMode;
	public GameObject
	playerHead,
	followCam,
	followNearCam,
	fpsCam;

	int camModeInt;

	void Update () {
		//Change to the next camera mode if C or Fire1 (left control) is pressed.
		if (playerHead != null && followCam != null && followNearCam != null && fpsCam != null) {
			// Objects are set before input is read, so a press shows on the next frame.
			if (cameraMode == cameraModeEnum.FirstPerson) {
				playerHead.SetActive (false);
				followCam.SetActive (false);
				followNearCam.SetActive (false);
				fpsCam.SetActive (true);
			}
			if (cameraMode == cameraModeEnum.FollowNear) {
				playerHead.SetActive (true);
				followCam.SetActive (false);
				followNearCam.SetActive (true);
				fpsCam.SetActive (false);
			}
			if (cameraMode == cameraModeEnum.FollowFar) {
				playerHead.SetActive (true);
				followCam.SetActive (true);
				followNearCam.SetActive (false);
				fpsCam.SetActive (false);
			}

			//Input.
			if (Input.GetKeyDown (KeyCode.C) || Input.GetButtonDown ("Fire1")) {
				camModeInt++;
			}

			//Ensure that the camMode never exceeds a certain value, wrap around to 0.
			if (camModeInt >= (System.Enum.GetValues(typeof(cameraModeEnum)).Length)) {
				camModeInt = 0;
			}
			
			// Overwrites cameraMode from camModeInt every frame, so a mode set in the inspector
			// gives way to the cycle.
			cameraMode = (cameraModeEnum)camModeInt;
		}
		else {
			Debug.LogWarning ("Player Head or one (or none) of the camera rigs have been assigned. Please assign all elements.");
		}
	}
}
