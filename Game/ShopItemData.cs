/// <summary>
/// One shop product. Index is the server's product index (its thousands give the tab, the last
/// digits the emblem or package number, and the store product id is the shop cash version plus
/// Index). Rows read from the text table have no intro.
/// </summary>
public abstract class ShopItemData
{
	private string mName;
	private string mIntro;
	private ShopItemType mShopItemType;
	private int mPrice;
	private int mAmount;
	private int mPercentUp;
	private PriceType mPriceType;

	public int Index { get; private set; }
	public bool isGuestLogin;

	protected ShopItemData(int index, string name, string intro, ShopItemType type, int price, int amount, int percentUp, PriceType priceType)
	{
		Index = index;
		mName = name;
		mIntro = intro;
		mShopItemType = type;
		mPrice = price;
		mAmount = amount;
		mPercentUp = percentUp;
		mPriceType = priceType;
	}

	public string GetName()
	{
		return mName;
	}

	public string GetIntro()
	{
		return mIntro;
	}

	public ShopItemType GetShopItemType()
	{
		return mShopItemType;
	}

	public int GetPrice()
	{
		return mPrice;
	}

	public int GetAmount()
	{
		return mAmount;
	}

	/// <summary>
	/// The bonus percent shown on the product; 0 shows none.
	/// </summary>
	public int GetPercentUp()
	{
		return mPercentUp;
	}

	public PriceType GetPriceType()
	{
		return mPriceType;
	}
}
