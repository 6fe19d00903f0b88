// Stand-in for the engine (UnityEngine.SceneManagement): the scene API over plain scene lists, and the
// loader of scene lists (src/Scenes/<Name>.scene, build order in src/Scenes/BuildOrder.txt) and prefab
// lists (*.prefab, loaded as templates whose scripts never run). Syntax of both:
//   # a comment
//   PATH : Comp1 Comp2               an object by its path (parents first) and its components
//     field = VALUE                  a field or property of the first component that has it
//     Comp.field = VALUE             the same on the named component
//     active = false | tag = T | layer = N     the object's own values
//     onClick = PATH : Comp.Method [ARG]       a persistent call of the Button's onClick, one a line
//                                              (Comp may be GameObject; ARG may be an object PATH)
// VALUE: a number, true/false, text (quotes optional), an enum name, (x, y[, z]) for a vector, PATH
// (the object, or the field type's component on it), @FILE (a prefab list, path below src/), a list
// [a, b], or blank (a blank Sprite, Texture2D or AudioClip). A prefab list's first object is its root.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class AsyncOperation : CustomYieldInstruction
	{
		internal int scene;
		internal bool loaded;
		public bool allowSceneActivation = true;
		public override bool keepWaiting { get { return !loaded; } }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		static Scene active;
		static int pending = -1;
		static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

		static string[] BuildOrder { get { return File.ReadAllLines(Path.Combine(Engine.GameFolder, "Scenes", "BuildOrder.txt")).Where(l => l.Trim() != "").Select(l => l.Trim()).ToArray(); } }
		static int Index(string name)
		{
			int i = Array.IndexOf(BuildOrder, name);
			// This stub throws here, while Unity logs this as an error and loads nothing.
			if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			return i;
		}

		internal static void Reset() { sceneLoaded = null; operations.Clear(); pending = -1; }
		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string name) { LoadScene(Index(name)); }
		/// <summary>
		/// The index is not range-checked here. An index outside the build order fails later in
		/// Build with an IndexOutOfRangeException, while Unity logs an error and loads nothing.
		/// </summary>
		public static void LoadScene(int index) { pending = index; }
		public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(Index(name)); }
		public static AsyncOperation LoadSceneAsync(int index)
		{
			var op = new AsyncOperation { scene = index };
			operations.Add(op);
			return op;
		}

		internal static void LoadPending()
		{
			AsyncOperation op = operations.FirstOrDefault(o => o.allowSceneActivation);
			if (op != null) { operations.Clear(); pending = op.scene; }
			if (pending < 0) return;
			int index = pending;
			pending = -1;
			foreach (GameObject g in Engine.Roots.Where(g => !g.keep)) Engine.DestroyNow(g);
			Build(index);
			if (op != null) op.loaded = true;
		}

		internal static void Build(int index)
		{
			operations.Clear();
			pending = -1;
			string name = BuildOrder[index];
			active = new Scene { name = name, buildIndex = index };
			SceneList.Load(Path.Combine(Engine.GameFolder, "Scenes", name + ".scene"), false);
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}
	}

	internal static class SceneList
	{
		class Entry
		{
			public GameObject go;
			public List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
		}

		internal static GameObject LoadPrefab(string file) { return Load(file, true); }

		internal static GameObject Load(string file, bool template)
		{
			var entries = new Dictionary<string, Entry>();
			var order = new List<Entry>();
			Entry current = null;
			GameObject root = null;
			Engine.building++;
			try
			{
				foreach (string raw in File.ReadAllLines(file))
				{
					string line = raw.Trim();
					if (line == "" || line.StartsWith("#")) continue;
					if (!char.IsWhiteSpace(raw[0]))
					{
						string[] parts = line.Split(new[] { ':' }, 2);
						string path = parts[0].Trim();
						current = new Entry { go = Make(path, entries, template) };
						if (root == null) root = current.go;
						order.Add(current);
						if (parts.Length > 1)
							foreach (string comp in parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
								Engine.AddComponent(current.go, FindType(comp), false);
					}
					else
					{
						int eq = line.IndexOf('=');
						current.values.Add(new KeyValuePair<string, string>(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim()));
					}
				}
				foreach (Entry e in order)
				{
					foreach (var v in e.values) Assign(e.go, v.Key, v.Value, entries, file);
					foreach (Component c in e.go.components) FillEmpty(c);
				}
			}
			finally { Engine.building--; }
			if (!template)
				foreach (Entry e in order.Where(e => e.go.transform.parent == null))
					if (e.go.activeInHierarchy) Engine.Awaken(e.go);
			return root;
		}

		static GameObject Make(string path, Dictionary<string, Entry> entries, bool template)
		{
			if (entries.TryGetValue(path, out Entry known)) return known.go;
			int slash = path.LastIndexOf('/');
			var go = new GameObject(path.Substring(slash + 1), template);
			if (!template) Engine.objects.Add(go);
			if (slash > 0) go.transform.SetParent(Make(path.Substring(0, slash), entries, template).transform, false);
			entries[path] = new Entry { go = go };
			return go;
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type t)) return t;
			try { Assembly.Load("Game"); } catch (IOException) { }
			t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
				.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
			return types[name] = t ?? throw new ArgumentException("no component type " + name);
		}

		static void Assign(GameObject go, string key, string text, Dictionary<string, Entry> entries, string file)
		{
			switch (key)
			{
				case "active": go.activeSelfValue = bool.Parse(text); return;
				case "tag": go.tag = text; return;
				case "layer": go.layer = int.Parse(text); return;
				case "onClick":
					string[] call = text.Split(new[] { ':' }, 2);
					string[] method = call[1].Trim().Split(new[] { ' ' }, 2);
					string[] cm = method[0].Split('.');
					Object target = Resolve(call[0].Trim(), cm[0] == "GameObject" ? typeof(GameObject) : FindType(cm[0]), entries);
					string argument = method.Length > 1 ? method[1] : null;
					Type parameter = Engine.FindMethod(target.GetType(), cm[1], argument != null)?.GetParameters().FirstOrDefault()?.ParameterType;
					bool objectArgument = parameter != null && typeof(Object).IsAssignableFrom(parameter);
					go.GetComponent<UI.Button>().onClick.AddPersistent(target, cm[1], objectArgument ? null : argument, objectArgument ? Resolve(argument, parameter, entries) : null);
					return;
			}
			string[] dotted = key.Split('.');
			IEnumerable<Component> owners = dotted.Length > 1 ? go.components.Where(c => c.GetType().Name == dotted[0]) : go.components.Skip(1).Concat(go.components.Take(1));
			string member = dotted[dotted.Length - 1];
			foreach (Component c in owners)
			{
				FieldInfo f = Field(c.GetType(), member);
				if (f != null) { f.SetValue(c, Parse(text, f.FieldType, member, entries)); return; }
				PropertyInfo p = c.GetType().GetProperty(member, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (p != null && p.CanWrite) { p.SetValue(c, Parse(text, p.PropertyType, member, entries)); return; }
			}
			throw new ArgumentException(file + ": " + go.name + " has no field " + key);
		}
		static FieldInfo Field(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) return f;
			}
			return null;
		}

		static object Parse(string text, Type type, string name, Dictionary<string, Entry> entries)
		{
			if (type == typeof(string)) return text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				string inner = text.Trim().TrimStart('[').TrimEnd(']');
				var items = inner.Trim() == "" ? new string[0] : Split(inner);
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (string item in items) list.Add(Parse(item.Trim(), element, name, entries));
				if (!type.IsArray) return list;
				Array a = Array.CreateInstance(element, list.Count);
				list.CopyTo(a, 0);
				return a;
			}
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Rect))
			{
				float[] n = text.Trim('(', ')', ' ').Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
				if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
				if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
				if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
				return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
			}
			if (type.IsEnum) return Enum.Parse(type, text);
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (text == "null") return null;
				if (text == "blank")
				{
					if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
					Object blank = (Object)Activator.CreateInstance(type, true);
					blank.name = name;
					return blank;
				}
				return Resolve(text, type, entries);
			}
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
		static IEnumerable<string> Split(string inner)
		{
			int depth = 0, start = 0;
			for (int i = 0; i < inner.Length; i++)
			{
				if (inner[i] == '(') depth++;
				else if (inner[i] == ')') depth--;
				else if (inner[i] == ',' && depth == 0) { yield return inner.Substring(start, i - start); start = i + 1; }
			}
			yield return inner.Substring(start);
		}

		static Object Resolve(string path, Type type, Dictionary<string, Entry> entries)
		{
			GameObject go;
			if (path.StartsWith("@")) go = (GameObject)Resources.Asset(Path.Combine(Engine.GameFolder, path.Substring(1) + ".prefab"), typeof(GameObject));
			else go = entries.TryGetValue(path, out Entry e) ? e.go : Engine.FindAny(path);
			if (go == null) throw new ArgumentException("no object " + path);
			if (type == typeof(GameObject) || type == typeof(Object)) return go;
			return go.GetComponent(type) ?? throw new ArgumentException(path + " has no " + type.Name);
		}

		// Serialized lists, arrays, strings and serializable classes that the list leaves unset start empty.
		static void FillEmpty(Component c)
		{
			if (c.GetType().Assembly == typeof(Object).Assembly) return;
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!Engine.Serialized(f) || f.GetValue(c) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(c, "");
					else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
					else if (ft.IsSerializable && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null && !ft.IsInterface)
						f.SetValue(c, Activator.CreateInstance(ft));
				}
		}
	}
}
