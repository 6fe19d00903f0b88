/*
 * Boots the game for tests with its own data folder under the temp directory, a new one unless a
 * folder is passed, and gathers what the game prints into Output, which each boot clears. Until
 * steps frames until a condition holds and fails once a budget of simulated time is used up. The
 * static state here is shared by all tests, so parallel test runs are turned off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the host does, each test with its own data folder.
static class TestGame
{
	// what the game printed since the last boot
	public static readonly System.Collections.Generic.List<string> Output = new System.Collections.Generic.List<string>();

	public static string NewData()
	{
		return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
	}

	public static void Boot(string data = null, SystemLanguage language = SystemLanguage.English)
	{
		Application.systemLanguage = language;
		Output.Clear();
		Engine.output = Output.Add;
		Engine.Boot(data ?? NewData());
	}

	public static void Until(Func<bool> done, float seconds = 20f)
	{
		// Time is counted in simulated frame steps rather than clock time, and a condition that is
		// already true runs no frame at all.
		for (float t = 0; !done(); t += Engine.FrameTime)
		{
			if (t > seconds) throw new TimeoutException("not reached in " + seconds + " s");
			Engine.Frame();
		}
	}

	public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

	public static void ToMainMenu() { Until(() => Scene == "MainMenu"); Engine.Frame(); }

	public static T Get<T>(string path) { return Engine.Require(path).GetComponent<T>(); }

	public static void NoExceptions() { Assert.DoesNotContain(Engine.log, l => l.StartsWith("Exception") || l.StartsWith("Error")); }
}
