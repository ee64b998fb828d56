/*
 * Runs a two-sided number-guessing match as a phase machine: each PlayMatchNextPhase call moves
 * MatchProcessType forward one step and raises the matching GamePlayDelegate event, which the
 * sibling manager components on the same GameObject handle. Both secret number sets are kept here.
 * Each guess is scored into homeruns, hits and outs, and stored per turn in a player list and an
 * enemy list. The turn and inning counters, mission bonus coins and game-over state are tracked
 * alongside. The opponent is either a local PCEnemy object or a networked opponent reached through
 * EnemyDataManager. Awake must finish wiring components and events before Start advances the first
 * phase.
 */
using UnityEngine;
using System.Collections; 
using System.Collections.Generic;

public class GameManagerMaster : MonoBehaviour
{
	/** CamPosNum Setting */
	public Vector3 camPosNumSelect = new Vector3(0f, -2f, 0.5f);
	public Vector3 camRotationNumSelect = new Vector3(0f, 0f, 0f);
	public Vector3 camPosSideSelect = new Vector3(-3f, 0f, 1f);
	public Vector3 camRotationSideSelect = new Vector3(0f, 90f, 0f);
	public Vector3 camPosMission = new Vector3(-15f, -2f, 0f);
	public Vector3 camRotationMission = new Vector3(0f, 90f, 0f);
	
	/** Dictionary */
	Dictionary<string, bool> insertAniStatusDic;

	/** List */
	List<GameResultData> playerResultList;
	/// <summary>
	/// Each list holds one GameResultData per turn of that side, indexed by mGameCount. SetResult
	/// appends to these lists, and GetResultData can append an empty placeholder.
	/// </summary>
	List<GameResultData> enemyResultList;

	/** Instance */
	[HideInInspector]
	public GameManagerCom mgrCom;
	[HideInInspector]
	public GameManagerSelect mgrSel;
	[HideInInspector]
	public GameManagerSideSelect mgrSide;
	[HideInInspector]
	public GameManagerNotification mgrNoti;
	[HideInInspector]
	public GameManagerGameFinish mgrFin;
	[HideInInspector]
	public GameManagerAni mgrAni;

	/** Single variable*/
	bool isUserDefence;
	/// <summary>
	/// Set true in SideTransition. StopPCAllAction only stops the opponent while this is true.
	/// </summary>
	bool isMatching;
	/** Mission */
	bool isMissionCompleted;
	/// <summary>
	/// The three enemy pattern flags are latched true by SetResult when an enemy result shows that
	/// pattern.
	/// </summary>
	bool isEnemy3Hit;
	bool isEnemy1Hr2Hit;
	bool isEnemy3Hr;

	/// <summary>
	/// ShowResult raises this once per finished half-turn. ChangeSide resets it to 0 and advances
	/// mGameCount once it reaches 2, meaning both sides have played.
	/// </summary>
	int mSection;
	/// <summary>
	/// Index of the current round into both result lists. CheckIsGameOver and the mission deadlines
	/// compare against it.
	/// </summary>
	int mGameCount;
	int mBonusCoin;

	int[] userNum;
	int[] enemyNum;
	int[] missionOneHitEnemyNums;
	int[] missionOneHrEnemyNums;

	/// <summary>
	/// Counts enemy picks in the current half-turn. ChangeSide resets it to 0.
	/// </summary>
	int currentEnemySelectedNumCnt;

	/// <summary>
	/// Only created by MakePCEnemy, so it stays null in network games unless ChangeAIPCEnemy runs.
	/// </summary>
	PCEnemy pc;
	
	MatchProcessType mMatchType;
	public MatchProcessType CurrentMatchType { get { return mMatchType; } }

	GamePlayDelegate delegateGamePlay;

	MissionBonusData mMissionData;

	/// <summary>
	/// mIsGameOver is supplied from outside through SetGameOver, and only network games read it.
	/// The GameOver coroutine polls and consumes notifyGameOver.
	/// </summary>
	bool mIsGameOver;
	bool notifyGameOver;

	/// <summary>
	/// NotifyGiveUp only ends the game on the second call. This holds the count of the first call.
	/// </summary>
	int giveupCount;

	int mResultCoin;
	public int ResultCoin
	{
		set
		{
			mResultCoin = value;
		}

		get
		{
			return mResultCoin;
		}
	}

