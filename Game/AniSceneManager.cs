using UnityEngine;
using System.Collections.Generic;

public class AniSceneManager
{
    private const int INDEX = 6; 

	/// <summary>
	/// For each scene type, every variant is a list of object records kept in file order.
	/// </summary>
	private Dictionary<AniSceneNameType, List<List<AniSceneData>>> scAniDataDic;
	/// <summary>
	/// Runs parallel to scAniDataDic: entry i is 0 while variant i may still be chosen and becomes
	/// 1 once it has been returned.
	/// </summary>
	private Dictionary<AniSceneNameType, List<int>> scSelectedStatusDic;

	private static AniSceneManager instance;

	protected AniSceneManager ()
	{
		scAniDataDic = new Dictionary<AniSceneNameType, List<List<AniSceneData>>>();
		scSelectedStatusDic = new Dictionary<AniSceneNameType, List<int>>();
	}
	
	public static AniSceneManager GetInstance()
	{
		if(instance==null)
		{
			instance = new AniSceneManager();
		}
		
		return instance;
	}

	private void Init()
	{

		// The loop converts 0 to count-1 into enum values, so the loaded scene types must be
		// exactly the first count values of AniSceneNameType, or the lookup throws
		// KeyNotFoundException.
		int count = scSelectedStatusDic.Count;
		
		for(int i = 0; i < count; i++)
		{
			AniSceneNameType type = (AniSceneNameType)System.Enum.ToObject(typeof(AniSceneNameType), i);
			List<int> dataList = scSelectedStatusDic[type];
			
			SceneSelectableListNormalization(dataList);
			
			
		}
	}

	public void InitSceneStatus()
	{
		Init();
	}

	// 씬 파일 데이터 셋팅
	public void SplitData(List<string> arrList)
	{
		List<List<AniSceneData>> dataList = new List<List<AniSceneData>>();
		List<int> selectableList = new List<int>();
		List<AniSceneData> scene = null;

		// j counts rows so that only the first row is read as the scene type name.
		int j = 0;
		AniSceneNameType type = AniSceneNameType.SCENE_ATT_A;

		foreach (string str in arrList)
		{
			int idx = 0;

			string[] strSplitArray = str.Split('#');

			if (j == 0)
			{
				type = (AniSceneNameType)System.Enum.Parse(typeof(AniSceneNameType), strSplitArray[idx++]);
			}
			else
			{
				// Each "SceneStart" row closes the previous scene and opens an empty one with its
				// own status of 0. Object rows must come after a SceneStart row, because scene
				// stays null until the first one.
				if (strSplitArray[0].Equals("SceneStart"))
				{
					if (scene != null)
					{
						// 씬데이터 세팅
						dataList.Add(scene);
					}

					// 다시 씬 데이터 생성
					scene = new List<AniSceneData>();

					int selectableStatus = 0;
					selectableList.Add(selectableStatus);

					continue;
				}
				else
				{
					// An object row has 22 fields in fixed order. From position onward, a numeric
					// or enum field may hold the text "null", which gives 0, or 1 for the scale
					// fields; missionType, aniName and scriptName are taken as written.
					AniSceneObjectType objType = (AniSceneObjectType)System.Enum.Parse(typeof(AniSceneObjectType), strSplitArray[idx++]);

					string missionType = strSplitArray[idx++];

					string strPositionX = strSplitArray[idx++];
					double valPositionX = strPositionX.Equals("null") ? 0 : float.Parse(strPositionX);

					string strPositionY = strSplitArray[idx++];
					double valPositionY = strPositionY.Equals("null") ? 0 : float.Parse(strPositionY);

					string strPositionZ = strSplitArray[idx++];
					double valPositionZ = strPositionZ.Equals("null") ? 0 : float.Parse(strPositionZ);

					Vector3 position = new Vector3((float)valPositionX, (float)valPositionY, (float)valPositionZ);

					string strRotationX = strSplitArray[idx++];
					double valRotationX = strRotationX.Equals("null") ? 0 : float.Parse(strRotationX);

					string strRotationY = strSplitArray[idx++];
					double valRotationY = strRotationY.Equals("null") ? 0 : float.Parse(strRotationY);

					string strRotationZ = strSplitArray[idx++];
					double valRotationZ = strRotationZ.Equals("null") ? 0 : float.Parse(strRotationZ);


					Vector3 rotation = new Vector3((float)valRotationX, (float)valRotationY, (float)valRotationZ);

					string strScaleX = strSplitArray[idx++];
					double valScaleX = strScaleX.Equals("null") ? 1 : float.Parse(strScaleX);

					string strScaleY = strSplitArray[idx++];
					double valScaleY = strScaleY.Equals("null") ? 1 : float.Parse(strScaleY);

					string strScaleZ = strSplitArray[idx++];
					double valScaleZ = strScaleZ.Equals("null") ? 1 : float.Parse(strScaleZ);

					Vector3 scale = new Vector3((float)valScaleX, (float)valScaleY, (float)valScaleZ);

					string aniPlayMode = strSplitArray[idx++];
					int playMode = aniPlayMode.Equals("null") ? 0 : int.Parse(aniPlayMode);

					string strDelay = strSplitArray[idx++];
					int frameDelay = strDelay.Equals("null") ? 0 : int.Parse(strDelay);

					// Delay and duration are stored in frames and converted to seconds; for
					// example, if Util.ANI_FPS were 30, 45 frames would give 1.5 seconds.
					float delay = this.ChangeFrameToTime(frameDelay);

					string strDuration = strSplitArray[idx++];
					int frameDuration = strDuration.Equals("null") ? 0 : int.Parse(strDuration);

					float duration = this.ChangeFrameToTime(frameDuration);

					string strDFactor = strSplitArray[idx++];
					int dFactor = strDFactor.Equals("null") ? 0 : int.Parse(strDFactor);

					string strAFactor = strSplitArray[idx++];
					int aFactor = strAFactor.Equals("null") ? 0 : int.Parse(strAFactor);

					string strObj = strSplitArray[idx++];
					// "null" maps to the enum value 0 for both the object and the sprite type.
					ObjectType objTxtType = strObj.Equals("null") ? 0 : (ObjectType)System.Enum.Parse(typeof(ObjectType), strObj);

					string strSpr = strSplitArray[idx++];
					SpriteType sprTxtType = strSpr.Equals("null") ? 0 : (SpriteType)System.Enum.Parse(typeof(SpriteType), strSpr);

					string aniName = strSplitArray[idx++];
					string scriptName = strSplitArray[idx++];

					string next = strSplitArray[idx++];
					int nextStatus = next.Equals("null") ? 0 : int.Parse(next);


					// The last field is read without advancing idx, and any fields after it are
					// ignored.
					string strTime = strSplitArray[idx];
					float aniTime = strTime.Equals("null") ? 0 : float.Parse(strTime);


					AniSceneData data = new AniSceneData(type, objType, missionType, 
					                                     position, rotation, scale, 
					                                     dFactor, delay, duration, aFactor, 
					                                     playMode, objTxtType, sprTxtType, aniName, scriptName, nextStatus, aniTime);

					scene.Add(data);
				}
			}

			j++;
		}

		// The final scene is added after the loop, because only a following SceneStart row adds a
		// scene inside it. Adding a scene type that is already loaded throws.
		dataList.Add(scene);

		scAniDataDic.Add(type, dataList);
		scSelectedStatusDic.Add(type, selectableList);
	}

