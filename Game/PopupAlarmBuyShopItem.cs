/*
 * Shows a yes/no confirmation before a shop purchase, with the message built from a ShopItemData
 * passed to SetObject or SetChar. Either entry point formats the label first and then calls Init,
 * which hides the single confirm button, shows yes and no, and wires their receiver method names.
 */
using UnityEngine;

public class PopupAlarmBuyShopItem : PopupBase
{
	private string mName;
	private string mCnt;
	private string mYesFunctionName = "CallbackConfirmBuyItem";
	private string mNoFunctionName = "CallbackRemovePopup";
	private string mText = TextLoadManager.GetInstance().LocaleText("~popupalarmbuyshopitem");

	private void Start()
	{
	}

	private void Init()
	{
		mObjConfirm.SetActive(false);
		mObjYes.SetActive(true);
		mObjNo.SetActive(true);
		mBtnYes.functionName = mYesFunctionName;
		mBtnNo.functionName = mNoFunctionName;
	}

	public override void SetObject(object obj)
	{
		ShopItemData itemData = (ShopItemData)obj;
		string format = mText;
		// Guest logins switch to a separate format string, which still gets the orange name as
		// argument 0 and the yellow amount as argument 1.
		if (itemData.isGuestLogin)
		{
			format = TextLoadManager.GetInstance().LocaleText("~popupalarmbuyshopitemguest");
		}
		mName = Util.SetStringColorOrange(itemData.GetName());
		mCnt = Util.SetStringColorYellow(itemData.GetAmount().ToString());
		mLabelText.text = string.Format(format, mName, mCnt);
		Init();
	}

	public void SetChar(object obj)
	{
		ShopItemData itemData = (ShopItemData)obj;
		mName = Util.SetStringColorOrange(itemData.GetName());
		mLabelText.text = string.Format(TextLoadManager.GetInstance().LocaleText("~popupalarmbuycharitem"), mName);
		Init();
	}
}
