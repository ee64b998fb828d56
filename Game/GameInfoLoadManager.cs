using UnityEngine;
using System.Collections.Generic;

public class GameInfoLoadManager
{
	private List<RankPointData> rankPointDataList; // 랭크포인트
	private List<RewardData> rewardDataList; // 보상
	private List<MissionBonusData> missionList;
	private static GameInfoLoadManager instance;
	
	protected GameInfoLoadManager ()
	{
		rankPointDataList = new List<RankPointData>();
		rewardDataList = new List<RewardData>();
		missionList = new List<MissionBonusData>();
	}
	
	public static GameInfoLoadManager GetInstance()
	{
		if(instance==null)
		{
			instance = new GameInfoLoadManager();
		}
		
		return instance;
	}

	public void SplitMissionBonusData(List<string> arrList)
	{
		foreach (string str in arrList)
		{
			int idx = 0;
			string[] upnStrSplitArray = str.Split('#');
			
			string index = upnStrSplitArray[idx++];
			int bonusCoin = int.Parse(upnStrSplitArray[idx++]);
			string img = upnStrSplitArray[idx++];
			string desc = upnStrSplitArray[idx++];
			string com = upnStrSplitArray[idx++];
			
			MissionBonusData upnData = new MissionBonusData(index, img, bonusCoin, desc,com);
			missionList.Add(upnData);
			// Util.missionList is only appended to here, so each call to this method adds every
			// mission index again.
			Util.missionList.Add(index);
		}
	}
	public void SplitRewardData(List<string> arrList)
	{
		foreach (string str in arrList)
		{
			// idx starts at 1, so the first field is skipped and the row's position in the list
			// identifies it.
			int idx = 1;
			string[] upnStrSplitArray = str.Split('#');
			
			int upnNeedGame = int.Parse(upnStrSplitArray[idx++]);
			
			RewardData upnData = new RewardData(upnNeedGame);
			rewardDataList.Add(upnData);
		}
	}

	public void SplitRankPointData(List<string> arrList)
	{
		foreach (string str in arrList)
		{
			int idx = 1;
			string[] upnStrSplitArray = str.Split('#');
			
			int upnGameValue = int.Parse(upnStrSplitArray[idx++]);
			int upnWinValue = int.Parse(upnStrSplitArray[idx++]);
			int upnLoseValue = int.Parse(upnStrSplitArray[idx++]);
			
			RankPointData upnData = new RankPointData(upnGameValue, upnWinValue, upnLoseValue);
			rankPointDataList.Add(upnData);
		}
	}
	/// <summary>
	/// gameCnt is a zero-based position in the list; a value out of range throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public RankPointData GetRankPointData(int gameCnt)
	{
		return rankPointDataList[gameCnt];
	}
	
	public RewardData GetRewardData(int gameCnt)
	{
		return rewardDataList[gameCnt];
	}
	public MissionBonusData GetMissionBonus(int idx)
	{
		return missionList[idx];
	}
	public void Destroy()
	{
		rankPointDataList.Clear();
		rewardDataList.Clear();
		missionList.Clear();
	}
}
