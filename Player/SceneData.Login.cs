/*
 * Registers how login_scene is built; the builder runs when the scene loads, not here. It makes
 * the GameSetting object, which carries the web and relay addresses from the command line, along
 * with the lifecycle and Admob objects. It also makes the GM object, whose LoginManager gets its
 * buttons and popups as named objects wired to its callbacks. Awake of all these waits until the
 * builder returns, so LoginManager already sees every field set here.
 */
using UnityEngine;

public static partial class SceneData
{
	/// <summary>login_scene, the first scene: the settings pointing at this machine and the login screen.</summary>
	private static void LoginScene(string webHost, string relayHost, int relayPort)
	{
		Engine.RegisterScene("login_scene", () =>
		{
			GameObject settings = new GameObject("GameSetting");
			GameSetting setting = settings.AddComponent<GameSetting>();
			setting.webHost = webHost;
			setting.relayHost = relayHost;
			setting.relayPort = relayPort;
			// GOOGLE is set as the Android in-app purchase choice.
			setting.eCurAndroidIAP = GameSetting.E_ANDROID_IAP.GOOGLE;
			settings.AddComponent<DonRemoveManager>();
			settings.AddComponent<ApplicationLifeCycleManager>();
			new GameObject("AdmobManager").AddComponent<AdmobManager>();

			GameObject gm = Manager("GM", typeof(LoginManager), typeof(CheckPrefabLoadManager));
			LoginManager login = gm.GetComponent<LoginManager>();
			login.objGuestBtn = Button("objGuestBtn", login, "LoginBtnEventGuest");
			login.objTabLoginBtn = Button("objTabLoginBtn", login, "CallbackLoginEvent");
			login.objLoginBtn = Button("objLoginBtn", login, "LoginBtnEventEmail");
			login.objFacebookBtn = Button("objFacebookBtn", login, "LoginBtnFacebook");
			login.objGoogleBtn = Button("objGoogleBtn", login, "LoginBtnEventGooglePlay");
			login.objGameCenterBtn = Button("objGameCenterBtn", login, "LoginBtnEventGameCenter");
			login.objUpdatePopup = Engine.MakeBlank("objUpdatePopup");
			Wire(login.objUpdatePopup, "btn_update", login, "CallbackGoAppUpdatePage");
			login.objEmailLogin = Engine.MakeBlank("objEmailLogin");
			Wire(login.objEmailLogin, "btn_find_pw", login, "CallbackIdAndPwSearch");
			Wire(login.objEmailLogin, "btn_register", login, "CallbackRegister");
			login.objAgree = Engine.MakeBlank("objAgree");
			Wire(login.objAgree, "spr_agree_1", login, "CallbackAgreeCheckLeft");
			Wire(login.objAgree, "spr_agree_2", login, "CallbackAgreeCheckRight");
			Wire(login.objAgree, "btn_view_1", login, "CallbackAgreeLeft");
			Wire(login.objAgree, "btn_view_2", login, "CallbackAgreeRight");
			Wire(login.objAgree, "btn_confirm", login, "CallbackAgree");
			// Both check marks and the confirm button start hidden, and then so does the whole
			// agreement panel.
			login.objAgree.transform.Find("spr_agree_1/spr_check").gameObject.SetActive(false);
			login.objAgree.transform.Find("spr_agree_2/spr_check").gameObject.SetActive(false);
			login.objAgree.transform.Find("btn_confirm").gameObject.SetActive(false);
			login.objAgree.SetActive(false);
			login.objInputNickName = Engine.MakeBlank("objInputNickName");
			Wire(login.objInputNickName, "btn_confirm", login, "CallbackNickNameConfirm");
			// The nickname panel also starts hidden.
			login.objInputNickName.SetActive(false);
		});
	}
}
