using UnityEngine;

/// <summary>
/// The alarm popup: PopupErrorMessage's message, buttons and layout, but it starts as a single
/// confirm that closes the popup, and it can show the no button alone (ONLY_NO).
/// </summary>
public class PopupAlarm : PopupErrorMessage
{
	public new enum PopupType
	{
		YESORNO = 0,
		CONFIRM = 1,
		ONLY_NO = 2,
	}

	private bool onlyNo;

	/// <summary>
	/// Every caller hands over the message first, so the alarm's defaults are set here; a later
	/// Type or function name overrides them.
	/// </summary>
	public override void SetObject(object obj)
	{
		base.SetObject(obj);
		Type(PopupType.CONFIRM);
		ComfirmFunctionName = "CallbackRemovePopup";
	}

	/// <summary>
	/// ONLY_NO is laid out as YESORNO, and LateUpdate hides the yes button after that layout.
	/// </summary>
	public void Type(PopupType popupType)
	{
		onlyNo = popupType == PopupType.ONLY_NO;
		base.Type(onlyNo ? PopupErrorMessage.PopupType.YESORNO : (PopupErrorMessage.PopupType)popupType);
	}

	private void LateUpdate()
	{
		if (onlyNo)
		{
			mObjYes.SetActive(false);
		}
	}
}
