/*
 * Holds one shared record of the current opponent: either a PC opponent with a random emblem and
 * director sprite, or a matched player whose profile arrives from a "playerinfo" web request.
 * SetPacket starts that request and EnemyInfoCallback fills the fields, switches the type to
 * WITH_PERSON and refreshes the menu. ChangeAI later turns a matched player back into a PC
 * opponent. During play, SelectNum collects the opponent's picks. A coroutine started by PlayMatch
 * forwards each new pick to GameManagerMaster. Once PhaseResult is set, it confirms the result
 * built by GetResultData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Only reachable through GetInstance, because the constructor is private; the instance is created
/// lazily on first call and kept for the process lifetime.
/// </summary>
public class EnemyDataManager {

	private static EnemyDataManager instance;

	private GameManagerMaster.GameType enemyType;

	private string characterName; // 대상의 이름
	private UserRecordData recordWeek; // 주간승률
	private CharacterType currentChar; // 대상의 감독 이름
	private int winStreak; // 연속 승리 횟수
	private bool first; // 선후공 결정
	private string thumnailUrl;
	private XLUUID uuid;



	private int[] nums; // 설정해야하는 숫자 값
	private bool phaseResult; // 숫자 선택이 완료되었을 경우의 결과
	private bool extraTime;
	private bool aiChecking;
	private string roomKey;
	// AI로 돌아가기위한 bool 값
	private bool aiChange;

	private int mAttackTime;
	private int mDefenceTime;
	private int mEmblem;

	/// <summary>
	/// Kept only while a playerinfo request is pending. A successful callback nulls it, and
	/// CallbackRemovePopup also nulls it, so later calls that need it depend on a new SetPacket.
	/// </summary>
	MainMenuManager mMainMenuManager;


	private List<int> selList; // 선택한 숫자
	/// <summary>
	/// Number of entries in selList; GetResultData reads the first selIdx entries.
	/// </summary>
	private int selIdx;
	/// <summary>
	/// How many picks have already been forwarded to the manager, so each pick is sent once per
	/// round.
	/// </summary>
	private int preSelIdx;
	private GameResultData result;
	private Coroutine selectNumRoutine; // the number pick PlayMatch started
	
	/// <summary>
	/// Starts with three -1 slots in nums and an empty pick list, then applies the PC defaults; the
	/// "AI" name is set only here, since PCSetting leaves the name alone.
	/// </summary>
	private EnemyDataManager() {
		nums = new int[] { -1, -1, -1 };
		
		selList = new List<int>(Util.NUM_COUNT);
		selIdx = 0;
		phaseResult = false;
		aiChecking = false;
		
		// PC 셋팅
		PCSetting ();
		characterName = "AI";
	}

	public static EnemyDataManager GetInstance() {
		if (instance == null) {
			instance = new EnemyDataManager();
		}

		return instance;
	}



	/// <summary>
	/// Resets opponent data to a PC match but leaves the pick list, nums and name unchanged.
	/// Random.Range with ints excludes the upper bound, so the emblem index is 1..14 (e.g. 7 gives
	/// "img_emblem07", 12 gives "img_emblem012"), and the director is CharacterType 0..11.
	/// </summary>
	public void PCSetting() {
		enemyType = GameManagerMaster.GameType.WITH_PC;
		recordWeek = new UserRecordData ();
		currentChar = CharacterType.NONE;
		mAttackTime = 0;
		mDefenceTime = 0;
		mEmblem = 0;
		thumnailUrl = string.Empty;
		uuid = null;

		first = false;
		winStreak = 0;
		aiChange = false;

		int emblemIdx = UnityEngine.Random.Range(1, 15);
		pcEmblemSpriteName = "img_emblem0" + emblemIdx.ToString();
		int directorIdx = UnityEngine.Random.Range(0, 12);
		pcDirectorSpriteName = CharacterLoadManager.GetInstance().GetCharacterData((CharacterType)directorIdx).GetBigImg();
	}


	// 대상의 이름
	public string Name {
		get{ return characterName; }
		set{ characterName = value; }
	}

	// 주간 승리횟수
	public int WinCnt {
		get { return recordWeek.GetWinCnt(); }
	}
	
	// 주간 패배횟수
	public int LoseCnt {
		get { return recordWeek.GetLoseCnt(); }
	}
	
	// 주간 무승부
	public int DrawCnt {
		get { return recordWeek.GetDrawCnt(); }
	}
	
	// 대상의 감독이름
	public CharacterType EnemyChar {
		get{ return currentChar; }
	}

	// 연속승리 횟수
	public int WinStreak {
		// Caps the displayed streak, e.g. 1500 becomes 999.
		get{ return winStreak > 999 ? 999 : winStreak; }
	}
	
	// 대상타입
	public GameManagerMaster.GameType EnemyType {
		get { return enemyType; }
	}


	public XLUUID UUID {
		get{return uuid;}
	}

	public bool PhaseResult {
		get { return phaseResult; }
		set { phaseResult = value; }
	}






	// 적 데이터를 세팅하기위한 함수
	public void SetPacket(RUDP.NBPRecvWaitRoomJoin packet, MainMenuManager manager) {

		mMainMenuManager = manager;

		// 대상의 고유키값
		uuid = packet.m_player_id;

		SimpleJSON.JSONClass jo = new SimpleJSON.JSONClass ();
		jo ["SRID"] = packet.m_player_id.ToString ();
		// The reply is handled asynchronously by EnemyInfoCallback; the manager passed here is the
		// one it updates.
		WebNetworkUtil.requestWithString("playerinfo", jo.ToString(), mMainMenuManager, EnemyInfoCallback);

	}

	private void EnemyInfoCallback(int statusCode, string jsonString) {
		
		// On failure mMainMenuManager is kept, so the popup's callbacks can still reach it or
		// retry.
		if(statusCode != 0) {
			UIUtil.RemovePopup();
			PopupErrorMessage popup = UIUtil.MakePopup<PopupErrorMessage>(mMainMenuManager.anchor.transform).GetComponent<PopupErrorMessage> ();
			
			UIUtil.ErrorPopupProcess(popup, "EnemyInfoCallback", statusCode, jsonString);
			
			return;
		}
		
		SimpleJSON.JSONNode jo = SimpleJSON.JSONNode.Parse (jsonString);
		SimpleJSON.JSONNode data = jo["data"];
		
		
		characterName = data["name"];
		recordWeek.SetWinCnt (data ["win_cnt"].AsInt);
		recordWeek.SetLoseCnt(data["lose_cnt"].AsInt);
		recordWeek.SetDrawCnt(data["draw_cnt"].AsInt);
		// The server index is one-based with 0 meaning no director, e.g. 3 maps to CharacterType 2
		// and loads its attack and defence times.
		int index = data["manager_index"].AsInt;
		if(index != 0) {
			currentChar = (CharacterType)(index - 1);
			CharacterData character = CharacterLoadManager.GetInstance().GetCharacterData(currentChar);
			mAttackTime = character.AttackTime;
			mDefenceTime = character.DefenceTime;
		} else {
			currentChar = CharacterType.NONE;
			mAttackTime = 0;
			mDefenceTime = 0;
		}
		winStreak = data["winning_streak"].AsInt; // 연속 승리 횟수
		
		enemyType = GameManagerMaster.GameType.WITH_PERSON;
		aiChange = false;
		
		thumnailUrl = Util.DecryptString(data["thum_nail"], 2);
		
		mMainMenuManager.UpdateReadyEnemyUI ();
		mMainMenuManager = null;

	}


	public void CallbackRemovePopup() {
		if(mMainMenuManager != null) {
			mMainMenuManager.CallbackRemovePopup();
			mMainMenuManager = null;
		}
	}
	
	/// <summary>
	/// Resends the same playerinfo request for the stored uuid after a failed callback.
	/// </summary>
	public void CallbackErrorYes() {
		mMainMenuManager.CallbackRemovePopup();
		
		SimpleJSON.JSONClass jo = new SimpleJSON.JSONClass ();
		jo ["SRID"] = uuid.ToString ();
		WebNetworkUtil.requestWithString("playerinfo", jo.ToString(), mMainMenuManager, EnemyInfoCallback);
		
	}
	
	
	
	
	/// <summary>
	/// Marks a fallback to AI after user matching, so IsPC becomes true while OnlyPC stays false.
	/// </summary>
	public void ChangeAI() {
		aiChange = true;
		enemyType = GameManagerMaster.GameType.WITH_PC;
	}


	
	public bool AIChange {
		get { return aiChange; }
	}
	
	
	
	
	
	// PC 대전인지 확인
	public bool IsPC {
		get { return enemyType == GameManagerMaster.GameType.WITH_PC; }
	}
	
	// AI Change 가 true일 경우 유저매칭에서 실패하여 AI로 전환되는 경우를 제외
	public bool OnlyPC {
		get { return IsPC && !aiChange; }
	}
	
	// 유저 매칭
	public bool IsPerson {
		get { return enemyType == GameManagerMaster.GameType.WITH_PERSON; }
	}
	
	// 선후공
	public bool First {
		get { 
			// PC인 경우 선후공 랜덤으로
			if(IsPC) {
				System.Random random = new System.Random();
				return random.Next(0, 2) == 0;
			}
			return first; 
		}
		set { first = value; }
	}
	
	
	
	
	// 숫자 배열
	public int[] Nums {
		get { return nums; }
		set { nums = value; }
	}
	
	
	/// <summary>
	/// Replaces nums with an array the same length as the packet bytes, each byte widened to an
	/// int.
	/// </summary>
	public void SetNums(byte[] bytes) {
		nums = new int[bytes.Length];
		for (int i = 0; i < bytes.Length; i++) {
			nums [i] = bytes [i];
		}
	}
	
	
	/// <summary>
	/// 선택된 숫자판별
	/// </summary>
	public void SelectNum(int selnum) {
		
		// 카운팅한느것은 '숨김'을 말하는 것이니 -1로 세팅해준다.
		if(selnum > 10) {
			// Every value above 10 collapses to -1, so the duplicate check below records -1 at
			// most once per round.
			selnum = -1;
		}
		
		// Duplicates are ignored, so selIdx counts distinct picks only.
		if(selList.Contains(selnum) == false) {
			selList.Add(selnum);
			++selIdx;
		}
	}
	
	
	/// <summary>
	/// 숫자 선택 초기화
	/// </summary>
	public void RemoveSelectNum() {
		// Also clears the cached result, so the next GetResultData builds a fresh one.
		selList.Clear();
		selIdx = 0;
		preSelIdx = 0;
		
		result = null;
	}
	
	
	
	// 결과값 설정
	public void ResultData(GameResultData data) {
		result = data;
	}
	
	// 결과값 전송
	public GameResultData GetResultData() {
		
		// The result is cached: it is built once from the picks and reused until ResultData or
		// RemoveSelectNum replaces it. With NUM_COUNT of 3 and picks [4, 7], the entries are 4, 7,
		// -1.
		if(result == null) {
			result = new GameResultData(GameResultData.ResultType.ENEMY_RESULT);
			
			for(int i = 0; i < Util.NUM_COUNT; ++i) {
				GameNumResult gamenumresult = new GameNumResult();
				
				if(i < selIdx) {
					gamenumresult.SetNum(selList[i]);
				} else {
					// 3개의 숫자 선택 패킷을 보내야하니 선택하지 못한 갯수만큼 -1시간 패킷을 보내준다.
					gamenumresult.SetNum(-1);
				}
					
				// 결과 쓰리볼
				gamenumresult.SetNumType(NumResultType.NONE);
				
				result.AddNumResult( gamenumresult );
			}
			
			// 결과 값 세팅
			result.SetResult(0, 0, 3);
		}
		
		return result;
	}
	
	
	/// <summary>
	/// 적 AI가 숫자선택 시간 초과
	/// </summary>
	public void EnemyUsedAllTime(GameManagerMaster manager) {

		// 숫자 결과값 패킷을 받았을시는 끝낸다
		if(UdpNetworkManager.GetInstance().LastRecvPacketType != PacketType.PACKET_PLAY_NUMBER_SELECT_ACK &&
		   UdpNetworkManager.GetInstance().LastRecvPacketType != PacketType.PACKET_GAME_OVER_ACK)  
		{
			// Sent repeatedly at one-second intervals by LoopSendPacket. It is skipped when the
			// last packet received was the number-select or game-over acknowledgement, meaning the
			// opponent's result already arrived.
			RUDP.NBPBase p = UdpNetworkManager.GetInstance().CreateBasePacket<RUDP.NBPDefenceLimitTimeReq>(PacketType.PACKET_DEFENCE_LIMIT_TIME_REQ);
			UdpNetworkManager.GetInstance().LoopSendPacket<RUDP.NBPBase>(manager, p, 1.0f, manager.mgrSel.mPanel.transform.parent, manager.mgrSel.ChangeAIEnemyUsedAllTime);
		}
		
	}
	
	IEnumerator RoutineEnemyUsedAllTime(GameManagerMaster manager) {
		
		bool usedAllTime = true;
		
		// Polls up to 20 times, one second apart, sending the inning number each time and stopping
		// early once the selection manager reports a chosen number.
		for(int i = 0; i < 20; ++i) {
			
			RUDP.NBPPlayEndDelayTime packet = UdpNetworkManager.GetInstance().CreateBasePacket<RUDP.NBPPlayEndDelayTime>(PacketType.PACKET_PLAY_END_DELAY_TIME_REQ);
			packet.m_inning = (byte)manager.GetGameCount();
			
			UdpNetworkManager.GetInstance().SendPacket<RUDP.NBPPlayEndDelayTime> (packet);
			
			yield return new WaitForSeconds(1.0f);
			
			if(manager.mgrSel.IsNumberSelected) {
				usedAllTime = false;
				break;
			}
		}
		
		
		// Reached only after all 20 tries pass without a selection; the popup names the Yes/No
		// handlers below as strings.
		if(usedAllTime) {
			// 통신 오류일 경우 팝업
			PopupErrorMessage popup =  UIUtil.MakePopup<PopupErrorMessage>(manager.mgrCom.mPanel.transform.parent).GetComponent<PopupErrorMessage>();
			popup.SetObject( TextLoadManager.GetInstance().LocaleText("~popupnetworkerror") );
			popup.YesFunctionName = "CallbackEnemyUsedAllTimeYes";
			popup.NoFunctionName = "CallbackEnemyUsedAllTimeNo";
		}
	}
	
	
	private void CallbackEnemyUsedAllTimeNo() {
		UIUtil.RemovePopup();
		Application.LoadLevel("login_scene");
	}
	
	private void CallbackEnemyUsedAllTimeYes() {
		UIUtil.RemovePopup();
		
		// Looks up the game manager by the "GM" tag, because this object holds no reference to it.
		GameManagerMaster gm = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManagerMaster>();
		if(gm != null) {
			gm.CallbackPCUsedAllTime();
		}
	}
	
	
	
	/// <summary>
	/// 플레이액션 설정시 체크 코루틴 멈춤
	/// </summary>
	public void StopPlayAction(GameManagerMaster manager) {
		// PlayMatch starts the routine from its iterator, so it is stopped by its handle.
		if(selectNumRoutine != null)
			manager.StopCoroutine(selectNumRoutine);
	}
	
	/// <summary>
	/// 숨바꼭질 시작
	/// </summary>
	public void PlayMatch(GameManagerMaster manager) {
		// The handle belongs to this manager, so StopPlayAction must be given the same manager to
		// stop it.
		selectNumRoutine = manager.StartCoroutine(StartSelectNumCountTime(manager));
	}
	
	
	
	/// <summary>
	/// 상대방 숫자 선택 및 리턴 처리
	/// </summary>
	IEnumerator StartSelectNumCountTime(GameManagerMaster manager) {
		
		float time = 0.0f;
		
		while(true) {
			time += UnityEngine.Time.deltaTime;
			
			// 숫자 선택
			for(int i = preSelIdx; i < selIdx; ++i) {
				if(manager != null)
					manager.EnemySelectNum( i );
			}
			preSelIdx = selIdx;
			
			// PhaseResult is cleared before confirming, so a single set produces one confirmation;
			// the loop then ends.
			if(manager != null && PhaseResult) {
				
				PhaseResult = false;
				manager.ConfirmNums(GetResultData());

				break;
			}
			
			// Checks twice a second; picks and the phase result are set from outside and noticed
			// on the next tick.
			yield return new WaitForSeconds(0.5f);
		}
		
		yield break;
	}
	
	
	public bool IsExtraTime {
		get{ return extraTime; }
		set{ extraTime = value; }
	}


	public bool IsAIChecking {
		get{ return aiChecking; }
		set{ aiChecking = value; }
	}


	public string RoomKey {
		get{ return roomKey; }
		set {roomKey = value; }
	}



	public string ImageURL {
		get{ return thumnailUrl; }
	}


	public int AttackTime {
		get{ return mAttackTime; }
	}

	public int DefenceTime {
		get{ return mDefenceTime; }
	}

	public int Emblem {
		get{ return mEmblem; }
		set{ mEmblem = value; }
	}
	
	[NonSerialized]
	private string pcEmblemSpriteName = string.Empty;
	public string PCEmblemSpriteName {
		get{ return pcEmblemSpriteName; }
	}


	[NonSerialized]
	private string pcDirectorSpriteName = string.Empty;
	public string PCDirectorSpriteName {
		get{ return pcDirectorSpriteName; }
	}
}
