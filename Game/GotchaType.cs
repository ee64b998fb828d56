/// <summary>
/// The result of a gacha draw as the server sends it, also the gacha table's Index. The three
/// "SAME" results show two cards of the named star (value - 4 as the card frame) and one other.
/// </summary>
public enum GotchaType
{
	NONE = 0,
	ONE_STAR = 1,
	TWO_STAR = 2,
	THREE_STAR = 3,
	ONE_STAR_SAME_TWO = 4,
	TWO_STAR_SAME_ONE = 5,
	THREE_STAR_SAME_TWO = 6,
	ONE_TWO_THREE = 7,
}
