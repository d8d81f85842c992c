// Stand-in for the Unity engine: the player loop and the lifecycle of objects, the scene loader hook,
// the filling of serialized fields that the missing scenes and prefabs would have set, prefab
// descriptions, and the input the start and the tests deliver. This class is the stand-in's own API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		static List<MonoBehaviour> building;
		static bool inFrame;
		static string pendingScene;
		static AsyncOperation pendingOperation;

		/// <summary>Simulated seconds per frame.</summary>
		public static float FrameTime = 1f / 30f;
		/// <summary>Builds the named scene's objects; set by the start.</summary>
		public static Action<string> SceneBuilder;
		public static string SceneName { get; private set; }
		/// <summary>Host name → "127.0.0.1:port": WWW requests to a mapped host go there over plain http.</summary>
		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
		public static bool QuitRequested { get; internal set; }
		/// <summary>The last Debug.Log messages.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Exceptions thrown by game code called from the loop (Unity logs them and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float due, repeat;
		}

		// ---------------------------------------------------------------- frames

		public static void Frame()
		{
			inFrame = true;
			try
			{
				Time.Advance(FrameTime);
				Input.BeginFrame();
				// Trigger enter and exit are worked out once per rendered frame, before Start and
				// Update, from the overlap test. Unity's physics finds them in its fixed-timestep
				// step instead, which can run zero or several times in one frame.
				CheckTriggers();
				foreach (MonoBehaviour b in Live())
					if (!b.started && IsLive(b)) { b.started = true; Call(b, "Start"); }
				foreach (MonoBehaviour b in Live()) if (b.started && IsLive(b)) Call(b, "Update");
				RunInvokes();
				RunCoroutines();
				foreach (MonoBehaviour b in Live()) if (b.started && IsLive(b)) Call(b, "LateUpdate");
				GUI.RunPasses(() => { foreach (MonoBehaviour b in Live()) if (IsLive(b)) Call(b, "OnGUI"); });
			}
			finally
			{
				inFrame = false;
			}
			EndOfFrame();
		}

		/// <summary>Runs frames until that many unscaled simulated seconds have passed.</summary>
		public static void Run(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds - FrameTime / 2;
			while (Time.realtimeSinceStartup < end && !QuitRequested) Frame();
		}

		/// <summary>Drops every object and scheduled call and starts a fresh clock on the given data folder.</summary>
		public static void Reset(string dataPath)
		{
			foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); invokes.Clear(); routines.Clear(); pendingDestroy.Clear(); touching.Clear();
			pendingScene = null; pendingOperation = null; SceneName = null; QuitRequested = false;
			Log.Clear(); Exceptions.Clear();
			Time.Reset(); Input.Reset(); GUI.ResetQueues();
			Application.persistentDataPath = dataPath;
			Directory.CreateDirectory(dataPath);
			PlayerPrefs.Load();
		}

		static List<MonoBehaviour> Live() { return behaviours.ToList(); }
		static bool IsLive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.owner.activeInHierarchy; }

		static void EndOfFrame()
		{
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				if (o is GameObject) DestroyNow((GameObject)o);
				else if (o is Component) DestroyComponent((Component)o);
				else if (o != null) o.destroyed = true;
			}
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				BuildScene(scene);
				if (pendingOperation != null) { pendingOperation.isDone = true; pendingOperation.progress = 1; pendingOperation = null; }
			}
			PlayerPrefs.FlushIfDirty();
		}

		// ---------------------------------------------------------------- scenes

		internal static void LoadScene(string name, AsyncOperation operation)
		{
			if (inFrame) { pendingScene = name; pendingOperation = operation; return; }
			// Outside a frame the scene is built at once, and any operation is done before this
			// returns. Unity's LoadScene finishes only on the next frame, and LoadSceneAsync never
			// completes within the call.
			BuildScene(name);
			if (operation != null) { operation.isDone = true; operation.progress = 1; }
		}

		static void BuildScene(string name)
		{
			foreach (GameObject go in objects.ToList())
				if (go.transform.parent == null && !go.dontDestroy && !go.destroyed) DestroyNow(go);
			SceneName = name;
			if (SceneBuilder != null) SceneBuilder(name);
		}

		// ---------------------------------------------------------------- lifecycle

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static Component AddComponent(GameObject go, Type type, bool awakeNow)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = go;
			go.components.Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return c;
			behaviours.Add(b);
			if (building != null) building.Add(b);
			else if (awakeNow) Wake(b);
			return c;
		}

		static void Wake(MonoBehaviour b)
		{
			if (b.destroyed || !b.owner.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabled && !b.enableCalled && !b.destroyed && b.owner.activeInHierarchy) { b.enableCalled = true; Call(b, "OnEnable"); }
		}

		static void Sleep(MonoBehaviour b)
		{
			if (!b.enableCalled) return;
			b.enableCalled = false;
			Call(b, "OnDisable");
		}

		internal static void ActivityChanged(GameObject go, bool nowActive)
		{
			foreach (MonoBehaviour b in Subtree(go).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
			{
				if (nowActive) Wake(b);
				else { Sleep(b); StopCoroutines(b, null); }
			}
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (b.enabled) Wake(b);
			else Sleep(b);
		}

		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				foreach (GameObject g in Subtree(child.gameObject)) yield return g;
		}

		internal static void ScheduleDestroy(Object o)
		{
			if (!ReferenceEquals(o, null) && !pendingDestroy.Contains(o)) pendingDestroy.Add(o);
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroying) return;
			go.destroying = true;
			foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
			foreach (Component c in go.components.Where(c => !(c is Transform)).ToList()) DestroyComponent(c);
			go.destroyed = go.transform.destroyed = true;
			if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is Transform) { DestroyNow(c.owner); return; }
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				Sleep(b);
				if (b.awoken) Call(b, "OnDestroy");
				StopCoroutines(b, null);
				CancelInvoke(b, null);
				behaviours.Remove(b);
			}
			c.destroyed = true;
			c.owner.components.Remove(c);
		}

		internal static List<T> FindAll<T>(bool activeOnly) where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || activeOnly && !go.activeInHierarchy) continue;
				if (go is T) found.Add(go as T);
				foreach (Component c in go.components) if (c is T && !c.destroyed) found.Add(c as T);
			}
			return found;
		}

		// ---------------------------------------------------------------- messages

		static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if (methodCache.TryGetValue((type, name), out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && (x.GetParameters().Length == 0 || name.StartsWith("On") && x.GetParameters().Length == 1));
			methodCache[(type, name)] = m;
			return m;
		}

		/// <summary>Calls a message or a named method on a behaviour, as Unity does; exceptions are logged.</summary>
		public static void Call(MonoBehaviour b, string method, params object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), method);
			if (m == null) return;
			if (m.GetParameters().Length != args.Length) return;
			try
			{
				object result = m.Invoke(b, args);
				if (result is IEnumerator) b.StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.Log(e.ToString());
			Console.Error.WriteLine("Exception: " + e);
		}

		/// <summary>Sends OnApplicationPause / OnApplicationFocus to every live behaviour.</summary>
		public static void SendToAll(string message, params object[] args)
		{
			foreach (MonoBehaviour b in Live()) if (IsLive(b)) Call(b, message, args);
		}

		// ---------------------------------------------------------------- invoke

		internal static void AddInvoke(MonoBehaviour b, string method, float delay, float repeat)
		{
			invokes.Add(new Invocation { target = b, method = method, due = Time.time + delay, repeat = repeat });
		}

		internal static bool IsInvoking(MonoBehaviour b, string method)
		{
			return invokes.Any(i => i.target == b && (method == null || i.method == method));
		}

		internal static void CancelInvoke(MonoBehaviour b, string method)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.target, b) && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
				if (!i.target.destroyed) Call(i.target, i.method);
			}
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
		{
			Coroutine c = new Coroutine { behaviour = b, root = routine };
			c.stack.Push(routine);
			routines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour b, IEnumerator root)
		{
			foreach (Coroutine c in routines.Where(c => ReferenceEquals(c.behaviour, b) && (root == null || c.root == root)).ToList())
			{
				c.done = true;
				routines.Remove(c);
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in routines.ToList()) if (!c.done) Step(c);
		}

		static bool Ready(Coroutine c)
		{
			object w = c.waiting;
			if (w == null) return c.waitFrame < Time.frameCount;
			if (w is WaitForSeconds) return Time.time >= c.waitUntil;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).done;
			// Any other yielded value waits exactly one frame. Waits that Unity resumes at the end
			// of the frame or after a physics step therefore come back here only on the next
			// frame's coroutine pass, after Update.
			return c.waitFrame < Time.frameCount;
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.waitFrame >= 0 && !Ready(c)) return;
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); moved = false; c.stack.Clear(); }
				if (!moved)
				{
					if (c.stack.Count > 0) c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; routines.Remove(c); }
					c.waiting = null; c.waitFrame = -1;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator) { c.stack.Push((IEnumerator)current); c.waitFrame = -1; continue; }
				c.waiting = current;
				c.waitFrame = Time.frameCount;
				if (current is WaitForSeconds) c.waitUntil = Time.time + ((WaitForSeconds)current).seconds;
				return;
			}
		}

		// ---------------------------------------------------------------- physics triggers

		static void CheckTriggers()
		{
			List<Collider> colliders = FindAll<Collider>(true).Where(c => c.enabled).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in colliders)
			{
				if (!a.gameObject.components.OfType<MonoBehaviour>().Any(b => FindMethod(b.GetType(), "OnTriggerEnter") != null || FindMethod(b.GetType(), "OnTriggerExit") != null)) continue;
				foreach (Collider o in colliders)
					if (o.gameObject != a.gameObject && a.Overlaps(o)) now.Add((a, o));
			}
			foreach ((Collider a, Collider o) in now.Where(p => !touching.Contains(p)).ToList())
				foreach (MonoBehaviour b in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnTriggerEnter", o);
			foreach ((Collider a, Collider o) in touching.Where(p => !now.Contains(p)).ToList())
				if (!a.destroyed)
					foreach (MonoBehaviour b in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnTriggerExit", o);
			touching.Clear();
			touching.UnionWith(now);
		}

		// ---------------------------------------------------------------- input

		/// <summary>A tap: the mouse button (and one touch) goes down at the screen point this frame and up the next.</summary>
		public static void Tap(Vector2 screenPosition) { Input.Queue(screenPosition, true); Input.Queue(screenPosition, false); }
		/// <summary>A drag: down at one point, moved over some frames, up at the other.</summary>
		public static void Drag(Vector2 from, Vector2 to, int steps = 5)
		{
			Input.Queue(from, true);
			for (int i = 1; i <= steps; i++) Input.Queue(from + (to - from) * ((float)i / steps), null);
			Input.Queue(to, false);
		}
		public static void KeyDown(KeyCode key) { Input.QueueKey(key); }

		// ---------------------------------------------------------------- building objects (scene and prefab content)

		internal class Description
		{
			public readonly List<string> components = new List<string>();
			public readonly Dictionary<string, string> settings = new Dictionary<string, string>();

			public static Description Parse(IEnumerable<string> lines)
			{
				Description d = new Description();
				foreach (string raw in lines)
				{
					string line = raw.Trim();
					if (line.Length == 0 || line.StartsWith("#")) continue;
					int eq = line.IndexOf('=');
					if (eq < 0) d.components.Add(line);
					else d.settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
				}
				return d;
			}
		}

		static Dictionary<string, string> sceneContent;
		static Dictionary<string, string> SceneContent
		{
			get
			{
				if (sceneContent == null)
				{
					string folder = Path.Combine(Resources.Folder, "SceneContent");
					string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.txt").OrderBy(f => f).ToArray() : new string[0];
					sceneContent = Description.Parse(files.SelectMany(File.ReadAllLines)).settings;
				}
				return sceneContent;
			}
		}

		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type t;
			if (typeCache.TryGetValue(name, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name);
				if (t == null) t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
				if (t != null) break;
			}
			if (t == null) throw new ArgumentException("no component type " + name);
			typeCache[name] = t;
			return t;
		}

		/// <summary>
		/// Builds an object the way a scene or prefab would: its components (type names), then `field = value`
		/// lines for them, the fill of the serialized fields, and Awake/OnEnable.
		/// </summary>
		public static GameObject Create(string objectName, params string[] lines)
		{
			return Build(objectName, Description.Parse(lines), null);
		}

		static GameObject Build(string objectName, Description d, Transform parent)
		{
			return Batch(() =>
			{
				GameObject go = new GameObject(objectName);
				if (parent != null) go.transform.SetParent(parent, false);
				string value;
				if (d.settings.TryGetValue("tag", out value)) go.tag = value;
				if (d.settings.TryGetValue("active", out value)) go.active = bool.Parse(value);
				List<Component> added = d.components.Select(n => AddComponent(go, FindType(n), false)).ToList();
				foreach (Component c in added) Fill(c, d.settings, 0);
				return go;
			});
		}

		/// <summary>Builds objects with Awake/OnEnable held back until all of them exist, as a scene load does.</summary>
		static GameObject Batch(Func<GameObject> make)
		{
			if (building != null) return make();
			building = new List<MonoBehaviour>();
			try { return make(); }
			finally
			{
				List<MonoBehaviour> wake = building;
				building = null;
				foreach (MonoBehaviour b in wake) Wake(b);
			}
		}

		internal static Object Instantiate(Object original, Transform parent = null)
		{
			GameObject template = original as GameObject;
			if (template != null && template.description != null)
			{
				GameObject go = Build(template.name + "(Clone)", template.description, parent);
				go.description = template.description;
				return go;
			}
			if (template != null)
			{
				GameObject go = Clone(template, null);
				if (parent != null) go.transform.SetParent(parent, false);
				return go;
			}
			if (original is Component)
				return ((GameObject)Instantiate(((Component)original).gameObject)).GetComponent(original.GetType());
			return original.ShallowCopy();
		}

		static GameObject Clone(GameObject source, Transform parent)
		{
			return Batch(() =>
			{
				GameObject go = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
				go.tag = source.tag; go.active = source.active;
				if (parent != null) go.transform.SetParent(parent, false);
				go.transform.localPosition = source.transform.localPosition;
				// Rotation is not carried over, unlike Unity's Instantiate, which copies the whole
				// transform.
				go.transform.localScale = source.transform.localScale;
				foreach (Component c in source.components.Where(c => !(c is Transform)))
				{
					Component copy = AddComponent(go, c.GetType(), false);
					// Field values are assigned as they stand. A field that names an object inside
					// the source hierarchy still names the source's object, not its clone as after
					// Unity's Instantiate. A list or array field is shared with the source rather
					// than duplicated.
					foreach (FieldInfo f in Fields(c.GetType())) f.SetValue(copy, f.GetValue(c));
				}
				foreach (Transform child in source.transform.children) Clone(child.gameObject, go.transform);
				return go;
			});
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false))
						yield return f;
		}

		const int DefaultListLength = 10;

		static Queue<Action> fillQueue;

		/// <summary>
		/// Fills a component's serialized fields the way the missing scene or prefab would have. Level by
		/// level: the objects a component's fields create are filled after all of its fields, so a panel
		/// that an owner and a deeper part both name is the owner's (a scene's objects all exist before
		/// their references are set).
		/// </summary>
		static void Fill(object target, Dictionary<string, string> local, int depth)
		{
			if (fillQueue != null) { fillQueue.Enqueue(() => FillNow(target, local, depth)); return; }
			fillQueue = new Queue<Action>();
			try
			{
				FillNow(target, local, depth);
				while (fillQueue.Count > 0) fillQueue.Dequeue()();
			}
			finally { fillQueue = null; }
		}

		static void FillNow(object target, Dictionary<string, string> local, int depth)
		{
			Component owner = target as Component;
			string typeName = target.GetType().Name;
			List<(FieldInfo, string)> panels = new List<(FieldInfo, string)>();
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				string value;
				if (!local.TryGetValue(f.Name, out value)) SceneContent.TryGetValue(typeName + "." + f.Name, out value);
				Dictionary<string, string> nested = Nested(local, f.Name + ".");
				foreach (KeyValuePair<string, string> kv in Nested(SceneContent, typeName + "." + f.Name + ".")) nested[kv.Key] = kv.Value;
				string children;
				if (nested.TryGetValue("children", out children)) panels.Add((f, children));
				try
				{
					FillField(target, owner, f, value, nested, depth);
				}
				catch (Exception e) when (!(e is ArgumentException))
				{
					Report(new InvalidOperationException("filling " + typeName + "." + f.Name, e));
				}
			}
			// `panel.children = a b`: the scene kept the objects of the owner's fields a and b inside that panel.
			foreach ((FieldInfo panel, string names) in panels)
				foreach (string n in names.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					FieldInfo f = Fields(target.GetType()).FirstOrDefault(x => x.Name == n) ?? throw new ArgumentException("no field " + typeName + "." + n);
					TransformOf(f.GetValue(target)).SetParent(TransformOf(panel.GetValue(target)), false);
				}
		}

		static Transform TransformOf(object o) { return o is GameObject ? ((GameObject)o).transform : ((Component)o).transform; }

		static Dictionary<string, string> Nested(Dictionary<string, string> settings, string prefix)
		{
			return settings.Where(kv => kv.Key.StartsWith(prefix)).ToDictionary(kv => kv.Key.Substring(prefix.Length), kv => kv.Value);
		}

		static void FillField(object target, Component owner, FieldInfo f, string value, Dictionary<string, string> nested, int depth)
		{
			Type type = f.FieldType;
			object current = f.GetValue(target);
			int count;
			bool isCount = int.TryParse(value, out count);
			if (value != null && value.StartsWith("="))
			{
				// `=Type.field`: the object already filling that field of the built Type (one object the scene named twice).
				int dot = value.LastIndexOf('.');
				Type other = FindType(value.Substring(1, dot - 1));
				Component source = FindAll<Component>(false).First(c => other.IsInstanceOfType(c));
				f.SetValue(target, other.GetField(value.Substring(dot + 1)).GetValue(source));
				return;
			}
			if (value != null && value.StartsWith("@"))
			{
				f.SetValue(target, Resources.Load(value.Substring(1), type == typeof(Object) ? typeof(GameObject) : type));
				return;
			}
			if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = current as IList;
				if (value == null && list != null && list.Count > 0) return;
				List<object> items = new List<object>();
				if (value != null && !isCount)
					items.AddRange(value.Split(',').Select(v => Convert(v.Trim(), element)));
				else if (value != null || IsObjectType(element))
				{
					int n = value != null ? count : DefaultListLength;
					for (int i = 0; i < n; i++)
					{
						// `Type.list.N.x = v` sets x for entry N only (a scene's list entries differ); `Type.list.N = csX`
						// gives entry N those components.
						Dictionary<string, string> entry = nested.Where(kv => !char.IsDigit(kv.Key[0])).ToDictionary(kv => kv.Key, kv => kv.Value);
						foreach (KeyValuePair<string, string> kv in Nested(nested, i + ".")) entry[kv.Key] = kv.Value;
						string components;
						items.Add((element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element)) && owner != null && nested.TryGetValue(i.ToString(), out components)
							? As(WithComponents(owner, f.Name + i, components, entry, depth), element)
							: NewValue(element, owner, f.Name + i, entry, depth, true));
					}
				}
				if (type.IsArray)
				{
					Array a = Array.CreateInstance(element, items.Count);
					for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
					f.SetValue(target, a);
				}
				else
				{
					IList l = (IList)Activator.CreateInstance(type);
					foreach (object o in items) l.Add(o);
					f.SetValue(target, l);
				}
				return;
			}
			if (value != null && owner != null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				// A component field named with component types gets a child of its own, not a shared instance.
				f.SetValue(target, As(WithComponents(owner, f.Name, value, nested, depth), type));
				return;
			}
			if (value != null && !IsObjectType(type)) { f.SetValue(target, Convert(value, type)); return; }
			if (current != null && !(current is Object && !(Object)current)) return;
			object filled = NewValue(type, owner, f.Name, nested, depth, false);
			if (filled != null) f.SetValue(target, filled);
		}

		/// <summary>A blank child carrying the listed components, as the missing scene's object would.</summary>
		static GameObject WithComponents(Component owner, string name, string components, Dictionary<string, string> nested, int depth)
		{
			GameObject child = Child(owner, name, null, nested, depth).gameObject;
			foreach (string n in components.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				Fill(AddComponent(child, FindType(n), building == null), nested, depth + 1);
			return child;
		}

		static object As(GameObject go, Type type) { return type == typeof(GameObject) ? (object)go : go.GetComponent(type); }

		static bool IsObjectType(Type t)
		{
			return typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t) || typeof(Sprite) == t || typeof(Texture).IsAssignableFrom(t);
		}

		static object Convert(string value, Type type)
		{
			if (type.IsEnum) return Enum.Parse(type, value);
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		static object NewValue(Type type, Component owner, string name, Dictionary<string, string> nested, int depth, bool fresh)
		{
			if (type == typeof(string)) return "";
			if (type == typeof(Sprite)) return new Sprite { name = name };
			if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D { name = name };
			if (owner == null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) return null;
			if (type == typeof(GameObject)) return Child(owner, name, null, nested, depth).gameObject;
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (!fresh && type.Assembly.GetName().Name == "Assembly-CSharp")
				{
					Component existing = owner.GetComponentInParent(type) ?? FindAll<Component>(false).FirstOrDefault(c => type.IsInstanceOfType(c));
					if (existing != null) return existing;
					if (type.IsAbstract || HasSubclass(type)) return null;
				}
				// A component the owner's own object holds (a canvas's scaler) is the one the scene pointed at.
				Component own = fresh || typeof(Transform).IsAssignableFrom(type) ? null : owner.gameObject.components.FirstOrDefault(c => type.IsInstanceOfType(c) && c != owner);
				if (own != null) return own;
				if (type.IsAbstract || depth > 6) return null;
				return Child(owner, name, type, nested, depth);
			}
			if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null && depth < 3)
			{
				object o = Activator.CreateInstance(type);
				Fill(o, nested, depth + 1);
				return o;
			}
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}

		static readonly Dictionary<Type, bool> subclassed = new Dictionary<Type, bool>();
		static bool HasSubclass(Type type)
		{
			bool has;
			if (!subclassed.TryGetValue(type, out has)) subclassed[type] = has = type.Assembly.GetTypes().Any(t => t != type && type.IsAssignableFrom(t));
			return has;
		}

		static Component Child(Component owner, string name, Type type, Dictionary<string, string> nested, int depth)
		{
			GameObject go = new GameObject(name);
			string value;
			// `sibling = true`: the scene kept this panel beside its owner rather than inside it.
			bool sibling = nested.TryGetValue("sibling", out value) && bool.Parse(value);
			go.transform.SetParent(sibling ? owner.transform.parent : owner.transform, false);
			if (nested.TryGetValue("active", out value)) go.active = bool.Parse(value);
			if (nested.TryGetValue("tag", out value)) go.tag = value;
			// `position = x,y`: where the scene placed it in its parent.
			if (nested.TryGetValue("position", out value))
			{
				float[] p = value.Split(',').Select(v => (float)Convert(v, typeof(float))).ToArray();
				go.transform.localPosition = new Vector3(p[0], p[1], 0);
			}
			if (type == null || typeof(Transform).IsAssignableFrom(type)) return go.transform;
			Component c = AddComponent(go, type, building == null);
			Fill(c, nested, depth + 1);
			return c;
		}

		internal static GameObject Template(string name, string[] lines)
		{
			GameObject go = new GameObject(name, false);
			go.description = Description.Parse(lines);
			return go;
		}

		static Component GetComponentInParent(this Component c, Type type)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				foreach (Component x in t.gameObject.components)
					if (type.IsInstanceOfType(x) && !x.destroyed) return x;
			return null;
		}
	}
}
