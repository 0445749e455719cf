// Stand-in for the Unity engine (UnityEngine): the frame loop that the host and the tests drive (FrameLoop: lifecycle,
// coroutines, end-of-frame destroys, the scene) and the engine's static services: Time, Input, Application, Screen,
// PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class FrameLoop
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> awoken = new List<Component>();
		static readonly List<Component> toStart = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();

		public static readonly List<string> Errors = new List<string>();
		public static bool QuitRequested { get; internal set; }
		public static string SceneName { get; private set; }
		public static IEnumerable<GameObject> Roots { get { return objects.Where(g => g.transform.parent == null).ToArray(); } }

		// one frame: Start of new scripts, Update, coroutines, LateUpdate, end-of-frame coroutines, destroys
		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			DestroyDue();
			for (bool again = true; again; )
			{
				again = false;
				foreach (Component c in toStart.ToArray())
				{
					if (c.destroyed) toStart.Remove(c);
					if (c.destroyed || !c.live) continue;
					toStart.Remove(c);
					c.started = again = true;
					Call(c, "Start");
				}
			}
			foreach (Component c in awoken.ToArray()) if (c.live && c.started) Call(c, "Update");
			foreach (Coroutine co in coroutines.ToArray()) if (co.Ready) co.Advance();
			foreach (Component c in awoken.ToArray()) if (c.live && c.started) Call(c, "LateUpdate");
			foreach (Coroutine co in coroutines.ToArray()) if (co.atEndOfFrame && !co.done) co.Advance();
			coroutines.RemoveAll(co => co.done);
			DestroyDue();
		}

		public static void Run(float seconds, float dt = 1f / 30f)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / dt - 1e-4));
			for (int i = 0; i < frames; i++) Step(dt);
		}

		public static void PressKey(KeyCode key) { Input.Press(key); }

		// clears the scene and every static engine state
		public static void Reset()
		{
			foreach (GameObject g in objects)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			objects.Clear();
			awoken.Clear();
			toStart.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			Errors.Clear();
			QuitRequested = false;
			SceneName = "";
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		// instantiates the roots of the scene file Resources/<name>.json ({"roots":[...]}) into the scene
		public static void LoadScene(string name)
		{
			GameObject[] roots = ViewLoader.LoadScene(name);
			if (roots == null) { Debug.LogError("no scene " + name); return; }
			SceneName = name;
			foreach (GameObject g in Cloner.Copy(roots, new Dictionary<object, object>(ReferenceEqualityComparer.Instance))) Refresh(g);
		}

		// brings the components of a subtree in line with its active state: Awake, OnEnable, OnDisable
		internal static void Refresh(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) Refresh(c);
			foreach (Transform t in g.transform.children.ToArray()) Refresh(t.gameObject);
		}

		internal static void Refresh(Component c)
		{
			if (c.destroyed || c is Transform) return;
			bool active = c.gameObject.activeInHierarchy;
			if (active && !c.awoken)
			{
				c.awoken = true;
				awoken.Add(c);
				toStart.Add(c);
				Call(c, "Awake");
				if (c.destroyed) return;
				active = c.gameObject.activeInHierarchy;
			}
			bool on = active && (!(c is Behaviour) || ((Behaviour)c).enabled);
			if (on != c.live) { c.live = on; Call(c, on ? "OnEnable" : "OnDisable"); }
			if (!active && c is MonoBehaviour) StopCoroutines(co => co.owner == c);
		}

		static void Call(Component c, string method)
		{
			MethodInfo m = Messages.Methods(c.GetType(), method).FirstOrDefault(x => x.GetParameters().Length == 0);
			if (m == null) return;
			IEnumerator routine = Messages.Invoke(c, m, null) as IEnumerator;
			if (routine != null && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, routine, null);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			co.Advance();
			return co;
		}

		internal static void StopCoroutines(Predicate<Coroutine> which)
		{
			foreach (Coroutine co in coroutines) if (!co.done && which(co)) co.done = true;
		}

		internal static void ScheduleDestroy(Object o, float delay) { toDestroy.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }

		static void DestroyDue()
		{
			foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
			{
				if (d.Value > Time.time) continue;
				toDestroy.Remove(d);
				Kill(d.Key);
			}
		}

		// destroys now: OnDisable and OnDestroy, then out of the hierarchy and the scene
		internal static void Kill(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				foreach (Component x in g.components.ToArray()) if (!(x is Transform)) Kill(x);
				foreach (Transform t in g.transform.children.ToArray()) Kill(t.gameObject);
				g.transform.SetParentRaw(null);
				objects.Remove(g);
				g.destroyed = g.transform.destroyed = true;
			}
			else if (c is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (c != null)
			{
				if (c.live) { c.live = false; Call(c, "OnDisable"); }
				if (c is MonoBehaviour) StopCoroutines(co => co.owner == c);
				if (c.awoken) Call(c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				awoken.Remove(c);
				toStart.Remove(c);
			}
			else o.destroyed = true;
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = smoothDeltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
			frameCount++;
		}
		internal static void Reset() { time = deltaTime = smoothDeltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f; frameCount = 0; timeScale = 1f; }
	}

	public enum KeyCode { Escape = 27, R = 114 }

	// a key pressed with FrameLoop.PressKey is down during the next frame only
	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; set; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		internal static void Press(KeyCode key) { pressed.Add(key); }
		internal static void BeginFrame() { down.Clear(); down.UnionWith(pressed); pressed.Clear(); }
		internal static void Reset() { pressed.Clear(); down.Clear(); mousePosition = Vector3.zero; }
	}

	public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

	public static class Application
	{
		static string dataPath;
		public static string persistentDataPath
		{
			get { if (dataPath == null) dataPath = Path.Combine(Path.GetTempPath(), "GameData"); Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool runInBackground { get; set; }
		public static string loadedLevelName { get { return FrameLoop.SceneName; } }

		// like on a device: OnApplicationQuit to every active object, then the host stops (FrameLoop.QuitRequested)
		public static void Quit()
		{
			if (FrameLoop.QuitRequested) return;
			FrameLoop.QuitRequested = true;
			foreach (GameObject g in FrameLoop.objects.ToArray())
				Messages.Send(g, "OnApplicationQuit", false, null, SendMessageOptions.DontRequireReceiver, 0);
			PlayerPrefs.Save();
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	// kept in PlayerPrefs.json under persistentDataPath, values tagged with their kind ("s:text")
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
					prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				return prefs;
			}
		}
		static string Get(string key, string kind) { string v; return Prefs.TryGetValue(key, out v) && v.StartsWith(kind) ? v.Substring(2) : null; }
		static void Set(string key, string kind, string value) { Prefs[key] = kind + value; Save(); }

		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static void SetString(string key, string value) { Set(key, "s:", value); }
		public static void Save() { if (prefs != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs)); }
		internal static void Reset() { prefs = null; }
	}
}
