/// <summary>
/// The ranking tabs, as indexes of their buttons and panels.
/// </summary>
public enum E_RANKING_TAB
{
	WEIK = 0,
	TOTAL = 1,
	MAX = 2,
}
