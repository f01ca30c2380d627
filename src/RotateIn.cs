/*
 * Turns the object from its enable-time local rotation, offset by startOffset in Euler degrees,
 * back to that rotation over length real seconds, then removes the component. OnDisable, which
 * also runs when the component is destroyed, restores the exact rest rotation. Static helpers add
 * or replace the component on one transform or on each active child, giving each later child a
 * length longer by the offset.
 */
using UnityEngine;
using System.Collections;

public class RotateIn : MonoBehaviour {

    public float length = 1;
    public Vector3 startOffset = new Vector3(0,0,90);
    
    Quaternion startRotation;
    void OnEnable()
    {
        // The rotation captured here is the rest pose the animation settles on.
        startRotation = transform.localRotation;
    }

    void OnDisable()
    {
        transform.localRotation = startRotation;
    }

    IEnumerator Start()
    {        
        float timer = 0;
        // The offset is multiplied on the right, so it turns about the object's own axes, e.g. the
        // default (0,0,90) starts a quarter turn about its local z.
        Quaternion targetRotation = startRotation * Quaternion.Euler(startOffset.x, startOffset.y, startOffset.z);
        while (timer < length)
        {
            // Slerping from the offset pose toward the rest pose makes the object turn into place.
            Quaternion newRotation = Quaternion.Slerp(targetRotation, startRotation, (timer / length));
            transform.localRotation = newRotation;

            timer += Time.deltaTime / Time.timeScale;
            yield return null;
        }

        Destroy(this);
    }

    public static RotateIn RotateInTransform(Transform trans, float length, Vector3 startOffset)
    {
        if (!trans.gameObject.activeInHierarchy)
            return null;

        RotateIn rotateIn = trans.gameObject.ReplaceComponent<RotateIn>();
        rotateIn.length = length;
        rotateIn.startOffset = startOffset;
        return rotateIn;
    }

    public static void RotateInChildren(Transform trans, float length, Vector3 startOffset, float offset)
    {
        int i = 0;
        foreach (Transform child in trans)
        {
            if (!child.gameObject.activeInHierarchy)
                continue;

            RotateIn rotateIn = child.gameObject.ReplaceComponent<RotateIn>();
            // E.g. a length of 0.5 and an offset of 0.1 give the active children 0.5, 0.6 and 0.7.
            rotateIn.length = length + (i * offset);
            rotateIn.startOffset = startOffset;
            i++;
        }
    }
}
