/*
 * Plays the title music, or a track chosen for a character, on the attached AudioSource, and keeps
 * a mute flag saved in PlayerPrefsx.
 */
using UnityEngine;

[System.Serializable]
public class CharacterTrack {
	public int characterID = 1000;
	public AudioClip musicTrack;
}

public class MusicManager : SingletonScript<MusicManager>
{
	public AudioClip titleClip;
	public CharacterTrack[] tracks;

	CharacterTrack currentTrack;

	AudioSource source;
	
	// Don't want this to detract from bitmask
	public bool Muted
	{
		get { return muted; }
		// The setter ignores the value it is given and toggles, so setting true on a muted manager
		// unmutes it; the new state is saved at once.
		set { muted = !muted; PlayerPrefsx.SetIntSimple("MuteMusic", muted ? 1 : 0); }
	}
	bool muted;
	
	void Awake()
	{
		muted = PlayerPrefsx.GetIntSimple("MuteMusic", 0) == 1;
		
		source = GetComponent<AudioSource>();
	}
	
	CharacterTrack TrackForID(int id)
	{
		foreach (CharacterTrack ct in tracks) {
			if (ct.characterID == id)
				return ct;
		}
		return null;
	}
	
	public void PlayTitleMusic()
	{
		// Muting only blocks new playback; a clip already playing keeps playing.
		if (muted) return;
		currentTrack = null;
		source.clip = titleClip;
		source.Play();
	}

	public void PlayMusic()
	{
		if (muted) return;
		// The track is picked once and reused until PlayTitleMusic clears it or SetTrack replaces
		// it; if no track matches the character, currentTrack stays null and the next line throws.
		if (currentTrack == null) {
			currentTrack = TrackForID(SingletonScript<CharacterManager>.i.SelectedCharacterID);
		}
		source.clip = currentTrack.musicTrack;
		source.Play();
	}
	
	public void StopMusic()
	{
		// Stopping also resets volume and pitch, undoing SetVolume and SetPitch.
		source.Stop();
		source.volume = 1.0f;
		source.pitch = 1.0f;
	}
	
	public void SetPitch(float p)
	{
		source.pitch = p;
	}
	public void SetVolume(float v)
	{
		source.volume = v;
	}
	
	public void SetTrack(int charID)
	{
		currentTrack = TrackForID(charID);
	}
}
