using UnityEngine;

/// <summary>
/// 구글플레이 / 게임센터 로그인.
/// Signs in through Unity's Social API and answers the login screen: Game Center on iOS, Google
/// Play elsewhere. The screen's callback reads Social.localUser itself, so it is called whether
/// the sign-in succeeded or not.
/// </summary>
public class SocialManager
{
	private static SocialManager instance;

	public static SocialManager getInstance()
	{
		if (instance == null)
		{
			instance = new SocialManager();
		}

		return instance;
	}

	/// <summary>
	/// anchor is the login screen's UI anchor; the answer goes to that screen's manager (tag GM).
	/// </summary>
	public void Authentication(Transform anchor)
	{
		Social.localUser.Authenticate((bool success) =>
		{
			string callback = "GooglePlayCallback";
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				callback = "GameCenterCallback";
			}

			GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER).SendMessage(callback, null, SendMessageOptions.DontRequireReceiver);
		});
	}
}
