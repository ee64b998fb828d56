/// <summary>
/// One row of the gacha table: index is the GotchaType, refIdx the prize, amount its count and info
/// the text shown for it.
/// </summary>
public class GotchaData
{
	public int index;
	public int refIdx;
	public int amount;
	public string info;
}
