/*
 * Single-button prompt to open the shop. SetObject stores an int index, and Init hands it to the
 * confirm button's obj so the CallbackToShop receiver gets it.
 */
using UnityEngine;

public class PopupGotoShop : PopupBase
{
	private string mFunctionName = "CallbackToShop";
	private string mText = TextLoadManager.GetInstance().LocaleText("~popupgotoshop");
	private int selectedIndex = -1;

	private void Start()
	{
	}

	private void Init()
	{
		mObjConfirm.SetActive(true);
		mObjYes.SetActive(false);
		mObjNo.SetActive(false);
		mLabelText.text = mText;
		mBtnConfirm.functionName = mFunctionName;
		mBtnConfirm.obj = selectedIndex;
	}

	public override void SetObject(object obj)
	{
		selectedIndex = (int)obj;
		Init();
	}
}
