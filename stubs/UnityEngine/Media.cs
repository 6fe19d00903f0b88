// Stand-in for the engine (UnityEngine): blank art and sound, TextAsset and Resources, renderers,
// AudioSource, Animator (states and parameters, no clips), ParticleSystem and the immediate GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width = 1, height = 1;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// blank art: the image is not decoded
		public bool LoadImage(byte[] data) { return data != null; }
	}
	public class RenderTexture : Texture { }
	public class Sprite : Object
	{
		public Texture2D texture = new Texture2D(1, 1);
		public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
		public Rect textureRect { get { return rect; } }
	}
	public class AudioClip : Object
	{
		public float length;
	}
	public class Material : Object
	{
		// no drawing: the offset is not used
		public void SetTextureOffset(string name, Vector2 offset) { }
	}
	public class RuntimeAnimatorController : Object { }
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	// Resources.Load("a/b") reads src/Resources/a/b.*: .prefab is a prefab list, .json/.xml/.txt a
	// TextAsset, an empty .png a blank Texture2D (or Sprite), an empty .wav a blank AudioClip.
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		/// <summary>
		/// The type only chooses Sprite or Texture2D for a .png, and every other file comes back as
		/// its extension decides. So Load&lt;T&gt; throws InvalidCastException on a mismatch, where
		/// Unity returns null for an asset of another type.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string folder = Path.Combine(Engine.GameFolder, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
			return file == null ? null : Asset(file, type);
		}
		internal static Object Asset(string file, Type type)
		{
			string key = file + ":" + type;
			if (loaded.TryGetValue(key, out Object o) && o) return o;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file))
			{
				case ".prefab": o = SceneManagement.SceneList.LoadPrefab(file); break;
				case ".png": o = type == typeof(Sprite) ? new Sprite { name = name } : (Object)new Texture2D(1, 1) { name = name }; break;
				case ".wav": o = new AudioClip { name = name }; break;
				default: o = new TextAsset { name = name, text = File.ReadAllText(file) }; break;
			}
			return loaded[key] = o;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer
	{
		public Material material = new Material();
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		/// <summary>
		/// The z axis is ignored here, while Unity also checks z.
		/// </summary>
		public bool Contains(Vector3 p) { return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }
		public float time;
		/// <summary>
		/// isPlaying stays true until Stop, time is never advanced and loop is never read, while
		/// Unity clears isPlaying once a clip that does not loop has ended.
		/// </summary>
		public void Play() { isPlaying = clip != null; time = 0; }
		public void Stop() { isPlaying = false; }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name || (state != null && state.EndsWith("." + name)); }
	}
	public class Animator : Behaviour
	{
		public float speed = 1f;
		readonly Dictionary<int, string> states = new Dictionary<int, string>();
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void Play(string state) { Play(state, 0, 0f); }
		public void Play(string state, int layer) { Play(state, layer, 0f); }
		public void Play(string state, int layer, float normalizedTime) { states[layer < 0 ? 0 : layer] = state; }
		public void StopPlayback() { }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			states.TryGetValue(layer, out string state);
			return new AnimatorStateInfo { state = state };
		}
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
		// what the host's "print" shows
		public override string ToString()
		{
			return string.Join(" ", states.Select(s => "state" + s.Key + "=" + s.Value).Concat(parameters.Select(p => p.Key + "=" + p.Value)));
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
	}
	public class GUIStyleState
	{
		public Color textColor;
	}
	public static class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { }
	}
}
