// Stand-in for the Unity engine: Input, a device that the host sets, and KeyCode.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		// What the host holds now; BeginFrame moves it into "this frame".
		static HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
		static HashSet<string> heldButtons = new HashSet<string>();
		static bool[] heldMouse = new bool[3];
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static Vector3 mouse;

		// This frame's state and the previous frame's, for the Down/Up forms.
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		static HashSet<string> buttons = new HashSet<string>(), lastButtons = new HashSet<string>();
		static bool[] mouseButtons = new bool[3], lastMouseButtons = new bool[3];

		public static Vector3 mousePosition { get { return mouse; } }

		public static bool anyKey { get { return keys.Count > 0 || buttons.Count > 0 || GetMouseButton(0) || GetMouseButton(1) || GetMouseButton(2); } }
		public static bool anyKeyDown
		{
			get
			{
				foreach (KeyCode k in keys) if (!lastKeys.Contains(k)) return true;
				foreach (string b in buttons) if (!lastButtons.Contains(b)) return true;
				return GetMouseButtonDown(0) || GetMouseButtonDown(1) || GetMouseButtonDown(2);
			}
		}

		public static bool GetKey(KeyCode key)
		{
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2) return GetMouseButton(key - KeyCode.Mouse0);
			return keys.Contains(key);
		}
		public static bool GetKeyDown(KeyCode key)
		{
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2) return GetMouseButtonDown(key - KeyCode.Mouse0);
			return keys.Contains(key) && !lastKeys.Contains(key);
		}
		public static bool GetKeyUp(KeyCode key)
		{
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2) return GetMouseButtonUp(key - KeyCode.Mouse0);
			return !keys.Contains(key) && lastKeys.Contains(key);
		}

		public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName) && !lastButtons.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return !buttons.Contains(buttonName) && lastButtons.Contains(buttonName); }

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetMouseButton(int button) { return mouseButtons[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseButtons[button] && !lastMouseButtons[button]; }
		public static bool GetMouseButtonUp(int button) { return !mouseButtons[button] && lastMouseButtons[button]; }

		/// <summary>The host's (not Unity's): holds or releases a key until changed.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse2) SetMouseButton(key - KeyCode.Mouse0, down);
			else if (down) heldKeys.Add(key);
			else heldKeys.Remove(key);
		}

		/// <summary>The host's (not Unity's): holds or releases a named button ("Trigger", "Jump"...).</summary>
		public static void SetButton(string buttonName, bool down)
		{
			if (down) heldButtons.Add(buttonName);
			else heldButtons.Remove(buttonName);
		}

		/// <summary>The host's (not Unity's): sets an axis ("Horizontal", "Mouse X"...) until changed.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		/// <summary>The host's (not Unity's): holds or releases mouse button 0, 1 or 2.</summary>
		public static void SetMouseButton(int button, bool down) { heldMouse[button] = down; }

		/// <summary>The host's (not Unity's): the mouse in screen pixels, y up from the bottom.</summary>
		public static void SetMousePosition(Vector3 position) { mouse = position; }

		/// <summary>The host's (not Unity's): releases every key, button and mouse button and zeroes the axes.</summary>
		public static void ReleaseAll()
		{
			heldKeys.Clear();
			heldButtons.Clear();
			heldMouse = new bool[3];
			axes.Clear();
		}

		/// <summary>Start of a frame: what the host holds becomes this frame's state.</summary>
		internal static void BeginFrame()
		{
			lastKeys = keys;
			keys = new HashSet<KeyCode>(heldKeys);
			lastButtons = buttons;
			buttons = new HashSet<string>(heldButtons);
			lastMouseButtons = mouseButtons;
			mouseButtons = (bool[])heldMouse.Clone();
		}

		internal static void Reset()
		{
			ReleaseAll();
			mouse = Vector3.zero;
			keys = new HashSet<KeyCode>();
			lastKeys = new HashSet<KeyCode>();
			buttons = new HashSet<string>();
			lastButtons = new HashSet<string>();
			mouseButtons = new bool[3];
			lastMouseButtons = new bool[3];
		}
	}
}
