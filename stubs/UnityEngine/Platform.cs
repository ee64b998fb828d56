// Stand-ins for Unity's platform classes: Application (scenes, paths, version, OpenURL, Quit),
// Time (the engine's clock), Input (keys the Player passes in), Screen, Debug, PlayerPrefs (kept in
// a file under persistentDataPath), SystemInfo, Handheld, LayerMask and TouchScreenKeyboard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
	}

	public static class Application
	{
		private static string persistentPath;

		public static string loadedLevelName { get; internal set; }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.example.baseball";
		public static string temporaryCachePath { get; set; } = Path.Combine(Path.GetTempPath(), "game-standin", "cache");
		public static string streamingAssetsPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-standin", "StreamingAssets");
		public static string dataPath { get; set; } = Path.Combine(Path.GetTempPath(), "game-standin", "Data");
		/// <summary>The last URL given to OpenURL.</summary>
		public static string openedURL { get; private set; }

		public static string persistentDataPath
		{
			get { return persistentPath ?? (persistentPath = Path.Combine(Path.GetTempPath(), "game-standin", "persistent")); }
			set
			{
				persistentPath = value;
				PlayerPrefs.Clear();
			}
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestScene(name);
		}

		public static void OpenURL(string url)
		{
			// The URL is only recorded and logged; Unity opens it in the browser.
			openedURL = url;
			Engine.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			Engine.Quit();
		}
	}

	public static class Time
	{
		public static float timeScale { get; set; } = 1f;

		public static float deltaTime
		{
			get { return Engine.FrameTime * timeScale; }
		}

		public static float time
		{
			get { return Engine.time; }
		}

		public static float realtimeSinceStartup
		{
			get { return Engine.unscaledTime; }
		}

		public static int frameCount
		{
			get { return Engine.frameCount; }
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
		KeypadEnter = 271,
	}

	public static class Input
	{
		/// <summary>True during the frame after the Player passed the key in.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			lock (Engine.Sync)
			{
				return Engine.keysDown.Contains(key);
			}
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;
		public static float dpi { get; set; } = 160f;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Engine.Log(message == null ? "Null" : message.ToString());
		}
	}

	/// <summary>Kept in one JSON file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return values;
			}
		}

		internal static void Clear()
		{
			values = null;
		}

		private static void Set(string key, string value)
		{
			lock (Engine.Sync)
			{
				Values[key] = value;
				Directory.CreateDirectory(Application.persistentDataPath);
				// The whole file is rewritten on every set, while Unity writes prefs to disk only
				// on Save or on quit.
				File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
			}
		}

		public static bool HasKey(string key)
		{
			lock (Engine.Sync)
			{
				return Values.ContainsKey(key);
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string value;
			int result;
			lock (Engine.Sync)
			{
				return Values.TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
			}
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString());
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			lock (Engine.Sync)
			{
				return Values.TryGetValue(key, out value) ? value : defaultValue;
			}
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			// Always the same fixed text, while Unity gives a value for each device.
			get { return "stand-in-device"; }
		}
	}

	public static class Handheld
	{
		/// <summary>
		/// Does nothing here, while Unity makes the device vibrate.
		/// </summary>
		public static void Vibrate()
		{
		}
	}

	public struct LayerMask
	{
		private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string name)
		{
			int index = names.IndexOf(name);
			// An unknown name is added as a new layer and gets its index, while Unity returns -1.
			if (index < 0)
			{
				names.Add(name);
				index = names.Count - 1;
			}
			return index;
		}
	}

	public class TouchScreenKeyboard
	{
	}
}
