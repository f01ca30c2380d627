/*
 * Pulses the chosen axes of local scale between the scale held when enabled and maxScale times
 * that scale, timed with unscaled delta time. The original scale is restored on disable.
 */
using UnityEngine;

public class Pulse : MonoBehaviour {

    public float length = 2;
    public float maxScale = 1.2f;
    public bool scaleX = true;
    public bool scaleY = true;
    public bool scaleZ = false;

    Vector3 startScale;
    float timer = 0;
    float dir = 1;

    void OnEnable()
    {
        startScale = transform.localScale;
        // timer resets but dir does not, so re-enabling while counting down takes one frame below
        // 0 before dir flips.
        timer = 0;
    }

    void OnDisable()
    {
        StopAllCoroutines();
        transform.localScale = startScale;
    }

    void Update()
    {
        float time = Mathfx.PingPong(0, 1, timer);
        // scale is 1 at the bottom of the cycle and maxScale at the top, e.g. 1.2 makes the chosen
        // axes 20 percent larger.
        float scale = Mathf.Lerp(1, maxScale, time);
        Vector3 newScale = scale * startScale;
        Vector3 scaleVec = new Vector3(
            scaleX ? newScale.x : startScale.x,
            scaleY ? newScale.y : startScale.y,
            scaleZ ? newScale.z : startScale.z
            );

        transform.localScale = scaleVec;
        // timer climbs until it passes length and then falls until it drops below 0, and dir flips
        // only after each crossing.
        if (dir > 0)
            timer += Time.unscaledDeltaTime;
        else
            timer -= Time.unscaledDeltaTime;


        if (timer > length)
            dir = -1;
        else if (timer < 0)
            dir = 1;
    }
}
