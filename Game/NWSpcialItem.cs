/// <summary>
/// An owned item as the server lists it: Type is the item code (1000 + SpecialItemType) and Amount
/// the count.
/// </summary>
public class NWSpcialItem
{
	public int Type { get; set; }
	public int Amount { get; set; }

	/// <summary>
	/// The item as the game keeps it, with its time from the item table, as a bought item gets it.
	/// </summary>
	public SpecialItem Item
	{
		get
		{
			SpecialItemType type = (SpecialItemType)(Type % 1000);
			SpecialItem item = new SpecialItem(type);
			item.Amount = Amount;
			item.SetItemTime(SpecialItemLoadManager.GetInstance().GetItemData(type).GetTime());
			return item;
		}
	}
}
