/// <summary>
/// The scene objects a row can animate. 0 stands for a "null" column, so NONE is 0.
/// </summary>
public enum ObjectType
{
	NONE = 0,
	CAMERA_MAIN,
	LENS_FLARE,
}
