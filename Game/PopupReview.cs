/*
 * Rebuilds the shared yes/no popup into a review prompt. SetObject calls Init, which moves and
 * resizes both buttons, swaps their title sprites, adds four sprites above them from the common
 * atlas, moves the label down and wires the callbacks. Init creates the sprites on every call, so
 * each SetObject call adds another set.
 */
using UnityEngine;

public class PopupReview : PopupBase
{
	private string mYesFunctionName = "CallbackPopupReview";
	private string mNoFunctionName = "CallbackRemovePopup";
	private string mText = TextLoadManager.GetInstance().LocaleText("~reviewtext");
	private int selectedIndex = -1;

	private void Start()
	{
	}

	private void Init()
	{
		mObjConfirm.SetActive(false);
		mObjYes.SetActive(true);
		mObjNo.SetActive(true);

		// Yes moves to x = -55 and No to x = 55, both keeping No's current y and z, so the pair
		// sits evenly about the centre.
		mObjYes.transform.localPosition = new Vector3(-55f, mObjNo.transform.localPosition.y, mObjNo.transform.localPosition.z);
		// The collider is resized along with the background sprite so the touch area matches the
		// 124-unit-wide button; No gets 88 in the same way.
		mObjYes.GetComponent<BoxCollider>().size = new Vector3(124f, 49f, 0f);
		mObjYes.transform.Find("spr_bg").GetComponent<UISprite>().width = 124;
		UISprite yesTitle = mObjYes.transform.Find("spr_title").GetComponent<UISprite>();
		yesTitle.spriteName = "img_starbtntxt";
		yesTitle.width = 100;

		mObjNo.transform.localPosition = new Vector3(55f, mObjNo.transform.localPosition.y, mObjNo.transform.localPosition.z);
		mObjNo.GetComponent<BoxCollider>().size = new Vector3(88f, 49f, 0f);
		mObjNo.transform.Find("spr_bg").GetComponent<UISprite>().width = 88;
		UISprite noTitle = mObjNo.transform.Find("spr_title").GetComponent<UISprite>();
		noTitle.spriteName = "txt_close_kr";
		noTitle.width = 50;

		// Added as children of this popup, so they are destroyed with it; their positions are in
		// the popup's local space.
		UISprite sprDollar = NGUITools.AddSprite(gameObject, Resources.Load("Atlas/Common Atlas", typeof(UIAtlas)) as UIAtlas, "img_chargebtnicon02", int.MaxValue);
		sprDollar.depth = 10;
		sprDollar.height = 58;
		sprDollar.width = 58;
		sprDollar.gameObject.transform.localPosition = new Vector3(-55f, 50f);
		sprDollar.gameObject.name = "spr_dollor";

		UISprite sprNum1 = NGUITools.AddSprite(gameObject, Resources.Load("Atlas/Common Atlas", typeof(UIAtlas)) as UIAtlas, "img_resultnum1_02", int.MaxValue);
		sprNum1.depth = 10;
		sprNum1.height = 34;
		sprNum1.width = 30;
		sprNum1.gameObject.transform.localPosition = new Vector3(33f, 50f);
		sprNum1.gameObject.name = "spr_num_1";

		UISprite sprNum2 = NGUITools.AddSprite(gameObject, Resources.Load("Atlas/Common Atlas", typeof(UIAtlas)) as UIAtlas, "img_resultnum1_00", int.MaxValue);
		sprNum2.depth = 10;
		sprNum2.height = 34;
		sprNum2.width = 30;
		sprNum2.gameObject.transform.localPosition = new Vector3(58f, 50f);
		sprNum2.gameObject.name = "spr_num_2";

		UISprite sprX = NGUITools.AddSprite(gameObject, Resources.Load("Atlas/Common Atlas", typeof(UIAtlas)) as UIAtlas, "img_resultnum1_13", int.MaxValue);
		sprX.depth = 10;
		sprX.height = 22;
		sprX.width = 24;
		sprX.gameObject.transform.localPosition = new Vector3(0f, 50f);
		sprX.gameObject.name = "spr_x";

		mLabelText.transform.localPosition = new Vector3(0f, -20f);
		mLabelText.text = mText;
		mBtnYes.functionName = mYesFunctionName;
		mBtnNo.functionName = mNoFunctionName;
	}

	public override void SetObject(object obj)
	{
		Init();
	}
}
