using UnityEngine;

/// <summary>
/// Tells what a gift or an ad reward gave; confirm closes it.
/// </summary>
public class PopupAcceptItem : PopupBase
{
	private string mFunctionName = "CallbackRemovePopup";
	private string mText = TextLoadManager.GetInstance().LocaleText("~popupacceptitem");

	private void Init()
	{
		mObjConfirm.SetActive(true);
		mObjYes.SetActive(false);
		mObjNo.SetActive(false);
		mEffect.SetActive(true);
		mBtnConfirm.functionName = mFunctionName;
	}

	public void SetText(string name)
	{
		mLabelText.text = string.Format(mText, Util.SetStringColorOrange(name));
		Init();
	}

	/// <summary>
	/// The name with its count, written "nameXcount" as the callers write it into SetText(name).
	/// </summary>
	public void SetText(string name, string amount)
	{
		SetText(name + "X" + amount);
	}
}
