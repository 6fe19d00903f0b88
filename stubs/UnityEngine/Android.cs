// Stand-in for the engine (UnityEngine): the Java bridge. Only the activity of
// "com.unity3d.player.UnityPlayer" is there; its calls reach the native-layer stand-in
// (stubs/Android), whose answers come back by object and method name, as UnitySendMessage does,
// on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		static readonly List<KeyValuePair<float, string[]>> messages = new List<KeyValuePair<float, string[]>>();
		internal static void Reset() { messages.Clear(); }

		public void Call(string method, params object[] args)
		{
			Android.NativeActivity.Call(method, args.Select(a => a?.ToString()).ToArray());
		}
		public void Dispose() { }

		// what the native side does to answer: a message to a GameObject, delivered next frame or once
		// `after` seconds of real time have passed
		internal static void UnitySendMessage(string objectName, string method, string message, float after = 0)
		{
			messages.Add(new KeyValuePair<float, string[]>(Time.realtimeSinceStartup + after, new[] { objectName, method, message }));
		}
		internal static void Deliver()
		{
			string[][] due = messages.Where(m => m.Key <= Time.realtimeSinceStartup).Select(m => m.Value).ToArray();
			messages.RemoveAll(m => m.Key <= Time.realtimeSinceStartup);
			foreach (string[] m in due)
			{
				GameObject target = GameObject.Find(m[0]);
				if (target == null) Debug.Log("SendMessage: object " + m[0] + " not found!");
				else target.SendMessage(m[1], m[2]);
			}
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly string className;
		public AndroidJavaClass(string className) { this.className = className; }
		public T GetStatic<T>(string field)
		{
			if (className == "com.unity3d.player.UnityPlayer" && field == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject();
			throw new Exception("java.lang.NoSuchFieldError: " + className + "." + field);
		}
	}
}
