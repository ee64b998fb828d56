using UnityEngine;

/// <summary>
/// 로딩 씬 (tag GM in loading_scene): goes on to the match once the data tables are loaded.
/// DataLoadManager calls CallbackStartLoad only when the tables finish loading in this scene;
/// when they were loaded before (as in login_scene), Start goes on at once.
/// </summary>
public class GameLoadingManger : MonoBehaviour
{
	void Start()
	{
		if (Util.hasDataLoaded)
		{
			CallbackStartLoad();
		}
	}

	public void CallbackStartLoad()
	{
		Application.LoadLevel(Util.SCENE_NAME_GAME);
	}
}
