using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json.Nodes;
using Facebook.Unity;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>
/// Start-up and login: login_scene as the Player builds it, against the server stand-in.
/// The popups' texts come from the hidden text table; the rows a test needs are given here.
/// </summary>
[Collection("Engine")]
public class LoginJobsTests
{
	private const string Popup = "objAnchorBG/pre_popup_panel(Clone)/";

	/// <summary>
	/// A new run of the app on the login screen (with the folder's saved player, if given): the
	/// login method and sign-in state a fresh process starts with, no nickname typed.
	/// </summary>
	private static string NewRun(string dataFolder = null)
	{
		typeof(LoginManager).GetField("method", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, LoginManager.LoginMethod.guest);
		UserDataManager.GetInstance().SetDummyName(string.Empty);
		if (FB.IsLoggedIn)
		{
			FB.LogOut();
		}
		return TestWorld.Begin(dataFolder: dataFolder);
	}

	/// <summary>A new run, once the version check has answered (the loading panel is gone) and shown the guest button.</summary>
	private static string LoginScreen(string dataFolder = null)
	{
		string data = NewRun(dataFolder);
		TestWorld.RunUntil(() => TestWorld.Shows("objGuestBtn") && !TestWorld.Shows("mLoadingPanel"));
		return data;
	}

	private static LoginManager Login()
	{
		return GameObject.FindGameObjectWithTag("GM").GetComponent<LoginManager>();
	}

	/// <summary>
	/// Runs until main_scene opens; the player's name and counters are those the server holds for
	/// the player id kept on the device.
	/// </summary>
	private static JsonNode ReachLobby()
	{
		TestWorld.RunUntil(() => Application.loadedLevelName == "main_scene");
		string data = "{\"SRID\":\"" + PlayerPrefs.GetString("srid") + "\"}";
		using (HttpClient http = new HttpClient())
		{
			HttpResponseMessage reply = http.PostAsync("http://127.0.0.1:" + TestWorld.Server.WebPort + "/resultinfo",
				new FormUrlEncodedContent(new Dictionary<string, string> { { "data", data } })).Result;
			JsonNode player = JsonNode.Parse(reply.Content.ReadAsStringAsync().Result)["data"];
			UserDataManager user = UserDataManager.GetInstance();
			Assert.Equal((string)player["name"], user.GetCharName());
			Assert.Equal((int)player["ballAmount"], user.GetBallAmount());
			Assert.Equal((int)player["coinAmount"], user.GetCoinAmount());
			Assert.Equal((int)player["cashAmount"], user.GetCashAmount());
			return player;
		}
	}

	/// <summary>Text table rows (key#text) for the popups, where not given yet.</summary>
	private static void Texts(params string[] rows)
	{
		TextLoadManager texts = TextLoadManager.GetInstance();
		texts.SplitData(rows.Where(row => texts.LocaleText(row.Split('#')[0]) == string.Empty).ToList());
	}

	private static void TypeEmail(string id, string password)
	{
		TestWorld.Type("type objInputId " + id);
		TestWorld.Type("type objInputPW " + password);
		TestWorld.Type("click objLoginBtn");
	}

	[Fact]
	public void VersionCheck_EqualVersionsOpenTheNoticeAndShowTheGuestButton()
	{
		LoginScreen();

		WebViewObject notice = Program.Find("WebViewObject").GetComponent<WebViewObject>();
		Assert.True(notice.Visible);
		Assert.EndsWith("/notice.html", notice.Url);
		Assert.False(TestWorld.Shows("objUpdatePopup"));
	}

	/// <summary>The client's version is compared for equality only: an older server version asks too.</summary>
	[Theory]
	[InlineData("2.0.0", GameSetting.E_ANDROID_IAP.GOOGLE, "https://play.google.com/store/apps/details?id=")]
	[InlineData("0.9.9", GameSetting.E_ANDROID_IAP.ONSTORE, "https://onesto.re/")]
	public void VersionCheck_AnotherServerVersionShowsTheUpdatePopupWhoseButtonOpensTheStore(string serverVersion, GameSetting.E_ANDROID_IAP store, string page)
	{
		string shipped = TestWorld.Server.ClientVersion;
		TestWorld.Server.ClientVersion = serverVersion;
		try
		{
			NewRun();
			List<string> log = new List<string>();
			Engine.Log = log.Add;
			ISingleton<GameSetting>.Instance.eCurAndroidIAP = store;

			TestWorld.RunUntil(() => TestWorld.Shows("objUpdatePopup") && !TestWorld.Shows("mLoadingPanel"));
			Assert.False(TestWorld.Shows("objGuestBtn"));
			TestWorld.Type("click objUpdatePopup/btn_update");
			Assert.Equal(2, log.Count(line => line.StartsWith("OpenURL: " + page)));
		}
		finally
		{
			TestWorld.Server.ClientVersion = shipped;
		}
	}

