/*
 * A back button that keeps one static instance: OnEnable sets it, OnDisable clears it, and a null
 * instance is looked up again in the scene. Each frame it shows or hides itself when the title
 * manager's wish and camera panning call for it.
 */
using UnityEngine;

public class BackButton : UIButton
{
    private static BackButton s_Instance = null;
    public static
    BackButton i
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance =
        (BackButton)FindObjectOfType(typeof(BackButton));
                if (s_Instance == null)
                    Debug.Log("Error: There needs to be exactly one BackButton in the scene.");
            }
            return s_Instance;
        }
    }

    void OnDisable()
    {
        // Clearing the instance makes the next access to i search the scene again.
        s_Instance = null;
    }

    void OnEnable()
    {
        s_Instance = this;
    }

    void Update()
    {
        bool show = SingletonScript<TitleManager>.i.ShouldShowBackButton &&
                    !CameraUtilities.panning;
        // Show and Hide are called only when the wanted state differs from Visible, not every
        // frame.
        if (show && !Visible)
        {
            Show();
        }
        else if (!show && Visible)
        {
            Hide(true);
        }
    }
}