	int mResultRP;
	public int ResultRP
	{
		set
		{
			mResultRP = value;
		}

		get
		{
			return mResultRP;
		}
	}

	int mResultCoinBuf;
	public int ResultCoinBuf
	{
		set
		{
			mResultCoinBuf = value;
		}

		get
		{
			return mResultCoinBuf;
		}
	}

	int mResultRPBuf;
	public int ResultRPBuf
	{
		set
		{
			mResultRPBuf = value;
		}
		get
		{
			return mResultRPBuf;
		}
	}

	float pauseTime;

	/// <summary>
	/// The order matters here. The components must be fetched before SetEvent subscribes their
	/// callbacks, and Init must allocate the arrays and lists before anything can set numbers.
	/// </summary>
	void Awake()
	{
		delegateGamePlay = new GamePlayDelegate();

		UserDataManager.Load();

		mgrCom = this.gameObject.GetComponent<GameManagerCom>();
		mgrSel = this.gameObject.GetComponent<GameManagerSelect>();
		mgrSide = this.gameObject.GetComponent<GameManagerSideSelect>();
		mgrNoti = this.gameObject.GetComponent<GameManagerNotification>();
		mgrAni = this.gameObject.GetComponent<GameManagerAni>();
		mgrFin = this.gameObject.GetComponent<GameManagerGameFinish>();

		Init();

		// A local AI opponent is only created when the enemy data says the match is PC-only.
		if (EnemyDataManager.GetInstance().OnlyPC)
		{
			MakePCEnemy();	
		}

		SetEvent();

		ResultCoin = 0;
		ResultRP = 0;
		ResultCoinBuf = 0;
		ResultRPBuf = 0;
	}

	/// <summary>
	/// Runs as a coroutine. When data is loaded, it first advances from NONE to GAME_START. Touch
	/// is then disabled for one frame by yielding, and re-enabled afterwards.
	/// </summary>
	IEnumerator Start()
	{
		if (Util.hasDataLoaded)
		{
			PlayMatchNextPhase();
		}

		delegateGamePlay.CallbackSetIsTouchable(false);
		yield return 1;
		delegateGamePlay.CallbackSetIsTouchable(true);
	}

	public void SetTouchable(bool touchable)
	{
		delegateGamePlay.CallbackSetIsTouchable(touchable);
	}

	/// <summary>
	/// mgrCom subscribes to every event. Each event also reaches the one or more managers that
	/// handle that phase.
	/// </summary>
	void SetEvent()
	{
		delegateGamePlay.GameStartAniEvent += mgrCom.CallbackGameStartAni;
		delegateGamePlay.GameStartAniEvent += mgrAni.CallbackGameStartAni;
		delegateGamePlay.SelectFirstNumEvent += mgrCom.CallbackSelectFirstNum;
		delegateGamePlay.SelectFirstNumEvent += mgrSel.CallbackSelectFirstNum;
		delegateGamePlay.SelectSideEvent += mgrCom.CallBackSelectSide;
		delegateGamePlay.SelectSideEvent += mgrSide.CallBackSelectSide;
		delegateGamePlay.ShowMissionEvent += mgrCom.CallbackShowMission;
		delegateGamePlay.ShowMissionEvent += mgrNoti.CallbackShowMission;
		delegateGamePlay.SideTransitionEvent += mgrCom.CallbackSideTransition;
		delegateGamePlay.SideTransitionEvent += mgrSel.CallbackSideTransition;
		delegateGamePlay.SideTransitionEvent += mgrAni.CallbackSideTransition;
		delegateGamePlay.SideTransitionEvent += mgrNoti.CallbackSideTransition;
		delegateGamePlay.PlayMatchEvent += mgrCom.CallbackPlayMatch;
		delegateGamePlay.PlayMatchEvent += mgrSel.CallbackPlayMatch;
		delegateGamePlay.PlayMatchEvent += mgrAni.CallbackPlayMatch;
		delegateGamePlay.PlayResultAniEvent += mgrCom.CallbackPlayResultAni;
		delegateGamePlay.PlayResultAniEvent += mgrAni.CallbackPlayResultAni;
		delegateGamePlay.ShowResultEvent += mgrCom.CallbackShowResult;
		delegateGamePlay.ShowResultEvent += mgrNoti.CallbackShowResult;
		delegateGamePlay.GameOverEvent += mgrCom.CallbackGameOver;
		delegateGamePlay.GameOverEvent += mgrFin.CallbackGameOver;
		delegateGamePlay.ExtraPlayEvent += mgrCom.CallbackExtraPlay;
		delegateGamePlay.ExtraPlayEvent += mgrFin.CallbackExtraPlay;
		delegateGamePlay.SetIsTouchableEvent += mgrCom.CallbackSetIsTouchable;
		delegateGamePlay.SetIsTouchableEvent += mgrSel.CallbackSetIsTouchable;
	}

