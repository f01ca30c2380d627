/*
 * Keeps the player's matchmaking skill level, from 0 to 3, and a history of up to 20 recent
 * results, both persisted in PlayerPrefsx. FindSkillMatchHelper and the handshake read
 * PlayerSkillLevel, and OpponentReadyMessage sets OpponentSkillLevel. After each match
 * EndMatchResult records the result and may move the level by one.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplayerSkillManager : SingletonScript<MultiplayerSkillManager>
{
    private const int maxSkillLevel = 3;
    private const int maxRecentResults = 20;

    /// <summary>
    /// Newest first. Index i is stored under "PlayerMatch-" + i + "Skill" and "Result".
    /// </summary>
    public List<PlayerMatch> recentResults;

    private int playerSkillLevel;
    private int opponentSkillLevel;

    public int PlayerSkillLevel
    {
        get { return playerSkillLevel; }
    }

    public int OpponentSkillLevel
    {
        get { return opponentSkillLevel; }
        set { opponentSkillLevel = value; }
    }

    // Debug Stuff
    public int debugForceSkillLevel = -1;

    void Awake()
    {
        playerSkillLevel = PlayerPrefsx.GetInt("PlayerSkillLevel", 0);
        // The stored level is clamped to the 0 to 3 range.
        playerSkillLevel = Mathf.Clamp(playerSkillLevel, 0, maxSkillLevel);

        recentResults = new List<PlayerMatch>();
        for (int i = 0; i < maxRecentResults; i++)
        {
            // Missing indices are skipped, so the loaded list is compacted.
            if (PlayerPrefsx.HasKey("PlayerMatch-" + i + "Skill"))
            {
                PlayerMatch newMatch;
                newMatch.skillLevel = PlayerPrefsx.GetIntSimple("PlayerMatch-" + i + "Skill", 0);
                newMatch.gameResult = (MultiplayerGameResult)PlayerPrefsx.GetIntSimple("PlayerMatch-" + i + "Result", 0);
                recentResults.Add(newMatch);
            }
        }
    }

    public void EndMatchResult(MultiplayerGameResult result)
    {
		int newSkill = playerSkillLevel;

		// Skips the whole update, history included, unless both players were at the same level.
		if(opponentSkillLevel != playerSkillLevel) // only change our skill level if we were matched evenly
			return;

        // update the recent matches list
        PlayerMatch match;
        match.skillLevel = playerSkillLevel;
        match.gameResult = result;
        // Inserting at 0 and trimming the tail keeps at most 20 entries, all of which are
        // rewritten to prefs.
        recentResults.Insert(0, match);

        if (recentResults.Count > maxRecentResults)
        {
            recentResults.RemoveAt(recentResults.Count - 1);
        }

        // Update the player pereffs list
        for (int i = 0; i < recentResults.Count; i++)
        {
            PlayerPrefsx.SetIntSimple("PlayerMatch-" + i + "Skill", recentResults[i].skillLevel);
            PlayerPrefsx.SetIntSimple("PlayerMatch-" + i + "Result", (int)recentResults[i].gameResult);
        }

        // Update the player skill level, based on the recent player results
        // +1 for 4/5 in recent matches
        // -1 for 1/5 or less, once four losses at this level show it

        int wins = 0;
        int losses = 0;
        // Counts the newest run of up to five results at the current level, with ties counted as
        // wins. After a level change the older results stop the run, so four new results are
        // needed. For example, W, W, T, L, W at level 1 moves to level 2.
        for (int i = 0; i < 5; i++)
        {
            if (i >= recentResults.Count)
                break;

            if (recentResults[i].skillLevel != playerSkillLevel)
                break;

            if (recentResults[i].gameResult == MultiplayerGameResult.Win || recentResults[i].gameResult == MultiplayerGameResult.Tie)
                wins++;
            else
                losses++;
        }

        if (wins >= 4)
        {
            newSkill=Mathf.Clamp(playerSkillLevel + 1, 0, maxSkillLevel);
        }
        
        if (losses >= 4)
        {
            newSkill=Mathf.Clamp(playerSkillLevel - 1, 0, maxSkillLevel);
        }

		if(newSkill != playerSkillLevel) {
			Debugx.Log("Adjusting skill level from: "+playerSkillLevel + " " + newSkill);
			playerSkillLevel = newSkill;
    		PlayerPrefsx.SetInt("PlayerSkillLevel", playerSkillLevel);
		}
    }
}
