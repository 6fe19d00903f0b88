// The host: plays the engine's part for the game. It builds scene 0, plays frames and delivers the
// player's input from a script (or standard input), one command a line; see README.md.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	static int Main(string[] args)
	{
		string data = "data", script = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--content") Engine.ContentFolder = Path.GetFullPath(args[++i]);
			else if (args[i] == "--language") Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[++i]);
			else script = args[i];
		}
		Engine.Boot(data);
		TextReader input = script == null ? Console.In : new StreamReader(script);
		string line;
		while (!Engine.quit && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "" || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try { Run(line); }
			catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("! " + e.Message);
			}
		}
		return 0;
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Run(string line)
	{
		string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(a[0].Length).Trim();
		switch (a[0])
		{
			case "wait": Engine.Run(F(a[1])); break;
			case "click": UI.Click(Engine.Require(rest)); Engine.Frame(); break;
			case "hold":
				int cut = rest.LastIndexOf(' ');
				GameObject held = Engine.Require(rest.Substring(0, cut));
				UI.Press(held);
				Engine.Run(F(rest.Substring(cut + 1)));
				UI.Release(held);
				Engine.Frame();
				break;
			case "tap":
				Engine.Tap(Engine.Require(rest));
				break;
			case "tapat": Engine.Tap(F(a[1]), F(a[2])); break;
			case "drag": Move(new[] { new Vector2(F(a[1]), F(a[2])) }, new[] { new Vector2(F(a[3]), F(a[4])) }, F(a[5])); break;
			case "pinch":
				float x = F(a[1]), y = F(a[2]), d1 = F(a[3]) / 2, d2 = F(a[4]) / 2;
				Move(new[] { new Vector2(x - d1, y), new Vector2(x + d1, y) }, new[] { new Vector2(x - d2, y), new Vector2(x + d2, y) }, F(a[5]));
				break;
			case "key": Input.InjectKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); Engine.Frame(); break;
			case "call":
				int m = Array.FindIndex(a, 2, t => System.Text.RegularExpressions.Regex.IsMatch(t, @"^\w+\.\w+$"));
				Engine.Call(string.Join(" ", a.Skip(1).Take(m - 1)), a[m], m + 1 < a.Length ? string.Join(" ", a.Skip(m + 1)) : null);
				Engine.Frame();
				break;
			case "pause": Engine.Pause(true); Engine.Frame(); break;
			case "resume": Engine.Pause(false); Engine.Frame(); break;
			case "quit": Application.Quit(); break;
			case "print": Print(Engine.Require(rest)); break;
			case "scene":
				var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
				Console.WriteLine(scene.name + " (" + scene.buildIndex + ")");
				break;
			case "prefs": foreach (string p in PlayerPrefs.Dump()) Console.WriteLine(p); break;
			default: throw new ArgumentException("unknown command " + a[0]);
		}
	}

	// Fingers pressed at from, moved to to over the seconds given, then lifted.
	static void Move(Vector2[] from, Vector2[] to, float seconds)
	{
		int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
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
			Engine.Frame();
		}
		Engine.Frame();
	}

	// a script's public numbers, flags and texts
	static string Fields(Component c)
	{
		return string.Join(" ", c.GetType().GetFields().Where(f => !f.IsStatic && (f.FieldType.IsPrimitive || f.FieldType == typeof(string)))
			.Select(f => f.Name + "=" + Convert.ToString(f.GetValue(c), CultureInfo.InvariantCulture)));
	}

	static void Print(GameObject go)
	{
		Console.WriteLine(go.name + (go.activeInHierarchy ? " active" : go.activeSelf ? " inactive (parent)" : " inactive"));
		foreach (Component c in go.GetComponents<Component>())
		{
			string value = c is Text t ? "text=\"" + t.text + "\""
				: c is Image i ? "fillAmount=" + i.fillAmount.ToString("0.###", CultureInfo.InvariantCulture) + " sprite=" + (i.sprite ? i.sprite.name : "none")
				: c is Button b ? "interactable=" + b.interactable
				: c is Animator an ? an.ToString()
				: c is AudioSource s ? "playing=" + s.isPlaying + " volume=" + s.volume.ToString("0.###", CultureInfo.InvariantCulture) + " clip=" + (s.clip ? s.clip.name : "none")
				: c is ParticleSystem ps ? "playing=" + ps.isPlaying
				: c is Transform tr ? "position=" + tr.position + (tr is RectTransform rt && rt.anchoredPosition != Vector2.zero ? " anchoredPosition=" + rt.anchoredPosition : "")
				: c is Camera cam ? "orthographicSize=" + cam.orthographicSize.ToString("0.###", CultureInfo.InvariantCulture)
				: c.GetType().Assembly == typeof(Program).Assembly || c.GetType().Assembly == typeof(Engine).Assembly ? (c is Behaviour be ? "enabled=" + be.enabled : "")
				: Fields(c);
			Console.WriteLine("  " + c.GetType().Name + " " + value);
		}
		// the children, with the texts they hold
		foreach (Transform child in go.transform)
		{
			string texts = string.Join(" | ", child.GetComponentsInChildren<Text>(true).Select(t => t.text).Where(t => t != ""));
			Console.WriteLine("  - " + child.name + (child.gameObject.activeSelf ? "" : " (inactive)") + (texts == "" ? "" : ": " + texts));
		}
	}
}
