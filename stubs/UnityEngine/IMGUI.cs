// Stand-in for the Unity engine: IMGUI (GUI, GUILayout, GUIStyle, ...) without drawing: each OnGUI pass (once a frame) lists
// what it drew and answers the lines typed before it: a press of the Button, Toolbar or SelectionGrid entry or Toggle with
// a text, a text for the TextArea or TextField drawn after a Label.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			alignment = other.alignment;
			fixedWidth = other.fixedWidth;
			padding.left = other.padding.left;
			padding.right = other.padding.right;
		}

		public GUIStyleState normal { get; } = new GUIStyleState();
		public RectOffset padding { get; set; } = new RectOffset();
		public TextAnchor alignment { get; set; }
		public float fixedWidth { get; set; }

		public static implicit operator GUIStyle(string str)
		{
			return new GUIStyle();
		}
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle label { get; set; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		// What the last pass drew, a line each: "label: <text>", "field: <label> = <text>", "button: <text>",
		// "select: <entry> | [<chosen entry>] | ...", "toggle on: <text>".
		public static readonly List<string> Shown = new List<string>();
		static Dictionary<string, string> typed = new Dictionary<string, string>(), passing = new Dictionary<string, string>();
		static string label;

		public static GUISkin skin { get; set; } = new GUISkin();

		public static bool Button(Rect position, string text)
		{
			return Press("button", text);
		}

		public static void Label(Rect position, string text)
		{
			ShowLabel(text);
		}

		// A typed line for the next pass: "<text>" presses the control with that text, "<label> = <text>" sets the field
		// drawn after that label.
		public static void Type(string line)
		{
			int eq = line.IndexOf(" = ");
			typed[eq < 0 ? line : line.Substring(0, eq + 3)] = eq < 0 ? null : line.Substring(eq + 3);
		}

		internal static void BeginPass()
		{
			foreach (string key in passing.Keys) Debug.LogWarning("gui: nothing drawn for " + key);
			passing = typed;
			typed = new Dictionary<string, string>();
			Shown.Clear();
		}

		internal static bool Press(string kind, string text)
		{
			Shown.Add(kind + ": " + text);
			return passing.Remove(text);
		}

		internal static void ShowLabel(string text)
		{
			Shown.Add("label: " + (label = text));
		}

		internal static string Field(string text)
		{
			string typedText;
			if (passing.Remove(label + " = ", out typedText)) text = typedText;
			if (Shown.Count > 0 && Shown[Shown.Count - 1] == "label: " + label) Shown.RemoveAt(Shown.Count - 1);
			Shown.Add("field: " + label + " = " + text);
			return text;
		}

		internal static int Select(int selected, string[] texts)
		{
			int pressed = Array.FindIndex(texts, passing.Remove);
			if (pressed >= 0) selected = pressed;
			Shown.Add("select: " + string.Join(" | ", texts.Select((t, i) => i == selected ? "[" + t + "]" : t)));
			return selected;
		}
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Press("button", text); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Field(text); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.ShowLabel(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.ShowLabel(text); }
		public static void Space(float pixels) { }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Press(value ? "toggle on" : "toggle off", text) != value; }
		public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return GUI.Select(selected, texts); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { return GUI.Select(selected, texts); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}
}
