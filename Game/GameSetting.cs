using UnityEngine;

/// <summary>
/// The build's settings, set on the scene object: the web server's address, the relay server's
/// host and port, the Android store the build sells through, and the store key the login sends.
/// Set in the first scene and kept through scene loads, as the other singletons are, because the
/// lobby reads the relay and store settings.
/// </summary>
public class GameSetting : ISingleton<GameSetting>
{
	/// <summary>
	/// The Android store. GOOGLE, GOOGLEPLAY and PLAYSTORE are one store (Google Play) under the
	/// three names the code uses.
	/// </summary>
	public enum E_ANDROID_IAP
	{
		GOOGLE = 0,
		GOOGLEPLAY = GOOGLE,
		PLAYSTORE = GOOGLE,
		ONSTORE = 1,
	}

	public string webHost = "http://127.0.0.1";
	public string relayHost = "127.0.0.1";
	public int relayPort;
	public E_ANDROID_IAP eCurAndroidIAP = E_ANDROID_IAP.GOOGLE;
	public string drb;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
