/// <summary>
/// One row of the reward table: the games needed for a reward. Nothing reads it yet.
/// </summary>
public class RewardData
{
	private int mNeedGame;

	public RewardData(int needGame)
	{
		mNeedGame = needGame;
	}
}
