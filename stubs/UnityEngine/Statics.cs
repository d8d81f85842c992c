// Stand-in for the Unity engine: Time, Input, Screen, Application, Debug, PlayerPrefs, Physics,
// Resources, SceneManager, AsyncOperation, WWW and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Follows the stepped clock that Advance moves rather than the wall clock Unity reads, so
		/// it stands still between frames.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1;

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = unscaledTime = 0;
			frameCount = 0;
			timeScale = 1;
		}
	}

	public static class Input
	{
		struct Step { public Vector2 position; public bool? down; }
		static readonly Queue<Step> steps = new Queue<Step>();
		static readonly Queue<KeyCode> keys = new Queue<KeyCode>();
		static bool held, pressed, released;
		static KeyCode keyDown;
		static Touch touch;

		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return held || released ? 1 : 0; } }
		/// <summary>
		/// The index is ignored and the latest touch is returned for any index, whereas Unity
		/// throws for an index outside touchCount.
		/// </summary>
		public static Touch GetTouch(int index) { return touch; }
		/// <summary>
		/// Only button 0 is tracked, so other buttons always give false here, unlike Unity, which
		/// also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
		/// <summary>
		/// At most one key is down in a frame, the one BeginFrame took from the queue, while Unity
		/// reports every key pressed that frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return keyDown == key; }

		internal static void Queue(Vector2 position, bool? down) { steps.Enqueue(new Step { position = position, down = down }); }
		internal static void QueueKey(KeyCode key) { keys.Enqueue(key); }

		internal static void BeginFrame()
		{
			pressed = released = false;
			keyDown = keys.Count > 0 ? keys.Dequeue() : KeyCode.None;
			if (steps.Count == 0) return;
			Step s = steps.Dequeue();
			mousePosition = s.position;
			if (s.down == true) { pressed = held = true; touch = new Touch { phase = TouchPhase.Began, position = s.position }; }
			else if (s.down == false) { released = true; held = false; touch = new Touch { phase = TouchPhase.Ended, position = s.position }; }
			else touch = new Touch { phase = TouchPhase.Moved, position = s.position };
		}

		internal static void Reset()
		{
			steps.Clear(); keys.Clear();
			held = pressed = released = false;
			keyDown = KeyCode.None;
		}
	}

	public static partial class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
	}

	public static class Application
	{
		public static string persistentDataPath { get; internal set; } = Path.Combine(Directory.GetCurrentDirectory(), "userdata");
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Only sets PlayerLoop.QuitRequested, whereas Unity's built player exits the application.
		/// </summary>
		public static void Quit() { PlayerLoop.QuitRequested = true; }
	}

	public static class Debug
	{
		static readonly bool echo = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";
		public static void Log(object message)
		{
			string text = message == null ? "Null" : message.ToString();
			if (PlayerLoop.Log.Count >= 2000) PlayerLoop.Log.RemoveAt(0);
			PlayerLoop.Log.Add(text);
			if (echo) Console.Error.WriteLine(text);
		}
		public static void LogWarning(object message) { Log(message); }
		/// <summary>An error is also written to standard error, as Unity's console shows it.</summary>
		public static void LogError(object message) { Log(message); if (!echo) Console.Error.WriteLine("Error: " + message); }
	}

	/// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static bool dirty;

		static Dictionary<string, string> Values { get { if (values == null) Load(); return values; } }
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Load()
		{
			values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
			dirty = false;
		}

		internal static void FlushIfDirty() { if (dirty) Save(); }

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value; dirty = true; }
		public static int GetInt(string key, int defaultValue = 0) { int v; return int.TryParse(GetString(key, null), out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { dirty |= Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); dirty = true; }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
			dirty = false;
		}
		/// <summary>The saved keys and values, for the start's "prefs" command.</summary>
		public static IEnumerable<KeyValuePair<string, string>> All { get { return Values.OrderBy(kv => kv.Key, StringComparer.Ordinal); } }
	}

	public static class Physics
	{
		/// <summary>Every enabled collider under the ray's screen point (a plain 2D hit test).</summary>
		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return PlayerLoop.FindAll<Collider>(true).Where(c => c.enabled && c.Contains(ray.origin)).Select(c => new RaycastHit { collider = c }).ToArray();
		}
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".xml", ".csv", ".bytes", ".html", ".yaml" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>The project's Resources folder, copied beside the program.</summary>
		public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			// With no type given, a path with a .prefab file loads as a GameObject and any other
			// path as a TextAsset, whereas Unity returns the first asset of any type found there.
			return Load(path, File.Exists(Path.Combine(Folder, path + ".prefab")) ? typeof(GameObject) : typeof(TextAsset));
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			string key = type.Name + ":" + path;
			Object found;
			if (cache.TryGetValue(key, out found)) return found;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string file = Path.Combine(Folder, path);
			// Sprites and textures are made from the name alone without looking for a file, so
			// they are never null here, unlike Unity, which returns null for a missing asset.
			if (type == typeof(Sprite)) found = new Sprite { name = name };
			else if (typeof(Texture).IsAssignableFrom(type)) found = new Texture2D { name = name };
			else if (type == typeof(GameObject))
			{
				if (File.Exists(file + ".prefab")) found = PlayerLoop.Template(name, File.ReadAllLines(file + ".prefab"));
			}
			else
			{
				string text = textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
				if (text != null) found = new TextAsset(File.ReadAllText(text)) { name = name };
			}
			if (found != null) cache[key] = found;
			return found;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	/// <summary>A request made synchronously when created, so isDone is true at once.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string url { get; private set; }
		public string text { get; private set; } = "";
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();

		public WWW(string url) { Send(url, null, null); }
		public WWW(string url, WWWForm form) { Send(url, form.data, form.headers); }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) { Send(url, postData ?? new byte[0], headers); }

		void Send(string address, byte[] body, Dictionary<string, string> headers)
		{
			url = address;
			try
			{
				HttpRequestMessage request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, Redirect(address));
				if (body != null)
				{
					request.Content = new ByteArrayContent(body);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (KeyValuePair<string, string> h in headers)
					{
						if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
						{
							request.Content.Headers.Remove("Content-Type");
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
						else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				HttpResponseMessage response = client.Send(request);
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				text = Encoding.UTF8.GetString(bytes);
				// Only response.Headers are copied, so content headers such as Content-Type and
				// Content-Length are absent, though Unity's responseHeaders include them.
				foreach (var h in response.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
		}

		static Uri Redirect(string address)
		{
			Uri uri = new Uri(address);
			string target;
			if (PlayerLoop.HostMap.TryGetValue(uri.Host, out target)) return new Uri("http://" + target + uri.PathAndQuery);
			return uri;
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
		public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly List<string> fields = new List<string>();
		public void AddField(string fieldName, string value) { fields.Add(WWW.EscapeURL(fieldName) + "=" + WWW.EscapeURL(value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
		public Dictionary<string, string> headers { get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; } }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { PlayerLoop.LoadScene(sceneName, null); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			AsyncOperation operation = new AsyncOperation();
			PlayerLoop.LoadScene(sceneName, operation);
			return operation;
		}
		public static Scene GetActiveScene() { return new Scene { name = PlayerLoop.SceneName }; }
	}
}
