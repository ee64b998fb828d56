/*
 * Makes sure one data loader and one world manager exist: each prefab is loaded from Resources and
 * instantiated only when no object with its tag is found, then renamed and kept across scene
 * loads.
 */
using UnityEngine;

/// <summary>
/// 프리팹 설치여부 체크
/// </summary>
public class CheckPrefabLoadManager : MonoBehaviour 
{
	void Awake()
	{
		if (GameObject.FindGameObjectWithTag("DLM") == null)
		{
			GameObject prefab = Instantiate(Resources.Load("Prefab/pre_data_load_manager")) as GameObject;
			prefab.name = "DataLoadManager";
			
			DontDestroyOnLoad(prefab);
		}
		
		if (GameObject.FindGameObjectWithTag("WorldM") == null)
		{
			GameObject prefab = Instantiate(Resources.Load("Prefab/pre_world_manager")) as GameObject;
			prefab.name = "WorldManager";
			
			DontDestroyOnLoad(prefab);
		}
	}
}
