// Stand-ins for UnityEngine's QualitySettings, RenderSettings and SystemInfo (the values of a
// plausible mid-range Android phone), and the TouchScreenKeyboard, whose text the Host types.
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class QualitySettings
	{
		// The project's three levels, 0 (low) to 2 (high); a phone starts on the middle one.
		const int Levels = 3, DefaultLevel = 1;
		static int level = DefaultLevel;
		public static float shadowDistance = 40f;
		static QualitySettings() { Runtime.ResetHooks += () => { level = DefaultLevel; shadowDistance = 40f; }; }

		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, Levels - 1); }
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray, ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static Material skybox;
		static RenderSettings()
		{
			Runtime.ResetHooks += () => { fog = false; fogColor = Color.gray; ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); skybox = null; };
		}
	}

	public static class SystemInfo
	{
		public static int graphicsShaderLevel { get { return 30; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static int processorCount { get { return 4; } }
		public static string graphicsDeviceName { get { return "Mali-T760"; } }
		public static string operatingSystem { get { return "Android OS 6.0 / API-23"; } }
		// Unity reports -1 where the fill rate is unknown, as on Android.
		public static int graphicsPixelFillrate { get { return -1; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard() { Runtime.ResetHooks += () => current = null; }
		// Stand-in: the keyboard last opened; the Host sets its text and closes it (active = false).
		public static TouchScreenKeyboard current { get; private set; }
		public string text;
		public bool active;
		public bool done { get { return !active; } }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			return current = new TouchScreenKeyboard { text = text ?? "", active = true };
		}
	}
}
