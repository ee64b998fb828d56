/// <summary>
/// How an item used in a match is paid for, sent as NBPPlayItemUse.m_purchase_type.
/// </summary>
public enum BuyType
{
	DEFAULT_GANGSTAR = 0,
	DEFAULT_LIGHT = 1,
	DEFAULT_COIN = 2,
	BUY_COIN = 3,
	BUY_COUPON = 4,
}
