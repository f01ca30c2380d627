/*
 * Destroys its GameObject once it has no child transforms left.
 */
using UnityEngine;

public class AutoDestroyNoChildren : MonoBehaviour 
{
    public void Update()
    {
        if(transform.childCount == 0)
            Destroy(gameObject);
    }
}
