/*
 * Shows a timed splash screen and then loads the intro scene. Awake sizes the camera for iPad and
 * picks a high or low background texture. Start fades out after six seconds and loads Intro, while
 * a parallel coroutine loads Intro at once on any input.
 */
using UnityEngine;
using System.Collections;

public class WhatsNewManager : SingletonScript<WhatsNewManager>
{
    public GameObject background;
    public AudioCrumb introCrumb;

    void Awake()
    {
        if (DeviceManager.i.IsiPad())
        {
            // Only on iPad is the orthographic size set to 110.
            Camera.main.orthographicSize = 110;
        }

        // The high texture is used on any iPad and at quality level 1 or above.
        if (DeviceManager.i.IsiPad() || QualitySettings.GetQualityLevel() >= 1)
        {
            background.GetComponent<Renderer>().material.mainTexture = Resources.Load("Textures/Whats New Background-High") as Texture2D;
        }
        else
        {
            background.GetComponent<Renderer>().material.mainTexture = Resources.Load("Textures/Whats New Background-Low") as Texture2D;
        }
    }

    IEnumerator Start()
    {
        StartCoroutine(SkipHelper());

        // The two waits add up to six seconds before the one-second fade.
        yield return new WaitForSeconds(3);
        yield return new WaitForSeconds(3);

        yield return Fader.i.FadeToBlack(1f);
        Application.LoadLevel("Intro");
    }

    IEnumerator SkipHelper()
    {
        while (true)
        {
            if (Inputx.InputDown())
            {
                Application.LoadLevel("Intro");
            }
            yield return null;
        }
    }
}
