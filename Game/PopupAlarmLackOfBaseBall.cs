/*
 * Tells the player they are short of balls and offers to open the ball shop; Start calls Init,
 * which shows the yes/no buttons and puts an orange localized ball name into the message.
 */
using UnityEngine;

public class PopupAlarmLackOfBaseBall : PopupBase
{
	private string mYesFunctionName = "CallbackGotoShopBall";
	private string mNoFunctionName = "CallbackRemovePopup";
	private string text = TextLoadManager.GetInstance().LocaleText("~popupalarmlackofbaseball");

	private void Start()
	{
		Init();
	}

	private void Init()
	{
		mObjConfirm.SetActive(false);
		mObjYes.SetActive(true);
		mObjNo.SetActive(true);
		mBtnYes.functionName = mYesFunctionName;
		mBtnNo.functionName = mNoFunctionName;
		string ballName = TextLoadManager.GetInstance().LocaleText("~shop1000");
		mLabelText.text = ballName;
		mLabelText.text = string.Format(text, Util.SetStringColorOrange(ballName));
	}
}
