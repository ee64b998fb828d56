/// <summary>
/// What an object row of a scene file animates (its first column).
/// </summary>
public enum AniSceneObjectType
{
	SPRITE,
	OBJECT,
	SOUND,
}
