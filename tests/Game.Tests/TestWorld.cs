using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using UnityEngine;

/// <summary>
/// The game as the Player joins it, for the job tests: the Player's scene data, the engine's
/// frames without the real-time pause, and one server stand-in for the whole run (the game keeps
/// its server address in a static field, so every test talks to the same server).
/// </summary>
public static class TestWorld
{
	public static readonly GameServer.Server Server = GameServer.Server.Start(0, 0, Path.Combine(AppContext.BaseDirectory, "data"));

	/// <summary>
	/// A new world: engine reset, a fresh data folder (no saved player) unless one is given, the
	/// Player's scenes registered and the first one loaded.
	/// </summary>
	public static string Begin(string scene = SceneData.FirstScene, string dataFolder = null)
	{
		Engine.Reset();
		Engine.RealTime = false;
		// A new run of the app: no singleton is closing any more and nothing has loaded.
		foreach (Type type in typeof(GameSetting).Assembly.GetTypes())
		{
			if (type.BaseType != null && type.BaseType.IsGenericType && type.BaseType.GetGenericTypeDefinition() == typeof(ISingleton<>))
			{
				type.BaseType.GetField("appIsClosing", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
			}
		}
		// The ad plug-in's one rewarded ad lives as long as the app.
		typeof(GoogleMobileAds.Api.RewardBasedVideoAd).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static)
			.SetValue(null, Activator.CreateInstance(typeof(GoogleMobileAds.Api.RewardBasedVideoAd), true));
		Util.loadCount = 0;
		Util.hasDataLoaded = false;
		typeof(MainMenuManager).GetField("firstRun", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		string data = dataFolder ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = Path.Combine(data, "persistent");
		Application.temporaryCachePath = Path.Combine(data, "cache");
		Application.streamingAssetsPath = Path.Combine(data, "StreamingAssets");
		Directory.CreateDirectory(Application.temporaryCachePath);
		SceneData.Register("http://127.0.0.1:" + Server.WebPort, "127.0.0.1", Server.RelayPort);
		Engine.LoadFirstScene(scene);
		// After the scene's GameSetting exists: WebNetworkUtil's first use finds the settings.
		WebNetworkUtil.liveServerUrl = "http://127.0.0.1:" + Server.WebPort + "/";
		return data;
	}

	/// <summary>Runs frames until the condition holds (requests take real time), failing after a while.</summary>
	public static void RunUntil(Func<bool> condition, float seconds = 10f)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition())
		{
			if (watch.Elapsed.TotalSeconds > seconds)
			{
				throw new TimeoutException("the game did not get there; it shows:\n" + Program.Show(string.Empty));
			}
			Engine.Frame();
			Thread.Sleep(1);
		}
	}

	/// <summary>Runs frames until every request sent has been answered and its callback has run.</summary>
	public static void Settle()
	{
		RunUntil(() => Engine.RequestsInFlight == 0);
		Engine.Frame();
		Engine.Frame();
	}

	/// <summary>Lets the game run a while in real time (requests and relay packets take real time).</summary>
	public static void Wait(double seconds)
	{
		Stopwatch watch = Stopwatch.StartNew();
		RunUntil(() => watch.Elapsed.TotalSeconds > seconds);
	}

	/// <summary>The active object at the path, failing with the screen when nothing shows there.</summary>
	public static GameObject Find(string path)
	{
		GameObject go = Program.Find(path);
		Xunit.Assert.True(go != null, "nothing shows at " + path + "; the screen:\n" + Program.Show("anchor"));
		return go;
	}

	public static string Label(string path)
	{
		return Find(path).GetComponent<UILabel>().text;
	}

	public static string Sprite(string path)
	{
		return Find(path).GetComponent<UISprite>().spriteName;
	}

	/// <summary>A typed line, as the Player takes it.</summary>
	public static void Type(string line)
	{
		Program.Run(line);
	}

	public static bool Shows(string path)
	{
		return Program.Find(path) != null;
	}

	/// <summary>A request to the server stand-in, as another device would send it; answers its data.</summary>
	public static JsonElement Web(string path, string json)
	{
		using (HttpClient http = new HttpClient())
		{
			FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "data", json } });
			string reply = http.PostAsync("http://127.0.0.1:" + Server.WebPort + "/" + path, form).Result.Content.ReadAsStringAsync().Result;
			return JsonDocument.Parse(reply).RootElement.GetProperty("data");
		}
	}

	/// <summary>A new guest player on the server stand-in, as another device logs in; answers its data.</summary>
	public static JsonElement NewGuest()
	{
		return Web("login", "{\"method\":\"guest\",\"srid\":\"\",\"id\":\"\",\"password\":\"\",\"name\":\"\"}");
	}
}
