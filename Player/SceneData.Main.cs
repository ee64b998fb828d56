using UnityEngine;

public static partial class SceneData
{
	/// <summary>main_scene, the lobby.</summary>
	private static void MainScene()
	{
		Engine.RegisterScene("main_scene", () =>
		{
			Manager("GM", typeof(MainMenuManager));
			new GameObject("TimeStampManager").AddComponent<TimeStampManager>();
			Engine.MakeBlank("UICamera").tag = "UICamera";
		});
	}
}
