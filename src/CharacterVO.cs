/*
 * Holds a character's voice clips in one array per category.
 */
using UnityEngine;

public class CharacterVO : ScriptableObject {
	
	/// <summary>
	/// Index i in this list names the category SetAudio stores for that same i.
	/// </summary>
	public static string[] CollectionPaths = {
		"Game_Close_Call/", "Game_Crashed/", "Game_Gibberish/", "Game_Start/",
		"Menu_Idle/", "Menu_Idle_Funny/", "Game_Ride_Again/", "Menu_Lets_Ride/",
		"Crash_Pain_Minor/", "Crash_Pain_Major/", "Crash_Pain_Mega/"
	};
		
	public int id;
	public AudioClip[] menuIdleCrumbs;
	public AudioClip[] menuIdleFunnyCrumbs;
	public AudioClip[] letsRideCrumbs;
	public AudioClip[] customizeCrumbs;
	public AudioClip[] closeCallCrumbs;
	public AudioClip[] crashedCrumbs;
	public AudioClip[] gibberishCrumbs;
	public AudioClip[] levelStartCrumbs;
	public AudioClip[] playAgainCrumbs;
	
	// crash
	public AudioClip[] softHitClips;
	public AudioClip[] hardHitClips;
	public AudioClip[] yellingClips;
	
	/// <summary>
	/// Each index matches CollectionPaths: 0 "Game_Close_Call/" goes to closeCallCrumbs and 8
	/// "Crash_Pain_Minor/" to softHitClips. Indices outside 0 to 10 change nothing, and
	/// customizeCrumbs has no index.
	/// </summary>
	public void SetAudio(int i, AudioClip[] clips) {
		switch(i) {
			case 0: closeCallCrumbs = clips; break;
			case 1: crashedCrumbs = clips; break;
			case 2: gibberishCrumbs = clips; break;
			case 3: levelStartCrumbs = clips; break;
			case 4: menuIdleCrumbs = clips; break;
			case 5: menuIdleFunnyCrumbs = clips; break;
			case 6: playAgainCrumbs = clips; break;
			case 7: letsRideCrumbs = clips; break;
			case 8: softHitClips = clips; break;
			case 9: hardHitClips = clips; break;
			case 10: yellingClips = clips; break;
		}
	}
}
