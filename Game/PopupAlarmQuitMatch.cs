/*
 * Asks whether to leave the current match; Start calls Init, which shows the yes/no buttons, wires
 * the quit and close callbacks, and sets the fixed localized message.
 */
using UnityEngine;

public class PopupAlarmQuitMatch : PopupBase
{
	private string mYesFunctionName = "CallbackQuitMatch";
	private string mNoFunctionName = "CallbackRemovePopup";
	private string text = TextLoadManager.GetInstance().LocaleText("~popupalarmquitmatch");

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
		mLabelText.text = text;
	}
}
