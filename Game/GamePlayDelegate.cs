/// <summary>
/// Relays game-flow steps from callers of the Callback methods to any subscribers of the matching
/// events. The steps are start animation, first-number pick, side pick, mission, side transition,
/// match, result animation, result, game over, extra play and touch enabling. Each Callback method
/// raises its event only when a handler is attached, so calling one with no subscribers does
/// nothing instead of throwing. Handlers run synchronously, in the order they subscribed. The order
/// in which steps happen is set entirely by the callers.
/// </summary>
public class GamePlayDelegate
{
	//딜리게이트 생성
	public delegate void GameStartAniHandler();
	public delegate void SelectFirstNumHandler();
	public delegate void SelectSideHandler();
	public delegate void ShowMissionHandler();
	public delegate void SideTransitionHandler();
	public delegate void PlayMatchHandler();
	public delegate void PlayResultAniHandler();
	public delegate void ShowResultHandler();
	/// <summary>
	/// The only step handler that passes a value: it forwards the GameOverType given to
	/// CallbackGameOver unchanged.
	/// </summary>
	public delegate void GameOverHandler(GameOverType type);
	public delegate void ExtraPlayHandler();
	/// <summary>
	/// Subscribers receive the flag exactly as the caller passed it, true or false.
	/// </summary>
	public delegate void SetIsTouchableHandler(bool touchable);

	//딜리게이트 초기화
	public event GameStartAniHandler GameStartAniEvent = null;
	public event SelectFirstNumHandler SelectFirstNumEvent = null;
	public event SelectSideHandler SelectSideEvent = null;
	public event ShowMissionHandler ShowMissionEvent = null;
	public event SideTransitionHandler SideTransitionEvent = null;
	public event PlayMatchHandler PlayMatchEvent = null;
	public event PlayResultAniHandler PlayResultAniEvent = null;
	public event ShowResultHandler ShowResultEvent = null;
	public event GameOverHandler GameOverEvent = null;
	public event ExtraPlayHandler ExtraPlayEvent = null;
	public event SetIsTouchableHandler SetIsTouchableEvent = null;

	//딜리게이트 함수
	public void CallbackGameStartAni()
	{
		// The null check means an event with no subscribers is skipped rather than invoked.
		if (GameStartAniEvent != null)
		{
			GameStartAniEvent();
		}
	}

	public void CallbackSelectFirst()
	{
		if (SelectFirstNumEvent != null)
		{
			SelectFirstNumEvent();
		}
	}

	public void CallbackSelectSide()
	{
		if (SelectSideEvent != null)
		{
			SelectSideEvent();
		}
	}

	public void CallbackShowMission()
	{
		if (ShowMissionEvent != null)
		{
			ShowMissionEvent();
		}
	}

	public void CallbackSideTransition()
	{
		if (SideTransitionEvent != null)
		{
			SideTransitionEvent();
		}
	}

	public void CallbackPlayMatch()
	{
		if (PlayMatchEvent != null)
		{
			PlayMatchEvent();
		}
	}

	public void CallbackPlayResultAni()
	{
		if (PlayResultAniEvent != null)
		{
			PlayResultAniEvent();
		}
	}

	public void CallbackShowResult()
	{
		if (ShowResultEvent != null)
		{
			ShowResultEvent();
		}
	}

	public void CallbackGameOver(GameOverType type)
	{
		if (GameOverEvent != null)
		{
			GameOverEvent(type);
		}
	}

	public void CallbackExtraPlay()
	{
		if (ExtraPlayEvent != null)
		{
			ExtraPlayEvent();
		}
	}

    /// <summary>
    /// Lets game-flow code switch touch input on or off through whichever handlers are attached.
    /// </summary>
    public void CallbackSetIsTouchable(bool touchable)
    {
        if(SetIsTouchableEvent != null)
        {
            SetIsTouchableEvent(touchable);
        }
    }
}
