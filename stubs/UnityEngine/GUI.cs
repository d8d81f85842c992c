// Stand-in for the Unity engine: the immediate-mode GUI used by MAssist (GUI, GUILayout, GUILayoutUtility,
// GUIStyle, GUISkin, GUIContent, Event, Screen.dpi). Nothing is drawn: controls are laid out in call order
// (a vertical or horizontal run per group, each control gets a Rect), every control drawn in a pass is
// recorded in GUI.Drawn, and a click or typed text queued by the start or a test is returned by the
// matching control during the next Repaint pass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, Repaint = 7, Layout = 8, Used = 12 }

	public class Event
	{
		public static Event current { get; internal set; }
		public EventType type;
		public Vector2 mousePosition;
		public Vector2 delta;
		public bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseDrag; } }
		public void Use() { type = EventType.Used; }
	}

	public static partial class Screen
	{
		public static float dpi { get; set; } = 160;
	}

	public struct Matrix4x4
	{
		public Vector3 scale;
		public static Matrix4x4 identity { get { return Scale(Vector3.one); } }
		public static Matrix4x4 Scale(Vector3 v) { return new Matrix4x4 { scale = v }; }
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyle
	{
		public string name = "";
		public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
	}

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUIStyle GetStyle(string styleName) { return customStyles.FirstOrDefault(s => s.name == styleName) ?? new GUIStyle(); }
	}

	public class GUILayoutOption
	{
		internal string kind;
		internal float value;
		internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
	}

	public static partial class GUI
	{
		/// <summary>One control drawn in the last pass: kind (Label, Box, Button, Toggle, TextField),
		/// its text (a texture's name for an icon control; the returned text for a field), whether
		/// GUI.enabled was on, a toggle's returned state, the background colour and its place.</summary>
		public class Control
		{
			public string kind, text;
			public bool enabled, on;
			public Color color;
			public Rect rect;
			public override string ToString() { return kind + " \"" + text + "\"" + (kind == "Toggle" ? (on ? " on" : " off") : "") + (enabled ? "" : " disabled"); }
		}

		/// <summary>The controls drawn in the last pass (after a frame: its Repaint pass), in call order.</summary>
		public static readonly List<Control> Drawn = new List<Control>();
		static readonly List<string> clicks = new List<string>();
		static readonly Queue<string> texts = new Queue<string>();
		static readonly List<Event> events = new List<Event>();

		/// <summary>The next Repaint pass: the first enabled button or toggle with this text or texture name is clicked.</summary>
		public static void QueueClick(string textOrTextureName) { clicks.Add(textOrTextureName); }
		/// <summary>The next Repaint pass: the first enabled text field returns this text.</summary>
		public static void QueueText(string text) { texts.Enqueue(text); }
		/// <summary>The next frame runs one GUI pass with this event before its Repaint pass.</summary>
		public static void QueueEvent(Event e) { events.Add(e); }

		public static int depth { get; set; }
		public static GUISkin skin { get; set; }
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		internal static void RunPasses(Action drawAll)
		{
			List<Event> passes = events.ToList();
			events.Clear();
			passes.Add(new Event { type = EventType.Repaint });
			foreach (Event e in passes)
			{
				Event.current = e;
				Drawn.Clear();
				enabled = true;
				backgroundColor = contentColor = Color.white;
				matrix = Matrix4x4.identity;
				GUILayout.BeginPass();
				drawAll();
			}
			clicks.Clear();
			texts.Clear();
		}

		internal static void ResetQueues()
		{
			clicks.Clear(); texts.Clear(); events.Clear(); Drawn.Clear();
		}

		internal static Control Record(string kind, string text, Rect rect)
		{
			Control c = new Control { kind = kind, text = text, enabled = enabled, color = backgroundColor, rect = rect };
			Drawn.Add(c);
			return c;
		}

		internal static bool TakeClick(string text)
		{
			return enabled && Event.current.type == EventType.Repaint && clicks.Remove(text);
		}

		internal static bool TakeText(out string text)
		{
			text = null;
			if (!enabled || Event.current.type != EventType.Repaint || texts.Count == 0) return false;
			text = texts.Dequeue();
			return true;
		}
	}

	public static class GUILayout
	{
		class Group
		{
			public bool horizontal;
			public float x, y, width, bottom, usedW, usedH;
			public GUILayoutOption[] options;
			public Rect view;
		}

		static readonly Stack<Group> groups = new Stack<Group>();
		internal static Rect lastRect;

		internal static void BeginPass()
		{
			groups.Clear();
			groups.Push(new Group { width = Screen.width, bottom = Screen.height });
			lastRect = new Rect();
		}

		static float Option(GUILayoutOption[] options, string kind, float otherwise)
		{
			GUILayoutOption o = options.LastOrDefault(x => x.kind == kind);
			return o == null ? otherwise : o.value;
		}

		static Vector2 Next()
		{
			Group g = groups.Peek();
			return g.horizontal ? new Vector2(g.x + g.usedW, g.y) : new Vector2(g.x, g.y + g.usedH);
		}

		/// <summary>Width a control takes: its Width option, else the width of a vertical group of known width, else its content.</summary>
		static float FitWidth(float content, GUILayoutOption[] options)
		{
			Group g = groups.Peek();
			float w = Option(options, "Width", !g.horizontal && g.width >= 0 ? g.width : content);
			return Math.Min(Math.Max(w, Option(options, "MinWidth", 0)), Option(options, "MaxWidth", float.MaxValue));
		}

		internal static Rect Place(float w, float h)
		{
			Group g = groups.Peek();
			Vector2 p = Next();
			if (g.horizontal) { g.usedW += w; g.usedH = Math.Max(g.usedH, h); }
			else { g.usedH += h; g.usedW = Math.Max(g.usedW, w); }
			return lastRect = new Rect(p.x, p.y, w, h);
		}

		static Rect PlaceControl(float contentWidth, GUILayoutOption[] options)
		{
			return Place(FitWidth(contentWidth + 8, options), Option(options, "Height", 20));
		}

		public static GUILayoutOption Width(float w) { return new GUILayoutOption("Width", w); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption("Height", h); }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption("MinWidth", w); }
		public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption("MaxWidth", w); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand ? 1 : 0); }

		public static void Label(string text, params GUILayoutOption[] options) { Label(text, null, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Record("Label", text, PlaceControl(text.Length * 7, options));
		}

		public static void Box(string text, params GUILayoutOption[] options) { Box(text, null, options); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Record("Box", text, PlaceControl(text.Length * 7, options));
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.Record("Button", text, PlaceControl(text.Length * 7, options));
			return GUI.TakeClick(text);
		}
		public static bool Button(Texture image, params GUILayoutOption[] options)
		{
			GUI.Record("Button", image.name, PlaceControl(image.width, options));
			return GUI.TakeClick(image.name);
		}

		public static bool Toggle(bool value, Texture image, GUIStyle style, params GUILayoutOption[] options)
		{
			return Toggle(value, image.name, style, options);
		}
		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Control c = GUI.Record("Toggle", text, PlaceControl(text.Length * 7, options));
			if (GUI.TakeClick(text)) value = !value;
			c.on = value;
			return value;
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			string typed;
			if (GUI.TakeText(out typed)) text = typed;
			GUI.Record("TextField", text, PlaceControl(text.Length * 7, options));
			return text;
		}

		public static void FlexibleSpace() { }
		public static void Space(float pixels)
		{
			Group g = groups.Peek();
			if (g.horizontal) g.usedW += pixels; else g.usedH += pixels;
		}

		static void Begin(bool horizontal, GUILayoutOption[] options)
		{
			Group parent = groups.Peek();
			Vector2 p = Next();
			float width = Option(options, "Width", !parent.horizontal ? parent.width : -1);
			groups.Push(new Group { horizontal = horizontal, x = p.x, y = p.y, width = width, bottom = parent.bottom, options = options });
		}

		static void End()
		{
			Group g = groups.Pop();
			Place(g.width >= 0 ? g.width : g.usedW, Option(g.options, "Height", g.usedH));
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true, options); }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { Begin(true, options); }
		public static void EndHorizontal() { End(); }
		public static void BeginVertical(params GUILayoutOption[] options) { Begin(false, options); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { Begin(false, options); }
		public static void EndVertical() { End(); }

		/// <summary>An area takes no room in its parent; its controls are laid out from its corner, at its width.</summary>
		public static void BeginArea(Rect screenRect) { BeginArea(screenRect, null, null); }
		public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style)
		{
			groups.Push(new Group { x = screenRect.x, y = screenRect.y, width = screenRect.width, bottom = screenRect.yMax });
		}
		public static void EndArea() { groups.Pop(); }

		/// <summary>The view fills the rest of its area; its content is laid out shifted by the scroll position.</summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition)
		{
			Group parent = groups.Peek();
			Vector2 p = Next();
			Rect view = new Rect(p.x, p.y, parent.width >= 0 ? parent.width : Screen.width - p.x, parent.bottom - p.y);
			groups.Push(new Group { x = p.x - scrollPosition.x, y = p.y - scrollPosition.y, width = view.width, bottom = float.MaxValue, view = view });
			return scrollPosition;
		}
		public static void EndScrollView()
		{
			Rect view = groups.Pop().view;
			Place(view.width, view.height);
		}
	}

	public static class GUILayoutUtility
	{
		public static Rect GetLastRect() { return GUILayout.lastRect; }
		public static Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight)
		{
			return GUILayout.Place(minWidth, minHeight);
		}
	}
}
