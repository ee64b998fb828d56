using UnityEngine;

public partial class MainMenuManager : MonoBehaviour
{
	/// <summary>
	/// Purchasing is set up once per run of the app, after the first successful data load.
	/// </summary>
	static bool firstRun = true;

	/// <summary>
	/// Refreshes the option popup: the platform the account is linked to cannot be linked again.
	/// </summary>
	public void InitOptionPopup()
	{
		LoginManager.LoginMethod method = _loginPart.eLoginType;

		btnLoginFacebook.isEnabled = method != LoginManager.LoginMethod.facebook;
		btnLoginGooglePlay.isEnabled = method != LoginManager.LoginMethod.googleplay;
		btnLoginGameCenter.isEnabled = method != LoginManager.LoginMethod.gamecenter;
	}

	/// <summary>
	/// The match against the computer may start: as for an online match (GameStartAck), the ball
	/// is spent and the loading scene leads to the match.
	/// </summary>
	void SingleStartCallback(int statusCode, string jsonString)
	{
		if (statusCode != (int)Global.ErrorCode.OK)
		{
			UIUtil.RemovePopup();
			UIUtil.ErrorPopupBuilder(anchor.transform, "CallbackSingleReady", null, "SingleStartCallback", statusCode, jsonString);
			return;
		}

		if(IsInvoking()) CancelInvoke();

		ConsumeBall();

		AdmobManager.instance.HideBanner();
		Application.LoadLevel(Util.SCENE_NAME_LOADING);
	}

	/// <summary>
	/// The attendance popup shows once a day; the day it showed is kept under ACCEPT_DAY. Its
	/// close (CallbackCloseDayEventPopup) gives the free draw and gives the buttons back.
	/// </summary>
	void DailyEventCallback(int statusCode, string jsonString)
	{
		if (statusCode != (int)Global.ErrorCode.OK)
		{
			UIUtil.RemovePopup();
			UIUtil.ErrorPopupBuilder(anchor.transform, "CallbackDayEvent", null, "DailyEventCallback", statusCode, jsonString);
			return;
		}

		if (PlayerPrefs.GetString(ACCEPT_DAY, string.Empty) == Util.GetCurrentDay())
		{
			SetBtnTouchable(true);
			return;
		}

		PlayerPrefs.SetString(ACCEPT_DAY, Util.GetCurrentDay());
		popupDayEventPanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// The ball went to the friend: the row's button gives way to the sent mark.
	/// </summary>
	void GiftBallCallback(int statusCode, string jsonString)
	{
		if (statusCode != (int)Global.ErrorCode.OK)
		{
			UIUtil.RemovePopup();
			UIUtil.ErrorPopupBuilder(anchor.transform, "CallbackCheckGiftBallVoid", null, "GiftBallCallback", statusCode, jsonString);
			return;
		}

		currentAcceptObj.gameObject.SetActive(false);
		currentAcceptObj.transform.parent.Find("spr_sended_ball").gameObject.SetActive(true);
	}

	/// <summary>
	/// ONE store answer to StartGetPurchased (the purchases not yet consumed), asked once after
	/// the first data load with the loading panel shown.
	/// </summary>
	void CallbackOneStoreGetPurchased(object purchases)
	{
		mLoadingPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// ONE store purchase done: "id,time" goes to the server as the purchase data.
	/// </summary>
	void CallbackOneStoreBuyProduct(object purchase)
	{
		CallbackIAP((string)purchase);
	}

	void CallbackOneStoreError(object message)
	{
		mLoadingPanel.gameObject.SetActive(false);
		IAPFailed(message as string);
		SetBtnTouchable(true);
	}

	/// <summary>
	/// Unhooks the reward ad events that Awake added, so the ads of a later lobby do not reach this
	/// one (AdmobManager keeps its events across scenes).
	/// </summary>
	void OnDestroy()
	{
		AdmobManager.instance.RemoveRewardEvent(RequestAdvertisement, CallbackRewardClose);
	}
}