	/// <summary>
	/// Resets the phase to NONE, the counters to zero and the lists to empty. The number arrays are
	/// created at Util.NUM_COUNT length and start zero-filled.
	/// </summary>
	void Init()
	{
		mMatchType = MatchProcessType.NONE;

		playerResultList = new List<GameResultData>();
		enemyResultList = new List<GameResultData>();

		userNum = new int[Util.NUM_COUNT];
		enemyNum = new int[Util.NUM_COUNT];
		missionOneHitEnemyNums = new int[Util.NUM_COUNT];
		missionOneHrEnemyNums = new int[Util.NUM_COUNT];

		isUserDefence = false;
		isMatching = false;

		mSection = 0;
		mGameCount = 0;
		currentEnemySelectedNumCnt = 0;
		mBonusCoin = 0;

		insertAniStatusDic = new Dictionary<string, bool>();
		for (int i = 0; i < Util.insterAniStatusType.Length; ++i)
		{
			insertAniStatusDic.Add(Util.insterAniStatusType[i], false);
		}
		
		isMissionCompleted = false;
	}

	/// <summary>
	/// Each call creates a new "PCEnemy" GameObject and points pc at it. The AI gets a
	/// back-reference to this manager.
	/// </summary>
	void MakePCEnemy()
	{
		GameObject go = new GameObject("PCEnemy");
		go.AddComponent<PCEnemy>();
		pc = go.GetComponent<PCEnemy>();
		pc.SetManagerMaster(this);
	}

	/// <summary>
	/// Switches to a local AI opponent. The AI gets the numbers held by EnemyDataManager, and those
	/// numbers are copied into the enemy arrays.
	/// </summary>
	public void ChangeAIPCEnemy()
	{
		MakePCEnemy();
		pc.SetNums(EnemyDataManager.GetInstance().Nums);
		SetEnemyNum(pc.GetNums());
	}

	void PlayResultAni()
	{
		delegateGamePlay.CallbackPlayResultAni();
	}

	/// <summary>
	/// Sets the phase to SHOW_MISSION, so the next PlayMatchNextPhase (+1) lands on
	/// SIDE_TRANSITION. Each half-turn therefore repeats SIDE_TRANSITION, PLAY_MATCH, RESULT_ANI,
	/// SHOW_RESULT without showing the mission again.
	/// </summary>
	void ShowResult()
	{
		mSection++;
		mMatchType = MatchProcessType.SHOW_MISSION;
		delegateGamePlay.CallbackShowResult();
	}
	
	/// <summary>
	/// Any nonzero byte counts as game over, for example 0 gives false and 1 or 255 give true.
	/// </summary>
	public void SetGameOver(byte value)
	{
		mIsGameOver  = value > 0;
	}
	
	public void CallbackGameOver()
	{
		StartCoroutine(GameOver());
	}

	public void NotifyGameOver()
	{
		notifyGameOver = true;
	}
	
	/// <summary>
	/// The first call only counts. The second call resets the counter and ends the game with the
	/// given type. For example: call 1 gives giveupCount 1, call 2 runs GameOver(type).
	/// </summary>
	public void NotifyGiveUp(GameOverType type)
	{
		if (giveupCount > 0)
		{
			giveupCount = 0;
			GameOver(type);
		}
		else
		{
			giveupCount++;
		}
	}
	
	/// <summary>
	/// Checks every 0.5 s, for up to about 5 s, whether NotifyGameOver has fired. If it has, the
	/// flag is consumed and the notification manager is told. If the time runs out, the coroutine
	/// simply ends.
	/// </summary>
	IEnumerator GameOver()
	{
		float currentTime = Time.time;
		while (true)
		{
			if (Time.time - currentTime > 5f)
			{
				break;
			}
			
			if (notifyGameOver)
			{
				notifyGameOver = false;
				mgrNoti.CallbackGameOver();
				break;
			}
			
			yield return new WaitForSeconds(0.5f); 
		}
	}
	
