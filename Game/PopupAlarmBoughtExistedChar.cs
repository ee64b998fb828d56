using UnityEngine;

/// <summary>
/// Tells that the character chosen in the shop is already owned; confirm closes it.
/// </summary>
public class PopupAlarmBoughtExistedChar : PopupBase
{
	private string mFunctionName = "CallbackRemovePopup";
	private string mText = TextLoadManager.GetInstance().LocaleText("~popupalarmboughtexistedchar");

	private void Init()
	{
		mObjConfirm.SetActive(true);
		mObjYes.SetActive(false);
		mObjNo.SetActive(false);
		mBtnConfirm.functionName = mFunctionName;
	}

	public override void SetObject(object obj)
	{
		ShopItemData itemData = (ShopItemData)obj;
		mLabelText.text = string.Format(mText, Util.SetStringColorOrange(itemData.GetName()));
		Init();
	}
}
