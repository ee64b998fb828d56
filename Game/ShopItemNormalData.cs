/// <summary>
/// A product of balls, cash, coins, an emblem or a package.
/// </summary>
public class ShopItemNormalData : ShopItemData
{
	public ShopItemNormalData(string index, string name, ShopItemType type, int price, int amount, int increasePercent, PriceType priceType)
		: base(int.Parse(index), name, string.Empty, type, price, amount, increasePercent, priceType)
	{
	}

	public ShopItemNormalData(int index, string name, string introduce, ShopItemType type, int price, int amount, int up, PriceType priceType)
		: base(index, name, introduce, type, price, amount, up, priceType)
	{
	}
}
