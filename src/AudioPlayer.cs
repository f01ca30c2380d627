/*
 * Adds and configures its own AudioSource on Awake, then while enabled keeps it at a camera's pose
 * and, optionally, pitched to the time scale. The component disables itself once the source is not
 * playing, so whoever starts a clip must also enable it. Disabling clears the clip and switches
 * the source off, and enabling switches the source back on.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour 
{
    public bool pitchShift;
    public Camera followCamera;

    private AudioSource audioSource;
    public AudioSource AudioSource { get { return audioSource; } }
    
	// Use this for initialization
	void Awake () 
    {
        // The source is created here rather than required in the scene, so every AudioPlayer owns
        // exactly one source of its own.
        audioSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
        audioSource.clip = null;
        audioSource.playOnAwake = false;
        audioSource.maxDistance = 100;
        audioSource.minDistance = 50;
        audioSource.dopplerLevel = 0;
	}

    void OnEnable()
    {
        if(audioSource)
            audioSource.enabled = true;
    }

    void OnDisable()
    {        
        audioSource.clip = null;
        audioSource.enabled = false;
    }
	
	// Update is called once per frame
	void LateUpdate () 
    {
        if(pitchShift)
            audioSource.pitch = Time.timeScale;

        if(followCamera != null)
        {
            transform.position = followCamera.transform.position;
            transform.rotation = followCamera.transform.rotation;
        }

        // This check runs after positioning, so the frame on which playback ends still moves the
        // source.
        if(!audioSource.isPlaying)
            enabled = false;
	}
}
