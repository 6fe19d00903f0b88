// Stand-in for the Android native layer: what the game's activity answers to the calls of the
// scripts (ads, billing, analytics, notifications, the content manager).
using System;
using System.Collections.Generic;

namespace UnityEngine.Android
{
	public static class NativeActivity
	{
		// every call the scripts made, for the host and the tests to read
		public static readonly List<string> calls = new List<string>();
		internal static void Reset() { calls.Clear(); }

		internal static void Call(string method, string[] args)
		{
			calls.Add(method + "(" + string.Join(", ", args) + ")");
		}
	}
}
