// Stand-in for the Unity engine: Input and KeyCode, reading the state the host sets.
using System;

namespace UnityEngine
{
	public class Input
	{
		public static Vector3 mousePosition { get { return Host.mousePosition; } }

		public static bool GetKey(KeyCode key) { return Host.keys.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }

		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

		/// <summary>
		/// An axis that was never set reads 0 here, while Unity throws an ArgumentException for an
		/// axis not set up in its input manager.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return Host.axes.TryGetValue(axisName, out v) ? v : 0f; }

		/// <summary>
		/// A button that was never set reads false here, while Unity throws for a button not
		/// defined in its input manager.
		/// </summary>
		public static bool GetButton(string buttonName) { return Host.buttons.Contains(buttonName); }

		public static bool GetButtonDown(string buttonName) { return Host.buttonsDown.Contains(buttonName); }

		// Unity's key names: "1", "a", "[+]", "space", "left shift", "up", "f1", "mouse 0".
		internal static KeyCode KeyFromName(string name)
		{
			string n = name.Trim().ToLowerInvariant();
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
				return KeyCode.Alpha0 + (n[0] - '0');
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
				return KeyCode.A + (n[0] - 'a');
			if (n.Length == 3 && n[0] == '[' && n[2] == ']')
			{
				if (n[1] >= '0' && n[1] <= '9')
					return KeyCode.Keypad0 + (n[1] - '0');
				if (n[1] == '+')
					return KeyCode.KeypadPlus;
				if (n[1] == '-')
					return KeyCode.KeypadMinus;
			}
			if (n == "up" || n == "down" || n == "left" || n == "right")
				n += "arrow";
			KeyCode key;
			if (Enum.TryParse(n.Replace(" ", "").Replace("ctrl", "control"), true, out key))
				return key;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Equals = 61,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
