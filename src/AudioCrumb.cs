/*
 * Holds one clip with the pitch and volume to play it at, and plays it through the AudioManager
 * singleton.
 */
using UnityEngine;

[System.Serializable]
public class AudioCrumb
{
    public AudioClip clip;
    public float pitch = 1;
    public float volume = 1;

    public void Play()
    {
        // Play does nothing when volume is zero or less or when no clip is assigned.
        if(volume > 0 && clip != null)
            SingletonScript<AudioManager>.i.PlayClip(clip, volume, pitch);

    }
	
}