	[Fact]
	public void GuestLogin_ReachesTheLobbyWithThePlayerTheServerSent()
	{
		LoginScreen();

		TestWorld.Type("click objGuestBtn");
		Assert.True(TestWorld.Shows("mLoadingPanel"));

		ReachLobby();
		Assert.Equal((int)LoginManager.LoginMethod.guest, PlayerPrefs.GetInt("LoginMethod"));
	}

	[Fact]
	public void FirstRun_TheTermsThenANicknameLogInWithThatName()
	{
		Texts("~invalidnick#That name cannot be used");
		LoginScreen();

		TestWorld.Type("click objTabLoginBtn");
		TestWorld.Type("click objAgree/spr_agree_1");
		Assert.False(TestWorld.Shows("objAgree/btn_confirm"));
		TestWorld.Type("click objAgree/spr_agree_2");
		TestWorld.Type("click objAgree/btn_confirm");
		Assert.False(TestWorld.Shows("objAgree"));

		TestWorld.Type("type objInputNickName/ipt_nick A");
		TestWorld.Type("click objInputNickName/btn_confirm");
		Assert.Equal("That name cannot be used", Label(Popup + "label_text"));
		Assert.False(TestWorld.Shows("mLoadingPanel"));

		TestWorld.Type("type objInputNickName/ipt_nick Ace9");
		TestWorld.Type("click objInputNickName/btn_confirm");
		Assert.Equal("Ace9", (string)ReachLobby()["name"]);
		Engine.Frame();
		MainMenuManager lobby = GameObject.FindGameObjectWithTag("GM").GetComponent<MainMenuManager>();
		Assert.Equal("Ace9", lobby.anchor.transform.Find("Panel_Main/bar_user_rank/obj_user_rank/obj_user_info/label_name").GetComponent<UILabel>().text);
	}

	[Theory]
	[InlineData("A", false)]
	[InlineData("Ace!", false)]
	[InlineData("Ace 9", false)]
	[InlineData("Ab", true)]
	[InlineData("Abcdefghij", true)]
	[InlineData("Abcdefghijk", false)]
	[InlineData("홈런왕", true)]
	public void TheNicknameCheckTakesTwoToTenLettersDigitsOrHangul(string nick, bool taken)
	{
		NewRun();
		MethodInfo check = typeof(LoginManager).GetMethod("CheckNick", BindingFlags.NonPublic | BindingFlags.Instance);

		Assert.Equal(taken, (bool)check.Invoke(Login(), new object[] { nick }));
	}

	[Fact]
	public void EmailLogin_TheTypedIdAndPasswordReachTheLobby()
	{
		LoginScreen();

		TypeEmail("player@example.com", "homerun9");

		Assert.Equal("Slugger", (string)ReachLobby()["name"]);
		Assert.Equal((int)LoginManager.LoginMethod.email, PlayerPrefs.GetInt("LoginMethod"));
	}

	/// <summary>LoginPart keeps nothing on a refusal; the login screen shows the popup of code 20 or 21.</summary>
	[Theory]
	[InlineData("nobody@example.com", "homerun9", "~invalidemailaddress")]
	[InlineData("player@example.com", "homerun8", "~invalidepassword")]
	public void ARefusedEmailLoginShowsThePopupForItsCodeAndKeepsNothing(string id, string password, string text)
	{
		Texts("~invalidemailaddress#No such email", "~invalidepassword#Wrong password");
		LoginScreen();

		TypeEmail(id, password);

		TestWorld.RunUntil(() => TestWorld.Shows(Popup + "label_text"));
		Assert.Equal(TextLoadManager.GetInstance().LocaleText(text), Label(Popup + "label_text"));
		Assert.False(TestWorld.Shows("mLoadingPanel"));
		Assert.False(PlayerPrefs.HasKey("srid"));
		Assert.Equal("login_scene", Application.loadedLevelName);
	}

	[Fact]
	public void AnyOtherLoginCodeShowsTheErrorPopupWithItsNumber()
	{
		NewRun();

		typeof(LoginManager).GetMethod("LoginCallback", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Login(), new object[] { 1, "{\"code\":1}" });

		Assert.Equal("Error : 1", Label(Popup + "label_text"));
	}

	[Fact]
	public void FacebookLogin_SignsInTheStandInUserAndReachesTheLobby()
	{
		LoginScreen();

		TestWorld.Type("click objFacebookBtn");

		ReachLobby();
		Assert.Equal((int)LoginManager.LoginMethod.facebook, PlayerPrefs.GetInt("LoginMethod"));
	}

	/// <summary>
	/// LoginManager.Awake hides the Google Play button and nothing shows it again; on Android the
	/// social sign-in (the Game Center button's) answers GooglePlayCallback.
	/// </summary>
	[Fact]
	public void GooglePlayLogin_TheGoogleButtonIsHiddenAndOnAndroidTheSocialSignInLogsInThroughGooglePlay()
	{
		LoginScreen();
		Assert.False(TestWorld.Shows("objGoogleBtn"));

		TestWorld.Type("click objGameCenterBtn");

		ReachLobby();
		Assert.Equal((int)LoginManager.LoginMethod.googleplay, PlayerPrefs.GetInt("LoginMethod"));
	}

