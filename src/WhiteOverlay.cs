using UnityEngine;

/// <summary>
/// Fades a white quad: Set stores the alpha, tints the quad and turns its renderer off at 0.01 or
/// below.
/// </summary>
public class WhiteOverlay : SingletonScript<WhiteOverlay>
{
    public Renderer quad;

    float alpha = 0;
    public float Alpha { get { return alpha; } }

    public void Set(float value)
    {
        alpha = value;
        quad.material.color = new Color(1, 1, 1, value);
        quad.enabled = value > 0.01f ? true : false;
    }
}
