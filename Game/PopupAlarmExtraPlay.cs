/*
 * Asks the player to confirm an extra play at a cash cost: SetObject unboxes an int, colours it
 * with a suffix, and Init shows the yes/no buttons and formats the cost into the message.
 */
using UnityEngine;

public class PopupAlarmExtraPlay : PopupBase
{
	private string mCost;
	private string mYesFunctionName = "CallbackConfirmExtraPlay";
	private string mNoFunctionName = "CallbackRemoveExtraPlayPopup";
	private string mText = TextLoadManager.GetInstance().LocaleText("~popupalarmextraplay");

	private void Init()
	{
		mObjConfirm.SetActive(false);
		mObjYes.SetActive(true);
		mObjNo.SetActive(true);
		mBtnYes.functionName = mYesFunctionName;
		mBtnNo.functionName = mNoFunctionName;
		mLabelText.text = string.Format(mText, mCost);
	}

	public override void SetObject(object obj)
	{
		mCost = Util.SetStringColorYellow(((int)obj).ToString() + "캐쉬");
		Init();
	}
}
