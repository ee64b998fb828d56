/*
 * Runs the main menu's server traffic: web requests and their callbacks for draws, tutorial, daily
 * event, rankings, mail and item expiry, plus the UDP wait-room and match flow. Each UDP receive
 * callback only sets a flag (and sometimes keeps its packet), and Update polls those flags each
 * frame and runs the matching handler, clearing the flag. Web requests go through
 * WebNetworkUtil.requestWithString with a callback that gets a status code and a JSON body.
 * Several flows depend on shared state: GotchaFreeCount links the daily event to the free draw,
 * currentAcceptObj ties a clicked row to its callback, and mbEmblemEndAck and
 * m_UpdateCoachRemainingTime keep expiry requests to one send.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RUDP;
using SimpleJSON;

public partial class MainMenuManager : MonoBehaviour 
{
	/// <summary>
	/// Handles a draw result: on success it reads data.gacha, picks three star indexes plus
	/// per-slot same flags for the card animation, and deducts GOTCHA_CASH locally unless a free
	/// draw was used.
	/// </summary>
	public void GotchaCallback(int statusCode, string jsonString) 
	{
		//handle the result
		if (statusCode != (int)Global.ErrorCode.OK) 
		{
			// Only NOT_ENOUGH_CASH gets special handling; other error codes replace any open popup
			// with the generic error popup.
			if ((Global.ErrorCode)statusCode == Global.ErrorCode.NOT_ENOUGH_CASH)
			{
				if(UserDataManager.GetInstance().GotchaFreeCount > 0)
				{
					// 무료횟수 남았으면 왜 서버에서 NOT_ENOUGH_CASH 보낸거지?
				}
				else
				{
					// With no free draws left, the user is told to get more cash and the current
					// popup is left in place.
					string message = TextLoadManager.GetInstance().LocaleText("~needmorecash");
					MakePopup<PopupAlarm>(message);
				}
			}
			else
			{
				UIUtil.RemovePopup();
				// The request name and callback name are passed to the error popup together with
				// the status code and raw body.
				UIUtil.ErrorPopupBuilder(anchor.transform, "CallbackGotchaStart", null, "GotchaCallback", statusCode, jsonString);
			}
			return;
		}

		bool useFreeGotcha = false;
		// A free draw is consumed on any successful response, before the draw type is read, so the
		// free count is cleared even when the type turns out to be NONE.
		if(UserDataManager.GetInstance().GotchaFreeCount > 0)
		{
			useFreeGotcha = true;
			UserDataManager.GetInstance().GotchaFreeCount = 0 ;
			// The start button goes back to its paid label once the free draw is gone.
			gotchaPanel.transform.Find("obj_gotcha/btn_start/obj_text_1").gameObject.SetActive(true);
			gotchaPanel.transform.Find("obj_gotcha/btn_start/spr_text_2").gameObject.SetActive(false);
		}

		JSONNode jsonNode = JSON.Parse(jsonString);
		JSONNode jsonObject = jsonNode["data"]; 
	
		// For the three plain types the slot index is gotchaTypeNum - 1 for all three cards, so a
		// value of 2 shows index 1 three times, all flagged as same.
		int gotchaTypeNum = jsonObject["gacha"].AsInt;
		switch(gotchaTypeNum)
		{
			case (int)GotchaType.ONE_STAR:
			case (int)GotchaType.TWO_STAR:
			case (int)GotchaType.THREE_STAR:
				gotchaPanel.transform.Find("obj_gotcha/card_ani/obj_card_ani").GetComponent<GotchaAniClipManager>().Play(
					new int[]{gotchaTypeNum -1 ,gotchaTypeNum -1 ,gotchaTypeNum -1 }, new bool[]{true,true,true},
					GotchaTableLoadManager.GetInstance().GetData(gotchaTypeNum));
			break;
			
			case (int)GotchaType.TWO_STAR_SAME_ONE :
			case (int)GotchaType.ONE_STAR_SAME_TWO :
			case (int)GotchaType.THREE_STAR_SAME_TWO :
				// Base index is gotchaTypeNum - 4; one random slot is then moved to the next or
				// previous index and flagged false. For example, with gotchaTypeNum 4 all slots
				// start at 0, and the chosen slot becomes (4 - 3) % 3 = 1, or 4 - 5 = -1 wrapped
				// to 2.
				int[] starList = new int[]{gotchaTypeNum -4 ,gotchaTypeNum -4 ,gotchaTypeNum -4};
				int duplicateIndex = UnityEngine.Random.Range(0,3);//랜덤인덱스
				bool[] sameStarList = new bool[]{true, true,true};
				// A range of -1 to 1 compared with 0 gives a roughly even choice between the next
				// and the previous index.
				if(UnityEngine.Random.Range(-1.0f,1.0f) > 0.0f)
				{
					//다음별
					starList[duplicateIndex] = gotchaTypeNum -3;
					// The modulo wraps an index of 3 back to 0, so the odd slot stays within 0 to
					// 2.
					starList[duplicateIndex] %= 3;
					sameStarList[duplicateIndex] = false;
				}
				else
				{
					//이전별
					starList[duplicateIndex] = gotchaTypeNum -5;
					// A previous index of -1 wraps to 2, mirroring the modulo on the other branch.
					starList[duplicateIndex] = starList[duplicateIndex] < 0?2:starList[duplicateIndex] ;
					sameStarList[duplicateIndex] = false;
				}
				gotchaPanel.transform.Find("obj_gotcha/card_ani/obj_card_ani").GetComponent<GotchaAniClipManager>().Play(
					new int[]{starList[0] ,starList[1],starList[2]}, sameStarList,
					GotchaTableLoadManager.GetInstance().GetData(gotchaTypeNum));
				break;  
			
			case (int)GotchaType.ONE_TWO_THREE :
				// Three random swaps between two distinct positions; each swap keeps the array a
				// permutation of 0, 1 and 2, so the three cards always differ and all flags are
				// false.
				int[] ordarList = new int[]{0,1,2};
				for(int shuffle = 0; shuffle < 3; ++shuffle)
				{
					int shuffleIndex = UnityEngine.Random.Range(0,3);
					int shuffleIndex2 = UnityEngine.Random.Range(0,3);
					// Re-rolling until the indexes differ keeps every pass a real swap.
					while(shuffleIndex == shuffleIndex2)
						shuffleIndex2 = UnityEngine.Random.Range(0,3);
					int swapNum = ordarList[shuffleIndex];
					ordarList[shuffleIndex] = ordarList[shuffleIndex2];
					ordarList[shuffleIndex2] = swapNum;
				}
				gotchaPanel.transform.Find("obj_gotcha/card_ani/obj_card_ani").GetComponent<GotchaAniClipManager>().Play(
					new int[]{ordarList[0],ordarList[1],ordarList[2]}, new bool[]{false ,false ,false},
					GotchaTableLoadManager.GetInstance().GetData(gotchaTypeNum));
				break;
			
			case (int)GotchaType.NONE :
				// Returning here skips the local cash deduction below, while any free draw has
				// already been cleared above.
				return;

			default:
				break;
		}
		
		// Only a paid draw lowers the locally held cash, and the cash label is refreshed straight
		// after.
		if(!useFreeGotcha)
		{
			UserDataManager.GetInstance().SetCashAmount(UserDataManager.GetInstance().GetCashAmount() - GOTCHA_CASH);
			UpdateCashUI();
		}
	}

	public void CallbackGotchaRemovePopup() 
	{
		// The animation component gets its own removal callback before the popup itself is
		// removed.
		gotchaPanel.transform.Find ("obj_gotcha/card_ani/obj_card_ani")
			.GetComponent<GotchaAniClipManager>().CallbackRemovePopup();
		UIUtil.RemovePopup();
	}
	
	public void StartTutorial()
	{
		// When started directly the close button is visible from page 1, whereas paging only ever
		// turns it on at the last page.
		popupTutorialPanel.Find("btn_close").gameObject.SetActive(true);
		CallbackTutorial();
	}
	
	public void CallbackTutorial()
	{
		// Every open restarts at page 1; UpdateTutorial loads that page's image and texts before
		// the panel is shown.
		mTutorialPage = 1;
		
		UpdateTutorial();
		
		popupTutorialPanel.gameObject.SetActive(true);
		
		SetBtnTouchable(true);
	}
	
	public void CallbackCloseTutorialPopup()
	{
		popupTutorialPanel.gameObject.SetActive(false);
		SetBtnTouchable(true);
		
		// The PlayerPrefs flag is keyed by ClientID, so the daily event request follows the first
		// close for each client id only; the flag is written before the request is sent.
		if(PlayerPrefs.GetInt(UserDataManager.GetInstance().ClientID, 0) == 0)
		{
			PlayerPrefs.SetInt(UserDataManager.GetInstance().ClientID , 1);
			
			CallbackDayEvent();
		}
	}
	
	public void CallbackTutorialNext()
	{
		// No bounds check is done here; UpdateTutorial clamps the page.
		mTutorialPage++;
		
		UpdateTutorial();
	}
	
	public void CallbackTutorialPre()
	{
		mTutorialPage--;
		
		UpdateTutorial();
	}

	public void UpdateTutorial()
	{
		// Clamps mTutorialPage to the range 1 to TUTORIAL_PAGE, so extra next or previous presses
		// stay on the first or last page.
		if(mTutorialPage > TUTORIAL_PAGE) mTutorialPage = TUTORIAL_PAGE;
		if(mTutorialPage < 1) mTutorialPage = 1;
		
		// The close button is only switched on here, never off, so once the last page is reached
		// it stays visible when going back.
		if(mTutorialPage >= TUTORIAL_PAGE)
			popupTutorialPanel.Find("btn_close").gameObject.SetActive(true);
		
		// The sprite and labels are looked up once and cached in fields for later page changes.
		if (mTutorialImage == null)
		{
			mTutorialImage = popupTutorialPanel.Find ("spr_img").GetComponent<UISprite>();
		}
		// The page number is appended to the locale key, e.g. page 2 reads "~tutorial2",
		// "~tutorialtitle2" and "~tutorialcontent2".
		mTutorialImage.spriteName = ImageLoadManager.GetInstance().LocaleImageName("~tutorial" + mTutorialPage);

		if (mTutorialTitle == null)
		{
			mTutorialTitle = popupTutorialPanel.Find ("spr_titlebg/label_title").GetComponent<UILabel>();
		}
		mTutorialTitle.text = TextLoadManager.GetInstance().LocaleText("~tutorialtitle"+mTutorialPage);

		if (mTutorialContent == null)
		{
			mTutorialContent = popupTutorialPanel.Find ("txt_content/ScrollView/label_info").GetComponent<UILabel>();
		}
		mTutorialContent.text = TextLoadManager.GetInstance().LocaleText("~tutorialcontent"+mTutorialPage);
	}
		
	void CallbackCloseDayEventPopup()
	{
		popupDayEventPanel.gameObject.SetActive(false);
		SetBtnTouchable(true);
		
		// Closing the daily event popup grants one free draw and opens the draw screen, and
		// GotchaCallback consumes that grant on the next successful draw.
		UserDataManager.GetInstance().GotchaFreeCount = 1;
		
		CallbackGotcha();
	}
	
	void CallbackDayEvent()
	{
		JSONClass jsonObject = new JSONClass();
		jsonObject["myid"] = UserDataManager.GetInstance().ClientID;
		
		// Menu buttons are disabled while the dailyevent request runs; its callback is
		// DailyEventCallback.
		SetBtnTouchable(false);
		WebNetworkUtil.requestWithString("dailyevent", jsonObject.ToString(), this, new WebNetworkUtil.webNetworkCallback(DailyEventCallback),mLoadingPanel);
	}
	
	void CallbackCloseFriendMatchPopup()
	{
		popupFriendMatchPanel.gameObject.SetActive(false);
		SetBtnTouchable(true);
	}
	
	void CallbackFriendMatch()
	{
		// Only disables the menu buttons; no request is sent here.
		SetBtnTouchable(false);
	}
	
	void CallbackCloseVSPopup()
	{
		popupVSPanel.gameObject.SetActive(false);
		SetBtnTouchable(true);
	}
	
	void CallbackVSAI()
	{
		CallbackCloseVSPopup();
		
		// Asks the UDP server for a play against the AI (m_vs_ai = 1) and fills the enemy data
		// locally before going to the single-player ready step.
		NBPSelectAI pack = UdpNetworkManager.GetInstance().CreateBasePacket<NBPSelectAI>(PacketType.PACKET_VS_AI_PLAY_WAIT_REQ);
		pack.m_vs_ai = 1;
		UdpNetworkManager.GetInstance().SendPacket(pack);
		
		EnemyDataManager.GetInstance().IsAIChecking = false;
		EnemyDataManager.GetInstance().PCSetting();
		EnemyDataManager.GetInstance().Name = "AI";
		
		CallbackSingleReady();
	}
	
	void CallbackVSFriend()
	{
		CallbackCloseVSPopup();
		
		popupFriendMatchPanel.gameObject.SetActive(true);
		SetBtnTouchable(false);
	}
	
	void CallbackVSMulti()
	{
		CallbackCloseVSPopup();
		
		// Closes the VS popup and goes on to the network game start.
		CallbackNetworkStartGame();
	}
	
	void EndCoachCallback(int statusCode, string jsonString)
	{
		// On failure nothing is retried, because Update has already cleared
		// m_UpdateCoachRemainingTime before sending.
		if (statusCode != (int)Global.ErrorCode.OK) 
		{
			return;
		}
		
		// The expired coach is taken from the bought list first, so the rebuilt character UI and
		// inventory no longer show it.
		UserDataManager.GetInstance().RemoveBoughtChar(charSelectedItem);
		
		// The selection is cleared while the old tiles are still listed.
		CallbackClickedChar(1000);
		
		MakeInfoCharUI();
		
		// The equip slot is cleared before the equipped UI is redrawn, so the redraw shows no
		// character.
		UserDataManager.GetInstance().EquipThisChar(CharacterType.NONE);
		
		UpdateEquippedCharUI();
		
		// Old inventory tiles are removed only after the character UI is rebuilt, then the
		// inventory is created again.
		RemoveOldItemInventory();
		MakeInfoInventory();
	}

	void EndEmblemCallback(int statusCode, string jsonString)
	{
		if (statusCode != (int)Global.ErrorCode.OK) 
		{
			// The refused request is not sent again each frame: the flag stays set until the
			// emblem is shown again (UpdateCharInfoUI).
			mbEmblemEndAck = true;
			return;
		}
		
		// An emblem value of 0 stops the expiry check in Update, and the flag is cleared for the
		// next emblem.
		UserDataManager.GetInstance().Emblem = 0;
		
		UpdateCharInfoUI();
		mbEmblemEndAck = false;
	}	
	
	void Update()
	{
		// Each block runs the handler for one flag set by the RecvCallback methods and then clears
		// the flag, so each received packet is handled once, in the fixed order below within a
		// frame.
		if(mbWaitRoomIn)
		{
			WaitRoomInAck(null);
			mbWaitRoomIn = false;
		}
		// The join handler needs the stored packet, so it waits until both the flag and
		// mWaitRoomJoin are set.
		if(mbWaitRoomJoin && mWaitRoomJoin != null)
		{
			WaitRoomJoinAck(mWaitRoomJoin);		
			mWaitRoomJoin = null;
			mbWaitRoomJoin = false;
		}
		
		// receive event
		if(mbReadyUser)
		{
			GameReadyAck(null);
			mbReadyUser = false;
		}
		if(mbReadyPlayer)
		{
			GameReadyPlayerAck(null);
			mbReadyPlayer = false;
		}
		if(mbGameStart)
		{
			// The flag is cleared before GameStartAck because that handler loads another scene.
			mbGameStart = false;
			
			GameStartAck(null);
		}
		if(mbWaitRoomPlayerOutAck)
		{
			mbWaitRoomPlayerOutAck = false;
			WaitRoomPlayerOutAck(null);
		}			
		if(mbWaitRoomOutAck)
		{
			WaitRoomOutAck(null);
			mbWaitRoomOutAck = false;
		}
		if(mbVsAIPlayWaitAck)
		{
			VsAIPlayWaitAck(null);
			mbVsAIPlayWaitAck = false;
		}
		if(mbAliveAck)
		{
			AliveAck(null);
			mbAliveAck = false;
		}
		
		// After a resume flag is raised, the UDP binding is renewed, user data is fetched again,
		// the activity timestamp restarts, and a pending review request is carried out once.
		if( isApplicationPause )
		{
			isApplicationPause = false;
			
			NetworkBinding();
			
			// 최신 데이터로 갱신
			CallUpdateData();
			
			// 활동시간 Timestamp 초기화
			timeStampMgr.Init();
			
			if( isReview )
			{
				isReview = false;
				CallbackWriteReview();
			}
		}
		
		// 코치 계약 기간 - 서버에 요청은 한큐만
		if(m_UpdateCoachRemainingTime )
		{
			DateTime curTime = DateTime.Now;
			// Fires once the stored coach end time is earlier than the local clock.
			if( DateTime.Compare( m_EndCoachTime, curTime ) < 0 )
			{			
				JSONClass json = new JSONClass();
				json["SRID"] = UserDataManager.GetInstance().ClientID;
				json["type"] = "1";
				CharacterObject ch = UserDataManager.GetInstance().GetBoughtChar(charSelectedItem);
				CharacterType ct = ch.CharType;
				// The item index is 400 plus the character type plus one; a CharType of 0 gives
				// "401" and 3 gives "404".
				int idx = 400 + (int)ct + 1; // ct start 0
				json["index"] = idx.ToString();
				WebNetworkUtil.requestWithString("finishitem", json.ToString(), this, new WebNetworkUtil.webNetworkCallback(EndCoachCallback),mLoadingPanel);
				// Cleared right after sending so the finishitem request goes out only once per
				// contract.
				m_UpdateCoachRemainingTime = false;
			}
		}
		
		// 엠블럼 시간 체크 - 서버에 요청은 한큐만
		if(UserDataManager.GetInstance().Emblem > 0 && !mbEmblemEndAck )
		{
			DateTime emblemEndTime = UserDataManager.GetInstance().GetEmblemEndTime();
			// Only checked while an emblem is held and no end request is pending; mbEmblemEndAck
			// blocks resending every frame.
			if(DateTime.Compare(emblemEndTime, DateTime.Now) < 0)
			{
				JSONClass json = new JSONClass();
				json["SRID"] = UserDataManager.GetInstance().ClientID;
				json["type"] = "2";
				json["index"] = UserDataManager.GetInstance().Emblem.ToString();
				WebNetworkUtil.requestWithString("finishitem", json.ToString(), this, new WebNetworkUtil.webNetworkCallback(EndEmblemCallback),mLoadingPanel);

				mbEmblemEndAck = true;
			}
		}
	}
	
	void RecvCallbackGameReadyAck(object obj)
	{
		mbReadyUser = true;
	}
	void RecvCallbackGameReadyPlayerAck(object obj)
	{
		mbReadyPlayer = true;
	}
	void RecvCallbackGameStartAck(object obj)
	{
		// The room key is stored right away, if the packet has the expected type, before the start
		// flag is raised.
		NBPRecvGameStart pack = obj as NBPRecvGameStart;
		if(pack != null)
		{
			EnemyDataManager.GetInstance().RoomKey = pack.GetRoomKey();
		}
		mbGameStart = true;
	}
	
	void RecvCallbackWaitRoomInAck(object obj)
	{
		mbWaitRoomIn = true;
	}
	
	void RecvCallbackWaitRoomJoinAck(object obj)
	{
		mbWaitRoomJoin = true;
		// A direct cast, unlike the as used for the start packet, so a packet of another type
		// throws here.
		mWaitRoomJoin = (NBPRecvWaitRoomJoin)obj;
	}
	public void RecvCallbackWaitRoomOutAck(object obj)
	{
		mbWaitRoomOutAck = true;
	}

	public void RecvCallbackWaitRoomPlayerOutAck(object obj)
	{
		mbWaitRoomPlayerOutAck = true;
	}
	public void RecvCallbackVsAIPlayWaitAck(object obj)
	{
		mbVsAIPlayWaitAck = true;
	}
	/// <summary>
	/// Unlike the other receive callbacks this builds the popup at once instead of deferring to
	/// Update, then unbinds the UDP manager.
	/// </summary>
	public void RecvCallbackDisconnect(object obj)
	{
		GameObject eobj = UIUtil.MakePopup<PopupErrorMessage>(anchor.transform);
		PopupErrorMessage pop = eobj.GetComponent<PopupErrorMessage>();

		string msg = TextLoadManager.GetInstance().LocaleText("~NEEDERRORMESSAGE");
		// If the locale key has no text, the fixed word "disconnected" is shown.
		if(string.IsNullOrEmpty(msg)) msg = "disconnected"; 
		pop.Type(PopupErrorMessage.PopupType.CONFIRM);
		pop.SetObject(msg);
		
		UdpNetworkManager.GetInstance().Unbind();
	}
	
	public void RecvCallbackAliveAck(object obj)
	{
		mbAliveAck = true;
	}
	
	void GameReadyAck(NBPBaseRecv nbr)
	{
		// The user's ready button is locked in its pressed look until WaitRoomPlayerOutAck or
		// WaitRoomOutAck turns it back on.
		btnUserReady.isEnabled = false;
		btnUserReady.target.spriteName = btnUserReady.pressedSprite;
		btnUserReady.target.MakePixelPerfect();
	}
	
	void GameReadyPlayerAck(NBPBaseRecv nbr)
	{
		btnEnemyReady.target.spriteName = btnEnemyReady.pressedSprite;
		btnEnemyReady.target.MakePixelPerfect();
	}
	
	void GameStartAck(object obj)
	{
		// Cancels any pending Invoke, which includes the keep-alive send scheduled by AliveAck.
		if(IsInvoking()) CancelInvoke();
		
		// If the enemy left before the start, the name saved in preEnemyName by
		// WaitRoomPlayerOutAck is put back and the enemy switches to the AI.
		if(string.IsNullOrEmpty(EnemyDataManager.GetInstance().Name))
		{
			EnemyDataManager.GetInstance().Name = preEnemyName;
			EnemyDataManager.GetInstance().ChangeAI();
		}
		
		// play ball 소모
		ConsumeBall();
		
		AdmobManager.instance.HideBanner();
		Application.LoadLevel("loading_scene");
	}
		
	void WaitRoomJoinAck(NBPRecvWaitRoomJoin nrwrj)
	{
		// Shows the joined enemy's slot and ready button and hides the waiting animation.
		sprEnemyCharReady.gameObject.SetActive(true);
		btnEnemyReady.gameObject.SetActive(true);
		
		objAniReady.gameObject.SetActive(false);
		
		// enemy data setting
		EnemyDataManager.GetInstance().SetPacket(nrwrj, this);
		
		//auto ready
		if(nrwrj.m_flag == 1)
		{
			EnemyDataManager.GetInstance().IsAIChecking = false;
			EnemyDataManager.GetInstance().ChangeAI();
		}
	}
	
	void WaitRoomInAck(NBPBaseRecv nrwri)
	{
		// Entering the room starts the keep-alive cycle and the coroutine that checks for an AI
		// opponent.
		SendAlivePacket();
		StartCoroutine(RoutineAICheck());
	}
	
	void WaitRoomPlayerOutAck(NBPBaseRecv nbr)
	{
		EnemyDataManager.GetInstance().PCSetting();
		
		// The leaving enemy's name is saved before it is cleared, so GameStartAck can restore it
		// if the game still starts.
		preEnemyName = EnemyDataManager.GetInstance().Name;
		
		EnemyDataManager.GetInstance().Name = string.Empty;
		
		UpdateReadyEnemyUI();
		
		sprEnemyCharReady.gameObject.SetActive(false);
		btnEnemyReady.gameObject.SetActive(false);
		
		objAniReady.gameObject.SetActive(true);
		
		// Both ready buttons go back to their normal sprites, and the user's button is enabled
		// again.
		btnUserReady.isEnabled = true;
		btnUserReady.target.spriteName = btnUserReady.normalSprite;
		btnUserReady.target.MakePixelPerfect();
		
		btnEnemyReady.target.spriteName = btnEnemyReady.normalSprite;
		btnEnemyReady.target.MakePixelPerfect();
	}
	
	void WaitRoomOutAck(NBPBaseRecv nbr)
	{
		// Pending invokes, including the keep-alive resend, are cancelled on leaving the room.
		if(IsInvoking()) CancelInvoke();
		
		// The menu is only restored if the ready panel is still open; otherwise only the invokes
		// are cancelled.
		if(readyPanel.gameObject.activeSelf)
		{
			btnUserReady.isEnabled = true;
			btnUserReady.target.spriteName = btnUserReady.normalSprite;
			btnUserReady.target.MakePixelPerfect();
			
			UIUtil.SetAllActive(anchor, false);
			
			mainPanel.gameObject.SetActive(true);
			comPanel.gameObject.SetActive(true);
	
			SetBtnTouchable(true);
			
			PlayCharEyeCloseEffect();
		
			// With sound on, the ready-room sound object is destroyed and the main title loop is
			// started again.
			if( UserDataManager.GetInstance().GetIsSoundTurnOn() )
			{
				Destroy(GameObject.FindGameObjectWithTag("ReadySound"));
				audioMain = Util.PlaySoundLoop("Baseball_Main_Title_Sound_01");
			}
		}
	}
	
	void VsAIPlayWaitAck(NBPBaseRecv nbr)
	{
		SetBtnTouchable(false);
		UIUtil.MakePopup<PopupAIPlay>(anchor.transform);
	}
	
	void AliveAck(NBPBaseRecv nbr)
	{
		// Each alive ack schedules the next SendAlivePacket 30 seconds later, so the keep-alive
		// repeats while acks keep arriving.
		Invoke( "SendAlivePacket", 30f);
	}
		
	void CallKakaoRankData()
	{
		JSONClass kakaoObject = new JSONClass();
		kakaoObject["SRID"] = UserDataManager.GetInstance().ClientID;
		
		RankingResultData myData = WeakRankingLoadManager.GetInstance().RankMy;
		kakaoObject["page"] = "0";
		kakaoObject["type"] = "1";
		// _class is the league rank minus one, so rank 3 sends "2"; page 0 goes to
		// WeakMyRankCallback and page 1 to WeakRankCallback.
		kakaoObject["_class"] = (myData.LeagueRank -1).ToString();
		WebNetworkUtil.requestWithString("totalrank", kakaoObject.ToString(), this, new WebNetworkUtil.webNetworkCallback(WeakMyRankCallback),mLoadingPanel);
		// The same JSON object is reused and only page changes; the first request's text was
		// already produced by ToString.
		myData = WeakRankingLoadManager.GetInstance().RankMy;
		kakaoObject["page"] = "1";
		kakaoObject["type"] = "1";
		kakaoObject["_class"] = (myData.LeagueRank -1).ToString();
		WebNetworkUtil.requestWithString("totalrank", kakaoObject.ToString(), this, new WebNetworkUtil.webNetworkCallback(WeakRankCallback),mLoadingPanel);
	}
	
	void CallTotalRankData()
	{
		JSONClass jsonObject = new JSONClass();
		jsonObject["SRID"] = UserDataManager.GetInstance().ClientID;
		// Type "3" requests the total ranking: page 0 for the user's own rank, page 1 for the
		// list.
		jsonObject["page"] = "0";
		jsonObject["type"] = "3";
		WebNetworkUtil.requestWithString("totalrank", jsonObject.ToString(), this, new WebNetworkUtil.webNetworkCallback(TotalMyRankCallback), mLoadingPanel);
		jsonObject["page"] = "1";
		jsonObject["type"] = "3";
		WebNetworkUtil.requestWithString("totalrank", jsonObject.ToString(), this, new WebNetworkUtil.webNetworkCallback(TotalRankCallback), mLoadingPanel);
	}
	
	void CallUpdateData()
	{
		JSONClass jsonObject = new JSONClass();
		jsonObject["SRID"] = UserDataManager.GetInstance().ClientID;
		WebNetworkUtil.requestWithString("resultinfo", jsonObject.ToString(), this, new WebNetworkUtil.webNetworkCallback(UpdateCallback), mLoadingPanel);
	}

	void CallMessageData()
	{
		JSONClass jsonObject = new JSONClass();
		jsonObject["SRID"] = UserDataManager.GetInstance().ClientID;
		WebNetworkUtil.requestWithString("getmail", jsonObject.ToString(), this, new WebNetworkUtil.webNetworkCallback(MessageCallback), mLoadingPanel);
	}

	void WeakMyRankCallback(int statusCode, string jsonString)
	{
		if (statusCode != (int)Global.ErrorCode.OK) 
		{
			// The own-rank panel is redrawn even on failure, using whatever rank data is already
			// stored.
			UpdateMyWeakInfoUI();
			return;
		}
		
		WeakRankingLoadManager.GetInstance().SetMyRank (jsonString);
		UpdateMyWeakInfoUI();
	}
	
	void WeakRankCallback(int statusCode, string jsonString)
	{
		// A failed list request leaves the current ranking list as it is, with no popup.
		if (statusCode != (int)Global.ErrorCode.OK) 
		{
			return;
		}
		
		WeakRankingLoadManager.GetInstance().SetJsonString (jsonString);
		UpdateWeakRanking();
	}

	void TotalRankCallback(int statusCode, string jsonString)
	{
		if (statusCode != (int)Global.ErrorCode.OK) 
		{
			return;
		}
		
		TotalRankingLoadManager.GetInstance().SetJsonString (jsonString);
		UpdateTotalRanking();
	}
	
	void TotalMyRankCallback(int statusCode, string jsonString)
	{
		if (statusCode != (int)Global.ErrorCode.OK) 
		{
			UpdateMyTotalInfoUI();
			return;
		}
		
		TotalRankingLoadManager.GetInstance().SetMyRank (jsonString);
		UpdateMyTotalInfoUI();
	}

	void UpdateCallback(int statusCode, string jsonString)
	{
		if (statusCode != (int)Global.ErrorCode.OK) 
		{
			// A repeated error with the same code is ignored while a popup is showing, so repeated
			// refreshes do not stack error popups.
			if(UIUtil.IsShowPopup() && statusCode == m_OldtatusCode)
				return;
				
			UIUtil.RemovePopup();
			UIUtil.ErrorPopupBuilder (anchor.transform, "CallUpdateData", null, "UpdateCallback", statusCode, jsonString);
			
			m_OldtatusCode = statusCode;
			return;
		}

		// The code is stored on success too, so the next error always gets a popup.
		m_OldtatusCode = statusCode;
		UserDataManager.GetInstance().SetUpdateJsonString(jsonString);
		UpdateAllUI();
		UpdateReadyUserUI();
		
		// The purchase setup runs only on the first successful refresh.
		if(firstRun)
		{
			firstRun = false;

			if(ISingleton<GameSetting>.Instance.eCurAndroidIAP == GameSetting.E_ANDROID_IAP.ONSTORE )
			{
				// For the ONSTORE setting the loading panel is shown and earlier purchases are
				// queried; otherwise purchasing is set up with the cash catalog.
				mLoadingPanel.gameObject.SetActive(true);
				ISingleton<OneStore.Onestore_IapCallManager>.Instance.StartGetPurchased();
			}
			else
			{
				var catalog = ShopItemLoadManager.GetInstance().GetItemList(ShopItemType.CASH);
				List<string> ids = new List<string>();
				foreach(var item in catalog)
				{
					// Each product id is built by applying + to ShopCashVer and the item Index.
					ids.Add(VersionsDataManager.GetInstance().ShopCashVer + item.Index);
				}
				ISingleton<IAPManager>.Instance.InitializePurchasing(ids);
			}

		}
	}
	
	void MessageCallback(int statusCode, string jsonString)
	{
		if (statusCode != (int)Global.ErrorCode.OK) 
		{
			UIUtil.RemovePopup();
			UIUtil.ErrorPopupBuilder (anchor.transform, "CallMessageData", null, "MessageCallback", statusCode, jsonString);
			return;
		}
		
		MessageLoadManager.GetInstance().SetJsonString(jsonString);
		UpdateMessage ();
	}
	
	void MessageItemCallback(int statusCode, string jsonString)
	{
		if (statusCode != (int)Global.ErrorCode.OK) 
		{
			UIUtil.RemovePopup();
			UIUtil.ErrorPopupBuilder (anchor.transform, "CallbackAcceptItem", null, "MessageItemCallback", statusCode, jsonString);
			return;
		}
		// The mail key comes from the ValueObject on currentAcceptObj, which is the accept button
		// of the clicked row.
		string key = (string)currentAcceptObj.GetComponent<ValueObject>().ObjValue;
		MessageData data = MessageLoadManager.GetInstance().GetMessage(key);

		UserDataManager.GetInstance().SetSendMessageJsonString(jsonString, data.PresentType);
		
		PopupAcceptItem pop = UIUtil.MakePopup<PopupAcceptItem>(anchor.transform).GetComponent<PopupAcceptItem>();
		switch(data.PresentType)
		{
		case (int)MessageGiftType.GIFT_FAV_ITEM:
			break;
		case (int)MessageGiftType.GIFT_ITEM:
			// The item type is PresentValue % 100, so a value of 105 gives item type 5.
			string name = SpecialItemLoadManager.GetInstance().GetItemData((SpecialItemType)((data.PresentValue % 100))).GetName();
			string subString = string.Empty + data.PresentAmount;
			pop.SetText(name, subString);
			UpdateAllUI();
			
			RemoveOldItemInventory();
			MakeInfoInventory();
			break;
		case (int)MessageGiftType.GIFT_CHAR:
			// Character types start one lower, so a PresentValue of 101 gives character type 0.
			name = CharacterLoadManager.GetInstance().GetCharacterData((CharacterType)((data.PresentValue % 100) - 1)).GetName();
			pop.SetText(name);
			UpdateAllUI();
			MakeInfoCharUI();
			
			RemoveOldItemInventory();
			MakeInfoInventory();
			break;
		case (int)MessageGiftType.GIFT_CASH_5000:
			name = data.PresentAmount + " " + TextLoadManager.GetInstance().LocaleText( "~shop3000");
			pop.SetText(name);
			UpdateAllUI();
			break;
		case (int)MessageGiftType.GIFT_CASH_3000:
			name = data.PresentAmount + " " + TextLoadManager.GetInstance().LocaleText( "~shop2000");
			pop.SetText(name );
			UpdateAllUI();
			break;
		case (int)MessageGiftType.GIFT_CASH_1000:
			name = TextLoadManager.GetInstance().LocaleText("~shop1000") + "X" + data.PresentAmount;
			pop.SetText(name);
			UpdateAllUI();
			break;
		}
		
		// After the gift is shown, the mail is removed from the list and its row (the button's
		// parent) is destroyed at once, then the grid and scroll view are laid out again.
		MessageLoadManager.GetInstance().MessageList.Remove(data);
		DestroyImmediate(currentAcceptObj.transform.parent.gameObject);
		popupMessagePanel.Find ("Panel_Scroll_Message").GetComponent<UIGrid>().repositionNow = true;
		popupMessagePanel.Find ("Panel_Scroll_Message").GetComponent<UIScrollView>().ResetPosition();
		popupMessagePanel.Find ("Panel_Scroll_Message").GetComponent<UIPanel>().Refresh();
	}
	
	void MessageAllItemCallback(int statusCode, string jsonString) 
	{
		if (statusCode != (int)Global.ErrorCode.OK) 
		{
			UIUtil.RemovePopup();
			UIUtil.ErrorPopupBuilder (anchor.transform, "CallbackAcceptAllItem", null, "MessageItemCallback", statusCode, jsonString);
			return;
		}
		UserDataManager.GetInstance().SetSendAllMessageJsonString(jsonString);
		// All stored mail is dropped and every row destroyed; walking children from last to first
		// keeps the indexes valid while they are removed.
		MessageLoadManager.GetInstance().MessageList.Clear();
		UIScrollView parent = popupMessagePanel.Find ("Panel_Scroll_Message").GetComponent<UIScrollView>();
		for (int i = parent.transform.childCount - 1; i >= 0; --i) 
		{
			DestroyImmediate(parent.transform.GetChild(i).gameObject);
		}
		popupMessagePanel.Find ("Panel_Scroll_Message").GetComponent<UIGrid>().repositionNow = true;
		popupMessagePanel.Find ("Panel_Scroll_Message").GetComponent<UIScrollView>().ResetPosition();
		popupMessagePanel.Find ("Panel_Scroll_Message").GetComponent<UIPanel>().Refresh();
		// The mail count is reset locally and the character and inventory UI are rebuilt, since
		// any gift type may have been included.
		UserDataManager.GetInstance().MailCount = 0;
		UpdateAllUI();
		MakeInfoCharUI();
		
		RemoveOldItemInventory();
		MakeInfoInventory();
	}
	
	void GiftBallCheckCallback(int statusCode, string jsonString)
	{
		if (statusCode != (int)Global.ErrorCode.OK) 
		{
			// For a friend who has already been sent a ball, the button is hidden and the sent
			// marker is shown instead of an error popup.
			if((Global.ErrorCode)statusCode == Global.ErrorCode.FRIEND_ALREADY_SEND_ERROR)
			{
				currentAcceptObj.gameObject.SetActive(false);
				currentAcceptObj.transform.parent.Find("spr_sended_ball").gameObject.SetActive(true);
				
				string message = TextLoadManager.GetInstance().LocaleText("~giftballalarmfalse");
				MakePopup<PopupAlarm>(message);
			}
			else
			{
				UIUtil.RemovePopup();
				UIUtil.ErrorPopupBuilder (anchor.transform, "CallbackCheckGiftBallVoid", null, "GiftBallCheckCallback", statusCode, jsonString);
			}
			return;
		}
		// The ranking entry comes from the ValueObject on the clicked button; anything else is
		// ignored.
		RankingResultData data = currentAcceptObj.GetComponent<ValueObject>().ObjValue as RankingResultData;
		if(data != null)
		{
			JSONNode jsonNode = JSON.Parse(jsonString);
			JSONNode objectData = jsonNode["data"];
			
			string kakaoid = objectData["kakaoid"].Value;
			// The id from the response is decrypted, and an empty result means the target is not a
			// user, so the ball is sent straight away.
			kakaoid = Util.DecryptString(kakaoid);
			
			bool useMessage = objectData["message"].AsBool;
			if(string.IsNullOrEmpty(kakaoid) ) // non user
			{
				CallbackGiftBall();
			}
			else if (useMessage)
			{
				Dictionary<string, string> templateArgs = new Dictionary<string, string>();
				templateArgs.Add("tag1", "TEST");
			}
			else if(!useMessage)
			{
				// Without the message option the ball is sent directly.
				CallbackGiftBall();
			}
			else // 공통적인 문구의 알림을.
			{
				string message = TextLoadManager.GetInstance().LocaleText("~giftballnotuser");
				MakePopup<PopupAlarm>(message);
			}
		}
	}
	
	void KakaoSendLinkMessageComplete()
	{
		// The ball is sent whether the link message succeeds or fails.
		CallbackGiftBall();
	}

	void KakaoSendLinkMessageFailed(string statusCode, string message)
	{
		CallbackGiftBall();
	}
	
	void KakaoSendInviteLinkMessageComplete()
	{
		
	}

	void KakaoSendInviteLinkMessageFailed(string statusCode, string message)
	{
		// Int32.Parse throws if the status text is not a whole number; a code of 0 shows nothing.
		switch(Int32.Parse(statusCode))
		{
			case 0:
			break;
			
			case (int)Global.KakaoErrorCode.MESSAGE_SEND_LOCK_USER:
			case (int)Global.KakaoErrorCode.MESSAGE_SEND_RESTRICTED_USER:
				// For locked or restricted targets, and for those messaged within 24 hours, the
				// invite button is disabled as well as showing the alarm.
				MakePopup<PopupAlarm>(TextLoadManager.GetInstance().LocaleText("~popupinvitelock"));
				currentAcceptObj.GetComponent<UIImageButton>().isEnabled = false;
			break;
			
			case (int)Global.KakaoErrorCode.MESSAGE_SEND_WITHIN_24_HOURS_USER:
				MakePopup<PopupAlarm>(TextLoadManager.GetInstance().LocaleText("~popupinvitemoretime"));
				currentAcceptObj.GetComponent<UIImageButton>().isEnabled = false;
			break;
			
			case (int)Global.KakaoErrorCode.MESSAGE_SEND_OVER_MAX_USER:
				// Hitting the send limit only shows an alarm; the button stays enabled.
				MakePopup<PopupAlarm>(TextLoadManager.GetInstance().LocaleText("~popupinvitelimited"));
			break;
			
			default:
				string msg = TextLoadManager.GetInstance().LocaleText("~messageinvitefail"); // 보내기 실패 메시지. 다시 시도해
				MakePopup<PopupAlarm>(msg);
			break;
		}
	}
}
