/*
 * Moves the object to world x = 0 on Awake, keeping its y and z.
 */
using UnityEngine;

public class AutoZeroXPosition : MonoBehaviour
{
    void Awake()
    {
        transform.position =
            new Vector3(0, transform.position.y, transform.position.z);
    }
}
