/*
 * Drives the game from the console. Main reads --web, --relay and --data, and takes any other
 * argument as the first scene's name. It points the Application folders under the data folder,
 * gives the addresses to SceneData.Register and builds the first scene. A background thread queues
 * console lines while the main loop runs one Engine.Frame per pass and hands at most one queued
 * line per pass to Run, holding lines back while a wait is pending. Show prints paths through
 * PathOf in the same name[n] form that Find and Walk read back, so a path copied from show output
 * can be clicked.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It builds the first scene, runs frames on the stand-in clock
/// and, between frames, takes typed lines: click PATH, type PATH TEXT, key NAME, wait SECONDS,
/// show [PATH], scene, quit.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// Defaults point at this machine; the relay is host:port and is split further down.
		string web = "http://127.0.0.1:8480";
		string relay = "127.0.0.1:8481";
		string data = Path.Combine(Environment.CurrentDirectory, ".player-data");
		string first = SceneData.FirstScene;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--web": web = args[++i]; break;
				case "--relay": relay = args[++i]; break;
				case "--data": data = args[++i]; break;
				default: first = args[i]; break;
			}
		}
		Application.persistentDataPath = Path.Combine(data, "persistent");
		Application.temporaryCachePath = Path.Combine(data, "cache");
		Application.streamingAssetsPath = Path.Combine(data, "StreamingAssets");
		Application.dataPath = Path.Combine(data, "Data");
		Directory.CreateDirectory(Application.temporaryCachePath);
		string last = null;
		// Starts two frames back so the gap test also passes for a line logged at frame 0.
		int lastFrame = -2;
		// A line the game logs again frame after frame (e.g. from OnGUI) prints once.
		Engine.Log = line =>
		{
			// Prints unless the line repeats the previous one within a frame: a line logged at
			// frames 5, 6 and 7 prints once, and again at frame 9, since 9 - 7 > 1.
			if (line != last || Time.frameCount - lastFrame > 1)
			{
				Console.WriteLine(line);
			}
			last = line;
			lastFrame = Time.frameCount;
		};
		Engine.LogError = Engine.Log;

		string[] relayParts = relay.Split(':');
		// Scenes must be registered first, because LoadFirstScene logs an error and builds nothing
		// for a name that is not registered.
		SceneData.Register(web, relayParts[0], int.Parse(relayParts[1]));
		Engine.LoadFirstScene(first);
		Console.WriteLine("[scene " + Application.loadedLevelName + "]");

		BlockingCollection<string> lines = new BlockingCollection<string>();
		// Console.ReadLine blocks, so reading runs on its own thread and frames keep running while
		// nothing is typed.
		Thread reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lines.Add(line);
			}
			// End of input becomes a quit, so the loop ends when a piped script runs out.
			lines.Add("quit");
		});
		// A background thread does not keep the process alive once Main returns.
		reader.IsBackground = true;
		reader.Start();

		string scene = Application.loadedLevelName;
		float waitUntil = 0f;
		while (!Engine.HasQuit)
		{
			string line;
			// One line per pass, so a frame runs between commands and a click's effects appear
			// before the next line; lines stay queued until the wait deadline passes.
			if (Time.realtimeSinceStartup >= waitUntil && lines.TryTake(out line))
			{
				// Every command except a valid wait returns 0, which is already past, so the next
				// line can run on the next pass.
				waitUntil = Run(line.Trim());
			}
			Engine.Frame();
			// A scene change requested during a frame is built at the end of that frame, so the
			// new name shows up here.
			if (Application.loadedLevelName != scene)
			{
				scene = Application.loadedLevelName;
				Console.WriteLine("[scene " + scene + "]");
			}
		}
		return 0;
	}

	/// <summary>Carries out one typed line; answers the clock time until which lines wait.</summary>
	public static float Run(string line)
	{
		// Splits off only the command word, so the rest keeps its spaces; an empty line falls into
		// the empty case.
		string[] parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = parts.Length > 1 ? parts[1] : string.Empty;
		switch (parts.Length == 0 ? string.Empty : parts[0])
		{
			case "click":
				GameObject target = Find(rest);
				if (target == null)
				{
					Console.WriteLine("no active object at " + rest);
				}
				else if (!UITouch.Click(target))
				{
					Console.WriteLine(rest + " is not touchable");
				}
				break;
			case "type":
				// Splits at the first space, so the text may contain spaces; with no text, the
				// field is emptied.
				string[] pathAndText = rest.Split(new[] { ' ' }, 2);
				GameObject field = Find(pathAndText[0]);
				if (field == null || field.GetComponent<UIInput>() == null)
				{
					Console.WriteLine("no input at " + pathAndText[0]);
				}
				else
				{
					field.GetComponent<UIInput>().value = pathAndText.Length > 1 ? pathAndText[1] : string.Empty;
				}
				break;
			case "key":
				KeyCode key;
				// Matching ignores case, so key escape and key Escape are the same key.
				if (Enum.TryParse(rest, true, out key))
				{
					// The key is queued and counts as down for the next frame only.
					Engine.PressKey(key);
				}
				else
				{
					Console.WriteLine("no key " + rest);
				}
				break;
			case "wait":
				float seconds;
				// Invariant culture, so wait 0.5 parses the same under every locale.
				if (float.TryParse(rest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
				{
					// The deadline is on the real clock: wait 2 at 10.0 s holds further lines
					// until 12.0 s, while frames keep running.
					return Time.realtimeSinceStartup + seconds;
				}
				Console.WriteLine("wait takes seconds");
				break;
			case "show":
				Console.Write(Show(rest));
				break;
			case "scene":
				Console.WriteLine(Application.loadedLevelName);
				break;
			case "quit":
				Application.Quit();
				break;
			case "":
				break;
			default:
				Console.WriteLine("lines: click PATH | type PATH TEXT | key NAME | wait SECONDS | show [PATH] | scene | quit");
				break;
		}
		return 0f;
	}

	/// <summary>The names from the root down; the n-th of same-named siblings is written name[n] (from 1).</summary>
	public static string PathOf(GameObject go)
	{
		Transform parent = go.transform.parent;
		string name = go.name;
		int same = 0;
		// A root's siblings are the other live parentless objects; a child's siblings are its
		// parent's children.
		foreach (Transform sibling in parent == null ? Engine.Objects.Where(o => o.transform.parent == null).Select(o => o.transform).ToArray() : (IEnumerable)parent)
		{
			if (sibling.gameObject == go)
			{
				break;
			}
			// Only active same-named siblings that come earlier are counted, as in Walk: three
			// active btn siblings print as btn, btn[1] and btn[2].
			if (sibling.name == name && sibling.gameObject.activeInHierarchy)
			{
				same++;
			}
		}
		name = same == 0 ? name : name + "[" + same + "]";
		return parent == null ? name : PathOf(parent.gameObject) + "/" + name;
	}

	/// <summary>
	/// The active object at a path of names from its root, as show prints it (name[n] is the n-th
	/// of same-named siblings); a plain name whose first match leads nowhere tries the others.
	/// </summary>
	public static GameObject Find(string path)
	{
		// Only active roots are searched.
		Transform[] roots = Engine.Objects.Where(go => go.transform.parent == null && go.activeInHierarchy).Select(go => go.transform).ToArray();
		Transform found = Walk(roots, path.Split('/'), 0);
		return found == null ? null : found.gameObject;
	}

	private static Transform Walk(System.Collections.Generic.IEnumerable<Transform> level, string[] steps, int at)
	{
		string step = steps[at];
		int index = -1;
		// A trailing [n] after at least one character is an index; text in the brackets that is
		// not a number parses to 0, which is the first match.
		if (step.EndsWith("]") && step.LastIndexOf('[') > 0)
		{
			int.TryParse(step.Substring(step.LastIndexOf('[') + 1).TrimEnd(']'), out index);
			step = step.Substring(0, step.LastIndexOf('['));
		}
		Transform[] same = level.Where(t => t.name == step && t.gameObject.activeInHierarchy).ToArray();
		// With an index, only that match is tried. Without one, each same-named match is tried in
		// turn until one leads to the whole path, so a/b finds b under a second a when the first a
		// has no b.
		foreach (Transform t in index >= 0 ? same.Skip(index).Take(1) : same)
		{
			Transform found = at == steps.Length - 1 ? t : Walk(t.Cast<Transform>(), steps, at + 1);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>Every active object (under the path, if given) with what it shows, one a line.</summary>
	public static string Show(string under)
	{
		StringBuilder text = new StringBuilder();
		foreach (GameObject root in Engine.Objects.Where(go => go.transform.parent == null))
		{
			ShowTree(root, under, text);
		}
		return text.ToString();
	}

	/// <summary>A component already on the object (GetComponent would add one to a blank).</summary>
	private static T Get<T>(GameObject go) where T : Component
	{
		return go.GetComponents(typeof(T)).FirstOrDefault() as T;
	}

	private static void ShowTree(GameObject go, string under, StringBuilder text)
	{
		if (!go.activeInHierarchy)
		{
			return;
		}
		string path = PathOf(go);
		// Prefix match on the printed path: an empty filter lists everything, and Panel also lists
		// Panel_Ready.
		if (path.StartsWith(under))
		{
			text.Append(path);
			UILabel label = Get<UILabel>(go);
			UISprite sprite = Get<UISprite>(go);
			UIInput input = Get<UIInput>(go);
			UIToggle toggle = Get<UIToggle>(go);
			UIButton button = Get<UIButton>(go);
			if (label != null && !string.IsNullOrEmpty(label.text))
			{
				text.Append("  label \"" + label.text.Replace("\n", "\\n") + "\"");
			}
			if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
			{
				text.Append("  sprite " + sprite.spriteName);
			}
			if (input != null)
			{
				text.Append("  input \"" + input.value + "\"");
			}
			if (toggle != null)
			{
				text.Append(toggle.value ? "  [on]" : "  [off]");
			}
			UIImageButton imageButton = Get<UIImageButton>(go);
			// && binds before ||, so either a disabled UIButton or a disabled UIImageButton marks
			// the line.
			if (button != null && !button.isEnabled || imageButton != null && !imageButton.isEnabled)
			{
				text.Append("  (disabled)");
			}
			WebViewObject web = Get<WebViewObject>(go);
			if (web != null && web.Visible)
			{
				text.Append("  webview " + web.Url);
			}
			// Text recorded for this object's OnGUI in the last frame; Engine.Frame clears GUI and
			// sets GUI.owner before each OnGUI call.
			foreach (string drawn in GUI.DrawnBy(go))
			{
				text.Append("  gui \"" + drawn + "\"");
			}
			text.AppendLine();
		}
		// Children are visited even when this path is filtered out, so deeper matches still print.
		foreach (Transform child in go.transform)
		{
			ShowTree(child.gameObject, under, text);
		}
	}
}
