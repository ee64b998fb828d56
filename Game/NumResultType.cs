/// <summary>
/// The judgement of one guessed digit; NONE for a digit not given in time.
/// </summary>
public enum NumResultType
{
	NONE,
	HR,
	HIT,
	OUT,
}
