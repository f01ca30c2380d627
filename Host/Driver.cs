// The Host's part of the engine: a fresh engine with the scene table, frames of game time, and the
// input-script commands of DESIGN.md (wait, touch, release, tap, key, tilt, axis, answer, menu,
// clock, load, pref, prefs), and type, background and foreground. The tests drive the game through
// it too.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	public class Driver
	{
		public bool Quit { get { return Runtime.QuitRequested; } }

		/// <summary>A fresh engine with the scene table, then SCENE loaded.</summary>
		public void Start(string scene)
		{
			Runtime.Reset();
			PlayerPrefs.Reload();
			string seed = Environment.GetEnvironmentVariable("RANDOM_SEED");
			if (seed != null) UnityEngine.Random.InitState(int.Parse(seed, CultureInfo.InvariantCulture));
			Scenes.Register();
			Runtime.BuildScene(scene);
		}

		public void Stop() { PlayerPrefs.Save(); }

		readonly System.Diagnostics.Stopwatch wall = System.Diagnostics.Stopwatch.StartNew();
		double lastFrame;

		/// <summary>
		/// Frames keep pace with the wall clock while an online room is open (the other copy runs in
		/// real time too) or when HOST_REALTIME=1; otherwise they run as fast as they can.
		/// </summary>
		public bool Paced { get { return Environment.GetEnvironmentVariable("HOST_REALTIME") == "1" || Prime31.GPGMultiplayer.CurrentRoom != null; } }

		/// <summary>Runs one frame and gives the seconds of device time it took.</summary>
		public float Frame()
		{
			float dt = Runtime.FrameTime;
			if (Paced)
			{
				double wait = lastFrame + dt - wall.Elapsed.TotalSeconds;
				if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
				dt = (float)Math.Min(0.25, wall.Elapsed.TotalSeconds - lastFrame);
			}
			lastFrame = wall.Elapsed.TotalSeconds;
			Runtime.Step(dt);
			return dt;
		}

		/// <summary>Runs S seconds of the device's time, frame by frame.</summary>
		public void Wait(float seconds)
		{
			float done = 0f;
			do done += Frame(); while (done < seconds - Runtime.FrameTime * 0.5f && !Quit);
		}

		public void Touch(float x, float y) { HostInput.SetFinger(new Vector2(x, y)); }
		public void Release() { HostInput.SetFinger(null); }

		/// <summary>A finger down for a frame on the named object, through the camera that draws its layer (a UI toggle: at its own screen point).</summary>
		public void Tap(string name)
		{
			GameObject target = GameObject.Find(name);
			if (target == null) throw new ArgumentException("no active object named " + name);
			if (target.GetComponent<UnityEngine.UI.Toggle>() != null) { TapAt(target.transform.position); return; } // on the overlay canvas, in screen pixels
			Vector3 point = target.transform.position;
			var collider = target.GetComponent<Collider>();
			if (collider != null) point = collider.bounds.center;
			Camera cam = Runtime.Components<Camera>()
				.Where(c => c.enabled && c.gameObject.activeInHierarchy && (c.cullingMask & (1 << target.layer)) != 0)
				.OrderByDescending(c => c.depth).FirstOrDefault();
			if (cam == null) throw new ArgumentException("no camera draws layer " + target.layer + " of " + name);
			TapAt(cam.WorldToScreenPoint(point));
		}

		void TapAt(Vector3 screen)
		{
			Touch(screen.x, screen.y);
			Frame();
			Release();
			Frame(); // the finger lifts: the touch still shows, ended
			Frame(); // and is gone, where a button acts on release
		}

		public void Key(string name, float seconds)
		{
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
			HostInput.SetKey(key, true);
			Wait(seconds);
			HostInput.SetKey(key, false);
			Frame();
		}

		/// <summary>Types TEXT on the open on-screen keyboard, as a player does, then presses its Done.</summary>
		public void Type(string text)
		{
			TouchScreenKeyboard keyboard = TouchScreenKeyboard.current;
			if (keyboard == null || !keyboard.active) throw new ArgumentException("no on-screen keyboard is open");
			keyboard.text = text;
			Wait(0.1f); // the game reads the text as it is typed
			keyboard.active = false;
			Frame();
		}

		public void Load(string scene) { Application.LoadLevel(scene); Frame(); }

		/// <summary>Runs the [ContextMenu] item of a component on the named object, as the inspector does.</summary>
		public void Menu(string objectName, string item)
		{
			GameObject target = Runtime.AllObjects().FirstOrDefault(g => g.name == objectName);
			if (target == null) throw new ArgumentException("no object named " + objectName);
			foreach (var c in target.GetComponents<MonoBehaviour>())
				foreach (var m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == item))
					{
						try { m.Invoke(c, null); }
						catch (TargetInvocationException e) { Runtime.ReportException(e.InnerException); }
						return;
					}
			throw new ArgumentException("no menu item " + item + " on " + objectName);
		}

		public void Prefs()
		{
			foreach (var p in PlayerPrefs.All)
				Console.WriteLine("pref " + p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
		}

		/// <summary>Runs one line of the input script.</summary>
		public void Run(string line)
		{
			int hash = line.IndexOf('#');
			if (hash >= 0) line = line.Substring(0, hash);
			string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return;
			string rest = string.Join(" ", w.Skip(1));
			switch (w[0])
			{
				case "wait": Wait(F(w[1])); break;
				case "touch": Touch(F(w[1]), F(w[2])); break;
				case "release": Release(); break;
				case "tap": Tap(rest); break;
				case "key": Key(w[1], w.Length > 2 ? F(w[2]) : 0.1f); break;
				case "tilt": HostInput.SetTilt(F(w[1])); break;
				case "axis": HostInput.SetAxis(string.Join(" ", w.Skip(1).Take(w.Length - 2)), F(w[w.Length - 1])); break;
				case "answer": Prime31.EtceteraAndroid.Answer(rest); break;
				case "menu": Menu(w[1], string.Join(" ", w.Skip(2))); break;
				case "clock": Prime31.EtceteraAndroid.AdvanceClock(F(w[1])); break;
				case "load": Load(rest); break;
				case "pref": PlayerPrefs.SetInt(w[1], int.Parse(w[2], CultureInfo.InvariantCulture)); break;
				case "prefs": Prefs(); break;
				case "type": Type(rest); break;
				case "background": Runtime.ApplicationPause(true); break;
				case "foreground": Runtime.ApplicationPause(false); break;
				default: throw new ArgumentException("unknown command " + w[0]);
			}
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	}
}