	/// <summary>
	/// In PC games the match ends when either side's result for this round has 3 homeruns, or when
	/// mGameCount is 8 or 14. Both lists must already hold an entry at mGameCount. Network games
	/// use the flag set through SetGameOver.
	/// </summary>
	public bool CheckIsGameOver()
	{
		if (EnemyDataManager.GetInstance().IsPC)
		{
			if (playerResultList[mGameCount].GetTotalHr() == 3 || enemyResultList[mGameCount].GetTotalHr() == 3 
				|| mGameCount == 8 || mGameCount == 14)
			{
				return true;
			}

			return false;
		}
		else
		{
			return mIsGameOver;
		}
	}

	public void CallbackFinishExtraPlayCountTime()
	{
		mgrCom.CallbackFinishExtraPlayCountTime();
		if (EnemyDataManager.GetInstance().IsPC)
		{
			pc.CallbackLogicItemInit();
		}
	}

	public bool IsEnemy3Hit()
	{
		return isEnemy3Hit;
	}

	public bool IsEnemy3Hr()
	{
		return isEnemy3Hr;
	}

	public bool IsEnemy1Hr2Hit()
	{
		return isEnemy1Hr2Hit;
	}
	
	public int GetGameSection()
	{
		return mSection;
	}
	
	public bool IsMissionCompleted()
	{
		return isMissionCompleted;
	}

	public MissionBonusData GetMissionData()
	{
		return mMissionData;
	}

	public void SetIsUserDefence(bool isDef)
	{
		isUserDefence = isDef;
	}

	/// <summary>
	/// Flips attack and defence for the next half-turn. For example, after two ShowResult calls
	/// mSection is 2, so it returns to 0 and mGameCount goes from 0 to 1.
	/// </summary>
	public void ChangeSide()
	{
		isUserDefence = !isUserDefence;

		if (mSection == 2)
		{
			mSection = 0;
			mGameCount++;
		}

		currentEnemySelectedNumCnt = 0;
	}

	public bool IsUserDefence()
	{
		return isUserDefence;
	}

	public Dictionary<string, bool> GetInsertAniStatusDic()
	{
		return insertAniStatusDic;
	}

	/// <summary>
	/// Copies Util.NUM_COUNT values, so num must be at least that long. Later changes to num do not
	/// affect userNum.
	/// </summary>
	public void SetUserNum(int[] num)
	{
		for (int i = 0, length = userNum.Length; i < length; ++i)
		{
			userNum[i] = num[i];
		}
	}

	/// <summary>
	/// In PC-only games the defence card is shown with a sound. The pick counter increases in every
	/// mode.
	/// </summary>
	public void EnemySelectNum(int idx)
	{
		if (EnemyDataManager.GetInstance().OnlyPC)
		{
			Util.PlaySoundOneShot("sound_attack_card_drop_006");
			mgrSel.CallBackShowDefCard(idx);
		}

		currentEnemySelectedNumCnt++;
	}
	
	public int GetCurrentEnemySelectedNumCnt()
	{
		return currentEnemySelectedNumCnt;
	}

	public int[] GetUserNum()
	{
		return userNum;
	}


	/// <summary>
	/// The same numbers are also copied into the two mission arrays.
	/// </summary>
	public void SetEnemyNum(int[] num)
	{
		for (int i = 0, length = enemyNum.Length; i < length; ++i)
		{
			enemyNum[i] = num[i];
			missionOneHitEnemyNums[i] = num[i];
			missionOneHrEnemyNums[i] = num[i];
		}
	}

