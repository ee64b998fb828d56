using System;

/// <summary>
/// One row of a ranking board. ManagerId is the character counted from 1 (0 for none); a ball can
/// be gifted again once ResetTime has passed.
/// </summary>
public class RankingResultData
{
	public string Id { get; set; }
	public string Guid { get; set; }
	public int Rank { get; set; }
	public int RankingPoint { get; set; }
	public int ManagerId { get; set; }
	public int LeagueRank { get; set; }
	public string ImageURL { get; set; }
	public bool Cangift { get; set; }
	public DateTime ResetTime { get; set; }

	public bool Reset
	{
		get { return DateTime.Now > ResetTime; }
	}
}
