/// <summary>
/// Bounds of the gacha table: its rows are GotchaType 1 up to MAX - 1.
/// </summary>
public enum Gotcha
{
	MAX = GotchaType.ONE_TWO_THREE + 1,
}