	//결과 3개 리턴함
	public GameResultData GetResult(int[] nums)
	{
		// Scores a guess against the defender's numbers: userNum when the user defends, otherwise
		// enemyNum. The same value at the same index is HR, the same value at another index is
		// HIT, and no match is OUT. A -1 slot is NONE and is not counted as an out. For example,
		// secret {1,2,3} and guess {3,2,7} give one HR for 2, one HIT for 3 and OUT for 7, so outs
		// = 3-1-1 = 1.
		int hrCnt = 0;
		int hitCnt = 0;
		int outCnt = Util.NUM_COUNT;
		int[] compareNum;
		GameResultData.ResultType type;

		if (isUserDefence)
		{
			type = GameResultData.ResultType.ENEMY_RESULT;
			compareNum = userNum;
		}
		else
		{
			compareNum = enemyNum;
			type = GameResultData.ResultType.PLAYER_RESULT;
		}
		
		GameResultData resultData = new GameResultData(type);
		
		for (int i = 0; i < Util.NUM_COUNT; ++i)
		{
			GameNumResult data = new GameNumResult();
			data.SetNum(nums[i]);
			if (nums[i] == -1)
			{
				data.SetNumType(NumResultType.NONE);
				outCnt--;
			}
			else
			{
				for (int j = 0; j < Util.NUM_COUNT; ++j)
				{
					if (nums[i] == compareNum[j])
					{
						if (i == j)
						{
							data.SetNumType(NumResultType.HR);
							hrCnt++;
						}
						else
						{
							data.SetNumType(NumResultType.HIT);
							hitCnt++;
						}
						break;
					}
					else
					{
						// A mismatch marks OUT on every pass. A later match overwrites it and
						// breaks, so OUT only stands when no position matches.
						data.SetNumType(NumResultType.OUT);
					}
				}
			}

			resultData.AddNumResult(data);
		}

		outCnt = outCnt - hrCnt - hitCnt;
		resultData.SetResult(hrCnt, hitCnt, outCnt);

		return resultData;
	}

	public GameType GetGameType()
	{
		return EnemyDataManager.GetInstance().EnemyType;
	}
	
	public int GetGameCount()
	{
		return mGameCount;
	}

	void GameStartAni()
	{
		delegateGamePlay.CallbackGameStartAni();
	}

	/// <summary>
	/// Adds an Animation component to the main camera if it has none, because AddClip and Play need
	/// one. A fresh instance of the clip is added on each call.
	/// </summary>
	void SelectFirstNum()
	{
		if (Camera.main.GetComponent<Animation>() == null)
		{
			Camera.main.gameObject.AddComponent<Animation>();
		}

		AnimationClip clip = Instantiate(Resources.Load(Util.MakeLoadAniClipPath("UI_Ani/Main_Camera"))) as AnimationClip;
		Camera.main.gameObject.GetComponent<Animation>().AddClip(clip, "Main_Camera");
		Camera.main.gameObject.GetComponent<Animation>().Play("Main_Camera");

		delegateGamePlay.CallbackSelectFirst();
	}

	void SelectSide()
	{
		delegateGamePlay.CallbackSelectSide();
	}

	/// <summary>
	/// PC-only games pick a random mission and store its index in UserDataManager. Other games use
	/// the stored mission index.
	/// </summary>
	void ShowMission()
	{
		if (EnemyDataManager.GetInstance().OnlyPC)
		{
			mMissionData = RndMission();
		}
		else
		{
			mMissionData = GameInfoLoadManager.GetInstance().GetMissionBonus(UserDataManager.GetInstance().Mission);
		}

		delegateGamePlay.CallbackShowMission();
	}

	/// <summary>
	/// Touch stays off through the transition. PlayMatch turns it back on.
	/// </summary>
	void SideTransition()
	{
		isMatching = true;
		delegateGamePlay.CallbackSideTransition();
		delegateGamePlay.CallbackSetIsTouchable(false);
	}

	void PlayMatch()
	{
		if (EnemyDataManager.GetInstance().IsPC)
		{
			pc.PlayMatch();
		}
		else
		{
			EnemyDataManager.GetInstance().PlayMatch(this);
		}

		delegateGamePlay.CallbackPlayMatch();
		
		// Touch comes back only while no object tagged "Popup" is open.
		if (GameObject.FindGameObjectWithTag("Popup") == null)
		{
			delegateGamePlay.CallbackSetIsTouchable(true);
		}
	}

	//맞추는 주체가 스스로를 기준으로 맞추면 이 메소드를 불러라.
	//콜러티은이 뭘로 끝나든지.
	public void SetIsMatching(bool matching)
	{
		isMatching = matching;
	}

	public bool IsMatching()
	{
		return isMatching;
	}
	
