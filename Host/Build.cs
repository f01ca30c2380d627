// Small helpers for building the scenes in code: objects under parents on layers, components with
// their inspector values, and blank placeholder assets (sounds, textures, animation clips).
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	public static class Build
	{
		/// <summary>A new object named NAME under PARENT (a scene root when null), on LAYER.</summary>
		public static GameObject Obj(string name, Transform parent = null, int layer = -1, string tag = null)
		{
			var g = new GameObject(name);
			if (parent != null)
			{
				g.transform.SetParent(parent, false);
				g.layer = parent.gameObject.layer;
			}
			if (layer >= 0) g.layer = layer;
			if (tag != null) g.tag = tag;
			return g;
		}

		/// <summary>An object at a local position.</summary>
		public static GameObject Obj(string name, Transform parent, Vector3 localPosition, int layer = -1)
		{
			var g = Obj(name, parent, layer);
			g.transform.localPosition = localPosition;
			return g;
		}

		/// <summary>Adds T to G and sets its inspector values.</summary>
		public static T Add<T>(GameObject g, Action<T> init = null) where T : Component
		{
			T c = g.AddComponent<T>();
			init?.Invoke(c);
			return c;
		}

		/// <summary>A prefab: an inactive template kept across scenes, registered under a Resources path when given.</summary>
		public static GameObject Prefab(string name, string resourcePath = null)
		{
			var g = Runtime.Prefab(name);
			if (resourcePath != null) Runtime.RegisterResource(resourcePath, g);
			return g;
		}

		/// <summary>A blank sound of the given length.</summary>
		public static AudioClip Clip(string name, float seconds = 1f)
		{
			return AudioClip.Create(name, Mathf.Max(1, (int)(seconds * 44100)), 1, 44100, false);
		}

		public static AudioClip[] Clips(string name, int count, float seconds = 1f)
		{
			var clips = new AudioClip[count];
			for (int i = 0; i < count; i++) clips[i] = Clip(name + " " + (i + 1), seconds);
			return clips;
		}

		/// <summary>A blank texture, registered under a Resources path when given.</summary>
		public static Texture2D Tex(string name, string resourcePath = null)
		{
			var t = new Texture2D(4, 4) { name = name };
			if (resourcePath != null) Runtime.RegisterResource(resourcePath, t);
			return t;
		}

		/// <summary>A renderer with a blank material, as a placeholder for the art.</summary>
		public static MeshRenderer Renderer(GameObject g)
		{
			var r = g.GetComponent<MeshRenderer>() ?? g.AddComponent<MeshRenderer>();
			r.sharedMaterial = new Material(Shader.Find("Diffuse")) { name = g.name };
			return r;
		}

		/// <summary>A flat quad: a renderer of the given local scale, a placeholder for the art.</summary>
		public static MeshRenderer Quad(string name, Transform parent, Vector3 localPosition, Vector3 scale)
		{
			GameObject g = Obj(name, parent, localPosition);
			g.transform.localScale = scale;
			return Renderer(g);
		}

		/// <summary>A text: a TextMesh with its renderer, written through UIText.</summary>
		public static UIText Text(GameObject g)
		{
			g.AddComponent<TextMesh>();
			Renderer(g);
			return g.AddComponent<UIText>();
		}

		public static UIText Text(string name, Transform parent, Vector3 localPosition) { return Text(Obj(name, parent, localPosition)); }

		/// <summary>A button's face: a quad WIDTH wide with the collider a tap hits.</summary>
		public static GameObject ButtonQuad(string name, Transform parent, Vector3 localPosition, float width = 0.4f)
		{
			GameObject g = Quad(name, parent, localPosition, new Vector3(width, 0.2f, 1f)).gameObject;
			Box(g, new Vector3(1f, 1f, 0.1f));
			return g;
		}

		/// <summary>A UI button of type T that sends MESSAGE to TARGET when tapped, its collider on its layer.</summary>
		public static T Button<T>(string name, Transform parent, Vector3 localPosition, GameObject target, string message, float width = 0.4f, Texture2D[] textures = null) where T : UIButton
		{
			return Button<T>(ButtonQuad(name, parent, localPosition, width), target, message, textures);
		}

		/// <summary>A UI button of type T on G that sends MESSAGE to TARGET when tapped; without TEXTURES, G keeps its own.</summary>
		public static T Button<T>(GameObject g, GameObject target, string message, Texture2D[] textures = null) where T : UIButton
		{
			return Add<T>(g, b =>
			{
				b.textures = textures ?? new Texture2D[0]; b.colors = new Color[0];
				b.target = target; b.messageName = message; b.buttonCrumb = Common.Crumb(g.name + " Click");
			});
		}

		/// <summary>A box collider of the given size.</summary>
		public static BoxCollider Box(GameObject g, Vector3 size, bool trigger = false)
		{
			var b = g.AddComponent<BoxCollider>();
			b.size = size;
			b.isTrigger = trigger;
			return b;
		}

		/// <summary>An Animation holding blank clips under the given state names.</summary>
		public static Animation Anim(GameObject g, float seconds, params string[] states)
		{
			var a = g.GetComponent<Animation>() ?? g.AddComponent<Animation>();
			foreach (string s in states) a.AddClip(new AnimationClip(s, seconds), s);
			return a;
		}
	}
}
