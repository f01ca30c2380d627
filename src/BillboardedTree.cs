/*
 * Turns a tree sprite to face the camera about its vertical axis only. It hides the renderer when
 * the tree is more than 410 units from the camera along z. A coroutine checks the distance every
 * 0.3 seconds, and Update skips the turn while the tree is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BillboardedTree : MonoBehaviour
{

    Transform cameraToLookAtTransform;

    // Use this for initialization
    void Start()
    {
        cameraToLookAtTransform = Camera.main.transform;
        StartCoroutine( CullHelper() );
    }

    void Update()
    {
        if (!GetComponent<Renderer>().enabled)
        {
            return;
        }
        Vector3 p = cameraToLookAtTransform.position - transform.position;
        // Keeping only the y difference makes LookAt aim at the camera's x and z at the tree's own
        // height, so the tree never tilts.
        p.x = p.z = 0;
        transform.LookAt(cameraToLookAtTransform.position - p);
    }

    IEnumerator CullHelper()
    {
        // The first check waits 0.1 seconds, then repeats every 0.3 seconds instead of every
        // frame.
        yield return new WaitForSeconds(0.1f);

        while( true )
        {
            float cameraPos = cameraToLookAtTransform.position.z;
            float distance = Mathf.Abs(transform.position.z - cameraPos);

            // Only the z gap is measured, so a tree far to the side but level with the camera
            // stays visible.
            if( distance > 410.0f )
            {
                GetComponent<Renderer>().enabled = false;
            }
            else
            {
                GetComponent<Renderer>().enabled = true;
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

}