	/// <summary>
	/// Moves to the next enum value and runs that phase. This relies on the declared order of
	/// MatchProcessType. Values past SHOW_RESULT reach default and do nothing.
	/// </summary>
	public void PlayMatchNextPhase()
	{
		mMatchType += 1;
		
		switch (mMatchType)
		{
		case MatchProcessType.GAME_START:
			GameStartAni();
			break;
		case MatchProcessType.SELECT_FIRST_NUM:
			SelectFirstNum();
			break;
		case MatchProcessType.SELECT_SIDE:
			SelectSide();
			break;
		case MatchProcessType.SHOW_MISSION:
			ShowMission();
			break;
		case MatchProcessType.SIDE_TRANSITION:
			SideTransition();
			break;
		case MatchProcessType.PLAY_MATCH:
			PlayMatch();
			break;
		case MatchProcessType.RESULT_ANI:
			PlayResultAni();
			break;
		case MatchProcessType.SHOW_RESULT:
			ShowResult();
			break;
		default:
			break;
		}
	}

	//이닝/턴이 들어옴.
	public GameResultData GetResultData(int gameCnt)
	{
		try
		{
			List<GameResultData> list;
			if (isUserDefence)
			{
				list = enemyResultList;
			}
			else
			{
				list = playerResultList;
			}

			return list[gameCnt];
		}
		catch(System.ArgumentOutOfRangeException)
		{
			//비어있는 결과를 전송해줌
			GameResultData.ResultType type = GameResultData.ResultType.PLAYER_RESULT;

			if (isUserDefence)
			{
				type = GameResultData.ResultType.ENEMY_RESULT;
			}

			GameResultData emptyResult = new GameResultData(type);
			emptyResult.AddNumResult(new GameNumResult(-1));
			emptyResult.AddNumResult(new GameNumResult(-1));
			emptyResult.AddNumResult(new GameNumResult(-1));
			emptyResult.SetResult(0, 0, 3);

			if (isUserDefence)
			{
				enemyResultList.Add(emptyResult);
			}
			else
			{
				playerResultList.Add(emptyResult);
			}

			return emptyResult;
		}
	}

	public int GetUserResultCnt()
	{
		return playerResultList.Count;
	}

	/// <summary>
	/// Returns null rather than throwing when gameCnt is past the end.
	/// </summary>
	public GameResultData GetUserResultData(int gameCnt)
	{
		List<GameResultData> list = playerResultList;

		if (gameCnt < list.Count)
		{
			return list[gameCnt];
		}

		return null;
	}

	/// <summary>
	/// Returns null when no player result exists yet.
	/// </summary>
	public GameResultData GetUserLastResultData()
	{
		List<GameResultData> list = playerResultList;

		if (list.Count-1 < 0)
		{
			return null;
		}
		else
		{
			return list[list.Count-1];
		}
	}

	public GameResultData GetEnemyResultData(int gameCnt)
	{
		List<GameResultData> list = enemyResultList;
		
		if (gameCnt < list.Count)
		{
			return list[gameCnt];
		}

		return null;
	}

	/// <summary>
	/// Returns null when no enemy result exists yet.
	/// </summary>
	public GameResultData GetEnemyLastResultData()
	{
		List<GameResultData> list = enemyResultList;

		if (list.Count-1 < 0)
		{
			return null;
		}
		else
		{
			return list[list.Count-1];
		}
	}

