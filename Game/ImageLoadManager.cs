using UnityEngine;
using System.Collections.Generic;

public class ImageLoadManager
{
	private Dictionary<string, string> ImageDictionary; // 이미지 딕셔너리
	
	private static ImageLoadManager instance; // 이미지 인스턴스

	protected ImageLoadManager ()
	{
		this.ImageDictionary = new Dictionary<string, string>();
	}

	public static ImageLoadManager GetInstance()
	{
		if(instance==null)
		{
			instance = new ImageLoadManager();
		}
		
		return instance;
	}

	public void SplitData(List<string> arrList)
	{
		foreach (string str in arrList)
		{
			int idx = 0;
			
			string[] strSplitArray = str.Split('#');
			
			string strImageKey = strSplitArray[idx++];
			string strImageValue = strSplitArray[idx++];
			ImageDictionary.Add(strImageKey, strImageValue);
		}
	}
	public string LocaleImageName(string key)
	{
        return ImageDictionary[key];
	}
	public string ItemImageName(int index)
	{
		// For example, index 5 gives the key "~item5".
		string key = "~item" + index;
		string val = ImageDictionary.ContainsKey(key) ? LocaleImageName(key) : null;
		if (val == null)
			val = "img_item_bat_coin";
		return val;
	}
}
