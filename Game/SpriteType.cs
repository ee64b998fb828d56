/// <summary>
/// The kind of a scene sprite; EFFECT sprites are drawn in front of the UI. 0 stands for a "null"
/// column, so NONE is 0.
/// </summary>
public enum SpriteType
{
	NONE = 0,
	EFFECT,
}
