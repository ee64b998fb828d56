/// <summary>
/// What a shop product is paid with. WON is real money through the store; the value is also the
/// price icon number ("img_chargeicon0" + value) and the shop table's PriceType.
/// </summary>
public enum PriceType
{
	WON = 0,
	CASH,
	COIN,
	ADVERTISEMENT,
}
