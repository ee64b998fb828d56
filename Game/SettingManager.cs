/// <summary>
/// The sound options (background music, effects; both on at start) and the background music now
/// playing, so that turning the music back on restarts it.
/// </summary>
public class SettingManager
{
	private static SettingManager instance;

	public bool IsSoundBackground { get; set; }
	public bool IsSoundEffect { get; set; }
	public string CurrentBackgroundPath { get; set; }

	protected SettingManager()
	{
		IsSoundBackground = true;
		IsSoundEffect = true;
	}

	public static SettingManager GetInstance()
	{
		if (instance == null)
		{
			instance = new SettingManager();
		}

		return instance;
	}
}
