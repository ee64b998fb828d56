using UnityEngine;

public static partial class SceneData
{
	/// <summary>The lobby's popups, options and match start: what the main_scene's Inspector wires for them.</summary>
	private static void LobbyMatch(MainMenuManager menu)
	{
	}
}
