using UnityEngine;

/// <summary>
/// 플레이볼 충전 시간.
/// The ball recharge timer of the lobby. UserDataManager keeps the time stamp at which the next
/// ball comes; one ball comes every Util.TIME_BALL seconds until Util.BALL_COUNT are held. Once a
/// second the lobby gets the seconds left, or a ball-UI refresh when balls came in.
/// </summary>
public class TimeStampManager : MonoBehaviour
{
	MainMenuManager mgrMain;
	bool isRunning;
	bool isBallFull;
	float deltaTime;

	/// <summary>
	/// Starts (again) from the user data's time stamp, as after login, a data refresh or a resume.
	/// </summary>
	public void Init()
	{
		mgrMain = GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER).GetComponent<MainMenuManager>();
		CallbackSetIsBallFull();
		isRunning = true;
		deltaTime = 1f;
	}

	/// <summary>
	/// A ball was spent from a full count: the next one comes a whole period from now.
	/// </summary>
	public void CallbackSetNewTimeStamp()
	{
		UserDataManager.GetInstance().SetLastTimeStamp(Util.GetCurrentTimeStamp() + Util.TIME_BALL);
	}

	public void CallbackSetIsBallFull()
	{
		isBallFull = UserDataManager.GetInstance().IsBallFull();
	}

	/// <summary>
	/// The time could not be trusted (the app was away); counting stops until Init.
	/// </summary>
	public void ErrorTime()
	{
		isRunning = false;
	}

	void Update()
	{
		if (!isRunning)
		{
			return;
		}

		deltaTime += Time.deltaTime;
		if (deltaTime < 1f)
		{
			return;
		}
		deltaTime = 0f;

		if (isBallFull)
		{
			return;
		}

		UserDataManager user = UserDataManager.GetInstance();
		long leftTime = user.GetLastTimeStamp() - Util.GetCurrentTimeStamp();
		if (leftTime > 0)
		{
			mgrMain.CallbackUpdateBallTime((int)leftTime, false);
			return;
		}

		// One ball for the stamp reached, and one more for every whole period since.
		int addBall = 1 + (int)(-leftTime / Util.TIME_BALL);
		user.SetBallAmount(System.Math.Min(user.GetBallAmount() + addBall, Util.BALL_COUNT));
		user.SetLastTimeStamp(user.GetLastTimeStamp() + (long)addBall * Util.TIME_BALL);

		CallbackSetIsBallFull();
		mgrMain.CallbackUpdateBallTime(0, true);
	}

	/// <summary>
	/// After the app was paused the clock may have jumped: the lobby is told by a negative time,
	/// and refreshes its data and this timer.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (!pause && isRunning)
		{
			mgrMain.CallbackUpdateBallTime(-1, false);
		}
	}
}
