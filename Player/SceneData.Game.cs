using UnityEngine;

public static partial class SceneData
{
	/// <summary>loading_scene and game_scene, the match.</summary>
	private static void GameScenes()
	{
		Engine.RegisterScene("loading_scene", () =>
		{
			Manager("GM", typeof(GameLoadingManger), typeof(CheckPrefabLoadManager));
		});

		Engine.RegisterScene("game_scene", () =>
		{
			Manager("GM", typeof(GameManagerMaster), typeof(GameManagerCom), typeof(GameManagerSelect), typeof(GameManagerSideSelect),
				typeof(GameManagerNotification), typeof(GameManagerGameFinish), typeof(GameManagerAni));
			foreach (string camera in new[] { "UICamera", "MainCamera", "AnimationCamera", "ParticleCamera" })
			{
				GameObject cam = Engine.MakeBlank(camera);
				cam.tag = camera;
				cam.AddComponent<Camera>();
			}
		});
	}
}
