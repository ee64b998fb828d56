/*
 * Runs whole scenes through TestWorld input and checks what the player sees. The main logo scene's
 * GUI label reports an 800 by 480 screen. Escape opens a quit prompt whose no button closes it and
 * whose yes button quits.
 */
using UnityEngine;
using Xunit;

public class StandAloneTests
{
	[Fact]
	public void MainLogoLabelsTheScreenSizeEveryFrame()
	{
		TestWorld.Begin("mainLogo");
		Engine.Frame();
		Engine.Frame();

		Assert.Contains("GM  gui \"Screen.width :800 Screen.height :480\"", Program.Show("GM"));
	}

	[Fact]
	public void TheBackKeyAsksBeforeQuittingNoClosesYesQuits()
	{
		TestWorld.Begin();
		Engine.Frame();
		TestWorld.Type("key Escape");
		// The popup does not appear on the key frame itself, so half a second of engine time runs
		// before the button is looked for.
		Engine.Run(0.5f);
		Assert.True(TestWorld.Shows("pre_popup_panel(Clone)/btn_yes"));

		TestWorld.Type("click pre_popup_panel(Clone)/btn_no");
		Engine.Frame();
		Assert.False(TestWorld.Shows("pre_popup_panel(Clone)"));
		Assert.False(Engine.HasQuit);

		TestWorld.Type("key Escape");
		Engine.Run(0.5f);
		TestWorld.Type("click pre_popup_panel(Clone)/btn_yes");
		Assert.True(Engine.HasQuit);
	}
}
