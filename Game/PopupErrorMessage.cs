/*
 * Shows an error message as either a yes/no popup or a single-confirm popup, with optional
 * auto-confirm after a countdown. Callers set the text through SetObject, the layout through Type,
 * and callbacks or method names through the setters. Update applies a pending layout change once
 * per change. While auto-confirm is on, Update rewrites the label with the seconds left and
 * presses confirm when the delay has passed.
 */
using UnityEngine;

public class PopupErrorMessage : PopupBase
{
	public enum PopupType
	{
		YESORNO = 0,
		CONFIRM = 1,
	}

	private PopupType currentType;
	private bool autoConfirm;
	private float autoConfirmStartTime;
	private string mYesFunctionName = "CallbackErrorYes";
	private string mNoFunctionName = "CallbackRemovePopup";
	private string mConfirmFunctionName = "CallbackErrorYes";
	private string cachedText = "error";
	/// <summary>
	/// Starts true so that the first Update applies currentType, which defaults to YESORNO.
	/// </summary>
	private bool typeChanged = true;
	private float autoConfirmDelay = 5f;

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
		mBtnConfirm.functionName = mConfirmFunctionName;
	}

	public override void SetObject(object obj)
	{
		string message = obj as string;
		if (!string.IsNullOrEmpty(message))
		{
			// Kept so that the countdown can append the remaining time to the plain message on
			// every frame.
			cachedText = message;
			mLabelText.text = message;
		}
	}

	public void YesCallback(EventDelegate.Callback callback)
	{
		mBtnYes.callback = callback;
	}

	public void NoCallback(EventDelegate.Callback callback)
	{
		mBtnNo.callback = callback;
	}

	public void ConfirmCallback(EventDelegate.Callback callback)
	{
		mBtnConfirm.callback = callback;
	}

	public string YesFunctionName
	{
		get { return mYesFunctionName; }
		set
		{
			mBtnYes.functionName = value;
			mYesFunctionName = value;
		}
	}

	public string NoFunctionName
	{
		get { return mNoFunctionName; }
		set
		{
			mBtnNo.functionName = value;
			mNoFunctionName = value;
		}
	}

	public string ComfirmFunctionName
	{
		get { return mConfirmFunctionName; }
		set
		{
			mBtnConfirm.functionName = value;
			mConfirmFunctionName = value;
		}
	}

	public void Type(PopupType popupType)
	{
		typeChanged = true;
		currentType = popupType;
	}

	public void AutoConfirm(float delay)
	{
		autoConfirm = true;
		// Measured in real time, so the countdown ignores Time.timeScale.
		autoConfirmStartTime = Time.realtimeSinceStartup;
		autoConfirmDelay = delay;
	}

	private void Update()
	{
		if (typeChanged)
		{
			typeChanged = false;
			switch (currentType)
			{
			case PopupType.YESORNO:
				mObjConfirm.SetActive(false);
				mObjYes.SetActive(true);
				mObjNo.SetActive(true);
				break;
			case PopupType.CONFIRM:
				mObjConfirm.SetActive(true);
				mObjYes.SetActive(false);
				mObjNo.SetActive(false);
				break;
			}
		}

		if (autoConfirm)
		{
			float elapsed = Time.realtimeSinceStartup - autoConfirmStartTime;
			// With a 5 s delay and 1.23 s elapsed, the label shows the message with 3.8 on the
			// next line.
			mLabelText.text = cachedText + "\n" + (autoConfirmDelay - elapsed).ToString("N1");
			if (autoConfirmDelay < Time.realtimeSinceStartup - autoConfirmStartTime)
			{
				mBtnConfirm.ExecuteTouch();
				autoConfirm = false;
			}
		}
	}
}
