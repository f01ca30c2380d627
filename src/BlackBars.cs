/*
 * A singleton that slides two bars between the positions they hold at Awake, which count as shown,
 * and hidden positions 0.6 world units farther up and down. Show stops any running coroutine
 * before sliding in, while Hide starts its slide without stopping one already in progress. Visible
 * turns true only when a Show finishes and false as soon as a Hide starts. Renderers switch on at
 * the start of a show and off at the end of a hide.
 */
using UnityEngine;
using System.Collections;

public class BlackBars : SingletonScript<BlackBars> 
{

    public Transform topBar;
    public Transform bottomBar;
        
    Renderer 
        topBarRenderer,
        bottomBarRenderer;

    Vector3
        topBarVisiblePos, 
        bottomBarVisiblePos,
        topBarOutPos,
        bottomBarOutPos;

    bool visible = false;
    public bool Visible { get { return visible; } }

	// Use this for initialization
    void Awake()
    {
        // The bars must sit in their shown positions in the scene when Awake runs, because these
        // become the shown positions.
        topBarVisiblePos = topBar.position;
        bottomBarVisiblePos = bottomBar.position;

        topBarRenderer = topBar.GetComponent<Renderer>();
        bottomBarRenderer = bottomBar.GetComponent<Renderer>();      

        // The top bar's hidden position is 0.6 units up and the bottom bar's is 0.6 units down.
        topBarOutPos = topBar.position + Vector3.up * .6f;
        bottomBarOutPos = bottomBar.position + Vector3.up * -.6f;
    }
	
    /// <summary>
    /// Places the bars and enables them without animating, and leaves the visible flag and any
    /// running coroutine untouched.
    /// </summary>
    public void ShowImmediately()
    {
        topBarRenderer.enabled = true;
        bottomBarRenderer.enabled = true;

        topBar.position = topBarVisiblePos;
        bottomBar.position = bottomBarVisiblePos;
    }


    /// <summary>
    /// Stops a running Hide so it cannot move the bars or disable them after this Show.
    /// </summary>
    public void Show(float length)
    {
        StopAllCoroutines();
        StartCoroutine(ShowBlackBars(length));
    }

    IEnumerator ShowBlackBars(float length)
    {
        float timer = 0;

        topBarRenderer.enabled = true;
        bottomBarRenderer.enabled = true;

        while (timer < length) 
        {          
            // Both bars share one t, so they move in step, with t running from 0 toward 1 as timer
            // approaches length.
            topBar.position = Vector3x.Berp(topBarOutPos, topBarVisiblePos, (timer / length));
            bottomBar.position = Vector3x.Berp(bottomBarOutPos, bottomBarVisiblePos, (timer / length));
            // This uses scaled deltaTime, unlike the Berp components, so the slide speed follows
            // Time.timeScale.
            timer += Time.deltaTime;
            yield return null;
        }

        // The loop stops before t reaches 1, so the exact end positions are set here.
        topBar.position = topBarVisiblePos;
        bottomBar.position = bottomBarVisiblePos;
        visible = true;
    }


    public void Hide(float length)
    {
        StartCoroutine(HideBlackBars(length));
    }

    IEnumerator HideBlackBars(float length)
    {
        float timer = 0;

        // Visible is cleared before the slide starts, so the bars report hidden while still moving
        // out.
        visible = false;

        while (timer < length)
        {
            topBar.position = Vector3x.Berp(topBarVisiblePos, topBarOutPos, (timer / length));
            bottomBar.position = Vector3x.Berp(bottomBarVisiblePos, bottomBarOutPos, (timer / length));
            timer += Time.deltaTime;
            yield return null;
        }


        topBar.position = topBarOutPos;
        bottomBar.position = bottomBarOutPos;

        // Renderers switch off only after the bars reach their hidden positions.
        topBarRenderer.enabled = false;
        bottomBarRenderer.enabled = false;
    }

}
