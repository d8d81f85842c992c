// The start: what Unity does for the game — builds each scene's objects from the table below, runs
// frames on the simulated clock, and takes typed commands (from standard input or a file):
//   scene NAME | press Class.Method [args] | wait SECONDS | show | prefs | quit
//   (a button's info argument is written key=value,key=value)
//   and the input the engine would deliver: tap X Y | drag X1 Y1 X2 Y2 [Class.Method args] (screen points; the method is the touch's event) | key NAME
// It also starts the stand-in game server on a loopback port and points the game's settings at it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GameServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Start
{
	public const string FirstScene = "SceneLogo";

	// Every scene holds a canvas and a camera that fit the screen. The battery check sits in the
	// scenes the player plays in, the field and the story, whose progress its exit saves first.
	static readonly string[] SceneCanvas = { "Canvas", "CanvasScaler", "csCanvasResolution" };
	static readonly string[] SceneCamera = { "Main Camera", "Camera", "csCameraResolution" };
	static readonly string[] Battery = { "BatteryCheck", "csBatteryCheckController" };

	/// <summary>The play scene: its camera is the one the camera controller moves; then the field's controllers.</summary>
	static readonly string[][] Play = { SceneCanvas, new[] { "Main Camera", "Camera", "csCameraController", "csCameraResolution" }, Battery,
		new[] { "PlayGameController", "csPlayGameController", "csJunkController", "csRobotController", "csDeviceController",
			"csTurretController", "csEffectCreateController", "csRobotSkillController", "csNewIconController", "csInappItemController",
			"csMailController", "csUnityAdsController", "csUpdateController" } };

	/// <summary>Scene name → its root objects: the object's name, then its components and `field = value` lines.</summary>
	public static readonly Dictionary<string, string[][]> Scenes = new Dictionary<string, string[][]>
	{
		{ "SceneLogo", new[] { SceneCanvas, SceneCamera, new[] { "LanguageController", "csLanguageController" } } },
		{ "SceneIntro", new[] { SceneCanvas, SceneCamera, new[] { "IntroTableController", "csIntroTableController" }, new[] { "LoginController", "csLoginController" } } },
		{ "SceneLoading", new[] { SceneCanvas, SceneCamera, new[] { "LoadingController", "csLoadingController" } } },
		{ "ScenePlay", Play },
		// The main menu's start loads the play scene under this name.
		{ "ScenePlayGame", Play },
		{ "SceneStorymode", new[] { SceneCanvas, SceneCamera, Battery, new[] { "StorySceneController", "csStorySceneController", "csDialogueMode", "csMonologueMode",
			"csMiniTextMode", "csStoryItemPopupMode" } } },
		// The main-menu scene: nothing in the code loads it, and its name never appears there.
		{ "SceneMain", new[] { SceneCanvas, SceneCamera, new[] { "MainController", "csMainGameController" } } },
		{ "SceneTest", new[] { SceneCanvas, SceneCamera, new[] { "TestController", "csTestAdmob", "csTestHttpConnection", "csTestLabelSize", "csTestNguiAnimation", "csTestNumberDigit", "csTestSocial" } } },
	};

	/// <summary>Server hosts the code names as fixed addresses; the stand-in server answers them all.</summary>
	static readonly string[] FixedHosts = { "gamedb1.example", "gamestate.example", "billing.becomead.com", "coupon.2bc1.com", "newad.offerwall.example" };

	static StandInServer server;

	/// <summary>Starts the server and the engine on a data folder and loads the first scene.</summary>
	public static void Boot(string dataPath)
	{
		System.Reflection.Assembly.Load("Assembly-CSharp");
		if (server != null) server.Dispose();
		server = StandInServer.Start(Path.Combine(dataPath, "server"));
		Environment.SetEnvironmentVariable("ONEP_SERVER", server.BaseUrl);
		PlayerLoop.Reset(dataPath);
		PlayerLoop.HostMap.Clear();
		foreach (string host in FixedHosts) PlayerLoop.HostMap[host] = new Uri(server.BaseUrl).Authority;
		PlayerLoop.SceneBuilder = BuildScene;
		SceneManager.LoadScene(FirstScene);
	}

	public static void Stop()
	{
		PlayerPrefs.Save();
		if (server != null) server.Dispose();
		server = null;
	}

	static void BuildScene(string name)
	{
		string[][] objects;
		if (!Scenes.TryGetValue(name, out objects)) { Console.Error.WriteLine("scene " + name + " is not in the start's table"); return; }
		foreach (string[] o in objects)
		{
			try { PlayerLoop.Create(o[0], o.Skip(1).ToArray()); }
			catch (ArgumentException e) { Console.Error.WriteLine("scene " + name + ": " + e.Message + " (not in the build yet)"); }
		}
	}

	/// <summary>Runs one command; returns what it prints.</summary>
	public static string Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return "";
		switch (words[0])
		{
			case "scene": SceneManager.LoadScene(words[1]); return "";
			case "press": Press(words[1], words.Skip(2).ToArray()); PlayerLoop.Frame(); return "";
			case "wait": PlayerLoop.Run(Number(words[1])); return "";
			case "tap": PlayerLoop.Tap(new Vector2(Number(words[1]), Number(words[2]))); PlayerLoop.Frame(); PlayerLoop.Frame(); return "";
			case "drag":
				PlayerLoop.Drag(new Vector2(Number(words[1]), Number(words[2])), new Vector2(Number(words[3]), Number(words[4])));
				PlayerLoop.Frame();
				// The event the scene's trigger under the finger sends as it lands, e.g. csPopupMakeItem.Listener TouchBegan.
				if (words.Length > 5) Press(words[5], words.Skip(6).ToArray());
				for (int i = 0; i < 6; i++) PlayerLoop.Frame();
				return "";
			case "key": PlayerLoop.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); PlayerLoop.Frame(); return "";
			case "show": return Show();
			case "prefs": return string.Concat(PlayerPrefs.All.Select(kv => kv.Key + " = " + kv.Value + "\n"));
			case "quit": Application.Quit(); return "";
		}
		return "unknown command: " + words[0] + "\n";
	}

	static float Number(string word) { return float.Parse(word, System.Globalization.CultureInfo.InvariantCulture); }

	/// <summary>Finds the live component by class name (Class or Class#n for the n-th) — as the live objects list it.</summary>
	public static MonoBehaviour Find(string className)
	{
		int index = 0;
		int hash = className.IndexOf('#');
		if (hash >= 0) { index = int.Parse(className.Substring(hash + 1)); className = className.Substring(0, hash); }
		return UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.GetType().Name == className).ElementAtOrDefault(index);
	}

	/// <summary>Calls a public method on the live instance of a component, as a Button's onClick would.</summary>
	public static object Press(string target, params string[] args)
	{
		int dot = target.LastIndexOf('.');
		MonoBehaviour b = Find(target.Substring(0, dot));
		if (b == null) throw new InvalidOperationException("no active " + target.Substring(0, dot));
		string methodName = target.Substring(dot + 1);
		MethodInfo m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
			.Where(x => x.Name == methodName && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length)
			.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
		if (m == null) throw new InvalidOperationException("no method " + target + " taking " + args.Length + " arguments");
		ParameterInfo[] ps = m.GetParameters();
		object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
		try { return m.Invoke(b, values); }
		catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
	}

	static object Convert(string value, Type type)
	{
		if (value == "null") return null;
		if (type.IsEnum) return Enum.Parse(type, value);
		// What a scene button sends with its tag, e.g. INFO=3 or Price=10,PriceType=Gem,INFO=Half.
		if (type == typeof(Dictionary<string, string>)) return value.Split(',').Select(p => p.Split('=')).ToDictionary(p => p[0], p => p[1]);
		if (type == typeof(Vector3) || type == typeof(Vector2))
		{
			float[] f = value.Split(',').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			return type == typeof(Vector3) ? (object)new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0) : new Vector2(f[0], f[1]);
		}
		return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>The active objects that show something: Text texts and sprite names, then the open popups.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("scene {0}  time {1:F1}s  timeScale {2}\n", PlayerLoop.SceneName, Time.realtimeSinceStartup, Time.timeScale);
		foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.transform.parent == null))
			ShowObject(root, root.name, sb);
		List<string> popups = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => IsPopup(b.GetType())).Select(b => b.GetType().Name).ToList();
		sb.AppendLine("popups: " + (popups.Count == 0 ? "none" : string.Join(", ", popups)));
		return sb.ToString();
	}

	static bool IsPopup(Type t)
	{
		for (; t != null; t = t.BaseType) if (t.Name == "csPopupBase") return true;
		return false;
	}

	static void ShowObject(GameObject go, string path, StringBuilder sb)
	{
		Text text = go.GetComponents<Text>().FirstOrDefault();
		Image image = go.GetComponents<Image>().FirstOrDefault();
		if (text != null && text.text != "") sb.AppendFormat("  {0}: \"{1}\"\n", path, text.text.Replace("\n", "\\n"));
		if (image != null && image.sprite != null) sb.AppendFormat("  {0}: [{1}]\n", path, image.sprite.name);
		// How the view fits the screen (cameras, canvases) and effects that play (their particle clock).
		foreach (Camera camera in go.GetComponents<Camera>()) sb.AppendFormat(CultureInfo.InvariantCulture, "  {0}: (camera, view height {1:0.##})\n", path, camera.orthographicSize);
		foreach (CanvasScaler scaler in go.GetComponents<CanvasScaler>()) sb.AppendFormat(CultureInfo.InvariantCulture, "  {0}: (canvas, matches {1})\n", path, scaler.matchWidthOrHeight == 1 ? "height" : "width");
		foreach (ParticleSystem particles in go.GetComponents<ParticleSystem>()) sb.AppendFormat(CultureInfo.InvariantCulture, "  {0}: (particles {1:0.0}s)\n", path, particles.time);
		foreach (Transform child in go.transform)
			if (child.gameObject.activeSelf) ShowObject(child.gameObject, path + "/" + child.name, sb);
	}

	static int Main(string[] args)
	{
		string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "userdata");
		TextReader input = Console.In;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data") dataPath = Path.GetFullPath(args[++i]);
			else input = new StreamReader(args[i]);
		}
		Boot(dataPath);
		string line;
		while (!PlayerLoop.QuitRequested && (line = input.ReadLine()) != null)
		{
			try { Console.Write(Execute(line)); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		Stop();
		return 0;
	}
}
