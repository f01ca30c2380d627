// Shared plumbing of the plug-in stand-ins (no plug-in of its own): the phone plug-ins answer
// through the engine's message loop, so their callbacks are queued here and raised on the main
// thread from the engine's frame loop (Runtime.Frame, before Update), never from a socket thread.
// The local player comes from env vars PLAYER_ID / PLAYER_NAME. Runtime.Reset resets every stand-in.
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.StandIn;

namespace Plugins
{
	public static class StandIns
	{
		static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
		static bool running;

		internal static string PlayerId { get { return Env("PLAYER_ID", "player1"); } }
		internal static string PlayerName { get { return Env("PLAYER_NAME", "Player"); } }

		internal static string Env(string name, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		// Main thread: raise a on the next frame.
		internal static void Post(Action a)
		{
			if (!running) { Runtime.Frame -= Pump; Runtime.Frame += Pump; }
			queue.Enqueue(a);
		}

		// Background thread: only queue; the main thread hooked the pump when it started that work.
		internal static void PostFromThread(Action a) { queue.Enqueue(a); }

		static void Pump()
		{
			running = true;
			try
			{
				for (int n = queue.Count; n > 0 && queue.TryDequeue(out Action a); n--)
				{
					try { a(); } catch (Exception e) { Debug.LogException(e); }
				}
			}
			finally { running = false; }
		}

		[ModuleInitializer]
		internal static void Init() { Runtime.ResetHooks += Reset; }

		// A fresh device and fresh services; scheduled notifications are read again from their file.
		public static void Reset()
		{
			while (queue.TryDequeue(out _)) { }
			Prime31.PlayGameServices.ResetStandIn();
			Prime31.GPGMultiplayer.ResetStandIn();
			Prime31.GoogleIAB.ResetStandIn();
			Prime31.EtceteraAndroid.ResetStandIn();
			Prime31.FlurryAnalytics.ResetStandIn();
			Supersonic.ResetStandIn();
			Everyplay.ResetStandIn();
			UnityEngine.Analytics.Analytics.Events.Clear();
		}
	}
}
