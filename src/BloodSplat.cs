/*
 * Grows a blood decal that lies on an upward-facing surface while the ragdoll stays close. Awake
 * decides once whether it grows, and Update enlarges x and y until the growth limit or until the
 * body moves away.
 */
using UnityEngine;

public class BloodSplat : MonoBehaviour 
{
    bool growing = false;
    float sizeGrow;

    float size = 0.0f;

    public Ragdoll player;

    void Awake () 
    {
        // Grows only when the decal faces within about 41 degrees of straight up, and then only
        // half the time, since the integer Random.Range returns 0 or 1.
        if( Vector3.Dot(Vector3.up, transform.forward) > 0.75f && UnityEngine.Random.Range(0, 2) == 0)
        {
            growing = true;
            sizeGrow = UnityEngine.Random.Range(0.05f, 0.1f);
        }
    }

    void Update () 
    {
        if( growing && player )
        {
            if( player != null )
            {
                // Growth stops for good once the body is more than 1 unit away; squared distance
                // avoids a square root.
                if( (player.bipedTransform.position - transform.position).sqrMagnitude > 1.0f )
                {
                    growing = false;
                }
            }

            if( size < 0.2f )
            { 
                // The scale grows by sizeGrow a second until 0.2 has been added in all.
                size += sizeGrow * Time.deltaTime;

                // z stays at 1. Example: at 0.1 per second, 0.2 is reached after about 2 seconds.
                transform.localScale = new Vector3(transform.localScale.x + sizeGrow * Time.deltaTime, 
                            transform.localScale.y + sizeGrow * Time.deltaTime,
                            1);
            }
        }
    }
}
