// Stand-in for UnityEngine.Time: simulated, not the wall clock. The Host's frames advance it.
namespace UnityEngine
{
	public static class Time
	{
		static float scaledTime, unscaledClock, fixedClock, frameDelta, unscaledDelta, levelLoadTime;
		internal static bool inFixed;
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 0.3333333f;
		public static int frameCount;
		public static int captureFramerate;

		public static float time { get { return inFixed ? fixedClock : scaledTime; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		/// <summary>
		/// smoothDeltaTime gives the last frame's scaled delta unchanged, unlike Unity, which
		/// smooths deltaTime over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return frameDelta; } }
		public static float unscaledDeltaTime { get { return unscaledDelta; } }
		public static float unscaledTime { get { return unscaledClock; } }
		public static float realtimeSinceStartup { get { return unscaledClock; } }
		public static float fixedTime { get { return fixedClock; } }
		public static float timeSinceLevelLoad { get { return scaledTime - levelLoadTime; } }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDelta = dt;
			unscaledClock += dt;
			frameDelta = Mathf.Min(dt, maximumDeltaTime) * timeScale;
			scaledTime += frameDelta;
		}
		internal static void AdvanceFixed(float dt) { fixedClock += dt; }
		internal static void LevelLoaded() { levelLoadTime = scaledTime; }
		internal static void ResetClock()
		{
			scaledTime = unscaledClock = fixedClock = frameDelta = unscaledDelta = levelLoadTime = 0f;
			timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; inFixed = false;
		}
	}
}
