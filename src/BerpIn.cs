/*
 * Scales an object in by animating the chosen axes from startScale times its enable-time local
 * scale up to that full scale with Vector3x.Berp, then removes the component. Static helpers add
 * or replace the component on one transform or on each active child, giving later children longer
 * lengths so that the group finishes staggered. Time is measured in real seconds because each step
 * divides by the time scale.
 */
using UnityEngine;
using System.Collections;

public class BerpIn : MonoBehaviour {

    public float length = 1;
    public float startScale = .01f;
    public bool scaleX = true;
    public bool scaleY = true;
    public bool scaleZ;
    
    Vector3 startScaleVec;

    void OnEnable()
    {
        // The scale captured here is the full size to grow to, and OnDisable writes it back.
        // Destroy(this) also triggers OnDisable, so the animation always ends on the exact full
        // scale.
        startScaleVec = transform.localScale;
    }

    void OnDisable()
    {
        transform.localScale = startScaleVec; 
    }

    IEnumerator Start()
    {        
        float timer = 0;
        // startScale is a factor of the full size; e.g. 0.01 on a scale of (2,2,2) starts at
        // (0.02,0.02,0.02).
        Vector3 targetScale = startScaleVec * startScale;
        while (timer < length)
        {
            Vector3 scaleVec = Vector3x.Berp(targetScale, startScaleVec, timer / length);
            transform.localScale = new Vector3(
                scaleX ? scaleVec.x : startScaleVec.x,
                scaleY ? scaleVec.y : startScaleVec.y,
                scaleZ ? scaleVec.z : startScaleVec.z
                );

            // Dividing deltaTime by timeScale turns scaled frame time back into real time, e.g. a
            // deltaTime of 0.008 at a time scale of 0.5 adds 0.016.
            timer += Time.deltaTime / Time.timeScale;
            yield return null;
        }

        // Only this component is removed, not the GameObject.
        Destroy(this);
    }

    /// <summary>
    /// Returns null without adding anything when the object is inactive in the hierarchy.
    /// </summary>
    public static BerpIn BerpInTransform(Transform trans, float l, float s)
    {
        if (!trans.gameObject.activeInHierarchy)
            return null;

        BerpIn b = trans.gameObject.ReplaceComponent<BerpIn>();
        b.length = l;
        b.startScale = s;
        return b;
    }

    public static void BerpInChildren(Transform trans, float length, float startScale, float offset)
    {
        int i = 0;
        foreach (Transform child in trans)
        {
            if (!child.gameObject.activeInHierarchy)
                continue;

            BerpIn f = child.gameObject.ReplaceComponent<BerpIn>();
            // Only active children are counted, so with a length of 1 and an offset of 0.2 the
            // first three active children get 1, 1.2 and 1.4.
            f.length = length + (i * offset);
            f.startScale = startScale;
            i++;
        }
    }

    public static void ReverseBerpInChildren(Transform trans, float length, float startScale, float offset)
    {
        // The count runs down from the last active index, so the first active child gets the
        // longest length; e.g. three active children with a length of 1 and an offset of 0.2 get
        // 1.4, 1.2 and 1.
        int i = trans.ActiveChildCount() - 1;
        foreach (Transform child in trans)
        {
            if (!child.gameObject.activeInHierarchy)
                continue;

            BerpIn f = child.gameObject.ReplaceComponent<BerpIn>();
            f.length = length + (i * offset);
            f.startScale = startScale;
            i--;
        }
    }
}
