using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class CharacterLoadManager
{
	private Dictionary<CharacterType, CharacterData> charDic;

	private static CharacterLoadManager instance;
	
	protected CharacterLoadManager ()
	{
		this.charDic = new Dictionary<CharacterType, CharacterData>();
	}
	
	public static CharacterLoadManager GetInstance()
	{
		if(instance==null)
		{
			instance = new CharacterLoadManager();
		}

		return instance;
	}

	// 캐릭터 고유 데이터 셋팅
	public void SplitData(List<string> arrList)
	{

		foreach (string str in arrList)
		{
			int idx = 0;

			string[] upnStrSplitArray = str.Split('#');

			string index = upnStrSplitArray[idx++];
			
			string name = upnStrSplitArray[idx++];
			// The third field names the type and becomes the dictionary key, so a second row of
			// the same type makes Add throw.
			CharacterType type = (CharacterType)System.Enum.Parse(typeof(CharacterType), upnStrSplitArray[idx++]);
			string intro = upnStrSplitArray[idx++];
			string winner = upnStrSplitArray[idx++];
			string result_win = upnStrSplitArray[idx++];
			string result_lose = upnStrSplitArray[idx++];
			string coach_att = upnStrSplitArray[idx++];
			string coach_def = upnStrSplitArray[idx++];
			string coach_play_name = upnStrSplitArray[idx++];
			string coach_play_desc = upnStrSplitArray[idx++];

			string strWinBonusRankPoint = upnStrSplitArray[idx++];
			double winBonusRankPoint = strWinBonusRankPoint.Equals("null") ? 0 : float.Parse(strWinBonusRankPoint);
			// Bonus fields are written as percentages and divided by 100, so "15" becomes 0.15;
			// the text "null" gives 0.
			winBonusRankPoint = winBonusRankPoint / 100;
	
			string strWinBonusCoin = upnStrSplitArray[idx++];
			double winBonusCoin = strWinBonusCoin.Equals("null") ? 0 : float.Parse(strWinBonusCoin);
			winBonusCoin = winBonusCoin / 100;

			string attackTimeS = upnStrSplitArray[idx++];
			int attackTime = attackTimeS.Equals("null") ? 0 : int.Parse(attackTimeS);

			string defenceTimeS = upnStrSplitArray[idx++];
			int defenceTime = defenceTimeS.Equals("null") ? 0 : int.Parse(defenceTimeS);

			CharacterData data = new CharacterData(index, 
			                                       name, 
			                                       type, 
			                                       intro, 
			                                       winner, 
			                                       result_win, result_lose, 
			                                       coach_att, 
			                                       coach_def, 
			                                       coach_play_name,
			                                       coach_play_desc,
			                                       (float)winBonusRankPoint, 
			                                       (float)winBonusCoin, attackTime, defenceTime);
			
			charDic.Add(type, data);
		}
	}

	public CharacterData GetCharacterData(CharacterType key)
	{
		try{
			return charDic[key];
		}
		catch(System.Collections.Generic.KeyNotFoundException)
		{
			// A missing key yields a newly constructed default CharacterData.
			return new CharacterData();
		}
	}

	public void Destroy()
	{
		charDic.Clear();
		
		instance = null;
	}
	public void SetJsonString(string jsonString)
	{
		try{
			JSONNode node = JSON.Parse(jsonString);
			JSONNode data = node["data"];
			for (int i=0 ; i < data.Count; i++)
			{
				JSONNode d = data[i];
				int index = d["Index"].AsInt;
				// The JSON Index counts from 1 while the cast counts from 0, so Index 1 maps to
				// CharacterType value 0. That character must already be loaded by SplitData, or
				// the lookup throws.
				SetCharacterWinRPandCoin((CharacterType)(index-1),d["PlusRP"].AsInt,d["PlusCoin"].AsInt,d["UnlimitItemIndex"].AsInt,d["CountItemIndex"].AsInt);
			}
		}catch(System.Exception){
			// Any failure in parsing or updating is replaced by a new System.Exception.
			throw new System.Exception();
		}
	}
	
	public void SetCharacterWinRPandCoin(CharacterType key, int rp, int coin, int ulindex, int cnindex){
		CharacterData data = charDic[key];
		// The cast comes before the division so that 15 becomes 0.15 instead of 0 from integer
		// division.
		data.WinBonusRankPoint = (float)rp/100;
		data.WinBonusCoin = (float)coin/100;
		data.UnlimitItemIndex = ulindex;
		data.CountItemIndex = cnindex;
		charDic[key] = data;
	}
	public void SetCharacterAttackandDefence(CharacterType key, int attack, int defence){
		CharacterData data = charDic[key];
		data.AttackTime = attack;
		data.DefenceTime = defence;
		charDic[key] = data;
	}
}
