/*
 * Plays one AudioCrumb picked at random from the crumbs array.
 */
using UnityEngine;

[System.Serializable]
public class AudioCrumbs
{

    public AudioCrumb[] crumbs;

    public void Play()
    {
        // The int overload of Random.Range excludes its upper bound, so any index from 0 to Length
        // - 1 can be picked.
        crumbs[Random.Range(0, crumbs.Length)].Play();
    }
	
    
}
