/// <summary>
/// One row of a sprite file (aniName#path#spriteName#idx#frame; AniDataManager keys it by aniName).
/// </summary>
public class SprData
{
	private string mPath;
	private string mSpriteName;
	private int mIdx;
	private int mFrame;

	public SprData(string path, string spriteName, int idx, int frame)
	{
		mPath = path;
		mSpriteName = spriteName;
		mIdx = idx;
		mFrame = frame;
	}

	/// <summary>
	/// The Resources path of the atlas prefab.
	/// </summary>
	public string GetPrefabName()
	{
		return mPath;
	}

	/// <summary>
	/// The frame name prefix of the sprite animation.
	/// </summary>
	public string GetAniPath()
	{
		return mSpriteName;
	}

	/// <summary>
	/// How many parts the sprite is cut into; above 1 the frames are named "_a_".
	/// </summary>
	public int GetPart()
	{
		return mIdx;
	}

	public int GetFps()
	{
		return mFrame;
	}
}
