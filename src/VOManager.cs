/*
 * Plays a character's voice lines. VOForCharacter loads each character's CharacterVO from
 * Resources on first request and caches it by ID, and Play picks a random clip of the requested
 * kind from that bank and passes it to AudioManager. Awake creates the cache before Start preloads
 * the selected character. RemoveCharacterVO drops an entry, so the next request loads it again.
 */
using System.Collections.Generic;
using UnityEngine;
public class VOManager : SingletonScript<VOManager> {
	public enum Type {
		CloseCall,
		Crashed,
		Gibberish,
		LevelStart,
		MenuIdle,
		MenuIdleFunny,
		PlayAgain,
		MenuLetsRide,
		MenuCustomize
	};
	
	/// <summary>
	/// Keyed by character ID; it holds whatever Resources.Load returned, including null.
	/// </summary>
	private Dictionary<int,CharacterVO> characterVO;
	
	private void Awake()
	{
		characterVO = new Dictionary<int, CharacterVO>();
	}
	
	private void Start()
	{
		SetCharacter();
	}
	
	public void SetCharacter()
	{
		VOForCharacter(SingletonScript<CharacterManager>.i.SelectedCharacterID);
	}
	
	public CharacterVO VOForCharacter(int characterID)
	{
		if(characterVO == null){
			return null;
		}
		if(characterVO.ContainsKey(characterID)){
			return characterVO[characterID];
		}
		// The path is Characters/Audio/ followed by the ID. A failed load is cached as null, so
		// Play returns null for that character until RemoveCharacterVO clears the entry.
		CharacterVO vo = Resources.Load("Characters/Audio/" + characterID, typeof(CharacterVO)) as CharacterVO;
		characterVO[characterID] = vo;
		Debugx.Log("Loaded audio " + vo);
		return vo;
	}
	
	public void RemoveCharacterVO(int characterID)
	{
		if(characterVO.ContainsKey(characterID)){
			characterVO.Remove(characterID);
		}
	}
	
	public AudioSource Play(Type type)
	{
		// Uses the currently selected character's bank.
		return Play(type,VOForCharacter(SingletonScript<CharacterManager>.i.SelectedCharacterID));
	}
	
	public AudioSource Play(Type type, CharacterVO voBank)
	{
		if(voBank == null){
			return null;
		}
		
		AudioClip clip = null;
		float volume = 0.8f;
		// The bank with id 1100 plays at full volume; every other bank plays at 0.8.
		if(voBank.id == 1100){
			volume = 1.0f;
		}
				
		switch(type){
		case Type.CloseCall:
			// Integer Random.Range excludes the max, so the index runs from 0 to Length - 1.
			clip = voBank.closeCallCrumbs[UnityEngine.Random.Range(0, voBank.closeCallCrumbs.Length)];
			break;
		case Type.Crashed:
			clip = voBank.crashedCrumbs[UnityEngine.Random.Range(0, voBank.crashedCrumbs.Length)];
			break;
		case Type.Gibberish:
			// Gibberish falls back to crash lines when a bank has none, and MenuLetsRide falls
			// back to close-call lines in the same way.
			if(voBank.gibberishCrumbs.Length > 0){
				clip = voBank.gibberishCrumbs[UnityEngine.Random.Range(0, voBank.gibberishCrumbs.Length)];
			} else {
				clip = voBank.crashedCrumbs[UnityEngine.Random.Range(0, voBank.crashedCrumbs.Length)];
			}
			break;
		case Type.LevelStart:
			clip = voBank.levelStartCrumbs[UnityEngine.Random.Range(0, voBank.levelStartCrumbs.Length)];
			break;
		case Type.MenuIdle:
			clip = voBank.menuIdleCrumbs[UnityEngine.Random.Range(0, voBank.menuIdleCrumbs.Length)];
			break;
		case Type.MenuIdleFunny:
			clip = voBank.menuIdleFunnyCrumbs[UnityEngine.Random.Range(0, voBank.menuIdleFunnyCrumbs.Length)];
			break;
		case Type.PlayAgain:
			clip = voBank.playAgainCrumbs[UnityEngine.Random.Range(0, voBank.playAgainCrumbs.Length)];
			break;
		case Type.MenuLetsRide:
			if(voBank.letsRideCrumbs.Length > 0){
				clip = voBank.letsRideCrumbs[UnityEngine.Random.Range(0, voBank.letsRideCrumbs.Length)];
			} else {
				clip = voBank.closeCallCrumbs[UnityEngine.Random.Range(0, voBank.closeCallCrumbs.Length)];
			}
			break;
		case Type.MenuCustomize:
			// Customize lines are drawn from the close-call set.
			clip = voBank.closeCallCrumbs[UnityEngine.Random.Range(0, voBank.closeCallCrumbs.Length)];
			break;
		}
		// Returns the AudioSource of the clip that AudioManager started.
		return SingletonScript<AudioManager>.i.PlayClip(clip, volume, 1).AudioSource;
	}
}
