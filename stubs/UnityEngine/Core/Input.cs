// Engine stand-in: keyboard, mouse and touch input, answering what the host sets for the frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>(), upFrame = new Dictionary<KeyCode, int>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<Touch> touches = new List<Touch>();

		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool anyKeyDown { get { foreach (var d in downFrame) if (d.Value == Time.frameCount) return true; return false; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return downFrame.TryGetValue(key, out int f) && f == Time.frameCount; }
		public static bool GetKeyUp(KeyCode key) { return upFrame.TryGetValue(key, out int f) && f == Time.frameCount; }
		public static bool GetKey(string name) { return GetKey(KeyByName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyByName(name)); }
		/// <summary>
		/// Names are parsed as KeyCode names with spaces dropped and case ignored, so "left shift"
		/// works, but Unity's names "up" and "1" throw here.
		/// </summary>
		static KeyCode KeyByName(string name)
		{
			if (System.Enum.TryParse(name.Replace(" ", ""), true, out KeyCode key)) return key;
			throw new System.ArgumentException("Input Key named: " + name + " is unknown");
		}
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		/// <summary>
		/// An axis that was never set answers 0 here; Unity throws an ArgumentException for an axis
		/// missing from the Input Manager.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

		/// Host: press a key (or mouse button as KeyCode.Mouse0..) in the next frame to run; it stays held until released.
		public static void PressKey(KeyCode key) { if (held.Add(key)) downFrame[key] = Time.frameCount + 1; }
		public static void ReleaseKey(KeyCode key) { if (held.Remove(key)) upFrame[key] = Time.frameCount + 1; }
		public static void SetTouches(params Touch[] current) { touches.Clear(); touches.AddRange(current); }
		/// Host: the value an axis answers until set again.
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void Reset()
		{
			downFrame.Clear(); upFrame.Clear(); held.Clear(); touches.Clear(); axes.Clear();
			mousePosition = Vector3.zero; mouseScrollDelta = Vector2.zero;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3
	}
}
