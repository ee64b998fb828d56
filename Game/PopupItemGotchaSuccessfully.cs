/*
 * Announces an item received as GotchaData, with a single confirm button and an animated effect.
 * Start plays a sound and adds a sprite from the blend atlas. Update steps that sprite through
 * numbered frames until it hides itself. SetObject ignores anything that is not GotchaData.
 */
using UnityEngine;

public class PopupItemGotchaSuccessfully : PopupBase
{
	private string mName;
	private string mCnt;
	private UISprite sprEffect;
	private int effectIdx;
	private float deltaTime;
	private string mFunctionName = "CallbackGotchaRemovePopup";
	private string mText = TextLoadManager.GetInstance().LocaleText("~popupgotcha");

	private void Start()
	{
		Util.PlaySoundOneShot("sound_myinfo_buy_004");
		effectIdx = 0;
		deltaTime = 0f;
		sprEffect = NGUITools.AddSprite(gameObject, Resources.Load("Atlas/Blend Effect Atlas", typeof(UIAtlas)) as UIAtlas, "Img_InningResult_Eff_01", int.MaxValue);
		sprEffect.depth = 12;
		sprEffect.height = 800;
		sprEffect.width = 800;
		sprEffect.gameObject.transform.localPosition = new Vector3(0f, 0f);
		sprEffect.gameObject.name = "spr_effect_fire";
		sprEffect.gameObject.SetActive(true);
	}

	private void Init()
	{
		mObjConfirm.SetActive(true);
		mObjYes.SetActive(false);
		mObjNo.SetActive(false);
		mEffect.SetActive(true);
		mLabelText.text = string.Format(mText, mName, mCnt);
		mBtnConfirm.functionName = mFunctionName;
	}

	public override void SetObject(object obj)
	{
		GotchaData gotchaData = obj as GotchaData;
		if (gotchaData != null)
		{
			mName = Util.SetStringColorOrange(TextLoadManager.GetInstance().ItemNameLocaleText(gotchaData.refIdx));
			mCnt = Util.SetStringColorYellow(gotchaData.amount.ToString());
			Init();
		}
	}

	private void Update()
	{
		if (sprEffect.gameObject.activeInHierarchy)
		{
			deltaTime += Time.deltaTime;
			// Advances one frame each time at least 0.05 s has built up, so the twelve-frame run
			// takes about 0.6 s.
			if (deltaTime > 0.05f)
			{
				deltaTime = 0f;
				// Names run from 01 to 12: effectIdx 0 gives Eff_01, and once effectIdx reaches 12
				// the sprite is hidden and the index is reset.
				sprEffect.spriteName = string.Format("Img_InningResult_Eff_{0:00}", effectIdx + 1);
				effectIdx++;
				if (effectIdx > 11)
				{
					sprEffect.gameObject.SetActive(false);
					effectIdx = 0;
				}
			}
		}
	}
}
