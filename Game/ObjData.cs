/// <summary>
/// One row of an object file (aniName#trnsTag); trnsTag has no reader, so it is not kept.
/// </summary>
public class ObjData
{
	private string mAniName;

	public ObjData(string aniName, string trnsTag)
	{
		mAniName = aniName;
	}

	/// <summary>
	/// The prefab's name under Prefab/.
	/// </summary>
	public string GetPrefabName()
	{
		return mAniName;
	}
}
