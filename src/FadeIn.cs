/*
 * Shows the object's renderer and fades its color from startColor to baseColor through
 * transform.SetColor over length real seconds, ending exactly on baseColor before removing the
 * component. FadeInTransform adds or replaces the component, defaulting to transparent white
 * rising to opaque white, and returns null for an inactive object.
 */
using UnityEngine;
using System.Collections;

public class FadeIn : MonoBehaviour {

    public Color startColor;
    public Color baseColor;

    public float length = 1;
    void OnEnable()
    {
        // The renderer is switched on even if it was hidden, so a fade can reveal an object that
        // starts invisible.
        if (GetComponent<Renderer>())
            GetComponent<Renderer>().enabled = true;
    }

    IEnumerator Start()
    {        
        float timer = 0;
        while (timer < length)
        {
            transform.SetColor(Color.Lerp(startColor, baseColor, timer / length));

            timer += Time.deltaTime / Time.timeScale;
            yield return null;
        }

        // The loop stops before t reaches 1, so the final color is set explicitly.
        transform.SetColor(baseColor);

        Destroy(this);
    }

    public static FadeIn FadeInTransform(Transform trans, float length)
    {
        // The default start is white with alpha 0 and the end is opaque white.
        return FadeInTransform(trans, length, new Color(1, 1, 1, 0), Color.white);
    }

    public static FadeIn FadeInTransform(Transform trans, float length, Color startCol, Color baseCol)
    {        
        if (!trans.gameObject.activeInHierarchy)
            return null;

        FadeIn fadeIn = trans.gameObject.ReplaceComponent<FadeIn>();
        fadeIn.length = length;
        fadeIn.baseColor = baseCol;
        fadeIn.startColor = startCol;        
        return fadeIn;
    }
}
