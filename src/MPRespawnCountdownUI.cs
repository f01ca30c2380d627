/*
 * Shows a four-second respawn countdown. Show starts a coroutine that sets the text to 3, 2, 1 and
 * RIDE one second apart, plays a clip and starts a fresh fade for each, then hides the screen.
 * Each fade grows the text from its base scale while lowering its alpha. The static instance is
 * set on enable and cleared on disable, with a scene search as fallback.
 */
using System.Collections;
using UnityEngine;

public class MPRespawnCountdownUI : UIScreen
{
    public UIText text;
    public AudioClip tickClip;
    public AudioClip rideClip;

    private Vector3 startScale;

    private static MPRespawnCountdownUI s_Instance = null;
    public static MPRespawnCountdownUI i
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(MPRespawnCountdownUI)) as MPRespawnCountdownUI;
                if (s_Instance == null)
                    Debug.Log("Error: There needs to be exactly one MPRespawnCountdownUI in the scene.");
            }

            return s_Instance;
        }
    }

    public override void OnDisable()
    {
        s_Instance = null;
    }

    public override void OnEnable()
    {
        s_Instance = this;
    }

    public override void Awake()
    {
        base.Awake();
        // Captured once, before any fade runs; every fade scales relative to this base, so it must
        // hold the unscaled size.
        this.startScale = this.text.transform.localScale;
    }

    [ContextMenu("Show")]
    public override void Show()
    {
        base.Show();

        this.StartCoroutine(this.ShowHelper());
    }

    IEnumerator ShowHelper()
    {
        this.text.Text = "3";
        this.StartCoroutine(this.FadeHelper());

        // The third argument rises 0.7, 0.74, 0.78 across the three ticks; the RIDE clip uses 1.
        SingletonScript<AudioManager>.i.PlayClip(this.tickClip, 1, 0.7f);

        yield return new WaitForSeconds(1);

        this.text.Text = "2";
        SingletonScript<AudioManager>.i.PlayClip(this.tickClip, 1, 0.74f);
        this.StartCoroutine(this.FadeHelper());

        yield return new WaitForSeconds(1);

        this.text.Text = "1";
        SingletonScript<AudioManager>.i.PlayClip(this.tickClip, 1, 0.78f);
        this.StartCoroutine(this.FadeHelper());

        yield return new WaitForSeconds(1);

        this.text.Text = "RIDE";
        SingletonScript<AudioManager>.i.PlayClip(this.rideClip, 1, 1);
        this.StartCoroutine(this.FadeHelper());

        yield return new WaitForSeconds(1);

        this.Hide();
    }

    IEnumerator FadeHelper()
    {
        float timer = 0;
        float length = 0.8f;
        Transform textTrans = this.text.transform;
        Renderer textRenderer = this.text.transform.GetComponent<Renderer>();
        textRenderer.enabled = true;

        // Each fade lasts 0.8 s and the next step comes 1 s later, so fades never overlap and the
        // text renderer is off for the last 0.2 s of each step.
        while (timer < length)
        {
            textRenderer.material.color = new Color(1, 1, 1, Mathfx.Hermite(1, 0, timer / length));
            // The Lerp factor runs from 1 down to 0, so the scale goes from startScale toward 2.3
            // times it; at timer 0.4 the factor is 0.5, giving 1.65 times startScale.
            textTrans.localScale = Vector3.Lerp(2.3f * this.startScale, this.startScale, Mathf.Lerp(1, 0, timer / length));
            timer += Time.deltaTime;
            yield return null;
        }

        textRenderer.enabled = false;
    }

    public override void Hide()
    {
        base.Hide();
    }
}
