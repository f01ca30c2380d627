/*
 * Runs a single-player mission ladder. The saved level picks an entry in missions, newGameEvent
 * loads it at the start of each game, and LogEvent checks reported scores against its target. A
 * completion raises and saves the level, wraps past the end to loopStartingOnMissionNum, and shows
 * the ChallengesUI notice once per game. Multiplayer games clear the mission, so LogEvent ignores
 * everything in them.
 */
using UnityEngine;

[System.Serializable]
public class Mission
{
	public int id = -1;
	public string objectiveType;
	public int targetScore;
	public string description;
	public int reward;


	public Mission(int i, string e, int amount, string d, int r)
	{
		id = i;
		objectiveType = e;
		targetScore = amount;
		description = d;
		reward = r;
	}
}

public class MissionManager : SingletonScript<MissionManager>
{
	public Mission[] missions;

	public int loopStartingOnMissionNum = 15;

	int currentLevel = 0;
	public int CurrentLevel {
		get { return currentLevel; }
	}

	/// <summary>
	/// Running total for objectives that accumulate; it is reset when a mission completes, or when
	/// a new game starts with a mission already set.
	/// </summary>
	int currentMetadata = 0;

	bool completedMission = false;
	public bool CompletedMission {
		get { return completedMission; }
	}



	/// <summary>
	/// Set in newGameEvent to true for the game after a completion or on the first run.
	/// </summary>
	bool shouldShow = false;
	public bool ShouldShow {
		get { return shouldShow; }
	}
	
	Mission currentMission;
	public Mission CurrentMission {
		get	{ return currentMission; }
	}

	public int debugForceMission = -1;
	
	void OnEnable()
	{
		GameManager.newGameEvent += newGameEvent;
	}
	void OnDisable()
	{
		GameManager.newGameEvent -= newGameEvent;
	}

	void Awake() {
		// Levels are 1-based; GetCurrentMission uses level minus one as the index.
		currentLevel = PlayerPrefsx.GetInt("CurrentLevel", 1);
	}

	void newGameEvent(bool firstRun)
	{
		if (SingletonScript<GameManager>.i.MultiplayerGame) {
			currentMission = null;
			completedMission = false;
			return;
		}

		// The running total resets only when a mission was already set; after a multiplayer game,
		// or when no mission was found, it keeps its old value.
		if (currentMission != null)
		{
			currentMetadata = 0;
		}
		shouldShow = completedMission || firstRun;
		currentMission = GetCurrentMission();
		completedMission = false;
	}

	// Public event logging stuff
	public void LogEvent(string ach, int score, bool accumulateScore)
	{
		// check for current mission
		if (currentMission == null)
			return;

		// Only events of the current objective type count. With accumulateScore, scores add up
		// across calls, e.g. 3 then 4 reach a target of 7; otherwise a single score must reach the
		// target.
		if (ach != currentMission.objectiveType) {
			return;
		}

		if (accumulateScore) {
			// accumulate
			currentMetadata += score;
			if (currentMetadata >= currentMission.targetScore) {
				CompleteMission();
			}
		} else {
			if (score >= currentMission.targetScore) {
				CompleteMission();
			}
		}
	}

	public int GetPointsLeftForCurrentMission()
	{
		// -1 means no mission is active, which includes every multiplayer game.
		if (currentMission == null)
			return -1;
		return currentMission.targetScore - currentMetadata;
	}

	void CompleteMission()
	{
		// Repeated qualifying events in the same game cannot advance more than one level.
		if (completedMission)
			return;
		Debug.Log("Completed mission: " + currentMission.objectiveType);
		// advance count
		currentMetadata = 0;
		currentLevel++;

		// With 20 missions, level 21 wraps to 15, which selects missions[14].
		if (currentLevel > missions.Length) {
			currentLevel = loopStartingOnMissionNum;
		}
		PlayerPrefsx.SetInt("CurrentLevel", currentLevel);
		SingletonScript<ChallengesUI>.i.ShowCompleted();

		completedMission = true;
	}

	Mission GetCurrentMission()
	{
		int missionIndex = currentLevel - 1;
		// Past the end of the array this returns null, and LogEvent then ignores all events.
		if (missionIndex < missions.Length)
			return missions[missionIndex];
		Debug.Log("No missions found");
		return null;
	}
}
