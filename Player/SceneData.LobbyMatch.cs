/*
 * Sets up the VS popup, the ready panel and the message, mission and option popups, by path under
 * the menu's anchor. Each Wire call names an object path and a MainMenuManager callback; the other
 * steps add the components and values those objects need. This runs inside main_scene's build, so
 * Awake of everything added here waits until the build ends.
 */
using UnityEngine;

public static partial class SceneData
{
	/// <summary>The lobby's popups, options and match start: what the main_scene's Inspector wires for them.</summary>
	private static void LobbyMatch(MainMenuManager menu)
	{
		GameObject anchor = menu.anchor;
		Wire(anchor, "Panel_Popup_VS/btn_ai", menu, "CallbackVSAI");
		Wire(anchor, "Panel_Popup_VS/btn_multi", menu, "CallbackVSMulti");
		Wire(anchor, "Panel_Popup_VS/btn_close", menu, "CallbackCloseVSPopup");
		// When spr_char is a blank, Find makes any missing spr_close_eye as a blank child.
		Transform character = anchor.transform.Find("Panel_Ready/ani_node/obj_img_user/obj_char/spr_char");
		character.gameObject.AddComponent<CharacterEyeCloseEffect>().objCloseEye = character.Find("spr_close_eye").gameObject;
		// Both ready buttons get the same normal and pressed sprites, but only btn_readyL is wired
		// to CallbackBtnReady.
		foreach (string side in new[] { "btn_readyL", "btn_readyR" })
		{
			GameObject ready = anchor.transform.Find("Panel_Ready/ani_node/" + side).gameObject;
			UIImageButton button = ready.AddComponent<UIImageButton>();
			button.normalSprite = "btn_ready";
			button.pressedSprite = "btn_ready_on";
			ready.AddComponent<UISprite>().spriteName = button.normalSprite;
		}
		Wire(anchor, "Panel_Ready/ani_node/btn_readyL", menu, "CallbackBtnReady");
		Wire(anchor, "Panel_Ready/btn_close", menu, "CallbackReadyClose");

		Wire(anchor, "Panel_Popup_Message/btn_accept_all", menu, "CallbackAcceptAllItem");
		Wire(anchor, "Panel_Popup_Message/btn_close", menu, "CallbackCloseMessagePopup");
		Wire(anchor, "Panel_Popup_Mission/btn_close", menu, "CallbackCloseMissionPopup");

		Wire(anchor, "Panel_Popup_Option/obj_background_sound/btn_toggle", menu, "CallbackOptionBackground");
		Wire(anchor, "Panel_Popup_Option/obj_effect_sound/btn_toggle", menu, "CallbackOptionEffect");
		Wire(anchor, "Panel_Popup_Option/btn_login_facebook", menu, "CallbackOptionFacebok");
		Wire(anchor, "Panel_Popup_Option/btn_login_googleplay", menu, "CallbackOptionGooglePlay");
		Wire(anchor, "Panel_Popup_Option/btn_login_gamecenter", menu, "CallbackOptionGameCenter");
		string[] links = { "btn_privacy", "btn_inquiry", "btn_notice" };
		for (int i = 0; i < links.Length; i++)
		{
			// All three links share CallbackOptionBtn; obj gives 1 for btn_privacy, 2 for
			// btn_inquiry and 3 for btn_notice.
			BtnCommon link = anchor.transform.Find("Panel_Popup_Option/" + links[i]).GetComponent<BtnCommon>();
			link.eventReceiver = menu.gameObject;
			link.functionName = "CallbackOptionBtn";
			link.obj = i + 1;
		}
		Wire(anchor, "Panel_Popup_Option/btn_coupon", menu, "CallbackOptionCouponOpen");
		Wire(anchor, "Panel_Popup_Option/Panel_Coupon/btn_confirm", menu, "CallbackOptionCouponInput");
		Wire(anchor, "Panel_Popup_Option/Panel_Coupon/btn_close", menu, "CallbackOptionCouponClose");
		// The coupon panel starts hidden after its buttons are wired, so show skips it and click
		// cannot reach it until something activates it.
		anchor.transform.Find("Panel_Popup_Option/Panel_Coupon").gameObject.SetActive(false);
		Wire(anchor, "Panel_Popup_Option/btn_close", menu, "CallbackCloseOptionPopup");
	}
}
