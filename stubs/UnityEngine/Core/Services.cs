// Stand-ins for Unity's small services: Debug (prints to standard output), Resources (the assets
// the Host registered), Application, Screen, SceneManager, LayerMask and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum LogType { Error, Assert, Warning, Log, Exception }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Debug
	{
		static void Write(string prefix, object message)
		{
			string text = prefix + (message == null ? "Null" : message.ToString());
			Console.WriteLine(text);
			Runtime.Log.Add(text);
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogException(Exception e) { Runtime.ReportException(e); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void Break() { }
		/// <summary>
		/// This is fixed at false; Unity reports true in the Editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Runtime.LoadResource(path); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			var o = Runtime.LoadResource(path);
			// A component type asks for that component on the prefab, as Unity gives it.
			if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			return o != null && type.IsInstanceOfType(o) ? o : null;
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string prefix = path.TrimEnd('/') + "/";
			return Runtime.Resources.Where(p => p.Key.StartsWith(prefix) || p.Key == path).Select(p => p.Value).OfType<T>().ToArray();
		}
		/// <summary>
		/// This does nothing and returns a new AsyncOperation; Unity unloads the assets that
		/// nothing references any more.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object asset) { }
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		/// <summary>
		/// These fixed values describe an Android player and never the editor; Unity reports the
		/// platform that is actually running and the project's version.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get { return "1.0"; } }
		public static string loadedLevelName { get { return Runtime.LoadedScene; } }
		public static int loadedLevel { get { return Runtime.LoadedSceneIndex; } }
		/// <summary>
		/// This is always the local network here; Unity reports the device's current connection.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string persistentDataPath
		{
			// This uses PERSISTENT_DATA_PATH or a save folder under the working directory, while
			// Unity picks a folder for the app on each platform.
			get { return Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Environment.CurrentDirectory, "save"); }
		}
		public static string dataPath { get { return Environment.CurrentDirectory; } }
		public static void LoadLevel(string name) { Runtime.LoadScene(name); }
		/// <summary>
		/// Scenes are indexed in the order they were registered, and an index out of range throws;
		/// Unity uses the build settings order and logs an error instead.
		/// </summary>
		public static void LoadLevel(int index) { Runtime.LoadScene(Runtime.SceneNames.ElementAt(index)); }
		/// <summary>
		/// This only logs the URL, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); Runtime.QuitRequested = true; }
		/// <summary>The renderer is a stand-in: the shot is the cameras' blank image, written as a PNG.</summary>
		public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
		public static void CaptureScreenshot(string filename, int superSize)
		{
			var tex = new Texture2D(Screen.width * Mathf.Max(1, superSize), Screen.height * Mathf.Max(1, superSize));
			string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, tex.EncodeToPNG());
		}
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		static int w = 1280, h = 720;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static float dpi { get { return 320f; } }
		public static bool fullScreen = true;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static Resolution currentResolution { get { return new Resolution { width = w, height = h, refreshRate = 60 }; } }
		/// <summary>
		/// The change takes effect at once, while Unity applies a resolution change once the
		/// current frame is finished.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; fullScreen = fullscreen; }
	}

	public struct LayerMask
	{
		static readonly string[] layerNames = new string[32];
		static LayerMask() { layerNames[0] = "Default"; layerNames[1] = "TransparentFX"; layerNames[2] = "Ignore Raycast"; layerNames[4] = "Water"; layerNames[5] = "UI"; }
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? layerNames[layer] ?? "" : ""; }
		public static int NameToLayer(string name) { return Array.IndexOf(layerNames, name); }
		public static int GetMask(params string[] names) { return names.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | (1 << i)); }
		/// <summary>Names a layer, as the project's tag manager does.</summary>
		public static void SetLayerName(int layer, string name) { layerNames[layer] = name; }
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public readonly string menuItem;
		public ContextMenu(string itemName) { menuItem = itemName; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
		public int buildIndex;
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Runtime.LoadScene(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { Application.LoadLevel(sceneBuildIndex); }
		public static Scene GetActiveScene() { return new Scene { name = Runtime.LoadedScene, buildIndex = Runtime.LoadedSceneIndex }; }
	}
}
