// Stand-in for the engine (UnityEngine): Time, Input, Screen, Application, Debug, PlayerPrefs.
// Input is injected by the host or a test (Input.Inject*), and takes effect at the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, realtimeSinceStartup, timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; timeScale = 1f; }
		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			time += deltaTime;
			realtimeSinceStartup += step;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	/// <summary>
	/// These numeric values differ from Unity's, where, for example, KeyCode.Escape is 27.
	/// </summary>
	public enum KeyCode { None, C, P, Escape, UpArrow, DownArrow }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static bool multiTouchEnabled = true;
		static Vector3 mouse, nextMouse;
		static bool held, wasHeld, nextHeld;
		static Touch[] touches = new Touch[0], nextTouches = new Touch[0];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mouse; } }
		/// <summary>
		/// This stub only tracks button 0, so any other button always reads false. Unity tracks the
		/// other mouse buttons too.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// This is the same test as GetKeyDown, so a key counts as held only in the frame it was
		/// injected. In Unity, GetKey stays true for as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }

		// The state of the next frame: the pointer (mouse and first finger) and the fingers on the screen.
		public static void InjectMouse(Vector2 position, bool pressed) { nextMouse = position; nextHeld = pressed; }
		public static void InjectTouches(params Touch[] fingers) { nextTouches = fingers; }
		public static void InjectKey(KeyCode key) { nextKeys.Add(key); }

		internal static void Reset()
		{
			mouse = nextMouse = Vector3.zero;
			held = wasHeld = nextHeld = false;
			touches = nextTouches = new Touch[0];
			keysDown.Clear(); nextKeys.Clear();
		}
		internal static void BeginFrame()
		{
			wasHeld = held;
			held = nextHeld;
			mouse = nextMouse;
			touches = nextTouches;
			nextTouches = touches.Where(t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
				.Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary }).ToArray();
			keysDown.Clear();
			keysDown.UnionWith(nextKeys);
			nextKeys.Clear();
			if (held && !wasHeld && EventSystems.EventSystem.current != null) EventSystems.EventSystem.current.SetSelectedGameObject(null);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed values that a host or test may overwrite. Unity reads them from the
		/// display.
		/// </summary>
		public static int width = 1920, height = 1080;
		public static float dpi = 400;
	}

	public enum SystemLanguage
	{
		Danish, Dutch, English, Finnish, French, German, Indonesian, Italian, Portuguese, Russian, Serbian, Spanish, Swedish, Turkish, Ukrainian, Unknown
	}

	public static class Application
	{
		public static string persistentDataPath;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int loadedLevel { get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; } }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
		public static AsyncOperation LoadLevelAsync(int index) { return SceneManagement.SceneManager.LoadSceneAsync(index); }
		/// <summary>
		/// This only writes the URL to the host's output, while Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Engine.output("OpenURL " + url); }
		public static void Quit()
		{
			Engine.BroadcastAll("OnApplicationQuit", null);
			PlayerPrefs.Save();
			Engine.quit = true;
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message?.ToString() ?? "Null"); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception e) { Write("Exception: " + e); }
		static void Write(string line)
		{
			Engine.log.Add(line);
			Engine.output(line);
		}
	}

	// Kept in PlayerPrefs.txt of the data folder: one "key<TAB>type<TAB>value" a line.
	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] p = line.Split(new[] { '\t' }, 3);
				if (p.Length == 3) values[Unescape(p[0])] = p[1] == "int" ? (object)int.Parse(p[2]) : Unescape(p[2]);
			}
		}
		public static void Save()
		{
			File.WriteAllLines(FilePath, values.Select(v => Escape(v.Key) + "\t" + (v.Value is int ? "int" : "string") + "\t" + Escape(v.Value.ToString())));
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t"); }
		static string Unescape(string s) { return s.Replace("\\t", "\t").Replace("\\n", "\n").Replace("\\\\", "\\"); }

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int fallback) { return values.TryGetValue(key, out object v) && v is int i ? i : fallback; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string fallback) { return values.TryGetValue(key, out object v) && v is string s ? s : fallback; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value ?? ""; }
		// what the host's "prefs" command prints
		public static IEnumerable<string> Dump() { return values.Select(v => v.Key + " = " + v.Value); }
	}
}