	private float ChangeFrameToTime(int frame)
	{
		// Casting to float before dividing keeps the fraction.
		float resultTime = (float)frame / Util.ANI_FPS;

		return resultTime;
	}

	private void SceneSelectableListNormalization(List<int> selectableList)
	{
		for(int i = 0; i < selectableList.Count; i++)
		{
			selectableList[i] = 0;
		}
	}

	public List<AniSceneData> GetSceneDataList(AniSceneNameType key)
	{
		List<List<AniSceneData>> dataList = scAniDataDic[key];
		List<int> selectableList = scSelectedStatusDic[key];

		List<int> selectableIndex = new List<int>();

		for(int i = 0; i < selectableList.Count; i++)
		{
			int statusValue = selectableList[i];
			
			if(statusValue == 0)
			{
				selectableIndex.Add(i);
			}
		}

		//selectableIndex 에 선택 가능한 인덱스가 저장된다. 
		if(selectableIndex.Count == 0)
		{
			SceneSelectableListNormalization(selectableList);

			for(int i = 0; i < selectableList.Count; i++)
			{
				int statusValue = selectableList[i];
				
				if(statusValue == 0)
				{
					selectableIndex.Add(i);
				}
			}
		}

		List<AniSceneData> resultData;

        // Random.Range with int bounds excludes the maximum, so rand is always a valid position in
        // selectableIndex.
        int rand = Random.Range(0, selectableIndex.Count);
		resultData = dataList[selectableIndex[rand]];

		
		//선택된 인덱스 적용
		selectableList[selectableIndex[rand]] = 1;

		return resultData;
	}
	// 지정된 씬 지정된 인덱스를 리턴한다.
	public List<AniSceneData> GetSceneDataList(AniSceneNameType key, int index)
	{
		List<List<AniSceneData>> dataList = scAniDataDic[key];
		
		List<AniSceneData> resultData = dataList[index];
		
		return resultData;
	}

	public void Destroy()
	{
		scAniDataDic.Clear();
		scSelectedStatusDic.Clear();
	}
}
