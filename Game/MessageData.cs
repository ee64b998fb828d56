/// <summary>
/// One mail of the mailbox. PresentType is a MessageGiftType; PresentValue names the item (its last
/// two digits) or the character (its last two digits, from 1).
/// </summary>
public class MessageData
{
	public int MailKey { get; set; }
	public string Sender { get; set; }
	public string Date { get; set; }
	public string Name { get; set; }
	public int Image { get; set; }
	public string Context { get; set; }
	public int PresentType { get; set; }
	public int PresentValue { get; set; }
	public int PresentAmount { get; set; }
}
