using UnityEngine;

public static partial class SceneData
{
	/// <summary>The lobby's panels: what the main_scene's Inspector wires for the menus.</summary>
	private static void Lobby(MainMenuManager menu)
	{
		menu.anchor = Engine.MakeBlank("anchor");
		Transform character = menu.anchor.transform.Find("Panel_Main/spr_character");
		character.gameObject.AddComponent<CharacterEyeCloseEffect>().objCloseEye = character.Find("spr_close_eye").gameObject;

		foreach (string tab in new[] { "btn_toggle_inventory", "btn_toggle_coach", "btn_toggle_record" })
		{
			Toggle(menu.anchor.transform.Find("Panel_Info/obj_my_info/" + tab).gameObject, menu, "CallbackToggleInfo", 1);
		}
		Engine.RegisterPrefab("Prefab/pre_shop_top_btn", go => Toggle(go, menu, "CallbackToggleShopTop", 2));
		// The loaded prefab is kept for the run: a later lobby points its tabs at itself.
		Toggle((GameObject)Resources.Load("Prefab/pre_shop_top_btn"), menu, "CallbackToggleShopTop", 2);
		// The digit prefabs hold their digit sprite as the first child.
		Engine.RegisterPrefab("Prefab/pre_shop_num", go => go.transform.Find("spr_num"));
		Engine.RegisterPrefab("Prefab/pre_shop_item_amount_num", go => go.transform.Find("spr_num"));

		Wire(menu.anchor, "Panel_Gotcha/obj_gotcha/btn_start", menu, "CallbackGotchaStart");
		for (int card = 1; card <= 3; card++)
		{
			menu.anchor.transform.Find("Panel_Gotcha/obj_gotcha/card_ani/obj_card_ani/spr_card_" + card).gameObject.SetActive(false);
		}
		Wire(menu.anchor, "Panel_Popup_Day_Event/btn_close", menu, "CallbackCloseDayEventPopup");
		Wire(menu.anchor, "Panel_Popup_Tutorial/btn_pre", menu, "CallbackTutorialPre");
		Wire(menu.anchor, "Panel_Popup_Tutorial/btn_next", menu, "CallbackTutorialNext");
		Wire(menu.anchor, "Panel_Popup_Tutorial/btn_close", menu, "CallbackCloseTutorialPopup");
		menu.anchor.transform.Find("Panel_Popup_Tutorial/btn_close").gameObject.SetActive(false);
	}

	/// <summary>
	/// A tab as the scene or prefab holds it: one of a radio group of toggles, whose BtnToggle sends
	/// the method with its index to the lobby's manager (the receiver left empty: the "GM" object).
	/// </summary>
	private static void Toggle(GameObject tab, MainMenuManager menu, string method, int group)
	{
		tab.GetComponent<UIToggle>().group = group;
		BtnToggle toggle = tab.GetComponent<BtnToggle>();
		toggle.functionName = method;
		toggle.eventReceiver = menu.gameObject;
	}
}
