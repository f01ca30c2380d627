/*
 * Panel showing the best local close-call score together with the scorer's character icon. A
 * static accessor returns the enabled instance and falls back to a scene search. Show slides the
 * panel in from 2 units to the right, or hides it when no score list exists, and BeatScore slides
 * it out before hiding it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HighScoreUI : UIScreen
{
    public Renderer pictureRenderer;
    public UIText text;
    public int record;
    private Vector3 startPos;
    
    private static HighScoreUI s_Instance = null;
    /// <summary>
    /// OnEnable and OnDisable keep s_Instance pointing at the enabled panel; the getter searches
    /// the scene only when it is null, and logs a message if none is found.
    /// </summary>
    public static HighScoreUI i
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(HighScoreUI)) as HighScoreUI;
                if (s_Instance == null)
                    Debug.Log("Error: There needs to be exactly one HighScoreUI in the scene.");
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
        
        // The resting position is captured once, and both slide animations are measured from it.
        startPos = transform.localPosition;
    }
    
    public override void Show()
    {
        base.Show();
        transform.localPosition = startPos;
        
        StartCoroutine(Animate(2f));
        
        // Arcade and fugitive modes keep separate close-call lists; entry 0 is taken as the best.
        string scoresKey = GameManager.i.GameType == GameType.Arcade ? "CLOSE_CALLS" : "CLOSE_CALLS_FUGITIVE";

        if(LocalHighScoreManager.i.LocalScoresDict.ContainsKey(scoresKey) && LocalHighScoreManager.i.LocalScoresDict[scoresKey].Count >= 1)
        {
            LocalScore bestScore = LocalHighScoreManager.i.LocalScoresDict[scoresKey][0];
            this.record = bestScore.score;
            text.Text = bestScore.score.ToString();

            // The score's metadata holds the character id as text; null or empty metadata falls
            // back to id 1000.
            int characterId = (bestScore.metadata != null && bestScore.metadata != string.Empty) ? int.Parse(bestScore.metadata) : 1000;
            Texture2D pic = CharacterManager.i.IconTexture(characterId);
            pictureRenderer.material.mainTexture = pic;
        }
        else
        {
            Hide();
        }
    }
    
    IEnumerator Animate(float inOffset)
    {
        float timer = 0;
        float length = 0.9f;
        while(timer < length)
        {
            // Moves x from startPos + 2 back to startPos with Mathfx.Berp over 0.9 s, then snaps
            // to startPos exactly.
            transform.localPosition = new Vector3(Mathfx.Berp(startPos.x+inOffset,startPos.x,timer/length),startPos.y,startPos.z);
            timer += Time.deltaTime;
            yield return null;
        }
        transform.localPosition = startPos;
    }
    
    public override void Hide()
    {
        base.Hide();
    }
    
    /// <summary>
    /// Only a visible panel animates out: it moves from startPos to startPos + 2 on x and then
    /// hides.
    /// </summary>
    public void BeatScore()
    {
        if(!Visible)
            return;
        StartCoroutine(AnimateOut(2f));
    }
    
    IEnumerator AnimateOut(float outOffset)
    {
        float timer = 0;
        float length = 0.9f;
        while(timer < length)
        {
            transform.localPosition = new Vector3(Mathfx.Berp(startPos.x,startPos.x+outOffset,timer/length),startPos.y,startPos.z);
            timer += Time.deltaTime;
            yield return null;
        }
        base.Hide();
    }
}
