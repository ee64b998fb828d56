/// <summary>
/// A win, loss and draw record with its rank points (UserDataManager keeps the week's, the best
/// week's and the total).
/// </summary>
public class UserRecordData
{
	private int mWinCnt;
	private int mLoseCnt;
	private int mDrawCnt;

	public int LastRP { get; set; }

	public int GetWinCnt()
	{
		return mWinCnt;
	}

	public void SetWinCnt(int cnt)
	{
		mWinCnt = cnt;
	}

	public int GetLoseCnt()
	{
		return mLoseCnt;
	}

	public void SetLoseCnt(int cnt)
	{
		mLoseCnt = cnt;
	}

	public int GetDrawCnt()
	{
		return mDrawCnt;
	}

	public void SetDrawCnt(int cnt)
	{
		mDrawCnt = cnt;
	}

	/// <summary>
	/// Wins out of all games played, draws included, in whole percent rounded down, as the label
	/// shows it: 4 wins, 2 losses and 1 draw give "57%"; no games give "0%".
	/// </summary>
	public string GetWinRatio()
	{
		int total = mWinCnt + mLoseCnt + mDrawCnt;
		int ratio = (total == 0) ? 0 : mWinCnt * 100 / total;
		return ratio + "%";
	}
}
