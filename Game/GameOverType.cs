/// <summary>
/// Possible endings of a game: win, lose or draw.
/// </summary>
public enum GameOverType
{
	WIN,
	LOSE,
	DRAW,
}
