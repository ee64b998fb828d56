/// <summary>
/// A product of a coach character.
/// </summary>
public class ShopItemCharData : ShopItemData
{
	/// <summary>
	/// The character type this product is for; only the constructors set it.
	/// </summary>
	private CharacterType mSubItemType;

	/// <summary>
	/// Parses the index from text, so a non-numeric index throws FormatException; the introduction
	/// is left empty.
	/// </summary>
	public ShopItemCharData(string index, string name, ShopItemType type, CharacterType subType, int price, int amount, int up, PriceType priceType)
		: base(int.Parse(index), name, string.Empty, type, price, amount, up, priceType)
	{
		mSubItemType = subType;
	}

	public ShopItemCharData(int index, string name, string introduce, ShopItemType type, CharacterType subType, int price, int amount, int up, PriceType priceType)
		: base(index, name, introduce, type, price, amount, up, priceType)
	{
		mSubItemType = subType;
	}

	public CharacterType GetSubItemType()
	{
		return mSubItemType;
	}
}
