using System.Collections.Generic;

/// <summary>
/// One row of a coaching table: the lines a coach says at one moment, one line per character in
/// CharacterType order.
/// </summary>
public class CoachingData
{
	private CoachingType mType;
	private List<string> mScripts;

	public CoachingData(CoachingType type, List<string> scripts)
	{
		mType = type;
		mScripts = scripts;
	}

	public string GetCoaching(CharacterType charType)
	{
		return mScripts[(int)charType];
	}
}
