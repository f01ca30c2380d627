/*
 * Animates local scale from its value at enable time to targetScale with Vector3x.Berp over length
 * real seconds, then removes the component. Static helpers add or replace the component on one
 * transform or on each active child, lengthening each later child's animation by the offset.
 * OnDisable snaps to the target, so removing or disabling the component always leaves the object
 * at targetScale.
 */
using UnityEngine;
using System.Collections;

public class BerpTo : MonoBehaviour {

    public float length = 1;
    public Vector3 targetScale;
    
    
    Vector3 startScaleVec;

    void OnEnable()
    {
        // The start point is whatever scale the object has when enabled, so a new BerpTo continues
        // from wherever an earlier one left off.
        startScaleVec = transform.localScale;
    }

    void OnDisable()
    {
        transform.localScale = targetScale;
    }

    IEnumerator Start()
    {
        float timer = 0;
        while (timer < length)
        {
            Vector3 scaleVec = Vector3x.Berp(startScaleVec, targetScale, timer / length);
            transform.localScale = new Vector3(scaleVec.x, scaleVec.y, scaleVec.z);


            // Dividing by timeScale keeps the animation in real seconds regardless of slow motion.
            timer += Time.deltaTime / Time.timeScale;
            yield return null;
        }

        // Destroying the component calls OnDisable, which sets the exact targetScale that the loop
        // stops short of.
        Destroy(this);
    }

    public static BerpTo BerpToTransform(Transform trans, float l, Vector3 s)
    {
        if (!trans.gameObject.activeInHierarchy)
            return null;

        BerpTo b = trans.gameObject.ReplaceComponent<BerpTo>();
        b.length = l;
        b.targetScale = s;
        return b;
    }

    public static void BerpToChildren(Transform trans, float length, Vector3 target, float offset)
    {
        int i = 0;
        foreach (Transform child in trans)
        {
            if (!child.gameObject.activeInHierarchy)
                continue;

            BerpTo f = child.gameObject.ReplaceComponent<BerpTo>();

            // Lengths grow with the active-child index, e.g. a length of 0.5 and an offset of 0.1
            // give 0.5, 0.6 and 0.7.
            f.length = length + (i * offset);
            f.targetScale = target;
            i++;
        }
    }

    public static void ReverseBerpToChildren(Transform trans, float length, Vector3 target, float offset)
    {
        // Starting from the last active index reverses the stagger, so the last active child
        // finishes first.
        int i = trans.ActiveChildCount() - 1;
        foreach (Transform child in trans)
        {
            if (!child.gameObject.activeInHierarchy)
                continue;

            BerpTo f = child.gameObject.ReplaceComponent<BerpTo>();

            f.length = length + (i * offset);
            f.targetScale = target;
            i--;
        }
    }
}
