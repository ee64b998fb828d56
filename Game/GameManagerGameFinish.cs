/*
 * Runs the end-of-match result screen and the offer of extra play. CallbackGameOver copies the
 * coin and rank-point results from the GameManagerMaster into this class's fields and zeroes them
 * on the master. It then picks the title, character, sound and camera clip for the result and
 * starts PlayFinishAni. That coroutine reveals the title and the enemy cards, counts the coin and
 * rank-point digits up, then shows the close button and loops a card shine. Extra play goes from
 * the popup to a web request or a UDP packet, then on success to ExtraTimeCallback. After a loss
 * against a non-OnlyPC opponent, AlarmRPDown offers a paid "restorerp" request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 결과창 등장시 칩 획득 포인트 획득 연출을 관리하는 매니저 스크립트 입니다.
/// </summary>
public class GameManagerGameFinish : MonoBehaviour
{

    #region Field
    /// <summary>
    /// One cost drives the price label, the popup, the cash check in CallbackConfirmExtraPlay and
    /// the deduction in ExtraTimeCallback, so changing it changes all four together.
    /// </summary>
    private const int EXTRA_PLAY_COST = 10;
    /// <summary>
    /// Must be assigned before Awake runs, because every child lookup in Awake starts from this
    /// panel's transform.
    /// </summary>
    public GameObject mPanel;
    private GameObject objGameOver; // 결과창 오브젝트
    private GameObject objGameExtra; // 추가 플레이 오브젝트

    private GameObject mainCam; // 메인 카메라

    private GameObject objCoin; // 결과 칩 오브젝트
    private Transform tranCoinNumParent; // 결과 칩 수치의 부모 객체 트랜스폼

    private GameObject objRankPoint; // 결과 랭킹포인트 오브젝트
    private Transform tranRankPointNumParent; // 결과 랭킹포인트 수치의 부모 객체 트랜스폼

    private GameManagerMaster mgrMas; // 게임 매니저 메인

    private UISprite sprResultTitle; // 결과창 타이틀 스프라이트 ( WIN or Lose or Draw )
    private UISprite sprWinChar;
    private UISprite sprLoseChar;
    private UISprite sprDrawChar;

    private Transform transGameCount; // 몇 판했는지 수치 오브젝트
    private UISprite[] enemyNums;

    private UISprite sprRankPointSignal; // 랭크 포인트 획득/피해 사인

    /// <summary>
    /// Holds the three shine sprites added in Awake; CardEffect walks them in list order, so the
    /// list order is the on-screen flash order.
    /// </summary>
    private List<GameObject> cardEffectObjs = new List<GameObject>(); // 계속 잗혁거림 

	private BtnCommon btnExtraPlay; // 결과창 추가 플레이 버튼
	private UIButton btnQuitExtraPlay; // 결과창 추가 플레이 종료 버튼
	private BtnCommon btnClose; // 결과창 확인버튼
	private UILabel labelExtraCost; //추가 플레이 금액

    /// <summary>
    /// Set by CallbackGameOver from the master and read later by PlayFinishAni and the win branch.
    /// </summary>
    private int getCoin; // 획득 코인
    /// <summary>
    /// Can be negative; the sign picks the signal sprite, the count-up uses its absolute value and
    /// AlarmRPDown prints the raw value.
    /// </summary>
    private int rankPoint; // 획득 랭킹포인트
    #endregion Field

    #region Unity Methods
    // Use this for initialization
    void Awake ( )
    {
        // Found by tag; CallbackGameOver attaches the result camera clip to this object's
        // Animation component.
        mainCam = GameObject.FindGameObjectWithTag("MainCamera");

		// Sized to Util.NUM_COUNT; the loop further down fills every slot, using child paths
		// numbered from 1.
		enemyNums = new UISprite[Util.NUM_COUNT];

        // GameManagerMaster has to sit on the same GameObject as this component, or every later
        // call through mgrMas fails.
        mgrMas = this.gameObject.GetComponent<GameManagerMaster>();


        objGameOver = mPanel.transform.Find("obj_game_over").gameObject;
        objGameExtra = mPanel.transform.Find("obj_extra_play").gameObject;

        // All three character sprites start hidden; CallbackGameOver turns on only the one that
        // matches the result.
        sprWinChar = objGameOver.transform.Find("obj_char/spr_win_char").GetComponent<UISprite>();
        sprWinChar.gameObject.SetActive(false);
        sprLoseChar = objGameOver.transform.Find("obj_char/spr_lose_char").GetComponent<UISprite>();
        sprLoseChar.gameObject.SetActive(false);
        sprDrawChar = objGameOver.transform.Find("obj_char/spr_draw_char").GetComponent<UISprite>();
        sprDrawChar.gameObject.SetActive(false);

        sprResultTitle = objGameOver.transform.Find("spr_winOrLose").GetComponent<UISprite>();
        
        objCoin = objGameOver.transform.Find("obj_coin").gameObject;
        tranCoinNumParent = objCoin.transform.Find("obj_num_parent");

        objRankPoint = objGameOver.transform.Find("obj_rank_point").gameObject;
        tranRankPointNumParent = objRankPoint.transform.Find("obj_point_parent");
        sprRankPointSignal = objRankPoint.transform.Find("spr_num_signal").GetComponent<UISprite>();

        transGameCount = objGameOver.transform.Find("obj_finishCount");

		btnExtraPlay = objGameExtra.transform.Find("btn_extra_play").GetComponent<BtnCommon>();
		btnQuitExtraPlay = objGameExtra.transform.Find("btn_quit_extra_play").GetComponent<UIButton>();

        btnClose = objGameOver.transform.Find("btn_close").GetComponent<BtnCommon>();

		labelExtraCost = btnExtraPlay.transform.Find("label_price").GetComponent<UILabel>();


        // The coin and rank-point groups, the title, the sign, the close button and the game count
        // start hidden. PlayFinishAni and CallbackGameOver reveal them in stages.
        objCoin.SetActive(false);
        objRankPoint.SetActive(false);

        sprResultTitle.gameObject.SetActive(false);
        sprRankPointSignal.gameObject.SetActive(false);

		btnClose.gameObject.SetActive(false);
        transGameCount.gameObject.SetActive(false);

		// These strings match the names of two public methods in this class, so renaming either
		// method means changing the string here too.
		btnExtraPlay.functionName = "CallbackShowExtraPlayPopup";
		btnClose.functionName = "CallbackConfirmResultAndGotoMainScene";

		labelExtraCost.text = EXTRA_PLAY_COST.ToString();


        for (int i = 0; i < Util.NUM_COUNT; ++i)
        {
            // For i = 0 the path is "obj_enemyNums/obj_num1/spr_num1", so the child names start at
            // 1 while the array starts at 0.
            string path = string.Format("obj_enemyNums/obj_num{0}/spr_num{1}", i + 1, i + 1);
            enemyNums[i] = objGameOver.transform.Find(path).GetComponent<UISprite>();
            enemyNums[i].gameObject.SetActive(false);
        }
        // Exactly three shine objects are listed here, whatever the value of Util.NUM_COUNT.
        cardEffectObjs.Add(objGameOver.transform.Find("obj_enemyNums/obj_num1/obj_effect/spr_effect").gameObject);
        cardEffectObjs.Add(objGameOver.transform.Find("obj_enemyNums/obj_num2/obj_effect/spr_effect").gameObject);
        cardEffectObjs.Add(objGameOver.transform.Find("obj_enemyNums/obj_num3/obj_effect/spr_effect").gameObject);

    }

    void Start()
    {
        // Runs after Awake has cached every child, so the panel is hidden only once all lookups
        // are done.
        Init();
    }
    #endregion Unity Methods

    #region Method

    /// <summary>
    /// 게임종료 내역 정보 초기 설정
    /// </summary>
    void Init()
    {
        // ExtraTimeCallback reuses this to close the result panel before the next phase starts.
        mPanel.SetActive(false);
    }
    /// <summary>
    /// 추가 게임 콜백 함수.
    /// </summary>
    public void CallbackExtraPlay()
    {
		// The extra-play and game-over groups are shown one at a time under the same panel;
		// CallbackGameOver flips them back the other way.
		mPanel.SetActive(true);
		objGameExtra.SetActive(true);
		objGameOver.SetActive(false);
    }

    /// <summary>
    /// 몇 판했는지 수치를 생성하는 메소드
    /// </summary>
    /// <param name="count">Count.</param>
    private void MakeGameCountNum(int count)
    {
        // The digits of an earlier game over go first, e.g. after quitting the extra play.
        foreach (Transform child in transGameCount)
        {
            // CallbackGameOver can run more than once, for example through CallbackQuitExtraPlay,
            // so the old digits are removed before new ones are made. Unity's Destroy takes effect
            // at the end of the frame.
            Destroy(child.gameObject);
        }
        // Digits are laid out from the last one leftwards. For count 12, "2" goes at x = -28.7 and
        // "1" at x = -64.7, with sprites "Img_InningNumB_02" and "Img_InningNumB_01".
        char[] array = count.ToString().ToCharArray();
        for (int i = 0; i < array.Length; ++i)
        {
            GameObject temp = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_game_finish_inning_num"))) as GameObject;
            temp.transform.parent = transGameCount;
            temp.transform.localPosition = new Vector3(-28.7f - 36 * i, 0, 0);
            temp.transform.localScale = Vector3.one;
            temp.GetComponent<UISprite>().spriteName = "Img_InningNumB_0" + array[array.Length - 1 - i].ToString();
        }
    }

    /// <summary>
    /// 사운드 플레이
    /// </summary>
    /// <returns>The sound.</returns>
    /// <param name="soundName">Sound name.</param>
    private IEnumerator PlaySound(string soundName)
    {
        // Uses the clip returned by the one-shot call to wait for exactly its length before the
        // looping result track starts.
        AudioClip mClip = Util.PlaySoundOneShot(soundName);
        yield return new WaitForSeconds(mClip.length);
        Util.PlaySoundLoop("Game_Result_Continue_01");
    }
    /// <summary>
    /// 게임을 승리 했을 때 연출 메소드
    /// </summary>
    private void MakeFireworkEffect()
    {
        // The coroutine it starts never exits by itself, so fireworks keep spawning for as long as
        // the coroutine runs.
        StartCoroutine(ShowFireworkEffectParticle());
    }
    private IEnumerator ShowFireworkEffectParticle()
    {
        while (true)
        {   // 폭죽 파티클 생성
            GameObject particle = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_particle_fireworks"))) as GameObject;
            particle.transform.localPosition = UIUtil.MakeRandomPosition(-14, -35, 6, 9, 25, 18);
            particle.transform.localScale = Vector3.one;
            // The wait is random, between zero and a fifth of the particle system's duration. For
            // a duration of 2 seconds, the next particle comes 0 to 0.4 seconds later.
            float lifeTime = Random.Range(particle.GetComponent<ParticleSystem>().main.duration * 0f, particle.GetComponent<ParticleSystem>().main.duration * 0.2f);
            yield return new WaitForSeconds(lifeTime);
        }
    }

    /// <summary>
    /// Loops without end, spawning a firework sprite under the game-over object with random
    /// position, scale and colour. Each spawn is followed by a wait of 0.1 to 0.5 seconds.
    /// </summary>
    private IEnumerator ShowFireworkEffect()
    {
        while (true)
        {   // 폭죽 연출 생성
            GameObject firework = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_firework_effect"))) as GameObject;
            firework.transform.parent = objGameOver.transform;
            firework.transform.localPosition = UIUtil.MakeRandomPosition(0, 800, 340, 340 + 140, 0, 0);
            firework.transform.localScale = UIUtil.MakeRandomScale(0.2f, 0.6f);
            UISprite spr = firework.transform.Find("parent/spr_firework").GetComponent<UISprite>();
            spr.color = UIUtil.MakeRandomColor();
            float fireworkTime = Random.Range(0.1f, 0.5f);
            yield return new WaitForSeconds(fireworkTime);
        }
    }

    /// <summary>
    /// Callbacks the game over.
    /// </summary>
    /// <param name="type">Type.</param>
    // 승패 등의 게임 결과를 전해주는 메소드
    public void CallbackGameOver(GameOverType type)
    {
        // In asset-bundle mode the InitGoManager singleton is torn down before the result screen
        // is shown.
        if (Util.USE_ASSETS_BUNDLE_MODE)
        {
            InitGoManager.GetInstance().Destroy();
        }

        mPanel.SetActive(true);
        objGameExtra.SetActive(false);
        objGameOver.SetActive(true);

        // Turns the buttons back on, since CallbackShowExtraPlayPopup turns them off while its
        // popup is open.
        CallbackSetIsTouchable(true);

        AnimationClip camAni;

        int gameCount = mgrMas.GetGameCount();
        // The number shown is one more than the master's current game count.
        MakeGameCountNum(gameCount + 1);

        getCoin = mgrMas.ResultCoin;
        rankPoint = mgrMas.ResultRP;

		// The results now live only in getCoin and rankPoint; a second call reads whatever the
		// master holds at that moment.
		mgrMas.ResultCoin = 0;
		mgrMas.ResultRP = 0;
        
        for (int i = 0; i < enemyNums.Length; i++)
        {
            // An enemy number of 7 selects "img_numcard01_07". GetEnemyNums must return at least
            // as many entries as enemyNums has slots.
            enemyNums[i].spriteName = "img_numcard01_0" + mgrMas.GetEnemyNums()[i];
        }
        switch (type)
        {
            case GameOverType.LOSE:
                sprResultTitle.spriteName = "img_result_lose";
                sprLoseChar.gameObject.SetActive(true);

                if (UserDataManager.GetInstance().GetIsSoundTurnOn())
                {
                    StartCoroutine(PlaySound("Game_Result_Lose_01"));
                }

                camAni = Resources.Load(Util.MakeLoadAniClipPath("GameFinishAni/GameFinish_Cam_lose")) as AnimationClip;

                // The rank-point loss offer appears one second after the result, and only when the
                // opponent is not OnlyPC. It is called by name through Invoke.
                if (!EnemyDataManager.GetInstance().OnlyPC)
                {
                    Invoke("AlarmRPDown", 1.0f);
                }

                break;
            case GameOverType.WIN:
                {
                    CharacterType charType = UserDataManager.GetInstance().GetCurrentEquippedChar();

                    if (charType != CharacterType.NONE)
                    {
                        // The bonus is multiplied by 100 and cast to int, which truncates toward
                        // zero. A bonus of 0.15 selects "rp_15".
                        float rankPointBonus = CharacterLoadManager.GetInstance().GetCharacterData(charType).GetWinBonusRankPoint();
                        if (rankPointBonus > 0)
                        {   // 캐릭터장착보상 포인트 보너스 표시
                            UISprite sprRp = objGameOver.transform.Find("spr_rp").GetComponent<UISprite>();
                            sprRp.gameObject.SetActive(true);
                            sprRp.spriteName = "rp_" + (int)(rankPointBonus * 100);
                        }

                        float coinBonus = CharacterLoadManager.GetInstance().GetCharacterData(charType).GetWinBonusCoin();
                        if (coinBonus > 0)
                        {   // 캐릭터장착보상 코인 보너스 표시
                            UISprite sprCoin = objGameOver.transform.Find("spr_coin").GetComponent<UISprite>();
                            sprCoin.gameObject.SetActive(true);
                            sprCoin.spriteName = "coin_" + (int)(coinBonus * 100);
                        }
                    }

					// Only the win branch adds getCoin to the player's coin amount in this class;
					// the lose and draw branches leave it unchanged.
					UserDataManager.GetInstance().SetCoinAmount(UserDataManager.GetInstance().GetCoinAmount() + getCoin);


					sprResultTitle.spriteName = "img_result_win";
                    sprWinChar.gameObject.SetActive(true);

                    if (UserDataManager.GetInstance().GetIsSoundTurnOn())
                    {
                        StartCoroutine(PlaySound("Game_Result_Win_01"));
                    }
                    camAni = Resources.Load(Util.MakeLoadAniClipPath("GameFinishAni/GameFinish_Cam_win")) as AnimationClip;


                    // 폭죽 연출 2D에서 삽입
                    MakeFireworkEffect();
                }
                break;
            default:
                sprResultTitle.spriteName = "img_result_draw";
                sprDrawChar.gameObject.SetActive(true);

                if (UserDataManager.GetInstance().GetIsSoundTurnOn())
                {
                    StartCoroutine(PlaySound("Game_Result_Draw_01"));
                }
                camAni = Resources.Load(Util.MakeLoadAniClipPath("GameFinishAni/GameFinish_Cam_draw")) as AnimationClip;
                break;
        }

        // A positive rank point shows "img_result_num_11" and a negative one shows
        // "img_result_num_12". Zero hides the sign altogether.
        sprRankPointSignal.gameObject.SetActive(true);
        if (rankPoint > 0)
        {
            sprRankPointSignal.spriteName = "img_result_num_11";
        }
        else if (rankPoint == 0)
        {
            sprRankPointSignal.gameObject.SetActive(false);
        }
        else
        {
            sprRankPointSignal.spriteName = "img_result_num_12";
        }
        // 에니메이션 재생
        if (mainCam.GetComponent<Animation>() == null)
        {
            // The Animation component is added on first use. Each call registers the chosen clip
            // under its own name and makes it the default, so Play() in PlayFinishAni runs it.
            mainCam.AddComponent<Animation>();
        }
        mainCam.GetComponent<Animation>().AddClip(camAni, camAni.name);
        mainCam.GetComponent<Animation>().clip = camAni;

        // 코루틴으로 에니메이션 연출
        // 컷인 - 앞으로

        StartCoroutine(PlayFinishAni(type));
    }
    /// <summary>
    /// 결과창 에니매이션을 연출을 위한 코루틴 메소드
    /// </summary>
    /// <returns>The finish ani.</returns>
    private System.Collections.IEnumerator PlayFinishAni(GameOverType type)
    {
        bool coinAnim = true;
        bool rpAnim = true;

        // OnlyPC never counts rank points and counts coins only on a win. Otherwise a draw counts
        // neither, and a win or loss counts both.
        if (EnemyDataManager.GetInstance().OnlyPC)
        {
            rpAnim = false;

            if (type == GameOverType.WIN)
            {
                objCoin.SetActive(true);
                objRankPoint.SetActive(false);
            }
            else
            {
                coinAnim = false;
                objCoin.SetActive(false);
                objRankPoint.SetActive(false);
            }
        }
        else if (type == GameOverType.DRAW)
        {
            coinAnim = false;
            rpAnim = false;
            objCoin.SetActive(false);
            objRankPoint.SetActive(false);
        }
        else
        {
            objCoin.SetActive(true);
            objRankPoint.SetActive(true);
        }

        // The timeline runs as follows: camera and character animation, 1 second, title, 0.5
        // seconds, then each enemy card 0.15 seconds apart. The character animation is always the
        // win sprite's, whatever the result.
        mainCam.GetComponent<Animation>().Play();
        sprWinChar.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(1.0f);
        // 패배 - 블러리 / 승리 - 밝은 화살표 에니

        sprResultTitle.gameObject.SetActive(true);
        sprResultTitle.GetComponent<Animation>().Play();
        yield return new WaitForSeconds(0.5f);
        // 상대 카드 3장 순서대로 회전

        Util.PlaySoundOneShot("sound_game_result_decision_001");
        for (int i = 0; i < Util.NUM_COUNT; ++i)
        {
            enemyNums[i].gameObject.SetActive(true);
            enemyNums[i].GetComponent<Animation>().Play();

            Util.PlaySoundOneShot("sound_game_result_card_rotation_002");

            yield return new WaitForSeconds(0.15f);

        }

        float intervalTime = 0.1f;
        bool isSoundTurnOn = UserDataManager.GetInstance().GetIsSoundTurnOn();

        if (coinAnim)
        {
            int coinCnt = 0;

            // The count loop below never runs for zero, so a single "0" is drawn here instead.
            if (getCoin == 0)
            {
                RemoveAllCoinNum();
                MakeCoin(getCoin);
            }

            // More than 100 left adds 100 every 0.05 s; 11 to 100 left adds 10 every 0.08 s; 10 or
            // fewer adds 1, with the wait growing by 10% each time. For 235 the steps are 100,
            // 200, 210, 220, 230, then 231 to 235 with waits of 0.11, 0.121, 0.133, 0.146 and
            // 0.161 s.
            while (coinCnt < getCoin)
            {
                if (getCoin - coinCnt > 100)
                {
                    coinCnt += 100;

                    if (isSoundTurnOn)
                    {
                        Util.PlaySoundOneShot("sound_game_result_numeric_count_003");
                    }

                    yield return new WaitForSeconds(0.05f);
                }
                else if (getCoin - coinCnt <= 100 && getCoin - coinCnt > 10)
                {
                    coinCnt += 10;

                    if (isSoundTurnOn)
                    {
                        Util.PlaySoundOneShot("sound_game_result_numeric_count_003");
                    }

                    yield return new WaitForSeconds(0.08f);
                }
                else if (getCoin - coinCnt <= 10)
                {
                    coinCnt++;
                    intervalTime *= 1.1f;

                    if (isSoundTurnOn)
                    {
                        Util.PlaySoundOneShot("sound_game_result_numeric_count_003");
                    }

                    yield return new WaitForSeconds(intervalTime);
                }

                // Keeps the shown value from ever passing the target.
                if (coinCnt > getCoin)
                {
                    coinCnt = getCoin;
                }

                // Every step clears and redraws all the digits rather than updating them in place.
                RemoveAllCoinNum();
                MakeCoin(coinCnt);
            }
        }
		// Resets the slow-down interval, which the coin count has grown, so the rank-point count's
		// final steps start again from 0.1 s.
		intervalTime = 0.1f;

        if (rpAnim)
        {
            int rankPointCount = 0;
            int mRankPoint = Mathf.Abs(rankPoint);

            // Same stepping as the coin count with smaller steps: 10 every 0.02 s above 100, and 4
            // every 0.05 s from 11 to 100. For 25 the steps are 4, 8, 12, 16, then single steps up
            // to 25. A rank point of zero draws no digits.
            while (rankPointCount < mRankPoint)
            {
                if (mRankPoint - rankPointCount > 100)
                {
                    rankPointCount += 10;

                    if (isSoundTurnOn)
                    {
                        Util.PlaySoundOneShot("Game_Result_Numeric_Count_01");
                    }

                    yield return new WaitForSeconds(0.02f);
                }
                else if ((mRankPoint - rankPointCount) <= 100 && (mRankPoint - rankPointCount) > 10)
                {
                    rankPointCount += 4;

                    if (isSoundTurnOn)
                    {
                        Util.PlaySoundOneShot("Game_Result_Numeric_Count_01");
                    }

                    yield return new WaitForSeconds(0.05f);
                }
                else if ((mRankPoint - rankPointCount) <= 10)
                {
                    rankPointCount++;
                    intervalTime *= 1.1f;

                    if (isSoundTurnOn)
                    {
                        Util.PlaySoundOneShot("Game_Result_Numeric_Count_01");
                    }

                    yield return new WaitForSeconds(intervalTime);
                }

                if (rankPointCount > mRankPoint)
                {
                    rankPointCount = mRankPoint;
                }

                RemoveAllRankPointNum();
                MakeRankPoint(rankPointCount);
            }
        }

        // The close button shows up only once both counts have finished.
        btnClose.gameObject.SetActive(true);

        StartCoroutine(CardEffect());
        // Waits one frame, then the coroutine ends while CardEffect keeps running.
        yield return 1;
    }


    private void AlarmRPDown()
    {
        // The locale text is filled with the rank points lost, the defence coin price for the
        // current game count, and the player's coins.
        string msg = string.Format( TextLoadManager.GetInstance().LocaleText("~popuprpdownalert"),  rankPoint, VersionsDataManager.GetInstance().GetDefenceCoin(mgrMas.GetGameCount()), UserDataManager.GetInstance().GetCoinAmount() );
        PopupAlarm popUp = UIUtil.MakePopup<PopupAlarm>(mPanel.transform.parent).GetComponent<PopupAlarm>();
        popUp.SetObject( msg );

        // A player who cannot pay the defence price gets a No-only popup. Otherwise the Yes button
        // is bound by name to CallbackRPNotDown.
        if (UserDataManager.GetInstance().GetCoinAmount() < VersionsDataManager.GetInstance().GetDefenceCoin(mgrMas.GetGameCount()))
        {
            popUp.Type(PopupAlarm.PopupType.ONLY_NO);
        }
        else
        {
            popUp.Type(PopupAlarm.PopupType.YESORNO);
            popUp.YesFunctionName = "CallbackRPNotDown";
        }
    }
    private void CallbackRPNotDown()
    {
        CallbackRemovePopup();
        // Checks the coins again before sending the request and shows the coin shortage popup if
        // they fall short.
        if (UserDataManager.GetInstance().GetCoinAmount() < VersionsDataManager.GetInstance().GetDefenceCoin(mgrMas.GetGameCount()))
        {
            CallbackAlarmLackOfMoney();
        }
        else
        {
            // The restore request sends the client ID and the room key.
            var reqData = new SimpleJSON.JSONClass();
            reqData["SRID"] = UserDataManager.GetInstance().ClientID;
            reqData["RoomKey"] = EnemyDataManager.GetInstance().RoomKey;

            WebNetworkUtil.requestWithString("restorerp", reqData.ToString(),
                this, RestoreRPCallback);
        }
    }

    /// <summary>
    /// Restores the rp callback.
    /// </summary>
    /// <param name="statusCode">Status code.</param>
    /// <param name="jsonString">Json string.</param>
    private void RestoreRPCallback(int statusCode, string jsonString)
    {
        // Any non-zero status is an error: the current popup is removed and an error popup with no
        // retry callback is shown.
        if (statusCode != 0)
        {
            UIUtil.RemovePopup();
            UIUtil.ErrorPopupBuilder(mPanel.transform.parent, null, null, "RestoreRPCallback", statusCode, jsonString);
            return;
        }
        // The server's reply is stored as a raw JSON string; this method changes no coin amount.
        UserDataManager.GetInstance().SetRestoreRPJsonString(jsonString);

        string msg = string.Format(TextLoadManager.GetInstance().LocaleText("~popuprpdownresult"), VersionsDataManager.GetInstance().GetDefenceCoin(mgrMas.GetGameCount()));
        PopupAlarm popUp = UIUtil.MakePopup<PopupAlarm>(mPanel.transform.parent).GetComponent<PopupAlarm>();
        popUp.SetObject(msg);

        popUp.Type(PopupAlarm.PopupType.CONFIRM);
    }

    // 랭크 포인트로 하기 위한 코인이 부족합니다.
    private void CallbackAlarmLackOfMoney()
    {
        // Built under the same parent as the result panel, with the shop jump turned off and the
        // price type set to COIN.
        GameObject popUp = Instantiate(Resources.Load("Prefab/pre_popup_panel")) as GameObject;
        popUp.transform.parent = mPanel.transform.parent;
        popUp.transform.localScale = Vector3.one;
        popUp.transform.localPosition = Vector3.zero;
        popUp.AddComponent<PopupAlarmLackOfMoney>();
        popUp.GetComponent<PopupAlarmLackOfMoney>().SetIsGotoShop(false);
        popUp.GetComponent<PopupAlarmLackOfMoney>().SetObject(PriceType.COIN);
    }

    /// <summary>
    /// 상대 카드 반짝임 효과를 반복하는 코루틴 메소드
    /// </summary>
    private System.Collections.IEnumerator CardEffect()
    {
        // One cycle turns each shine on and restarts it 0.2 s apart, waits 0.3 s, turns all of
        // them off and waits 2 s. With three shines a cycle lasts 2.9 s.
        while (true)
        {
            foreach (GameObject effect in cardEffectObjs)
            {
                effect.SetActive(true);
                effect.GetComponent<UISpriteAnimation>().ResetToBeginning();
                yield return new WaitForSeconds(0.2f);
            }
            yield return new WaitForSeconds(0.3f);
            foreach (GameObject effect in cardEffectObjs)
            {
                effect.SetActive(false);
            }
            yield return new WaitForSeconds(2.0f);
        }
    }

    private void RemoveAllRankPointNum()
    {
        // Unity's Destroy only takes effect at the end of the frame, so removing children while
        // looping over the transform here does not skip any.
        foreach (Transform c in tranRankPointNumParent)
        {
            Destroy(c.gameObject);
        }
    }

    private void RemoveAllCoinNum()
    {

        foreach (Transform c in tranCoinNumParent)
        {
            Destroy(c.gameObject);
        }
    }
    private void MakeRankPoint(int rankPoint)
    {
        // Digits go left to right at x = 3 + 46·i, with one extra "img_result_num_10" sprite after
        // them at y = -10, sized 56×50. For 25 that gives "2" at 3, "5" at 49 and the extra sprite
        // at 95.
        string num = rankPoint.ToString();
        char[] array = num.ToCharArray();

        for (int i = 0; i < (array.Length + 1); ++i)
        {
            GameObject temp = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_game_finish_num"))) as GameObject;
            temp.transform.parent = tranRankPointNumParent;
            temp.transform.localScale = Vector3.one;
            UISprite spr = temp.GetComponent<UISprite>();
            if (i == array.Length)
            {
                temp.transform.localPosition = new Vector3(3 + 46 * i, -10, 0);
                spr.spriteName = "img_result_num_10";
                spr.width = 56;
                spr.height = 50;
            }
            else
            {
                spr.spriteName = "img_result_num_0" + array[i].ToString();
                temp.transform.localPosition = new Vector3(3 + 46 * i, 0, 0);
            }
            spr.color = UIUtil.CalculateColor(0, 186, 247);
        }
    }

    /// <summary>
    /// 코인 갯수를 표시하기 위한 생성 메소드
    /// </summary>
    /// <param name="coin">Coin.</param>
    private void MakeCoin(int coin)
    {
        // Digits go left to right at x = 46·i, tinted yellow. For 120 that gives "1" at 0, "2" at
        // 46 and "0" at 92.
        string num = coin.ToString();
        char[] array = num.ToCharArray();
        for (int i = 0; i < array.Length; ++i)
        {
            GameObject temp = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_game_finish_num"))) as GameObject;
            temp.transform.parent = tranCoinNumParent;
            temp.transform.localPosition = new Vector3(46 * i, 0, 0);
            temp.transform.localScale = Vector3.one;
            UISprite spr = temp.GetComponent<UISprite>();
            spr.spriteName = "img_result_num_0" + array[i].ToString();
            spr.color = UIUtil.CalculateColor(255, 226, 0);
        }
    }

    /// <summary>
    /// 버튼이 클릭 가능하게 되는 콜백 메소드
    /// </summary>
    /// <param name="touchable">If set to <c>true</c> touchable.</param>
    public void CallbackSetIsTouchable(bool touchable)
    {
		// Both BtnCommon objects must also carry a UIImageButton component, since their enabled
		// state is switched through it.
		btnExtraPlay.gameObject.GetComponent<UIImageButton>().isEnabled = touchable;
		btnQuitExtraPlay.isEnabled = touchable;
		btnClose.gameObject.GetComponent<UIImageButton>().isEnabled = touchable;
    }

	public void CallbackShowExtraPlayPopup()
	{
		// Locks the result buttons while the extra-play popup is open;
		// CallbackRemoveExtraPlayPopup (IsPC path) or CallbackGameOver unlocks them.
		CallbackSetIsTouchable(false);

		GameObject popUp = Instantiate(Resources.Load("Prefab/pre_popup_panel")) as GameObject;
		popUp.transform.parent = mPanel.transform.parent;
		popUp.transform.localScale = Vector3.one;
		popUp.transform.localPosition = Vector3.zero;
		popUp.AddComponent<PopupAlarmExtraPlay>();
		popUp.GetComponent<PopupAlarmExtraPlay>().SetObject(EXTRA_PLAY_COST);
	}

	public void CallbackConfirmExtraPlay()
	{
		// Extra play is paid in cash, while the rank-point restore is paid in coins.
		int cash = UserDataManager.GetInstance().GetCashAmount();

		// FindGameObjectWithTag returns a single object, so only one object tagged "Popup" is
		// destroyed per call.
		if (GameObject.FindGameObjectWithTag("Popup") != null)
		{
			Destroy(GameObject.FindGameObjectWithTag("Popup"));
		}

		if ( cash >= EXTRA_PLAY_COST)
		{
			// The master's extra-play countdown is ended before the request is sent.
			mgrMas.CallbackFinishExtraPlayCountTime();

			if(EnemyDataManager.GetInstance().IsPC)
			{
				var reqData = new SimpleJSON.JSONClass();
				reqData["SRID"] = UserDataManager.GetInstance().ClientID;
				
				WebNetworkUtil.requestWithString("single_extratime", reqData.ToString(),
					this, SingleExtraTimeCallback);
			}
			else
			{
				// For a non-IsPC opponent the request goes over UDP with m_do set to 1.
				// CallbackRemoveExtraPlayPopup sends the same packet with 0 on the path that
				// closes without paying.
				RUDP.NBPExtraTime extraTime = UdpNetworkManager.GetInstance().CreateBasePacket<RUDP.NBPExtraTime>(PacketType.PACKET_EXTRA_TIME_REQ);
				extraTime.m_do = 1;
				
				UdpNetworkManager.GetInstance().LoopSendPacket<RUDP.NBPExtraTime>(this, extraTime, 1.0f, mPanel.transform.parent.parent, mgrMas.mgrSel.ChangeAI);
			}
		}
		else
		{
			// Not enough cash opens the shortage popup with the price type set to CASH and the
			// shop jump turned off.
			GameObject popUp = Instantiate(Resources.Load("Prefab/pre_popup_panel")) as GameObject;
			popUp.transform.parent = mPanel.transform.parent;
			popUp.transform.localScale = Vector3.one;
			popUp.transform.localPosition = Vector3.zero;
			popUp.AddComponent<PopupAlarmLackOfMoney>();
			popUp.GetComponent<PopupAlarmLackOfMoney>().SetIsGotoShop( false );
			popUp.GetComponent<PopupAlarmLackOfMoney>().SetObject( PriceType.CASH );

		}
	}

	public void CallbackRemoveExtraPlayPopup()
	{
		if (GameObject.FindGameObjectWithTag("Popup") != null)
		{
			Destroy(GameObject.FindGameObjectWithTag("Popup"));
		}
             
        // Against IsPC, closing the popup just unlocks the buttons. Otherwise it ends the
        // countdown and sends the m_do = 0 packet once.
        if (EnemyDataManager.GetInstance().IsPC == true)
        {
            CallbackSetIsTouchable(true);
        }
        else
        {
            // extra time
            mgrMas.CallbackFinishExtraPlayCountTime();

            RUDP.NBPExtraTime extraTime = UdpNetworkManager.GetInstance().CreateBasePacket<RUDP.NBPExtraTime>(PacketType.PACKET_EXTRA_TIME_REQ);
            extraTime.m_do = 0;
            UdpNetworkManager.GetInstance().SendPacket<RUDP.NBPExtraTime>(extraTime);
        }
	}

	public void CallbackQuitExtraPlay()
	{
		// Replays the whole game-over sequence as a draw, which rebuilds the game count digits and
		// reruns the animations.
		btnQuitExtraPlay.isEnabled = false;
        CallbackGameOver(GameOverType.DRAW);
	}

	public void CallbackExtraTimeErrorYes()
	{
		var reqData = new SimpleJSON.JSONClass();
		reqData["SRID"] = UserDataManager.GetInstance().ClientID;
		
		// Sends the same request as the IsPC branch of CallbackConfirmExtraPlay; the error popup
		// built in SingleExtraTimeCallback calls this.
		WebNetworkUtil.requestWithString("single_extratime", reqData.ToString(),
			this, SingleExtraTimeCallback);
	}

	public void CallbackRemovePopup()
	{
		UIUtil.RemovePopup();
	}

	private void SingleExtraTimeCallback(int statusCode, string jsonString)
	{
		if (statusCode != 0)
		{
			UIUtil.RemovePopup();
			// Unlike the restore error, this error popup gets a retry bound to
			// CallbackExtraTimeErrorYes.
			UIUtil.ErrorPopupBuilder(mPanel.transform.parent, "CallbackExtraTimeErrorYes", null, "SingleExtraTimeCallback", statusCode, jsonString);
			return;
		}
		
		StartCoroutine(ExtraTimeCallback());
	}

	private IEnumerator ExtraTimeCallback()
	{
		// After a one-second pause the panel is hidden and the cost is taken from cash locally,
		// only after the server reported success. Then the master switches sides and moves to the
		// next phase.
		yield return new WaitForSeconds(1f);
		
		Init();
		
		UserDataManager.GetInstance().SetCashAmount(UserDataManager.GetInstance().GetCashAmount() - EXTRA_PLAY_COST);
        mgrMas.ChangeSide();
		mgrMas.PlayMatchNextPhase();

	}
    #endregion Method
}
