// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener: nothing is heard, but a
// source plays its clip for the clip's length (real time times pitch, as Unity's mixer runs) unless
// it loops; playOnAwake starts it when its object is activated; disabling it stops it.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public sealed class AudioClip : Object
	{
		int sampleCount, channelCount, sampleRate;
		public float length { get { return sampleRate > 0 ? (float)sampleCount / sampleRate : 0f; } }
		public int samples { get { return sampleCount; } }
		public int channels { get { return channelCount; } }
		public int frequency { get { return sampleRate; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, sampleCount = lengthSamples, channelCount = channels, sampleRate = frequency };
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
		static AudioListener() { Runtime.ResetHooks += () => volume = 1f; }
	}

	public class AudioSource : Behaviour
	{
		AudioClip clipRef;
		float pitchValue = 1f, position, clock, oneShotEnd = float.NegativeInfinity;
		bool playing;
		bool wasOn;
		public float volume = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f;
		public bool loop, mute, playOnAwake = true;
		public AudioRolloffMode rolloffMode;

		internal override void OnAddedInternal() { wasOn = isActiveAndEnabled; Playback.Added(this); }
		internal override void OnCloned() { playing = false; position = 0f; oneShotEnd = float.NegativeInfinity; wasOn = false; }

		static float Now { get { return Time.unscaledTime; } }

		// Brings the play position up to now and notices activation and deactivation.
		void Sync()
		{
			Observe(false);
			if (playing && clipRef != null)
			{
				position += (Now - clock) * Mathf.Abs(pitchValue);
				float len = clipRef.length;
				if (position >= len)
				{
					if (loop && len > 0f) position %= len;
					else { playing = false; position = 0f; }
				}
			}
			clock = Now;
		}

		internal void Observe(bool sceneLoaded)
		{
			bool on = Alive(this) && isActiveAndEnabled;
			if (sceneLoaded) { wasOn = on; if (on && playOnAwake && !playing) Play(); return; }
			if (on == wasOn) return;
			wasOn = on;
			if (on) { if (playOnAwake) Play(); }
			else { playing = false; position = 0f; oneShotEnd = float.NegativeInfinity; }
		}

		// Changing the clip stops the one playing.
		public AudioClip clip
		{
			get { return clipRef; }
			set { if (clipRef == value) return; Sync(); clipRef = value; playing = false; position = 0f; }
		}
		public float pitch { get { return pitchValue; } set { Sync(); pitchValue = value; } }
		public float time { get { Sync(); return position; } set { Sync(); position = Mathf.Max(0f, value); } }
		public bool isPlaying { get { Sync(); return playing || Now < oneShotEnd; } }

		// Play restarts a playing clip; a stopped one starts from time (0 unless it was set).
		public void Play()
		{
			Sync();
			if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
			if (playing) position = 0f;
			playing = clipRef != null;
		}
		public void Stop() { Sync(); playing = false; position = 0f; oneShotEnd = float.NegativeInfinity; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Sync();
			if (clip == null || !isActiveAndEnabled || pitchValue == 0f) return;
			oneShotEnd = Mathf.Max(oneShotEnd, Now + clip.length / Mathf.Abs(pitchValue));
		}

		// A temporary object that plays the clip where it is told and goes when the clip ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			if (clip == null) return;
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.spatialBlend = 1f;
			source.Play();
			Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}
	}
}

namespace UnityEngine.StandIn
{
	// Unity starts AudioSources (playOnAwake) and Animations (playAutomatically) as their objects
	// are activated. The stand-in notices activation when they are used, at the start of each frame
	// and, for the components a scene load made, as the load ends. A component added to an object
	// that is already active counts as enabled at once, when it has no clip yet.
	internal static class Playback
	{
		static readonly List<Behaviour> loading = new List<Behaviour>();
		static Playback() { Runtime.ResetHooks += Hook; Hook(); }
		static void Hook()
		{
			loading.Clear();
			Runtime.Frame += Poll;
			Runtime.SceneLoaded += Loaded;
		}

		internal static void Added(Behaviour c) { loading.Add(c); }
		static void Poll()
		{
			loading.Clear();
			foreach (var a in Runtime.Components<AudioSource>()) a.Observe(false);
			foreach (var a in Runtime.Components<Animation>()) a.Observe(false);
		}
		static void Loaded(string scene)
		{
			foreach (var c in loading.ToArray())
				if (c is AudioSource a && a) a.Observe(true);
				else if (c is Animation n && n) n.Observe(true);
			loading.Clear();
		}
	}
}
