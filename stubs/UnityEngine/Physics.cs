// Stand-in for the engine (UnityEngine): the orthographic Camera and 2D physics (box colliders,
// RaycastAll at a point, trigger, OnMouseDown and pointer press messages). No rigid bodies, no drawing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		float aspectValue;
		public float aspect
		{
			get { return aspectValue > 0 ? aspectValue : Screen.width * rect.width / (Screen.height * rect.height); }
			set { aspectValue = value; }
		}
		public static Camera main
		{
			get
			{
				return Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
					.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 p)
		{
			return new Vector3((p.x / Screen.width - rect.x) / rect.width, (p.y / Screen.height - rect.y) / rect.height, p.z);
		}
		Vector3 ViewportToScreenPoint(Vector3 p)
		{
			return new Vector3((p.x * rect.width + rect.x) * Screen.width, (p.y * rect.height + rect.y) * Screen.height, p.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			// Only the position, orthographicSize and aspect are used here. The transform's
			// rotation and the orthographic flag are ignored, while Unity applies the camera's
			// rotation and its full projection.
			return new Vector3(c.x + (p.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
	}
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one, offset;
		/// <summary>
		/// The box stays axis-aligned and ignores the transform's rotation, while Unity's bounds
		/// enclose the rotated box.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 world = Vector3.Scale(s, new Vector3(size.x, size.y, 0));
				return new Bounds(transform.position + Vector3.Scale(s, offset), new Vector3(Mathf.Abs(world.x), Mathf.Abs(world.y), 0));
			}
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
		static GameObject pressed;

		internal static void Reset() { touching.Clear(); pressed = null; }
		static IEnumerable<Collider2D> Colliders()
		{
			return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.Live).ToArray();
		}
		// The colliders under a point, nearest the camera (lowest z) first, then the later in the tree.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
		{
			// The direction argument is ignored, so this only finds colliders that contain the
			// origin. Unity's RaycastAll casts along the direction.
			return Colliders().Reverse().Where(c => c.bounds.Contains(origin)).OrderBy(c => c.transform.position.z)
				.Select(c => new RaycastHit2D { collider = c, point = origin }).ToArray();
		}

		internal static void Simulate()
		{
			Collider2D[] all = Colliders().ToArray();
			var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && Overlap(all[i].bounds, all[j].bounds))
						now.Add(new KeyValuePair<Collider2D, Collider2D>(all[i], all[j]));
			foreach (var pair in now) Send(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToArray()) Send(pair, "OnTriggerExit2D");
			touching = now;
			if (Input.GetMouseButtonDown(0) && Camera.main != null)
			{
				RaycastHit2D[] hits = RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
				if (hits.Length > 0) hits[0].collider.gameObject.SendMessage("OnMouseDown");
				// A press on an object with pointer handlers, hit by its collider (there is no layout),
				// goes to them, and the release to the same object, as the event system does.
				pressed = hits.Select(h => h.collider.gameObject).FirstOrDefault(g => g.GetComponent<EventSystems.IPointerDownHandler>() != null);
				if (pressed != null) UI.UI.Press(pressed);
			}
			else if (Input.GetMouseButtonUp(0) && pressed != null)
			{
				UI.UI.Release(pressed);
				pressed = null;
			}
		}
		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
		}
		static void Send(KeyValuePair<Collider2D, Collider2D> pair, string message)
		{
			if (pair.Key) pair.Key.SendMessage(message, pair.Value);
			if (pair.Value) pair.Value.SendMessage(message, pair.Key);
		}
	}
}
