/*
 * Asks whether to quit the game. Init points both buttons' eventReceiver at the object tagged
 * WorldM, so the yes and no callback names are resolved on that object.
 */
using UnityEngine;

public class PopupAlarmQuitGame : PopupBase
{
	private string mYesFunctionName = "CallbackQuitGame";
	private string mNoFunctionName = "CallbackRemovePopup";
	private string text = TextLoadManager.GetInstance().LocaleText("~popupalarmquitgame");

	private void Start()
	{
		Init();
	}

	private void Init()
	{
		mObjConfirm.SetActive(false);
		mObjYes.SetActive(true);
		mObjNo.SetActive(true);
		GameObject receiver = GameObject.FindGameObjectWithTag("WorldM");
		mBtnYes.eventReceiver = receiver;
		mBtnNo.eventReceiver = receiver;
		mBtnYes.functionName = mYesFunctionName;
		mBtnNo.functionName = mNoFunctionName;
		mLabelText.text = text;
	}
}
