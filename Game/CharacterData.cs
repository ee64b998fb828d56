/// <summary>
/// One row of the character table. The game reads the name (second column), the intro, the type,
/// the win bonuses and the attack and defence times; the bonuses and item indexes are later set
/// from the server's manager table.
/// </summary>
public class CharacterData
{
	private string mName;
	private string mInfo;
	private CharacterType mCharType;

	public float WinBonusRankPoint { get; set; }
	public float WinBonusCoin { get; set; }
	public int UnlimitItemIndex { get; set; }
	public int CountItemIndex { get; set; }
	public int AttackTime { get; set; }
	public int DefenceTime { get; set; }

	/// <summary>
	/// The row of a character that is not loaded: no name, no bonus, and the images of no character.
	/// </summary>
	public CharacterData()
	{
		mName = string.Empty;
		mInfo = string.Empty;
		mCharType = CharacterType.NONE;
	}

	public CharacterData(string index, string name, CharacterType type, string intro, string winner,
	                     string resultWin, string resultLose, string coachAtt, string coachDef,
	                     string coachPlayName, string coachPlayDesc, float winBonusRankPoint,
	                     float winBonusCoin, int attackTime, int defenceTime)
	{
		mName = name;
		mInfo = intro;
		mCharType = type;
		WinBonusRankPoint = winBonusRankPoint;
		WinBonusCoin = winBonusCoin;
		AttackTime = attackTime;
		DefenceTime = defenceTime;
	}

	public CharacterType GetCharType()
	{
		return mCharType;
	}

	public string GetName()
	{
		return mName;
	}

	public string GetInfo()
	{
		return mInfo;
	}

	public float GetWinBonusRankPoint()
	{
		return WinBonusRankPoint;
	}

	public float GetWinBonusCoin()
	{
		return WinBonusCoin;
	}

	public string GetBigImg()
	{
		return MakeImgName("big");
	}

	public string GetMainImg()
	{
		return MakeImgName("main");
	}

	public string GetShopImg()
	{
		return MakeImgName("shop");
	}

	public string GetInfoImg()
	{
		return MakeImgName("info");
	}

	public string GetEyeCloseAImg()
	{
		return MakeImgName("eye_a");
	}

	public string GetEyeCloseBImg()
	{
		return MakeImgName("eye_b");
	}

	public string GetAttCoachImg()
	{
		return MakeImgName("coach_att");
	}

	public string GetDefCoachImg()
	{
		return MakeImgName("coach_def");
	}

	/// <summary>
	/// Sprite names follow the thumbnails' "img_char_thumb{0:00}": "img_char_" + kind + the type
	/// counted from 1 in two digits, 00 for NONE (e.g. "img_char_big03" for type 2).
	/// </summary>
	private string MakeImgName(string kind)
	{
		return string.Format("img_char_{0}{1:00}", kind, (int)mCharType + 1);
	}
}
