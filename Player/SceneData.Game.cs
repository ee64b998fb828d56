using UnityEngine;

public static partial class SceneData
{
	/// <summary>loading_scene and game_scene, the match.</summary>
	private static void GameScenes()
	{
		Engine.RegisterScene("loading_scene", () =>
		{
			Manager("GM", typeof(GameLoadingManger), typeof(CheckPrefabLoadManager));
		});

		Engine.RegisterScene("game_scene", () =>
		{
			GameObject gm = Manager("GM", typeof(GameManagerMaster), typeof(GameManagerCom), typeof(GameManagerSelect), typeof(GameManagerSideSelect),
				typeof(GameManagerNotification), typeof(GameManagerGameFinish), typeof(GameManagerAni));
			foreach (string camera in new[] { "MainCamera", "AnimationCamera", "ParticleCamera" })
			{
				GameObject cam = Engine.MakeBlank(camera);
				cam.tag = camera;
				cam.AddComponent<Camera>();
			}

			// The managers' panels sit under the UI camera of the UI root: popups open beside them,
			// and the relay's waiting circle is looked up on the root.
			Transform ui = Engine.MakeBlank("UI Root").transform;
			Transform uiCamera = ui.Find("Camera");
			uiCamera.tag = "UICamera";
			uiCamera.gameObject.AddComponent<Camera>();
			Transform loading = ui.Find("pre_loading_panel");
			loading.gameObject.SetActive(false);

			GameManagerCom com = gm.GetComponent<GameManagerCom>();
			com.mPanel = uiCamera.Find("Panel_Com").gameObject;
			com.mPanelLoading = loading;
			// The mission banner: its label, and a touch opens the mission popup.
			com.mPanel.transform.Find("Anchor_Top/node_move_top/obj_mission/label_info").gameObject.AddComponent<UILabel>();
			Wire(com.mPanel, "Anchor_Top/node_move_top/obj_mission", com, "CallbackMissionPopup");
			Wire(com.mPanel, "Anchor_Top_Right/node_move_top_right/bar_top_enemy_info/btn_debug_nums", com, "CallbackDebugNumsVisble");

			GameManagerSelect select = gm.GetComponent<GameManagerSelect>();
			select.mPanel = uiCamera.Find("Panel_Select").gameObject;
			select.mPanelLoading = loading;
			select.mPanel.transform.Find("obj_selectNum/btn_decision").gameObject.AddComponent<BtnDecision>();
			select.mPanel.transform.Find("obj_selectNum/btn_reset").gameObject.AddComponent<BtnResetNum>();

			GameManagerSideSelect side = gm.GetComponent<GameManagerSideSelect>();
			side.mPanel = uiCamera.Find("Panel_SideSelect").gameObject;
			side.mCommonPanel = uiCamera.Find("Panel_Common").gameObject;

			GameManagerNotification notification = gm.GetComponent<GameManagerNotification>();
			notification.mPanel = uiCamera.Find("Panel_Notification").gameObject;
			notification.mPanelLoading = loading;

			GameManagerGameFinish finish = gm.GetComponent<GameManagerGameFinish>();
			finish.mPanel = uiCamera.Find("Panel_GameFinish").gameObject;
			Wire(finish.mPanel, "obj_extra_play/btn_quit_extra_play", finish, "CallbackQuitExtraPlay");

			GameManagerAni ani = gm.GetComponent<GameManagerAni>();
			ani.mPanel = uiCamera.Find("Panel_Ani").gameObject;
			// The reach cards show only when a reach plays; their clips call back the animation manager.
			GameObject cards = ani.mPanel.transform.Find("obj_card_ani").gameObject;
			cards.AddComponent<CardAniClipManager>();
			cards.SetActive(false);
		});
		// The mission popup closes as every popup does, by its tag.
		Prefab("Prefab/pre_mission_popup_panel", "Popup");
	}
}
