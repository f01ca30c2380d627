using UnityEngine;

/// <summary>
/// Full-screen white fade quad. The stored value is used as the alpha.
/// </summary>
public class WhiteOverlay : SingletonScript<WhiteOverlay>
{
    public Renderer quad;

    float blackOverlay = 0;
    public float BlackOverlay { get { return blackOverlay; } }

    public void Set(float v)
    {
        blackOverlay = v;
        quad.material.color = new Color(1, 1, 1, v);
        // Below 0.01 alpha the quad is hidden, so no draw call is spent on an invisible overlay.
        quad.enabled = v > 0.01f ? true : false;
    }
}
