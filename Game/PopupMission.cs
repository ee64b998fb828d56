/*
 * Shows the current mission's image, description and coin bonus. Awake gathers the child widgets
 * and the GameManagerMaster on the object tagged GM. Start fills the widgets from that manager's
 * mission data, picks the status sprite by completion, and plays the mission sound.
 */
using UnityEngine;

public class PopupMission : MonoBehaviour
{
	private GameManagerMaster	mgrMas;
	private BtnCommon			btnClose;
	private UILabel				labelMissionInfo;
	private UILabel				labelMissionCoin;
	private UISprite			sprMission;
	private UISprite			sprStatus;

	private void Awake()
	{
		btnClose = transform.Find("btn_close").GetComponent<BtnCommon>();
		labelMissionInfo = transform.Find("label_info").GetComponent<UILabel>();
		labelMissionCoin = transform.Find("label_coin").GetComponent<UILabel>();
		sprMission = transform.Find("spr_mission").GetComponent<UISprite>();
		sprStatus = transform.Find("spr_status").GetComponent<UISprite>();
		mgrMas = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManagerMaster>();
	}

	private void Start()
	{
		Init();
		Util.PlaySoundOneShot("sound_mission_mission_title_001");
	}

	private void Init()
	{
		btnClose.functionName = "CallbackCloseMissionPopup";
		MissionBonusData missionData = mgrMas.GetMissionData();
		labelMissionCoin.text = missionData.GetBonusCoin().ToString();
		labelMissionInfo.text = missionData.GetInfo();
		sprMission.spriteName = missionData.GetImgPath();
		// Completion changes only the status sprite; the close callback is the same in both cases.
		if (mgrMas.IsMissionCompleted())
		{
			sprStatus.spriteName = "Img_Mission_Pop_Txt03_kr";
		}
		else
		{
			sprStatus.spriteName = "Img_Mission_Pop_Txt02_kr";
		}
	}
}
