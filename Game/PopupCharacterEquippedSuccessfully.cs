/*
 * Confirms that a character was equipped. Start calls Init, which shows only the confirm button
 * and the effect, looks up the currently equipped character's name from user data, and formats it
 * in orange into the message.
 */
using UnityEngine;

public class PopupCharacterEquippedSuccessfully : PopupBase
{
	private string mFunctionName = "CallbackEquipChar";
	private string text = TextLoadManager.GetInstance().LocaleText("~popupcharacterequippedsuccessfully");

	private void Start()
	{
		Init();
	}

	private void Init()
	{
		mObjConfirm.SetActive(true);
		mObjYes.SetActive(false);
		mObjNo.SetActive(false);
		mEffect.SetActive(true);
		mBtnConfirm.functionName = mFunctionName;
		string charName = CharacterLoadManager.GetInstance().GetCharacterData(UserDataManager.GetInstance().GetCurrentEquippedChar()).GetName();
		mLabelText.text = string.Format(text, Util.SetStringColorOrange(charName));
	}
}
