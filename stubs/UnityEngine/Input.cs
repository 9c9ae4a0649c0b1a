// Engine stand-in: UnityEngine.Input. The host sets keys, buttons, axes and the mouse; "Down" and "Up" hold only
// in the frame the state changed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public static class Input
	{
		static HashSet<string> heldNow = new HashSet<string>(), heldBefore = new HashSet<string>(), pending = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Vector3 m_MousePosition;

		/// <summary>The engine's name of a key, as GetKey(string) takes it.</summary>
		internal static string KeyName(KeyCode key)
		{
			if (key >= KeyCode.Alpha0 && key <= KeyCode.Alpha9)
				return (key - KeyCode.Alpha0).ToString();
			if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9)
				return "[" + (key - KeyCode.Keypad0) + "]";
			switch (key)
			{
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftAlt: return "left alt";
				case KeyCode.RightAlt: return "right alt";
				case KeyCode.KeypadEnter: return "enter";
				case KeyCode.Mouse0: return "mouse 0";
				case KeyCode.Mouse1: return "mouse 1";
				case KeyCode.Mouse2: return "mouse 2";
			}
			return key.ToString().ToLowerInvariant();
		}

		static string Key(KeyCode key) { return "key:" + KeyName(key); }
		static string Key(string name) { return "key:" + name; }
		static string Button(string name) { return "button:" + name; }
		static string Mouse(int button) { return "mouse:" + button; }

		public static bool GetKey(KeyCode key) { return heldNow.Contains(Key(key)); }
		public static bool GetKeyDown(KeyCode key) { return Pressed(Key(key)); }
		public static bool GetKeyUp(KeyCode key) { return Released(Key(key)); }
		public static bool GetKey(string name) { return heldNow.Contains(Key(name)); }
		public static bool GetKeyDown(string name) { return Pressed(Key(name)); }
		public static bool GetKeyUp(string name) { return Released(Key(name)); }

		/// <summary>
		/// A button that was never set reads as not held in this stub, unlike Unity, which throws
		/// for a button name that is not set up.
		/// </summary>
		public static bool GetButton(string buttonName) { return heldNow.Contains(Button(buttonName)); }
		public static bool GetButtonDown(string buttonName) { return Pressed(Button(buttonName)); }
		public static bool GetButtonUp(string buttonName) { return Released(Button(buttonName)); }

		public static bool GetMouseButton(int button) { return heldNow.Contains(Mouse(button)); }
		public static bool GetMouseButtonDown(int button) { return Pressed(Mouse(button)); }
		public static bool GetMouseButtonUp(int button) { return Released(Mouse(button)); }

		/// <summary>
		/// An axis that was never set reads 0 in this stub, unlike Unity, which throws an
		/// ArgumentException for an axis name not set up in the input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		/// <summary>
		/// This stub returns the same value as GetAxis, unlike Unity, where GetAxis is smoothed for
		/// keyboard input and GetAxisRaw is not.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static Vector3 mousePosition { get { return m_MousePosition; } }
		public static bool anyKey { get { return heldNow.Count > 0; } }
		public static bool anyKeyDown { get { return heldNow.Any(Pressed); } }

		static bool Pressed(string input) { return heldNow.Contains(input) && !heldBefore.Contains(input); }
		static bool Released(string input) { return !heldNow.Contains(input) && heldBefore.Contains(input); }

		// The host's side: what is held from the next frame on.
		internal static void SetKey(KeyCode key, bool held) { Set(Key(key), held); }
		internal static void SetButton(string name, bool held) { Set(Button(name), held); }
		internal static void SetMouseButton(int button, bool held) { Set(Mouse(button), held); }
		internal static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void SetMousePosition(Vector3 position) { m_MousePosition = position; }

		static void Set(string input, bool held)
		{
			if (held)
				pending.Add(input);
			else
				pending.Remove(input);
		}

		internal static void BeginFrame()
		{
			heldBefore = heldNow;
			heldNow = new HashSet<string>(pending);
		}

		internal static void Reset()
		{
			heldNow.Clear();
			heldBefore.Clear();
			pending.Clear();
			axes.Clear();
			m_MousePosition = Vector3.zero;
		}
	}
}
