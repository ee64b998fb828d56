using UnityEngine;
using Xunit;

public class PlayerStartTests
{
	[Fact]
	public void TheFirstSceneStartsItsManagersAndShowsTheLoginScreen()
	{
		TestWorld.Begin();
		Assert.Equal("login_scene", Application.loadedLevelName);
		Engine.Frame();

		// Awake made the data manager; Start sent the version check, whose answer shows the guest button.
		Assert.NotNull(GameObject.FindGameObjectWithTag("DLM"));
		TestWorld.RunUntil(() => TestWorld.Shows("objGuestBtn"));
		string screen = Program.Show(string.Empty);
		Assert.Contains("objGuestBtn", screen);
		Assert.Contains("webview ", screen);
	}

	/// <summary>The game goes back to the login screen, e.g. to log in with a linked account.</summary>
	[Fact]
	public void ALoginScreenLoadedAgainKeepsTheFirstAdManagerWithItsBanner()
	{
		TestWorld.Begin();
		TestWorld.RunUntil(() => TestWorld.Shows("objGuestBtn"));
		AdmobManager ads = AdmobManager.instance;

		Application.LoadLevel("login_scene");
		Engine.Frame();
		TestWorld.RunUntil(() => TestWorld.Shows("objGuestBtn"));

		Assert.Same(ads, AdmobManager.instance);
		Assert.True(AdmobManager.instance != null);
		AdmobManager.instance.ShowBanner();
	}
}
