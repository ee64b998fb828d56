// Stand-in for UnityEngine.Social, the platform sign-in (Google Play / Game Center): a sign-in
// always succeeds, for one stand-in user.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		private class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }

			public string id
			{
				get { return authenticated ? "social-standin-user" : string.Empty; }
			}

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				callback(true);
			}
		}

		private static readonly ILocalUser user = new LocalUser();

		public static ILocalUser localUser
		{
			get { return user; }
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>The game imports this namespace and uses nothing from it.</summary>
	internal static class SceneManager
	{
	}
}

namespace UnityEngine.UI
{
	/// <summary>The game imports this namespace and uses nothing from it.</summary>
	internal static class Text
	{
	}
}
