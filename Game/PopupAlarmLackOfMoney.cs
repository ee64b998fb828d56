/*
 * Warns that the player lacks a currency, in one of two layouts chosen by isGotoShop. SetObject
 * maps the PriceType to a currency name and a shop callback, then calls Init. SetIsGotoShop must
 * be called before SetObject, because Init reads the flag only at that moment.
 */
using UnityEngine;

public class PopupAlarmLackOfMoney : PopupBase
{
	private string text;
	private string strCurrency;
	private string mYesFunctionName = string.Empty;
	private string mNoFunctionName = "CallbackRemovePopup";
	private string mConfirmFunctionName = string.Empty;
	/// <summary>
	/// True gives yes/no buttons with a link to the shop; false gives a single confirm button that
	/// closes the popup.
	/// </summary>
	private bool isGotoShop = true;

	private void Start()
	{
	}

	private void Init()
	{
		if (isGotoShop)
		{
			mObjConfirm.SetActive(false);
			mObjYes.SetActive(true);
			mObjNo.SetActive(true);
			mBtnYes.functionName = mYesFunctionName;
			mBtnNo.functionName = mNoFunctionName;
			text = TextLoadManager.GetInstance().LocaleText("~popupalarmlackofmoney0");
			mLabelText.text = string.Format(text, strCurrency);
		}
		else
		{
			mObjConfirm.SetActive(true);
			mObjYes.SetActive(false);
			mObjNo.SetActive(false);
			mBtnConfirm.functionName = mConfirmFunctionName;
			text = TextLoadManager.GetInstance().LocaleText("~popupalarmlackofmoney1");
			mLabelText.text = string.Format(text, strCurrency);
		}
	}

	public void SetIsGotoShop(bool gotoShop)
	{
		isGotoShop = gotoShop;
		mConfirmFunctionName = "CallbackRemoveExtraPlayPopup";
	}

	public override void SetObject(object obj)
	{
		// A PriceType other than CASH or COIN leaves strCurrency null and the yes callback empty.
		switch ((PriceType)obj)
		{
		case PriceType.CASH:
			strCurrency = Util.SetStringColorOrange(TextLoadManager.GetInstance().LocaleText("~shop2000"));
			mYesFunctionName = "CallbackGotoShopCash";
			break;
		case PriceType.COIN:
			strCurrency = Util.SetStringColorOrange(TextLoadManager.GetInstance().LocaleText("~shop3000"));
			mYesFunctionName = "CallbackGotoShopCoin";
			break;
		}
		Init();
	}
}
