/*
 * Holds animation lookup tables parsed from '#'-separated text rows: object rows keyed by
 * ObjectType, and sprite rows grouped by SpriteType and animation name. Each Split method reads
 * the first entry of its list as the enum type name and every later entry as one record. The Get
 * methods index the tables directly, so the matching data has to be loaded first. Destroy empties
 * both tables but keeps the single instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class AniDataManager
{
	/// <summary>
	/// For each SpriteType this holds a list of loaded files, and each file maps an animation name
	/// to its frames in row order.
	/// </summary>
	private Dictionary<SpriteType, List<Dictionary<string, List<SprData>>>> mSprDic;
	private Dictionary<ObjectType, List<ObjData>> mObjDic;

	private static AniDataManager instance;

	protected AniDataManager ()
	{
		mSprDic = new Dictionary<SpriteType, List<Dictionary<string, List<SprData>>>>();
		mObjDic = new Dictionary<ObjectType, List<ObjData>>();
	}

	public static AniDataManager GetInstance()
	{
		if(instance==null)
		{
			instance = new AniDataManager();
		}

		return instance;
	}

	// 로렌즈, 카메라 파일 데이터 셋팅
	public void SplitObjData(List<string> arrList)
	{
		List<ObjData> dataList = new List<ObjData>();
		ObjectType eType = ObjectType.NONE;

		for(int i=0; i < arrList.Count; i++)
		{
			if(i == 0)
			{
				eType = (ObjectType)System.Enum.Parse(typeof(ObjectType), arrList[i]);
			}
			else
			{
				int j = 0;
				string[] str = arrList[i].Split('#');
				
				string aniName = str[j++];
				string trnsTag = str[j++];
				
				ObjData data = new ObjData(aniName, trnsTag);
				dataList.Add(data);
			}
		}	
		
		// Dictionary.Add throws if the same ObjectType is loaded twice, whereas the sprite table
		// appends another file for a repeated type.
		mObjDic.Add(eType, dataList);
	}

	// 스프라이트 데이터 셋팅
	public void SplitSprData(List<string> arrList)
	{
		Dictionary<string, List<SprData>> dataDic = new Dictionary<string, List<SprData>>();
		
		SpriteType eType = SpriteType.NONE;
		
		for(int i=0; i < arrList.Count; i++)
		{
			if(i == 0)
			{
				eType = (SpriteType)System.Enum.Parse(typeof(SpriteType), arrList[i]);
			}
			else
			{
				int j = 0;
				string[] str = arrList[i].Split('#');

				
				string aniName = str[j++];
				
				string path = str[j++];
				string spriteName = str[j++];
				
				int idx = 0;
				// A non-numeric field leaves idx at 0, because TryParse writes 0 when it fails.
				if(!int.TryParse(str[j++], out idx))
				{
					
				}
				
				int frame = 0;
				if(!int.TryParse(str[j++], out frame))
				{
					
				}
				
				SprData data = new SprData(path, spriteName, idx, frame);
				
				if(!dataDic.ContainsKey(aniName))
				{
					List<SprData> dataList = new List<SprData>();
					dataList.Add(data);
					
					dataDic.Add(aniName, dataList);
				}
				else
				{
					dataDic[aniName].Add(data);
				}
			}
		}
		
		if(!mSprDic.ContainsKey(eType))
		{
			List<Dictionary<string, List<SprData>>> list = new List<Dictionary<string, List<SprData>>>();
			list.Add(dataDic);
			
			mSprDic.Add(eType, list);		
		}
		else
		{
			mSprDic[eType].Add(dataDic);
		}
	}

	public SprData GetSpriteData(SpriteType type, string aniName)
	{
		List<Dictionary<string, List<SprData>>> list = mSprDic[type];
		// Only the first file loaded for the type is consulted, and only the first frame of the
		// named animation is returned; an unknown type or name throws KeyNotFoundException.
		Dictionary<string, List<SprData>> data = list[0];
		List<SprData> sprList = data[aniName];

		if(sprList[0] != null)
		{
			return sprList[0];
		}
		
		return null;
	}

	public ObjData GetLensFlareData(ObjectType type)
	{
		List<ObjData> objData = mObjDic[type];

		if(objData[0] != null)
		{
			return objData[0];
		}
		
		return null;
	}

	public void Destroy()
	{
		mSprDic.Clear();
		mObjDic.Clear();
	}
}
