/*
 * Destroys its GameObject as soon as the Animation on the same object is no longer playing.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

    Animation animation;
    void Awake()
    {
        animation = GetComponent<Animation>();
    }

	public void Update () 
    {
        if (!animation.isPlaying)
            Destroy(gameObject);
	}
}
