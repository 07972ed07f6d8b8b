// Stands in for UnityEngine.Input: keys, pad buttons, axes, mouse and touches, all set by the host
// before a frame (Press/Release/SetAxis/SetMouse/SetTouches). Down and up last one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly List<KeyCode> pressedKeys = new List<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount => touches.Length;
		public static bool anyKey => held.Count > 0;
		public static bool anyKeyDown => down.Count > 0;
		public static Touch GetTouch(int i) => touches[i];

		// A key is known by its KeyCode name; other names (pad buttons such as "joystick 1 button 0") as given.
		static string Id(string name) => Enum.TryParse(name.Replace(" ", ""), true, out KeyCode k) && !char.IsDigit(name[0]) ? k.ToString() : name.ToLowerInvariant();
		static string Id(KeyCode k) => k.ToString();

		/// <summary>
		/// A string name that is no key is not rejected here; it is lowercased and simply reads
		/// false unless the host pressed that name, whereas Unity throws for an unknown key name.
		/// </summary>
		public static bool GetKey(KeyCode k) => held.Contains(Id(k));
		public static bool GetKeyDown(KeyCode k) => down.Contains(Id(k));
		public static bool GetKeyUp(KeyCode k) => up.Contains(Id(k));
		public static bool GetKey(string name) => held.Contains(Id(name));
		public static bool GetKeyDown(string name) => down.Contains(Id(name));
		public static bool GetKeyUp(string name) => up.Contains(Id(name));
		/// <summary>
		/// Buttons are just key names here, so "Fire1" is only down if the host pressed "Fire1",
		/// whereas Unity looks up virtual buttons set up in its Input Manager and throws for an
		/// unknown one.
		/// </summary>
		public static bool GetButton(string name) => GetKey(name);
		public static bool GetButtonDown(string name) => GetKeyDown(name);
		public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
		public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
		public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);
		/// <summary>
		/// An axis the host never set reads 0, whereas Unity throws for an axis not set up;
		/// GetAxisRaw gives the same value, with none of the smoothing Unity applies to GetAxis.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
		public static float GetAxisRaw(string name) => GetAxis(name);

		/// Host: a key (KeyCode name), pad button ("joystick 1 button 0") or mouse button (Mouse0) goes down.
		public static void Press(string name)
		{
			string id = Id(name);
			if (!held.Add(id)) return;
			down.Add(id);
			if (Enum.TryParse(id, out KeyCode k) && k < KeyCode.Mouse0) pressedKeys.Add(k);
		}

		/// Host: a key, pad button or mouse button goes up.
		public static void Release(string name)
		{
			string id = Id(name);
			if (held.Remove(id)) up.Add(id);
		}

		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetMousePosition(float x, float y) { mousePosition = new Vector3(x, y, 0); }
		public static void SetTouches(params Touch[] t) { touches = t ?? new Touch[0]; }

		internal static IEnumerable<KeyCode> PressedThisFrame() => pressedKeys.ToArray();

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			pressedKeys.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			held.Clear();
			axes.Clear();
			touches = new Touch[0];
			mousePosition = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		RightApple = 309, LeftApple = 310, LeftWindows = 311, RightWindows = 312, AltGr = 313,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
