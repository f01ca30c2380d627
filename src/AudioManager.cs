using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays one-shot clips on a pool of AudioPlayer voices. A voice is free again once its
/// AudioPlayer has disabled itself at the end of its clip; when none is free a new one is made.
/// </summary>
public class AudioManager : SingletonScript<AudioManager>
{
	List<AudioPlayer> players = new List<AudioPlayer>();

	/// <summary>
	/// The voice follows the main camera, so the clip is heard at full volume wherever it moves.
	/// </summary>
	public AudioPlayer PlayClip(AudioClip clip, float volume, float pitch)
	{
		AudioPlayer player = FreePlayer();
		player.followCamera = Camera.main;
		if (Camera.main != null)
			player.transform.position = Camera.main.transform.position;
		return Play(player, clip, volume, pitch);
	}

	public AudioPlayer PlayClipAtPosition(AudioClip clip, Vector3 position, float volume, float pitch)
	{
		AudioPlayer player = FreePlayer();
		player.followCamera = null;
		player.transform.position = position;
		return Play(player, clip, volume, pitch);
	}

	AudioPlayer FreePlayer()
	{
		foreach (AudioPlayer p in players)
		{
			if (p != null && !p.enabled)
				return p;
		}
		GameObject voice = new GameObject("AudioPlayer");
		voice.transform.parent = transform;
		AudioPlayer player = voice.AddComponent<AudioPlayer>();
		players.Add(player);
		return player;
	}

	AudioPlayer Play(AudioPlayer player, AudioClip clip, float volume, float pitch)
	{
		// Enabling turns the voice's source back on; it disables itself when the clip has ended.
		player.enabled = true;
		player.AudioSource.clip = clip;
		player.AudioSource.volume = volume;
		player.AudioSource.pitch = pitch;
		player.AudioSource.Play();
		return player;
	}
}
