/// <summary>
/// One row of the item table. Time is in seconds: positive for bat items, negative for ball items
/// (they cut the opponent's clock), none for disturbance items. Cost is the coin price of a
/// default slot.
/// </summary>
public class SpecialItemData
{
	private string mName;
	private string mInfo;
	private SpecialItemType mItemType;
	private int mTime;
	private string mImg;
	private string mScript;

	public int Cost { get; set; }

	public SpecialItemData(string name, string introduce, SpecialItemType type, int time, string image, int cost, string script)
	{
		mName = name;
		mInfo = introduce;
		mItemType = type;
		mTime = time;
		mImg = image;
		Cost = cost;
		mScript = script;
	}

	public string GetName()
	{
		return mName;
	}

	public string GetInfo()
	{
		return mInfo;
	}

	public string GetImg()
	{
		return mImg;
	}

	public string GetScript()
	{
		return mScript;
	}

	public SpecialItemType GetItemType()
	{
		return mItemType;
	}

	public int GetTime()
	{
		return mTime;
	}

	public int GetItemCost()
	{
		return Cost;
	}
}
