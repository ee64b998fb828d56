using UnityEngine;
using System.Collections.Generic;

public class CoachingLoadManager
{
	private static CoachingLoadManager instance;
	
	private Dictionary<CoachingType, List<CoachingData>> attCoachDataDic;
	private Dictionary<CoachingType, List<CoachingData>> defCoachDataDic;


	protected CoachingLoadManager ()
	{
		attCoachDataDic = new Dictionary<CoachingType, List<CoachingData>>();
		defCoachDataDic = new Dictionary<CoachingType, List<CoachingData>>();
	}
	
	public static CoachingLoadManager GetInstance()
	{
		if(instance==null)
		{
			instance = new CoachingLoadManager();
		}
		
		return instance;
	}

	public void SplitData(bool isAtt, List<string> arrList)
	{
		Dictionary<CoachingType, List<CoachingData>> dataDic = null;

		if(isAtt)
		{
			dataDic = attCoachDataDic;
		}
		else
		{
			dataDic = defCoachDataDic;
		}

		List<CoachingData> dataList = null;

		foreach (string str in arrList)
		{
			int idx = 0;
			
			string[] strSplitArray = str.Split('#');

			CoachingType type = (CoachingType)System.Enum.Parse(typeof(CoachingType), strSplitArray[idx++]);

			// Rows of the same type accumulate in one list, across calls as well.
			if(!dataDic.ContainsKey(type))
			{
				dataList = new List<CoachingData>();
				dataDic.Add(type, dataList);
			}
			else
			{
				dataList = dataDic[type];
			}
			
			List<string> scripts = new List<string>();

			// The loop runs Length-1 times, starting after the type field, so every remaining
			// field becomes one script line; "A#x#y" gives the scripts x and y.
			for(int i = 0; i < strSplitArray.Length - 1; i++)
			{
				string value = strSplitArray[idx++];
				scripts.Add(value);
			}

			CoachingData data = new CoachingData(type, scripts);
			
			dataList.Add(data);
		}
	}

	public CoachingData GetCoachingData(bool isDef, CoachingType type)
	{
		List<CoachingData> dataList = new List<CoachingData>();
		
		if(isDef)
		{
			dataList = this.defCoachDataDic[type];
		}
		else
		{
			dataList = this.attCoachDataDic[type];
		}

        // The upper bound is exclusive, so rand is a valid position; an unknown type throws
        // KeyNotFoundException.
        int rand = Random.Range(0, dataList.Count);
		return dataList[rand];
	}	
}
