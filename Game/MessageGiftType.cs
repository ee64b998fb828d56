/// <summary>
/// What a mail carries (MessageData.PresentType): nothing, an item, a character, coins, cash or
/// play balls.
/// </summary>
public enum MessageGiftType
{
	GIFT_FAV_ITEM = 0,
	GIFT_ITEM = 1,
	GIFT_CHAR = 2,
	GIFT_CASH_5000 = 3,
	GIFT_CASH_3000 = 4,
	GIFT_CASH_1000 = 5,
}
