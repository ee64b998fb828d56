using System;
using UnityEngine;

/// <summary>
/// What the missing scenes and prefabs would hold: each scene's root objects with their names, tags
/// and components, the Inspector values that point at this machine, the tags of prefabs that the
/// code looks up by tag, and the buttons a scene wires to a method in the Inspector.
/// </summary>
public static partial class SceneData
{
	public const string FirstScene = "login_scene";

	/// <summary>Registers every scene and prefab with the engine stand-in.</summary>
	public static void Register(string webHost, string relayHost, int relayPort)
	{
		LoginScene(webHost, relayHost, relayPort);
		MainScene();
		GameScenes();
		Engine.RegisterScene("companyLogo", () => new GameObject("GM").AddComponent<UICompanyLogoCS>());
		Engine.RegisterScene("mainLogo", () => new GameObject("GM").AddComponent<mainLogoJS>());
		Engine.RegisterScene("characterSelect", () => new GameObject("GM").AddComponent<UICharacterSelectCS>());
		Engine.RegisterScene("animationTest", () =>
		{
			new GameObject("GM").AddComponent<AnimationTestManager>();
			Engine.MakeBlank("MainCamera").tag = "MainCamera";
		});

		Prefab("Prefab/pre_data_load_manager", "DLM", typeof(DataLoadManager));
		Prefab("Prefab/pre_world_manager", "WorldM", typeof(WorldManager));
		Prefab("Prefab/pre_popup_panel", "Popup");
		Prefab("Prefab/pre_coaching", "Coaching");
		Prefab("Prefab/pre_time_item_ani_ball_or_bat", "TimeItemBallOrBat", typeof(TimeItemAniManager));
		Prefab("Prefab/pre_time_item_ani_num_parent", "TimeItemNum", typeof(TimeItemAniManager));
		Prefab("Prefab/pre_disturbance_gangster_car", "DisturbanceItem", typeof(GangsterItem));
		Prefab("Prefab/pre_disturbance_light", "DisturbanceItem", typeof(LightItem));
		Prefab("Prefab/pre_ready_sound", "ReadySound", typeof(SoundStart));
	}

	private static GameObject Manager(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.tag = "GM";
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	private static void Prefab(string path, string tag, params Type[] components)
	{
		Engine.RegisterPrefab(path, go =>
		{
			go.tag = tag;
			foreach (Type type in components)
			{
				go.AddComponent(type);
			}
		});
	}

	/// <summary>A blank button object whose touch calls the method, as an Inspector onClick would.</summary>
	private static GameObject Button(string name, MonoBehaviour target, string method)
	{
		GameObject go = Engine.MakeBlank(name);
		go.GetComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
		return go;
	}

	private static void Wire(GameObject parent, string path, MonoBehaviour target, string method)
	{
		parent.transform.Find(path).GetComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
	}
}
