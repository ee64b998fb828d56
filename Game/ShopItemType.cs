/// <summary>
/// The shop tabs, in tab order from 0 with no gaps (one list, panel and button per value). The
/// server's product index gives the tab: Index / 1000 - 1, with 4xxx and 5xxx skipped and the
/// ranges from 6xxx moved down by two (1xxx BALL ... 10xxx BASE_BALL).
/// </summary>
public enum ShopItemType
{
	BALL = 0,
	CASH,
	COIN,
	ITEM_DISTURBANCE,
	CHAR,
	PACKAGE,
	EMBLEM,
	BASE_BALL,
}
