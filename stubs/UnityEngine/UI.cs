// Stand-in for the engine (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): UI values,
// buttons with persistent and runtime listeners, the selected object and pointer handlers. No layout.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEventBase
	{
		// calls wired in the scene list: object, component type, method, argument
		[Serializable]
		internal class PersistentCall
		{
			public Object target;
			public string method;
			public string argument;
			public Object objectArgument;
		}
		internal List<PersistentCall> persistent = new List<PersistentCall>();
		internal void AddPersistent(Object target, string method, string argument, Object objectArgument)
		{
			persistent.Add(new PersistentCall { target = target, method = method, argument = argument, objectArgument = objectArgument });
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { (listeners = listeners ?? new List<UnityAction>()).Add(call); }
		public void RemoveAllListeners() { listeners?.Clear(); }
		public void Invoke()
		{
			foreach (PersistentCall call in persistent.ToArray())
				if (call.target)
				{
					var m = Engine.FindMethod(call.target.GetType(), call.method, call.argument != null);
					object argument = call.objectArgument ?? (call.argument == null ? null : Engine.ParseArgument(call.argument, m?.GetParameters().FirstOrDefault()?.ParameterType));
					Engine.Message(call.target, call.method, argument);
				}
			foreach (UnityAction action in (listeners ?? new List<UnityAction>()).ToArray())
			{
				try { action(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; private set; }
		public GameObject currentSelectedGameObject { get; private set; }
		void OnEnable() { current = this; }
		void OnDisable() { if (current == this) current = null; }
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}
	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}
	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1f;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
	}
	public class RawImage : Graphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}
	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		internal bool IsInteractable() { return interactable && enabled; }
	}
	public class Button : Selectable
	{
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
	}

	// What a finger or the mouse does to a UI object: press, release and click on the object.
	public static class UI
	{
		public static void Click(GameObject target)
		{
			Press(target);
			Release(target);
		}
		public static void Press(GameObject target)
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(target);
			var data = new PointerEventData { position = Input.mousePosition };
			foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(target)) Guard(() => h.OnPointerDown(data));
		}
		public static void Release(GameObject target)
		{
			var data = new PointerEventData { position = Input.mousePosition };
			foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(target)) Guard(() => h.OnPointerUp(data));
			if (!target.activeInHierarchy) return;
			Button button = target.GetComponent<Button>();
			if (button != null && button.IsInteractable()) button.onClick.Invoke();
		}
		static IEnumerable<T> Handlers<T>(GameObject target)
		{
			return target.activeInHierarchy ? target.GetComponents<T>().Where(h => ((Behaviour)(object)h).enabled) : new T[0];
		}
		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}
