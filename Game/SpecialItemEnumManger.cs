/// <summary>
/// Kinds of SpecialItemType: the bat items (attack), the ball items (defence) and the disturbance
/// items, and the three default coin slots of each side.
/// </summary>
public class SpecialItemEnumManger
{
	public static SpecialItemType GetDefaultBatItem(int slot)
	{
		return SpecialItemType.BAT_COIN_1 + slot;
	}

	public static SpecialItemType GetDefaultBallItem(int slot)
	{
		return SpecialItemType.BALL_COIN_1 + slot;
	}

	public static bool IsBatItem(SpecialItemType type)
	{
		return type >= SpecialItemType.BAT_COIN_1 && type <= SpecialItemType.BAT_3;
	}

	public static bool IsBallItem(SpecialItemType type)
	{
		return type >= SpecialItemType.BALL_COIN_1 && type <= SpecialItemType.BALL_3;
	}

	public static bool IsDisturbanceItem(SpecialItemType type)
	{
		return type == SpecialItemType.GANGSTER || type == SpecialItemType.LIGHT;
	}
}
