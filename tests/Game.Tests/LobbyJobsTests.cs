using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>
/// The lobby's menus (entering the lobby, ball recharge, ranking, my info, characters,
/// shop, gacha, daily event, tutorial, coach and emblem expiry): a new guest logs in through the
/// login screen and the lobby talks to the server stand-in. The panels that wait for the hidden data
/// tables are built as DataLoadManager.Update builds them once the tables have loaded; the tutorial's
/// image rows are given here.
/// </summary>
[Collection("Engine")]
public class LobbyJobsTests
{
	private const string Com = "anchor/Panel_Com/";
	private const string TopBars = Com + "Anchor_Top_Right/top_bars/";
	private const string Main = "anchor/Panel_Main/";
	private const string Info = "anchor/Panel_Info/";
	private const string ShopTabs = "anchor/Panel_Shop/btns_top";
	private const string ShopItems = "anchor/Panel_Shop/obj_scroll_panel/pre_shop_scroll_panel(Clone)/Panel_Scroll_Ball";
	private const string Popup = "anchor/pre_popup_panel(Clone)/";

	/// <summary>
	/// Logs a new guest (or the guest of the data folder) in, waits for the lobby, lets its Start run
	/// and builds the panels as DataLoadManager.Update does when the tables have loaded.
	/// </summary>
	private static MainMenuManager EnterLobby(string dataFolder = null, GameServer.Server server = null, Action beforeStart = null)
	{
		try
		{
			ImageLoadManager.GetInstance().LocaleImageName("~tutorial1");
		}
		catch (KeyNotFoundException)
		{
			ImageLoadManager.GetInstance().SplitData(Enumerable.Range(1, 25).Select(i => "~tutorial" + i + "#img_tutorial_" + i).ToList());
		}
		// A new run of the app: the hidden tables have not loaded.
		Util.loadCount = 0;
		Util.hasDataLoaded = false;
		TestWorld.Begin(dataFolder: dataFolder);
		if (server != null)
		{
			WebNetworkUtil.liveServerUrl = "http://127.0.0.1:" + server.WebPort + "/";
		}
		TestWorld.RunUntil(() => TestWorld.Shows("objGuestBtn"));
		TestWorld.Type("click objGuestBtn");
		TestWorld.RunUntil(() => Application.loadedLevelName == "main_scene");
		if (beforeStart != null)
		{
			beforeStart();
		}
		Engine.Frame();

		MainMenuManager menu = GameObject.FindGameObjectWithTag("GM").GetComponent<MainMenuManager>();
		menu.MakeShopUI();
		menu.MakeInfoCharUI();
		menu.MakeInfoInventory();
		menu.MakeMissionUI();
		// The lobby's resultinfo has come when it reached the ready panel too.
		UILabel ready = menu.anchor.transform.Find("Panel_Ready/ani_node/obj_img_user/bar_info/label_name").GetComponent<UILabel>();
		TestWorld.RunUntil(() => TestWorld.Shows(Main + "spr_character") && !string.IsNullOrEmpty(ready.text));
		TestWorld.Settle();
		return menu;
	}

	/// <summary>A touch on the object at the path, or on its child of that index (rows of the same name).</summary>
	private static void Click(string path, int child = -1)
	{
		GameObject go = Find(path);
		Assert.True(UITouch.Click(child < 0 ? go : go.transform.GetChild(child).gameObject), path + " is not touchable");
		TestWorld.Settle();
	}

