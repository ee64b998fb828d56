/*
 * Base for the alarm popups. Awake finds the confirm, yes and no buttons, the text label and the
 * effect sprite by child name, and subclasses use these fields from Start or SetObject onward. If
 * any named child is missing, Awake throws.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour
{
	protected GameObject	mObjConfirm;
	protected GameObject	mObjYes;
	protected GameObject	mObjNo;
	protected UILabel		mLabelText;
	protected BtnCommon		mBtnConfirm;
	protected BtnCommon		mBtnYes;
	protected BtnCommon		mBtnNo;
	protected GameObject	mEffect;

	private void Awake()
	{
		mObjConfirm = transform.Find("btn_confirm").gameObject;
		mObjYes = transform.Find("btn_yes").gameObject;
		mObjNo = transform.Find("btn_no").gameObject;
		mLabelText = transform.Find("label_text").GetComponent<UILabel>();
		mEffect = transform.Find("spr_effect").gameObject;
		mBtnConfirm = mObjConfirm.GetComponent<BtnCommon>();
		mBtnYes = mObjYes.GetComponent<BtnCommon>();
		mBtnNo = mObjNo.GetComponent<BtnCommon>();
	}

	public virtual void SetObject(object obj)
	{
	}
}
