/*
 * Runs the in-match notification panel: a mission intro, the side-change and inning banner, and
 * the per-turn result board of number cards and home-run, hit and out balls. Awake looks up fixed
 * child paths under mPanel and builds the card and ball objects once. Init hides and resets all of
 * them, and each display sequence calls it again when done. The public callbacks open the panel
 * and start a timed coroutine, whose end hands control back to GameManagerMaster for the next
 * phase or for game over. For PC opponents, game over first posts a "vsresult" request and stores
 * the returned rewards before the outcome is applied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class GameManagerNotification : MonoBehaviour {
	/// <summary>
	/// Root of every notification; Awake finds its children by fixed path names, so a renamed child
	/// makes the lookup fail on first use.
	/// </summary>
	public GameObject mPanel;
	/// <summary>
	/// Only handed to the network request in AIChange as its loading indicator.
	/// </summary>
	public Transform mPanelLoading;

	private GameObject objResult;
	private GameObject objSideChangeParent;
	private GameObject objSideChangeEffect;
	private GameObject objGameInning;
	private GameObject objSideChange;
	private GameObject objMission;

	/// <summary>
	/// Holds Util.NUM_COUNT cards. Init indexes this array and all three ball arrays with one index
	/// bounded by objsHrBall.Length, so the four arrays must keep the same length.
	/// </summary>
	private GameObject[] objsCardNum;
	/// <summary>
	/// Holds one sprite object per decimal digit of the inning number; it is destroyed and rebuilt
	/// on every side change.
	/// </summary>
	private GameObject[] objsGameCount;
	private GameObject[] objsHrBall, objsHitBall, objsOutBall;
	
	private GameObject objMissionCoin;
	private GameObject objMissionEffect;
	private GameObject objMissionImageText;
	private UILabel objMissionText;
	
	private UISprite sprHrTitle, sprHitTitle, sprOutTitle;
	private UISprite sprSection, sprDefAtt, sprCountTitle, sprEmblem;
	
	private GameManagerMaster mgrMas;

	/// <summary>
	/// Holds the digit objects of the bonus-coin amount that MakeBonusCoin created last; they are
	/// destroyed before new ones are made.
	/// </summary>
	private List<GameObject> bonusCoinList;
	
	/// <summary>
	/// Pause after the ball and mission effects before the balls' looping background animation is
	/// stopped.
	/// </summary>
	public float ballStopTime = 0.6f;
	/// <summary>
	/// Wait after NextPhase before Init hides the result board.
	/// </summary>
	public float sceneChangeTime = 0.3f;

	/// <summary>
	/// Set by ShowMission, read by CallBackResultTime and cleared by Init, so mission effects show
	/// only on the next result after ShowMission.
	/// </summary>
	private bool isShowMission;

	void Awake()
	{
		// The master must sit on the same GameObject; every flow here reads match state from it.
		mgrMas = gameObject.GetComponent<GameManagerMaster>();

		objSideChangeParent = mPanel.transform.Find("obj_side_change").gameObject;
		objResult = mPanel.transform.Find("obj_result").gameObject;
		objMission = mPanel.transform.Find("obj_mission").gameObject;
		
		objSideChangeEffect = objSideChangeParent.transform.Find("obj_effect").gameObject;
		objGameInning = objSideChangeParent.transform.Find("Panel_GameInning").gameObject;
		objSideChange = objSideChangeParent.transform.Find("spr_side_change").gameObject;		

		sprEmblem = objSideChangeParent.transform.Find("spr_img_emblem").GetComponent<UISprite>();

		sprSection = objGameInning.transform.Find("spr_section").GetComponent<UISprite>();
		sprDefAtt = objGameInning.transform.Find("spr_defAtt").GetComponent<UISprite>();
		sprCountTitle = objGameInning.transform.Find("spr_count").GetComponent<UISprite>();

		sprHrTitle = objResult.transform.Find("obj_bg/spr_bg_hr").GetComponent<UISprite>();
		sprHitTitle = objResult.transform.Find("obj_bg/spr_bg_hit").GetComponent<UISprite>();
		sprOutTitle = objResult.transform.Find("obj_bg/spr_bg_out").GetComponent<UISprite>();
		
		objMissionCoin = objResult.transform.Find("obj_coin").gameObject;
		objMissionEffect = objResult.transform.Find("obj_effect").gameObject;
		objMissionImageText = objResult.transform.Find("spr_mission").gameObject;
		objMissionText = objMission.transform.Find("txt_tip").GetComponent<UILabel>();
		
		bonusCoinList = new List<GameObject>();
		
		// The mission tip text is localized once here, not per mission.
		objMissionText.text = TextLoadManager.GetInstance().LocaleText("~missiontip");
		
		// These builders must run in Awake, before Start calls Init, because Init loops over the
		// arrays they fill.
		MakeNumCard();
		MakeResultBall();		
	}

	void Start()
	{
		Init();
	}

	private void MakeNumCard()
	{
		objsCardNum = new GameObject[Util.NUM_COUNT];
		
		GameObject objNums = new GameObject("obj_nums");
		objNums.transform.parent = objResult.transform;
		objNums.transform.localPosition = new Vector3(0, 69.5f, 0);
		objNums.transform.localScale = Vector3.one;

		for(int i = 0; i < objsCardNum.Length; i++)
		{
			objsCardNum[i] = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_result_card_num"))) as GameObject;
			objsCardNum[i].transform.parent = objNums.transform;
			objsCardNum[i].transform.localScale = Vector3.one;
			// x = -165.5 + i * 165.5 places cards at -165.5, 0 and 165.5 for i = 0..2, centred on
			// the group; more cards extend to the right.
			objsCardNum[i].transform.localPosition = new Vector3(-165.5f + i * 165.5f, -20, 0);
		}
	} 

	private void MakeResultBall()
	{
		// HR
		objsHrBall = new GameObject[Util.NUM_COUNT];
		
		GameObject objHrBalls = new GameObject("obj_hr_balls");
		objHrBalls.transform.parent = objResult.transform;
		// The HR group sits left (-232), the hit group centre (0) and the out group right (232),
		// all at y -147.
		objHrBalls.transform.localPosition = new Vector3(-232, -147, 0);
		objHrBalls.transform.localScale = Vector3.one;
				
		for(int i = 0; i < objsHrBall.Length; i++)
		{
			objsHrBall[i] = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_result_ball"))) as GameObject;
			objsHrBall[i].transform.parent = objHrBalls.transform;
			objsHrBall[i].transform.localScale = Vector3.one;
			// Balls are 60 units apart: for i = 0..2 HR balls sit at -46, 14 and 74.
			objsHrBall[i].transform.localPosition = new Vector3(-46 + i * 60, 0, 0);
		}

		// HIT
		objsHitBall = new GameObject[Util.NUM_COUNT];
		
		GameObject objHitBalls = new GameObject("obj_hit_balls");
		objHitBalls.transform.parent = objResult.transform;
		objHitBalls.transform.localPosition = new Vector3(0, -147, 0);
		objHitBalls.transform.localScale = Vector3.one;
		
		for(int i = 0; i < objsHitBall.Length; i++)
		{
			objsHitBall[i] = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_result_ball"))) as GameObject;
			objsHitBall[i].transform.parent = objHitBalls.transform;
			objsHitBall[i].transform.localScale = Vector3.one;
			// Hit balls start at -24, so for i = 0..2 they sit at -24, 36 and 96.
			objsHitBall[i].transform.localPosition = new Vector3(-24 + i * 60, 0, 0);
		}

		// OUT
		objsOutBall = new GameObject[Util.NUM_COUNT];
		
		GameObject objOutBalls = new GameObject("obj_out_balls");
		objOutBalls.transform.parent = objResult.transform;
		objOutBalls.transform.localPosition = new Vector3(232, -147, 0);
		objOutBalls.transform.localScale = Vector3.one;
		
		for(int i = 0; i < objsHitBall.Length; i++)
		{
			objsOutBall[i] = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_result_ball"))) as GameObject;
			objsOutBall[i].transform.parent = objOutBalls.transform;
			objsOutBall[i].transform.localScale = Vector3.one;
			// Out balls start at 0 (0, 60, 120) within the right-hand group.
			objsOutBall[i].transform.localPosition = new Vector3(i * 60, 0, 0);
		}

	} // end method

	public void Init()
	{		
		// The panel is switched off, and so are its descendants and the side-change group through
		// UIUtil.SetAllActive.
		mPanel.SetActive(false);
		UIUtil.SetAllActive(mPanel, false);
		UIUtil.SetAllActive(objSideChangeParent, false);
		
		for(int i = 0; i < objsHrBall.Length; i++)
		{
			objsHrBall[i].SetActive(false);
			// Looping is turned back on because CallBackResultTime sets it to false to stop the
			// balls at the end of a result.
			objsHrBall[i].transform.Find("Child/spr_bg").GetComponent<UISpriteAnimation>().loop = true;
			objsHrBall[i].transform.Find("Child/spr_bg").GetComponent<UISpriteAnimation>().ResetToBeginning();
			objsHrBall[i].transform.Find("spr_effect").GetComponent<UISpriteAnimation>().ResetToBeginning();
			objsHrBall[i].transform.Find("spr_effect").gameObject.SetActive(false);
			objsHrBall[i].transform.Find("obj_effect").gameObject.SetActive(false);
			
			objsHitBall[i].SetActive(false);
			objsHitBall[i].transform.Find("Child/spr_bg").GetComponent<UISpriteAnimation>().loop = true;
			objsHitBall[i].transform.Find("Child/spr_bg").GetComponent<UISpriteAnimation>().ResetToBeginning();
			objsHitBall[i].transform.Find("spr_effect").GetComponent<UISpriteAnimation>().ResetToBeginning();
			objsHitBall[i].transform.Find("spr_effect").gameObject.SetActive(false);
			objsHitBall[i].transform.Find("obj_effect").gameObject.SetActive(false);
			
			objsOutBall[i].SetActive(false);
			objsOutBall[i].transform.Find("Child/spr_bg").GetComponent<UISpriteAnimation>().loop = true;
			objsOutBall[i].transform.Find("Child/spr_bg").GetComponent<UISpriteAnimation>().ResetToBeginning();
			objsOutBall[i].transform.Find("spr_effect").GetComponent<UISpriteAnimation>().ResetToBeginning();
			objsOutBall[i].transform.Find("spr_effect").gameObject.SetActive(false);
			objsOutBall[i].transform.Find("obj_effect").gameObject.SetActive(false);
			
			objsCardNum[i].SetActive(false);
			objsCardNum[i].transform.Find("obj_effect/spr_effect").gameObject.SetActive(false);
			objsCardNum[i].transform.Find("obj_effect/spr_effect").GetComponent<UISpriteAnimation>().ResetToBeginning();
			
		}

		// Titles go back to their plain sprites; a result swaps a title to its "_color" variant
		// once at least one ball of that kind is shown.
		sprHrTitle.spriteName = "Img_InningResult_A_kr";
		sprHitTitle.spriteName = "Img_InningResult_B_kr";
		sprOutTitle.spriteName = "Img_InningResult_C_kr";
		
		objMissionEffect.SetActive(false);
		objMissionCoin.SetActive(false);
		objMissionImageText.SetActive(false);

		// Clearing the flag here means every Init, including the ones at the end of each sequence,
		// consumes a pending ShowMission.
		isShowMission = false;
		
	} // end method

	/// <summary>
	/// Shows nothing by itself; the mission effects and bonus coin appear during the next
	/// CallBackResultTime.
	/// </summary>
	public void ShowMission()
	{
		isShowMission = true;
	} // end method
	
	/// <summary>
	/// NextPhase is scheduled by name after 2.0s, while UpdateMissionUI runs 2.5s (0.2 + 2.3), so
	/// the next phase begins before objMission is hidden.
	/// </summary>
	public void CallbackShowMission()
	{
		StartCoroutine(UpdateMissionUI());
		
		Invoke("NextPhase", 2.0f);
	}

	IEnumerator UpdateMissionUI()
	{
		Util.PlaySoundOneShot("sound_mission_mission_title_001");
		
		// The panel is activated and then all its children are switched off, so that only
		// objMission is visible.
		mPanel.SetActive(true);
		
		UIUtil.SetAllActive(mPanel, false);
		
		objMission.SetActive(true);

		UISprite sprMission = objMission.transform.Find("spr_mission").GetComponent<UISprite>();
		sprMission.gameObject.SetActive(false);

		Transform transMissionInfo = objMission.transform.Find("obj_mission_info");
		Transform transMissionTitle = objMission.transform.Find("spr_title");

		sprMission.spriteName = mgrMas.GetMissionData().GetImgPath();
		transMissionInfo.Find("label_coin").GetComponent<UILabel>().text = mgrMas.GetMissionData().GetBonusCoin().ToString();
        transMissionInfo.Find("label_info").GetComponent<UILabel>().text = mgrMas.GetMissionData().GetInfo().ToString();

		transMissionInfo.GetComponent<Animation>().Play();
		transMissionTitle.GetComponent<Animation>().Play();

		// The mission image appears 0.2s after the info and title animations have started.
		yield return new WaitForSeconds(0.2f);

		sprMission.gameObject.SetActive(true);

		sprMission.GetComponent<Animation>().Play();
		
		yield return new WaitForSeconds(2.3f);

		// Only objMission is hidden; mPanel stays active.
		objMission.SetActive(false);
	}

	private void NextPhase()
	{
		mgrMas.PlayMatchNextPhase();
	} // end method

	/// <summary>
	/// The banner shows the upcoming inning, GetGameCount() + 1; a game count of 0 shows 1.
	/// </summary>
	public void CallbackSideTransition()
	{
		mPanel.SetActive(true);
		objSideChangeParent.SetActive(true);
		
		UpdateSideChangeGameCount(mgrMas.GetGameCount()+1);
		
		StartCoroutine(CallBackGameCountTime());
		
	} // end method	
	
	public void CallbackPlayMatch()
	{

	} // end method
	
	/// <summary>
	/// Replaces the previous digit objects and picks sprites by whether the user defends. Set A is
	/// used for defence and set B for attack; the defence/attack label is the same sprite either
	/// way.
	/// </summary>
	private void UpdateSideChangeGameCount(int count)
	{
		if(objsGameCount != null)
		{
			for(int i = 0; i < objsGameCount.Length; i++)
				Destroy(objsGameCount[i]);
		}
		
		string strCount = count.ToString();
		char[] charCounts = strCount.ToCharArray();

		objsGameCount = new GameObject[charCounts.Length];
		
		// The group shifts right 44 units per extra digit: one digit gives x 400, two digits give
		// x 444.
		objGameInning.transform.localPosition = new Vector3(400 + 44 * (charCounts.Length - 1), objGameInning.transform.localPosition.y, 0);

		for(int i = 0; i < charCounts.Length; i++)
		{
			objsGameCount[i] = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_change_side_game_count_num"))) as GameObject;
			objsGameCount[i].transform.parent = objGameInning.transform;
			// Digits are laid out right to left, 88 apart. For count 12, i = 0 takes '2' at -216
			// and i = 1 takes '1' at -304.
			objsGameCount[i].transform.localPosition = new Vector3(-216 - 88 * i, 0, 0);
			objsGameCount[i].transform.localScale = Vector3.one;
			
			UISprite spr = objsGameCount[i].GetComponent<UISprite>();
			
			if(mgrMas.IsUserDefence())
				spr.spriteName = "Img_InningNumA_0" + charCounts[charCounts.Length - i - 1];
			else
				spr.spriteName = "Img_InningNumB_0" + charCounts[charCounts.Length - i - 1];
		}

		if(mgrMas.IsUserDefence())
		{
			sprCountTitle.spriteName = "Img_InningNumA_10";
			sprDefAtt.spriteName = "Img_InningNumB_13";

			// Section 0 gets sprite 11 and any other section gets 12.
			if(mgrMas.GetGameSection() == 0)
				sprSection.spriteName = "Img_InningNumA_11";
			else
				sprSection.spriteName = "Img_InningNumA_12";

			// While the user defends, the banner shows the opponent's emblem. OnlyPC uses a sprite
			// name given directly; otherwise Emblem % 100 is appended, so 105 gives
			// "img_emblem05".
			if(EnemyDataManager.GetInstance().OnlyPC)
			{
				sprEmblem.spriteName = EnemyDataManager.GetInstance().PCEmblemSpriteName;
			}
			else
			{
				int nAIEmblem = EnemyDataManager.GetInstance().Emblem;
				sprEmblem.spriteName = "img_emblem0" + nAIEmblem % 100;
			}
		}
		else
		{
			sprCountTitle.spriteName = "Img_InningNumB_10";
			sprDefAtt.spriteName = "Img_InningNumB_13";
			
			if(mgrMas.GetGameSection() == 0)
				sprSection.spriteName = "Img_InningNumB_11";
			else
				sprSection.spriteName = "Img_InningNumB_12";
			
			// While the user attacks, the banner shows the user's own emblem, using the same % 100
			// naming.
			int nEmblem = UserDataManager.GetInstance().Emblem;
			sprEmblem.spriteName = "img_emblem0" + nEmblem % 100;
		}
		
	} // end method

	/// <summary>
	/// Exactly one of the two branches below runs. The first game (count 0, section 0) skips the
	/// side-change effect and waits 2.0s; every other turn waits 0.83s, plays the effect, then
	/// waits 1.6s. Both then wait 1.0s, play the sound, wait 0.5s and reset with Init.
	/// </summary>
	IEnumerator CallBackGameCountTime()
	{
		objGameInning.SetActive(false);
		
		if(mgrMas.GetGameCount() != 0 || mgrMas.GetGameSection() != 0)
		{
			yield return new WaitForSeconds(0.83f);

			// Reactivates the panel and group in case something switched them off during the wait.
			if(!mPanel.activeInHierarchy)
				mPanel.SetActive(true);

			if(!objSideChangeParent.activeInHierarchy)
				objSideChangeParent.SetActive(true);

			objSideChangeEffect.SetActive(true);
			objSideChangeEffect.transform.Find("spr_effect").GetComponent<UISpriteAnimation>().ResetToBeginning();
			
			yield return new WaitForSeconds(1.6f);

			objGameInning.SetActive(true);
			sprEmblem.gameObject.SetActive(true);
			objGameInning.GetComponent<Animation>().Play();
		}
		
		if(mgrMas.GetGameCount() == 0 && mgrMas.GetGameSection() == 0)
		{
			yield return new WaitForSeconds(2.0f);
			
			objGameInning.SetActive(true);
			sprEmblem.gameObject.SetActive(true);
			objGameInning.GetComponent<Animation>().Play();
		}
		
		yield return new WaitForSeconds(1.0f);

		if(UserDataManager.GetInstance().GetIsSoundTurnOn())
			Util.PlaySoundOneShot("sound_fw-df_inning_number_001");

		yield return new WaitForSeconds(0.5f);

		Init();
	
	} // end method

	/// <summary>
	/// Reveals the turn's result in stages: cards, then balls, then optional mission effects, then
	/// the ball stop and card shine. It then either ends the game or changes side.
	/// </summary>
	IEnumerator CallBackResultTime()
	{
		int defaultDepth = 2;
		int plusDepeth = 0;
		
		GameResultData resultData = mgrMas.GetCurrentResultData();

		for(int i = 0; i < objsCardNum.Length; i++)
		{
			objsCardNum[i].SetActive(true);
			objsCardNum[i].GetComponent<Animation>().Play();
			
			int reNum = resultData.GetNumResult(i).GetNum();
			
			// A value of -1 uses the separate "_10" sprite; any other value is appended to the
			// prefix, so 7 gives "img_numcard01_07".
			if(reNum == -1)
			{
				objsCardNum[i].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "img_numcard01_10";
			}
			else
			{
				objsCardNum[i].transform.Find("Sprite").GetComponent<UISprite>().spriteName = "img_numcard01_0" + reNum;
			}
			
			yield return new WaitForSeconds(0.2f);
		}
		
		// The ball counts index arrays of Util.NUM_COUNT entries, so no total may exceed that
		// size.
		for(int i = 0; i < resultData.GetTotalHr(); i++)
		{
			// The counter keeps rising across all three loops, so each ball draws above the
			// previous one: 1 HR and 2 hits give depths 3, 4 and 5.
			plusDepeth++;

			objsHrBall[i].SetActive(true);
			objsHrBall[i].GetComponent<Animation>().Play();

			objsHrBall[i].transform.Find("Child/spr_bg").GetComponent<UISprite>().depth = defaultDepth + plusDepeth;
			
			// The title switches to its coloured sprite once any ball of its kind appears.
			sprHrTitle.spriteName = "Img_InningResult_A_color_kr";
			
			yield return new WaitForSeconds(0.24f);
			
			Util.PlaySoundOneShot("sound_result_baseball_001");

			objsHrBall[i].transform.Find("obj_effect").gameObject.SetActive(true);
			objsHrBall[i].transform.Find("obj_effect/spr_effect").GetComponent<UISpriteAnimation>().ResetToBeginning();
		}
		
		for(int i = 0; i < resultData.GetTotalHit(); i++)
		{
			plusDepeth++;

			objsHitBall[i].SetActive(true);
			objsHitBall[i].GetComponent<Animation>().Play();

			objsHitBall[i].transform.Find("Child/spr_bg").GetComponent<UISprite>().depth = defaultDepth + plusDepeth;
			
			sprHitTitle.spriteName = "Img_InningResult_B_color_kr";
			
			yield return new WaitForSeconds(0.24f);
			
			Util.PlaySoundOneShot("sound_result_baseball_001");

			objsHitBall[i].transform.Find("obj_effect").gameObject.SetActive(true);
			objsHitBall[i].transform.Find("obj_effect/spr_effect").GetComponent<UISpriteAnimation>().ResetToBeginning();
		}
		
		for(int i = 0; i < resultData.GetTotalOu(); i++)
		{
			plusDepeth++;

			objsOutBall[i].SetActive(true);
			objsOutBall[i].GetComponent<Animation>().Play();

			objsOutBall[i].transform.Find("Child/spr_bg").GetComponent<UISprite>().depth = defaultDepth + plusDepeth;
			
			sprOutTitle.spriteName = "Img_InningResult_C_color_kr";
			
			yield return new WaitForSeconds(0.24f);
			
			Util.PlaySoundOneShot("sound_result_baseball_001");

			objsOutBall[i].transform.Find("obj_effect").gameObject.SetActive(true);
			objsOutBall[i].transform.Find("obj_effect/spr_effect").GetComponent<UISpriteAnimation>().ResetToBeginning();
		}

		// Mission effects restart numbering at depth 5, so the first effect gets 6, the next 7,
		// and so on.
		int effectDepth = 5;
		
		plusDepeth = 0;
		
		if(isShowMission)
		{
			objMissionEffect.SetActive(true);
			objMissionEffect.transform.Find("spr_effect").GetComponent<UISpriteAnimation>().ResetToBeginning();
			
			objMissionImageText.SetActive(true);
			objMissionImageText.GetComponent<UISprite>().spriteName = mgrMas.GetMissionData().GetImgPath();
			objMissionImageText.GetComponent<Animation>().Play();
			
			Util.PlaySoundOneShot("sound_result_mission_title_003");
			
			// The coin digits are built in parallel while the ball effects below play one by one,
			// 0.2s apart.
			StartCoroutine(MakeBonusCoin());
			
			for(int i = 0; i < resultData.GetTotalHr(); i++)
			{
				plusDepeth++;
				
				objsHrBall[i].transform.Find("spr_effect").gameObject.SetActive(true);
				objsHrBall[i].transform.Find("spr_effect").GetComponent<UISprite>().depth = effectDepth + plusDepeth;
				
				yield return new WaitForSeconds(0.2f);
				
				Util.PlaySoundOneShot("sound_result_coin_impact_002");
			}
			
			for(int i = 0; i < resultData.GetTotalHit(); i++)
			{
				plusDepeth++;
				
				objsHitBall[i].transform.Find("spr_effect").gameObject.SetActive(true);
				objsHitBall[i].transform.Find("spr_effect").GetComponent<UISprite>().depth = effectDepth + plusDepeth;
				
				yield return new WaitForSeconds(0.2f);
				
				Util.PlaySoundOneShot("sound_result_coin_impact_002");
			}
			
			for(int i = 0; i < resultData.GetTotalOu(); i++)
			{
				plusDepeth++;
				
				objsOutBall[i].transform.Find("spr_effect").gameObject.SetActive(true);
				objsOutBall[i].transform.Find("spr_effect").GetComponent<UISprite>().depth = effectDepth + plusDepeth;
				
				yield return new WaitForSeconds(0.2f);
				
				Util.PlaySoundOneShot("sound_result_coin_impact_002");
			}
		}
		
		// After the pause, looping is switched off and each animation restarted, so every shown
		// ball plays its background once more and stops.
		yield return new WaitForSeconds(ballStopTime);
		
		for(int i = 0; i < resultData.GetTotalHr(); i++)
		{
			objsHrBall[i].transform.Find("Child/spr_bg").GetComponent<UISpriteAnimation>().loop = false;
			objsHrBall[i].transform.Find("Child/spr_bg").GetComponent<UISpriteAnimation>().ResetToBeginning();
		}
		
		for(int i = 0; i < resultData.GetTotalHit(); i++)
		{
			objsHitBall[i].transform.Find("Child/spr_bg").GetComponent<UISpriteAnimation>().loop = false;
			objsHitBall[i].transform.Find("Child/spr_bg").GetComponent<UISpriteAnimation>().ResetToBeginning();
		}
		
		for(int i = 0; i < resultData.GetTotalOu(); i++)
		{
			objsOutBall[i].transform.Find("Child/spr_bg").GetComponent<UISpriteAnimation>().loop = false;
			objsOutBall[i].transform.Find("Child/spr_bg").GetComponent<UISpriteAnimation>().ResetToBeginning();
		}
		
		yield return new WaitForSeconds(0.3f);

		if(UserDataManager.GetInstance().GetIsSoundTurnOn())
			Util.PlaySoundOneShot("Move_Lights_02");

		// Card effects are only switched on, 0.1s apart; Init switches them off again.
		for(int i = 0; i < objsCardNum.Length; i++)
		{
			objsCardNum[i].transform.Find("obj_effect/spr_effect").gameObject.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		}
		
		yield return new WaitForSeconds(0.2f);
		
		// The game ends only in section 2 when the master reports game over. Init hides the board
		// first. PC opponents go through CallbackGameOver here, which reports the result to the
		// server; other opponents go straight to the master.
		if(mgrMas.GetGameSection() == 2 && mgrMas.CheckIsGameOver())
		{
			Init();

			if(EnemyDataManager.GetInstance().IsPC)
			{
				CallbackGameOver();
			}
			else
			{
				mgrMas.CallbackGameOver();
			}
		}
		else
		{
			// Otherwise the master changes side and advances, and the board is hidden only after
			// sceneChangeTime.
			mgrMas.ChangeSide();

			NextPhase();
			
			yield return new WaitForSeconds(sceneChangeTime);

			Init();
		}
	} // end method

	/// <summary>
	/// Makes one sprite per decimal digit of the bonus, 32 units apart. A bonus of 150 gives
	/// "img_timenum2_01", "_05" and "_00" at x 0, 32 and 64; the group appears 0.9s later.
	/// </summary>
	IEnumerator MakeBonusCoin()
	{
		foreach(GameObject oldCoinNum in bonusCoinList)
		{
			Destroy(oldCoinNum);
		}
		
		bonusCoinList.Clear();
		
		Util.PlaySoundOneShot("sound_result_get_coin_004");
		
		string coin = mgrMas.GetMissionData().GetBonusCoin().ToString();
		char[] coinChars = coin.ToCharArray();
		
		for(int i = 0; i < coinChars.Length; i++)
		{
			GameObject coinNum = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_mission_coin"))) as GameObject;
			coinNum.transform.parent = objMissionCoin.transform;
			coinNum.transform.localPosition = new Vector3(32 * i, 0, 0);
			coinNum.transform.localScale = Vector3.one;
			coinNum.GetComponent<UISprite>().spriteName = "img_timenum2_0" + coinChars[i].ToString();
			bonusCoinList.Add(coinNum);			
		}
		
		yield return new WaitForSeconds(0.9f);
		
		objMissionCoin.SetActive(true);
		objMissionCoin.GetComponent<Animation>().Play();
	}
	
	public void CallbackHome()
	{
		// Passed by name to the error popup as one of its handlers.
		Application.LoadLevel("main_scene");
	}
	
	/// <summary>
	/// A side wins at exactly 3 home runs; if both reach 3 it is a draw. Method 2 is sent when the
	/// opponent's AIChange flag is set, otherwise 1. At game count 8 with extra time, play moves to
	/// extra play and nothing is reported.
	/// </summary>
	public void CallbackGameOver()
	{
		// Both results come from the current game count, not from the current turn's result data.
		GameResultData userResultData = mgrMas.GetUserResultData(mgrMas.GetGameCount());
		GameResultData cpuResultData = mgrMas.GetEnemyResultData(mgrMas.GetGameCount());

		if(EnemyDataManager.GetInstance().IsPC)
		{
			int nMethod = 1;
			if(EnemyDataManager.GetInstance().AIChange)
			{
				nMethod = 2;
			}

			if(userResultData.GetTotalHr() == 3 && cpuResultData.GetTotalHr() == 3)
			{
				AIChange(GameOverType.DRAW, nMethod);
			}
			else if(userResultData.GetTotalHr() == 3)
			{
				AIChange(GameOverType.WIN, nMethod);
			}
			else if(cpuResultData.GetTotalHr() == 3)
			{
				AIChange(GameOverType.LOSE, nMethod);
			}
			else if(mgrMas.GetGameCount() == 8)
			{
				if(EnemyDataManager.GetInstance().IsExtraTime)
				{
					mgrMas.CallbackGotoExtraPlay();
				}
				else
				{
					AIChange(GameOverType.DRAW, nMethod);
				}
			}
			else
			{
				AIChange(GameOverType.DRAW, nMethod);
			}
		}
		else
		{
			ResultGameOver();
		}		
	}
	
	/// <summary>
	/// Builds the "vsresult" payload with every value as a string. mission is Mission + 1 when the
	/// master reports the mission completed, else 0. result is 1 for a win, 2 for a loss and 3 for
	/// a draw; "3" is also the default before the switch.
	/// </summary>
	public void AIChange(GameOverType type, int method)
	{
		JSONClass jsonClass = new JSONClass();

		jsonClass["method"] = "" + method;
		jsonClass["SRID"] = UserDataManager.GetInstance().ClientID;
		jsonClass["Inning"] = "" + mgrMas.GetGameCount();
		jsonClass["RoomKey"] = "" + EnemyDataManager.GetInstance().RoomKey;

		if(mgrMas.IsMissionCompleted())
		{
			jsonClass["mission"] = "" + (UserDataManager.GetInstance().Mission + 1);
		}
		else
		{
			jsonClass["mission"] = "" + 0;
		}

		string strResult = "3";
		
		switch(type)
		{
		case GameOverType.WIN:
			strResult = "" + 1;
			break;
		case GameOverType.LOSE:
			strResult = "" + 2;
			break;
		case GameOverType.DRAW:
			strResult = "" + 3;
			break;
		}
		
		jsonClass["result"] = strResult;
		
		// The reply goes to VSResultCallback; mPanelLoading is passed along with it.
		WebNetworkUtil.requestWithString("vsresult", jsonClass.ToString(), this, VSResultCallback, mPanelLoading);
	}
	
	/// <summary>
	/// A nonzero status removes the current popup and opens an error popup. On success the four
	/// reward values are stored on the master before ResultGameOver, so they are already set when
	/// GameOver runs.
	/// </summary>
	private void VSResultCallback(int statusCode, string jsonString)
	{
		if(statusCode != 0)
		{
			UIUtil.RemovePopup();
			// The error popup is given the handler names by string.
			UIUtil.ErrorPopupBuilder(mPanel.transform.parent, "CallbackGameOver", "CallbackHome", "VSResultCallback", statusCode, jsonString);
		}
		else
		{
			var jsonNode = SimpleJSON.JSONNode.Parse(jsonString);
			var jsonData = jsonNode["data"];

			mgrMas.ResultCoin = jsonData["getCoin"].AsInt;
			mgrMas.ResultRP = jsonData["getRP"].AsInt;
			mgrMas.ResultCoinBuf = jsonData["getCoinBuf"].AsInt;
			mgrMas.ResultRPBuf = jsonData["getRPBuf"].AsInt;
			
			ResultGameOver();
		}
	} // end method

	/// <summary>
	/// Repeats the three-home-run checks and applies the outcome through the master. At game count
	/// 8, PC opponents always go to extra play, others only when IsExtraTime is set; any other case
	/// is a draw.
	/// </summary>
	private void ResultGameOver()
	{
		GameResultData userResultData = mgrMas.GetUserResultData(mgrMas.GetGameCount());
		GameResultData cpuResultData = mgrMas.GetEnemyResultData(mgrMas.GetGameCount());

		if(userResultData.GetTotalHr() == 3 && cpuResultData.GetTotalHr() == 3)
		{
			mgrMas.GameOver(GameOverType.DRAW);
		}
		else if(userResultData.GetTotalHr() == 3)
		{
			mgrMas.GameOver(GameOverType.WIN);
		}
		else if(cpuResultData.GetTotalHr() == 3)
		{
			mgrMas.GameOver(GameOverType.LOSE);
		}
		else if(mgrMas.GetGameCount() == 8)
		{
			if(EnemyDataManager.GetInstance().IsPC)
			{
				mgrMas.CallbackGotoExtraPlay();
			}
			else if(EnemyDataManager.GetInstance().IsExtraTime)
			{
				mgrMas.CallbackGotoExtraPlay();
			}
			else
			{
				mgrMas.GameOver(GameOverType.DRAW);
			}
		}
		else
		{
			mgrMas.GameOver(GameOverType.DRAW);
		}
	} // end method

	private void CloseMission()
	{
		// Children are switched off before the panel itself.
		UIUtil.SetAllActive(mPanel, false);
		mPanel.SetActive(false);
	}

	/// <summary>
	/// The whole result sequence, including the hand-off to the next phase or game over, runs
	/// inside the coroutine started here.
	/// </summary>
	public void CallbackShowResult()
	{
		mPanel.SetActive(true);
		objResult.SetActive(true);
		
		StartCoroutine(CallBackResultTime());
	}
}
