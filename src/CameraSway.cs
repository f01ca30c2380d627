/*
 * Sways a transform's local rotation around a stored rest orientation. Begin starts an endless
 * loop that picks a random yaw and pitch within maxAngleOffset of the rest rotation and slerps
 * there over swayLength seconds, then picks again. Stop halts every coroutine on this component
 * and snaps back to the rest rotation. The rest rotation is taken in Awake and can be replaced
 * through SetDefaultOrientation.
 */
using UnityEngine;
using System.Collections;

public class CameraSway : MonoBehaviour 
{
    Quaternion originalRotation;
    /// <summary>
    /// These axes are applied after originalRotation, so they turn about the rest orientation's own
    /// up and right.
    /// </summary>
    Vector3 originalUp = Vector3.up;
    Vector3 originalRight = Vector3.right;

    public float maxAngleOffset = 1f;
    public float swayLength = 1;



    void Awake()
    {
        SetDefaultOrientation(transform);
    }

    public void Begin()
    {
        // Each call starts another loop, so calling Begin twice runs two sways that fight over the
        // rotation.
        StartCoroutine("SwayCamera");
    }

    public void Stop()
    {
        StopAllCoroutines();
        transform.localRotation = originalRotation;
    }

    public void SetDefaultOrientation(Transform dTrans)
    {
        // Only the given transform's local rotation is read, so passing another transform borrows
        // its rest pose.
        originalRotation = dTrans.localRotation;
    }

    IEnumerator SwayCamera()
    {
        while (true)
        {
            Quaternion currentRotation = transform.localRotation;
            // Targets are built from the rest rotation, not the current one, so the sway never
            // drifts beyond maxAngleOffset on either axis.
            Quaternion randomRotation = 
                originalRotation * 
                Quaternion.AngleAxis(Random.Range(-maxAngleOffset, maxAngleOffset), originalUp) * 
                Quaternion.AngleAxis(Random.Range(-maxAngleOffset, maxAngleOffset), originalRight);
      
            // Yielding the nested coroutine waits until that rotation finishes before choosing the
            // next target.
            yield return StartCoroutine(RotateCamera(currentRotation, randomRotation));
        }
    }

    IEnumerator RotateCamera(Quaternion start, Quaternion end)
    {
        // swayLength is read once per move, so a change takes effect from the next target.
        float length = swayLength;
        float timer = 0;
        while (timer < length)
        {
            transform.localRotation = Quaternion.Slerp(start, end, timer / length);

            timer += Time.deltaTime;
            yield return null;
        }

        // The loop stops short of t = 1, so the exact target is set here.
        transform.localRotation = end;
    }
}
