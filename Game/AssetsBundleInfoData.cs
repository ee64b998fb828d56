/// <summary>
/// One asset bundle of the bundle list: its name and version.
/// </summary>
public class AssetsBundleInfoData
{
	private string mName;
	private int mVersion;

	public AssetsBundleInfoData(string name, int version)
	{
		mName = name;
		mVersion = version;
	}

	public string GetName()
	{
		return mName;
	}

	public int GetVersion()
	{
		return mVersion;
	}
}
