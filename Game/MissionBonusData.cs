/// <summary>
/// One mission of the mission table: its key (the check GameManagerMaster runs), the sprite, the
/// bonus coins, the description and the name.
/// </summary>
public class MissionBonusData
{
	private string mKeyName;
	private string mImgPath;
	private int mBonusCoin;
	private string mInfo;
	private string mName;

	public MissionBonusData(string index, string img, int number, string desc, string com)
	{
		mKeyName = index;
		mImgPath = img;
		mBonusCoin = number;
		mInfo = desc;
		mName = com;
	}

	public string GetKeyName()
	{
		return mKeyName;
	}

	public string GetImgPath()
	{
		return mImgPath;
	}

	public int GetBonusCoin()
	{
		return mBonusCoin;
	}

	public string GetInfo()
	{
		return mInfo;
	}

	public string GetName()
	{
		return mName;
	}
}
