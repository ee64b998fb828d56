/// <summary>
/// The in-game items. The value is the server's item code less 1000 (item 1012 is GANGSTER).
/// Bat items add time to the attacker's clock, ball items cut it; the first three of each are the
/// default slots paid with coins at use, the next three are bought in stock.
/// </summary>
public enum SpecialItemType
{
	BAT_COIN_1 = 0,
	BAT_COIN_2,
	BAT_COIN_3,
	BAT_1,
	BAT_2,
	BAT_3,
	BALL_COIN_1,
	BALL_COIN_2,
	BALL_COIN_3,
	BALL_1,
	BALL_2,
	BALL_3,
	GANGSTER,
	LIGHT,
}
