using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The platform login: which sign-in each method makes, what goes in the "login" request, what is
/// kept in PlayerPrefs, and the withdrawn account's re-join question.
/// </summary>
[Collection("Engine")]
public class LoginPartTests : IDisposable
{
	/// <summary>The lobby's or login screen's part: any MonoBehaviour that runs the request.</summary>
	public class LoginOwner : MonoBehaviour
	{
	}

	private readonly HttpListener listener = new HttpListener();
	private readonly string prefsDir = Path.Combine(Path.GetTempPath(), "login-part-tests", Guid.NewGuid().ToString("N"));
	private readonly List<JsonElement> requests = new List<JsonElement>();
	private string reply;
	private int completeCode = -1;

	public LoginPartTests()
	{
		Engine.Reset();
		Engine.RealTime = false;
		Engine.Log = s => { };
		Engine.LogError = s => { };
		Application.persistentDataPath = prefsDir;

		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(Answer);
		WebNetworkUtil.liveServerUrl = "http://127.0.0.1:" + port + "/";
	}

	public void Dispose()
	{
		listener.Close();
		if (Directory.Exists(prefsDir))
		{
			Directory.Delete(prefsDir, true);
		}
	}

	/// <summary>Keeps each "login" request's data JSON and answers it with the reply set.</summary>
	private void Answer()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			if (context.Request.Url.AbsolutePath == "/login")
			{
				string data = WebUtility.UrlDecode(body.Substring(body.IndexOf("data=") + 5));
				lock (requests)
				{
					requests.Add(JsonDocument.Parse(data).RootElement.Clone());
				}
			}
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(reply);
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	private JsonElement Login(MonoBehaviour owner, LoginManager.LoginMethod method, string replyJson)
	{
		reply = replyJson;
		LoginPart part = new LoginPart(owner);
		part.Init();
		part.StartLogin(method, (code, json) => completeCode = code, () => completeCode = -2);

		for (int i = 0; i < 1000 && completeCode == -1 && UnityEngine.Object.FindObjectsOfType(typeof(PopupAlarm)).Length == 0; i++)
		{
			Engine.Frame();
			Thread.Sleep(5);
		}
		lock (requests)
		{
			Assert.Single(requests);
			return requests[0];
		}
	}

	private static LoginOwner Owner()
	{
		return new GameObject("Owner").AddComponent<LoginOwner>();
	}

	/// <summary>login_scene's LoginManager, its Start (version check) left out.</summary>
	private static LoginManager LoginScreen()
	{
		Engine.RegisterScene("login_scene", () =>
		{
			GameObject gm = new GameObject("GM");
			gm.tag = "GM";
			gm.AddComponent<LoginManager>();
		});
		Engine.LoadFirstScene("login_scene");
		LoginManager lm = GameObject.FindGameObjectWithTag("GM").GetComponent<LoginManager>();
		lm.enabled = false;
		return lm;
	}

	private static string Str(JsonElement request, string name)
	{
		return request.GetProperty(name).GetString();
	}

	[Fact]
	public void AGuestLogsInWithTheKeptIdAndNicknameAndKeepsTheAnsweredId()
	{
		PlayerPrefs.SetString("srid", "3f9a0c41d2e84b7c9a15e0f6b2c7d810");
		UserDataManager.GetInstance().SetDummyName("Slugger");

		JsonElement request = Login(Owner(), LoginManager.LoginMethod.guest,
			"{\"code\":0,\"data\":{\"SRID\":\"0123456789abcdef0123456789abcdef\",\"ismember\":true,\"reload\":0}}");

		Assert.Equal("guest", Str(request, "method"));
		Assert.Equal("3f9a0c41d2e84b7c9a15e0f6b2c7d810", Str(request, "srid"));
		Assert.Equal(string.Empty, Str(request, "id"));
		Assert.Equal("Slugger", Str(request, "name"));
		Assert.Equal(0, completeCode);
		Assert.Equal("0123456789abcdef0123456789abcdef", PlayerPrefs.GetString("srid"));
		Assert.Equal((int)LoginManager.LoginMethod.guest, PlayerPrefs.GetInt("LoginMethod"));
	}

	[Fact]
	public void EmailSendsTheTypedIdAndPasswordAndKeepsNothingOnAnError()
	{
		LoginManager lm = LoginScreen();
		lm.objInputId.GetComponent<UIInput>().value = "kim@example.com";
		lm.objInputPW.GetComponent<UIInput>().value = "secret1";

		JsonElement request = Login(lm, LoginManager.LoginMethod.email, "{\"code\":21}");

		Assert.Equal("email", Str(request, "method"));
		Assert.Equal("kim@example.com", Str(request, "id"));
		Assert.Equal("secret1", Str(request, "password"));
		Assert.Equal(21, completeCode);
		Assert.False(PlayerPrefs.HasKey("srid"));
		Assert.False(PlayerPrefs.HasKey("LoginMethod"));
	}

	[Fact]
	public void FacebookSignsInAndSendsTheFacebookIdAndFirstName()
	{
		JsonElement request = Login(Owner(), LoginManager.LoginMethod.facebook,
			"{\"code\":0,\"data\":{\"SRID\":\"0123456789abcdef0123456789abcdef\",\"ismember\":true,\"reload\":1}}");

		Assert.Equal("facebook", Str(request, "method"));
		Assert.Equal("100000000000001", Str(request, "id"));
		Assert.Equal("Standin", Str(request, "name"));
		Assert.Equal((int)LoginManager.LoginMethod.facebook, PlayerPrefs.GetInt("LoginMethod"));
	}

	[Fact]
	public void GooglePlaySignsInThroughTheSocialUser()
	{
		JsonElement request = Login(Owner(), LoginManager.LoginMethod.googleplay,
			"{\"code\":0,\"data\":{\"SRID\":\"0123456789abcdef0123456789abcdef\",\"ismember\":true,\"reload\":0}}");

		Assert.Equal("googleplay", Str(request, "method"));
		Assert.Equal(Social.localUser.id, Str(request, "id"));
		Assert.True(Social.localUser.authenticated);
		Assert.Equal((int)LoginManager.LoginMethod.googleplay, PlayerPrefs.GetInt("LoginMethod"));
	}

	[Fact]
	public void AWithdrawnAccountIsAskedToRejoinInsteadOfLoggingIn()
	{
		LoginManager lm = LoginScreen();

		Login(lm, LoginManager.LoginMethod.guest,
			"{\"code\":0,\"data\":{\"SRID\":\"0123456789abcdef0123456789abcdef\",\"ismember\":false,\"reload\":0}}");

		PopupAlarm popup = (PopupAlarm)UnityEngine.Object.FindObjectOfType(typeof(PopupAlarm));
		Assert.Equal("CallbackReJoinPopupYes", popup.YesFunctionName);
		Assert.Equal(-1, completeCode);
		Assert.False(PlayerPrefs.HasKey("srid"));
	}
}