	private static T Shown<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().SingleOrDefault();
	}

	/// <summary>Runs until the popup shows and has started.</summary>
	private static void WaitFor<T>() where T : Component
	{
		TestWorld.RunUntil(() => Shown<T>() != null);
		Engine.Frame();
	}

	/// <summary>Chooses the tab's row in the shop, buys it and confirms the success popup.</summary>
	private static void Buy(ShopItemType tab, int row)
	{
		Click(Com + "Anchor_Bottom_Left/btn_shop");
		Click(ShopTabs, (int)tab);
		Click(ShopItems, row);
		Click("anchor/Panel_Shop/btn_buy");
		Click(Popup + "btn_yes");
		WaitFor<PopupItemBoughtSuccessfully>();
		Click(Popup + "btn_confirm");
		// A bought character takes the lobby home: the shop slides out.
		Engine.Run(0.5f);
	}

	/// <summary>An image server that answers a request with an error status and a page.</summary>
	private static string RefusingImageServer()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Task.Run(() =>
		{
			using (TcpClient client = listener.AcceptTcpClient())
			{
				NetworkStream stream = client.GetStream();
				stream.Read(new byte[4096], 0, 4096);
				byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Type: text/html\r\nContent-Length: 9\r\nConnection: close\r\n\r\nnot found");
				stream.Write(reply, 0, reply.Length);
			}
			listener.Stop();
		});
		return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/photo.png";
	}

	[Fact]
	public void EnteringTheLobbyShowsTheServersBallsCoinsCashRecordsAndMail()
	{
		// The login's numbers are replaced by the lobby's own resultinfo. The profile picture's
		// server refuses it.
		string photo = RefusingImageServer();
		try
		{
			EnterLobby(beforeStart: () =>
			{
				UserDataManager.GetInstance().SetCashAmount(999);
				UserDataManager.GetInstance().ImageURL = photo;
			});
		}
		finally
		{
			UserDataManager.GetInstance().ImageURL = string.Empty;
		}

		TestWorld.RunUntil(() => Label(TopBars + "bar_top_cash/label") == "30");
		Assert.Equal("x5", Label(TopBars + "bar_top_ball/label"));
		Assert.Equal(5, Find(TopBars + "bar_top_ball/objs_ball").transform.Cast<Transform>().Count(b => b.gameObject.activeSelf));
		Assert.Equal("3000", Label(TopBars + "bar_top_coin/label"));
		Assert.Equal("2", Label(Com + "Anchor_Bottom_Left/btn_message/spr_count/lb_count"));
		Assert.Equal(UserDataManager.GetInstance().GetCharName(), Label(Main + "obj_user_info/obj_user_name/label_name"));
		Assert.DoesNotContain("\"", Label(Main + "obj_user_info/obj_user_name/label_name"));
		Assert.Equal("img_resultnum2_00", Sprite(Main + "obj_user_info/obj_win_rate/obj_win/spr_num_3"));
		Assert.Equal("img_timenum2_00", Sprite(Main + "obj_user_info/obj_win-streak/spr_num_1"));
		Assert.Equal("img_char_thumb00", Sprite(Main + "obj_user_info/spr_user_photo/spr_char_thum"));
		// The refused picture is neither shown nor kept.
		Assert.False(TestWorld.Shows(Main + "obj_user_info/spr_user_photo/tex_char_thum"));
		Assert.False(File.Exists(Path.Combine(Application.temporaryCachePath, "photo.png")));
	}

	[Fact]
	public void ASpentBallComesBackAfterTheServersSecondsPerBallWhileTheBarCountsDown()
	{
		MainMenuManager menu = EnterLobby();

		// A match start spends a ball (ConsumeBall). Spent from a full count, it starts a whole period
		// of the server's nextballSec (720 s), counted down on the ball bar.
		menu.SendMessage("ConsumeBall");
		TestWorld.RunUntil(() => ("" + Label(TopBars + "bar_top_ball/label")).StartsWith("11:"));
		Assert.Equal(4, Find(TopBars + "bar_top_ball/objs_ball").transform.Cast<Transform>().Count(b => b.gameObject.activeSelf));

		// Another one leaves the running period as it is; when it ends, one ball comes back.
		long stamp = UserDataManager.GetInstance().GetLastTimeStamp();
		menu.SendMessage("ConsumeBall");
		Assert.Equal(stamp, UserDataManager.GetInstance().GetLastTimeStamp());
		UserDataManager.GetInstance().SetLastTimeStamp(Util.GetCurrentTimeStamp());
		TestWorld.RunUntil(() => UserDataManager.GetInstance().GetBallAmount() == 4);
		TestWorld.RunUntil(() => ("" + Label(TopBars + "bar_top_ball/label")).StartsWith("11:"));
		Assert.Equal(4, Find(TopBars + "bar_top_ball/objs_ball").transform.Cast<Transform>().Count(b => b.gameObject.activeSelf));
	}

	[Fact]
	public void RankingShowsMyBarAndTheRowsOfTheWeekAndOfAllTime()
	{
		// Ten players at least before the lobby asks for the board, for a row with a two-digit rank.
		EnterLobby(beforeStart: () =>
		{
			string query = "{\"SRID\":\"" + UserDataManager.GetInstance().ClientID + "\",\"type\":\"3\",\"page\":\"1\"}";
			while (Web("totalrank", query).GetProperty("data").GetArrayLength() < 10)
			{
				NewGuest();
			}
		});
		string me = UserDataManager.GetInstance().GetCharName();

		Click(Main + "bar_rankTop/btn_toggle_total_ranking");
		TestWorld.RunUntil(() => Find(Main + "Panel_Scroll_Total_Rank").transform.Cast<Transform>().Any(row => Name(row) == me)
			&& Label(Main + "bar_user_rank_total/obj_user_rank/obj_user_info/label_name") == me);
		Assert.Equal("LeagueIcon_01", Sprite(Main + "bar_user_rank_total/obj_user_rank/obj_user_info/spr_icon"));
		// The top row is rank 1.
		Transform first = Find(Main + "Panel_Scroll_Total_Rank").transform.GetChild(0);
		Assert.Equal("img_rankingnum1_01", first.Find("obj_rank_num/obj_num_single/spr_num_3").GetComponent<UISprite>().spriteName);
		// The tenth row reads 10, left to right.
		Transform tenth = Find(Main + "Panel_Scroll_Total_Rank").transform.GetChild(9);
		Assert.Equal("img_rankingnum1_01", tenth.Find("obj_rank_num/obj_num_double/spr_num_3").GetComponent<UISprite>().spriteName);
		Assert.Equal("img_rankingnum1_00", tenth.Find("obj_rank_num/obj_num_double/spr_num_4").GetComponent<UISprite>().spriteName);

		// The week's board is that of my league of the week, whatever league the all-time board gave.
		TotalRankingLoadManager.GetInstance().RankMy.LeagueRank = 2;
		Click(Main + "bar_rankTop/btn_toggle_friend_ranking");
		TestWorld.RunUntil(() => Find(Main + "Panel_Scroll_Rank").transform.Cast<Transform>().Any(row => Name(row) == me)
			&& Label(Main + "bar_user_rank/obj_user_rank/obj_user_info/obj_rank/label_rank_point") != null);
		Assert.Equal(me, Label(Main + "bar_user_rank/obj_user_rank/obj_user_info/label_name"));
		Assert.Equal("0", Label(Main + "bar_user_rank/obj_user_rank/obj_user_info/obj_rank/label_rank_point"));
		Assert.Equal("img_char_thumb00", Sprite(Main + "bar_user_rank/obj_user_rank/obj_user_info/spr_photo/spr_char_thum"));
		Assert.False(TestWorld.Shows(Main + "Panel_Scroll_Total_Rank"));
	}

	private static string Name(Transform row)
	{
		return row.Find("obj_user_info/label_name").GetComponent<UILabel>().text;
	}

	[Fact]
	public void MyInfoShowsRecordsWinRatioInventoryAndCharacters()
	{
		EnterLobby();
		Buy(ShopItemType.ITEM_DISTURBANCE, 0);
		Buy(ShopItemType.CHAR, 6);

		Click(Com + "Anchor_Bottom_Left/btn_info");
		Assert.Equal(UserDataManager.GetInstance().GetCharName(), Label(Info + "obj_my_info/obj_rank_info/obj_user_name/label_name"));
		Assert.Equal("0%", Label(Info + "obj_my_info/obj_rank_info/obj_win_ratio/label_win_ratio"));
		Assert.Equal("img_resultnum2_00", Sprite(Info + "obj_my_info/obj_week_record/obj_nums_win/spr_num_3"));
		// The inventory: the three disturbance items bought.
		string item = Info + "obj_my_info/Panel_inventory/pre_inventory_item(Clone)/anchor/";
		Assert.Equal("img_itemnum_03", Sprite(item + "pre_shop_item_amount_num(Clone)/spr_num"));

		Click(Info + "obj_my_info/btn_toggle_coach");
		Assert.Single(Find(Info + "obj_my_info/Panel_Scroll_Char").transform.Cast<Transform>());
		Assert.False(TestWorld.Shows(Info + "obj_my_info/Panel_inventory"));

		Click(Info + "obj_my_info/btn_toggle_record");
		Assert.Equal("0%", Label(Info + "obj_my_info/Panel_record/obj_record_total/obj_win_ratio/label_win_ratio"));
		Assert.Equal("img_resultnum2_00", Sprite(Info + "obj_my_info/Panel_record/obj_record_best_week/obj_nums_lose/spr_num_3"));
		Assert.False(TestWorld.Shows(Info + "obj_my_info/Panel_Scroll_Char"));
	}

	[Fact]
	public void EquippingAndTakingOffACharacterThenItsBuyButtonLeadsToTheShop()
	{
		MainMenuManager menu = EnterLobby();
		Buy(ShopItemType.CHAR, 6);
		Click(Com + "Anchor_Bottom_Left/btn_info");
		Click(Info + "obj_my_info/btn_toggle_coach");
		Click(Info + "obj_my_info/Panel_Scroll_Char", 0);
		Assert.Equal("txt_equip_kr", Sprite(Info + "obj_character/btn_buy_or_equip/spr_text"));

		Click(Info + "obj_character/btn_buy_or_equip");
		WaitFor<PopupCharacterEquippedSuccessfully>();
		Assert.Equal(CharacterType.CHAR_07, UserDataManager.GetInstance().GetCurrentEquippedChar());
		// The lobby's thumbnail (behind my info) shows the coach.
		Assert.Equal("img_char_thumb07", menu.anchor.transform.Find("Panel_Main/obj_user_info/spr_user_photo/spr_char_thum").GetComponent<UISprite>().spriteName);
		Click(Popup + "btn_confirm");
		Assert.Equal("txt_cancel_kr", Sprite(Info + "obj_character/btn_buy_or_equip/spr_text"));
		Assert.Equal("img_infoicon02", Sprite(Info + "obj_my_info/Panel_Scroll_Char/pre_character(Clone)/anchor/spr_char_type"));
		// Back home, the coach blinks.
		const string Eye = Main + "spr_character/spr_close_eye";
		Click(Com + "Anchor_Top_Left/btn_home");
		TestWorld.RunUntil(() => TestWorld.Shows(Eye));
		Assert.StartsWith("img_char_eye_a", Sprite(Eye));
		Click(Com + "Anchor_Bottom_Left/btn_info");
		Click(Info + "obj_my_info/btn_toggle_coach");
		Click(Info + "obj_my_info/Panel_Scroll_Char", 0);

		Click(Info + "obj_character/btn_buy_or_equip");
		TestWorld.RunUntil(() => Sprite(Info + "obj_character/btn_buy_or_equip/spr_text") == "txt_buy_kr");
		Assert.Equal(CharacterType.NONE, UserDataManager.GetInstance().GetCurrentEquippedChar());
		// No coach is looked up for the coach timer any more.
		Assert.Null(UserDataManager.GetInstance().GetEquipCharObject());

		// No character chosen now: the button offers the shop's first character.
		Click(Info + "obj_character/btn_buy_or_equip");
		Assert.NotNull(Shown<PopupGotoShop>());
		Click(Popup + "btn_confirm");
		Assert.True(TestWorld.Shows("anchor/Panel_Shop"));
		Assert.Equal(12, Find(ShopItems).transform.childCount);
		Assert.Equal("btn_chargebg_r", Find(ShopItems).transform.GetChild(0).Find("anchor/spr_bg").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void TheShopShowsEachTabsOffersAndTheBallShortcutOpensTheBallTab()
	{
		EnterLobby();
		Click(Com + "Anchor_Bottom_Left/btn_shop");

		// Play balls for cash, the second with its "+10 %" badge.
		Assert.True(Find(ShopTabs).transform.GetChild(0).GetComponent<UIToggle>().value);
		Transform[] rows = Find(ShopItems).transform.Cast<Transform>().ToArray();
		Assert.Equal(new[] { "10", "18" }, rows.Select(r => r.Find("anchor/obj_price_normal/label_price").GetComponent<UILabel>().text));
		Assert.Equal("img_chargeicon01", rows[0].Find("anchor/obj_price_normal/spr_price_icon").GetComponent<UISprite>().spriteName);
		Assert.Equal("img_item_up_01", rows[1].Find("anchor/obj_item_percent_up/spr_up").GetChild(1).GetComponent<UISprite>().spriteName);

		// Cash for money: the price in digits.
		Click(ShopTabs, (int)ShopItemType.CASH);
		Transform price = Find(ShopItems).transform.GetChild(0).Find("anchor/obj_price_cash");
		Assert.Equal("1100", string.Concat(price.Cast<Transform>().Select(d => d.GetChild(0).GetComponent<UISprite>().spriteName.Last())));

		// Characters: the last one is limited.
		Click(ShopTabs, (int)ShopItemType.CHAR);
		rows = Find(ShopItems).transform.Cast<Transform>().ToArray();
		Assert.Equal(12, rows.Length);
		Assert.True(rows[0].Find("anchor/obj_buy_type/spr_type_unlimit").gameObject.activeSelf);
		Assert.True(rows[11].Find("anchor/obj_buy_type/spr_type_limit").gameObject.activeSelf);
		Assert.Equal("ChaName012", rows[11].Find("anchor/spr_char_name").GetComponent<UISprite>().spriteName);
		Click(ShopItems, 3);
		Assert.Equal("btn_chargebg_r", rows[3].Find("anchor/spr_bg").GetComponent<UISprite>().spriteName);

		Click(TopBars + "bar_top_ball/btn_buy_ball");
		Assert.True(Find(ShopTabs).transform.GetChild((int)ShopItemType.BASE_BALL).GetComponent<UIToggle>().value);
		Assert.Equal("0", Find(ShopItems).transform.GetChild(0).Find("anchor/obj_price_ad/1day_count").GetComponent<UILabel>().text);
	}

	[Fact]
	public void BuyingWithCoinsAndCashTakesThePriceAndAddsTheGoods()
	{
		EnterLobby();

		Buy(ShopItemType.ITEM_DISTURBANCE, 0);
		Assert.Equal("2700", Label(TopBars + "bar_top_coin/label"));
		SpecialItem bought = UserDataManager.GetInstance().GetBoughtItems().Single();
		Assert.Equal(SpecialItemType.GANGSTER, bought.GetItemType());
		Assert.Equal(3, bought.GetItemAmount());

		Buy(ShopItemType.CHAR, 6);
		Assert.Equal("0", Label(TopBars + "bar_top_cash/label"));
		Assert.Equal(CharacterType.CHAR_07, UserDataManager.GetInstance().GetBoughtCharList().Single().CharType);
	}

	[Fact]
	public void TheBuyButtonChecksTheChoiceTheBalanceAndAnOwnedCharacterFirst()
	{
		EnterLobby();
		Click(Com + "Anchor_Bottom_Left/btn_shop");

		// Nothing chosen.
		Click("anchor/Panel_Shop/btn_buy");
		Assert.NotNull(Shown<PopupAlarm>());
		Click(Popup + "btn_confirm");

		// 3000 coins for a coin character is enough; 10 cash for a 30 cash one is not.
		Buy(ShopItemType.CHAR, 0);
		UserDataManager.GetInstance().SetCashAmount(10);
		Click(Com + "Anchor_Bottom_Left/btn_shop");
		Click(ShopTabs, (int)ShopItemType.CHAR);
		Click(ShopItems, 6);
		Click("anchor/Panel_Shop/btn_buy");
		Assert.NotNull(Shown<PopupAlarmLackOfMoney>());
		// Yes goes to the cash tab.
		Click(Popup + "btn_yes");
		Assert.True(Find(ShopTabs).transform.GetChild((int)ShopItemType.CASH).GetComponent<UIToggle>().value);

		// The coin character is owned: enough coins again, still no purchase.
		UserDataManager.GetInstance().SetCoinAmount(3000);
		Click(ShopTabs, (int)ShopItemType.CHAR);
		Click(ShopItems, 0);
		Click("anchor/Panel_Shop/btn_buy");
		Assert.NotNull(Shown<PopupAlarmBoughtExistedChar>());
		Click(Popup + "btn_confirm");

		// An ad beyond the day's fifteen is not shown.
		UserDataManager.GetInstance().AdCount = 16;
		Click(ShopTabs, (int)ShopItemType.BASE_BALL);
		Click(ShopItems, 0);
		Click("anchor/Panel_Shop/btn_buy");
		TestWorld.Wait(0.5);
		Assert.Equal(5, UserDataManager.GetInstance().GetBallAmount());
		Assert.Null(Shown<PopupAcceptItem>());
	}

	[Fact]
	public void BuyingCashWithMoneyIsDeclinedByBillingAndAddsNoCash()
	{
		// A new run of the app: purchasing is set up again after the first data load.
		typeof(MainMenuManager).GetField("firstRun", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, true);
		EnterLobby();
		Click(Com + "Anchor_Bottom_Left/btn_shop");
		Click(ShopTabs, (int)ShopItemType.CASH);
		Click(ShopItems, 0);
		Click("anchor/Panel_Shop/btn_buy");
		Click(Popup + "btn_yes");

		// The store answers unpaid: the shop takes touches again (they were off while it was asked),
		// and nothing was bought.
		TestWorld.RunUntil(() => Find("anchor/Panel_Shop/btn_buy").GetComponent<UIImageButton>().isEnabled);
		Assert.Equal("30", Label(TopBars + "bar_top_cash/label"));
		Assert.Equal(30, UserDataManager.GetInstance().GetCashAmount());
		Assert.Null(Shown<PopupItemBoughtSuccessfully>());
	}

	[Fact]
	public void ARewardedAdGivesABall()
	{
		EnterLobby();
		Click(TopBars + "bar_top_ball/btn_buy_ball");
		Click(ShopItems, 0);
		Click("anchor/Panel_Shop/btn_buy");

		WaitFor<PopupAcceptItem>();
		Assert.Equal("x6", Label(TopBars + "bar_top_ball/label"));
		Assert.Equal(1, UserDataManager.GetInstance().AdCount);
		Assert.False(TestWorld.Shows("mLoadingPanel"));
		Click(Popup + "btn_confirm");

		// Past the day's ads the buy is refused with a notice, whose confirm gives the menu back.
		UserDataManager.GetInstance().AdCount = 16;
		Click("anchor/Panel_Shop/btn_buy");
		WaitFor<PopupAlarm>();
		Click(Popup + "btn_confirm");
		Assert.Equal("x6", Label(TopBars + "bar_top_ball/label"));
		Click(Com + "Anchor_Bottom_Left/btn_shop");
	}

	[Fact]
	public void GachaIsFreeOnceThenCostsCashAndShowsTheCardsAndTheItem()
	{
		MainMenuManager menu = EnterLobby();
		menu.MakeGotchaUI();
		Click(Com + "Anchor_Bottom_Left/btn_gotcha");
		string gotcha = "anchor/Panel_Gotcha/obj_gotcha/";
		Assert.True(TestWorld.Shows(gotcha + "btn_start/spr_text_2"));

		Click(gotcha + "btn_start");
		WaitFor<PopupItemGotchaSuccessfully>();
		Assert.All(new[] { 1, 2, 3 }, card => Assert.StartsWith("img_gotchacard_0", Sprite(gotcha + "card_ani/obj_card_ani/spr_card_" + card)));
		Assert.Equal("30", Label(TopBars + "bar_top_cash/label"));
		Click(Popup + "btn_confirm");
		Assert.False(TestWorld.Shows(gotcha + "card_ani/obj_card_ani/spr_card_1"));

		// The free draw is used: the next one is paid.
		Assert.True(TestWorld.Shows(gotcha + "btn_start/obj_text_1"));
		Click(gotcha + "btn_start");
		WaitFor<PopupItemGotchaSuccessfully>();
		Assert.Equal("20", Label(TopBars + "bar_top_cash/label"));
	}

	[Fact]
	public void AGachaRefusedForCashShowsNeedMoreCashOnlyWhenNoFreeDrawIsLeft()
	{
		MainMenuManager menu = EnterLobby();

		UserDataManager.GetInstance().GotchaFreeCount = 1;
		menu.GotchaCallback((int)Global.ErrorCode.NOT_ENOUGH_CASH, string.Empty);
		Assert.Null(Shown<PopupAlarm>());

		UserDataManager.GetInstance().GotchaFreeCount = 0;
		menu.GotchaCallback((int)Global.ErrorCode.NOT_ENOUGH_CASH, string.Empty);
		Assert.NotNull(Shown<PopupAlarm>());
		Assert.Equal("30", Label(TopBars + "bar_top_cash/label"));
	}

	[Fact]
	public void TheTutorialOpensOnAFirstRunAndTurnsItsPages()
	{
		EnterLobby();
		string tutorial = "anchor/Panel_Popup_Tutorial/";
		TestWorld.RunUntil(() => TestWorld.Shows(tutorial + "spr_img"));
		Assert.Equal("img_tutorial_1", Sprite(tutorial + "spr_img"));
		Assert.True(TestWorld.Shows(tutorial + "btn_close"));

		Click(tutorial + "btn_next");
		Click(tutorial + "btn_next");
		Assert.Equal("img_tutorial_3", Sprite(tutorial + "spr_img"));
		Click(tutorial + "btn_pre");
		Click(tutorial + "btn_pre");
		Click(tutorial + "btn_pre");
		Assert.Equal("img_tutorial_1", Sprite(tutorial + "spr_img"));

		Click(tutorial + "btn_close");
		Assert.False(TestWorld.Shows("anchor/Panel_Popup_Tutorial"));
		Assert.Equal(1, PlayerPrefs.GetInt(UserDataManager.GetInstance().ClientID));
	}

	[Fact]
	public void TheDailyEventAfterTheFirstTutorialGivesAFreeDrawOnceADay()
	{
		EnterLobby();
		UserDataManager.GetInstance().GotchaFreeCount = 0;
		TestWorld.RunUntil(() => TestWorld.Shows("anchor/Panel_Popup_Tutorial/btn_close"));
		Click("anchor/Panel_Popup_Tutorial/btn_close");

		TestWorld.RunUntil(() => TestWorld.Shows("anchor/Panel_Popup_Day_Event"));
		Click("anchor/Panel_Popup_Day_Event/btn_close");
		Assert.True(TestWorld.Shows("anchor/Panel_Gotcha/obj_gotcha/btn_start/spr_text_2"));
		Assert.Equal(1, UserDataManager.GetInstance().GotchaFreeCount);

		// Home again the same day: the request goes, the popup does not.
		Click(Com + "Anchor_Top_Left/btn_home");
		TestWorld.Wait(1);
		Assert.True(Find(Com + "Anchor_Bottom_Left/btn_shop").GetComponent<UIButton>().isEnabled);
		Assert.False(TestWorld.Shows("anchor/Panel_Popup_Day_Event"));
	}

	[Fact]
	public void AnEndedCoachAndAnEndedEmblemAreTakenBackOnTheServerAndInTheLobby()
	{
		// The server's shop sells this coach and this emblem for no days at all.
		string dir = Path.Combine(Path.GetTempPath(), "lobby-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data")))
		{
			File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
		}
		JsonArray shop = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "shop.json"))).AsArray();
		foreach (JsonNode row in shop.Where(r => (int)r["Index"] == 7001 || (int)r["Index"] == 9001))
		{
			row["Amount"] = 0;
		}
		File.WriteAllText(Path.Combine(dir, "shop.json"), shop.ToJsonString());
		GameServer.Server server = GameServer.Server.Start(0, 0, dir);
		try
		{
			string data = Path.Combine(dir, "player");
			EnterLobby(data, server);
			Buy(ShopItemType.CHAR, 0);
			Buy(ShopItemType.EMBLEM, 0);
			Assert.Equal(1, UserDataManager.GetInstance().Emblem);

			// The coach's contract is checked once it is looked at.
			Click(Com + "Anchor_Bottom_Left/btn_info");
			Click(Info + "obj_my_info/btn_toggle_coach");
			Click(Info + "obj_my_info/Panel_Scroll_Char", 0);
			TestWorld.RunUntil(() => UserDataManager.GetInstance().GetBoughtCharList().Count == 0);
			Assert.Equal(CharacterType.NONE, UserDataManager.GetInstance().GetCurrentEquippedChar());
			// The lobby went home; my info has no coach left to time or equip.
			Engine.Run(0.5f);
			Click(Com + "Anchor_Bottom_Left/btn_info");
			Assert.False(TestWorld.Shows(Info + "obj_coach_timer"));
			Assert.Equal("txt_buy_kr", Sprite(Info + "obj_character/btn_buy_or_equip/spr_text"));

			// The emblem's end comes with the next login.
			EnterLobby(data, server);
			Assert.Empty(UserDataManager.GetInstance().GetBoughtCharList());
			TestWorld.RunUntil(() => UserDataManager.GetInstance().Emblem == 0);
			TestWorld.RunUntil(() => Sprite(Main + "obj_user_info/obj_emblem/Sprite") == "img_emblem00");
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void APurchaseReplySetsTheBalancesAndAddsOrRenewsCharactersAndItems()
	{
		SpecialItemLoadManager.GetInstance().SetJsonData("{\"code\":0,\"data\":[{\"Index\":1012,\"Value\":0,\"CostCoin\":300,\"Type\":0}]}");
		UserDataManager user = UserDataManager.GetInstance();
		user.GetBoughtCharList().Clear();
		user.GetBoughtItems().Clear();
		Func<int, string, string> reply = (type, value) =>
			"{\"code\":0,\"data\":{\"product_type\":" + type + ",\"coin\":10,\"cash\":20,\"playball\":3,\"value\":" + value + "}}";

		// A timed character: added once, then its time renewed.
		user.SetPurchaseJsonString(reply(2, "{\"index\":407,\"count\":0,\"time\":60}"));
		user.SetPurchaseJsonString(reply(2, "{\"index\":407,\"count\":0,\"time\":600}"));
		CharacterObject timed = user.GetBoughtCharList().Single();
		Assert.Equal(CharacterType.CHAR_07, timed.CharType);
		Assert.Equal(600, timed.RemainingTime);
		Assert.InRange((timed.EndTime - DateTime.Now).TotalSeconds, 590, 600);

		// A character counted in games: the counts add up.
		user.SetPurchaseJsonString(reply(2, "{\"index\":503,\"count\":2,\"time\":0}"));
		user.SetPurchaseJsonString(reply(2, "{\"index\":503,\"count\":3,\"time\":0}"));
		Assert.Equal(5, user.GetBoughtCharList().Single(c => c.Index == 503).Count);

		// An item: the reply's amount is the new stock.
		user.SetPurchaseJsonString(reply(3, "{\"index\":1012,\"amount\":3}"));
		user.SetPurchaseJsonString(reply(3, "{\"index\":1012,\"amount\":6}"));
		Assert.Equal(6, user.GetBoughtItems().Single(i => i.GetItemType() == SpecialItemType.GANGSTER).GetItemAmount());

		// Balances come from the reply whatever was bought.
		user.SetPurchaseJsonString(reply(1, "{}"));
		Assert.Equal(new[] { 10, 20, 3 }, new[] { user.GetCoinAmount(), user.GetCashAmount(), user.GetBallAmount() });
	}
}
