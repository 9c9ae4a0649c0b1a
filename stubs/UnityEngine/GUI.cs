// Engine stand-in: UnityEngine IMGUI (GUI, GUILayout, Event). What OnGUI draws this frame is recorded for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		internal static readonly List<string> drawn = new List<string>();

		static GUI()
		{
			EngineHost.OnReset(() =>
			{
				drawn.Clear();
				Event.current = null;
			});
		}

		public static void Box(Rect position, string text) { drawn.Add(text); }
		public static void Label(Rect position, string text) { drawn.Add(text); }

		/// <summary>Called by the host before OnGUI: a new frame's record, and its event.</summary>
		internal static void BeginFrame()
		{
			drawn.Clear();
			Event.current = Event.ForThisFrame();
		}
	}

	public static class GUILayout
	{
		public static void BeginVertical(params GUILayoutOption[] options) { }
	}

	public sealed class GUILayoutOption { }

	/// <summary>The event OnGUI handles: OnGUI runs once a frame, with a key event for the first key pressed (or else
	/// released) in that frame, otherwise a plain repaint.</summary>
	public sealed class Event
	{
		public static Event current { get; internal set; }

		public bool isKey { get; private set; }
		public KeyCode keyCode { get; private set; }

		internal static Event ForThisFrame()
		{
			foreach (KeyCode key in Enum.GetValues<KeyCode>())
				if (key != KeyCode.None && (key < KeyCode.Mouse0 || key > KeyCode.Mouse2) && Input.GetKeyDown(key))
					return new Event { isKey = true, keyCode = key };
			foreach (KeyCode key in Enum.GetValues<KeyCode>())
				if (key != KeyCode.None && (key < KeyCode.Mouse0 || key > KeyCode.Mouse2) && Input.GetKeyUp(key))
					return new Event { isKey = true, keyCode = key };
			return new Event();
		}
	}

	public static partial class EngineHost
	{
		/// <summary>Stand-in only: the texts that GUI.Box and GUI.Label drew in the last OnGUI pass, in order.</summary>
		public static IReadOnlyList<string> GuiTexts { get { return GUI.drawn; } }

		static partial void BeginGUIFrame() { GUI.BeginFrame(); }
	}
}
