/*
 * Keeps a ranking list, the local player's own entry and a reset time, all parsed from server
 * JSON. SetJsonString replaces the list, SetMyRank sets the own entry and the reset time, and
 * RankMy falls back to values from UserDataManager when no own entry arrived. Reading ResetDate
 * formats the time left until reset and also stores it, which RemainTime then returns.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class TotalRankingLoadManager
{
    private List<RankingResultData> rankList;
    /// <summary>
    /// Stays null until SetMyRank finds an entry or RankMy builds one from local data.
    /// </summary>
    private RankingResultData mMyData;
    private string resetDate;
    /// <summary>
    /// Starts as DateTime.MinValue, so Reset reads true until a reset date is parsed.
    /// </summary>
    private DateTime resetTime;
    private TimeSpan remainTime;

    private static TotalRankingLoadManager instance;

    protected TotalRankingLoadManager()
	{
        rankList = new List<RankingResultData>();
    }
	
	public static TotalRankingLoadManager GetInstance()
	{
		if(instance == null)
		{
			instance = new TotalRankingLoadManager();
		}
		
		return instance;
	}

    public void AddUserId(string id)
    {
        // Only Id is set; SetJsonString clears the list, so ids added this way are dropped on the
        // next load.
        RankingResultData data = new RankingResultData();
        data.Id = id;

        rankList.Add(data);
    }

    public string[] UserIdArray
    {
        get
        {
            int length = rankList.Count;
            string[] userIdList = new string[length];

            for (int i = 0; i < rankList.Count; i++)
            {
                userIdList[i] = rankList[i].Id;
            }

            return userIdList;
        }
    }

    public void SetJsonString(string jsonString)
    {
        rankList.Clear();

        JSONNode root = JSONNode.Parse(jsonString);
        JSONNode data = root["data"];

        // The outer data field and each element are both skipped when their value reads as the
        // text null.
        if (data["data"].Value != "null")
        {
            JSONArray array = data["data"].AsArray;

            for (int i = 0; i < array.Count; ++i)
            {
                JSONNode node = array[i];
                
                if (node.Value != "null")
                {
                    RankingResultData rankingData = new RankingResultData();
                    rankingData.Id = (string)node["name"];
                    rankingData.Guid = (string)node["guid"];
                    rankingData.Rank = node["rank"].AsInt;
                    rankingData.RankingPoint = node["rankingpoint"].AsInt;
                    rankingData.ManagerId = node["managerid"].AsInt;
                    rankingData.LeagueRank = node["league"].AsInt;

                    rankList.Add(rankingData);
                }
            }
        }
    }

    public void SetMyRank(string jsonString)
    {
        JSONNode root = JSONNode.Parse(jsonString);
        JSONNode data = root["data"];
        JSONNode myNode = data["myrank"];

        // Without an own entry in the reply, any earlier one is kept.
        if (myNode.Value != "null")
        {
            RankingResultData myData = new RankingResultData();

            myData.Id = (string)myNode["name"];
            myData.Guid = (string)myNode["guid"];
            myData.Rank = myNode["rank"].AsInt;
            myData.RankingPoint = myNode["rankingpoint"].AsInt;
            myData.ManagerId = myNode["managerid"].AsInt;
            myData.LeagueRank = myNode["league"].AsInt;

            mMyData = myData;
        }

        // Expected as 14 digits, four for the year and then two each for month, day, hour, minute
        // and second; a shorter string throws, and a missing one leaves resetTime unchanged.
        resetDate = (string)data["resetDate"];

        if (!string.IsNullOrEmpty(resetDate))
        {
            int year = int.Parse(resetDate.Substring(0, 4));
            int month = int.Parse(resetDate.Substring(4, 2));
            int day = int.Parse(resetDate.Substring(6, 2));
            int hour = int.Parse(resetDate.Substring(8, 2));
            int min = int.Parse(resetDate.Substring(10, 2));
            int sec = int.Parse(resetDate.Substring(12, 2));

            resetTime = new DateTime(year, month, day, hour, min, sec);

        }
    }

    public RankingResultData RankMy
    {
        get
        {
            // Built once and cached; a later SetMyRank that carries an entry replaces it.
            if (mMyData != null)
            {
                return mMyData;
            }

            mMyData = new RankingResultData();

            mMyData.Id = UserDataManager.GetInstance().GetCharName();
            mMyData.Guid = UserDataManager.GetInstance().ClientID;
            mMyData.Rank = -1;
            mMyData.RankingPoint = UserDataManager.GetInstance().GetRankPoint();
            mMyData.Cangift = true;
            mMyData.ImageURL = string.Empty;
            // The local league rank is stored one lower, and ManagerId is the equipped character's
            // enum value plus one, or 0 when none is equipped.
            mMyData.LeagueRank = UserDataManager.GetInstance().LeagueRank - 1;

            if (UserDataManager.GetInstance().GetCurrentEquippedChar() == CharacterType.NONE)
            {
                mMyData.ManagerId = 0;
            }
            else
            {
                mMyData.ManagerId = (int)UserDataManager.GetInstance().GetCurrentEquippedChar() + 1;
            }

            return mMyData;
        }
    }

    public List<RankingResultData> RankList
    {
        get
        {
            return rankList;
        }
    }

    public string ResetDate
    {
        get
        {
            if (string.IsNullOrEmpty(resetDate))
            {
                return string.Empty;
            }

            remainTime = resetTime - DateTime.Now;

            // Days is 0 for anything under a full day, so 5h 3m 20s left fills ~resetdatesec with
            // 5, 3 and 20, while 2 days 4h fills ~resetdate with days, hours and minutes.
            if (remainTime.Days == 0)
            {
                return string.Format(TextLoadManager.GetInstance().LocaleText("~resetdatesec"), remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
            }
            else
            {
                return string.Format(TextLoadManager.GetInstance().LocaleText("~resetdate"), remainTime.Days, remainTime.Hours, remainTime.Minutes);
            }
        }
    }

    public TimeSpan RemainTime
    {
        // Only updated when ResetDate is read.
        get { return remainTime; }
    }

    public bool Reset
    {
        get
        {
            // True once the current local time is past resetTime.
            return 0L > (resetTime.Ticks - DateTime.Now.Ticks);
        }
    }
}
