// Stand-in for the Unity engine: the immediate-mode GUI used by MAssist (placeholder, completed later).
using System;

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

	public static partial class GUI
	{
		internal static void RunPasses(Action drawAll)
		{
			Event.current = new Event { type = EventType.Repaint };
			drawAll();
		}
		internal static void ResetQueues() { }
	}
}
