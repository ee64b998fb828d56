/// <summary>
/// One row of the rank point table: the game count and the points for a win and a loss. Nothing
/// reads it yet.
/// </summary>
public class RankPointData
{
	private int mGame;
	private int mWin;
	private int mLose;

	public RankPointData(int game, int win, int lose)
	{
		mGame = game;
		mWin = win;
		mLose = lose;
	}
}
