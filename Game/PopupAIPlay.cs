using UnityEngine;

/// <summary>
/// Asked in the wait room when no opponent has come: play the computer instead (yes) or keep
/// waiting (no).
/// </summary>
public class PopupAIPlay : PopupBase
{
	private string mYesFunctionName = "CallbackAIPlayYes";
	private string mNoFunctionName = "CallbackAIPlayNo";
	private string text = TextLoadManager.GetInstance().LocaleText("~popupaiplay");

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
