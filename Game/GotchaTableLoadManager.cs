using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

public class GotchaTableLoadManager
{
	private Dictionary<int, GotchaData> GotchaDictionary;
	
	private static GotchaTableLoadManager instance;
	
	protected GotchaTableLoadManager ()
	{
		this.GotchaDictionary = new Dictionary<int, GotchaData>();
	}
	
	public static GotchaTableLoadManager GetInstance()
	{
		if(instance==null)
		{
			instance = new GotchaTableLoadManager();
		}
		
		return instance;
	}
	
	public void SetJsonString(string jsonString)
	{
		// Clearing before refilling keeps a reload from hitting duplicate keys in Add.
		if (GotchaDictionary.Count > 0)
		{
			GotchaDictionary.Clear();
		}

		JSONNode node = JSON.Parse(jsonString);
		JSONNode data = node["data"];
		for (int i = 0; i < data.Count; i++)
		{
			JSONNode d = data[i];
			int index = d["Index"].AsInt;
			int refIdx = d["ReferenceIndex"].AsInt;
			int amount = d["Amount"].AsInt;
			GotchaData g = new GotchaData();
			g.index = index;
			g.refIdx = refIdx;
			g.amount = amount;
			g.info = infoText(refIdx,amount);
			GotchaDictionary.Add(index, g);
		}
	}
	
	public GotchaData GetData(int index)
	{
		return GotchaDictionary[index];

	}
	string infoText(int refInd, int amount)
	{
		string strResult;
		string name = TextLoadManager.GetInstance().ItemNameLocaleText(refInd);
		// A reference index below 1000 puts the amount after the name with a space, as in "Name
		// 3". Other indices go through the "~gotchawrap" template, with the name as {0} and the
		// amount as {1}.
		if(refInd < 1000)
		{
			strResult = name + " "+amount;
		}
		else
		{
			strResult = string.Format(TextLoadManager.GetInstance().LocaleText("~gotchawrap"), name, amount);
		}
        return strResult;
	}
}