	[Fact]
	public void GameCenterLogin_OnIPhoneTheGameCenterButtonLogsInThroughGameCenter()
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		try
		{
			LoginScreen();

			TestWorld.Type("click objGameCenterBtn");

			ReachLobby();
			Assert.Equal((int)LoginManager.LoginMethod.gamecenter, PlayerPrefs.GetInt("LoginMethod"));
		}
		finally
		{
			Application.platform = RuntimePlatform.Android;
		}
	}

	[Fact]
	public void AReturningPlayerLogsInWithTheSavedMethodAtTheTapWithoutTheTerms()
	{
		string data = LoginScreen();
		TestWorld.Type("click objFacebookBtn");
		string srid = (string)ReachLobby()["SRID"];

		LoginScreen(data);
		TestWorld.Type("click objTabLoginBtn");
		Assert.False(TestWorld.Shows("objAgree"));

		Assert.Equal(srid, (string)ReachLobby()["SRID"]);
		Assert.Equal((int)LoginManager.LoginMethod.facebook, PlayerPrefs.GetInt("LoginMethod"));
	}

	[Fact]
	public void AWithdrawnAccountIsAskedToRejoinAndYesLogsIn()
	{
		Texts("~popuprejoinmember#Join again?");
		LoginScreen();

		TypeEmail("withdrawn@example.com", "homerun9");
		TestWorld.RunUntil(() => TestWorld.Shows(Popup + "btn_yes"));
		Assert.Equal("Join again?", Label(Popup + "label_text"));
		Assert.False(PlayerPrefs.HasKey("srid"));

		TestWorld.Type("click " + Popup + "btn_yes");
		Assert.Equal("Benched", (string)ReachLobby()["name"]);
	}

	[Fact]
	public void FindPasswordAndRegisterOpenTheirPages()
	{
		NewRun();

		TestWorld.Type("click objEmailLogin/btn_find_pw");
		Assert.EndsWith("/join/newpwd_find.asp", Application.openedURL);
		TestWorld.Type("click objEmailLogin/btn_register");
		Assert.Contains("/join/newjoin.asp", Application.openedURL);
	}

	/// <summary>
	/// The mode is off, so the load bar stays hidden and the data load never hands on; what it
	/// hands on to fetches a bundle version the device lacks, drops the old one and ends the bar.
	/// </summary>
	[Fact]
	public void AssetBundles_TheModeIsOffAndTheDownloadFetchesAMissingBundle()
	{
		NewRun();
		LoginManager login = Login();
		Assert.False(Util.USE_ASSETS_BUNDLE_MODE);
		Assert.False(TestWorld.Shows("objDataLoadBar"));

		string source = Util.MakeDownLoadAssetsBundlePath("test_bundle");
		Directory.CreateDirectory(Path.GetDirectoryName(source));
		File.WriteAllBytes(source, new byte[] { 1, 2, 3 });
		File.WriteAllBytes(Util.MakeAssetsBundlePath("test_bundle_1"), new byte[] { 9 });
		AssetsBundleInfoLoadManager.GetInstance().SplitData(new List<string> { "test_bundle#2" });
		try
		{
			login.objDataLoadBar.SetActive(true); // as Awake shows it in the mode
			login.CheckDownLoadAssetsBundle();
			TestWorld.RunUntil(() => !login.objDataLoadBar.activeSelf);

			Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Util.MakeAssetsBundlePath("test_bundle_2")));
			Assert.False(File.Exists(Util.MakeAssetsBundlePath("test_bundle_1")));

			// A download that fails stops the load at the network error, login hidden; yes loads again.
			AssetsBundleInfoLoadManager.GetInstance().SplitData(new List<string> { "other_bundle#1" });
			login.objDataLoadBar.SetActive(true);
			login.objLoginBtn.SetActive(false);
			login.CheckDownLoadAssetsBundle();
			TestWorld.RunUntil(() => TestWorld.Shows(Popup + "btn_yes"));
			Assert.False(login.objLoginBtn.activeSelf);
			Assert.True(login.objDataLoadBar.activeSelf);

			File.WriteAllBytes(Util.MakeDownLoadAssetsBundlePath("other_bundle"), new byte[] { 4 });
			TestWorld.Type("click " + Popup + "btn_yes");
			TestWorld.RunUntil(() => !login.objDataLoadBar.activeSelf);
			Assert.True(login.objLoginBtn.activeSelf);
			Assert.Equal(new byte[] { 4 }, File.ReadAllBytes(Util.MakeAssetsBundlePath("other_bundle_1")));
		}
		finally
		{
			AssetsBundleInfoLoadManager.GetInstance().Destroy();
		}
	}
}
