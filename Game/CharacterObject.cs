using System;

/// <summary>
/// A character the user owns. Index is the server's manager index: 401 + type for a timed one,
/// 501 + type for a count one (Count uses left). EndTime is when the remaining seconds run out.
/// A new object holds no character.
/// </summary>
public class CharacterObject
{
	public int Index { get; set; }
	public CharacterType CharType { get; set; } = CharacterType.NONE;
	public int Count { get; set; }
	public int RemainingTime { get; set; }
	public DateTime EndTime { get; set; }
}
