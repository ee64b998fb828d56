using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the three gotcha cards on obj_card_ani, one after another, and then shows the won item in
/// PopupItemGotchaSuccessfully, whose confirm comes back through CallbackRemovePopup.
/// </summary>
public class GotchaAniClipManager : MonoBehaviour
{
	// Each card is turned 0.5 seconds after the one before.
	private const float CARD_TIME = 0.5f;

	private GotchaData mData;

	/// <summary>
	/// frameIdx picks each card's star (0 to 2) and isSame marks the cards that match.
	/// </summary>
	public void Play(int[] frameIdx, bool[] isSame, GotchaData data)
	{
		mData = data;
		StartCoroutine(PlayCards(frameIdx, isSame));
	}

	private IEnumerator PlayCards(int[] frameIdx, bool[] isSame)
	{
		for (int i = 0; i < frameIdx.Length; i++)
		{
			Transform card = transform.Find("spr_card_" + (i + 1));
			card.gameObject.SetActive(true);
			card.GetComponent<UISprite>().spriteName = "img_gotchacard_0" + (frameIdx[i] + 1);
			card.Find("spr_effect").gameObject.SetActive(isSame[i]);
			yield return new WaitForSeconds(CARD_TIME);
		}

		MainMenuManager manager = GameObject.FindGameObjectWithTag(Util.TAG_GAME_MANAGER).GetComponent<MainMenuManager>();
		UIUtil.MakePopup<PopupItemGotchaSuccessfully>(manager.anchor.transform).GetComponent<PopupItemGotchaSuccessfully>().SetObject(mData);
	}

	/// <summary>
	/// Turns the cards back down once the result popup is confirmed.
	/// </summary>
	public void CallbackRemovePopup()
	{
		foreach (Transform card in transform)
		{
			card.gameObject.SetActive(false);
		}
	}
}
