// Stand-in for the Facebook Unity SDK (Facebook.Unity): a plain sign-in. Init calls back at once,
// a login signs in one stand-in user, and a Graph API call for "/me" answers that user's id,
// first_name, last_name and email as JSON. Nothing leaves this machine.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
	}

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public static class FB
	{
		private class Result : ILoginResult, IGraphResult
		{
			public string Error { get; set; }
			public string RawResult { get; set; }
		}

		private const string UserJson =
			"{\"id\":\"100000000000001\",\"first_name\":\"Standin\",\"last_name\":\"User\",\"email\":\"standin.user@example.com\"}";

		public static bool IsLoggedIn { get; private set; }

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			IsLoggedIn = true;
			callback(new Result());
		}

		public static void LogOut()
		{
			IsLoggedIn = false;
		}

		/// <summary>Every query the game sends asks for "/me": it gets the stand-in user.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			callback(new Result { RawResult = UserJson });
		}
	}
}
