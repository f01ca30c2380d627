/*
 * Leaderboard screen that cycles through the ScoreboardType views: the online board for the
 * current game type, road stats, and local scores. It remembers the last view in player prefs.
 * Show asks the play services manager to refresh every named board and copies local scores into a
 * per-name cache. When the manager raises its update event, the top online scores are cached too,
 * and the current view is redrawn if the screen is visible. Each view change first hides every
 * row, stat, loading marker and sign-in prompt, then turns on only what the chosen view needs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One leaderboard row of score text, name text, icon and name editor, set up in the inspector.
/// </summary>
[Serializable]
public class Score
{
	public UIText score;
	public UIText playerName;
	public Renderer icon;
	public UIEditableText editableText;
}

[Serializable]
public class Stat
{
	public UIText score;
	public UIText label;
}

public class Scoreboard : UIScreen
{
	public string[] leaderboardNames;
	public UIText titleText;
	public Score[] scoreEntries;
	public Stat[] stats;
	public Renderer loadingRenderer;
	public Transform signInToGameCenter;
	public Transform signInToOK;
	public Texture2D friendIcon;
	public Color playerColor;

	/// <summary>
	/// Stored under lastScoreboardType so the screen reopens on the same view.
	/// </summary>
	private ScoreboardType currentType;
	private Dictionary<string, List<LocalScore> > topLocalScorersDict;
	private Dictionary<string, List<GlobalScore>> topScorersDict;
	
	private static Scoreboard s_Instance = null;
	public static Scoreboard i
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Scoreboard)) as Scoreboard;
				if (s_Instance == null) Debug.Log("Error: There needs to be exactly one Scoreboard in the scene.");
			}
			return s_Instance;
		}
	}
	
	public override void Awake () {
		base.Awake();
		
		// Cast straight from the stored int, with 0 passed as the default.
		currentType = (ScoreboardType) PlayerPrefsx.GetIntSimple("lastScoreboardType", 0);
	}
	
	public override void OnEnable () {
		s_Instance = this;
		
		// Both caches are rebuilt on every enable, so scores fetched before a disable are dropped.
		// Subscribing here pairs with the unsubscribe in OnDisable.
		topLocalScorersDict = new Dictionary<string, List<LocalScore> >();
		topScorersDict = new Dictionary<string, List<GlobalScore>>();
		PlayServicesHighScoreManager.scoresUpdated += scoresUpdated;
	}
	
	public override void OnDisable () {
		s_Instance = null;
		PlayServicesHighScoreManager.scoresUpdated -= scoresUpdated;
	}
	
	public override void Show()
	{
		base.Show();
		
		List<string> IDs = new List<string>();
		// Each name must resolve to a leaderboard, and its Android ID is what the update request
		// sends.
		foreach(string name in leaderboardNames)
		{
			Leaderboard board = LeaderboardManager.i.GetLeaderboard(name);
			IDs.Add(board.androidID);
		}
		PlayServicesHighScoreManager.i.UpdateScores(IDs.ToArray());
		
		
		// Names with no local scores keep whatever cache entry they already had.
		foreach(string name in leaderboardNames)
		{
			if(LocalHighScoreManager.i.LocalScoresDict.ContainsKey(name))
			{
				topLocalScorersDict[name] = LocalHighScoreManager.i.LocalScoresDict[name];
			}
		}
		SetType(currentType);
	}
	
	
	public override void Hide()
	{
		base.Hide();
		for(int i = 0; i < scoreEntries.Length; i++)
		{
			scoreEntries[i].score.GetComponent<Renderer>().enabled = false;
			scoreEntries[i].playerName.GetComponent<Renderer>().enabled = false;
			scoreEntries[i].editableText.Editable = false;
			scoreEntries[i].icon.enabled = false;
		}
		for(int i = 0; i < stats.Length; i++)
		{
			stats[i].score.GetComponent<Renderer>().enabled = false;
			stats[i].label.GetComponent<Renderer>().enabled = false;
		}
		
		loadingRenderer.enabled = false;
		Utilityx.SetVisibility(signInToGameCenter, false);
		Utilityx.SetVisibility(signInToOK, false);
	}
	
	//Private Methods
	void PreviousTypePressed()
	{
		// Steps currentType back by one, passing the ScoreboardType name count to Mathfx.Repeat to
		// keep the result in range.
		SetType((ScoreboardType) Mathfx.Repeat((int)currentType - 1, Enum.GetNames(typeof(ScoreboardType)).Length));
		
		SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.altClickClip, 1.0f, 1.0f);
	}
	
	void NextTypePressed()
	{
		SetType((ScoreboardType) Mathfx.Repeat((int)currentType + 1, Enum.GetNames(typeof(ScoreboardType)).Length));
		
		SingletonScript<AudioManager>.i.PlayClip(SingletonScript<UIManager>.i.altClickClip, 1.0f, 1.0f);
	}
	
	public void SetType(ScoreboardType type)
	{
		currentType = type;
		PlayerPrefsx.SetIntSimple("lastScoreboardType", (int)currentType);
		for(int i = 0; i < scoreEntries.Length; i++)
		{
			scoreEntries[i].score.GetComponent<Renderer>().enabled = false;
			scoreEntries[i].playerName.GetComponent<Renderer>().enabled = false;
			scoreEntries[i].editableText.Editable = false;
			scoreEntries[i].icon.enabled = false;
		}
		for(int i = 0; i < stats.Length; i++)
		{
			stats[i].score.GetComponent<Renderer>().enabled = false;
			stats[i].label.GetComponent<Renderer>().enabled = false;
		}
		
		loadingRenderer.enabled = false;
		Utilityx.SetVisibility(signInToGameCenter, false);
		Utilityx.SetVisibility(signInToOK, false);
		
		switch(currentType)
		{
			case ScoreboardType.MainLeaderboard:
			{
				// leaderboardNames needs at least two entries: index 0 is used for Arcade and
				// index 1 for every other game type.
				string name = GameManager.i.GameType == GameType.Arcade ? leaderboardNames[0] : leaderboardNames[1];
				titleText.Text = (GameManager.i.GameType == GameType.Arcade ? "Arcade All Time" : "Fugitive All Time");
				
				UpdateScoresUI(name);
			}break;
			case ScoreboardType.Stats:
			{
				titleText.Text = "Road Stats";
				
				for(int i = 0; i < stats.Length; i++)
				{
					stats[i].score.GetComponent<Renderer>().enabled = true;
					stats[i].label.GetComponent<Renderer>().enabled = true;
				}
			}break;
			case ScoreboardType.LocalLeaderboard:
			{
				string name = GameManager.i.GameType == GameType.Arcade ? leaderboardNames[0] : leaderboardNames[1];
				titleText.Text = "Local Scores";
				// Rows beyond the cached list stay hidden from the reset above.
				if(topLocalScorersDict != null && topLocalScorersDict.ContainsKey(name))
				{
					for(int i = 0; i < scoreEntries.Length; i++)
					{	
						if(i < topLocalScorersDict[name].Count)
						{
							LocalScore localScore = topLocalScorersDict[name][i];
							// A row that matches the most recent score on both score and metadata
							// is tinted with playerColor and made editable so the player can name
							// it. Other rows are white and locked.
							if(localScore.score == LocalHighScoreManager.i.MostRecentScore.score && localScore.metadata == LocalHighScoreManager.i.MostRecentScore.metadata)
							{
								Color personalColor = this.playerColor;
								scoreEntries[i].score.GetComponent<Renderer>().material.color = personalColor;
								scoreEntries[i].playerName.GetComponent<Renderer>().material.color = personalColor;
								scoreEntries[i].editableText.Editable = true;
							}
							else
							{
								Color personalColor = Color.white;
								scoreEntries[i].score.GetComponent<Renderer>().material.color = personalColor;
								scoreEntries[i].playerName.GetComponent<Renderer>().material.color = personalColor;
								scoreEntries[i].editableText.Editable = false;
							}
							scoreEntries[i].score.GetComponent<Renderer>().enabled = true;
							scoreEntries[i].playerName.GetComponent<Renderer>().enabled = true;
							scoreEntries[i].icon.enabled = true;
							
							scoreEntries[i].playerName.Text = localScore.name;
							scoreEntries[i].score.Text = localScore.score.ToString("n0");
							// Metadata holds a character ID. Null or empty metadata falls back to
							// 1000, and non-numeric text makes int.Parse throw.
							int characterId = (localScore.metadata != null && localScore.metadata != string.Empty) ? int.Parse(localScore.metadata) : 1000;
							Texture2D tex = CharacterManager.i.IconTexture(characterId);
							scoreEntries[i].icon.material.mainTexture = tex;
						}
					}
				}
			}break;
		}
	}
	
	void UpdateScoresUI(string name)
	{
		// With cached online scores, rows are filled in order. Otherwise the screen shows a
		// loading marker when signed in, or the sign-in prompt when not.
		if(topScorersDict != null && topScorersDict.ContainsKey(name) && topScorersDict[name] != null)
		{
			for(int i = 0; i < scoreEntries.Length; i++)
			{
				bool shouldEnable = true;
				if(i >= topScorersDict[name].Count)
					shouldEnable = false;
				
				scoreEntries[i].score.GetComponent<Renderer>().enabled = shouldEnable;
				scoreEntries[i].playerName.GetComponent<Renderer>().enabled = shouldEnable;	
				scoreEntries[i].icon.enabled = shouldEnable;
				
				// Stopping at the first missing score is enough, because SetType has already
				// hidden every row.
				if(!shouldEnable)
					break;
				
				GlobalScore topScore = topScorersDict[name][i];
				string localPlayerID = Prime31.PlayGameServices.getLocalPlayerInfo().playerId;
				// The local player's row gets playerColor and the selected character's icon; other
				// players get white text and friendIcon.
				if(topScore.playerId != localPlayerID)
				{
					Color personalColor = Color.white;
					scoreEntries[i].score.GetComponent<Renderer>().material.color = personalColor;
					scoreEntries[i].playerName.GetComponent<Renderer>().material.color = personalColor;
					scoreEntries[i].icon.material.mainTexture = friendIcon;
				}
				else
				{
					Color personalColor = this.playerColor;
					scoreEntries[i].score.GetComponent<Renderer>().material.color = personalColor;
					scoreEntries[i].playerName.GetComponent<Renderer>().material.color = personalColor;
					scoreEntries[i].icon.material.mainTexture = CharacterManager.i.IconTexture(CharacterManager.i.SelectedCharacterID);
				}
				
				// Aliases longer than 15 characters go through Stringx.LimitString with a limit of
				// 15.
				if(topScore.alias.Length <= 15)
				{
					scoreEntries[i].playerName.Text = topScore.alias;
				}
				else
				{
					scoreEntries[i].playerName.Text = Stringx.LimitString(topScore.alias, 15);
				}
				scoreEntries[i].score.Text = topScore.score.ToString("n0");
			}
			Utilityx.SetVisibility(signInToGameCenter, false);
			loadingRenderer.enabled = false;
			Utilityx.SetVisibility(signInToOK, false);
		}
		else
		{
			if(MultiplayerManager.i.SignedIn)
			{
				loadingRenderer.enabled = true;
			}
			else
			{
				Utilityx.SetVisibility(signInToOK, true);
			}
		}
	}
	
	public void SetStats(int distanceTraveled, int accidents)
	{
		// Expects at least two stats: index 0 for distance and index 1 for accidents, both with
		// digit grouping.
		stats[0].score.Text = distanceTraveled.ToString("n0");
		stats[1].score.Text = accidents.ToString("n0");
	}
	
	void ScoreNameEdited (string nameEntered)
	{
		// Renames the most recent score, then recopies the local lists into the cache; the view is
		// not redrawn here.
		LocalHighScoreManager.i.UpdateScoreName(nameEntered, 
			LocalHighScoreManager.i.MostRecentScore.score, 
		  	LocalHighScoreManager.i.MostRecentScoreLeaderboard
		);
			
		foreach(string name in leaderboardNames)
		{
			if(LocalHighScoreManager.i.LocalScoresDict.ContainsKey(name))
			{
				topLocalScorersDict[name] = LocalHighScoreManager.i.LocalScoresDict[name];
			}
		}
	}
	
	private void scoresUpdated()
	{
		Debug.Log("Scores updated");
		foreach(string name in leaderboardNames)
		{
			Leaderboard board = LeaderboardManager.i.GetLeaderboard(name);
			// Asks for 3 scorers per board by Android ID, replacing any earlier entry for that
			// name.
			topScorersDict[name] = PlayServicesHighScoreManager.i.AllScorersAsGlobalScores(board.androidID, 3);
		}
		// Redraws only while the screen is visible; otherwise the cache waits for the next Show.
		if(Visible)
			SetType(currentType);
	}
	
}
