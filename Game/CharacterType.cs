/// <summary>
/// The coach characters. The names are the type column of the character and shop tables; the
/// numbers run from 0 and the server counts them from 1 (manager index 401 + type, 501 + type for
/// a count character). NONE lies outside the valid range, so a server index of 0 minus 1 gives it.
/// </summary>
public enum CharacterType
{
	NONE = -1,
	CHAR_01 = 0,
	CHAR_02,
	CHAR_03,
	CHAR_04,
	CHAR_05,
	CHAR_06,
	CHAR_07,
	CHAR_08,
	CHAR_09,
	CHAR_10,
	CHAR_11,
	CHAR_12,
}
