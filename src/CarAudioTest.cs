/*
 * Plays one random car clip a single time once the player comes within a distance that grows with
 * the bike's current speed.
 */
using UnityEngine;

public class CarAudioTest : MonoBehaviour {

	public BikeManager bikeManager;
	public Transform player;
	public float distanceOffset;
	public AudioClip[] carSounds = new AudioClip[3];

	float distance;
	AudioSource auSource;
	bool hasPlayed;

	void Start () {
	
		auSource = GetComponent <AudioSource> ();

	}
	
	// Update is called once per frame
	void Update () {
	
		distance = Vector3.Distance (transform.position, player.position);

		// The trigger radius is speed plus offset, so with speed 10 and offset 5 the sound fires
		// within 15 units. Because hasPlayed is never reset, the sound plays at most once.
		if (distance <= (bikeManager.speed + distanceOffset) && hasPlayed == false){
			// Random.Range with int arguments excludes the upper bound, so any index from 0 to
			// Length-1 can be chosen.
			AudioClip ourSound = carSounds [Random.Range (0, carSounds.Length)];
			auSource.PlayOneShot (ourSound);
			hasPlayed = true;
		}


	}
}
