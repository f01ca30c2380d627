/*
 * Fades the renderer's material color from startColor to endColor over length real seconds, then
 * removes the component. Static helpers add or replace the component on one transform or on each
 * active child that has a renderer, with a per-child length offset.
 */
using UnityEngine;
using System.Collections;


public class FadeColor : MonoBehaviour {

    public float length = 1;
    public Color startColor = Color.white;
    public Color endColor = Color.white;

    Material mat;
    void OnEnable()
    {
        // Renderer.material gives this renderer its own material instance, so the fade does not
        // change other objects that share the material.
        mat = GetComponent<Renderer>().material;
    }

    void OnDisable()
    {
        // Destroy(this) also calls OnDisable, so the exact endColor is set when the fade finishes,
        // not just when it is cut short.
        mat.color = endColor;
    }

    IEnumerator Start()
    {        
        float timer = 0;
        while (timer < length)
        {
            mat.color = Color.Lerp(startColor, endColor, timer / length);

            // Dividing by timeScale keeps the fade in real seconds.
            timer += Time.deltaTime / Time.timeScale;
            yield return null;
        }

        Destroy(this);
    }



    public static FadeColor FadeTransform(Transform trans, float l, Color startColor, Color endColor)
    {
        // Returns null when the object is inactive or has no renderer, because OnEnable reads the
        // renderer's material.
        if (!trans.gameObject.activeInHierarchy || trans.GetComponent<Renderer>() == null)
            return null;

        FadeColor b = trans.gameObject.ReplaceComponent<FadeColor>();
        b.length = l;
        b.startColor = startColor;
        b.endColor = endColor;
        return b;
    }

    public static void FadeChildren(Transform trans, float length, Color startColor, Color endColor, float offset)
    {
        int i = 0;
        foreach (Transform child in trans)
        {
            // Children without a renderer are skipped without using an index, so the stagger stays
            // even across the ones that fade.
            if (!child.gameObject.activeInHierarchy || child.GetComponent<Renderer>() == null)
                continue;

            FadeColor f = child.gameObject.ReplaceComponent<FadeColor>();
            // E.g. a length of 1 and an offset of 0.25 give the fading children 1, 1.25 and 1.5.
            f.length = length + (i * offset);
            f.startColor = startColor;
            f.endColor = endColor;
            i++;
        }
    }
}
