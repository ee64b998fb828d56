using System.Collections;
using UnityEngine;

/// <summary>
/// 월드 매니저 (tag WorldM, made once by CheckPrefabLoadManager and kept across scenes).
/// Asks before the app quits on the back key, and after a match readies the lobby for the next
/// one.
/// </summary>
public class WorldManager : MonoBehaviour
{
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && GameObject.FindGameObjectWithTag(Util.TAG_POPUP) == null)
		{
			UIUtil.MakePopup<PopupAlarmQuitGame>(null);
		}
	}

	/// <summary>
	/// Called as the match scene loads the lobby: once the lobby has started, the match choice is
	/// shown again (or the lack-of-ball popup).
	/// </summary>
	public void CallbackGotoMainSceneAndReady()
	{
		StartCoroutine(ReadyMainScene());
	}

	IEnumerator ReadyMainScene()
	{
		while (Application.loadedLevelName != Util.SCENE_NAME_MAIN)
		{
			yield return 1;
		}

		// The lobby's Start takes touches again one frame after it begins.
		yield return 1;
		yield return 1;

		GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER).GetComponent<MainMenuManager>().CallbackStartGame();
	}

	public void CallbackQuitGame()
	{
		Application.Quit();
	}

	public void CallbackRemovePopup()
	{
		UIUtil.RemovePopup();
	}
}
