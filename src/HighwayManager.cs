/*
 * Tracks which highway is selected and which are unlocked, persisting both through PlayerPrefsx.
 * Awake reads the saved selection and the unlocked list. SetHighway loads a highway's prefab from
 * Resources and notifies listeners, but saves the choice only when that highway is unlocked, so a
 * locked one can be shown and Revert then restores the saved one. UnlockHighway rewrites the saved
 * list and rebuilds the cached array that IsUnlocked searches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HighwayManager : SingletonScript<HighwayManager>
{
    private int currentHighway;
    private Highway currentHighwayPrefab;

    private int[] unlockedHighways;

    public int defaultHighway = 1001;

    public int debugForceHighway = -1;

    public static event Action<int> highwayChangedEvent;

    public int CurrentHighway { get { return currentHighway; } }
    public Highway CurrentHighwayPrefab { get { return currentHighwayPrefab; } }

    private Dictionary<int, Highway> highwayPrefabDict = new Dictionary<int, Highway>();

    void Awake() {
        currentHighway = PlayerPrefsx.GetInt("Highway", defaultHighway);
        // The resource path is built from the id, so 1001 gives "Highways/Highway (1001)".
        currentHighwayPrefab = Resources.Load("Highways/Highway (" + currentHighway + ")", typeof(Highway)) as Highway;
        unlockedHighways = GetUnlocked();
    }

    /// <summary>
    /// Ids 1000 and 1001 are always unlocked and come first, followed by the saved ids.
    /// </summary>
    int[] GetUnlocked() {
        int[] curUnlocked = PlayerPrefsx.GetIntArray("UnlockedHighways");
        List<int> saveUnlocked = new List<int>();
        saveUnlocked.Add(1000);
        saveUnlocked.Add(1001);
        foreach (int i in curUnlocked) {
            saveUnlocked.Add(i);
        }

        return saveUnlocked.ToArray();
    } 

    public void SetHighway(int hw) {
        currentHighwayPrefab = Resources.Load("Highways/Highway (" + hw + ")", typeof(Highway)) as Highway;
        Resources.UnloadUnusedAssets();

        // A locked id still changes the loaded prefab and raises the event, but is not stored as
        // current.
        if (IsUnlocked(hw)) {
            currentHighway = hw;
            PlayerPrefsx.SetInt("Highway", currentHighway);
        }

        if (highwayChangedEvent != null)
            highwayChangedEvent(hw);
    }

    public void UnlockHighway(int highwayID) {
        int[] curUnlocked = PlayerPrefsx.GetIntArray("UnlockedHighways");
        List<int> saveUnlocked = new List<int>(curUnlocked);
        if (!saveUnlocked.Contains(highwayID)) {
            saveUnlocked.Add(highwayID);
        }
        // Rewrites the whole saved array, then refreshes the cache so IsUnlocked sees the new id
        // at once.
        PlayerPrefsx.SetIntArray("UnlockedHighways", saveUnlocked.ToArray());
        unlockedHighways = GetUnlocked();
    }

    public void Revert() {
        SetHighway(currentHighway);
    }

    public bool IsUnlocked(int highwayID) {
        List<int> unlocked = new List<int>();
        foreach (int i in unlockedHighways) {
            unlocked.Add(i);
        }

        return (unlocked.Contains(highwayID));
    }

    public bool CanAfford(Highway h){
        // Returns true when the gas caps exactly equal the cost too.
        return (CharacterManager.i.GasCaps >= h.cost);
    }

}