	//기본적으로 타임아웃 시 전부 넘어옴.
	//타임 아웃결과는 전부 셋팅이 되서 넘어오니까
	//넘어온 첫 인덱스만 체크하면 된다.
	public bool IsResultTimeOut(GameResultData re)
	{
		if (re.GetNumResult(0).GetNumType() == NumResultType.NONE)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public GameResultData GetCurrentResultData()
	{
		return GetResultData(mGameCount);
	}

	public void CallbackGotoExtraPlay()
	{
		delegateGamePlay.CallbackExtraPlay();
	}

	public void GameOver(GameOverType type)
	{
		delegateGamePlay.CallbackGameOver(type);
	}

	/// <summary>
	/// Returns null when no local AI has been created.
	/// </summary>
	public PCEnemy GetPcEnemy()
	{
		if (pc != null)
		{
			return pc;
		}

		return null;
	}

	/** 숫자 3개 후 공수교대 불러야할곳 */
	public void ConfirmNums(GameResultData result)
	{
		SetResult(result);
		StopPlayerAllAction();
		StopPCAllAction();

		if (isUserDefence)
		{
			mgrSel.CallbackInit();
		}
		else
		{
			CalculateBonusCoin(result);
		}

		PlayMatchNextPhase();
	}

	MissionBonusData RndMission()
	{
		// The int overload of Random.Range excludes the upper bound, so this gives an index from 0
		// to Count-1.
		int rndMission = Random.Range (0, Util.missionList.Count);
		UserDataManager.GetInstance ().Mission = rndMission;
		MissionBonusData missionData = GameInfoLoadManager.GetInstance ().GetMissionBonus (rndMission);

		return missionData;
	}

	/// <summary>
	/// Only runs until the mission is completed, so the bonus is added once per match. Each key has
	/// a round deadline; for example bonus_coin_three_homerun_2 needs three homeruns while
	/// mGameCount is 3 or less. mMissionData must already have been set by ShowMission.
	/// </summary>
	void CalculateBonusCoin(GameResultData result)
	{
		MissionBonusData missionData = null;
		int bonus = 0;

		if (!isMissionCompleted)
		{
			missionData = mMissionData;
			
			switch (missionData.GetKeyName())
			{
				case "bonus_coin_three_hit":
				{
					if (result.IsThreeHit() && mGameCount <= 4)
					{
						isMissionCompleted = true;
					}
				}
					break;
				case "bonus_coin_three_out":
				{
					// Requiring the first number to be real keeps an all-timeout result (three -1
					// slots) from counting as three outs.
					if (result.IsThreeOut() && mGameCount <= 1 && result.GetNumResult(0).GetNum() != -1)
					{
						isMissionCompleted = true;
					}
				}
					break;
				case "bonus_coin_one_homerun":
				{
					if (result.IsOneHr() && mGameCount <= 1)
					{
						isMissionCompleted = true;
					}
				}
					break;
				case "bonus_coin_two_homerun":
				{
					if (result.IsTwoHr() && mGameCount <= 2)
					{
						isMissionCompleted = true;
					}
				}
					break;
				case "bonus_coin_two_hit":
				{
					if (result.IsTwoHit() && mGameCount <= 1)
					{
						isMissionCompleted = true;
					}
				}
					break;
				case "bonus_coin_three_homerun_1":
				{
					if (result.IsThreeHr() && mGameCount <= 2)
					{
						isMissionCompleted = true;
					}
				}
					break;
				case "bonus_coin_three_homerun_2":
				{
					if (result.IsThreeHr() && mGameCount <= 3)
					{
						isMissionCompleted = true;
					}
				}
					break;
				case "bonus_coin_three_homerun_3":
				{
					if (result.IsThreeHr() && mGameCount <= 4)
					{
						isMissionCompleted = true;
					}
				}
					break;
				case "bonus_coin_one_homerun_one_hit":
				{ 
					if (result.IsOneHrOneHit() && mGameCount <= 2)
					{
						isMissionCompleted = true;
					}
				}	
					break;
				case "bonus_coin_one_homerun_two_hit":
				{
					if (result.IsOneHrTwoHit() && mGameCount <= 4)
					{
						isMissionCompleted = true;
					}
				}
					break;
			}
			
			if (isMissionCompleted)
			{
				bonus = missionData.GetBonusCoin();
				mBonusCoin += bonus;
				mgrNoti.ShowMission();
				mgrCom.CallbackUpdateMissionUI();
			}
		}
	}

	/// <summary>
	/// Routes the result by its type. For enemy results, three hits is checked first, then three
	/// homeruns, then one homerun with two hits; at most one flag is set per result.
	/// </summary>
	void SetResult(GameResultData result)
	{
		if (result.GetResultType() == GameResultData.ResultType.PLAYER_RESULT)
		{
			playerResultList.Add(result);
		}
		else
		{
			enemyResultList.Add(result);

			if (result.GetTotalHit() == 3)
			{
				isEnemy3Hit = true;
			}
			else if (result.GetTotalHr() == 3)
			{
				isEnemy3Hr = true;
			}
			else if (result.GetTotalHit() == 2 && result.GetTotalHr() == 1)
			{
				isEnemy1Hr2Hit = true;
			}
		}
	}

	public int GetBonusCoin()
	{
		return mBonusCoin;
	}

	/// <summary>
	/// Tells the opponent that its time is up, either the local AI or the network opponent through
	/// EnemyDataManager.
	/// </summary>
	public void CallbackPCUsedAllTime()
	{
		if (EnemyDataManager.GetInstance().IsPC)
		{
			pc.CallbackPCUsedAllTime();
		}
		else
		{
			EnemyDataManager.GetInstance().EnemyUsedAllTime(this);
		}
	}

	public void CallbackPlayerUsedAllTime()
	{
		mgrSel.CallbackPlayerUsedAllTime();
	}

	public void StopPlayerAllAction()
	{
		mgrCom.CallbackFinishCountTime();
		mgrAni.FinishAni();
	}

	/// <summary>
	/// Does nothing unless a match is in progress.
	/// </summary>
	public void StopPCAllAction()
	{
		if (isMatching)
		{
			if (EnemyDataManager.GetInstance().IsPC)
			{
				pc.CallbackPCStopAllAction();
			}
			else
			{
				EnemyDataManager.GetInstance().StopPlayAction(this);
			}
		}
	}
	
	/// <summary>
	/// Needs an object tagged "WorldM" with a WorldManager, or the lookup fails.
	/// </summary>
	public void CallbackConfirmResultAndGotoMainScene()
	{
		Application.LoadLevel("main_scene");
		GameObject.FindGameObjectWithTag("WorldM").GetComponent<WorldManager>().CallbackGotoMainSceneAndReady();
	}

	//Object로 쏘는 이유.
	//Alpha Tween은 함수에 콜백이 있는데 파라미터가 오브젝트로 받아지기 때문에 Object로 쏜다.
	public void CallbackRemoveDistubanceItem(Object o)
	{
		// The tween hands itself over as an Object, so it is cast back to TweenAlpha to destroy
		// its GameObject.
		Destroy(((TweenAlpha)o).gameObject);
	}

	public void CallbackPCEnemyUseItem(SpecialItemType type)
	{
		mgrCom.CallbackPCEnemyUseItem(type);
	}

	public float GetLastTime()
	{
		return mgrCom.GetLastTime();
	}

	/// <summary>
	/// Requires pc to exist, which only holds once a local AI opponent has been created.
	/// </summary>
	public void TellPCPlayerUseBallItem()
	{
		pc.PlayerUseBallItemTellPC();
	}

	public int[] GetEnemyNums()
	{
		if (EnemyDataManager.GetInstance().IsPC)
		{
			return pc.GetNums();
		}
		else
		{
			return EnemyDataManager.GetInstance().Nums;
		}
	}

	/// <summary>
	/// Adjusts the time by the attacker's AttackTime minus the defender's DefenceTime. For example,
	/// time 10 with the user attacking, user AttackTime 5 and enemy DefenceTime 3 gives 12.
	/// </summary>
	public int GetItemTime(int time)
	{
		int returnTime = time;
		if (isUserDefence)
		{
			returnTime += EnemyDataManager.GetInstance().AttackTime - UserDataManager.GetInstance().DefenceTime;
		}
		else
		{
			returnTime += UserDataManager.GetInstance().AttackTime - EnemyDataManager.GetInstance().DefenceTime;
		}

		return returnTime;
	}

	void CallbackNetworkError()
	{
	}

	/// <summary>
	/// In network games, pausing the app unbinds the UDP connection and shows the disconnect popup.
	/// PC games ignore pausing.
	/// </summary>
	void OnApplicationPause (bool pause)
	{
		if (pause)
		{
			if (EnemyDataManager.GetInstance().IsPC == false)
			{
				UdpNetworkManager.GetInstance().Unbind();

				GameManagerSelect _mgrSel = this.GetComponent<GameManagerSelect>();
				_mgrSel.ShowDisconnecedPopup();
			}
		}
	}

	public enum GameType
	{
		WITH_PC = 0,
		WITH_PERSON
	}

	/// <summary>
	/// PlayMatchNextPhase advances by adding 1, so the declared order here is the phase order.
	/// </summary>
	public enum MatchProcessType
	{
		NONE = 0,
		GAME_START,
		SELECT_FIRST_NUM,
		SELECT_SIDE,
		SHOW_MISSION,
		SIDE_TRANSITION,
		PLAY_MATCH,
		RESULT_ANI,
		SHOW_RESULT
	}
}
