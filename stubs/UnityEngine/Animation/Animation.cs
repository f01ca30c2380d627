// Stand-in for UnityEngine's legacy Animation, AnimationState and AnimationClip, and the Animator:
// nothing moves, but each state keeps its settings and plays in game time until its clip's length
// has passed (looping and clamped states go on); the Animator keeps its parameters and layer weights.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

	public sealed class AnimationClip : Object
	{
		float clipLength;
		public WrapMode wrapMode;
		public AnimationClip() { }
		// Stand-in: the Host's placeholder clips have a length and no curves.
		public AnimationClip(string name, float length) { this.name = name; clipLength = length; }
		public float length { get { return clipLength; } }
	}

	public sealed class AnimationState
	{
		internal Animation owner;
		bool playing;
		float speedValue = 1f, timeValue;
		public readonly string name;
		public readonly AnimationClip clip;
		public float weight;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner; this.clip = clip; this.name = name; wrapMode = clip.wrapMode;
		}
		internal AnimationState CopyFor(Animation a) { var s = (AnimationState)MemberwiseClone(); s.owner = a; return s; }

		public float length { get { return clip.length; } }
		public bool enabled { get { owner.Sync(); return playing; } set { owner.Sync(); playing = value; } }
		public float speed { get { return speedValue; } set { owner.Sync(); speedValue = value; } }
		public float time { get { owner.Sync(); return timeValue; } set { owner.Sync(); timeValue = value; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }

		internal bool Playing { get { return playing; } }
		internal void Stop() { playing = false; timeValue = 0f; }
		internal void Start() { playing = true; weight = 1f; }

		// Once (and Default) states stop, rewound, when the clip has passed; the others go on.
		internal void Advance(float dt)
		{
			if (!playing) return;
			timeValue += dt * speedValue;
			WrapMode mode = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode;
			if ((mode == WrapMode.Once || mode == WrapMode.Default) && (timeValue >= length || timeValue < 0f)) Stop();
		}
	}

	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();
		float clock;
		bool wasOn;
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		internal override void OnAddedInternal() { wasOn = isActiveAndEnabled; Playback.Added(this); }
		internal override void OnCloned()
		{
			var copies = new List<AnimationState>();
			foreach (var s in states) copies.Add(s.CopyFor(this));
			states = copies;
			wasOn = false;
		}

		// Brings the states up to now; time passes only while the component is active and enabled.
		// (Time.time runs a little behind during FixedUpdate: the clock only moves forward.)
		internal void Sync()
		{
			Observe(false);
			float dt = Time.time - clock;
			if (dt <= 0f) return;
			clock += dt;
			if (wasOn) foreach (var s in states) s.Advance(dt);
		}

		internal void Observe(bool sceneLoaded)
		{
			bool on = Alive(this) && isActiveAndEnabled;
			if (!sceneLoaded && on == wasOn) return;
			if (on && !wasOn) clock = Mathf.Max(clock, Time.time);
			wasOn = on;
			if (on && playAutomatically && clip != null && !isPlaying) Play();
		}

		public AnimationState this[string name]
		{
			get { foreach (var s in states) if (s.name == name) return s; return null; }
		}
		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(this, clip, newName));
		}

		public bool isPlaying { get { Sync(); foreach (var s in states) if (s.Playing) return true; return false; } }
		public bool IsPlaying(string name) { Sync(); var s = this[name]; return s != null && s.Playing; }

		// The default clip has a state of its own name.
		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}
		// A state already playing goes on from where it is; the others on its layer (or all) stop.
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			Sync();
			var state = this[animation];
			if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			if (!isActiveAndEnabled) return false;
			foreach (var s in states)
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) s.Stop();
			state.Start();
			return true;
		}
		public void Stop() { Sync(); foreach (var s in states) s.Stop(); }
		public void Stop(string name) { Sync(); var s = this[name]; if (s != null) s.Stop(); }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		public float speed = 1f;

		internal override void OnCloned()
		{
			parameters = new Dictionary<string, object>(parameters);
			layerWeights = new Dictionary<int, float>(layerWeights);
		}

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0f; }
		// The base layer weighs 1; the others start at 0.
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { return layerWeights.TryGetValue(layerIndex, out var w) ? w : layerIndex == 0 ? 1f : 0f; }
		// Inverse kinematics acts only on a posed skeleton, which the stand-in has none of.
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
	}
}
