// Plain stand-in of the Unity engine: the host side (Engine: scene, frame loop) and Time, Screen, Input, Application, Resources, Debug.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class GUIRecord
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public Texture Image;
		public bool Enabled;
		public override string ToString() { return Kind + " " + Rect + " \"" + Text + "\"" + (Enabled ? "" : " (disabled)"); }
	}

	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static bool loading, levelPending;
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		static Vector2? pendingClick;

		public static Action SceneBuilder;
		public static List<GUIRecord> Drawn = new List<GUIRecord>();
		public static List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested;
		public static RuntimePlatform Platform = RuntimePlatform.Android;
		/// <summary>The project's script execution order: scripts of a lower value run before the rest (0).</summary>
		public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed) g.Kill();
			objects.Clear();
			behaviours.Clear();
			resources.Clear();
			Time.Reset();
			Input.Reset();
			GUI.Reset(0);
			pendingClick = null;
			Drawn = new List<GUIRecord>();
			OpenedUrls.Clear();
			QuitRequested = false;
			loading = levelPending = false;
		}

		public static void BeginLoad() { loading = true; }
		public static void EndLoad() { loading = false; AwakePending(); }

		public static GameObject CreatePrefab(string name) { return new GameObject(name) { prefab = true }; }
		public static void RegisterResource(string path, Object asset) { resources[path] = asset; }
		internal static Object Load(string path)
		{
			if (!resources.TryGetValue(path, out Object o)) resources[path] = o = new Texture2D(2, 2) { name = path };
			return o;
		}

		public static void SetMouse(Vector2 screenPos, bool held) { Input.pendingPos = screenPos; Input.pendingHeld = held; }
		public static void PressKey(KeyCode k) { Input.pendingKeys.Add(k); }
		public static void ClickGUI(Vector2 guiPos) { pendingClick = guiPos; }

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Frame(1f / 60);
		}

		public static void Frame(float dt)
		{
			Time.Advance(dt);
			Input.NextFrame();
			MonoBehaviour[] snapshot = behaviours.OrderBy(Order).ToArray();
			foreach (MonoBehaviour b in snapshot)
				if (Runs(b) && b.awoken && !b.started) { b.started = true; Call(b, "Start", null); }
			foreach (MonoBehaviour b in snapshot)
				if (Runs(b) && b.started) Call(b, "Update", null);

			GUI.click = pendingClick;
			pendingClick = null;
			var passes = new List<(int depth, List<GUIRecord> drawn)>();
			foreach (MonoBehaviour b in behaviours.Where(b => Runs(b) && b.started && Method(b.GetType(), "OnGUI", false) != null).OrderBy(b => b.guiDepth).ToList())
			{
				if (!Runs(b)) continue;
				GUI.Reset(b.guiDepth);
				Call(b, "OnGUI", null);
				GUI.CheckBalanced();
				b.guiDepth = GUI.depth;
				passes.Add((b.guiDepth, GUI.records));
			}
			GUI.click = null;
			Drawn = passes.OrderByDescending(p => p.depth).SelectMany(p => p.drawn).ToList();

			if (levelPending)
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parentT == null && !g.keep && !g.prefab) g.Kill();
				Time.timeSinceLevelLoad = 0;
				BeginLoad();
				SceneBuilder?.Invoke();
				EndLoad();
				levelPending = false;
			}
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static int Order(MonoBehaviour b) { return ExecutionOrder.TryGetValue(b.GetType(), out int o) ? o : 0; }
		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.InPrefab; }
		internal static IEnumerable<GameObject> Live() { return objects.Where(g => !g.destroyed && !g.InPrefab); }

		internal static void AwakePending()
		{
			if (loading) return;
			foreach (MonoBehaviour b in behaviours.OrderBy(Order).ToArray())
				if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy && !b.gameObject.InPrefab) Awake(b);
		}
		internal static void Awake(MonoBehaviour b) { b.awoken = true; Call(b, "Awake", null); }

		static MethodInfo Method(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
					.OrderBy(x => x.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
			return methods[(type, name, withArg)] = m;
		}

		internal static void Call(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = Method(b.GetType(), name, arg != null);
			if (m == null) return;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		internal static int frameCount;
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float dt)
		{
			realtimeSinceStartup += dt;
			unscaledDeltaTime = dt;
			frameCount++;
			deltaTime = dt * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}
		internal static void Reset()
		{
			time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0;
			timeScale = 1;
			fixedDeltaTime = 0.02f;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;
		/// <summary>
		/// The fullscreen argument is ignored in this stub; only the width and height are kept.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class Input
	{
		internal static Vector2 pendingPos;
		internal static bool pendingHeld, held, wasHeld;
		internal static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 is simulated, so any other button always reads as up in this stub, unlike
		/// Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		public static bool GetKeyUp(KeyCode key) { return keys.Contains(key); }

		internal static void NextFrame()
		{
			wasHeld = held;
			held = pendingHeld;
			mousePosition = pendingPos;
			keys = pendingKeys;
			pendingKeys = new HashSet<KeyCode>();
		}
		internal static void Reset()
		{
			pendingPos = default(Vector2);
			pendingHeld = held = wasHeld = false;
			mousePosition = default(Vector3);
			pendingKeys.Clear();
			keys.Clear();
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return Engine.Platform; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool isLoadingLevel { get { return Engine.levelPending || Engine.loading; } }
		/// <summary>
		/// The index is ignored in this stub: at the end of the current frame the scene is rebuilt
		/// by Engine.SceneBuilder, whereas Unity loads the scene with that build index.
		/// </summary>
		public static void LoadLevel(int index) { Engine.levelPending = true; }
		public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); }
		/// <summary>
		/// Nothing quits in this stub; it only sets Engine.QuitRequested, while Unity closes the
		/// player.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class Resources
	{
		/// <summary>
		/// An unknown path gives a new 2x2 Texture2D named after the path in this stub, unlike
		/// Unity, whose Resources.Load returns null.
		/// </summary>
		public static Object Load(string path) { return Engine.Load(path); }
	}

	public static class Debug
	{
		/// <summary>
		/// Messages are printed only when the UNITY_LOG environment variable is "1", unlike Unity,
		/// which always logs.
		/// </summary>
		static readonly bool on = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";
		public static void Log(object message) { if (on) Console.WriteLine(message); }
	}
}
