/*
 * Builds and runs the main menu screen. Awake finds every panel, button, label and sprite under
 * anchor by fixed hierarchy paths, and binds button handlers by name. It also seeds the option
 * toggles from stored settings, hides the whole menu and registers the rewarded-ad callbacks.
 * Start runs afterwards as a coroutine: it calls Init to reset selections and set up networking,
 * in-app purchase and login, builds the data-driven UI only once data has loaded, and locks touch
 * input for one frame while rank and update requests go out. It then starts the music, may launch
 * the tutorial, moves the user info box clear of the ad banner, shows the banner and registers the
 * disconnect handler.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using GoogleMobileAds.Api;

using UnityEngine.Purchasing;

using OneStore;

public partial class MainMenuManager : MonoBehaviour
{
	/// <summary>
	/// Starts true and, together with the sound setting, decides in Start whether the main title
	/// loop is played.
	/// </summary>
	bool isFirstPlayMainSound = true;
	public AudioClip homeMenuAniSound;
    private const string ACCEPT_DAY = "acceptDay";
    const int GOTCHA_CASH = 10;
	const int MAX_AD_COUNT = 15;
	const int RANK_COUNT = 20;
	const int INVITE_COUNT = 7;
	const int TUTORIAL_PAGE = 25;
	const string loadPath_rankMainObj = "Prefab/pre_rank";
	const string loadPath_totalRankMainObj= "Prefab/pre_ranktotal";
	const string loadPath_inviteObj = "Prefab/pre_invite_list";
	const string loadPath_ballObj = "Prefab/pre_ball";
	const string imgPath_shopItemNum = "img_resultnum1_0";
	const string imgPath_shopItemAmountNum = "img_itemnum_0";
		

	/// <summary>
	/// Root of the menu hierarchy. Awake dereferences it before anything else, so it must be
	/// assigned in the inspector or Awake throws at its first lookup.
	/// </summary>
	public GameObject anchor;
    public GameObject bannerDummy;
    public Camera camera;

	Transform comPanel;
	Transform comTopBars;
	Transform shopPanel;
	Transform infoPanel;
	Transform invitePanel;
	Transform mainPanel;
	Transform gotchaPanel;
	Transform popupMessagePanel;
	Transform popupOptionPanel;

	Transform popupMissionPanel;

	Transform popupTutorialPanel;
	Transform popupDayEventPanel ;
	Transform popupFriendMatchPanel;
	Transform popupVSPanel;

    Transform readyPanel;
    Transform readyAniNode;

	UIButton btnHome;
	UIButton btnMission;
	UIButton btnMessage;
	UIButton btnOption;

	UIButton btnTutorial;
	UIButton btnGotcha;
	UIButton btnBuyBall;
	UIButton btnBuyCash;
	UIButton btnBuyCoin;

	UIButton btnInfo;
	UIButton btnShop;

	UILabel labelMailCount;
	UISprite sprMailCount;

	/// <summary>
	/// Two scroll views, filled in Awake. Index 0 pairs with barUserRank[0], whose label is set
	/// from "~leagueranktext", and index 1 pairs with barUserRank[1], labelled from "~allranktext".
	/// </summary>
	UIScrollView[] scrollPanelMainRank;
	UIScrollBar scrollBarMainRank;
	UIImageButton btnStart;

	Transform objRecordDrawMain;
	Transform objRecordWinMain;
	Transform objRecordLoseMain;

	UISprite sprCharMain;
	/// <summary>
	/// Same index order as scrollPanelMainRank: 0 is "bar_user_rank" and 1 is
	/// "bar_user_rank_total".
	/// </summary>
	Transform[] barUserRank;

	UILabel labelRankPointMain;
	Transform objUserRankTotal;
	Transform objUserRankKakao;


	UIScrollView scrollPanelCharInfo;
	UIScrollBar scrollBarCharInfo;

	GameObject objBtnCharPurchase;
	UIImageButton btnCharPurchase;

	UISprite sprBuyCharInfo;

    UISprite sprEmblemSmall;
    UISprite sprEmblemLarge;
    UISprite sprLeagueIcon;

	Transform objWeekRecordDrawInfo;
	Transform objWeekRecordWinInfo;
	Transform objWeekRecordLoseInfo;

	Transform objBestRecordDrawInfo;
	Transform objBestRecordWinInfo;
	Transform objBestRecordLoseInfo;

	Transform objTotalRecordDrawInfo;
	Transform objTotalRecordWinInfo;
	Transform objTotalRecordLoseInfo;

	Transform objRankFirst;
	Transform objRankSecond;
	Transform objRankThird;

	UIScrollView scrollPanelInfoInventory;

	GameObject panelInfoRecord;
	GameObject popupItemInfo;
	GameObject popupCharInfo;


	UIScrollBar scrollBarInventory;
	UIScrollBar scrollBarChar;

	UILabel labelInfoName;
	UILabel labelInfoRankpoint;
	Transform objInfoDraw;
	Transform objInfoWin;
	Transform objInfoLose;
	Transform objInfoBestWinStreak;
	UILabel labelInfoWinRatio;

	UIScrollView scrollPanelInvite;
	UIScrollBar scrollBarInvite;

	Transform objNumsPeople;

	UIImageButton btnShopBuy;
	GameObject objScrollPanel;
	Transform tranShopTopBtns;

	Transform objUserRecordDrawReady;
	Transform objUserRecordWinReady;
	Transform objUserRecordLoseReady;

	Transform objAniReady;
	UISprite sprUserCharReady;

	/// <summary>
	/// Filled in Awake in the order info, invite, shop, main, gotcha, so index 3 is the main panel
	/// and index 4 the gotcha panel.
	/// </summary>
	List<GameObject> panelsList;
	List<GameObject> shopScrollPanelsList;
	List<GameObject> shopScrollBtnsList;
	List<GameObject> panelsInfoList;
	List<UIImageButton> btnsRankVSList;
	List<UIButton> btnsRankSentBallList;
	List<UIImageButton> btnsInviteList;
	List<UIToggle> btnsComBottomList;
	List<UIToggle> btnsShopTopList;
	List<UIToggle> btnsInventoryList;
	List<UIToggle> btnsRankingList;

	List<List<GameObject>> itemsShopList;
	List<GameObject> sprsComTopBall;
	List<GameObject> characterItemList;
	TimeStampManager timeStampMgr;

	UILabel labelBallTime;
	UILabel labelCash;
	UILabel labelCoin;
	UILabel labelNameMain;
	UILabel labelNameRank;
	UILabel labelNameReady;
	UILabel labelWeekRankPoint;
	UILabel labelWeekBestRankPoint;
	UILabel labelWeekBestWinRatio;
	UILabel labelNameTotalRank;
	UILabel labelWeakTotalRankPoint;
	UILabel labelTotalWinRatio;
	UILabel labelPopupItemInfo;
	UILabel labelPopupItemName;
	UILabel labelPopupCharName;
	UILabel labelPopupCharInfo;
	UILabel labelShopInfo;
	UILabel labelRemainingTime	;

	/// <summary>
	/// Init sets this and the next two fields to -1, which stands for no current selection.
	/// </summary>
	int selectedItemType;
	int selectedItemIndex;
	int charSelectedItem;
	AudioSource audioMain;

	bool isApplicationPause;
	bool isPurchase;
	bool isInapp;
	bool isReview;

	Transform objEnemyRecordDrawReady;
	Transform objEnemyRecordWinReady;
	Transform objEnemyRecordLoseReady;

	Transform objEnemyWinStreak;
	Transform objUserWinStreak;

	UILabel labelEnemyNameReady;
	UISprite sprEnemyCharReady;
    UIImageButton btnUserReady;
    UIImageButton btnEnemyReady;
	UIImageButton btnReadyClose;
	public Transform mLoadingPanel;
    bool mbEmblemEndAck;

	GameObject currentAcceptObj;

    string preEnemyName;
    UIToggle btnBackgroundSound;
    UIToggle btnEffectSound;
    UIToggle btnKakaoAlarm;
    UIButton btnLoginFacebook;
    UIButton btnLoginGooglePlay;
    UIButton btnLoginGameCenter;

	UIButton btnCoupon;
	UIInput txtCoupon;
	GameObject goCouponPopup;

	string IAPReceipt;
	int m_OldtatusCode;
	bool m_UpdateCoachRemainingTime;
	DateTime m_EndCoachTime;
	LoginPart _loginPart;

	int mTutorialPage;
	UISprite mTutorialImage;
	UILabel mTutorialTitle;
	UILabel mTutorialContent;

	/// <summary>
	/// Ready-room state flags. Awake explicitly clears the first six; mbVsAIPlayWaitAck,
	/// mbWaitRoomOutAck and mbAliveAck rely on the C# default of false.
	/// </summary>
	bool mbWaitRoomIn;
	bool mbWaitRoomJoin;
	bool mbReadyUser;
	bool mbReadyPlayer;
	bool mbGameStart;
	bool mbWaitRoomPlayerOutAck;
	bool mbVsAIPlayWaitAck;
	bool mbWaitRoomOutAck;
	bool mbAliveAck;
	/// <summary>
	/// Cleared to null in Awake, so code that reads it must handle the case where no join data has
	/// been stored yet.
	/// </summary>
	RUDP.NBPRecvWaitRoomJoin mWaitRoomJoin;

	void Awake()
	{
        // The return value is thrown away, so this call is made only for what GetInstance does on
        // first use, before later lines in Awake read user data from it.
        UserDataManager.GetInstance ();

		// Every list is created here before MakeCommonTopBalls, MakeCommonPanelBtns, MakeInfoBtns
		// and MakeRankingPanelBtns run near the end of Awake, because those calls may add to them.
		panelsList = new List<GameObject>();
		shopScrollPanelsList = new List<GameObject>();
		shopScrollBtnsList = new List<GameObject>();
		btnsRankVSList = new List<UIImageButton>();
		btnsRankSentBallList = new List<UIButton>();
		btnsInviteList = new List<UIImageButton>();
		btnsComBottomList = new List<UIToggle>();
		btnsShopTopList = new List<UIToggle>();
		itemsShopList = new List<List<GameObject>>();
		sprsComTopBall = new List<GameObject>();
		characterItemList = new List<GameObject>();
		btnsInventoryList = new List<UIToggle>();
		panelsInfoList = new List<GameObject>();
		btnsRankingList = new List<UIToggle>();
		// Only constructed here, with this menu as its owner; its own Init is deferred to Init(),
		// which Start calls.
		_loginPart = new LoginPart(this);

		// Transform.Find returns null when a name does not match, and the next Find or
		// GetComponent on that result throws. A renamed node in the scene therefore breaks Awake
		// at the first line that uses it.
		mainPanel = anchor.transform.Find("Panel_Main");
		infoPanel= anchor.transform.Find("Panel_Info");
		invitePanel= anchor.transform.Find("Panel_Invite");
		shopPanel= anchor.transform.Find("Panel_Shop");
		comPanel = anchor.transform.Find("Panel_Com");
		readyPanel = anchor.transform.Find("Panel_Ready");
		gotchaPanel = anchor.transform.Find("Panel_Gotcha");

		popupMessagePanel = anchor.transform.Find("Panel_Popup_Message");
		popupOptionPanel = anchor.transform.Find("Panel_Popup_Option");
		popupMissionPanel = anchor.transform.Find("Panel_Popup_Mission");
		popupTutorialPanel = anchor.transform.Find("Panel_Popup_Tutorial");
		popupDayEventPanel = anchor.transform.Find("Panel_Popup_Day_Event");
		popupFriendMatchPanel = anchor.transform.Find("Panel_Popup_Friend_Match");
		popupVSPanel = anchor.transform.Find("Panel_Popup_VS");

		barUserRank = new Transform[2];
		barUserRank[0] = mainPanel.Find("bar_user_rank");
		barUserRank[1] = mainPanel.Find("bar_user_rank_total");


		btnHome = comPanel.Find("Anchor_Top_Left/btn_home").GetComponent<UIButton>();
		// Handlers are attached by assigning a method name as a string, so the compiler never
		// checks these names. Renaming a Callback method means updating the matching string here
		// as well.
		btnHome.GetComponent<BtnCommon>().functionName = "CallbackHome";

		btnMessage = comPanel.Find("Anchor_Bottom_Left/btn_message").GetComponent<UIButton>();
		btnMessage.GetComponent<BtnCommon>().functionName = "CallbackMessage";

		btnOption = comPanel.Find("Anchor_Top_Right/btn_option").GetComponent<UIButton>();
		btnOption.GetComponent<BtnCommon>().functionName = "CallbackOption";
		btnMission = comPanel.Find("Anchor_Bottom_Left/btn_mission").GetComponent<UIButton>();
		btnMission.GetComponent<BtnCommon>().functionName = "CallbackMission";


		btnTutorial = comPanel.Find("Anchor_Top_Right/btn_tutorial").GetComponent<UIButton>();
		btnTutorial.GetComponent<BtnCommon>().functionName = "CallbackTutorial";
		btnGotcha = comPanel.Find("Anchor_Bottom_Left/btn_gotcha").GetComponent<UIButton>();
		btnGotcha.GetComponent<BtnCommon>().functionName = "CallbackGotcha";

		comTopBars= comPanel.Find("Anchor_Top_Right/top_bars");
		btnBuyBall = comTopBars.Find("bar_top_ball/btn_buy_ball").GetComponent<UIButton>();
		btnBuyBall.GetComponent<BtnCommon>().functionName = "CallbackGotoShopBall";

		btnBuyCash = comTopBars.Find("bar_top_cash/btn_buy_cash").GetComponent<UIButton>();
		btnBuyCash.GetComponent<BtnCommon>().functionName = "CallbackGotoShopCash";
		btnBuyCoin = comTopBars.Find("bar_top_coin/btn_buy_coin").GetComponent<UIButton>();
		btnBuyCoin.GetComponent<BtnCommon>().functionName = "CallbackGotoShopCoin";
		labelBallTime = comTopBars.Find("bar_top_ball/label").GetComponent<UILabel>();
		labelCash = comTopBars.Find("bar_top_cash/label").GetComponent<UILabel>();
		labelCoin = comTopBars.Find("bar_top_coin/label").GetComponent<UILabel>();
		
		// The unread-mail badge lives under the message button, so these two lookups depend on
		// btnMessage already being resolved.
		sprMailCount = btnMessage.transform.Find("spr_count").GetComponent<UISprite>();
		labelMailCount = btnMessage.transform.Find("spr_count/lb_count").GetComponent<UILabel>();

		scrollPanelMainRank = new UIScrollView[ 2 ];
		scrollPanelMainRank[0] = mainPanel.Find("Panel_Scroll_Rank").GetComponent<UIScrollView> ();
		scrollPanelMainRank[1] = mainPanel.Find("Panel_Scroll_Total_Rank").GetComponent<UIScrollView> ();

		scrollBarMainRank= mainPanel.Find("bar_scroll/bar_scroll").GetComponent<UIScrollBar>();

		btnStart = mainPanel.Find("obj_user_info/btn_start").GetComponent<UIImageButton>();
		btnStart.GetComponent<BtnCommon>().functionName = "CallbackStartGame";
		labelNameMain= mainPanel.Find("obj_user_info/obj_user_name/label_name").GetComponent<UILabel>();
		labelNameRank = mainPanel.Find("bar_user_rank/obj_user_rank/obj_user_info/label_name").GetComponent<UILabel>();
		labelWeekRankPoint = mainPanel.Find("bar_user_rank/obj_user_rank/obj_user_info/obj_rank/label_rank_point").GetComponent<UILabel>();
		labelNameTotalRank = mainPanel.Find("bar_user_rank_total/obj_user_rank/obj_user_info/label_name").GetComponent<UILabel>();
		labelWeakTotalRankPoint = mainPanel.Find("bar_user_rank_total/obj_user_rank/obj_user_info/obj_rank/label_rank_point").GetComponent<UILabel>();
		
		objRecordDrawMain = mainPanel.Find("obj_user_info/obj_win_rate/obj_draw");
		objRecordWinMain = mainPanel.Find("obj_user_info/obj_win_rate/obj_win");
		objRecordLoseMain = mainPanel.Find("obj_user_info/obj_win_rate/obj_lose");

		sprCharMain = mainPanel.Find("spr_character").GetComponent<UISprite>();
		labelRankPointMain = mainPanel.Find("obj_user_info/obj_rank/label_rank_point").GetComponent<UILabel>();
		objUserRankTotal = mainPanel.Find("bar_user_rank_total/obj_user_rank");
		objUserRankKakao = mainPanel.Find("bar_user_rank/obj_user_rank");
		
		scrollBarCharInfo = infoPanel.Find("obj_character/bar_scroll_char").GetComponent<UIScrollBar>();
		// The same node is fetched twice, once as a GameObject for show/hide and once as a
		// UIImageButton for the button behaviour.
		objBtnCharPurchase = infoPanel.Find("obj_character/btn_buy_or_equip").gameObject;
		btnCharPurchase = infoPanel.Find("obj_character/btn_buy_or_equip").GetComponent<UIImageButton>();
		
		sprBuyCharInfo= infoPanel.Find("obj_character/obj_char_info/spr_char").GetComponent<UISprite>();
		
		objWeekRecordDrawInfo = infoPanel.Find("obj_my_info/obj_week_record/obj_nums_draw");
		objWeekRecordWinInfo = infoPanel.Find("obj_my_info/obj_week_record/obj_nums_win");
		objWeekRecordLoseInfo = infoPanel.Find("obj_my_info/obj_week_record/obj_nums_lose");

		objBestRecordDrawInfo = infoPanel.Find("obj_my_info/Panel_record/obj_record_best_week/obj_nums_draw");
		objBestRecordWinInfo = infoPanel.Find("obj_my_info/Panel_record/obj_record_best_week/obj_nums_win");
		objBestRecordLoseInfo = infoPanel.Find("obj_my_info/Panel_record/obj_record_best_week/obj_nums_lose");
		labelWeekBestRankPoint = infoPanel.Find("obj_my_info/Panel_record/obj_record_best_week/obj_rank_point/label_rank_point").GetComponent<UILabel>();
		labelWeekBestWinRatio = infoPanel.Find("obj_my_info/Panel_record/obj_record_best_week/obj_win_ratio/label_win_ratio").GetComponent<UILabel>();
		
		objTotalRecordDrawInfo = infoPanel.Find("obj_my_info/Panel_record/obj_record_total/obj_nums_draw");
		objTotalRecordWinInfo = infoPanel.Find("obj_my_info/Panel_record/obj_record_total/obj_nums_win");
		objTotalRecordLoseInfo = infoPanel.Find("obj_my_info/Panel_record/obj_record_total/obj_nums_lose");
		labelTotalWinRatio = infoPanel.Find("obj_my_info/Panel_record/obj_record_total/obj_win_ratio/label_win_ratio").GetComponent<UILabel>();

		objRankFirst = infoPanel.Find("obj_my_info/obj_rank/obj_nums_rank1");
		objRankSecond = infoPanel.Find("obj_my_info/obj_rank/obj_nums_rank2");
		objRankThird = infoPanel.Find("obj_my_info/obj_rank/obj_nums_rank3");

		panelInfoRecord = infoPanel.Find("obj_my_info/Panel_record").gameObject;
        scrollPanelInfoInventory= infoPanel.Find("obj_my_info/Panel_inventory").GetComponent<UIScrollView>();
        scrollBarInventory = infoPanel.Find("obj_my_info/bar_scroll_inventory").GetComponent<UIScrollBar>();
		scrollPanelCharInfo = infoPanel.Find("obj_my_info/Panel_Scroll_Char").GetComponent<UIScrollView>();
        scrollBarChar = infoPanel.Find("obj_my_info/bar_scroll_char").GetComponent<UIScrollBar>();
		
		labelRemainingTime = infoPanel.Find("obj_coach_timer/label_timer").GetComponent<UILabel>();
		scrollPanelInvite = invitePanel.Find("Panel_Scroll_Invite").GetComponent<UIScrollView>();
        scrollBarInvite = invitePanel.Find("obj_scroll/bar_scroll").GetComponent<UIScrollBar>();
		btnShopBuy = shopPanel.Find("btn_buy").GetComponent<UIImageButton>();
		btnShopBuy.GetComponent<BtnCommon>().functionName = "CallbackBuyItem";
		objScrollPanel = shopPanel.Find("obj_scroll_panel").gameObject;
		tranShopTopBtns = shopPanel.Find("btns_top");
		labelShopInfo = shopPanel.Find("obj_item_info/label_item_info").GetComponent<UILabel>();

        // All user and enemy widgets on the ready screen are looked up beneath this animated node.
        // The close button further down sits directly under readyPanel, outside the node.
        readyAniNode = readyPanel.Find("ani_node");
        labelNameReady = readyAniNode.Find("obj_img_user/bar_info/label_name").GetComponent<UILabel>();
        
        sprUserCharReady = readyAniNode.Find("obj_img_user/obj_char/spr_char").GetComponent<UISprite>();
		objUserRecordDrawReady = readyAniNode.Find("obj_img_user/bar_info/obj_record/obj_draw");
		objUserRecordWinReady = readyAniNode.Find("obj_img_user/bar_info/obj_record/obj_win");
		objUserRecordLoseReady = readyAniNode.Find("obj_img_user/bar_info/obj_record/obj_lose");

		popupItemInfo = anchor.transform.Find("Panel_Popup_Item_Info").gameObject;
		labelPopupItemInfo= popupItemInfo.transform.Find("label_info").GetComponent<UILabel>();
		labelPopupItemName = popupItemInfo.transform.Find("label_name").GetComponent<UILabel>();

		popupCharInfo = anchor.transform.Find("Panel_Popup_Char_Info").gameObject;
		labelPopupCharName = popupCharInfo.transform.Find("label_name").GetComponent<UILabel>();
		labelPopupCharInfo = popupCharInfo.transform.Find("label_info").GetComponent<UILabel>();

		labelInfoName = infoPanel.Find("obj_my_info/obj_rank_info/obj_user_name/label_name").GetComponent<UILabel>();
		labelInfoRankpoint = infoPanel.Find("obj_my_info/obj_rank_info/obj_rank/label_rank_point").GetComponent<UILabel>();
		objInfoDraw = infoPanel.Find("obj_my_info/obj_rank_info/obj_nums_draw");
		objInfoWin = infoPanel.Find("obj_my_info/obj_rank_info/obj_nums_win");
		objInfoLose = infoPanel.Find("obj_my_info/obj_rank_info/obj_nums_lose");
		labelInfoWinRatio = infoPanel.Find("obj_my_info/obj_rank_info/obj_win_ratio/label_win_ratio").GetComponent<UILabel>();
		objInfoBestWinStreak = infoPanel.Find("obj_my_info/obj_rank_info/obj_win_streak");

        sprEmblemSmall = infoPanel.Find("obj_my_info/obj_rank_info/obj_emblem/spr_bg_small").GetComponent<UISprite>();
        sprEmblemLarge = infoPanel.Find("obj_my_info/obj_rank_info/obj_emblem/spr_bg_large").GetComponent<UISprite>();
        sprLeagueIcon = infoPanel.Find("obj_my_info/obj_rank_info/obj_emblem/spr_level").GetComponent<UISprite>();
        
        // Unlike the other node names, this path uses a hyphen ("obj_win-streak"), and the lookup
        // must match it exactly.
        objUserWinStreak = readyAniNode.Find("obj_img_user/bar_info/obj_win-streak");
        objEnemyWinStreak= readyAniNode.Find("obj_img_enemy/bar_info/obj_win-streak");

        sprEnemyCharReady = readyAniNode.Find("obj_img_enemy/obj_char/spr_char").GetComponent<UISprite>();
		objEnemyRecordDrawReady = readyAniNode.Find("obj_img_enemy/bar_info/obj_record/obj_draw");
		objEnemyRecordWinReady= readyAniNode.Find("obj_img_enemy/bar_info/obj_record/obj_win");
		objEnemyRecordLoseReady = readyAniNode.Find("obj_img_enemy/bar_info/obj_record/obj_lose");
		labelEnemyNameReady = readyAniNode.Find("obj_img_enemy/bar_info/label_name").GetComponent<UILabel>();

        btnUserReady = readyAniNode.Find("btn_readyL").GetComponent<UIImageButton>();
		btnEnemyReady = readyAniNode.Find("btn_readyR").GetComponent<UIImageButton>();

		objAniReady = readyAniNode.Find("obj_ani_ready");
		btnReadyClose = readyPanel.Find("btn_close").GetComponent<UIImageButton>();

        btnBackgroundSound = popupOptionPanel.Find("obj_background_sound/btn_toggle").GetComponent<UIToggle>();
        btnEffectSound = popupOptionPanel.Find("obj_effect_sound/btn_toggle").GetComponent<UIToggle>();
        btnKakaoAlarm = popupOptionPanel.Find("obj_kakao_alarm/btn_toggle").GetComponent<UIToggle>();
        btnLoginFacebook = popupOptionPanel.Find("btn_login_facebook").GetComponent<UIButton>();
        btnLoginGooglePlay = popupOptionPanel.Find("btn_login_googleplay").GetComponent<UIButton>();
        btnLoginGameCenter = popupOptionPanel.Find("btn_login_gamecenter").GetComponent<UIButton>();
		btnCoupon = popupOptionPanel.Find("btn_coupon").GetComponent<UIButton>();
		goCouponPopup = popupOptionPanel.Find("Panel_Coupon").gameObject;
		txtCoupon  = goCouponPopup.transform.Find ("ipt_nick").GetComponent<UIInput> ();
		objNumsPeople = invitePanel.Find("obj_invite_info/obj_nums_people");
		// The three option toggles mirror stored settings. The kakao alarm shows as on only when
		// gift messages are enabled and messages are not blocked.
		btnBackgroundSound.value = SettingManager.GetInstance().IsSoundBackground;
		btnEffectSound.value = SettingManager.GetInstance().IsSoundEffect;
		btnKakaoAlarm.value = UserDataManager.GetInstance().GiftMessage && !UserDataManager.GetInstance().MessageBlocked;

        // The opponent's ready button starts disabled, so only the local player's ready button can
        // be used until the code enables it.
        btnEnemyReady.isEnabled = false;

        // Ready-room flags are reset here, so a freshly loaded menu never carries over a ready or
        // started state.
        mbWaitRoomIn = false;
		mbWaitRoomJoin = false;
		mbReadyPlayer = false;
        mbReadyUser= false;
		mbGameStart = false;
		mbWaitRoomPlayerOutAck = false;

		mWaitRoomJoin = null;

		panelsList.Add(infoPanel.gameObject);
		panelsList.Add(invitePanel.gameObject);
		panelsList.Add(shopPanel.gameObject);
		panelsList.Add(mainPanel.gameObject);
		panelsList.Add(gotchaPanel.gameObject);

		// Index 0 is the inventory scroll, index 1 the character scroll and index 2 the record panel.
		panelsInfoList.Add(scrollPanelInfoInventory.gameObject);
		panelsInfoList.Add(scrollPanelCharInfo.gameObject);
		panelsInfoList.Add(panelInfoRecord);
        // The record panel starts hidden, leaving the inventory and character scrolls as the
        // visible info sub-panels.
        panelInfoRecord.SetActive(false);

		// Hides everything under anchor, so no panel or popup shows until the code activates it.
		// The Make* builders that follow operate on hidden objects.
		UIUtil.SetAllActive (anchor, false);
		MakeCommonTopBalls();
		MakeCommonPanelBtns();
		MakeInfoBtns();
		MakeRankingPanelBtns();

        // GameObject.Find only sees active objects. An active object named "TimeStampManager" with
        // that component must exist when Awake runs, or this line throws.
        timeStampMgr = GameObject.Find("TimeStampManager").GetComponent<TimeStampManager>();

		// The if checks only the GetComponent result. A missing "label_detail" child would already
		// have thrown inside GetComponent.
		UILabel iLabelLocalTextLocal_detail = barUserRank[0].Find( "label_detail" ).GetComponent<UILabel>();
		if ( iLabelLocalTextLocal_detail )
		{
			iLabelLocalTextLocal_detail.text = TextLoadManager.GetInstance().LocaleText("~leagueranktext");
		}

		UILabel iLabelLocalTextLocal_detailTotal = barUserRank[1].Find( "label_detail" ).GetComponent<UILabel>();
		if ( iLabelLocalTextLocal_detailTotal )
		{
			iLabelLocalTextLocal_detailTotal.text = TextLoadManager.GetInstance().LocaleText("~allranktext");
		}

		UILabel iLabelLocalTextPopupMissionInfo = popupMissionPanel.Find("label_info").GetComponent<UILabel>();
		if ( iLabelLocalTextPopupMissionInfo )
		{
			iLabelLocalTextPopupMissionInfo.text = TextLoadManager.GetInstance().LocaleText("~popupmissioninfo");
		}

		// Registers this menu's ad request and reward-close handlers with the shared AdmobManager
		// instance.
		AdmobManager.instance.AddRewardEvent( RequestAdvertisement, CallbackRewardClose );
    }

	/// <summary>
	/// Declared as IEnumerator, so Unity runs Start as a coroutine after every Awake has finished.
	/// That lets Init use the fields Awake resolved.
	/// </summary>
	IEnumerator Start()
	{
		Init();

		labelNameRank.text = UserDataManager.GetInstance().GetCharName();

		// The shop, info, mission, gotcha, message and option UI are built only when
		// Util.hasDataLoaded is true. Otherwise these builders are skipped for this menu load.
		if (Util.hasDataLoaded)
		{
			MakeShopUI();
			MakeInfoCharUI();
			MakeInfoInventory();
            MakeMissionUI();
			MakeGotchaUI();
			MakeMessagePopup();
			MakeOptionPopup();
        }

		// Touch input is locked while the total-rank and update requests are issued and the
		// timestamp manager starts. The yield below lasts a single frame, and input is unlocked
		// right after it.
		SetBtnTouchable(false);

		CallTotalRankData();
		CallUpdateData();

		timeStampMgr.Init();

		// Yielding a plain value such as 1 suspends the coroutine until the next frame.
		yield return 1;

		SetBtnTouchable(true);

		// The loop starts only when the user's sound setting is on and isFirstPlayMainSound is
		// still true. audioMain keeps the returned source.
		if(UserDataManager.GetInstance().GetIsSoundTurnOn() && isFirstPlayMainSound)
		{
			audioMain = Util.PlaySoundLoop("Baseball_Main_Title_Sound_01");
		}

		// The PlayerPrefs key is the client ID, and a missing key reads as 0. A first run on this
		// client therefore starts the tutorial, and any stored nonzero value skips it.
		if (UnityEngine.PlayerPrefs.GetInt(UserDataManager.GetInstance().ClientID, 0) == 0)
		{
			StartTutorial();
		}
		CallbackReview();

		UpdateEquippedCharUIPosition();

		UnityEngine.Transform userInfoTrans = mainPanel.Find("obj_user_info");
		if (userInfoTrans != null)
		{
			// Keeps the user info box clear of the banner. Example: at y = 160 the gap is 160 -
			// 137 = 23, and with a banner of 60 pixels the box moves up 60 - 23 = 37 to y = 197,
			// so the gap equals the banner height. If the gap is already at least the banner
			// height, the change is 0.
			float bannerHeightInPixel = AdmobManager.instance.DPToPixel(480, UnityEngine.Screen.height, 50);
			float changeAmount = userInfoTrans.localPosition.y - 137;
			changeAmount = changeAmount < bannerHeightInPixel ? bannerHeightInPixel - changeAmount : 0;
			userInfoTrans.localPosition = userInfoTrans.localPosition + new UnityEngine.Vector3(0, changeAmount ,0);
		}
		// The banner is requested only after the box has moved, so the two are not drawn
		// overlapping.
		AdmobManager.instance.ShowBanner(AdPosition.BottomRight);

		// The disconnect-ack handler is registered last, with NBPBaseRecv given as the type for
		// the received packet.
		UdpNetworkManager.GetInstance().RecvPacketCallbackRegister(PacketType.PACKET_DISCONNECT_ACK, new RecvTypeCallback(this.RecvCallbackDisconnect, typeof(RUDP.NBPBaseRecv)));
	}

	/// <summary>
	/// Runs once at the top of Start. Order matters: selections are cleared first, then network
	/// bindings are made, and only then are the purchase callbacks and the login helper set up.
	/// </summary>
	void Init()
	{
		// -1 marks no selected item, item type or character item. Code reading these must treat -1
		// as nothing chosen rather than as an index.
		selectedItemIndex = -1;
		selectedItemType = -1;
		charSelectedItem = -1;

		NetworkBinding();
		
		// The three arguments are this menu's handlers for the purchase-history result, the
		// product-purchase result and errors, in that order.
		Onestore_IapCallManager.Instance.Init(CallbackOneStoreGetPurchased, CallbackOneStoreBuyProduct, CallbackOneStoreError);   // 원스토어 인앱 활성화

        // LoginPart was built in Awake with this menu as owner. Its Init runs only here, after the
        // network and purchase setup above.
        _loginPart.Init();
	}
}
