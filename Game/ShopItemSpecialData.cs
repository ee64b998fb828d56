/// <summary>
/// A product of an in-game item.
/// </summary>
public class ShopItemSpecialData : ShopItemData
{
	/// <summary>
	/// The in-game item type this product is for; only the constructors set it.
	/// </summary>
	private SpecialItemType mSubItemType;

	/// <summary>
	/// Parses the index from text, so a non-numeric index throws FormatException; the introduction
	/// is left empty.
	/// </summary>
	public ShopItemSpecialData(string index, string name, ShopItemType type, SpecialItemType subType, int price, int amount, int up, PriceType priceType)
		: base(int.Parse(index), name, string.Empty, type, price, amount, up, priceType)
	{
		mSubItemType = subType;
	}

	public ShopItemSpecialData(int index, string name, string introduce, ShopItemType type, SpecialItemType subType, int price, int amount, int up, PriceType priceType)
		: base(index, name, introduce, type, price, amount, up, priceType)
	{
		mSubItemType = subType;
	}

	public SpecialItemType GetSubItemType()
	{
		return mSubItemType;
	}
}
