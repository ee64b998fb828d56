// Decodes nothing: the game's data tables are hidden from the reader on purpose and no decoder for
// them is written. Decrypto hands every line back unchanged; without the table files (none ship)
// those tables load empty.

/// <summary>
/// The decoder of the data table lines (DataLoadManager, UIDataManager).
/// </summary>
public class SymmetricMethod
{
	public string Decrypto(string cipher)
	{
		return cipher;
	}
}
