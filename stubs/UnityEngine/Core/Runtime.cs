// The stand-in engine's player loop, in place of Unity's native runtime: it keeps the scene's
// objects, runs the MonoBehaviour life cycle (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnDisable, OnDestroy), coroutines and Invoke timers, destroys at the end of the frame,
// loads scenes the Host registered, clones prefabs and prints script exceptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
	public static class Runtime
	{
		internal sealed class InvokeTimer
		{
			public string method; public float time; public float repeat;
			public InvokeTimer(string m, float t, float r) { method = m; time = t; repeat = r; }
		}

		static List<GameObject> objects = new List<GameObject>();
		static List<Object> destroyQueue = new List<Object>();
		static List<KeyValuePair<float, Object>> destroyLater = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		static float fixedAccumulator;
		static bool building;

		public static event Action Frame;
		public static event Action<float> FixedStep;
		public static event Action<string> SceneLoaded;
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static readonly List<string> Log = new List<string>();
		public static bool QuitRequested;
		public static string LoadedScene = "";
		public static int LoadedSceneIndex;
		public static float FrameTime = 1f / 30f;

		/// <summary>Clears every object, scene request, resource, timer and input: a fresh engine.</summary>
		public static void Reset()
		{
			// The old engine's scene objects are gone: they get OnDisable, as on unload (static events let
			// go of them), and test null, so no singleton finds them again.
			foreach (var g in objects.ToArray())
				if (!g.destroyed && !g.transform.root.gameObject.isAsset) foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray()) Disable(mb);
			foreach (var g in objects)
				if (!g.transform.root.gameObject.isAsset) { foreach (var c in g.components) c.destroyed = true; g.destroyed = true; }
			objects = new List<GameObject>();
			destroyQueue = new List<Object>();
			destroyLater = new List<KeyValuePair<float, Object>>();
			resources.Clear();
			pendingScene = null;
			fixedAccumulator = 0f;
			Exceptions.Clear();
			Log.Clear();
			QuitRequested = false;
			LoadedScene = "";
			Frame = null; FixedStep = null; SceneLoaded = null;
			Time.ResetClock();
			HostInput.Reset();
			ResetHooks?.Invoke();
		}
		/// <summary>Other parts of the stand-in (physics, cameras, prefs) clear their state here.</summary>
		public static event Action ResetHooks;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static IEnumerable<string> SceneNames { get { return scenes.Keys; } }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
		internal static Object LoadResource(string path) { resources.TryGetValue(path, out var o); return Object.Alive(o) ? o : null; }
		internal static IEnumerable<KeyValuePair<string, Object>> Resources { get { return resources; } }

		/// <summary>A prefab: an inactive template that never runs; Instantiate makes live copies.</summary>
		public static GameObject Prefab(string name)
		{
			var g = new GameObject(name);
			g.isAsset = true;
			return g;
		}

		internal static void Register(GameObject g) { objects.Add(g); }
		/// <summary>Every object of the loaded scenes, active or not (prefab templates excluded).</summary>
		public static IEnumerable<GameObject> AllObjects() { return SceneObjects().ToList(); }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset); }
		public static IEnumerable<T> Components<T>() where T : Component
		{
			return SceneObjects().SelectMany(g => g.components).OfType<T>().Where(c => !c.destroyed).ToList();
		}
		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (var g in objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (var c in g.components)
					if (c is MonoBehaviour mb && !mb.destroyed && mb.enabledFlag) list.Add(mb);
			}
			return list;
		}

		// ---- scenes ----
		public static void LoadScene(string name) { pendingScene = name; }
		/// <summary>Builds the named scene now: what LoadLevel does at the end of a frame.</summary>
		public static void BuildScene(string name)
		{
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
			foreach (var g in objects.Where(g => !g.destroyed && g.transform.parent == null && !g.isAsset && !g.keptOnLoad).ToArray())
				DestroyNow(g);
			var before = new HashSet<GameObject>(objects);
			LoadedScene = name;
			LoadedSceneIndex = scenes.Keys.ToList().IndexOf(name);
			Time.LevelLoaded();
			Console.WriteLine("[scene] " + name);
			Log.Add("[scene] " + name);
			building = true;
			try { build(); }
			catch (Exception e) { ReportException(e); }
			finally { building = false; }
			foreach (var g in objects.Where(g => !before.Contains(g) && g.transform.parent == null).ToArray())
				if (g.activeInHierarchy) Activate(g);
			foreach (var mb in Behaviours()) CallMessage(mb, "OnLevelWasLoaded", LoadedSceneIndex);
			SceneLoaded?.Invoke(name);
		}

		/// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause to every script.</summary>
		public static void ApplicationPause(bool paused) { foreach (var mb in Behaviours()) CallMessage(mb, "OnApplicationPause", paused); }

		// ---- frame loop ----
		/// <summary>Runs one frame of dt seconds of unscaled time.</summary>
		public static void Step(float dt)
		{
			Time.BeginFrame(dt);
			HostInput.BeginFrame();
			SafeInvoke(Frame);
			RunStarts();
			float fixedDt = Time.fixedDeltaTime;
			fixedAccumulator += Mathf.Min(dt, Time.maximumDeltaTime) * Time.timeScale;
			int steps = 0;
			// The 50-step cap, with the leftover time dropped, belongs to this stub; Unity limits
			// catch-up only through Time.maximumDeltaTime, and the clamp above already applies
			// that limit.
			while (fixedDt > 0f && fixedAccumulator >= fixedDt && steps < 50)
			{
				fixedAccumulator -= fixedDt;
				steps++;
				if (steps > 1) RunStarts(); // as Unity's delayed startup at each fixed step: objects woken by the last step start first
				Time.inFixed = true;
				Time.AdvanceFixed(fixedDt);
				foreach (var mb in Behaviours()) if (mb.started) CallMagic(mb, "FixedUpdate");
				try { FixedStep?.Invoke(fixedDt); } catch (Exception e) { ReportException(e); }
				ResumeCoroutines("fixed");
				Time.inFixed = false;
			}
			if (steps == 50) fixedAccumulator = 0f;
			RunStarts();
			foreach (var mb in Behaviours()) if (mb.started) CallMagic(mb, "Update");
			RunInvokes();
			ResumeCoroutines("update");
			foreach (var mb in Behaviours()) if (mb.started) CallMagic(mb, "LateUpdate");
			ResumeCoroutines("endofframe");
			EndOfFrame();
		}

		static void RunStarts()
		{
			foreach (var mb in Behaviours())
				if (!mb.started && mb.awoken)
				{
					mb.started = true;
					CallMagic(mb, "Start");
				}
		}

		static void RunInvokes()
		{
			foreach (var g in objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
					foreach (var t in mb.invokes.ToArray())
					{
						if (mb.destroyed || Time.time < t.time || !mb.invokes.Contains(t)) continue;
						if (t.repeat > 0f) t.time += t.repeat; else mb.invokes.Remove(t);
						CallMagic(mb, t.method);
					}
			}
		}

		static void ResumeCoroutines(string phase)
		{
			foreach (var g in objects.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy) continue;
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
					foreach (var c in mb.coroutines.ToArray())
						if (!c.done && !mb.destroyed && c.Ready(phase)) c.Step(phase);
			}
		}

		static void EndOfFrame()
		{
			for (int i = destroyLater.Count - 1; i >= 0; i--)
				if (Time.time >= destroyLater[i].Key) { destroyQueue.Add(destroyLater[i].Value); destroyLater.RemoveAt(i); }
			while (destroyQueue.Count > 0)
			{
				var q = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (var o in q) if (Object.Alive(o)) DestroyNow(o);
			}
			objects.RemoveAll(g => g.destroyed);
			PlayerPrefs.Flush();
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				BuildScene(s);
			}
		}

		// ---- life cycle ----
		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb && !building && c.gameObject.activeInHierarchy)
			{
				Awake(mb);
				if (mb.enabledFlag && !mb.destroyed) Enable(mb);
			}
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			CallMagic(mb, "Awake");
		}
		static void Enable(MonoBehaviour mb)
		{
			if (mb.onEnableCalled) return;
			mb.onEnableCalled = true;
			CallMagic(mb, "OnEnable");
		}
		static void Disable(MonoBehaviour mb)
		{
			if (!mb.onEnableCalled) return;
			mb.onEnableCalled = false;
			CallMagic(mb, "OnDisable");
		}

		static IEnumerable<GameObject> Subtree(GameObject g)
		{
			yield return g;
			foreach (var c in g.transform.children.ToArray())
				foreach (var d in Subtree(c.gameObject)) yield return d;
		}

		static void Activate(GameObject root)
		{
			foreach (var g in Subtree(root).ToArray())
			{
				if (!g.activeInHierarchy) continue;
				foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.destroyed || !g.activeInHierarchy) continue;
					Awake(mb);
					if (mb.enabledFlag && !mb.destroyed && g.activeInHierarchy) Enable(mb);
				}
			}
		}

		internal static void ActiveChanged(GameObject g, bool wasActive)
		{
			if (building || g.destroyed) return;
			bool now = g.activeInHierarchy;
			if (now == wasActive) return;
			if (now) Activate(g);
			else
				foreach (var d in Subtree(g).ToArray())
					foreach (var mb in d.components.OfType<MonoBehaviour>().ToArray())
					{
						Disable(mb);
						mb.StopAllCoroutines();
					}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (building || !(b is MonoBehaviour mb) || b.destroyed || !b.gameObject.activeInHierarchy) return;
			if (b.enabledFlag) { Awake(mb); Enable(mb); } else Disable(mb);
		}

		internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }
		internal static void DestroyLater(Object o, float t) { destroyLater.Add(new KeyValuePair<float, Object>(Time.time + t, o)); }

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in g.components.ToArray().Reverse()) if (c is Transform) c.destroyed = true; else DestroyNow(c);
				g.destroyed = true;
				if (g.transform.parentRef != null) g.transform.parentRef.children.Remove(g.transform);
			}
			else if (o is Transform t) { DestroyNow(t.gameObject); }
			else if (o is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.gameObject.activeInHierarchy) Disable(mb);
					mb.coroutines.Clear();
					mb.invokes.Clear();
					if (mb.awoken) CallMagic(mb, "OnDestroy");
				}
				try { c.OnDestroyInternal(); } catch (Exception e) { ReportException(e); }
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { owner = owner, methodName = name };
			if (routine == null) { co.done = true; return co; }
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			owner.coroutines.Add(co);
			co.Step("start");
			return co;
		}

		// ---- messages ----
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + "." + name + "/" + argCount;
			if (methodCache.TryGetValue(key, out var cached)) return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && (m.GetParameters().Length == argCount || (argCount == 1 && m.GetParameters().Length == 0)))
					{
						if (found == null || m.GetParameters().Length == argCount) found = m;
					}
			methodCache[key] = found;
			return found;
		}

		static void CallMagic(MonoBehaviour mb, string name) { CallMessage(mb, name, null, 0); }
		internal static bool CallMessage(MonoBehaviour mb, string name, object arg) { return CallMessage(mb, name, arg, 1); }
		static bool CallMessage(MonoBehaviour mb, string name, object arg, int argCount)
		{
			var m = FindMethod(mb.GetType(), name, argCount);
			if (m == null || mb.destroyed) return false;
			try
			{
				var ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { arg };
				if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
					args[0] = Convert.ChangeType(arg, ps[0].ParameterType);
				object result = m.Invoke(mb, args);
				if (result is IEnumerator e && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException e) { ReportException(e.InnerException ?? e); }
			catch (Exception e) { ReportException(e); }
			return true;
		}

		static void SafeInvoke(Action a) { try { a?.Invoke(); } catch (Exception e) { ReportException(e); } }

		public static void ReportException(Exception e)
		{
			Exceptions.Add(e);
			string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			Console.WriteLine(text);
			Log.Add(text);
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				// Objects outside any hierarchy, such as ScriptableObjects, get a memberwise copy
				// whose reference fields, arrays and lists included, are shared with the original,
				// while Unity copies their serialized fields into new instances.
				Object copy = original.CloneRaw();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			bool wasBuilding = building;
			building = true;
			GameObject root;
			try { root = CloneTree(srcRoot, map); }
			finally { building = wasBuilding; }
			root.name = srcRoot.name + "(Clone)";
			foreach (var pair in map) if (pair.Value is Component c && !(c is Transform)) Remap(c, map);
			if (parent != null) root.transform.SetParent(parent, false);
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			if (!building && root.activeInHierarchy) Activate(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			g.activeSelfFlag = src.activeSelfFlag;
			map[src] = g;
			Transform st = src.transform, gt = g.transform;
			gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
			map[st] = gt;
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				// MemberwiseClone copies every field, including private and non-serialized ones;
				// Unity's Instantiate copies only serialized fields and leaves the others at their
				// initial values.
				var copy = (Component)c.CloneRaw();
				copy.gameObjectRef = g;
				g.components.Add(copy);
				copy.OnCloned();
				map[c] = copy;
			}
			foreach (var child in st.children)
			{
				if (child.destroyed) continue;
				var cg = CloneTree(child.gameObject, map);
				cg.transform.parentRef = gt;
				gt.children.Add(cg.transform);
			}
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var f)) return f;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return fieldCache[type] = list.ToArray();
		}

		// Points references into the source hierarchy at their copies; arrays and lists are copied.
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			// Only arrays and List<T> fields get new instances here; other reference fields, such
			// as nested serializable classes, stay shared with the source, while Unity gives the
			// copy its own.
			foreach (var f in Fields(c.GetType()))
			{
				object v = f.GetValue(c);
				if (v is Object o) { if (map.TryGetValue(o, out var m)) f.SetValue(c, m); }
				else if (v is Array arr)
				{
					var copy = (Array)arr.Clone();
					for (int i = 0; i < copy.Length; i++)
						if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var me)) copy.SetValue(me, i);
					f.SetValue(c, copy);
				}
				else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
				{
					var copy = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var me) ? me : e);
					f.SetValue(c, copy);
				}
			}
		}
	}
}
