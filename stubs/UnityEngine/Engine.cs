// Stand-in for the engine (UnityEngine): the player loop that the real engine runs. Not an engine API:
// the host and the tests call Engine to boot a scene, run frames and inject input.
// Frame order: time, scene load (asked for in the frame before), input, native messages, physics
// messages, Start, Update, Invoke, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, deferred
// Destroy. A loaded scene's objects thus wake and start in one frame, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances game time by exactly this amount, unlike Unity, where deltaTime
		/// follows the real length of each frame; Run(1), for example, runs Math.Round(1 / (1/30))
		/// = 30 frames and so exactly one second of game time.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static int building, frame;
		public static bool quit;
		public static readonly List<string> log = new List<string>();
		public static Action<string> output = Console.WriteLine;

		// where src/Scenes, src/Prefabs and src/Resources were copied beside the program
		public static string GameFolder = Path.Combine(AppContext.BaseDirectory, "Game");
		// the content server's stand-in: <folder>/<host>/<path> (the host's --content)
		public static string ContentFolder = Path.Combine(AppContext.BaseDirectory, "content");

		// Starts the game afresh with its saved data in dataFolder and builds scene 0.
		public static void Boot(string dataFolder)
		{
			foreach (GameObject g in objects.ToArray()) g.destroyed = true;
			objects.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear(); log.Clear();
			Time.Reset(); Input.Reset(); AndroidJavaObject.Reset(); SceneManager.Reset(); Physics2D.Reset();
			// The random generator starts from the same seed at every boot, so runs repeat
			// exactly; Unity seeds its Random differently at each start.
			Random.generator = new System.Random(1);
			RestoreStatics();
			quit = false;
			Directory.CreateDirectory(dataFolder);
			Application.persistentDataPath = Path.GetFullPath(dataFolder);
			PlayerPrefs.Load();
			SceneManager.Build(0);
		}

		// A start is a new process: the game's static fields take their first values again.
		static List<KeyValuePair<FieldInfo, object>> statics;
		static void RestoreStatics()
		{
			if (statics == null)
			{
				Assembly game = Assembly.Load("Game");
				statics = game.GetTypes().Where(t => !t.ContainsGenericParameters)
					.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					.Where(f => !f.IsLiteral && !f.IsInitOnly)
					.Select(f => new KeyValuePair<FieldInfo, object>(f, CopyValue(f.GetValue(null), new Dictionary<object, object>()))).ToList();
			}
			foreach (var s in statics) s.Key.SetValue(null, CopyValue(s.Value, new Dictionary<object, object>()));
		}

		public static void Frame()
		{
			frame++;
			Time.Advance(FrameTime);
			SceneManager.LoadPending();
			Input.BeginFrame();
			AndroidJavaObject.Deliver();
			Physics2D.Simulate();
			foreach (MonoBehaviour b in Live())
				if (!b.started && b.isActiveAndEnabled && !b.destroyed)
				{
					b.started = true;
					if (Message(b, "Start", null, true) is IEnumerator routine) StartCoroutine(b, routine, null);
				}
			Broadcast("Update");
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.owner.destroyed) invokes.Remove(i);
				else if (Time.time >= i.time && invokes.Contains(i))
				{
					if (i.rate > 0) i.time += i.rate; else invokes.Remove(i);
					Message(i.owner, i.method, null);
				}
			}
			RunCoroutines(false);
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			RunCoroutines(true);
			foreach (var d in doomed.ToArray())
				if (d.Value <= Time.time) { doomed.Remove(d); DestroyNow(d.Key); }
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / FrameTime); n > 0 && !quit; n--) Frame();
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		}
		internal static void Broadcast(string message, object value = null)
		{
			foreach (MonoBehaviour b in Live())
				if (b.started && b.isActiveAndEnabled && !b.destroyed) Message(b, message, value);
		}
		internal static void BroadcastAll(string message, object value)
		{
			foreach (MonoBehaviour b in Live()) if (!b.destroyed) Message(b, message, value);
		}

		// Calls a message by name at any access level; an exception is logged and the caller goes on.
		// A message that returns an IEnumerator runs as a coroutine, unless the caller wants it.
		internal static object Message(object target, string name, object value, bool routine = false)
		{
			MethodInfo m = FindMethod(target.GetType(), name, value != null);
			if (m == null) return null;
			try
			{
				object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value });
				if (!routine && result is IEnumerator e && target is MonoBehaviour b) StartCoroutine(b, e, name);
				return result;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
		internal static MethodInfo FindMethod(Type type, string name, bool withValue)
		{
			string key = type.FullName + ":" + name + withValue;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				var candidates = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length == (withValue ? 1 : 0) ? 0 : 1);
				found = candidates.FirstOrDefault();
			}
			return methods[key] = found;
		}

		// --- lifetime ---
		internal static Component AddComponent(GameObject go, Type type, bool wake)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(r.type) == null) AddComponent(go, r.type, wake);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(go);
			go.components.Add(c);
			if (wake && building == 0 && go.activeInHierarchy && c is MonoBehaviour b) Wake(b);
			return c;
		}
		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken) { b.awoken = true; Message(b, "Awake", null); }
			if (b.enabledValue && !b.destroyed && b.gameObject.activeInHierarchy) Message(b, "OnEnable", null);
		}
		// Runs Awake and OnEnable through a tree that has just become active; its particle systems
		// start again (play on awake).
		internal static void Awaken(GameObject root)
		{
			foreach (Transform t in root.transform.Tree())
				if (t.gameObject.activeInHierarchy)
				{
					foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
						if (!b.destroyed && t.gameObject.activeInHierarchy) Wake(b);
					// Every particle system under a newly active object is played here, whatever
					// its play-on-awake setting; Unity starts only those that have playOnAwake
					// set.
					foreach (ParticleSystem p in t.gameObject.components.OfType<ParticleSystem>()) p.Play();
				}
		}
		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (building > 0 || go.template) return;
			if (active) { Awaken(go); return; }
			foreach (Transform t in ActiveTree(go.transform))
				foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
				{
					StopCoroutines(b, c => true);
					if (b.awoken && b.enabledValue) Message(b, "OnDisable", null);
				}
		}
		static IEnumerable<Transform> ActiveTree(Transform t)
		{
			return new[] { t }.Concat(t.children.ToArray().Where(c => c.gameObject.activeSelf).SelectMany(ActiveTree));
		}
		internal static void EnabledChanged(MonoBehaviour b, bool enabled)
		{
			if (building > 0) return;
			if (enabled) Wake(b);
			else Message(b, "OnDisable", null);
		}

		internal static void DestroyLater(Object o, float delay) { doomed.Add(new KeyValuePair<Object, float>(o, Time.time + delay)); }
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			// A Transform falls through to the GameObject branch and destroys its whole object and
			// subtree; Unity refuses to destroy a Transform component and only logs an error.
			if (o is Component c && !(o is Transform))
			{
				if (c is MonoBehaviour b && c.gameObject.activeInHierarchy && b.awoken)
				{
					StopCoroutines(b, x => true);
					if (b.enabledValue) Message(b, "OnDisable", null);
					Message(b, "OnDestroy", null);
				}
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			if (go.activeInHierarchy) ActivationChanged(go, false);
			foreach (Transform t in go.transform.Tree().ToArray())
			{
				foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>())
					if (b.awoken) Message(b, "OnDestroy", null);
				foreach (Component x in t.gameObject.components) x.destroyed = true;
				t.gameObject.destroyed = true;
				objects.Remove(t.gameObject);
			}
			invokes.RemoveAll(i => i.owner.destroyed);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		// --- Instantiate: a deep copy of the tree, its references inside the tree pointed at the copies ---
		internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>();
			building++;
			GameObject copy;
			try
			{
				copy = CopyTree(source, map, false);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
				copy.name = source.name + "(Clone)";
				if (parent != null) copy.transform.SetParent(parent, false);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			}
			finally { building--; }
			if (copy.activeInHierarchy) Awaken(copy);
			return original is GameObject ? copy : (Object)map[original];
		}
		internal static GameObject CopyTree(GameObject source, Dictionary<object, object> map, bool template)
		{
			var copy = new GameObject(source.name, template) { tag = source.tag, layer = source.layer, activeSelfValue = source.activeSelfValue };
			if (!template) objects.Add(copy);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components.Skip(1))
				map[c] = AddComponent(copy, c.GetType(), false);
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map, template).transform.SetParent(copy.transform, false);
			return copy;
		}
		internal static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (Serialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}
		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in list) copy.Add(CopyValue(x, map));
				return copy;
			}
			// Generic dictionaries are deep-copied into a clone here; Unity's serializer does not
			// serialize Dictionary fields, so an instantiated copy there does not receive their
			// contents.
			if (v is IDictionary dict && v.GetType().IsGenericType)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(v.GetType());
				foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map);
				return copy;
			}
			if (v is Events.UnityEventBase || v.GetType().IsSerializable)
			{
				// The copy is made without running its constructor, and every field except
				// [NonSerialized] ones is copied, private or not; Unity builds such an object
				// through its constructor and copies only public or [SerializeField] fields, so a
				// plain private field keeps whatever the constructor gives it.
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
				for (Type t = v.GetType(); t != null; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						f.SetValue(copy, f.IsNotSerialized ? null : CopyValue(f.GetValue(v), map));
				return copy;
			}
			return v;
		}

		// --- coroutines and Invoke ---
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) { Debug.LogError("Coroutine '" + method + "' couldn't be started"); return null; }
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, method = method };
			c.routines.Push(routine);
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToArray()) { c.done = true; coroutines.Remove(c); }
		}
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.routines.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; break; }
				if (!more)
				{
					c.routines.Pop();
					if (c.routines.Count == 0) c.done = true;
					continue;
				}
				if (top.Current is IEnumerator nested) { c.routines.Push(nested); continue; }
				c.wait = top.Current;
				c.frame = frame;
				if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
				break;
			}
			if (c.done) coroutines.Remove(c);
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
				bool ready = c.wait is WaitForSeconds ? Time.time >= c.until - 1e-4f
					: c.wait is Coroutine inner ? inner.done
					: c.wait is WaitForEndOfFrame || c.frame < frame;
				if (ready) Step(c);
			}
		}
		internal static void Invoke(MonoBehaviour owner, string method, float time, float rate)
		{
			invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, rate = rate });
		}
		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time, rate;
		}

		// --- what the host and the tests do ---
		public static void Call(string path, string componentMethod, string argument)
		{
			string[] parts = componentMethod.Split('.');
			GameObject go = Require(path);
			Component c = go.GetComponent(parts[0]) ?? throw new ArgumentException(path + " has no " + parts[0]);
			MethodInfo m = FindMethod(c.GetType(), parts[1], argument != null);
			Message(c, parts[1], argument == null ? null : ParseArgument(argument, m.GetParameters().FirstOrDefault()?.ParameterType));
		}
		internal static object ParseArgument(string text, Type type)
		{
			if (type == null || type == typeof(string) || type == typeof(object)) return text;
			if (type.IsEnum) return Enum.Parse(type, text);
			return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
		}
		// Finds an object by its path, active or not, in the scene or among the kept objects. A name may
		// end in [N]: the Nth (from 0) of the objects of that name there, in sibling order (Choice(Clone)[1]).
		public static GameObject Require(string path)
		{
			GameObject found = FindAny(path);
			if (found == null) throw new ArgumentException("no object " + path);
			return found;
		}
		public static GameObject FindAny(string path)
		{
			string[] parts = path.Split('/');
			int index = Indexed(ref parts[0]);
			var roots = objects.ToArray().Where(g => g.transform.parent == null && g.name == parts[0]);
			foreach (GameObject g in index < 0 ? roots : roots.Skip(index).Take(1))
			{
				Transform t = g.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
				{
					string name = parts[i];
					int n = Indexed(ref name);
					t = t.children.Where(c => c.name == name && !c.destroyed).ElementAtOrDefault(Math.Max(n, 0));
				}
				if (t != null) return t.gameObject;
			}
			return null;
		}
		// "Name[N]" becomes "Name" and gives N; a name without an index gives -1
		static int Indexed(ref string name)
		{
			int open = name.LastIndexOf('[');
			if (open < 0 || !name.EndsWith("]") || !int.TryParse(name.Substring(open + 1, name.Length - open - 2), out int n) || n < 0) return -1;
			name = name.Substring(0, open);
			return n;
		}
		// A finger down and up at a screen pixel (the mouse follows the first finger).
		public static void Tap(float x, float y)
		{
			var p = new Vector2(x, y);
			Input.InjectMouse(p, true);
			Input.InjectTouches(new Touch { position = p, phase = TouchPhase.Began });
			Frame();
			Input.InjectMouse(p, false);
			Input.InjectTouches(new Touch { position = p, phase = TouchPhase.Ended });
			Frame();
			Frame();
		}
		// A tap on the centre of the object's collider (or its first child's), as the camera shows it.
		public static void Tap(GameObject target)
		{
			Collider2D collider = target.GetComponentInChildren<Collider2D>(true) ?? throw new ArgumentException(target.name + " has no collider");
			Vector3 screen = Camera.main.WorldToScreenPoint(collider.bounds.center);
			Tap(screen.x, screen.y);
		}
		// Fingers pressed at from, moved to to over the seconds given, then lifted (the mouse follows the first finger).
		public static void Move(Vector2[] from, Vector2[] to, float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			Vector2[] at = from.ToArray();
			for (int f = 0; f <= frames + 1; f++)
			{
				TouchPhase phase = f == 0 ? TouchPhase.Began : f > frames ? TouchPhase.Ended : TouchPhase.Moved;
				Touch[] touches = new Touch[from.Length];
				for (int i = 0; i < from.Length; i++)
				{
					Vector2 next = f == 0 || f > frames ? at[i] : from[i] + (to[i] - from[i]) * ((float)f / frames);
					touches[i] = new Touch { fingerId = i, position = next, deltaPosition = next - at[i], phase = phase };
					at[i] = next;
				}
				Input.InjectMouse(at[0], phase != TouchPhase.Ended);
				Input.InjectTouches(touches);
				Frame();
			}
			Frame();
		}
		public static void Pause(bool paused) { BroadcastAll("OnApplicationPause", paused); }
		public static IEnumerable<GameObject> Roots { get { return objects.Where(g => g.transform.parent == null).ToArray(); } }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
}
