using UnityEngine;

public class PitchAdjuster : MonoBehaviour {

    AudioSource audioSource;

	// Use this for initialization
	void Awake () 
    {
        audioSource = GetComponent<AudioSource>();

        if (audioSource == null)
            Debug.Log("no audio source!", gameObject);
	}
	
	// Update is called once per frame
	void LateUpdate () 
    {
        // Only touches pitch while playing, so a stopped source keeps whatever pitch it had.
        if (audioSource != null)
        {
            if (audioSource.isPlaying)
                audioSource.pitch = Time.timeScale;
        }
        
	}
}
