/*
 * Declares a component with no fields or behavior.
 */
using UnityEngine;
using Prime31;

public class SocialChallengeManager : MonoBehaviour {
	

}
