using UnityEngine;

/// <summary>
/// Stretches this object to fill the UI camera's view on Start, for example 3.56 by 2 at a 16:9
/// aspect.
/// </summary>
public class AutoSizeOrtho : MonoBehaviour
{

    void Start()
    {
        Camera uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
        transform.localScale = new Vector3(uiCamera.aspect * 2, 2, 1);
    }

    [ContextMenu("Take Screenshot")]
    void TakeScreenshot()
    {
        // Captures the screen at four times its resolution.
        Application.CaptureScreenshot("Screenshot.png", 4);
    }

}
