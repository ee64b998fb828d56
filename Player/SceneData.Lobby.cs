using UnityEngine;

public static partial class SceneData
{
	/// <summary>The lobby's panels: what the main_scene's Inspector wires for the menus.</summary>
	private static void Lobby(MainMenuManager menu)
	{
	}
}
