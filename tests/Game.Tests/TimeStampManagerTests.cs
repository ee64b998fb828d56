using UnityEngine;
using Xunit;

/// <summary>
/// The lobby's ball recharge timer: the balls that came while away, the seconds to the next one on
/// the ball label, and the stop at the maximum.
/// </summary>
[Collection("Engine")]
public class TimeStampManagerTests
{
	private const int BallSec = 60;

	/// <summary>
	/// main_scene's lobby and timer. The lobby is switched off once awake, so its Start (network,
	/// ranking, billing) stays out; the timer is started as that Start does.
	/// </summary>
	private static UILabel StartLobby(int balls, long secondsToNextBall)
	{
		Engine.Reset();
		Engine.RealTime = false;
		Engine.LogError = s => { };
		VersionsDataManager.GetInstance().NextBallSec = BallSec;
		VersionsDataManager.GetInstance().PlayBallMax = 5;
		UserDataManager.GetInstance().SetBallAmount(balls);
		UserDataManager.GetInstance().SetLastTimeStamp(Util.GetCurrentTimeStamp() + secondsToNextBall);

		Engine.RegisterScene("main_scene", () =>
		{
			GameObject gm = new GameObject("GM");
			gm.tag = "GM";
			gm.AddComponent<MainMenuManager>();
			new GameObject("TimeStampManager").AddComponent<TimeStampManager>();
		});
		Engine.LoadFirstScene("main_scene");

		MainMenuManager lobby = GameObject.FindGameObjectWithTag("GM").GetComponent<MainMenuManager>();
		lobby.enabled = false;
		GameObject.Find("TimeStampManager").GetComponent<TimeStampManager>().Init();

		return lobby.anchor.transform.Find("Panel_Com/Anchor_Top_Right/top_bars/bar_top_ball/label").GetComponent<UILabel>();
	}

	[Fact]
	public void BallsThatCameWhileAwayAreAddedAndTheLabelCountsToTheNext()
	{
		// Two and a bit periods have passed since the stamp: three balls, the next 50 s away.
		UILabel label = StartLobby(1, -130);

		Engine.Run(0.5f);
		Assert.Equal(4, UserDataManager.GetInstance().GetBallAmount());
		Assert.Equal("x4", label.text);

		Engine.Run(1f);
		long left = UserDataManager.GetInstance().GetLastTimeStamp() - Util.GetCurrentTimeStamp();
		Assert.InRange(left, 49, 50);
		Assert.Contains(label.text, new[] { "0:49", "0:50" });
	}

	[Fact]
	public void TheRechargeStopsAtTheMaximumAndTheLabelKeepsTheCount()
	{
		UILabel label = StartLobby(4, -1000);

		Engine.Run(3f);

		Assert.Equal(5, UserDataManager.GetInstance().GetBallAmount());
		Assert.Equal("x5", label.text);
	}
}
