using System.Collections.Generic;
using SimpleJSON;
using Facebook.Unity;
using Facebook.MiniJSON;
using UnityEngine;

/// <summary>
/// 플랫폼 로그인 처리.
/// Signs in with the chosen method (guest, email, Facebook, Google Play, Game Center), sends the
/// "login" request and hands the reply to the caller. Used by the login screen and by the lobby's
/// option popup (account link), so the owner is any MonoBehaviour.
/// </summary>
public class LoginPart
{
	public delegate void CallbackLoginComplete(int statusCode, string jsonString);
	public delegate void ClllbackLoginFailure();

	/// <summary>
	/// True on a first install, when no player id has been kept yet (set by LoginManager.Awake).
	/// </summary>
	public static bool FIRST;

	/// <summary>
	/// The method of the account in use, kept in PlayerPrefs "LoginMethod".
	/// </summary>
	public LoginManager.LoginMethod eLoginType;

	private MonoBehaviour mOwner;
	private LoginManager.LoginMethod mMethod;
	private CallbackLoginComplete mComplete;
	private ClllbackLoginFailure mFailure;

	public LoginPart(MonoBehaviour owner)
	{
		mOwner = owner;
	}

	public void Init()
	{
		eLoginType = (LoginManager.LoginMethod)PlayerPrefs.GetInt("LoginMethod", (int)LoginManager.LoginMethod.guest);
	}

	/// <summary>
	/// Email reads the id and password inputs of the login screen; Facebook, Google Play and Game
	/// Center sign in first (when not signed in yet) and a failed sign-in calls failure.
	/// </summary>
	public void StartLogin(LoginManager.LoginMethod method, CallbackLoginComplete complete, ClllbackLoginFailure failure)
	{
		mMethod = method;
		mComplete = complete;
		mFailure = failure;

		switch (method)
		{
			case LoginManager.LoginMethod.email:
				{
					LoginManager lm = (LoginManager)mOwner;
					RequestLogin(lm.objInputId.GetComponent<UIInput>().value, lm.objInputPW.GetComponent<UIInput>().value, string.Empty);
				}
				break;
			case LoginManager.LoginMethod.facebook:
				if (FB.IsLoggedIn)
				{
					FacebookMe();
				}
				else
				{
					FB.Init(FacebookInit, null);
				}
				break;
			case LoginManager.LoginMethod.googleplay:
			case LoginManager.LoginMethod.gamecenter:
				if (Social.localUser.authenticated)
				{
					SocialAuthCallback(true);
				}
				else
				{
					Social.localUser.Authenticate(SocialAuthCallback);
				}
				break;
			default:
				RequestLogin(string.Empty, string.Empty, UserDataManager.GetInstance().GetDummyName());
				break;
		}
	}

	private void SocialAuthCallback(bool success)
	{
		if (success)
		{
			RequestLogin(Social.localUser.id, string.Empty, UserDataManager.GetInstance().GetDummyName());
		}
		else
		{
			mFailure();
		}
	}

	private void FacebookInit()
	{
		FB.LogInWithReadPermissions(new List<string>() { "user_friends", "public_profile" }, FacebookLoginCallback);
	}

	private void FacebookLoginCallback(ILoginResult result)
	{
		if (FB.IsLoggedIn)
		{
			FacebookMe();
		}
		else
		{
			mFailure();
		}
	}

	private void FacebookMe()
	{
		FB.API("/me?fields=id,first_name", HttpMethod.GET, FacebookAPICallback);
	}

	private void FacebookAPICallback(IGraphResult result)
	{
		if (result.Error != null)
		{
			mFailure();
			return;
		}

		var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
		RequestLogin((string)dict["id"], string.Empty, (string)dict["first_name"]);
	}

	/// <summary>
	/// POST "login" with the method name, the kept player id (empty for a new player) and the
	/// sign-in id, password and name.
	/// </summary>
	private void RequestLogin(string id, string password, string name)
	{
		JSONClass json = new JSONClass();
		json["method"] = mMethod.ToString();
		json["srid"] = PlayerPrefs.GetString("srid", string.Empty);
		json["id"] = id;
		json["password"] = password;
		json["name"] = name;

		WebNetworkUtil.requestWithString("login", json.ToString(), mOwner, LoginCallback);
	}

	/// <summary>
	/// A withdrawn account (ismember false) goes to the login screen's re-join question; otherwise
	/// a successful reply keeps the player id and the method before the caller gets it.
	/// </summary>
	private void LoginCallback(int statusCode, string jsonString)
	{
		if (statusCode == 0)
		{
			JSONNode dataNode = JSON.Parse(jsonString)["data"];
			LoginManager lm = mOwner as LoginManager;
			if (lm != null && dataNode["ismember"].AsBool == false)
			{
				lm.IsJoinMemberCallback(statusCode, jsonString);
				return;
			}

			PlayerPrefs.SetString("srid", dataNode["SRID"]);
			PlayerPrefs.SetInt("LoginMethod", (int)mMethod);
			eLoginType = mMethod;
		}

		mComplete(statusCode, jsonString);
	}
}
