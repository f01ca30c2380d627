// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: whatever the Host last set
// (HostInput), with the down/up edges of keys, buttons and touches worked out frame by frame.
// Touches also drive the mouse, as Unity does on a phone.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
	}

	public static class Input
	{
		public static bool multiTouchEnabled = true;
		/// <summary>
		/// Nothing reads this flag, since BeginFrame presses Mouse0 and moves the mouse for a
		/// finger whatever it is set to. In Unity, setting it to false stops touches from driving
		/// the mouse.
		/// </summary>
		public static bool simulateMouseWithTouches = true;
		public static Vector3 acceleration { get { return HostInput.acceleration; } }
		public static Vector3 mousePosition { get { return HostInput.mousePosition; } }
		public static int touchCount { get { return HostInput.touches.Count; } }
		public static Touch[] touches { get { return HostInput.touches.ToArray(); } }
		public static Touch GetTouch(int index) { return HostInput.touches[index]; }
		public static bool anyKey { get { return HostInput.held.Count > 0; } }
		public static bool anyKeyDown { get { return HostInput.held.Any(k => !HostInput.heldLast.Contains(k)); } }

		public static bool GetKey(KeyCode key) { return HostInput.held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return HostInput.held.Contains(key) && !HostInput.heldLast.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !HostInput.held.Contains(key) && HostInput.heldLast.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }

		static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>
		{
			{ "escape", KeyCode.Escape }, { "space", KeyCode.Space }, { "return", KeyCode.Return }, { "enter", KeyCode.Return },
			{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
			{ "left shift", KeyCode.LeftShift }, { "right shift", KeyCode.RightShift }, { "backspace", KeyCode.Backspace }, { "tab", KeyCode.Tab }
		};
		internal static KeyCode KeyFromName(string name)
		{
			name = name.ToLowerInvariant();
			if (names.TryGetValue(name, out var k)) return k;
			if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return KeyCode.A + (name[0] - 'a');
			if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
			if (name.StartsWith("joystick button ") && int.TryParse(name.Substring(16), out int b) && b >= 0 && b < 20) return KeyCode.JoystickButton0 + b;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		/// <summary>
		/// Only these five button names exist here, with fixed keys, and any other name throws.
		/// Unity takes its buttons and their keys from the project's Input Manager settings.
		/// </summary>
		static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>
		{
			{ "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0 } }, { "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1 } },
			{ "Jump", new[] { KeyCode.Space } }, { "Submit", new[] { KeyCode.Return } }, { "Cancel", new[] { KeyCode.Escape } }
		};
		public static bool GetButton(string name) { return Button(name).Any(GetKey); }
		public static bool GetButtonDown(string name) { return Button(name).Any(GetKeyDown); }
		public static bool GetButtonUp(string name) { return Button(name).Any(GetKeyUp); }
		static KeyCode[] Button(string name)
		{
			if (buttons.TryGetValue(name, out var keys)) return keys;
			throw new ArgumentException("Input Button " + name + " is not setup.");
		}

		/// <summary>
		/// Horizontal and Vertical jump straight to -1, 0 or 1 here with no smoothing, so
		/// GetAxisRaw gives the same result. An unknown axis name gives 0 here, whereas Unity
		/// throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string name)
		{
			if (HostInput.axes.TryGetValue(name, out float v)) return v;
			if (name == "Mouse X") return HostInput.mouseDelta.x * 0.1f;
			if (name == "Mouse Y") return HostInput.mouseDelta.y * 0.1f;
			if (name == "Horizontal") return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
			if (name == "Vertical") return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
			return 0f;
		}
		public static float GetAxisRaw(string name) { return GetAxis(name); }

		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		/// <summary>
		/// Only the axes the Host set are cleared here, and held keys and buttons stay down.
		/// Unity's ResetInputAxes returns all axes and buttons to zero for one frame.
		/// </summary>
		public static void ResetInputAxes() { HostInput.axes.Clear(); }
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>The device's input as the Host sets it: a finger, keys, axes and tilt.</summary>
	public static class HostInput
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), heldLast = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> wanted = new HashSet<KeyCode>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static List<Touch> touches = new List<Touch>();
		internal static Vector3 acceleration, mousePosition;
		internal static Vector2 mouseDelta;
		static Vector2? finger;
		static Vector2 lastFinger;
		static bool fingerWasDown;

		public static void SetKey(KeyCode key, bool down) { if (down) wanted.Add(key); else wanted.Remove(key); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetTilt(float x) { acceleration = new Vector3(x, acceleration.y, acceleration.z); }
		public static void SetAcceleration(Vector3 a) { acceleration = a; }
		/// <summary>A finger down at the screen pixel (origin bottom left), or up when null.</summary>
		public static void SetFinger(Vector2? position) { finger = position; }
		public static Vector2? Finger { get { return finger; } }

		internal static void Reset()
		{
			held.Clear(); heldLast.Clear(); wanted.Clear(); axes.Clear(); touches.Clear();
			acceleration = new Vector3(0f, 0f, -1f); mousePosition = Vector3.zero; mouseDelta = Vector2.zero;
			finger = null; fingerWasDown = false;
		}

		internal static void BeginFrame()
		{
			heldLast = new HashSet<KeyCode>(held);
			held = new HashSet<KeyCode>(wanted);
			touches.Clear();
			mouseDelta = Vector2.zero;
			if (finger.HasValue)
			{
				Vector2 p = finger.Value;
				var t = new Touch { fingerId = 0, position = p, tapCount = 1, deltaTime = Time.unscaledDeltaTime };
				t.deltaPosition = fingerWasDown ? p - lastFinger : Vector2.zero;
				t.phase = !fingerWasDown ? TouchPhase.Began : (t.deltaPosition.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary);
				touches.Add(t);
				mouseDelta = t.deltaPosition;
				mousePosition = new Vector3(p.x, p.y, 0f);
				held.Add(KeyCode.Mouse0);
				lastFinger = p;
				fingerWasDown = true;
			}
			else if (fingerWasDown)
			{
				touches.Add(new Touch { fingerId = 0, position = lastFinger, phase = TouchPhase.Ended, tapCount = 1 });
				fingerWasDown = false;
			}
		}
	}
}
