/*
 * Confirms a completed purchase with a single button and an effect. Start plays a purchase sound.
 * SetObject formats the item name and amount, SetChar formats only a character name, and both then
 * call Init to show the confirm button.
 */
using UnityEngine;

public class PopupItemBoughtSuccessfully : PopupBase
{
	private string mName;
	private string mCnt;
	private string mFunctionName = "CallbackRemovePopup";
	private string mText = TextLoadManager.GetInstance().LocaleText("~popupitemboughtsuccessfully");

	/// <summary>
	/// The value is both stored and applied, so a name set before SetObject survives the reapply in
	/// Init.
	/// </summary>
	public string ComfirmFunctionName
	{
		get { return mFunctionName; }
		set
		{
			mBtnConfirm.functionName = value;
			mFunctionName = value;
		}
	}

	private void Start()
	{
		Util.PlaySoundOneShot("sound_myinfo_buy_004");
	}

	private void Init()
	{
		mObjConfirm.SetActive(true);
		mObjYes.SetActive(false);
		mObjNo.SetActive(false);
		mEffect.SetActive(true);
		mBtnConfirm.functionName = mFunctionName;
	}

	public override void SetObject(object obj)
	{
		ShopItemData itemData = (ShopItemData)obj;
		mName = Util.SetStringColorOrange(itemData.GetName());
		mCnt = Util.SetStringColorYellow(itemData.GetAmount().ToString());
		mLabelText.text = string.Format(mText, mName, mCnt);
		Init();
	}

	public void SetChar(object obj)
	{
		ShopItemData itemData = (ShopItemData)obj;
		mName = Util.SetStringColorOrange(itemData.GetName());
		mLabelText.text = string.Format(TextLoadManager.GetInstance().LocaleText("~popupcharboughtsuccessfully"), mName);
		Init();
	}
}
