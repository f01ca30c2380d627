/*
 * Plays a crumb sound when the UI screen is shown, and exposes the screen through a static lookup.
 */
using UnityEngine;

public class RewardScreen : UIScreen {
	
	public AudioCrumb ohyeaCrumb;
	
	// Singleton Instance
    private static RewardScreen s_Instance = null;
    public static RewardScreen i
    {
        get
        {
            // Returns the instance set by OnEnable. Otherwise it searches the scene and logs when
            // none is found; OnDisable clears it.
            if( s_Instance == null )
            {
                s_Instance = (RewardScreen)FindObjectOfType(typeof(RewardScreen));
                if( s_Instance == null )
                    Debug.Log( "Error: There needs to be exactly one " + typeof(RewardScreen) + " in the scene." );

            }
            return s_Instance;
        }
    }
	
	public override void OnDisable() {
		s_Instance = null;
	}
	
	public override void OnEnable() {
		s_Instance = this;
	}
	
	public override void Show() {
		base.Show();
		ohyeaCrumb.Play();
	}
}
