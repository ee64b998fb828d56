using UnityEngine;
using System.Collections.Generic;

public class AssetsBundleInfoLoadManager
{
	private List<AssetsBundleInfoData> assetsBundleList; // (IPhone, Android) 에셋 번들 리스트
		
	private static AssetsBundleInfoLoadManager instance;
	
	protected AssetsBundleInfoLoadManager ()
	{
		this.assetsBundleList = new List<AssetsBundleInfoData>();
	}

	public static AssetsBundleInfoLoadManager GetInstance()
	{
		if(instance==null)
		{
			instance = new AssetsBundleInfoLoadManager();
		}
		
		return instance;
	}

	public void SplitData(List<string> arrList)
	{
		foreach (string str in arrList)
		{

			int idx = 0;
			string[] upnStrSplitArray = str.Split('#');
			
			string name = upnStrSplitArray[idx++];
			
			// int.Parse throws if the second field is not a whole number.
			int version = int.Parse(upnStrSplitArray[idx++]);
			
			AssetsBundleInfoData upnData = new AssetsBundleInfoData(name, version);
			
			assetsBundleList.Add(upnData);
		}
	}


	public List<AssetsBundleInfoData> GetAssetsBundleList()
	{
		return assetsBundleList;
	}


	public void Destroy()
	{
		assetsBundleList.Clear();

		instance = null;
	}
}
