/*
 * Tracks the character roster, which characters are unlocked and selected, the saved skin index of
 * each character, and the gas-cap currency, and saves each through PlayerPrefsx keys. Awake
 * restores the selection and cap balance, builds the unlocked list, and falls back to the first
 * default character. Every id lookup goes through the linear CharacterFromID search. Unlocking
 * spends caps, rewrites the saved id array and rebuilds the unlocked list that SetCharacter and
 * CharacterIsUnlocked check. Textures and ragdolls load lazily from Resources into dictionaries
 * until ClearUnusedCache empties them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterManager : SingletonScript<CharacterManager>
{
	/// <summary>
	/// A named group of character ids set in the inspector; GetCharacterCategoryDict uses it to
	/// sort the roster into buckets.
	/// </summary>
	[System.Serializable]
	public class Category
	{
		public string name;
		public int[] ids;
	}

	public Character[] characters = null;
	/// <summary>
	/// Loaded in Awake and written back on every change by GiveGasCaps and SpendCaps.
	/// </summary>
	int gasCaps = 0;
	public int GasCaps {
		get { return gasCaps; }
	}

	public Category[] categories;
	public Category[] Categories {
		get { return categories; }
	}

	public int[] defaultCharacters;
	public EndGameMotorcycle[] endGameCharacters;

	/// <summary>
	/// Rebuilt from the defaults plus the saved ids in Awake and after each UnlockCharacter;
	/// CharacterIsUnlocked reads only this array.
	/// </summary>
	Character[] unlockedCharacters;
	public Character[] UnlockedCharacters {
		get { return unlockedCharacters; }
	}

	int selectedCharacterID;
	Character selectedCharacter;
	public Character SelectedCharacter {
		get { return selectedCharacter; }
	}

	public int playsThisSession = 0;

	/// <summary>
	/// Bike and body lookups share this dictionary under the bare texture name, so two textures
	/// with the same name share one entry, loaded from whichever folder was asked first.
	/// </summary>
	Dictionary<string, Texture2D> textureDict = new Dictionary<string, Texture2D>();
	Dictionary<int, Motorcycle> motorcyclePrefabDict = new Dictionary<int, Motorcycle>();
	Dictionary<int, Ragdoll> ragdollPrefabDict = new Dictionary<int, Ragdoll>();

	public int CharacterCount
	{
		get { return characters.Length; }
	}

	void Awake()
	{
		// 1000 is used when no id is saved; an id missing from the roster is handled just below.
		selectedCharacterID = PlayerPrefsx.GetInt("SelectedCharacterID", 1000);
		gasCaps = PlayerPrefsx.GetInt("GasCaps", 0);
		selectedCharacter = CharacterFromID(selectedCharacterID);
		unlockedCharacters = GetUnlockedCharacters();
		if (selectedCharacter == null) {
			Debug.Log("Couldn't find character with ID: " + selectedCharacterID + " defaulting");
			// Throws if defaultCharacters is empty; the fallback is not written back to prefs, so
			// the saved SelectedCharacterID still holds the missing ID.
			selectedCharacterID = defaultCharacters[0];
			selectedCharacter = CharacterFromID(selectedCharacterID);
		}
		
		Debug.Log("Using character: " + selectedCharacterID);
	}

	/// <summary>
	/// Defaults come first in their declared order, then the saved unlocks; ids not in the roster
	/// are dropped and repeats skipped, e.g. defaults {1000} with saved {1000,1002} gives
	/// [1000,1002].
	/// </summary>
	Character[] GetUnlockedCharacters()
	{
		int[] unlockedCharacterArray = PlayerPrefsx.GetIntArray("UnlockedCharacters");
		List<Character> unlockedChars = new List<Character>();
		foreach (int id in defaultCharacters) {
			var character = CharacterFromID(id);
			if (character != null)
				unlockedChars.Add(character);
		}
		foreach (int id in unlockedCharacterArray) {
			var character = CharacterFromID(id);
			if (character != null && !unlockedChars.Contains(CharacterFromID(id)))
				unlockedChars.Add(character);
		}
		return unlockedChars.ToArray();
	}

	/// <summary>
	/// Returns false and changes nothing for a locked or unknown id; otherwise it saves the id and
	/// caches the Character before VOManager is refreshed.
	/// </summary>
	public bool SetCharacter(int id)
	{
		if (!CharacterIsUnlocked(id))
			return false;
		PlayerPrefsx.SetInt("SelectedCharacterID", id);
		selectedCharacterID = id;
		selectedCharacter = CharacterFromID(id);
		// update vo
		SingletonScript<VOManager>.i.SetCharacter();
		return true;
	}

	/// <summary>
	/// Returns null for an unmatched id. NextBodyTexture, NextBikeTexture, CanAffordCharacter and
	/// UnlockCharacter read fields of the result without a null check, so an unknown id throws
	/// there.
	/// </summary>
	public Character CharacterFromID(int id)
	{
		foreach (Character c in characters) {
			if (c.id == id)
				return c;
		}
		Debugx.Log("Didn't find character with id: " + id);
		return null;
	}

	public int NextBodyTexture(int characterID)
	{
		Character c = CharacterFromID(characterID);
		// The key "BodyTexture-<id>" is the one GetBodyIndex reads, so the advanced index is what
		// the next player setup applies.
		int currentIndex = PlayerPrefsx.GetIntSimple("BodyTexture-" + characterID, 0);
		int newIndex = Mathfx.Repeat(currentIndex+1, c.bodyTextures.Length);
		PlayerPrefsx.SetIntSimple("BodyTexture-" + characterID, newIndex);
		return newIndex;
	}

	public int NextBikeTexture(int characterID)
	{
		Character c = CharacterFromID(characterID);
		int currentIndex = PlayerPrefsx.GetIntSimple("BikeTexture-" + characterID, 0);
		int newIndex = Mathfx.Repeat(currentIndex+1, c.bikeTextures.Length);
		PlayerPrefsx.SetIntSimple("BikeTexture-" + characterID, newIndex);
		return newIndex;
	}
		
	/// <summary>
	/// Falls back to the first end-game entry when no characterID matches, so it does not return
	/// null, but it throws if endGameCharacters is empty.
	/// </summary>
	public EndGameMotorcycle EndGameMotoPrefab(int characterID)
	{
		foreach (EndGameMotorcycle endGameMoto in endGameCharacters) {
			if (endGameMoto.characterID == characterID)
				return endGameMoto;
		}
		Debug.Log("Couldn't find character with id: " + characterID);
		return endGameCharacters[0];
	}

	public int SelectedCharacterID
	{
		get { return selectedCharacterID; }
	}

	public Character GetRandomCharacter()
	{
		// Picks from the whole roster, locked or not; the int overload of Random.Range excludes
		// its upper bound, so every index is valid.
		return characters[ Random.Range(0, characters.Length) ];
	}

	public ulong ProfileBitMask()
	{
		// The mask is only the selected id widened to ulong, e.g. 1000 gives 1000.
		ulong mask = (ulong)selectedCharacterID;
		return mask;
	}

	public int GetBodyIndex(int characterID)
	{
		// Returns 0 when nothing is stored; the index is not checked against the texture count
		// here, and BodyTexture returns null for one that is too large.
		int bodyIndex = PlayerPrefsx.GetIntSimple("BodyTexture-" + characterID, 0);
		return bodyIndex;
	}

	public int GetBikeIndex(int characterID)
	{
		int bikeIndex = PlayerPrefsx.GetIntSimple("BikeTexture-" + characterID, 0);
		return bikeIndex;
	}

	public Motorcycle PlayerMotorcyclePrefab() {
		return CharacterPrefab(selectedCharacterID);
	}

	public Motorcycle OpponentMotorcyclePrefab() {
		// The opponent id comes from MultiplayerManager; an id not in the roster makes
		// CharacterPrefab log and return null.
		return CharacterPrefab(SingletonScript<MultiplayerManager>.i.OpponentCharacterID);
	}

	public Dictionary<string, List<Character>> GetCharacterCategoryDict()
	{
		// Each category lists matching characters in roster order, not in the order of its ids;
		// ids not in the roster are skipped, and a repeated category name overwrites the earlier
		// list.
		Dictionary<string, List<Character>> cats = new Dictionary<string, List<Character>>();
		foreach (Category cat in categories) {
			List<int> ids = new List<int>(cat.ids);
			List<Character> chars = new List<Character>();
			foreach (Character c in characters) {
				if (ids.Contains(c.id))
					chars.Add(c);
			}
			cats[cat.name] = chars;
		}
		return cats;
	}

	public Motorcycle CharacterPrefab(int id) {
		var character = CharacterFromID(id);
		if (character == null) {
			Debug.Log("Can't find character prefab with ID: " + id);
			return null;
		}
		return character.prefab;
	}
	
	public Ragdoll CharacterRagdoll(int id) {
		// The result is cached even when Resources.Load finds no "Ragdoll <id>" asset, so a
		// missing asset stays null without a retry until ClearUnusedCache.
		if (ragdollPrefabDict.ContainsKey(id)) {
			return ragdollPrefabDict[id];
		}
		ragdollPrefabDict[id] = Resources.Load("Characters/Ragdolls/Ragdoll " + id, typeof(Ragdoll)) as Ragdoll;
		return ragdollPrefabDict[id];
	}

	public Texture2D BikeTexture(int charID, int textureIndex)
	{
		Character character = CharacterFromID(charID);
		if (character == null) {
			Debug.Log("BikeTex Can't find character with ID: " + charID);
			return null;
		}
		// An index at or past the texture count logs and returns null, e.g. index 3 when there are
		// 3 bike textures.
		if (textureIndex >= character.bikeTextures.Length) {
			Debug.Log("textureIndex: " + textureIndex + " is >= then: " + character.bikeTextures.Length);
			return null;
		}
		return BikeTextureForName(character.bikeTextures[textureIndex]);
	}

	public Texture2D BodyTexture(int charID, int textureIndex)
	{
		Character character = CharacterFromID(charID);
		if (character == null) {
			Debug.Log("BodyTex Can't find character with ID: " + charID);
			return null;
		}
		if (textureIndex >= character.bodyTextures.Length) {
			Debug.Log("textureIndex: " + textureIndex + " is >= then: " + character.bodyTextures.Length);
			return null;
		}
		return BodyTextureForName(character.bodyTextures[textureIndex]);
	}

	public Texture2D IconTexture(int charID)
	{
		Character character = CharacterFromID(charID);
		if (character == null) {
			Debug.Log("Icon Can't find character with ID: " + charID);
			return null;
		}
		return character.iconTexture;
	}

	/// <summary>
	/// Bike skins load from Characters/Skins and body outfits from Characters/Outfits, but both are
	/// cached under the bare name in textureDict.
	/// </summary>
	Texture2D BikeTextureForName(string name)
	{
		if (textureDict.ContainsKey(name)) {
			return textureDict[name];
		}
		textureDict[name] = Resources.Load("Characters/Skins/" + name, typeof(Texture2D)) as Texture2D;
		return textureDict[name];
	}

	Texture2D BodyTextureForName(string name)
	{
		if (textureDict.ContainsKey(name)) {
			return textureDict[name];
		}
		textureDict[name] = Resources.Load("Characters/Outfits/" + name, typeof(Texture2D)) as Texture2D;
		return textureDict[name];
	}

	public bool CharacterIsUnlocked(int characterID)
	{
		// Compares Character references; an unknown id gives null, which GetUnlockedCharacters
		// never adds, so the result is false.
		bool isUnlocked = (new List<Character>(unlockedCharacters)).Contains(CharacterFromID(characterID));
		return isUnlocked;
	}

	public bool CanAffordCharacter(int characterID)
	{
		Character c = CharacterFromID(characterID);
		// An equal balance is enough, e.g. 100 caps cover a cost of 100.
		return (gasCaps >= c.cost);
	}

	public void UnlockCharacter(int id)
	{
		// Charging depends only on the saved id array: an id already in it costs nothing, and any
		// other id, a default character included, is charged its cost. Affordability is not
		// checked here, and SpendCaps subtracts even past zero.
		int[] unlockedCharacterArray = PlayerPrefsx.GetIntArray("UnlockedCharacters");
		List<int> unlockedIDs = new List<int>(unlockedCharacterArray);
		if (!unlockedIDs.Contains(id)) {
			Character c = CharacterFromID(id);
			SpendCaps(c.cost);
			unlockedIDs.Add(id);
		}
		// The array is saved even when unchanged, then unlockedCharacters is rebuilt so
		// CharacterIsUnlocked sees the new id.
		PlayerPrefsx.SetIntArray("UnlockedCharacters", unlockedIDs.ToArray());
		unlockedCharacters = GetUnlockedCharacters();
	}

// ====================================================================================================================
#region GAS CAP STUFF
	// ====================================================================================================================
	public void GiveGasCaps(int caps)
	{
		// Both cap methods write the new balance at once and check neither the sign nor the range
		// of the amount.
		gasCaps += caps;
		PlayerPrefsx.SetInt("GasCaps", gasCaps);
	}
	
	public void SpendCaps(int caps)
	{
		gasCaps -= caps;
		PlayerPrefsx.SetInt("GasCaps", gasCaps);
	}
#endregion

// ====================================================================================================================
	
	public void ClearUnusedCache()
	{
		// Only references are dropped; the next texture or ragdoll request loads again through
		// Resources.Load.
		textureDict.Clear();
		motorcyclePrefabDict.Clear();
		ragdollPrefabDict.Clear();
	}
}
