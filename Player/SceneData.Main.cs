/*
 * Registers main_scene: GM with MainMenuManager, a TimeStampManager, a blank tagged UICamera, and
 * then the lobby setup in Lobby and LobbyMatch.
 */
using UnityEngine;

public static partial class SceneData
{
	/// <summary>main_scene, the lobby.</summary>
	private static void MainScene()
	{
		Engine.RegisterScene("main_scene", () =>
		{
			MainMenuManager menu = Manager("GM", typeof(MainMenuManager)).GetComponent<MainMenuManager>();
			new GameObject("TimeStampManager").AddComponent<TimeStampManager>();
			Engine.MakeBlank("UICamera").tag = "UICamera";
			Lobby(menu);
			LobbyMatch(menu);
		});
	}
}
