/*
 * Blinks a light by toggling its visibility after 0.7 s on or 0.25 s off, timed with
 * secondsPassedSinceChange. OnEnable shows it and starts the counter at a random 0 to 0.5 s, so
 * separate lights fall out of step; OnDisable hides it.
 */
using UnityEngine;

public class HazardLight : MonoBehaviour
{
    private Color glowColor;
    private bool lightsOn;
    private float secondsPassedSinceChange;
    
    void OnDisable()
    {
        Utilityx.SetVisibility(transform,false);
    }
    
    void OnEnable()
    {
        Utilityx.SetVisibility(transform,true);
        secondsPassedSinceChange = Random.Range(0f,0.5f);
    }

    void Start()
    {

    }
    
    void Update()
    {
        if(lightsOn && secondsPassedSinceChange > 0.7f)
        {
            lightsOn = !lightsOn;
            Utilityx.SetVisibility(transform,lightsOn);
            secondsPassedSinceChange = 0f;
        }
        else if(!lightsOn && secondsPassedSinceChange > 0.25f)
        {
            lightsOn = !lightsOn;
            Utilityx.SetVisibility(transform,lightsOn);
            secondsPassedSinceChange = 0f;
        }
        
        secondsPassedSinceChange += Time.deltaTime;
    }
}
