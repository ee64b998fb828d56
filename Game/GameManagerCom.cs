/*
 * Drives the in-match HUD of a turn-based number match against a network or PC opponent, showing
 * and hiding prefab-built widgets as its public Callback methods are called for each phase.
 * StartMatchCountTime runs CountTime, which drains lastTime, the shared seconds counter. An item
 * click is either applied at once against a PC and reported over HTTP, or sent over UDP and
 * applied in RecvPlayItemUse. Both routes reach MakeItemWorking. Its isUsingTimeItem flag pauses
 * the countdown and blocks clicks until CallbackFinishSetNumAni clears it. Meanwhile
 * PlayNumChangedAni writes the item's seconds into lastTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using GoogleMobileAds.Api;
using RUDP;

/// <summary>
/// Needs a GameManagerMaster on the same GameObject and an assigned mPanel, since Awake uses both
/// at once.
/// </summary>
public class GameManagerCom : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the fade-and-grow pulse of the centre countdown digit.
    /// UpdateInGameTimeCount starts it 0.1 s after the digit changes, so the pulse spans 0.1 to 0.4
    /// s into each second.
    /// </summary>
    private const float DEFAULT_TIME_NUM_ANI = 0.3f;   
	/// <summary>
	/// The pulse scale is (progress × 0.5 + 0.5) × 0.85, where progress runs from 0 to 1 across the
	/// pulse, so the digit grows from 0.425 to 0.85.
	/// </summary>
	private const float DEFAULT_START_TIME_NUM_SCALE = 0.5f;
	private const float DEFAULT_END_TIME_NUM_SCALE = 0.85f;
	/// <summary>
	/// Total seconds that PlayNumChangedAni spends stepping the centre number from the old value to
	/// the new one after a time item.
	/// </summary>
	private const float DEFAULT_NUM_CHANGE_TIME = 0.5f;
	/// <summary>
	/// At or below this many shown seconds the countdown digits use the warning sprite set: this
	/// value, as text, fills the first slot of imgPath_timeCount.
	/// </summary>
	private const int SEL_NUM_WARNING_TIME = 3;
    /// <summary>
    /// Divides the size of a time change to get the step per tick in PlayNumChangedAni: a change of
    /// 7 seconds steps by 7 / 3 + 1 = 3.
    /// </summary>
    private const int DELTA_COUNT = 3;
    /// <summary>
    /// On defence, once lastTime falls below this many seconds, CountTime locks both item groups on
    /// every frame.
    /// </summary>
    private const int MIN_TIME_USE_ITEM = 3;
    /// <summary>
    /// Holds an item the user clicked in a network match while its UDP request is pending.
    /// RecvPlayItemUse reads it when the reply arrives and then clears currentItem.
    /// </summary>
    public class GamingItem
    {
        public ItemGameType GameType;
        /// <summary>
        /// A SpecialItemData for COIN items and a SpecialItem for INVENTORY and DISTURBANCE items.
        /// RecvPlayItemUse casts it back according to GameType.
        /// </summary>
        public object Value;
        /// <summary>
        /// The item button's obj_scale_parent, set only for INVENTORY items, so the count digits
        /// can be redrawn or the button removed.
        /// </summary>
        public Transform transform;
        /// <summary>
        /// Button index at click time, which is also the index the button's BtnToggle was given.
        /// </summary>
        public int Idx;
    }
    /// <summary>
    /// COIN is a default item paid with coins, INVENTORY a bought item taken from the user's stock,
    /// and DISTURBANCE an effect shown against the opponent.
    /// </summary>
    public enum ItemGameType
    {
        INVENTORY,
        COIN,
        DISTURBANCE
    }

    /// <summary>
    /// Root of every HUD node that Awake looks up by path. Its parent hosts the popups, and the
    /// whole panel is hidden and shown between phases.
    /// </summary>
    public GameObject mPanel;
    public Transform mPanelLoading;

    //anchor_Top
    UISprite sprTopTitle;
    UISprite sprTopUser;
    UISprite sprTopEnemy;
    UISprite sprDefAtt;
    UISprite sprSection;

    //obj_time
    UISprite sprTopTimeNum_1;
    UISprite sprTopTimeNum_2;
    UISprite sprTopTimeNum_3;
    UISprite sprTopTimeNum_4;

    //obj_nums
    UISprite spr_myNum_1;
    UISprite spr_myNum_2;
    UISprite spr_myNum_3;

    //prof
    UISprite spr_my_char_thum;
    UISprite spr_enemy_char_thum;

    UISprite spr_circle;

    UISprite sprCenterTimeNum_1;
    UISprite sprCenterTimeNum_2;
    UISprite sprClockChar;

    UILabel labelUserName;
    UILabel labelUserCoin;
    UIButton btnMission;

    //-- user purofile img
    UITexture tex_my_char_thum;
    UITexture tex_enemy_char_thum;

    /// <summary>
    /// The GameManagerMaster on the same object. Phase, side, game counts, chosen numbers and
    /// results are all read from it.
    /// </summary>
    GameManagerMaster mgrMas;

    //Item List
    List<UIButton> btnBatItemsList;
    /// <summary>
    /// Each button list is index-aligned with its X-icon list: index i in btnBallItemsList and
    /// xIconBallItemList is the same button. MakeItem fills the first DEFAULT_ITEM_CNT slots with
    /// default items and the rest with bought ones.
    /// </summary>
    List<UIButton> btnBallItemsList;
    List<UIButton> btnDisturbanceItemList;
    List<GameObject> xIconBatItemList;
    List<GameObject> xIconBallItemList;
    List<GameObject> resultObjsList;
    /// <summary>
    /// Prices of the default items only, in button order, so index i matches button i for i below
    /// DEFAULT_ITEM_CNT. Bought items never enter these lists.
    /// </summary>
    List<int> itemPriceBallList;
    List<int> itemPriceBatList;

    string loadPath_ingameItem = "Prefab/pre_ingame_item";
    string loadPath_resultObj = "Prefab/pre_result";
    string loadPath_clockBall = "Prefab/pre_ball";
    string imgPath_titleNumSel = "txt_selectnum01_kr";
    string imgPath_titleSideSel = "img_sideselecttext";
    string imgPath_titleResult = "img_innresult_05";
    string imgPath_resultIndexNum = "img_resultbarnum0";
    string imgPath_resultNum = "img_resultboxnum_0";
    string imgPath_resultIcon = "img_resultIcon_0";
    /// <summary>
    /// imgPath_time takes one digit. imgPath_timeCount takes the warning prefix first (empty, or
    /// SEL_NUM_WARNING_TIME as text) and then one digit.
    /// </summary>
    string imgPath_time = "img_timenum_0{0}";
    string imgPath_timeCount = "n{0}_0{1}";
    string imgPath_selNum = "img_rankingnum1_0";
    string sprName_commonBg = "spr_bg";

    //--- anchor
    GameObject objUICam;

    GameObject anchorTop;
    GameObject anchorBottomLeft;
    GameObject anchorBottomRight;
    GameObject anchorCenter;
    GameObject anchorTopLeft;
    GameObject anchorTopRight;
    GameObject anchorLeft;
    GameObject anchorRight;
    GameObject anchorBottom;

    //--- move Anchor
    GameObject moveNodeTop;
    GameObject moveNodeTopLeft;
    GameObject moveNodeTopRight;
    GameObject moveNodeRight;
    GameObject moveNodeLeft;
    GameObject moveNodeBottom;


    //--- 
    GameObject barTopEnemy;
    GameObject barTopUser;
    GameObject barTop;
    GameObject barBottomL;
    GameObject barBottomR;

    GameObject objTopGameCount;
    GameObject objBatItem;
    GameObject objBallItem;
    GameObject objItemEffect;
    GameObject objGameStart;
    GameObject objClock;
    GameObject objMission;
    GameObject panelScrollResult;
    GameObject btnHome;
    GameObject objCenterTime;
    GameObject objTopTime;
    GameObject objDebugEnemyNums;

    //---- 
    GameObject[] clockBalls;
    /// <summary>
    /// Digit objects currently shown for the game count at the top; UpdateTopGameCount destroys and
    /// rebuilds them on each call.
    /// </summary>
    GameObject[] objsGameCount;
    UIGrid resultGrid;
    Vector3 scrollPosition = new Vector3(-22f, -388f, 0f);
    /// <summary>
    /// Offset passed to UIScrollView.MoveRelative once the result list starts scrolling at nine
    /// games.
    /// </summary>
    Vector3 clipingCenter = new Vector3(-52f, 115f, 0f);

    //--- state ---//
    float lastTime = 0f;

    /// <summary>
    /// These flags keep UpdateClockCharAni from restarting the same clock animation on every frame.
    /// State 0 clears both.
    /// </summary>
    bool isClockAniWarningStart = false;
    bool isClockAniNormalStart = false;
    /// <summary>
    /// True while a time item's animation runs. During that time CountTime stops draining lastTime,
    /// clicks are ignored and the item coroutines wait. MakeItemWorking sets it and
    /// CallbackFinishSetNumAni clears it.
    /// </summary>
    bool isUsingTimeItem = false;
    /// <summary>
    /// Only one default item and one bought item may be used per turn. Once one is used, its group
    /// is locked again after InitItemEnable re-enables every button. Init clears both flags.
    /// </summary>
    bool isUsedDefaultItem = false;
    bool isUsedCashItem = false;
    /// <summary>
    /// Coaching inputs for CountTime. The first is set when the player's item takes time away
    /// (negative). The second is set when the opponent then answers with a time-adding item.
    /// </summary>
    bool isPlayerUseBallItem = false;
    bool isEnemyUseBallItem = false;
    /// <summary>
    /// Item id of the last HTTP item report. SingleItemUseCallback reads it to resend the report on
    /// a 404.
    /// </summary>
    int useItemIdx = 0;
    /// <summary>
    /// Coin balance cached by UpdateUserCoin for the price checks in UpdateCheckDefaultItemPrice.
    /// </summary>
    int mCoin = 0;
    /// <summary>
    /// Signed seconds of the item now in play, stored by MakeItemWorking. Its sign picks the ball
    /// or bat art, the minus or plus digits and the facing of the effect.
    /// </summary>
    int itemDeltaTime = 0;
	/// <summary>
	/// Set by CallbackUpdateMissionUI. Once it is true, CallbackPlayMatch keeps the mission banner
	/// hidden.
	/// </summary>
	bool mbMissionComplete = false;


    GamingItem currentItem;
	/// <summary>
	/// Handle of the looped background music. CallbackSideTransition replaces it and
	/// CallbackPlayResultAni stops it.
	/// </summary>
	AudioSource mAudioPlaying = null;

    /// <summary>
    /// Caches every HUD node by a fixed child path. Transform.Find returns null for a missing path,
    /// so a renamed prefab child shows up here as a NullReferenceException. The lookups must come
    /// before MakeResultObjs, MakeClockBall and UpdateUserCoin, which use panelScrollResult,
    /// objClock and labelUserCoin.
    /// </summary>
    void Awake()
    {
		mbMissionComplete = false;
        mgrMas = this.gameObject.GetComponent<GameManagerMaster>();

        objUICam = GameObject.FindGameObjectWithTag("UICamera");

        //--- anchor ---//
        anchorTop = mPanel.transform.Find("Anchor_Top").gameObject;
        moveNodeTop = anchorTop.transform.Find("node_move_top").gameObject;
        barTop = moveNodeTop.transform.Find("bar_top").gameObject;
        objTopGameCount = moveNodeTop.transform.Find("obj_gameCount").gameObject;
        objClock = moveNodeTop.transform.Find ("obj_clock").gameObject;
		objMission = moveNodeTop.transform.Find ("obj_mission").gameObject;


        objTopTime = moveNodeTop.transform.Find("obj_select_first_num_time_count").gameObject;
        sprTopTimeNum_1 = objTopTime.transform.Find("spr_num_1").GetComponent<UISprite>();
        sprTopTimeNum_2 = objTopTime.transform.Find("spr_num_2").GetComponent<UISprite>();
        sprTopTimeNum_3 = objTopTime.transform.Find("spr_num_3").GetComponent<UISprite>();
        sprTopTimeNum_4 = objTopTime.transform.Find("spr_num_4").GetComponent<UISprite>();

        //--- top Title Sprite ---//
        sprTopTitle = barTop.transform.Find("spr_topTitle").GetComponent<UISprite>();
        sprDefAtt = objTopGameCount.transform.Find("spr_def_or_att").GetComponent<UISprite>();
        sprSection = objTopGameCount.transform.Find("spr_section").GetComponent<UISprite>();
        sprClockChar = objClock.transform.Find("spr_clock_character").GetComponent<UISprite>();
        //--- Anchor_Bottom ---//
        anchorBottomLeft = mPanel.transform.Find("Anchor_Bottom_Left").gameObject;
        anchorBottomRight = mPanel.transform.Find("Anchor_Bottom_Right").gameObject;
        barBottomL = anchorBottomLeft.transform.Find("bar_bottomL").gameObject;
        barBottomR = anchorBottomRight.transform.Find("bar_bottomR").gameObject;

        //--- Anchor_Top_Left ---//
        anchorTopLeft = mPanel.transform.Find("Anchor_Top_Left").gameObject;
        moveNodeTopLeft = anchorTopLeft.transform.Find("node_move_top_left").gameObject;
        btnHome = moveNodeTopLeft.transform.Find("btn_home").gameObject;
        // The string names CallbackQuitMatchPopup, defined below. Renaming that method breaks the
        // home button.
        btnHome.GetComponent<BtnCommon>().functionName = "CallbackQuitMatchPopup";
        labelUserCoin = anchorTopLeft.transform.Find("label_user_coin").GetComponent<UILabel>();
        barTopUser = moveNodeTopLeft.transform.Find("bar_top_user_Info").gameObject;

        //--- UI representing user Info  ---//
        sprTopUser = barTopUser.transform.Find("spr_bg").GetComponent<UISprite>();
        spr_myNum_1 = barTopUser.transform.Find("obj_nums/spr_num_1").GetComponent<UISprite>();
        spr_myNum_2 = barTopUser.transform.Find("obj_nums/spr_num_2").GetComponent<UISprite>();
        spr_myNum_3 = barTopUser.transform.Find("obj_nums/spr_num_3").GetComponent<UISprite>();

        spr_my_char_thum = barTopUser.transform.Find("spr_userPhoto/spr_char_thum").GetComponent<UISprite>();
        tex_my_char_thum = barTopUser.transform.Find("spr_userPhoto/tex_char_thum").GetComponent<UITexture>();
        labelUserName = barTopUser.transform.Find("label_name").GetComponent<UILabel>();

        //--- Anchor_Top_Right ---//
        anchorTopRight = mPanel.transform.Find("Anchor_Top_Right").gameObject;
        moveNodeTopRight = anchorTopRight.transform.Find("node_move_top_right").gameObject;
        barTopEnemy = moveNodeTopRight.transform.Find("bar_top_enemy_info").gameObject;

        //---  UI representing user Info ---//
        sprTopEnemy = barTopEnemy.transform.Find("spr_bg").GetComponent<UISprite>();
        objDebugEnemyNums = barTopEnemy.transform.Find("btn_debug_nums").gameObject;
        spr_enemy_char_thum = barTopEnemy.transform.Find("spr_text/spr_char_thum").GetComponent<UISprite>();
        tex_enemy_char_thum = barTopEnemy.transform.Find("spr_text/tex_char_thum").GetComponent<UITexture>();

        //--- Anchor_Left ---//
        anchorLeft = mPanel.transform.Find("Anchor_Left").gameObject;
        moveNodeLeft = anchorLeft.transform.Find("node_move_left").gameObject;
        objBatItem = moveNodeLeft.transform.Find("obj_bat_items").gameObject;
        objBallItem = moveNodeLeft.transform.Find("obj_ball_items").gameObject;

        //--- Anchor_Right ---//
        anchorRight = mPanel.transform.Find("Anchor_Right").gameObject;
        moveNodeRight = anchorRight.transform.Find("node_move_right").gameObject;
        panelScrollResult = moveNodeRight.transform.Find("Panel_ScrollResult").gameObject;

        //--- Anchor_Bottom ---//
        anchorBottom = mPanel.transform.Find("Anchor_Bottom").gameObject;
        moveNodeBottom = anchorBottom.transform.Find("node_move_bottom").gameObject;


        //--- Anchor_Center ---//
        anchorCenter = mPanel.transform.Find("Anchor_Center").gameObject;
        objItemEffect = anchorCenter.transform.Find("pre_time_item_effect").gameObject;
        objGameStart = anchorCenter.transform.Find("obj_game_start").gameObject;

        objCenterTime = anchorCenter.transform.Find("obj_time").gameObject;
        sprCenterTimeNum_1 = objCenterTime.transform.Find("obj_time_num/spr_num_1").GetComponent<UISprite>();
        sprCenterTimeNum_2 = objCenterTime.transform.Find("obj_time_num/spr_num_2").GetComponent<UISprite>();
        spr_circle = objCenterTime.transform.Find("spr_circle").GetComponent<UISprite>();

        MakeResultObjs();
        MakeClockBall();
        UpdateUserCoin();

        // The HUD stays hidden until a phase method such as UpdateUISelectFirstNum or
        // UpdateUIGameStartAni turns it on.
        mPanel.SetActive(false);
		AdmobManager.instance.ShowBanner (AdPosition.Top);
    }

    // Use this for initialization
    void Start()
    {
        // Fills in names, thumbnails and emblems for both sides. Start runs after Awake, so the
        // cached nodes already exist.
        string userName = UserDataManager.GetInstance().GetCharName();
        // Names longer than 12 characters are cut to 10 characters plus an ellipsis: a
        // 15-character name shows as its first 10 characters followed by "...". Names of 11 or 12
        // characters stay whole.
        if (userName.Length > 12)
        {
            labelUserName.text = userName.Substring(0, 10) + "...";
        }
        else
        {
            labelUserName.text = userName;
        }

        // Thumbnail index 0 means no equipped character. Otherwise the index is the enum value
        // plus one, padded to two digits, so value 4 gives "img_char_thumb05".
        int imgIdx = 0;
        if (UserDataManager.GetInstance().GetCurrentEquippedChar() != CharacterType.NONE)
        {
            imgIdx = (int)UserDataManager.GetInstance().GetCurrentEquippedChar() + 1;
        }
        spr_my_char_thum.spriteName = string.Format("img_char_thumb{0:00}", imgIdx);
        // The sprite shows the character picture, and WebNetworkUtil is asked to fill the texture
        // from the user's image URL.
        WebNetworkUtil.requestWithImage(UserDataManager.GetInstance().ImageURL, this, tex_my_char_thum);

        UISprite gamingPlayerThum = objGameStart.transform.Find("obj_player_info/spr_char_thum").GetComponent<UISprite>();
        gamingPlayerThum.spriteName = string.Format("img_char_thumb{0:00}", imgIdx);

        UITexture gamingPlayerTexture = objGameStart.transform.Find("obj_player_info/tex_char_thum").GetComponent<UITexture>();
        WebNetworkUtil.requestWithImage(UserDataManager.GetInstance().ImageURL, this, gamingPlayerTexture);
		UISprite gamingEmblem = objGameStart.transform.Find ("obj_player_info/emblem").GetComponent<UISprite> ();
		int userEmblemNum = UserDataManager.GetInstance ().Emblem;
		// Only the last two digits of the emblem number count: 107 and 7 both give "img_emblem07".
		gamingEmblem.spriteName = "img_emblem0" + (userEmblemNum % 100);


        // imgIdx is reused for the opponent with the same rule. The non-PC branch further down
        // reads it again.
        imgIdx = 0;
        if (EnemyDataManager.GetInstance().EnemyChar != CharacterType.NONE)
        {
            imgIdx = (int)EnemyDataManager.GetInstance().EnemyChar + 1;
        }
        spr_enemy_char_thum.spriteName = string.Format("img_char_thumb{0:00}", imgIdx);
        WebNetworkUtil.requestWithImage(EnemyDataManager.GetInstance().ImageURL, this, tex_enemy_char_thum);
        
        UILabel debugEnemyName = objDebugEnemyNums.transform.Find("label").GetComponent<UILabel>();
        debugEnemyName.text = EnemyDataManager.GetInstance().Name;
		// A PC-only opponent has a named emblem sprite. A player opponent uses the same modulo-100
		// rule as the user.
		if (EnemyDataManager.GetInstance ().OnlyPC) {
			UISprite gamingEnemyEmblem = objGameStart.transform.Find ("obj_enemy_info/emblem").GetComponent<UISprite> ();
			gamingEnemyEmblem.spriteName = EnemyDataManager.GetInstance().PCEmblemSpriteName;
		} else {
			UISprite gamingEnemyEmblem = objGameStart.transform.Find ("obj_enemy_info/emblem").GetComponent<UISprite> ();
			int emblemNum = EnemyDataManager.GetInstance ().Emblem;
			gamingEnemyEmblem.spriteName = "img_emblem0" + (emblemNum % 100);
		}
        // Against a PC-only opponent the start screen hides both picture widgets and shows the AI
        // mark instead.
        if (EnemyDataManager.GetInstance().OnlyPC)
        {
            UISprite gamingEnemyThum = objGameStart.transform.Find("obj_enemy_info/spr_char_thum").gameObject.GetComponent<UISprite>();
            UITexture gamingEnemyTexture = objGameStart.transform.Find("obj_enemy_info/tex_char_thum").gameObject.GetComponent<UITexture>();
            GameObject gamingEnemyAI = objGameStart.transform.Find("obj_enemy_info/spr_ai").gameObject;
            gamingEnemyThum.gameObject.SetActive(false);
            gamingEnemyTexture.gameObject.SetActive(false);
            gamingEnemyAI.SetActive(true);
        }
        else
        {
            UISprite gamingEnemyThum = objGameStart.transform.Find("obj_enemy_info/spr_char_thum").gameObject.GetComponent<UISprite>();
            gamingEnemyThum.spriteName = string.Format("img_char_thumb{0:00}", imgIdx);
            UITexture gamingEnemyTexture = objGameStart.transform.Find("obj_enemy_info/tex_char_thum").gameObject.GetComponent<UITexture>();
            WebNetworkUtil.requestWithImage(EnemyDataManager.GetInstance().ImageURL, this, gamingEnemyTexture);
        }
    }
	//---- called by PopupQuitMatch ----//
	public void CallbackQuitMatch()
	{
		// A PC match goes straight back to the main scene. A network match sends a play-out
		// request and closes the popup without leaving the scene here.
		if(EnemyDataManager.GetInstance().IsPC)
		{
			Application.LoadLevel("main_scene");
		}
		else
		{
			NBPBase out_result_req = UdpNetworkManager.GetInstance().CreateBasePacket<NBPPlayOutResult> (PacketType.PACKET_PLAY_OUT_REQ);
			UdpNetworkManager.GetInstance().SendPacket<NBPBase> (out_result_req);

			RemovePopup();
		}
	}

	public void CallbackRemovePopup()
	{
		RemovePopup();
	}

	/// <summary>
	/// Undoes the setup of CallbackQuitMatchPopup and CallbackMissionPopup: touch is given back to
	/// the master, then the popup is removed.
	/// </summary>
	void RemovePopup()
	{
		mgrMas.SetTouchable (true);
		UIUtil.RemovePopup ();
	}

    /// <summary>
    /// Resets per-turn item and clock state. InitItemEnable walks the item lists, so MakeItem must
    /// have run first, as CallbackSelectFirstNum ensures.
    /// </summary>
    public void Init()
    {
        isUsingTimeItem = false;
        isUsedDefaultItem = false;
        isUsedCashItem = false;
        isPlayerUseBallItem = false;
        isEnemyUseBallItem = false;

        itemDeltaTime = 0;

        //--- init UI ---//
        UpdateClockBall(10f);
        // With 10 seconds, UpdateClockBall above shows all ten balls, because every index from 0
        // to 9 is at most 10. State 0 then hides the clock and stops its animation.
        UpdateClockCharAni(0);

        InitItemEnable();
        initDisturbanceItemEnable();
        initObjects();
    }

    /// <summary>
    /// Destroys leftover overlay objects from the last turn by tag: the coaching bubble, the time
    /// item's ball-or-bat and number animations, and every disturbance effect.
    /// FindGameObjectWithTag returns one object, so each call removes at most one coaching, one
    /// ball-or-bat and one number object.
    /// </summary>
    public void initObjects()
    {
        if (GameObject.FindGameObjectWithTag("Coaching") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("Coaching"));
            // ShowLabelText was started by name, which is what lets StopCoroutine stop it with the
            // same string.
            StopCoroutine("ShowLabelText");
        }
        if (GameObject.FindGameObjectWithTag("TimeItemBallOrBat") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("TimeItemBallOrBat"));
        }

        if (GameObject.FindGameObjectWithTag("TimeItemNum") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("TimeItemNum"));
        }
        if (GameObject.FindGameObjectsWithTag("DisturbanceItem") != null)
        {
            foreach (GameObject parent in GameObject.FindGameObjectsWithTag("DisturbanceItem"))
            {
                Destroy(parent);
            }
        }
    }

    void InitCountTime(int time)
    {
        // lastTime holds the seconds left in the running countdown. CountTime and
        // ExtraPlayReadyCountTime drain it, PlayNumChangedAni rewrites it and GetLastTime exposes
        // it.
        lastTime = time;
        UpdateSelectFirstNumTimeCount(lastTime);
    }

    /// <summary>
    /// Shows the result scroll and the item column for the user's side: ball items on defence, bat
    /// items on attack. The disturbance bar appears only on defence and only if the user owns a
    /// disturbance item, which is the same condition under which MakeItem builds it.
    /// </summary>
    void InitInGameItem()
    {
        anchorRight.SetActive(true);
        moveNodeRight.GetComponent<Animation>().Play();
        objBatItem.SetActive(false);
        objBallItem.SetActive(false);

        if (mgrMas.IsUserDefence())
        {
            objBallItem.SetActive(true);
            if (UserDataManager.GetInstance().GetBoughtDisturbanceItems().Count != 0)
            {
                anchorBottom.SetActive(true);
                moveNodeBottom.GetComponent<Animation>().Play();
            }
        }
        else
        {
            objBatItem.SetActive(true);
        }
    }

    /// <summary>
    /// Pass 0 handles ball items and pass 1 bat items. Each button is enabled and its X icon
    /// hidden. The icon list needs at least as many entries as the button list, and MakeItem and
    /// RemoveCashItemObj keep the two equal.
    /// </summary>
    void InitItemEnable()
    {
        for (int i = 0; i < 2; i++)
        {
            List<UIButton> items = new List<UIButton>();
            List<GameObject> icons = new List<GameObject>();
            if (i == 0)
            {
                items = btnBallItemsList;
                icons = xIconBallItemList;
            }
            else
            {
                items = btnBatItemsList;
                icons = xIconBatItemList;
            }

            int index = 0;

            foreach (UIButton btn in items)
            {
                btn.isEnabled = true;
                icons[index].SetActive(false);
                index++;
            }
        }
    }

    /// <summary>
    /// Re-enables every disturbance button and hides its X icon, found by path under the button.
    /// </summary>
    void initDisturbanceItemEnable()
    {
        foreach (UIButton btn in btnDisturbanceItemList)
        {
            btn.isEnabled = true;
            UISprite xIcon = btn.transform.Find("obj_scale_parent/spr_x_icon").GetComponent<UISprite>();
            xIcon.gameObject.SetActive(false);
        }
    }

    void ChangeTopBarTitle(string title)
    {
        sprTopTitle.spriteName = title;
    }

    /// <summary>
    /// Builds the ten clock balls in a row 30 units apart, from x 35 to x 305. UpdateClockBall
    /// later shows a leading run of them.
    /// </summary>
    void MakeClockBall()
    {
        clockBalls = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            clockBalls[i] = Instantiate(Resources.Load(loadPath_clockBall)) as GameObject;
            clockBalls[i].transform.parent = objClock.transform;

            clockBalls[i].transform.localPosition = new Vector3(35f + 30 * i, -16f, 0);

            clockBalls[i].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Builds the item columns for both sides from scratch: pass 0 makes bat items and pass 1 ball
    /// items. Each pass lays out DEFAULT_ITEM_CNT default items in the first column and the user's
    /// bought items of that kind in a second column. It records each button, its X icon and, for
    /// defaults, its price in the index-aligned lists.
    /// </summary>
    void MakeItem()
    {

        int batIdx = 0;
        int ballIdx = 1;

        btnBatItemsList = new List<UIButton>();
        btnBallItemsList = new List<UIButton>();
        btnDisturbanceItemList = new List<UIButton>();

        xIconBatItemList = new List<GameObject>();
        xIconBallItemList = new List<GameObject>();

        itemPriceBallList = new List<int>();
        itemPriceBatList = new List<int>();

        for (int i = 0; i < 2; i++)
        {
            List<SpecialItem> items = new List<SpecialItem>();
            if (i == batIdx)
            {
                items = UserDataManager.GetInstance().GetBoughtBatItems();
            }
            else if (i == ballIdx)
            {
                items = UserDataManager.GetInstance().GetBoughtBallItems();
            }

            int parentCol = 0;
            int parentRow = 0;

            // j is both the button's list index and the index given to its BtnToggle.
            // CallbackClickItem maps an index below DEFAULT_ITEM_CNT to a default item and any
            // other index to bought item j - DEFAULT_ITEM_CNT.
            int itemNum = Util.DEFAULT_ITEM_CNT + items.Count;

            for (int j = 0; j < itemNum; j++)
            {
                // The first bought item starts a new column at its top row.
                if (j == Util.DEFAULT_ITEM_CNT)
                {
                    parentCol += 1;
                    parentRow = 0;
                }

                GameObject itemPrefab = Instantiate(Resources.Load(loadPath_ingameItem)) as GameObject;

                Transform scaleParent = itemPrefab.transform.Find("obj_scale_parent");
                UIButton btn = itemPrefab.GetComponent<UIButton>();
                GameObject xIcon = scaleParent.Find("spr_x_icon").gameObject;
                xIcon.SetActive(false);


                if (i == batIdx)
                {
                    itemPrefab.transform.parent = objBatItem.transform;
                    btnBatItemsList.Add(btn);
                    xIconBatItemList.Add(xIcon);
                }
                else if (i == ballIdx)
                {
                    itemPrefab.transform.parent = objBallItem.transform;
                    btnBallItemsList.Add(btn);
                    xIconBallItemList.Add(xIcon);
                }

                itemPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
                // Columns step 60 units to the left and rows 67 units down. With a
                // DEFAULT_ITEM_CNT of 3, for example, default item j = 1 sits at (30, 0) and the
                // first bought item at (-30, 67).
                itemPrefab.transform.localPosition = new Vector3(30f - (parentCol * 60), 67 - parentRow * 67 ,0);
                
                BtnToggle t = itemPrefab.GetComponent<BtnToggle>();
                t.SetIndex(j);
                t.functionName = "CallbackClickItem";
                t.eventReceiver = this.gameObject;

                SpecialItemType type;
                if (j < Util.DEFAULT_ITEM_CNT)
                {
                    if (i == batIdx)
                    {
                        type = SpecialItemEnumManger.GetDefaultBatItem(j);
                    }
                    else
                    {
                        type = SpecialItemEnumManger.GetDefaultBallItem(j);
                    }
                }
                else
                {
                    type = items[j - Util.DEFAULT_ITEM_CNT].GetItemType();
                }
                SpecialItemData data = SpecialItemLoadManager.GetInstance().GetItemData(type);
                UISprite imgIcon = scaleParent.Find("obj_item_icon/spr_icon").GetComponent<UISprite>();
                imgIcon.spriteName = data.GetImg();

                Transform obj_time = scaleParent.Find("obj_item_time");
                obj_time.gameObject.SetActive(true);
                int time = data.GetTime();

                // Every item shows its time change; UpdateTimeItemTime adds digit objects under
                // obj_item_time.
                UpdateTimeItemTime(time, obj_time);
                // Default items show a coin price and record it in the price list. Bought items
                // show their remaining count instead.
                if (j < Util.DEFAULT_ITEM_CNT)
                {
                    scaleParent.Find("obj_coin_price").gameObject.SetActive(true);
                    int price = data.GetItemCost();

                    UpdateTimeItemGoldPrice(price, scaleParent);

                    if (i == batIdx)
                    {
                        itemPriceBatList.Add(price);
                    }
                    else if (i == ballIdx)
                    {
                        itemPriceBallList.Add(price);
                    }

                }
                else
                {
                    scaleParent.Find("obj_item_count").gameObject.SetActive(true);
                    int amount = items[j - Util.DEFAULT_ITEM_CNT].GetItemAmount();

                    UpdateTimeItemAmount(amount, scaleParent);
                }
                parentRow++;
            }
        }

        // The disturbance bar is built only when the user owns such an item, matching the check in
        // InitInGameItem.
        if (UserDataManager.GetInstance().GetBoughtDisturbanceItems().Count != 0)
        {
            MakeDisturbanceItem();
        }
    }

    /// <summary>
    /// Pre-builds 15 hidden result rows, each marked with its 1-based number, so UpdateScrollResult
    /// can index them by game count. A game count of 15 or more has no row. The scroll view stays
    /// disabled until UpdateScrollResultPosition turns it on.
    /// </summary>
    void MakeResultObjs()
    {
        resultGrid = panelScrollResult.GetComponent<UIGrid>();
        resultObjsList = new List<GameObject>();
        for (int i = 0; i < 15; i++)
        {
            GameObject resultObj = Instantiate(Resources.Load(loadPath_resultObj)) as GameObject;
            resultObj.transform.parent = panelScrollResult.transform;

            resultObj.transform.localScale = new Vector3(1f, 1f, 1f);
            resultObj.transform.localPosition = new Vector3(0, 0, 0);

            UpdateScrollResultGameCount(resultObj, i + 1);

            resultObj.SetActive(false);
            resultObjsList.Add(resultObj);
        }
        resultGrid.repositionNow = true;
        panelScrollResult.GetComponent<UIScrollView>().enabled = false;
    }

    /// <summary>
    /// Draws count as digit sprites from right to left. The i-th digit from the right sits at x =
    /// -114 - 10i, so 12 puts 2 at -114 and 1 at -124. A single digit sits at -118 instead.
    /// </summary>
    void UpdateScrollResultGameCount(GameObject parent, int count)
    {
        string countStr = count.ToString();
        char[] counts = countStr.ToCharArray();

        for (int i = 0; i < counts.Length; i++)
        {
            GameObject num = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_scroll_result_game_count_num"))) as GameObject;
            num.transform.parent = parent.transform;
            if (counts.Length > 1)
            {
                num.transform.localPosition = new Vector3((-114 - 10 * i), -14, 0);
            }
            else
            {
                num.transform.localPosition = new Vector3(-118, -14, 0);
            }
            num.transform.localScale = Vector3.one;

            UISprite sprNum = num.GetComponent<UISprite>();
            sprNum.spriteName = imgPath_resultIndexNum + counts[counts.Length - i - 1];
        }

    }

    /// <summary>
    /// Builds one button per bought disturbance item on the bottom bar and grows its background by
    /// 75 per item. Button i gets index i, which CallbackClickDisturbanceItem uses for both the
    /// bought list and btnDisturbanceItemList.
    /// </summary>
    void MakeDisturbanceItem()
    {
        int itemPrefabHeight = 75;
        UISprite spr_bg = moveNodeBottom.transform.Find("spr_disturbance_item_bg").GetComponent<UISprite>();
        List<SpecialItem> disturbances = UserDataManager.GetInstance().GetBoughtDisturbanceItems();
        int itemCount = disturbances.Count;

        spr_bg.height += itemPrefabHeight * itemCount;
        // Centres the column around 0. The product is halved in integer math before the float
        // conversion, so 2 items sit at -37 and 38, and 3 items at -75, 0 and 75.
        float quotient = -(itemPrefabHeight * (itemCount - 1)) / 2;

        for (int i = 0; i < itemCount; i++)
        {
            GameObject itemPrefab = Instantiate(Resources.Load(loadPath_ingameItem)) as GameObject;

            Transform scaleParent = itemPrefab.transform.Find("obj_scale_parent");

            UIButton btn = itemPrefab.GetComponent<UIButton>();
            GameObject xIcon = scaleParent.Find("spr_x_icon").gameObject;
            xIcon.SetActive(false);
            itemPrefab.transform.parent = spr_bg.transform;

            itemPrefab.transform.localScale = new Vector3(1f, 1f, 1f);
            itemPrefab.transform.localPosition = new Vector3(-35, quotient + itemPrefabHeight * i, 0);

            BtnToggle btnCallback = itemPrefab.GetComponent<BtnToggle>();
            btnCallback.SetIndex(i);
            btnCallback.functionName = "CallbackClickDisturbanceItem";
            btnCallback.eventReceiver = this.gameObject;

            SpecialItemType type = disturbances[i].GetItemType();
            SpecialItemData data = SpecialItemLoadManager.GetInstance().GetItemData(type);
            UISprite imgIcon = scaleParent.Find("obj_item_icon/spr_icon").GetComponent<UISprite>();
            imgIcon.spriteName = data.GetImg();
            scaleParent.Find("obj_item_count").gameObject.SetActive(true);
            scaleParent.Find("obj_item_time").gameObject.SetActive(false);
            int itemAmount = disturbances[i].GetItemAmount();
            UpdateTimeItemAmount(itemAmount, scaleParent);

            btnDisturbanceItemList.Add(btn);
        }
    }

    /// <summary>
    /// Shows the price of a default item and hides the multiply sign, which belongs to the count
    /// display.
    /// </summary>
    void UpdateTimeItemGoldPrice(int price, Transform parent)
    {
        UILabel labelCoin1 = parent.Find("obj_coin_price/label_coin").GetComponent<UILabel>();
        labelCoin1.text = price.ToString();

        GameObject spr_multi_sign = parent.Find("obj_item_count/spr_multi_sign").gameObject;
        spr_multi_sign.gameObject.SetActive(false);
    }

    /// <summary>
    /// Redraws a count as digit objects to the left of the multiply sign. Every other child of
    /// obj_item_count is destroyed first, so repeated calls do not stack digits. Unity defers the
    /// destruction to the end of the frame, which keeps the foreach over the children intact.
    /// </summary>
    void UpdateTimeItemAmount(int amount, Transform parent)
    {
        Transform spr_multi_sign = parent.Find("obj_item_count/spr_multi_sign");
        foreach (Transform t in spr_multi_sign.parent)
        {
            if (t.name != spr_multi_sign.name)
            {
                DestroyObject(t.gameObject);
            }
        }

        string amountStr = Mathf.Abs(amount).ToString();
        for (int i = 0; i < amountStr.Length; i++)
        {
            char[] amountCh = amountStr.ToCharArray();

            GameObject amountNumObj = Instantiate(Resources.Load("Prefab/pre_shop_item_amount_num")) as GameObject;
            amountNumObj.transform.parent = spr_multi_sign.parent;
            // The i-th digit from the right goes 15 × (i + 1) units left of the sign: 12 puts 2 at
            // sign x - 15 and 1 at sign x - 30. Mathf.Abs has already dropped any minus.
            amountNumObj.transform.localPosition = new Vector3(spr_multi_sign.localPosition.x - 15 * (i + 1), 3, 0);
            amountNumObj.transform.localScale = Vector3.one;
            amountNumObj.transform.Find("spr_num").GetComponent<UISprite>().spriteName = "img_itemnum_0" + amountCh[amountStr.Length - i - 1].ToString();
        }

    }

    /// <summary>
    /// Draws an item's time change. The sign sprite depends on whether the time is above zero; zero
    /// gets the second sprite. Digits run right to left from x 15 in 10-unit steps, then the sign
    /// moves just left of them. For example, -5 puts 5 at 15 and the sign at 5, while 12 puts 2 at
    /// 15, 1 at 5 and the sign at -5.
    /// </summary>
    void UpdateTimeItemTime(int time, Transform parent)
    {
        UISprite sec = parent.Find("spr_sign").GetComponent<UISprite>();

        if (time > 0)
        {
            sec.spriteName = "num_itemsec_10";
        }
        else
        {
            sec.spriteName = "num_itemsec_11";
        }
        string deltaSec = Mathf.Abs(time).ToString();
        for (int i = 0; i < deltaSec.Length; i++)
        {
            char[] chs = deltaSec.ToCharArray();

            GameObject num = Instantiate(Resources.Load("Prefab/pre_inventory_time_num")) as GameObject;
            num.transform.parent = sec.transform.parent;
            num.transform.localPosition = new Vector3(15 - 10 * i, sec.transform.localPosition.y, 0);
            num.transform.localScale = Vector3.one;
            num.transform.Find("spr_num").GetComponent<UISprite>().spriteName = "num_itemsec_0" + chs[deltaSec.Length - i - 1].ToString();
        }
        sec.transform.localPosition = new Vector3((15 - deltaSec.Length * 10), sec.transform.localPosition.y, 0);
    }

    /// <summary>
    /// Shows the top timer as up to four digit sprites (tens, ones, tenths, hundredths), truncating
    /// rather than rounding. For 12.345 it gets 12 and 34 and shows 1, 2, 3 and 4. Below 10 seconds
    /// the tens sprite is hidden.
    /// </summary>
    void UpdateSelectFirstNumTimeCount(float time)
    {
        int intTime = (int)time;
        int hundredths = (int)(100 * (time - intTime));

        int tensDigit = (int)(intTime * 0.1);
        if (tensDigit > 0)
        {
            sprTopTimeNum_1.spriteName = string.Format(imgPath_time, tensDigit.ToString());
            sprTopTimeNum_1.gameObject.SetActive(true);
        }
        else
        {
            sprTopTimeNum_1.gameObject.SetActive(false);
        }

        int onesDigit = intTime % 10;
        sprTopTimeNum_2.spriteName = string.Format(imgPath_time, onesDigit.ToString());

        int tenthsDigit = (int)(hundredths * 0.1);
        sprTopTimeNum_3.spriteName = string.Format(imgPath_time, tenthsDigit.ToString());

        int hundredthsDigit = hundredths % 10;
        sprTopTimeNum_4.spriteName = string.Format(imgPath_time, hundredthsDigit.ToString());
    }

    /// <summary>
    /// State 0 hides the clock on a still first frame, state 1 plays the normal timer at 6 frames
    /// per second, and state 2 plays the warning timer at 9. Any other value changes nothing.
    /// </summary>
    void UpdateClockCharAni(int state)
    {
        UISpriteAnimation ani = sprClockChar.gameObject.GetComponent<UISpriteAnimation>();
        if (state == 0)
        {
            objClock.SetActive(false);
            isClockAniNormalStart = false;
            isClockAniWarningStart = false;
            sprClockChar.spriteName = "img_timer01_01";
            ani.framesPerSecond = 0;
            ani.namePrefix = string.Empty;
        }
        else if (state == 1)
        {
            objClock.SetActive(true);
            ani.framesPerSecond = 6;
            ani.namePrefix = "img_timer01";
            isClockAniNormalStart = true;
            isClockAniWarningStart = false;
        }
        else if (state == 2)
        {
            objClock.SetActive(true);
            ani.framesPerSecond = 9;
            ani.namePrefix = "img_timer02";
            isClockAniNormalStart = false;
            isClockAniWarningStart = true;
        }
    }

    /// <summary>
    /// Shows the balls whose index is at most the whole seconds left: 4.7 shows balls 0 to 4, 0.5
    /// still shows ball 0, and 10 or more shows all ten.
    /// </summary>
    void UpdateClockBall(float time)
    {
        int intTime = (int)time;
        for (int i = 0; i < 10; i++)
        {
            if (i <= intTime)
            {
                clockBalls[i].SetActive(true);
            }
            else
            {
                clockBalls[i].SetActive(false);
            }

        }
    }

    /// <summary>
    /// Draws the centre countdown. The shown number is the truncated time plus one, so 4.3 seconds
    /// left shows 5. deltaTime is how long that number has been up: 0.7 s at 4.3.
    /// </summary>
    void UpdateInGameTimeCount(float time)
    {
        float timingValue = 0.1f; 

        float passedSec = time + 1f;
        int intTime = (int)passedSec;
        float floatTime = passedSec - intTime;

        float deltaTime = 1f - floatTime;

        float alphaValue = 0f;
        float scaleValue = 0.5f;

        // The digit is visible only from 0.1 to 0.4 s after it changes, fading from alpha 1 to 0
        // while its scale grows from 0.425 to 0.85. At 0.25 s the progress is 0.5, so alpha is 0.5
        // and scale is 0.75 × 0.85, about 0.64.
        if (deltaTime > timingValue && deltaTime < (DEFAULT_TIME_NUM_ANI + timingValue))
        {
            alphaValue = 1f - (deltaTime - timingValue) / DEFAULT_TIME_NUM_ANI;
            scaleValue = ((deltaTime - timingValue) / DEFAULT_TIME_NUM_ANI) * DEFAULT_START_TIME_NUM_SCALE + 0.5f;
            scaleValue = scaleValue * DEFAULT_END_TIME_NUM_SCALE;
  
        }
        else
        {
            alphaValue = 0f;
            scaleValue = 0.5f;
        }
		string deltaText = string.Empty;
		// At 3 shown seconds or fewer, the warning sprite set is used.
		if(intTime <= SEL_NUM_WARNING_TIME)
			deltaText = SEL_NUM_WARNING_TIME.ToString();


        //--- 일의 자리까지 다찼을떄 
        if (passedSec > 10f)
        {
            // Two digits are drawn once passedSec is above 10: 12.4 s left shows 1 and 3, with the
            // pulse scale on the shared parent. In the one-digit branch the parent moves 69 units
            // left and only the ones sprite scales.
            sprCenterTimeNum_1.gameObject.SetActive(true);
			sprCenterTimeNum_1.spriteName = string.Format (imgPath_timeCount, deltaText, (intTime / 10).ToString ());
            sprCenterTimeNum_2.spriteName = string.Format(imgPath_timeCount, deltaText, (intTime % 10).ToString());
            sprCenterTimeNum_1.alpha = alphaValue;
            sprCenterTimeNum_2.alpha = alphaValue;
            sprCenterTimeNum_1.transform.parent.localPosition = Vector3.zero;
            sprCenterTimeNum_2.transform.parent.localScale = new Vector3(scaleValue, scaleValue, 1f);
            sprCenterTimeNum_2.transform.localScale = Vector3.one;
        }
        else
        {
            sprCenterTimeNum_1.gameObject.SetActive(false);
            sprCenterTimeNum_2.alpha = alphaValue;
            sprCenterTimeNum_2.spriteName = string.Format(imgPath_timeCount, deltaText, (intTime % 10).ToString());

            sprCenterTimeNum_1.transform.parent.localPosition = new Vector3(-69, 0, 0);
            sprCenterTimeNum_2.transform.parent.localScale = Vector3.one;
            sprCenterTimeNum_2.transform.localScale = new Vector3(scaleValue, scaleValue, 1f);
        }
    }

    /// <summary>
    /// The circle fills over each second: with 4.3 s left it is at 0.7. It restarts from nearly
    /// empty whenever the shown number changes.
    /// </summary>
    void UpdateTimeCircle(float time)
    {
        int intTime = (int)time;
        float floatTime = time - intTime;

        spr_circle.fillAmount = 1f - floatTime;
    }

    /// <summary>
    /// From nine games on, the rows no longer fit, so the scroll view is enabled and moved by
    /// clipingCenter. Before that, each call shifts the whole panel up by one cell height.
    /// </summary>
    void UpdateScrollResultPosition()
    {
        float cellHeight = resultGrid.cellHeight;
        if (mgrMas.GetGameCount() >= 9)
        {
            panelScrollResult.GetComponent<UIScrollView>().enabled = true;
            panelScrollResult.GetComponent<UIScrollView>().MoveRelative(clipingCenter);
        }
        else
        {
            panelScrollResult.transform.localPosition += new Vector3(0f, cellHeight, 0);
        }
    }

    /// <summary>
    /// Reveals the row for the current game and fills in the previous row from the user's last
    /// result. The game count must be below 15, the number of rows MakeResultObjs built.
    /// </summary>
    void UpdateScrollResult()
    {
        int gameCount = mgrMas.GetGameCount();

        GameObject resultParent = resultObjsList[gameCount];

        // The row for gameCount appears only once the user has as many results as the game count.
        if (mgrMas.GetUserResultCnt() == gameCount)
        {
            resultParent.SetActive(true);
        }

        resultGrid.repositionNow = true;

        //--- 결과 데이터 채우기 ---//
        GameResultData data = mgrMas.GetUserLastResultData();


        //--- 마지막 라운드 애니메이션 끝난 이후 
        if (mgrMas.GetGameSection() == 0)
        {
            // The list moves only in section 0, and UpdateScrollResultPosition chooses between
            // scrolling and shifting.
            UpdateScrollResultPosition();
        }

        if (data != null)
        {
            // The last result belongs to row GetUserResultCnt() - 1, the row an earlier call
            // revealed.
            int idx = mgrMas.GetUserResultCnt() - 1;
            Transform obj_nums = resultObjsList[idx].transform.Find("obj_nums");
            Transform obj_results = resultObjsList[idx].transform.Find("obj_results");
            resultObjsList[idx].transform.Find(sprName_commonBg).GetComponent<UISprite>().spriteName = "img_resultbox_bg1";
            
            obj_nums.gameObject.SetActive(true);
            obj_results.gameObject.SetActive(true);

            // A timed-out turn shows the timeout sprite in every number slot and hides all result
            // icons.
            if (data.IsTimeOut())
            {
                for (int i = 0; i < Util.NUM_COUNT; i++)
                {
                    obj_nums.Find("spr_num_" + (i + 1)).GetComponent<UISprite>().spriteName = "img_resultboxnum_10";
                    obj_results.Find("spr_res_" + (i + 1)).gameObject.SetActive(false);
                }
            }
            else
            {
                int hrt = data.GetTotalHr();
                int hit = data.GetTotalHit();
                int out1 = data.GetTotalOu();

                // Icons are dealt in slot order: outs first, then hits, then home runs. One out,
                // one hit and one home run give slots 1, 2 and 3 the icons 3, 2 and 1. A slot left
                // over keeps its previous icon.
                for (int i = 0; i < Util.NUM_COUNT; i++)
                {
                    obj_nums.Find("spr_num_" + (i + 1)).GetComponent<UISprite>().spriteName = imgPath_resultNum + data.GetNumResult(i).GetNum();

                    if (out1 > 0)
                    {
                        obj_results.Find("spr_res_" + (i + 1)).GetComponent<UISprite>().spriteName = imgPath_resultIcon + 3;
                        out1 -= 1;
                    }
                    else if (hit > 0)
                    {
                        obj_results.Find("spr_res_" + (i + 1)).GetComponent<UISprite>().spriteName = imgPath_resultIcon + 2;
                        hit -= 1;
                    }
                    else if (hrt > 0)
                    {
                        obj_results.Find("spr_res_" + (i + 1)).GetComponent<UISprite>().spriteName = imgPath_resultIcon + 1;
                        hrt -= 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Number-selection phase. After UIUtil.SetAllActive(mPanel, false), only the top bar and the
    /// top timer are turned back on, and the top bar gets the number-selection title.
    /// </summary>
    void UpdateUISelectFirstNum()
    {
        mPanel.SetActive(true);
        UIUtil.SetAllActive(mPanel, false);

        //--- add top involved ui ---// 
        anchorTop.SetActive(true);
        UIUtil.SetAllActive(moveNodeTop, false);
        barTop.SetActive(true);
        objTopTime.SetActive(true);
        ChangeTopBarTitle(imgPath_titleNumSel);
    }

    /// <summary>
    /// Start-of-match screen with both names. With sound on, an object tagged ReadySound is
    /// destroyed here.
    /// </summary>
    void UpdateUIGameStartAni()
    {
        mPanel.SetActive(true);
        UIUtil.SetAllActive(mPanel, false);

        anchorCenter.SetActive(true);
        UIUtil.SetAllActive(anchorCenter, false);

        objGameStart.SetActive(true);
        UILabel vsEnemyName = objGameStart.transform.Find("obj_enemy_info/label_name").GetComponent<UILabel> ();
		vsEnemyName.text = EnemyDataManager.GetInstance ().Name;
		UILabel vsPlayerName = objGameStart.transform.Find ("obj_player_info/label_name").GetComponent<UILabel> ();
		vsPlayerName.text = UserDataManager.GetInstance ().GetCharName ();
		if (UserDataManager.GetInstance ().GetIsSoundTurnOn () &&
		    GameObject.FindGameObjectWithTag("ReadySound") != null) {
			Destroy (GameObject.FindGameObjectWithTag ("ReadySound"));
		}

    }

    /// <summary>
    /// Replaces the top game-count digits. The old objects are destroyed, then new digits are
    /// placed right to left, 23 units apart from x 4, so 10 puts 0 at 4 and 1 at -19.
    /// </summary>
    void UpdateTopGameCount(int count)
    {
        if (objsGameCount != null)
        {
            for (int i = 0; i < objsGameCount.Length; i++)
            {
                Destroy(objsGameCount[i]);
            }
        }

        string countStr = count.ToString();
        char[] counts = countStr.ToCharArray();
        objsGameCount = new GameObject[counts.Length];

        for (int i = 0; i < counts.Length; i++)
        {
            objsGameCount[i] = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_game_count_top_num"))) as GameObject;
            objsGameCount[i].transform.parent = objTopGameCount.transform;
            objsGameCount[i].transform.localPosition = new Vector3(4 - 23 * i, 0, 0);
            objsGameCount[i].transform.localScale = Vector3.one;

            UISprite sprNum = objsGameCount[i].GetComponent<UISprite>();
            sprNum.spriteName = "img_inningnum2_0" + counts[counts.Length - i - 1];
        }
    }

    /// <summary>
    /// Locks each default item of the user's side that costs more than the coin balance, after
    /// refreshing that balance. It only locks buttons; InitItemEnable is what enables them again.
    /// </summary>
    void UpdateCheckDefaultItemPrice()
    {

        List<UIButton> defaultItemsBtnList;
        List<GameObject> xIconList;
        List<int> defaultItemPriceList;
        if (mgrMas.IsUserDefence())
        {
            defaultItemsBtnList = btnBallItemsList;
            xIconList = xIconBallItemList;
            defaultItemPriceList = itemPriceBallList;
        }
        else
        {
            defaultItemsBtnList = btnBatItemsList;
            xIconList = xIconBatItemList;
            defaultItemPriceList = itemPriceBatList;
        }

        UpdateUserCoin();
        int index = 0;
        // Prices and buttons share indexes because default items come first in both lists.
        foreach (int price in defaultItemPriceList)
        {
            if (index >= Util.DEFAULT_ITEM_CNT)
            {
                break;
            }
            if (mCoin < price)
            {
                defaultItemsBtnList[index].isEnabled = false;
                xIconList[index].SetActive(true);
            }
            index++;
        }
    }

	/// <summary>
	/// Writes the mission's info into the first UILabel under the banner. With no mission, the
	/// label keeps its old text.
	/// </summary>
	void UpdateMissionInfo()
	{
		MissionBonusData mission = mgrMas.GetMissionData ();
		if (mission != null) {
			objMission.transform.GetComponentInChildren<UILabel>().text = mission.GetInfo().ToString();
		}

	}

    /// <summary>
    /// Shows the user's three chosen numbers, so GetUserNum must return at least three.
    /// </summary>
    public void CallbackUpdateMySelNums()
    {

        int[] nums = mgrMas.GetUserNum();

        spr_myNum_1.spriteName = imgPath_selNum + nums[0];
        spr_myNum_2.spriteName = imgPath_selNum + nums[1];
        spr_myNum_3.spriteName = imgPath_selNum + nums[2];
    }

    public float GetLastTime()
    {
        return lastTime;
    }

    /// <summary>
    /// Extra-play phase: a 10-second top timer runs in ExtraPlayReadyCountTime. It is started by
    /// name so CallbackFinishExtraPlayCountTime can stop just that coroutine.
    /// </summary>
    public void CallbackExtraPlay()
    {
        mPanel.SetActive(true);
        UIUtil.SetAllActive(mPanel, false);

        //--- add top involved ui ---//
        anchorTop.SetActive(true);
        UIUtil.SetAllActive(moveNodeTop, false);
        objTopTime.SetActive(true);
        InitCountTime(10);
        StartCoroutine("ExtraPlayReadyCountTime");
    }

	public void CallbackShowMission()
	{

		mPanel.SetActive (false);
	}


    /// <summary>
    /// Side-selection phase. StopAllCoroutines first ends the countdown and any item or coaching
    /// coroutines. Then the bottom bars show both names, and the top bar shows the side-selection
    /// title and the user's numbers.
    /// </summary>
    public void CallBackSelectSide()
    {
        StopAllCoroutines();
        mPanel.SetActive(true);
        UIUtil.SetAllActive(mPanel, false);

        //--- add bottom involved ui ---//
        anchorBottomLeft.SetActive(true);
        anchorBottomRight.SetActive(true);
        UIUtil.SetAllActive(anchorBottomLeft, false);
        barBottomL.SetActive(true);
        barBottomR.SetActive(true);

        //--- add bottom_L involved ui ---//
        string userName = UserDataManager.GetInstance().GetCharName();
        barBottomL.transform.Find("label").GetComponent<UILabel>().text = userName;

        //--- add bottom_R involved ui ---//
        string enemyName = EnemyDataManager.GetInstance().Name;
        barBottomR.transform.Find("label").GetComponent<UILabel>().text = enemyName;

        anchorTop.SetActive(true);
        UIUtil.SetAllActive(moveNodeTop, false);
        barTop.SetActive(true);
        objTopTime.SetActive(false);
        ChangeTopBarTitle(imgPath_titleSideSel);
        CallbackUpdateMySelNums();

    }
    /// <summary>
    /// With sound on, any earlier looped music is deleted so that only one loop plays, then the
    /// side-transition loop starts.
    /// </summary>
    public void CallbackSideTransition()
    {
        if (UserDataManager.GetInstance().GetIsSoundTurnOn ()) {
			if(mAudioPlaying != null)
			{
				Util.DeleteSound (mAudioPlaying);
			}
			mAudioPlaying = Util.PlaySoundLoop ("Attack_n_Defence_BGM_Loop_02");
        }
        mPanel.SetActive(false);
    }
	
    /// <summary>
    /// Match phase: shows the full HUD with side-specific art and animations, updates the result
    /// list and counters, shows the user's item column and starts the countdown.
    /// </summary>
    public void CallbackPlayMatch()
    {
        mPanel.SetActive(true);
        UIUtil.SetAllActive(mPanel, false);

        anchorTop.SetActive(true);
		moveNodeTop.GetComponent<Animation> ().Play ();

        //--- left ---//
        anchorTopLeft.SetActive(true);
        anchorTopRight.SetActive(true);
        anchorLeft.SetActive(true);
        moveNodeLeft.GetComponent<Animation>().Play();

        UIUtil.SetAllActive(moveNodeTop, false);
        barTopEnemy.SetActive(true);


        if (EnemyDataManager.GetInstance().OnlyPC)
        {
            barTopEnemy.transform.Find("spr_text").gameObject.SetActive(false);
            barTopEnemy.transform.Find("spr_ai").gameObject.SetActive(true);
        }
        else
        {
            barTopEnemy.transform.Find("spr_text").gameObject.SetActive(true);
            barTopEnemy.transform.Find("spr_ai").gameObject.SetActive(false);
        }

        barTopUser.SetActive(true);
        btnHome.SetActive(true);
        objTopGameCount.SetActive(true);
        objClock.SetActive(true);

        anchorCenter.SetActive(true);
        UIUtil.SetAllActive(anchorCenter, false);
        objCenterTime.SetActive(true);

        // Defence uses the second and fourth bar art and the animations without the trailing 1.
        // Attack uses the other pair. The mission banner is only ever shown on defence.
        if (mgrMas.IsUserDefence())
        {
            sprTopUser.spriteName = "img_userui_02";
            sprTopEnemy.spriteName = "img_userui_04";
            sprDefAtt.spriteName = "img_inningnum2_14";
			// The mission banner shows only on defence and only until the mission is complete. Its
			// label is found only once it is shown.
			if(mbMissionComplete == false)
			{
				objMission.SetActive(true);
				UpdateMissionInfo();
			}
			else
			{
				objMission.SetActive(false);
			}

            moveNodeTopLeft.GetComponent<Animation>().Play("IngameUser_info_L");
            moveNodeTopRight.GetComponent<Animation>().Play("Ingameenemy_info_R");
        }
        else
        {
            sprTopUser.spriteName = "img_userui_01";
            sprTopEnemy.spriteName = "img_userui_03";
            sprDefAtt.spriteName = "img_inningnum2_13";
			objMission.SetActive(false);
            moveNodeTopRight.GetComponent<Animation>().Play("Ingameenemy_info_R1");
            moveNodeTopLeft.GetComponent<Animation>().Play("IngameUser_info_L1");
        }

        

        UpdateScrollResult();
        // The master's game count starts at zero, so the top display shows it plus one.
        UpdateTopGameCount(mgrMas.GetGameCount() + 1);
        if (mgrMas.GetGameSection() == 0)
        {
            sprSection.spriteName = "img_inningnum2_11";
        }
        else
        {
            sprSection.spriteName = "img_inningnum2_12";
        }

        InitInGameItem();
        // Once a default item has been used this turn, its group stays locked, so the coin check
        // is skipped.
        if (!isUsedDefaultItem)
        {
            UpdateCheckDefaultItemPrice();
        }
        StartMatchCountTime();
    }

    /// <summary>
    /// Result phase: only the top bar with the result title stays visible, and the result music
    /// plays once if sound is on.
    /// </summary>
    public void CallbackShowResult()
    {
        UIUtil.SetAllActive(mPanel, false);

        anchorTop.SetActive(true);
        UIUtil.SetAllActive(moveNodeTop, false);
        barTop.SetActive(true);
        ChangeTopBarTitle(imgPath_titleResult);

        if (UserDataManager.GetInstance().GetIsSoundTurnOn())
        {
            Util.PlaySoundOneShot("Result_Scene_BGM_03");
        }
    }

    /// <summary>
    /// Stops the looped music and clears the handle, so a later CallbackSideTransition does not
    /// delete it a second time.
    /// </summary>
    public void CallbackPlayResultAni()
    {
		if (mAudioPlaying!= null) {
			Util.DeleteSound(mAudioPlaying);
			mAudioPlaying = null;
		}
        UIUtil.SetAllActive(mPanel, false);
    }

    /// <summary>
    /// Enables or disables every item button and the home button. The item lists are null until
    /// MakeItem runs, hence the checks. The home button must carry a UIImageButton.
    /// </summary>
    public void CallbackSetIsTouchable(bool touchable)
    {
        if (btnBatItemsList != null)
        {
            foreach (UIButton btn in btnBatItemsList)
            {
                btn.isEnabled = touchable;
            }
        }
        if (btnBallItemsList != null)
        {
            foreach (UIButton btn in btnBallItemsList)
            {
                btn.isEnabled = touchable;
            }
        }
        if (btnDisturbanceItemList != null)
        {
            foreach (UIButton btn in btnDisturbanceItemList)
            {
                btn.isEnabled = touchable;
            }
        }
        //--- UIButton's type is must be UIImageButton
        btnHome.GetComponent<UIImageButton>().isEnabled = touchable;

    }

    public void CallbackGameOver(GameOverType type)
    {
        mPanel.SetActive(false);
    }

    /// <summary>
    /// Stops only the extra-play countdown, which works because that coroutine was started by name.
    /// </summary>
    public void CallbackFinishExtraPlayCountTime()
    {
        StopCoroutine("ExtraPlayReadyCountTime");
    }

    /// <summary>
    /// Counts the extra-play timer down each frame. Once it falls below zero, it closes any popup
    /// and ends the game as a draw, and the game-over sound plays a second later. In a network
    /// match it then sends an extra-time request with m_do 0 through LoopSendPacket, passing
    /// mgrSel.ChangeAI as the last argument. This is skipped if the last packet received was the
    /// extra-time acknowledgement.
    /// </summary>
    IEnumerator ExtraPlayReadyCountTime()
    {
        while (lastTime >= 0f)
        {
            lastTime -= Time.deltaTime;
            UpdateSelectFirstNumTimeCount(lastTime);
            yield return 1;
        }

        if (GameObject.FindGameObjectWithTag("Popup") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("Popup"));
        }

        if(EnemyDataManager.GetInstance().IsPC)
        {
            mgrMas.GameOver(GameOverType.DRAW);
            yield return new WaitForSeconds(1f);
			Util.PlaySoundOneShot("sound_game_over_003");            
        }
        else
        {
            mgrMas.GameOver (GameOverType.DRAW);
			yield return new WaitForSeconds(1f);
			Util.PlaySoundOneShot("sound_game_over_003");

            if (UdpNetworkManager.GetInstance().LastRecvPacketType != PacketType.PACKET_EXTRA_TIME_ACK)
            {
                NBPExtraTime extraTimeReq = UdpNetworkManager.GetInstance().CreateBasePacket<NBPExtraTime>(PacketType.PACKET_EXTRA_TIME_REQ);
                extraTimeReq.m_do = 0;
                UdpNetworkManager.GetInstance().LoopSendPacket<NBPExtraTime>(this, extraTimeReq, 1f, mPanel.transform.parent, mgrMas.mgrSel.ChangeAI);
            }

        }
    }

    /// <summary>
    /// The main turn countdown, started by StartMatchCountTime. Each frame it drains lastTime
    /// unless a time item is running. In a match it then updates the centre number, clock and
    /// circle and handles coaching, warning sounds and item locking. Outside a match it only
    /// updates the top timer. The local timers start fresh on each run.
    /// </summary>
    IEnumerator CountTime()
    {
        float deltaTime = 0f;
        float warningDeltaTime = 1f;
        float defenceWarningDeltaTime = 1f;
        float enemySelectNumTime = 0f;
        float enemyUseBallTime = 0f;
        bool isShowedTimeWarningCoaching = false;
        bool isShowedSelectNumSpeedilyCoaching = false;
        bool isShowedPlayerUseBallAndEnemyUseBatCoaching = false;
        while (lastTime > 0f)
        {
            // While a time item runs, lastTime and every local timer stay frozen;
            // PlayNumChangedAni rewrites lastTime during that pause.
            if (isUsingTimeItem)
            {
                yield return 1;
                continue;
            }
            lastTime -= Time.deltaTime;
            deltaTime += Time.deltaTime;
			enemySelectNumTime += Time.deltaTime;


            if (mgrMas.IsMatching())
            {
                UpdateInGameTimeCount(lastTime);
                // The clock state follows lastTime: hidden above 10 s, normal from 10 s down to 3
                // s, and warning at 3 s and below. The flags stop each state from being set again
                // on every frame.
                if (lastTime > 10f)
                {
                    UpdateClockCharAni(0);
                }
                else if (lastTime <= 10f && lastTime > 3f && !isClockAniNormalStart)
                {
                    UpdateClockCharAni(1);
                }
                else if (lastTime <= 3f && !isClockAniWarningStart)
                {
                    UpdateClockCharAni(2);
                }

                //--- 코칭하기 ---//
                if (!mgrMas.IsUserDefence()) // 유저가 공격이면
                {
                    // On attack, the time-warning coaching shows once per run, on the first frame
                    // below 3 s.
                    if (lastTime < 3f && !isShowedTimeWarningCoaching)
                    {
                        ShowCoaching(false, CoachingType.TIME_WARNING);
                        isShowedTimeWarningCoaching = true;
                    }
                }
                else
                {
					// On defence, if the opponent picked two or more numbers within the first 3 s
					// of this run, that coaching shows once. Otherwise, after the player's
					// time-cutting item, enemyUseBallTime counts unpaused time. An answering
					// opponent item then gives one of two coachings, depending on whether it came
					// within 2 s or with under 1 s left.
					if (enemySelectNumTime < 3f &&
						mgrMas.GetCurrentEnemySelectedNumCnt () >= 2 &&
					    !isShowedSelectNumSpeedilyCoaching) {
						ShowCoaching (true, CoachingType.OPPOSITE_SET_NUM_SPEEDILY);
						isShowedSelectNumSpeedilyCoaching = true;
					} else {
						if (isPlayerUseBallItem) {
							enemyUseBallTime += Time.deltaTime;
							if (!isShowedPlayerUseBallAndEnemyUseBatCoaching) {
								if (enemyUseBallTime < 2f && isEnemyUseBallItem) {
									ShowCoaching (true, CoachingType.OPPOSITE_USE_ITEM_TWO_SECOND_LATER);
									isShowedPlayerUseBallAndEnemyUseBatCoaching = true;
								} else if (lastTime < 1f && isEnemyUseBallItem) {
									ShowCoaching (true, CoachingType.OPPOSITE_USE_ITEM_IN_LAST_SECOND);
									isShowedPlayerUseBallAndEnemyUseBatCoaching = true;
								}
							}
						}
					}
                }

                // The clock balls update once per accumulated second, not on every frame.
                if (deltaTime >= 1f)
                {
                    deltaTime = 0;
                    UpdateClockBall(lastTime);
                }
                if (lastTime > 0f && lastTime < 3f)
                {
                    // The tick sound plays once per second below 3 s. warningDeltaTime starts at
                    // 1, so the first tick sounds immediately.
                    if (UserDataManager.GetInstance().GetIsSoundTurnOn () && warningDeltaTime >= 1) {
						Util.PlaySoundOneShot("3_Seconds_time_count_02");
                        warningDeltaTime = 0f;
                    }
                    warningDeltaTime += Time.deltaTime;
                }

                if (mgrMas.IsUserDefence() && lastTime < MIN_TIME_USE_ITEM)
                {
                    if (defenceWarningDeltaTime >= 1f)
                    {
                        Util.PlaySoundOneShot("sound_attack_lock_bat_004");
                        defenceWarningDeltaTime = 0f;
                    }

                    // On defence below MIN_TIME_USE_ITEM seconds, both default and bought items
                    // are locked again on every frame.
                    UsedItemUnable(true);
                    UsedItemUnable(false);
                }

                UpdateTimeCircle(lastTime);
            }
            else
            {
                UpdateSelectFirstNumTimeCount(lastTime);
            }

            yield return 1;
        }

        // When time runs out, overlays are cleared and the master is told: CallbackPCUsedAllTime
        // on defence, CallbackPlayerUsedAllTime on attack.
        initObjects();

        if (mgrMas.IsUserDefence())
        {
            mgrMas.CallbackPCUsedAllTime();
        }
        else
        {
            mgrMas.CallbackPlayerUsedAllTime();
        }

        yield return true;
    }

    /// <summary>
    /// Locks one group on the user's side: the default items when isDefaultItem is true, the bought
    /// ones otherwise. It uses the ball list on defence and the bat list on attack.
    /// </summary>
    void UsedItemUnable(bool isDefaultItem)
    {
        List<UIButton> btnList = new List<UIButton>();
        List<GameObject> xIconList = new List<GameObject>();
        if (mgrMas.IsUserDefence())
        {
            btnList = btnBallItemsList;
            xIconList = xIconBallItemList;
        }
        else
        {
            btnList = btnBatItemsList;
            xIconList = xIconBatItemList;
        }
        int index = 0;
        foreach (UIButton btn in btnList)
        {
            // Index 0 to 2 are the default items, 3 and up the stocked ones: only the used group is
            // locked.
            if ((index < Util.DEFAULT_ITEM_CNT) == isDefaultItem)
            {
                btn.isEnabled = false;
                xIconList[index].SetActive(true);
            }
            index++;
        }
    }

    void PlayItemAniNew()
    {
        CallbackShowBallOrBatAni();
    }

    /// <summary>
    /// Plays the item's first animation according to the sign of itemDeltaTime. A negative change
    /// brings a ball in from the left; zero or positive brings a bat from the right. Each plays its
    /// sound if sound is on.
    /// </summary>
    public void CallbackShowBallOrBatAni()
    {
        int deltaTime = itemDeltaTime;

        GameObject show = Instantiate(Resources.Load("Prefab/pre_time_item_ani_ball_or_bat")) as GameObject;
        show.transform.parent = anchorCenter.transform;
        show.transform.localScale = Vector3.one;

        if (deltaTime < 0)
        {
            show.transform.localPosition = new Vector3(-600, 0, 0);
            show.transform.Find("spr_icon").GetComponent<UISprite>().spriteName = "ball01";
            show.GetComponent<Animation>().Play("Enchantment_Baseball_01_Ani");
            if (UserDataManager.GetInstance().GetIsSoundTurnOn())
            {
                Util.PlaySoundOneShot("MaGoo");
            }
        }
        else
        {
            show.transform.localPosition = new Vector3(600, 0, 0);
            show.transform.Find("spr_icon").GetComponent<UISprite>().spriteName = "bat01";
            show.GetComponent<Animation>().Play("Enchantment_Bat_01_Ani");
            if (UserDataManager.GetInstance().GetIsSoundTurnOn())
            {
                Util.PlaySoundOneShot("Special_Bat");
            }
        }
    }



    /// <summary>
    /// Shows the signed size of the item's time change as digits at half scale, with the minus or
    /// plus sign and the matching animation.
    /// </summary>
    public void CallbackShowNumAni()
    {
        int deltaTime = itemDeltaTime;
        GameObject show = Instantiate(Resources.Load("Prefab/pre_time_item_ani_num_parent")) as GameObject;
        show.transform.parent = anchorCenter.transform;

        show.transform.localScale = new Vector3(0.5f, 0.5f, 1);

        MakeTimeItemNums(show, deltaTime);

        if (deltaTime < 0)
        {
            show.transform.position = new Vector3(-600, 0, 0);
            show.transform.Find("spr_sign").GetComponent<UISprite>().spriteName = "img_num_minus";
            show.GetComponent<Animation>().Play("Enchantment_Minus_Time_01_Ani");
        }
        else
        {
            show.transform.position = new Vector3(-600, 0, 0);
            show.transform.Find("spr_sign").GetComponent<UISprite>().spriteName = "img_num_plus";
            show.GetComponent<Animation>().Play("Enchantment_Plus_Time_01_Ani");
        }
    }

    public void CallbackRemoveTimeItemNum()
    {
        StartCoroutine(RemoveTimeItemNum());
    }

    /// <summary>
    /// The tagged number object is looked up and destroyed one frame later, not at once.
    /// </summary>
    IEnumerator RemoveTimeItemNum()
    {
        yield return 1;
        if (GameObject.FindGameObjectWithTag("TimeItemNum") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("TimeItemNum"));
        }
    }

    public void CallbackRemoveTimeItemBallOrBat()
    {
        if (GameObject.FindGameObjectWithTag("TimeItemBallOrBat") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("TimeItemBallOrBat"));
        }
    }

    /// <summary>
    /// Builds digit objects left to right, one sprite width apart, with a prefix chosen by the
    /// sign: -12 gives the digits 1 then 2, both with the minus prefix.
    /// </summary>
    void MakeTimeItemNums(GameObject parent, int num)
    {
        string deltaSecStr = string.Empty;
        if (num < 0)//--- - ---//
        {
            deltaSecStr = "n1_0";
        }
        else//--- + ---//
        {
            deltaSecStr = "n2_0";
        }

        string deltaSec = Mathf.Abs(num).ToString();
        for (int i = 0; i < deltaSec.Length; i++)
        {

            char[] chs = deltaSec.ToCharArray();

            GameObject numPrefab = Instantiate(Resources.Load("Prefab/pre_time_item_ani_num")) as GameObject;
            numPrefab.transform.parent = parent.transform;
            UISprite sprNum = numPrefab.GetComponent<UISprite>();
            numPrefab.transform.localScale = Vector3.one;
            numPrefab.transform.localPosition = new Vector3(sprNum.width * i, 0, 0);
            sprNum.spriteName = deltaSecStr + chs[i].ToString();
        }
    }

    /// <summary>
    /// Refreshes the cached coin count and its label from UserDataManager.
    /// </summary>
    public void UpdateUserCoin()
    {
        mCoin = UserDataManager.GetInstance().GetCoinAmount();
        labelUserCoin.text = UserDataManager.GetInstance().GetCoinAmount().ToString();
    }
    
    #region 인게임 바 애니메이션 -> state 2

    public void CallbackGameStartAni()
    {
        UpdateUIGameStartAni();
    }

    #endregion

    #region 숫자선택 바 애니메이션 -> state 3

    /// <summary>
    /// Order matters: MakeItem builds the lists that Init and InitItemEnable walk, and the UI must
    /// be up before the countdown starts drawing into it.
    /// </summary>
    public void CallbackSelectFirstNum()
    {
        MakeItem();
        Init();
        UpdateUISelectFirstNum();
        StartMatchCountTime();
    }

    /// <summary>
    /// Coaching runs only in a match phase. A PC-only opponent gives 15 seconds, any other opponent
    /// 10. CountTime is started by name; CallbackFinishCountTime stops it with StopAllCoroutines.
    /// </summary>
    void StartMatchCountTime()
    {
        if (mgrMas.IsMatching())
        {
            CheckNormalCoaching();
        }
		if(EnemyDataManager.GetInstance().OnlyPC)
		{
			InitCountTime (15);	
		}
		else
		{
			 InitCountTime (10);
		}
       
        StartCoroutine("CountTime");
    }

    /// <summary>
    /// Resets the turn and stops every coroutine on this component, including item animations and
    /// coaching text.
    /// </summary>
    public void CallbackFinishCountTime()
    {
        Init();
        StopAllCoroutines();
    }

    #endregion

    #region 아이템 관련 함수
    /// <summary>
    /// Uses a disturbance item by its button index, which must also index the bought disturbance
    /// list, so the two lists must stay aligned. Against a PC the item is consumed at once, its
    /// button updated or removed, the effect shown and the use reported over HTTP with id 1000 plus
    /// the item type. In a network match the item is stored in currentItem and sent as a UDP
    /// request, and RecvPlayItemUse applies it.
    /// </summary>
    public void CallbackClickDisturbanceItem(int idx)
    {
        SpecialItem disturbanceItem = UserDataManager.GetInstance().GetBoughtDisturbanceItems()[idx];

		switch (disturbanceItem.GetItemType ()) {
		case SpecialItemType.GANGSTER:
			Util.PlaySoundOneShot ("interfare_item_gang_gun_001");
			break;
		case SpecialItemType.LIGHT:
			Util.PlaySoundOneShot ("interfare_item_small_bulbs_002");
			break;
		}
        if(EnemyDataManager.GetInstance().IsPC)
        {
            UserDataManager.GetInstance().UserSpecialItem(disturbanceItem);
            if (disturbanceItem.GetItemAmount() == 0)
            {
                RemoveDisturbanceItem(idx);
            }
            else
            {
                Transform scaleParent = btnDisturbanceItemList[idx].transform.Find("obj_scale_parent");
                UpdateTimeItemAmount(disturbanceItem.GetItemAmount(), scaleParent);
                UsedDisturbanceItem(idx, false);
            }

            ShowDisturbanceItemAni(disturbanceItem.GetItemType());
            JSONClass json = new JSONClass();
            json["SRID"] = UserDataManager.GetInstance().ClientID;
            json["ItemID"] = (1000 + (int)disturbanceItem.GetItemType()).ToString();
            useItemIdx = 1000 + (int)disturbanceItem.GetItemType();
            WebNetworkUtil.requestWithString("single_itemuse", json.ToString(), this, SingleItemUseCallback);
        }
        else
        {
            currentItem = new GamingItem();
            currentItem.Idx = idx;
            currentItem.GameType = ItemGameType.DISTURBANCE;
            currentItem.Value = disturbanceItem;

            NBPPlayItemUse packet = UdpNetworkManager.GetInstance().CreateBasePacket<NBPPlayItemUse>(PacketType.PACKET_PLAY_ITEM_USE_REQ);
            packet.m_item_index = 1000 + (int)disturbanceItem.GetItemType();
            // GANGSTER and LIGHT have their own purchase types; any other type is sent as a coin
            // purchase.
            switch (disturbanceItem.GetItemType())
            {
                case SpecialItemType.GANGSTER:
                    packet.m_purchase_type = (int)BuyType.DEFAULT_GANGSTAR;
                    break;
                case SpecialItemType.LIGHT:
                    packet.m_purchase_type = (int)BuyType.DEFAULT_LIGHT;
                    break;
                default:
                    packet.m_purchase_type = (int)BuyType.DEFAULT_COIN;
                    break;
            }  
            UdpNetworkManager.GetInstance().SendPacket<NBPPlayItemUse>(packet);
        }
    }

    /// <summary>
    /// GANGSTER spawns its car effect at the centre. LIGHT spawns at three-quarter scale at a
    /// random spot within ±300 by ±150. Other types show nothing.
    /// </summary>
    void ShowDisturbanceItemAni(SpecialItemType type)
    {
        switch (type)
        {
            case SpecialItemType.GANGSTER:
                GameObject gangster = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_disturbance_gangster_car"))) as GameObject;
                gangster.transform.parent = anchorCenter.transform;
                gangster.transform.localScale = Vector3.one;
                break;
            case SpecialItemType.LIGHT:
                GameObject light = Instantiate(Resources.Load(Util.MakeLoadPrefabPath("pre_disturbance_light"))) as GameObject;
                light.transform.parent = anchorCenter.transform;
                light.transform.localScale = new Vector3(0.75f, 0.75f, 0);
                light.transform.localPosition = UIUtil.MakeRandomPosition(-300, 300, -150, 150, 0, 0);
                break;
        }
    }

    /// <summary>
    /// Removes a used-up disturbance button and closes the gap. Each later button moves down 75
    /// units and its index drops by one, so indexes stay equal to list positions. Removing index 0
    /// of 3 turns buttons 1 and 2 into 0 and 1.
    /// </summary>
    void RemoveDisturbanceItem(int idx)
    {
        int target = btnDisturbanceItemList.Count - 1;
        if (idx < target)
        {
            int deltaNum = target - idx;
            for (int i = 1; i <= deltaNum; i++)
            {
                int num = idx + i;
                btnDisturbanceItemList[num].GetComponent<BtnToggle>().SetIndex((num) - 1);
                btnDisturbanceItemList[num].transform.localPosition += new Vector3(0, -75f, 0);
            }
        }

        Destroy(btnDisturbanceItemList[idx].gameObject);
        btnDisturbanceItemList.RemoveAt(idx);
    }

    /// <summary>
    /// state true enables the button and hides its X icon; false disables it and shows the icon.
    /// </summary>
    public void UsedDisturbanceItem(int idx, bool state)
    {
        UIButton btn = btnDisturbanceItemList[idx];
        btn.isEnabled = state;
        UISprite xIcon = btn.transform.Find("obj_scale_parent/spr_x_icon").GetComponent<UISprite>();
        xIcon.gameObject.SetActive(!state);
    }


    /// <summary>
    /// Handles a click on one of the user's time items. An idx below DEFAULT_ITEM_CNT is a default
    /// item paid with coins; any other idx is bought item idx - DEFAULT_ITEM_CNT. Clicks are
    /// ignored while a time item runs. Against a PC the effect happens here; in a network match
    /// only a request is sent.
    /// </summary>
    public void CallbackClickItem(int idx)
    {
        if (EnemyDataManager.GetInstance().IsPC)
        {
            if (isUsingTimeItem)
            {
                return;
            }

            // Item ids sent to the server are 1000 plus the item type.
            int itemTime = 0;
            int itemNum = 1000;
            if (idx < Util.DEFAULT_ITEM_CNT)
            {
                SpecialItemType type;
                if (mgrMas.IsUserDefence())
                {
                    type = SpecialItemEnumManger.GetDefaultBallItem(idx);
                }
                else
                {
                    type = SpecialItemEnumManger.GetDefaultBatItem(idx);
                }
                SpecialItemData itemData = SpecialItemLoadManager.GetInstance().GetItemData(type);
                int price = itemData.GetItemCost();
                int userCoin = UserDataManager.GetInstance().GetCoinAmount();

                // Without enough coins the click ends and nothing changes.
                if (userCoin >= price)
                {
                    UserDataManager.GetInstance().SetCoinAmount(userCoin - price);
                    UpdateUserCoin();
                    itemTime = itemData.GetTime();
                    itemTime = mgrMas.GetItemTime(itemTime);
                }
                else
                {
                    return;
                }
                // Only one default item per turn: all defaults lock, then the price check runs
                // again on the new balance.
                isUsedDefaultItem = true;
                UsedItemUnable(true);
                UpdateCheckDefaultItemPrice();
                itemNum += (int)itemData.GetItemType();
            }
            else
            {
                // Using the last copy of a bought item removes its button; otherwise the count is
                // redrawn. Then all bought items on this side lock for the turn.
                SpecialItem data;
                Transform scaleParent;
                if (mgrMas.IsUserDefence())
                {
                    data = UserDataManager.GetInstance().GetBoughtBallItems()[idx - Util.DEFAULT_ITEM_CNT];
                    scaleParent = btnBallItemsList[idx].transform.Find("obj_scale_parent");
                }
                else
                {
                    data = UserDataManager.GetInstance().GetBoughtBatItems()[idx - Util.DEFAULT_ITEM_CNT];
                    scaleParent = btnBatItemsList[idx].transform.Find("obj_scale_parent");
                }
                itemTime = data.GetItemTime();
                itemTime = mgrMas.GetItemTime(itemTime);
                UserDataManager.GetInstance().UserSpecialItem(data);

                if (data.GetItemAmount() == 0)
                {
                    RemoveCashItemObj(idx, scaleParent.parent.gameObject);
                }
                else
                {
                    UpdateTimeItemAmount(data.GetItemAmount(), scaleParent);
                }
                isUsedCashItem = true;
                UsedItemUnable(false);
                itemNum += (int)data.GetItemType();
            }

            MakeItemWorking(itemTime);

            // A negative time marks the player's item for the coaching in CountTime and tells the
            // master.
            if (itemTime < 0)
            {
                isPlayerUseBallItem = true;
                mgrMas.TellPCPlayerUseBallItem();
            }


            // The use is reported over HTTP, and useItemIdx keeps the id for a retry on 404.
            JSONClass json = new JSONClass();
            json["SRID"] = UserDataManager.GetInstance().ClientID;
            json["ItemID"] = string.Empty + itemNum;
            useItemIdx = itemNum;
            WebNetworkUtil.requestWithString("single_itemuse", json.ToString(), this, SingleItemUseCallback);
        }
        else
        {
            if (isUsingTimeItem)
            {
                return;
            }

            // The network path changes nothing locally. It checks coins, records the item in
            // currentItem and sends the request.
            int itemNum = 1000;
            int purchaseType = (int)BuyType.BUY_COIN;
            currentItem = new GamingItem();
            currentItem.Idx = idx;
            if (idx < Util.DEFAULT_ITEM_CNT)
            {
                SpecialItemType type;
                if (mgrMas.IsUserDefence())
                {
                    type = SpecialItemEnumManger.GetDefaultBallItem(idx);
                }
                else
                {
                    type = SpecialItemEnumManger.GetDefaultBatItem(idx);
                }
                SpecialItemData itemData = SpecialItemLoadManager.GetInstance().GetItemData(type);
                int price = itemData.GetItemCost();
                int userCoin = UserDataManager.GetInstance().GetCoinAmount();
                if (userCoin < price)
                {
                    return;
                }
                else
                {
                    currentItem.GameType = ItemGameType.COIN;
                    currentItem.Value = itemData;
                    itemNum += (int)itemData.GetItemType();
                }
            }
            else
            {
                SpecialItem data;
                Transform scaleParent;
                if (mgrMas.IsUserDefence())
                {
                    data = UserDataManager.GetInstance().GetBoughtBallItems()[idx - Util.DEFAULT_ITEM_CNT];
                    scaleParent = btnBallItemsList[idx].transform.Find("obj_scale_parent");
                }
                else
                {
                    data = UserDataManager.GetInstance().GetBoughtBatItems()[idx - Util.DEFAULT_ITEM_CNT];
                    scaleParent = btnBatItemsList[idx].transform.Find("obj_scale_parent");
                }
                currentItem.GameType = ItemGameType.INVENTORY;
                currentItem.transform = scaleParent;
                currentItem.Value = data;

                // A bought item is sent as a coupon purchase while copies remain, and as a coin
                // purchase once its count is zero.
                if (data.GetItemAmount() == 0)
                {
                    purchaseType = (int)BuyType.BUY_COIN;
                }
                else
                {
                    purchaseType = (int)BuyType.BUY_COUPON;
                }
                itemNum += (int)data.GetItemType();
            }

            NBPPlayItemUse packet = UdpNetworkManager.GetInstance().CreateBasePacket<NBPPlayItemUse>(PacketType.PACKET_PLAY_ITEM_USE_REQ);
            packet.m_item_index = itemNum;
            packet.m_purchase_type = purchaseType;
            UdpNetworkManager.GetInstance().SendPacket<NBPPlayItemUse>(packet);
        }
    }

    /// <summary>
    /// Started by name, so StopAllCoroutines in CallbackFinishCountTime or CallBackSelectSide ends
    /// a pending application.
    /// </summary>
    public void CallbackRecvPlayItemUse()
    {
        StartCoroutine("RecvPlayItemUse");
    }

    /// <summary>
    /// Applies the pending currentItem after the server reply. Time items first wait for any
    /// running time item to finish, plus 0.1 s if they had to wait, so two number changes never
    /// overlap. Disturbance items apply at once. currentItem is cleared at the end, and nothing
    /// happens if it is null.
    /// </summary>
    IEnumerator RecvPlayItemUse()
    {
        if (currentItem != null)
        {
            int itemTime = 0;
            if (currentItem.GameType != ItemGameType.DISTURBANCE)
            {
                bool usingTime = isUsingTimeItem;
                while (isUsingTimeItem)
                {
                    yield return 1;
                }
                if (usingTime)
                {
                    yield return new WaitForSeconds(.1f);
                }
            }


            switch (currentItem.GameType)
            {
                // COIN: deduct the price, lock the default items for the turn and start the time
                // change.
                case ItemGameType.COIN:
                    SpecialItemData itemData = currentItem.Value as SpecialItemData;
                    if (itemData != null)
                    {
                        int price = itemData.GetItemCost();
                        int userCoin = UserDataManager.GetInstance().GetCoinAmount();
                        UserDataManager.GetInstance().SetCoinAmount(userCoin - price);
                        itemTime = itemData.GetTime();
                        itemTime = mgrMas.GetItemTime(itemTime);
                    }
                    UpdateUserCoin();
                    isUsedDefaultItem = true;
                    Util.PlaySoundOneShot("sound_attack_lock_bat_004");
                    UsedItemUnable(true);
                    UpdateCheckDefaultItemPrice();
                    MakeItemWorking(itemTime);
                    if (itemTime < 0)
                    {
                        isPlayerUseBallItem = true;
                    }
                    break;
                // INVENTORY: consume one copy, redraw or remove the button, lock the bought items
                // and start the time change.
                case ItemGameType.INVENTORY:
                    SpecialItem tempItem = currentItem.Value as SpecialItem;
                    if (tempItem != null)
                    {
						UserDataManager.GetInstance().UserSpecialItem(tempItem);
                        if (tempItem.GetItemAmount() == 0)
                        {
                            RemoveCashItemObj(currentItem.Idx, currentItem.transform.parent.gameObject);
                        }
                        else
                        {
                            UpdateTimeItemAmount(tempItem.GetItemAmount(), currentItem.transform);
                        }
                    }
                    isUsedCashItem = true;
                    Util.PlaySoundOneShot("sound_attack_lock_bat_004");
                    UsedItemUnable(false);
                    itemTime = tempItem.GetItemTime();
                    itemTime = mgrMas.GetItemTime(itemTime);
                    MakeItemWorking(itemTime);
                    if (itemTime < 0)
                    {
                        isPlayerUseBallItem = true;
                    }
                    break;
                // DISTURBANCE: consume one copy, update or remove the button through the master's
                // reference to this component, and show the effect.
                case ItemGameType.DISTURBANCE:
                    tempItem = currentItem.Value as SpecialItem;
                    if (tempItem != null)
                    {
                        UserDataManager.GetInstance().UserSpecialItem(tempItem);
                        if (tempItem.GetItemAmount() == 0)
                        {
                            RemoveDisturbanceItem(currentItem.Idx);
                        }
                        else
                        {
                            Transform scaleParent = btnDisturbanceItemList[currentItem.Idx].transform.Find("obj_scale_parent");
                            UpdateTimeItemAmount(tempItem.GetItemAmount(), scaleParent);
                            mgrMas.mgrCom.UsedDisturbanceItem(currentItem.Idx, false);
                        }
                        ShowDisturbanceItemAni(tempItem.GetItemType());
                        Util.PlaySoundOneShot("sound_attack_lock_bat_004");
                    }
                    break;
            }
            currentItem = null;
        }
    }

    /// <summary>
    /// Applies an opponent's item in a network match. Disturbance items only show their effect.
    /// Time items run through ItemAniAndUseItem after any running time item.
    /// </summary>
    public void CallbackEnemyUseItem(SpecialItemType itemType)
    {
        if (SpecialItemEnumManger.IsDisturbanceItem(itemType))
        {
            ShowDisturbanceItemAni(itemType);
        }
        else
        {
            SpecialItemData itemData = SpecialItemLoadManager.GetInstance().GetItemData(itemType);
            int itemTime = itemData.GetTime();
            itemTime = mgrMas.GetItemTime(itemTime);
            StartCoroutine("ItemAniAndUseItem", itemTime);
        }
    }

    /// <summary>
    /// Same as above for a PC opponent, but WaitItemAniAndUseItem adds a random delay of up to one
    /// second.
    /// </summary>
    public void CallbackPCEnemyUseItem(SpecialItemType itemType)
    {
        if (SpecialItemEnumManger.IsDisturbanceItem(itemType))
        {
            ShowDisturbanceItemAni(itemType);
        }
        else
        {
            SpecialItemData itemData = SpecialItemLoadManager.GetInstance().GetItemData(itemType);
            int itemTime = itemData.GetTime();
            itemTime = mgrMas.GetItemTime(itemTime);
            StartCoroutine("WaitItemAniAndUseItem", itemTime);
        }
    }

    /// <summary>
    /// Waits for the current time item, then a random 0 to 1 s, then starts the opponent's time
    /// change. On attack it shows a coaching. A positive change after the player's negative item
    /// sets isEnemyUseBallItem for the coaching in CountTime.
    /// </summary>
    IEnumerator WaitItemAniAndUseItem(int itemTime)
    {
        while (isUsingTimeItem)
        {
            yield return 1;
        }

        float randTime = Random.Range(0f, 1f);
        yield return new WaitForSeconds(randTime);
        MakeItemWorking(itemTime);
        if (!mgrMas.IsUserDefence())
        {
            ShowCoaching(false, CoachingType.OPPOSITE_USE_ITEM);
        }
        if (itemTime > 0)
        {
            if (isPlayerUseBallItem)
            {
                isEnemyUseBallItem = true;
            }
        }
    }

    /// <summary>
    /// Same as WaitItemAniAndUseItem without the random delay, but with a 0.1 s gap when it had to
    /// wait.
    /// </summary>
    IEnumerator ItemAniAndUseItem(int itemTime)
    {
        bool usingTime = isUsingTimeItem;
        while (isUsingTimeItem)
        {
            yield return 1;
        }
        if (usingTime)
        {
            yield return new WaitForSeconds(.1f);
        }

        MakeItemWorking(itemTime);
        if (!mgrMas.IsUserDefence())
        {
            ShowCoaching(false, CoachingType.OPPOSITE_USE_ITEM);
        }
        if (itemTime > 0)
        {
            if (isPlayerUseBallItem)
            {
                isEnemyUseBallItem = true;
            }
        }
    }

    /// <summary>
    /// Starts a time change. isUsingTimeItem pauses the countdown and blocks clicks, touch is
    /// turned off, and itemDeltaTime holds the seconds for the animations that follow.
    /// CallbackFinishSetNumAni reverses the first two.
    /// </summary>
    void MakeItemWorking(int deltaTime)
    {
        isUsingTimeItem = true;
        CallbackSetIsTouchable(false);
        itemDeltaTime = deltaTime;
        PlayItemAniNew();
    }

    /// <summary>
    /// Uses itemDeltaTime as set by the latest MakeItemWorking.
    /// </summary>
    public void CallbackPlayNumChangedAni()
    {
        StartCoroutine(PlayNumChangedAni(itemDeltaTime));
    }

    public void CallbackPlayTimeItemEffect()
    {
        StartCoroutine(PlayTimeItemEffect());
    }

    /// <summary>
    /// Plays the particle effect once, mirrored when the change is not positive, then hides it. A
    /// UISpriteAnimation is added fresh each time and destroyed afterwards, so repeated calls do
    /// not pile up components.
    /// </summary>
    IEnumerator PlayTimeItemEffect()
    {
        if (itemDeltaTime > 0)
        {
            objItemEffect.transform.localScale = Vector3.one;
        }
        else
        {
            objItemEffect.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        UISprite spr = objItemEffect.transform.Find("parent/spr_effect").GetComponent<UISprite>();
        spr.spriteName = "Plus_Time_Particle_Effects_004";
        UISpriteAnimation ani = spr.gameObject.AddComponent<UISpriteAnimation>();
        ani.namePrefix = "Plus_Time_Particle_Effects";
        ani.loop = false;
        objItemEffect.SetActive(true);

        while (ani.isPlaying)
        {
            yield return 1;
        }
        objItemEffect.SetActive(false);
        Destroy(ani);
    }

    /// <summary>
    /// Ends a time change. Touch is given back here while the shown second is above 0. Items
    /// already used in this turn are then locked again, because InitItemEnable re-enables every
    /// button.
    /// </summary>
    public void CallbackFinishSetNumAni()
    {
        // PlayNumChangedAni raised the digits to depth 11 while changing; this puts them back to
        // 2.
        sprCenterTimeNum_1.depth = 2;
        sprCenterTimeNum_2.depth = 2;
        float passedSec = lastTime + 1f;
        // isUsingTimeItem is cleared first so that CountTime resumes.
        int intTime = (int)passedSec;
        isUsingTimeItem = false;
        if (intTime > 0)
        {
            CallbackSetIsTouchable(true);
        }
        InitItemEnable();
        if (isUsedCashItem)
        {
            UsedItemUnable(false);
        }
        if (isUsedDefaultItem)
        {
            UsedItemUnable(true);
        }
    }

    /// <summary>
    /// Steps the shown number from its current value toward that value plus deltaTime over 0.5 s,
    /// then writes the result into lastTime.
    /// </summary>
    IEnumerator PlayNumChangedAni(int deltaTime)
    {
        int currentNum = (int)lastTime + 1;
        int timeCnt = Mathf.Abs(deltaTime);
        float mTime = 0f;
        float intervalTime = 0f;
        int totalNum = currentNum + deltaTime;
        int deltaNum = 0;
        // The step is |deltaTime| / 3 + 1 with the sign of the change, and addCnt sets the tick
        // interval. For lastTime 4.6 and +5: start 5, target 10, step 2, addCnt 5 / 2 + 2 = 4 and
        // interval 0.125, so it shows 7, 9, then 10 after the cap.
        if (deltaTime > 0)
        {
            deltaNum = timeCnt / DELTA_COUNT + 1;
        }
        else
        {
            deltaNum = -(timeCnt / DELTA_COUNT + 1);
        }

        int addCnt = deltaTime / deltaNum + 1 + 1;
        float interval = DEFAULT_NUM_CHANGE_TIME / addCnt;
		while (mTime <= DEFAULT_NUM_CHANGE_TIME)
        {
            if (intervalTime >= interval)
            {
                currentNum += deltaNum;
                //--- 더하기 ---//
                if (deltaTime > 0)
                {
                    if (currentNum >= totalNum)
                    {
                        currentNum = totalNum;
                    }
                }
                //--- 빼기 ---//
                else
                {
                    // A subtraction never shows less than 3. For lastTime 6.2 and -4: start 7,
                    // target 3, step -2, so it shows 5, then 3. A zero change takes this branch
                    // with step -1, and the clamp to totalNum holds the number still.
                    if (currentNum <= 3)
                    {
                        currentNum = 3;
                    }
                    else if (currentNum <= totalNum)
                    {
                        currentNum = totalNum;
                    }
                }

                string deltaText = string.Empty;
                if (currentNum <= SEL_NUM_WARNING_TIME)
                    deltaText = SEL_NUM_WARNING_TIME.ToString();
 
                // Depth 11 lifts the digits above other widgets during the change.
                sprCenterTimeNum_1.depth = 11;
                sprCenterTimeNum_2.depth = 11;
                if (currentNum >= 10)
                {
                    sprCenterTimeNum_1.gameObject.SetActive(true);
                    sprCenterTimeNum_1.spriteName = string.Format(imgPath_timeCount, deltaText, (currentNum / 10).ToString());
                    sprCenterTimeNum_2.spriteName = string.Format(imgPath_timeCount, deltaText, (currentNum % 10).ToString());
                    sprCenterTimeNum_1.alpha = 1f;
                    sprCenterTimeNum_2.alpha = 1f;
                    sprCenterTimeNum_1.transform.parent.localPosition = Vector3.one;
                    sprCenterTimeNum_2.transform.parent.localScale = Vector3.one;
                    sprCenterTimeNum_2.transform.localScale = Vector3.one;
                }
                else
                {
                    sprCenterTimeNum_1.gameObject.SetActive(false);
                    sprCenterTimeNum_2.alpha = 1f;
                    sprCenterTimeNum_2.spriteName = string.Format(imgPath_timeCount, deltaText, (currentNum % 10).ToString());

                    sprCenterTimeNum_1.transform.parent.localPosition = new Vector3(-69, 0, 0);
                    sprCenterTimeNum_2.transform.parent.localScale = Vector3.one;
                    sprCenterTimeNum_2.transform.localScale = Vector3.one;
                }

                if (UserDataManager.GetInstance().GetIsSoundTurnOn())
                {
                    Util.PlaySoundOneShot("Magu_Bat_Time_Count_03");
                }

                intervalTime = 0f;
            }
            mTime += Time.deltaTime;
            intervalTime += Time.deltaTime;
            yield return 1;
        }

		if (sprCenterTimeNum_1.gameObject.activeInHierarchy) {
			sprCenterTimeNum_1.GetComponent<Animation> ().Play ("Time_Count_Set_01_Ani");
		}
        sprCenterTimeNum_2.GetComponent<Animation>().Play("Time_Count_Set_01_Ani");
        // The fraction of lastTime is dropped and the change added, with a floor of 2: 6.2 minus 4
        // becomes 2, which shows as 3.
        lastTime = (int)lastTime + deltaTime;
		if(lastTime < 2f)
		{
			lastTime = 2f;
		}
		UpdateClockBall (lastTime);
        yield return true;
    }

    /// <summary>
    /// Removes a bought item's button after its last copy is used and closes the gap. Later buttons
    /// move up 67 units and their indexes drop by one. The button and X-icon lists lose the same
    /// entry and stay aligned. The price lists hold defaults only, so they need no change.
    /// </summary>
    void RemoveCashItemObj(int idx, GameObject obj)
    {
        DestroyObject(obj);

        int target;
        List<UIButton> btnList;
        List<GameObject> XIconList;

        if (mgrMas.IsUserDefence())
        {
            btnList = btnBallItemsList;
            target = btnList.Count - 1;
            XIconList = xIconBallItemList;
        }
        else
        {
            btnList = btnBatItemsList;
            XIconList = xIconBatItemList;
            target = btnList.Count - 1;
        }

        if (idx < target)
        {
            int deltaNum = target - idx;
            for (int i = 1; i <= deltaNum; i++)
            {
                int num = idx + i;
                btnList[num].GetComponent<BtnToggle>().SetIndex((num) - 1);
                btnList[num].transform.localPosition += new Vector3(0, 67f, 0);
            }
        }
        btnList.RemoveAt(idx);
        XIconList.RemoveAt(idx);
    }

    #endregion

    #region 코칭하기

    /// <summary>
    /// Picks an opening coaching for the turn; nothing shows without an equipped character. The
    /// first game gets the motto. Later games compare both sides' last results: home-run difference
    /// first, then hit difference, then specific result lines. A difference larger than 2 shows
    /// nothing from that branch.
    /// </summary>
    void CheckNormalCoaching()
    {
        if (UserDataManager.GetInstance().GetCurrentEquippedChar() == CharacterType.NONE)
        {
            return;
        }

        if (mgrMas.GetGameCount() == 0)
        {
            ShowCoaching(mgrMas.IsUserDefence(), CoachingType.MOTTO);
        }
        else
        {
            // From the second game on, both last results must exist, since they are used without a
            // null check.
            GameResultData userLastData = mgrMas.GetUserLastResultData();
            int userLastHr = userLastData.GetTotalHr();
            int userLastHit = userLastData.GetTotalHit();

            GameResultData enemyLastData = mgrMas.GetEnemyLastResultData();
            int enemyLastHr = enemyLastData.GetTotalHr();
            int enemyLastHit = enemyLastData.GetTotalHit();

            // MY_THREE_HR can be followed by another coaching below. ShowCoaching destroys the
            // previous bubble, so the later one replaces it.
            if (mgrMas.IsUserDefence() && userLastHr == 3)
            {
                ShowCoaching(mgrMas.IsUserDefence(), CoachingType.MY_THREE_HR);
            }

            if (Mathf.Abs(userLastHr - enemyLastHr) > 0)
            {
                if (userLastHr - enemyLastHr == 1)
                {
                    ShowCoaching(mgrMas.IsUserDefence(), CoachingType.ONE_HR_UPPER);
                }
                else if (userLastHr - enemyLastHr == 2)
                {
                    ShowCoaching(mgrMas.IsUserDefence(), CoachingType.TWO_HR_UPPER);
                }
                else if (userLastHr - enemyLastHr == -1)
                {
                    ShowCoaching(mgrMas.IsUserDefence(), CoachingType.ONE_HR_LOWER);
                }
                else if (userLastHr - enemyLastHr == -2)
                {
                    ShowCoaching(mgrMas.IsUserDefence(), CoachingType.TWO_HR_LOWER);
                }
            }
            else if (Mathf.Abs(userLastHit - enemyLastHit) > 0)
            {
                if (userLastHit - enemyLastHit == 1)
                {
                    ShowCoaching(mgrMas.IsUserDefence(), CoachingType.ONE_HIT_UPPER);
                }
                else if (userLastHit - enemyLastHit == 2)
                {
                    ShowCoaching(mgrMas.IsUserDefence(), CoachingType.TWO_HIT_UPPER);
                }
                else if (userLastHit - enemyLastHit == -1)
                {
                    ShowCoaching(mgrMas.IsUserDefence(), CoachingType.ONE_HIT_LOWER);
                }
                else if (userLastHit - enemyLastHit == -2)
                {
                    ShowCoaching(mgrMas.IsUserDefence(), CoachingType.TWO_HIT_LOWER);
                }
            }
            else if (userLastHit == 1 && userLastHr == 1)
            {
                ShowCoaching(mgrMas.IsUserDefence(), CoachingType.MY_ONE_HR_ONE_HIT);
            }
            else if (enemyLastHr == 1 && enemyLastHit == 1)
            {
                ShowCoaching(mgrMas.IsUserDefence(), CoachingType.OPPOSITE_ONE_HR_ONE_HIT);
            }
            else if (userLastHit == 3)
            {
                ShowCoaching(mgrMas.IsUserDefence(), CoachingType.MY_THREE_HIT);
            }
            else if (enemyLastHit == 3)
            {
                ShowCoaching(mgrMas.IsUserDefence(), CoachingType.OPPOSITE_THREE_HIT);
            }
            
        }
    }

    /// <param name="isDef">user is defence or NOT</param>
    /// <param name="type">coaching type</param>
    void ShowCoaching(bool isDef, CoachingType type)
    {
        //--- Close Before Coaching ---//
        if (GameObject.FindGameObjectWithTag("Coaching") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("Coaching"));
            StopCoroutine("ShowLabelText");
        }

        // Builds one bubble, replacing any open one. Its life runs as a chain. The character
        // scales and fades in, then CallbackCoachCharFinishScale widens the text background from
        // 114 to 325. CallbackCoachTextFinishWidth starts ShowLabelText, which shows the text for
        // a second and calls CloseCoaching. The final tween destroys the bubble.
        CharacterType charType = UserDataManager.GetInstance().GetCurrentEquippedChar();
        if (charType == CharacterType.NONE)
        {
            return;
        }

		Util.PlaySoundOneShot ("sound_attack_character_001");

        //--- Makeing Coaching Obj ---//
        GameObject coaching = Instantiate(Resources.Load("Prefab/pre_coaching")) as GameObject;
        coaching.transform.parent = anchorTopRight.transform;
        coaching.transform.localScale = Vector3.one;
        coaching.transform.localPosition = new Vector3(-2, -270, 0);

        CoachingData coachingData = CoachingLoadManager.GetInstance().GetCoachingData(isDef, type);
        CharacterData charData = CharacterLoadManager.GetInstance().GetCharacterData(charType);
        
        GameObject objCharacter = coaching.transform.Find("spr_char").gameObject;

        if (isDef)
        {
            objCharacter.GetComponent<UISprite>().spriteName = charData.GetDefCoachImg();
        }
        else
        {
            objCharacter.GetComponent<UISprite>().spriteName = charData.GetAttCoachImg();
        }
        

        GameObject textBg = coaching.transform.Find("spr_text_bg").gameObject;
        GameObject labelText = textBg.transform.Find("label_text").gameObject;
        labelText.GetComponent<UILabel>().text = coachingData.GetCoaching(charData.GetCharType());

        //--- Play Ani ---// 전개 캐릭터 줌
        objCharacter.AddComponent<TweenScale>();
        objCharacter.AddComponent<TweenAlpha>();
        // The callback string must match the name of CallbackCoachCharFinishScale below.
        GameUtil.PlayAniScale(objCharacter, new Vector3(1.2f, 1.2f, 1f), new Vector3(1f, 1f, 1f), 0.1f, 0f, this.gameObject, "CallbackCoachCharFinishScale");
        GameUtil.PlayAniAlpha(objCharacter, 0.0f, 1f, 0.1f, 0f, null, string.Empty);
    }

    public void CallbackCoachCharFinishScale()
    {
        // Each step of the chain checks that the bubble still exists, since initObjects or a newer
        // ShowCoaching may have destroyed it.
        if (GameObject.FindGameObjectWithTag("Coaching") == null)
        {
            return;
        }
        GameObject textBg = GameObject.FindGameObjectWithTag("Coaching").transform.Find("spr_text_bg").gameObject;
        textBg.SetActive(true);
        textBg.AddComponent<TweenWidth>();
        GameUtil.PlayAniWidth(textBg, 114, 325, 0.1f, 0f, this.gameObject, "CallbackCoachTextFinishWidth");   
    }

    public void CallbackCoachTextFinishWidth()
    {
        //--- wait n sec, then finish coaching ---//
        if (GameObject.FindGameObjectWithTag("Coaching") == null)
        {
            return;
        }
        StartCoroutine("ShowLabelText");
    }

	/// <summary>
	/// Blocks touch through the master and opens the quit popup under the panel's parent.
	/// CallbackQuitMatch or CallbackRemovePopup closes it.
	/// </summary>
	public void CallbackQuitMatchPopup()
	{
		mgrMas.SetTouchable (false); // ---- set match false ----//
		UIUtil.MakePopup<PopupAlarmQuitMatch> (mPanel.transform.parent);
	}
	
	/// <summary>
	/// Like the quit popup, this blocks touch first; CallbackCloseMissionPopup gives it back.
	/// </summary>
	public void CallbackMissionPopup()
	{
		mgrMas.SetTouchable (false); // ---- set match false ----//
		UIUtil.MakePopup<PopupMission> (mPanel.transform.parent, Util.MakeLoadPrefabPath ("pre_mission_popup_panel"));
	}
	
	public void CallbackCloseMissionPopup()
	{
		RemovePopup ();
	}


	/// <summary>
	/// Switches the banner to its finished look and marks the mission complete.
	/// </summary>
	public void CallbackUpdateMissionUI()
	{
		objMission.transform.Find ("spr_text_finish").gameObject.SetActive (true);
		objMission.transform.Find ("spr_text").gameObject.SetActive (false);
		objMission.transform.Find ("spr_bg").GetComponent<UISprite> ().spriteName = "Img_Mission_Pop_Btn02_kr";
		mbMissionComplete  = true;
	}
	
	public void CallbackDebugNumsVisble()
	{
		GameObject obj_label = objDebugEnemyNums.transform.Find ("label").gameObject;
		obj_label.SetActive (!obj_label.activeInHierarchy);
	}
    /// <summary>
    /// Assumes a Coaching-tagged object exists; the callers check for one first. It is started by
    /// name so it can be stopped by name.
    /// </summary>
    IEnumerator ShowLabelText()
    {
        GameObject objLabelText = GameObject.FindGameObjectWithTag("Coaching").transform.Find("spr_text_bg/label_text").gameObject;
        objLabelText.SetActive(true);

        yield return new WaitForSeconds(1f);

        CloseCoaching(objLabelText);

        yield return true;
    }

    /// <summary>
    /// Hides the text and adds a fresh TweenWidth that narrows the background back to 114 in 0.1 s,
    /// ending in CallbackFinishCloseAndRemoveCoaching.
    /// </summary>
    void CloseCoaching(GameObject objLabelText)
    {
        GameObject parent = objLabelText.transform.parent.gameObject;
        objLabelText.SetActive(false);
        TweenWidth tw = parent.AddComponent<TweenWidth>();
        tw.from = 325;
        tw.to = 114;
        tw.duration = 0.1f;
        tw.eventReceiver = this.gameObject;
        tw.callWhenFinished = "CallbackFinishCloseAndRemoveCoaching";
        tw.ResetToBeginning();
    }

    public void CallbackFinishCloseAndRemoveCoaching()
    {
        Destroy(GameObject.FindGameObjectWithTag("Coaching"));    
    }

    #endregion

    #region SingleItemUseCallback
    /// <summary>
    /// Only a 404 is acted on: the report is resent with useItemIdx and the same callback, so it
    /// repeats for as long as 404 comes back. Any other status is ignored.
    /// </summary>
    void SingleItemUseCallback(int statusCode, string jsonString)
    {
        if (statusCode == 404)
        {
            JSONClass json = new JSONClass();
            json["SRID"] = UserDataManager.GetInstance().ClientID;
            json["ItemID"] = string.Empty + useItemIdx;
            WebNetworkUtil.requestWithString("single_itemuse", json.ToString(), this, SingleItemUseCallback);
        }
    }
    #endregion 
}
