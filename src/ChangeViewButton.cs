/*
 * Shows the change-view button only when the game allows a back button, is not paused and is not
 * at the end screen. The static instance is set in OnEnable and cleared in OnDisable, with a scene
 * search as fallback.
 */
using UnityEngine;

public class ChangeViewButton : UIButton {
	private static ChangeViewButton s_Instance = null;
	public static ChangeViewButton i {
	    get {
	        if (s_Instance == null) {
	            s_Instance = FindObjectOfType(typeof (ChangeViewButton)) as ChangeViewButton;
	            if (s_Instance == null)
	                Debug.Log("Error: There needs to be exactly one ChangeViewButton in the scene.");
	        }
	        return s_Instance;
	    }
	}

	void OnDisable() {
		s_Instance = null;
	}

	void OnEnable() {
		s_Instance = this;
	}

	void Update() {
		bool shouldShow = SingletonScript<GameManager>.i.ShouldShowBackButton && !SingletonScript<GameManager>.i.Paused && SingletonScript<GameManager>.i.GameState != GameState.EndGame;
		
		// Calls Show or Hide only when the wanted state differs from the current one.
		if (shouldShow && !Visible)
			Show();
		else if (!shouldShow && Visible)
			Hide(true);
	}
}
