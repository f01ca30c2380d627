/*
 * Plays a clip at the main camera's position a set number of times, after an initial delay and
 * with a fixed gap between plays, then destroys its own GameObject. PlayRepeating builds a fresh
 * holder object and fills the fields, which the Start coroutine reads when Unity runs it.
 */
using UnityEngine;
using System.Collections;

public class AudioRepeater : MonoBehaviour 
{
    public AudioClip clip;
    public float delay;
    public float offset;
    public int playCount;
    
	// Use this for initialization
    IEnumerator Start()
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < playCount; i++)
        {
            AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position, 1);

            // No wait follows the last play, so a delay of 1, an offset of 2 and a playCount of 3
            // play at 1, 3 and 5 seconds and destroy the holder at 5.
            if (i != playCount - 1)
                yield return new WaitForSeconds(offset);
        }

        Destroy(gameObject);
    }
    

    public static AudioRepeater PlayRepeating(AudioClip clip, float delay, float offset, int playCount)
    {
        GameObject holder = new GameObject();
        // Start runs later than AddComponent, so the fields set below are in place before the
        // coroutine reads them.
        AudioRepeater repeater = holder.AddComponent<AudioRepeater>();

        repeater.clip = clip;
        repeater.delay = delay;
        repeater.offset = offset;
        repeater.playCount = playCount;

        return repeater;
    }
}
