using System.Collections.Generic;

/// <summary>
/// The result of one guess: the three judged digits and the home run, hit and out counts. The Is...
/// tests match one exact outcome each, as the missions ask for it (IsOneHr is one home run and two
/// outs, not one home run with a hit).
/// </summary>
public class GameResultData
{
	public enum ResultType
	{
		PLAYER_RESULT,
		ENEMY_RESULT,
	}

	private ResultType mType;
	private List<GameNumResult> mNumResults;
	private int mHr;
	private int mHit;
	private int mOut;

	public GameResultData(ResultType type)
	{
		mType = type;
		mNumResults = new List<GameNumResult>();
	}

	public ResultType GetResultType()
	{
		return mType;
	}

	public void AddNumResult(GameNumResult result)
	{
		mNumResults.Add(result);
	}

	public GameNumResult GetNumResult(int i)
	{
		return mNumResults[i];
	}

	public void SetResult(int hr, int hit, int ou)
	{
		mHr = hr;
		mHit = hit;
		mOut = ou;
	}

	public int GetTotalHr()
	{
		return mHr;
	}

	public int GetTotalHit()
	{
		return mHit;
	}

	public int GetTotalOu()
	{
		return mOut;
	}

	/// <summary>
	/// No digit was given in time: a timed-out guess is judged NONE in every slot, so the first
	/// slot tells (as GameManagerMaster.IsResultTimeOut).
	/// </summary>
	public bool IsTimeOut()
	{
		return mNumResults[0].GetNumType() == NumResultType.NONE;
	}

	public bool IsOneHr()
	{
		return mHr == 1 && mHit == 0;
	}

	public bool IsTwoHr()
	{
		return mHr == 2 && mHit == 0;
	}

	public bool IsThreeHr()
	{
		return mHr == 3;
	}

	public bool IsTwoHit()
	{
		return mHr == 0 && mHit == 2;
	}

	public bool IsThreeHit()
	{
		return mHit == 3;
	}

	/// <summary>
	/// Also true for a timed-out guess, which counts three outs.
	/// </summary>
	public bool IsThreeOut()
	{
		return mOut == 3;
	}

	public bool IsOneHrOneHit()
	{
		return mHr == 1 && mHit == 1;
	}

	public bool IsOneHrTwoHit()
	{
		return mHr == 1 && mHit == 2;
	}
}
