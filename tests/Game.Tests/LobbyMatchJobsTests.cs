/*
 * End-to-end lobby tests: each starts the game through TestWorld, logs in as a guest, waits for
 * main_scene and then clicks through UI paths. They read labels and sprites and query the server's
 * state through Web. EnterLobby prepares data and lands in the lobby. EnterWaitRoom goes from the
 * start button into the multiplayer ready room and waits for the UDP link's ALIVE ack. Touchable
 * tells whether every button on an object is enabled, and GiveTexts fills in missing text keys.
 * Singleton managers keep their state between tests, so the helpers check what is already loaded
 * before adding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using RUDP;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>
/// The lobby's popups, options and match start, through the Player's scene data against
/// the server stand-in: mailbox, missions, options, coupon, review, and the three ways into a match.
/// </summary>
[Collection("Engine")]
public class LobbyMatchJobsTests
{
	private const string Start = "anchor/Panel_Main/obj_user_info/btn_start";
	private const string Popup = "anchor/pre_popup_panel(Clone)/";
	private const string Ready = "anchor/Panel_Ready/ani_node/";
	private const string Option = "anchor/Panel_Popup_Option/";

	/// <summary>
	/// A guest logged in and in the lobby. The hidden tables never load here, so the test gives the
	/// tutorial's image rows and makes the calls DataLoadManager makes once the tables are in (unless
	/// a test before has let the data count as loaded: then the lobby's Start made them).
	/// </summary>
	private static MainMenuManager EnterLobby()
	{
		try
		{
			// LocaleImageName throws KeyNotFoundException only when the rows are missing; then the
			// 25 tutorial rows are given, so a later test doesn't split them again.
			ImageLoadManager.GetInstance().LocaleImageName("~tutorial1");
		}
		catch (KeyNotFoundException)
		{
			ImageLoadManager.GetInstance().SplitData(Enumerable.Range(1, 25).Select(i => "~tutorial" + i + "#img_tutorial_" + i).ToList());
		}
		TestWorld.Begin();
		TestWorld.RunUntil(() => TestWorld.Shows("objGuestBtn"));
		TestWorld.Type("click objGuestBtn");
		// The level change marks the login as done; the frame lets the lobby start before the GM's
		// MainMenuManager is read.
		TestWorld.RunUntil(() => Application.loadedLevelName == "main_scene");
		Engine.Frame();
		MainMenuManager menu = GameObject.FindGameObjectWithTag("GM").GetComponent<MainMenuManager>();
		if (!Util.hasDataLoaded)
		{
			menu.MakeShopUI();
			menu.MakeInfoCharUI();
			menu.MakeInfoInventory();
			menu.MakeMissionUI();
		}
		// For the requests the screen sent to come back.
		TestWorld.Wait(0.5);
		return menu;
	}

	private static bool Touchable(string path)
	{
		GameObject go = Program.Find(path);
		// All on an empty set gives true, so an object without buttons counts as touchable.
		return go.GetComponents(typeof(UIButton)).All(b => ((UIButton)b).isEnabled)
			&& go.GetComponents(typeof(UIImageButton)).All(b => ((UIImageButton)b).isEnabled);
	}

	/// <summary>Texts the hidden text table would hold, so that the popups tell their cases apart.</summary>
	private static void GiveTexts(params string[] keys)
	{
		TextLoadManager text = TextLoadManager.GetInstance();
		// Only keys with no text yet are added, each showing its own name without "~", so
		// "~couponfail" shows "couponfail", which the popup labels are compared against.
		text.SplitData(keys.Where(k => text.LocaleText(k) == string.Empty).Select(k => k + "#" + k.TrimStart('~')).ToList());
	}

	private static void EnterWaitRoom()
	{
		TestWorld.Type("click " + Start);
		TestWorld.Type("click anchor/Panel_Popup_VS/btn_multi");
		Assert.True(TestWorld.Shows(Ready + "btn_readyL"));
		// Waiting for ALIVE_ACK makes sure the UDP link answers before the test goes on.
		TestWorld.RunUntil(() => UdpNetworkManager.GetInstance().LastRecvPacketType == PacketType.PACKET_ALIVE_ACK);
	}

	[Fact]
	public void TheMailboxListsTheGiftsAndClaimsOneThenAll()
	{
		EnterLobby();
		// The badge counts the two gifts waiting in the mailbox.
		Assert.Equal("2", Label("anchor/Panel_Com/Anchor_Bottom_Left/btn_message/spr_count/lb_count"));

		TestWorld.Type("click anchor/Panel_Com/Anchor_Bottom_Left/btn_message");
		TestWorld.RunUntil(() => TestWorld.Shows("anchor/Panel_Popup_Message/Panel_Scroll_Message/pre_message_item(Clone)"));
		Transform list = Program.Find("anchor/Panel_Popup_Message/Panel_Scroll_Message").transform;
		Assert.Equal(2, list.childCount);
		Assert.Equal("img_chargebtnicon03", list.GetChild(0).Find("btn_item/spr_item").GetComponent<UISprite>().spriteName);
		Assert.Equal("~GIFT-WELCOME", list.GetChild(0).Find("label_text").GetComponent<UILabel>().text);

		// The welcome coins: claimed, the popup tells it and the row goes.
		Assert.True(UITouch.Click(list.GetChild(0).Find("btn_item").gameObject));
		TestWorld.RunUntil(() => TestWorld.Shows(Popup + "btn_confirm"));
		Assert.Equal("4000", Label("anchor/Panel_Com/Anchor_Top_Right/top_bars/bar_top_coin/label"));
		Assert.Equal(1, list.childCount);
		TestWorld.Type("click " + Popup + "btn_confirm");

		// The rest (three bat items) all at once.
		TestWorld.Type("click anchor/Panel_Popup_Message/btn_accept_all");
		TestWorld.RunUntil(() => list.childCount == 0);
		// Accept-all leaves three BAT_1 items and hides the badge.
		Assert.Equal(3, UserDataManager.GetInstance().GetBoughtItems().Single(i => i.GetItemType() == SpecialItemType.BAT_1).Amount);
		Assert.False(TestWorld.Shows("anchor/Panel_Com/Anchor_Bottom_Left/btn_message/spr_count"));
		TestWorld.Type("click anchor/Panel_Popup_Message/btn_close");
		Assert.False(TestWorld.Shows("anchor/Panel_Popup_Message"));
		Assert.True(Touchable("anchor/Panel_Com/Anchor_Bottom_Left/btn_message"));
	}

	[Fact]
	public void TheMissionListShowsEachMissionOfTheTable()
	{
		// The mission rows are given only when the list is empty, so rows from an earlier load are
		// not added twice.
		if (Util.missionList.Count == 0)
		{
			GameInfoLoadManager.GetInstance().SplitMissionBonusData(new List<string> { "OneHr#50#img_m1#One home run#Slugger", "ThreeOut#30#img_m2#Three outs#Closer" });
		}
		EnterLobby();

		TestWorld.Type("click anchor/Panel_Com/Anchor_Bottom_Left/btn_mission");
		Transform list = Program.Find("anchor/Panel_Popup_Mission/Panel_Scroll_Message").transform;
		Assert.Equal(Util.missionList.Count, list.childCount);
		MissionBonusData first = GameInfoLoadManager.GetInstance().GetMissionBonus(0);
		Assert.Equal(first.GetName(), list.GetChild(0).Find("obj_name/label_text").GetComponent<UILabel>().text);
		Assert.Equal(first.GetInfo(), list.GetChild(0).Find("obj_info/label_text").GetComponent<UILabel>().text);
		Assert.Equal(first.GetBonusCoin().ToString(), list.GetChild(0).Find("obj_coin/label_text").GetComponent<UILabel>().text);
		// While the mission popup is open the option button is disabled, and closing the popup
		// enables it again.
		Assert.False(Touchable("anchor/Panel_Com/Anchor_Top_Right/btn_option"));

		TestWorld.Type("click anchor/Panel_Popup_Mission/btn_close");
		Assert.False(TestWorld.Shows("anchor/Panel_Popup_Mission"));
		Assert.True(Touchable("anchor/Panel_Com/Anchor_Top_Right/btn_option"));
	}

	[Fact]
	public void TheSoundSwitchesTurnTheSettingsOffAndOn()
	{
		EnterLobby();
		SettingManager settings = SettingManager.GetInstance();
		TestWorld.Type("click anchor/Panel_Com/Anchor_Top_Right/btn_option");

		// Each toggle click flips its setting, so the second round turns both back on.
		TestWorld.Type("click " + Option + "obj_background_sound/btn_toggle");
		TestWorld.Type("click " + Option + "obj_effect_sound/btn_toggle");
		Assert.False(settings.IsSoundBackground);
		Assert.False(settings.IsSoundEffect);

		TestWorld.Type("click " + Option + "obj_background_sound/btn_toggle");
		TestWorld.Type("click " + Option + "obj_effect_sound/btn_toggle");
		Assert.True(settings.IsSoundBackground);
		Assert.True(settings.IsSoundEffect);
		TestWorld.Type("click " + Option + "btn_close");
		Assert.False(TestWorld.Shows("anchor/Panel_Popup_Option"));
	}

	[Fact]
	public void LinkingTheGuestToGameCenterKeepsItOrReloadsWithTheLinkedAccount()
	{
		EnterLobby();
		string guest = UserDataManager.GetInstance().ClientID;
		TestWorld.Type("click anchor/Panel_Com/Anchor_Top_Right/btn_option");

		TestWorld.Type("click " + Option + "btn_login_gamecenter");
		// The saved login method shows that the link reply has arrived; the frame lets any scene
		// change begin.
		TestWorld.RunUntil(() => PlayerPrefs.GetInt("LoginMethod") == (int)LoginManager.LoginMethod.gamecenter);
		Engine.Frame();

		// The server links the guest unless the Game Center account already has a player: then that
		// player's id is kept and the game starts again from the login screen.
		string linked = PlayerPrefs.GetString("srid");
		if (linked == guest)
		{
			Assert.Equal("main_scene", Application.loadedLevelName);
			Assert.False(Touchable(Option + "btn_login_gamecenter"));
			Assert.True(Touchable(Option + "btn_login_facebook"));
		}
		else
		{
			Assert.Equal("login_scene", Application.loadedLevelName);
			// The kept id must equal the one the server gives for a login with this Game Center
			// id.
			Assert.Equal(Web("login", "{\"method\":\"gamecenter\",\"srid\":\"\",\"id\":\"" + Social.localUser.id + "\",\"password\":\"\",\"name\":\"\"}").GetProperty("SRID").GetString(), linked);
		}
	}

	[Fact]
	public void CouponsAreAnsweredGoodBadUsedAndExpired()
	{
		GiveTexts("~couponsuccess", "~couponfail", "~couponduplicate", "~couponexpired");
		EnterLobby();
		TestWorld.Type("click anchor/Panel_Com/Anchor_Top_Right/btn_option");
		TestWorld.Type("click " + Option + "btn_coupon");
		Assert.True(TestWorld.Shows(Option + "Panel_Coupon/ipt_nick"));

		string[] answers = new string[4];
		string[] codes = { "BASEBALLGIFT0001", "ZZZZZZZZ00000000", "BASEBALLGIFT0001", "OLDCOUPON0000001" };
		for (int i = 0; i < codes.Length; i++)
		{
			TestWorld.Type("type " + Option + "Panel_Coupon/ipt_nick " + codes[i]);
			TestWorld.Type("click " + Option + "Panel_Coupon/btn_confirm");
			TestWorld.RunUntil(() => TestWorld.Shows(Popup + "btn_confirm"));
			// Each answer joins the popup text with what remains in the input. Success clears the
			// field, which is why "couponsuccess " ends in a space; refusals leave the code in
			// place.
			answers[i] = Label(Popup + "label_text") + " " + Program.Find(Option + "Panel_Coupon/ipt_nick").GetComponent<UIInput>().value;
			TestWorld.Type("click " + Popup + "btn_confirm");
			Engine.Frame();
		}

		Assert.Equal(new[] { "couponsuccess ", "couponfail ZZZZZZZZ00000000", "couponduplicate BASEBALLGIFT0001", "couponexpired OLDCOUPON0000001" }, answers);
		// After one success and three refusals, the server's coin total is 4000.
		Assert.Equal(4000, Web("resultinfo", "{\"SRID\":\"" + UserDataManager.GetInstance().ClientID + "\"}").GetProperty("coinAmount").GetInt32());
		TestWorld.Type("click " + Option + "Panel_Coupon/btn_close");
		Assert.False(TestWorld.Shows(Option + "Panel_Coupon"));
	}

	[Fact]
	public void ACouponNotOfSixteenLettersOrDigitsIsRefusedWithoutAsking()
	{
		GiveTexts("~couponfail");
		EnterLobby();
		TestWorld.Type("click anchor/Panel_Com/Anchor_Top_Right/btn_option");
		TestWorld.Type("click " + Option + "btn_coupon");

		// The codes are empty, 15 long, 17 long, and 16 long with a hyphen or a space, and the
		// client rejects each of them.
		foreach (string code in new[] { "", "BASEBALLGIFT001", "BASEBALLGIFT00011", "BASEBALL-GIFT001", "BASEBALLGIFT 001" })
		{
			TestWorld.Type("type " + Option + "Panel_Coupon/ipt_nick " + code);
			TestWorld.Type("click " + Option + "Panel_Coupon/btn_confirm");
			// The popup comes at once: no request went out.
			Assert.Equal("couponfail", Label(Popup + "label_text"));
			TestWorld.Type("click " + Popup + "btn_confirm");
			Engine.Frame();
		}
	}

	[Fact]
	public void AfterFiveGamesTheReviewGivesCashOnComingBackFromTheStore()
	{
		EnterLobby();
		UserDataManager user = UserDataManager.GetInstance();
		// The pref under the client id and five wins set up the review case; reloading main_scene
		// makes the lobby show the review popup.
		PlayerPrefs.SetInt(user.ClientID, 1);
		user.GetRecordTotal().SetWinCnt(5);
		Application.LoadLevel("main_scene");
		TestWorld.RunUntil(() => TestWorld.Shows(Popup + "btn_yes"));
		Assert.NotNull(Program.Find("anchor/pre_popup_panel(Clone)").GetComponent<PopupReview>());

		TestWorld.Type("click " + Popup + "btn_yes");
		Assert.Equal("market://details?id=" + Application.identifier, Application.openedURL);
		// Pausing and resuming acts as leaving for the store and coming back; after that the
		// reward is claimed and the server's cash is 50.
		Engine.Pause(true);
		Engine.Pause(false);
		TestWorld.RunUntil(() => user.RewardReview);

		Assert.Equal(50, Web("resultinfo", "{\"SRID\":\"" + user.ClientID + "\"}").GetProperty("cashAmount").GetInt32());
	}

	[Fact]
	public void AgainstTheComputerTheModePopupLeadsToLoadingWithABallSpent()
	{
		EnterLobby();
		TestWorld.Type("click " + Start);
		Assert.True(TestWorld.Shows("anchor/Panel_Popup_VS/btn_ai"));
		TestWorld.Type("click anchor/Panel_Popup_VS/btn_close");
		// Closing the mode popup makes the start button touchable again.
		Assert.False(TestWorld.Shows("anchor/Panel_Popup_VS"));
		Assert.True(Touchable(Start));

		TestWorld.Type("click " + Start);
		TestWorld.Type("click anchor/Panel_Popup_VS/btn_ai");
		TestWorld.RunUntil(() => Application.loadedLevelName == "loading_scene");

		// Client and server both count 4 balls afterward.
		Assert.Equal(4, UserDataManager.GetInstance().GetBallAmount());
		Assert.Equal("AI", EnemyDataManager.GetInstance().Name);
		Assert.True(EnemyDataManager.GetInstance().OnlyPC);
		Assert.Equal(4, Web("resultinfo", "{\"SRID\":\"" + UserDataManager.GetInstance().ClientID + "\"}").GetProperty("ballAmount").GetInt32());
	}

	[Fact]
	public void WithNoBallLeftTheStartShowsTheLackOfBallPopup()
	{
		EnterLobby();
		// With no balls, start opens the lack-of-ball popup instead of the VS popup and stays
		// disabled until no is pressed.
		UserDataManager.GetInstance().SetBallAmount(0);

		TestWorld.Type("click " + Start);
		Assert.NotNull(Program.Find("anchor/pre_popup_panel(Clone)").GetComponent<PopupAlarmLackOfBaseBall>());
		Assert.False(TestWorld.Shows("anchor/Panel_Popup_VS"));
		Assert.False(Touchable(Start));

		Engine.Frame();
		TestWorld.Type("click " + Popup + "btn_no");
		Engine.Frame();
		Assert.False(TestWorld.Shows("anchor/pre_popup_panel(Clone)"));
		Assert.True(Touchable(Start));
	}

	[Fact]
	public void AloneInTheWaitRoomForTenSecondsTheComputerIsOfferedAndPlayed()
	{
		EnterLobby();
		EnterWaitRoom();
		// The enemy name stays blank until someone joins.
		Assert.Equal(string.Empty, Label(Ready + "obj_img_enemy/bar_info/label_name"));

		// With no opponent, the computer offer popup appears after the wait.
		TestWorld.RunUntil(() => TestWorld.Shows(Popup + "btn_yes"));
		Assert.NotNull(Program.Find("anchor/pre_popup_panel(Clone)").GetComponent<PopupAIPlay>());
		Engine.Frame();
		TestWorld.Type("click " + Popup + "btn_yes");
		Assert.Equal("AI", Label(Ready + "obj_img_enemy/bar_info/label_name"));
		Assert.True(TestWorld.Shows(Ready + "obj_img_enemy/bar_info/spr_ai"));

		TestWorld.Type("click " + Ready + "btn_readyL");
		TestWorld.RunUntil(() => Application.loadedLevelName == "loading_scene");
		Assert.Equal(4, UserDataManager.GetInstance().GetBallAmount());
	}

	[Fact]
	public void TwoPlayersMeetInTheReadyRoomAndStartWithOneRoomKey()
	{
		EnterLobby();
		// NewGuest registers a second account, and its RelayClient joins the same wait room.
		JsonElement other = NewGuest();
		string me = UserDataManager.GetInstance().ClientID;
		EnterWaitRoom();

		using (RelayClient second = new RelayClient(other.GetProperty("SRID").GetString()))
		{
			second.Send(PacketType.PACKET_WAITROOM_IN_REQ);
			NBPRecvWaitRoomJoin join = (NBPRecvWaitRoomJoin)Util.RawToSerialize(second.Receive(PacketType.PACKET_WAITROOM_JOIN_ACK), typeof(NBPRecvWaitRoomJoin));
			// The join ack names the lobby player as the one already in the room.
			Assert.Equal(me, join.m_player_id.ToString());
			TestWorld.RunUntil(() => Label(Ready + "obj_img_enemy/bar_info/label_name") == other.GetProperty("name").GetString());
			// The new guest's win count shows as the 00 digit sprite.
			Assert.Equal("img_resultnum2_00", Sprite(Ready + "obj_img_enemy/bar_info/obj_record/obj_win/spr_num_3"));

			second.Send(PacketType.PACKET_GAME_READY_REQ);
			// The other side's ready lights the right button, while the left one stays off until
			// it is clicked.
			TestWorld.RunUntil(() => Sprite(Ready + "btn_readyR") == "btn_ready_on");
			Assert.Equal("btn_ready", Sprite(Ready + "btn_readyL"));
			TestWorld.Type("click " + Ready + "btn_readyL");
			TestWorld.RunUntil(() => Application.loadedLevelName == "loading_scene");

			NBPRecvGameStart start = (NBPRecvGameStart)Util.RawToSerialize(second.Receive(PacketType.PACKET_GAME_START_ACK), typeof(NBPRecvGameStart));
			// Both sides hold the same room key, and the enemy counts as a person.
			Assert.Equal(start.GetRoomKey(), EnemyDataManager.GetInstance().RoomKey);
			Assert.True(EnemyDataManager.GetInstance().IsPerson);
			Assert.Equal(4, UserDataManager.GetInstance().GetBallAmount());
		}
	}

	[Fact]
	public void ThePlayerComingOnAnotherConnectionCutsTheLobbyOff()
	{
		EnterLobby();
		EnterWaitRoom();

		// A second connection under the lobby player's own id unbinds the lobby's UDP link, which
		// leads to the "disconnected" error popup.
		using (RelayClient same = new RelayClient(UserDataManager.GetInstance().ClientID))
		{
			same.Send(PacketType.PACKET_WAITROOM_IN_REQ);
			TestWorld.RunUntil(() => !UdpNetworkManager.GetInstance().IsBinding);
		}
		Engine.Frame();
		Assert.True(TestWorld.Shows(Popup + "btn_confirm"));
		Assert.Equal("disconnected", Label(Popup + "label_text"));
		Assert.NotNull(Program.Find("anchor/pre_popup_panel(Clone)").GetComponent<PopupErrorMessage>());
	}

	[Fact]
	public void AClaimedMailAppliesOnlyTheGiftOfItsOwnType()
	{
		// The reply carries every kind of gift, and the type argument picks the one to apply.
		// Traced: 0 applies nothing; 1 adds item 1004 as BAT_2 x2; 2 adds manager 503 as CHAR_03
		// x3; 3 sets coins to 3100; 4 sets cash to 35; 5 sets balls to 6.
		string reply = "{\"code\":0,\"data\":{\"GetItem\":2,\"ItemList\":[{\"itemid\":1004,\"count\":2}],"
			+ "\"GetManager\":1,\"ManagerList\":[{\"index\":503,\"count\":3,\"time\":0}],"
			+ "\"GetCoin\":100,\"Coin\":3100,\"GetCash\":5,\"Cash\":35,\"GetPlayBall\":1,\"PlayBall\":6}}";
		UserDataManager user = UserDataManager.GetInstance();
		// Empty lists leave adjacent spaces, hence endings such as "3000 30 5  ".
		Func<string> state = () => user.GetCoinAmount() + " " + user.GetCashAmount() + " " + user.GetBallAmount() + " "
			+ string.Join(",", user.GetBoughtItems().Select(i => i.GetItemType() + "x" + i.Amount)) + " "
			+ string.Join(",", user.GetBoughtCharList().Select(c => c.CharType + "x" + c.Count));

		string[] after = new string[6];
		for (int type = 0; type <= 5; type++)
		{
			// The state is reset before each type, so every string shows the effect of one type
			// alone.
			user.SetCoinAmount(3000);
			user.SetCashAmount(30);
			user.SetBallAmount(5);
			user.GetBoughtItems().Clear();
			user.GetBoughtCharList().Clear();
			user.SetSendMessageJsonString(reply, type);
			after[type] = state();
		}

		Assert.Equal(new[]
		{
			"3000 30 5  ", "3000 30 5 BAT_2x2 ", "3000 30 5  CHAR_03x3", "3100 30 5  ", "3000 35 5  ", "3000 30 6  ",
		}, after);
	}
}
