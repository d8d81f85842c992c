// Stand-in for the Unity engine: components and assets (Camera, colliders, Animator, ParticleSystem,
// Sprite, Texture, TextAsset) and the UI components, which hold their state; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An orthographic camera: screen points map to world points around its position.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		float Unit { get { return 2 * orthographicSize / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * Unit, c.y + (p.y - Screen.height / 2f) * Unit, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3((w.x - c.x) / Unit + Screen.width / 2f, (w.y - c.y) / Unit + Screen.height / 2f, w.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 w = ScreenToWorldPoint(p);
			return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward);
		}
	}

	/// <summary>A box in the x/y plane around the object's position (size 1 unless set), scaled like the object.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Vector3 Size { get { return Vector3.one; } }
		internal virtual Vector3 Center { get { return Vector3.zero; } }

		Rect Bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float w = Mathf.Abs(Size.x * s.x), h = Mathf.Abs(Size.y * s.y);
				Vector3 p = transform.position + Center;
				return new Rect(p.x - w / 2, p.y - h / 2, w, h);
			}
		}
		internal bool Contains(Vector3 point) { return Bounds.Contains(point); }
		internal bool Overlaps(Collider other)
		{
			Rect a = Bounds, b = other.Bounds;
			return a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
		internal override Vector3 Size { get { return size; } }
		internal override Vector3 Center { get { return center; } }
	}

	/// <summary>Plays nothing; keeps the triggers set on it. Animation events are delivered by the start.</summary>
	public class Animator : Behaviour
	{
		public float speed = 1;
		public readonly List<string> triggers = new List<string>();
		public void SetTrigger(string name) { triggers.Add(name); }
	}

	public class ParticleSystem : Component
	{
		public float time;
		public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
	}

	public class Sprite : Object { }

	public class Texture : Object
	{
		public int width = 16, height = 16;
	}

	public class Texture2D : Texture { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.black;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public float fillAmount = 1;
		public Color color = Color.white;
	}

	public class Slider : Behaviour
	{
		float current;
		public float minValue;
		public float maxValue = 1;
		public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
	}

	public class Button : Behaviour { }

	public class CanvasScaler : Behaviour
	{
		public float matchWidthOrHeight;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour { }
}
