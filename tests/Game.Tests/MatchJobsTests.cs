using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using RUDP;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>
/// The match (game_scene) as the Player joins it: a guest logs in with the data tables there (test
/// rows in files the hidden tables would be, which DataLoadManager loads), starts a match from the
/// lobby and plays it through the touches a user makes. The missing animation clips send no events,
/// so the runs here send the ones the match waits for (the reach cards' end and the time items').
/// </summary>
[Collection("Engine")]
public class MatchJobsTests : IDisposable
{
	private const string Panels = "UI Root/Camera/";
	private const string Pad = Panels + "Panel_Select/obj_selectNum/";
	private const string Popup = Panels + "pre_popup_panel(Clone)/";
	private const string Finish = Panels + "Panel_GameFinish/";
	private const string Banner = Panels + "Panel_Com/Anchor_Top/node_move_top/obj_mission";

	private static readonly string[] Missions =
	{
		"bonus_coin_three_out", "bonus_coin_one_homerun", "bonus_coin_two_homerun", "bonus_coin_two_hit", "bonus_coin_three_hit",
		"bonus_coin_three_homerun_1", "bonus_coin_three_homerun_2", "bonus_coin_three_homerun_3", "bonus_coin_one_homerun_one_hit",
		"bonus_coin_one_homerun_two_hit",
	};

	/// <summary>The tables count as never loaded again for the tests after this one.</summary>
	public void Dispose()
	{
		ResetTables();
	}

	private static void ResetTables()
	{
		foreach (Type table in new[] { typeof(AniSceneManager), typeof(AniDataManager), typeof(CharacterLoadManager), typeof(CoachingLoadManager), typeof(GameInfoLoadManager) })
		{
			table.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
		Util.missionList.Clear();
		Util.loadCount = 0;
		Util.hasDataLoaded = false;
	}

	/// <summary>A scene row that only takes time: a sound with no clip, for the frames given (60 a second).</summary>
	private static string SceneRow(int frames)
	{
		return "SOUND#null#null#null#null#null#null#null#null#null#null#null#0#" + frames + "#null#null#null#null#null#null#null#null";
	}

	/// <summary>
	/// A data folder holding the files of the tables the match reads, with test rows in the shape
	/// their parsers read (the decoder hands a line back unchanged); the others are empty. The
	/// match's own scenes outlast a turn, the others take half a second. Mission i pays 100 + i coins;
	/// coach CHAR_03 says "att TYPE 2" / "def TYPE 2".
	/// </summary>
	private static string WriteTables()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Application.streamingAssetsPath = Path.Combine(folder, "StreamingAssets");
		Dictionary<string, IEnumerable<string>> files = new Dictionary<string, IEnumerable<string>>();
		foreach (string table in new[] { "Text", "Image", "RankPoint", "Reward" })
		{
			files[Util.MakeItemDataPath(table)] = new string[0];
		}
		files[Util.MakeAniDataPath("Spr_Character_Man")] = new string[0];
		files[Util.MakeAniDataPath("Obj_Lens_Flare")] = new string[0];
		foreach (string bundles in new[] { "CharacterAniAssetsBundle", "EffectAssetsBundle" })
		{
			files[Util.MakeAssetsBundleInfoDataPath(bundles)] = new string[0];
		}
		foreach (AniSceneNameType scene in Enum.GetValues(typeof(AniSceneNameType)))
		{
			files[Util.MakeAniDataPath(scene.ToString())] = new[] { scene.ToString(), "SceneStart", SceneRow(scene <= AniSceneNameType.SCENE_DEF_D ? 3600 : 30) };
		}
		// The batter's scene shows a sprite: its end starts the reach cards.
		files[Util.MakeAniDataPath("Spr_Effect")] = new[] { "EFFECT", "Eff_Flag#Atlas/atlas_effect#eff_flag#1#12" };
		files[Util.MakeAniDataPath(AniSceneNameType.SCENE_PRE_BAT.ToString())] = new[] { AniSceneNameType.SCENE_PRE_BAT.ToString(), "SceneStart",
			"SPRITE#null#0#0#0#null#null#null#null#null#null#0#0#30#1#null#null#EFFECT#Eff_Flag#null#0#null" };
		files[Util.MakeItemDataPath("MissionBonusReward")] = Missions.Select((m, i) => m + "#" + (100 + i) + "#img_mission_0" + i + "#" + m + " info#" + m);
		files[Util.MakeItemDataPath("Character")] = new[] { "3#Coach Kim#CHAR_03#Calm#w#rw#rl#ca#cd#pn#pd#150#20#0#0" };
		foreach (string side in new[] { "att", "def" })
		{
			files[Util.MakeItemDataPath(side == "att" ? "AttackCoaching" : "DefenceCoaching")] = Enum.GetNames(typeof(CoachingType))
				.Select(t => t + string.Concat(Enumerable.Range(0, 12).Select(c => "#" + side + " " + t + " " + c)));
		}
		foreach (KeyValuePair<string, IEnumerable<string>> file in files)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file.Key));
			File.WriteAllLines(file.Key, file.Value);
		}
		ResetTables();
		return folder;
	}

	/// <summary>A guest logs in, the tables loading meanwhile, and is in the lobby.</summary>
	private static void EnterLobby()
	{
		TestWorld.Begin(SceneData.FirstScene, WriteTables());
		TestWorld.RunUntil(() => TestWorld.Shows("objGuestBtn"));
		TestWorld.Type("click objGuestBtn");
		TestWorld.RunUntil(() => Application.loadedLevelName == "main_scene");
		Assert.True(Util.hasDataLoaded);
		// The lobby's own requests (the player's data again, the ranking) come back.
		Stopwatch watch = Stopwatch.StartNew();
		while (watch.Elapsed.TotalSeconds < 1)
		{
			Engine.Frame();
			System.Threading.Thread.Sleep(1);
		}
	}

	/// <summary>The lobby's match against the computer, up to the number pad.</summary>
	private static GameManagerMaster StartPcMatch(Action inLobby = null)
	{
		EnterLobby();
		if (inLobby != null)
		{
			inLobby();
		}
		TestWorld.RunUntil(() => UITouch.Click(Program.Find("anchor/Panel_Main/obj_user_info/btn_start")));
		Click("anchor/Panel_Popup_VS/btn_ai");
		TestWorld.RunUntil(() => Application.loadedLevelName == "game_scene");
		Play(() => Phase(GameManagerMaster.MatchProcessType.SELECT_FIRST_NUM) && Showing(Pad + "btn_decision"));
		return Master;
	}

	private static GameManagerMaster Master
	{
		get { return GameObject.FindGameObjectWithTag("GM").GetComponent<GameManagerMaster>(); }
	}

	/// <summary>The object at the path, shown or not (no blank child is made on the way).</summary>
	private static GameObject At(string path)
	{
		string[] names = path.TrimEnd('/').Split('/');
		Transform at = Engine.Objects.Where(o => o.transform.parent == null && o.name == names[0]).Select(o => o.transform).FirstOrDefault();
		for (int i = 1; i < names.Length && at != null; i++)
		{
			at = at.Cast<Transform>().FirstOrDefault(c => c.name == names[i]);
		}
		return at == null ? null : at.gameObject;
	}

	private static bool Showing(string path)
	{
		GameObject go = At(path);
		return go != null && go.activeInHierarchy;
	}

	private static bool Phase(GameManagerMaster.MatchProcessType type)
	{
		return Master.CurrentMatchType == type;
	}

	/// <summary>The sprite at the path, shown or not.</summary>
	private static string Sprite(string path)
	{
		return At(path).GetComponent<UISprite>().spriteName;
	}

	private static void Click(string path)
	{
		Assert.True(UITouch.Click(Program.Find(path)), path + " is not touchable");
	}

	/// <summary>Touches the digit keys, then the decision key.</summary>
	private static void Pick(params int[] digits)
	{
		foreach (int digit in digits)
		{
			Click(Pad + "objs_inputNum/pre_num_select_btn(Clone) (GameObject)_" + digit);
		}
		Click(Pad + "btn_decision");
	}

	/// <summary>The player's attack, with the number pad up and touchable.</summary>
	private static bool Attacking()
	{
		GameObject decision = At(Pad + "btn_decision");
		return Phase(GameManagerMaster.MatchProcessType.PLAY_MATCH) && !Master.IsUserDefence() && decision != null
			&& decision.activeInHierarchy && decision.GetComponent<UIImageButton>().isEnabled;
	}

	private static bool Defending()
	{
		return Phase(GameManagerMaster.MatchProcessType.PLAY_MATCH) && Master.IsUserDefence();
	}

	/// <summary>
	/// Runs the match until the condition holds, sending the clip events: attacks with the guess
	/// given (none: the clock runs out), and, if asked, stops the computer's moves each turn (it
	/// lays no guess and uses no item).
	/// </summary>
	private static void Play(Func<bool> condition, Func<int[]> guess = null, bool stallPc = false, double seconds = 30)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (true)
		{
			if (stallPc && Phase(GameManagerMaster.MatchProcessType.PLAY_MATCH))
			{
				Master.GetPcEnemy().CallbackPCStopAllAction();
			}
			if (condition())
			{
				return;
			}
			if (watch.Elapsed.TotalSeconds > seconds)
			{
				throw new TimeoutException("the match did not get there; it shows:\n" + Program.Show(string.Empty));
			}
			if (guess != null && Attacking())
			{
				Pick(guess());
			}
			Engine.Frame();
			PlayClipEvents();
		}
	}

	private static bool cardsShown;
	private static GameObject ballOrBatShown;
	private static GameObject numberShown;
	private static float numberPlayedAt = -1f;

	/// <summary>
	/// What the clips would send, a frame after their object shows: the reach cards' last event, the
	/// ball or bat's (show the number, go), and the number's (count, effect, then go and finish).
	/// </summary>
	private static void PlayClipEvents()
	{
		GameObject gm = GameObject.FindGameObjectWithTag("GM");
		GameManagerAni ani = gm == null ? null : gm.GetComponent<GameManagerAni>();
		if (ani == null)
		{
			return;
		}
		GameObject cards = ani.mPanel.transform.Find("obj_card_ani").gameObject;
		if (cards.activeInHierarchy && cardsShown)
		{
			cards.SendMessage("CallbackFinishCardAni");
		}
		cardsShown = cards.activeInHierarchy;

		GameObject ballOrBat = GameObject.FindGameObjectWithTag("TimeItemBallOrBat");
		if (ballOrBat != null && ballOrBat == ballOrBatShown)
		{
			ballOrBat.SendMessage("CallbackShowNum");
			ballOrBat.SendMessage("CallbackRemoveBallOrBat");
			ballOrBat = null;
		}
		ballOrBatShown = ballOrBat;

		GameObject number = GameObject.FindGameObjectWithTag("TimeItemNum");
		if (number != null && number == numberShown && numberPlayedAt < 0f)
		{
			number.SendMessage("CallbackPlayNumChangedAni");
			number.SendMessage("CallbackPlayTimeItemEffect");
			numberPlayedAt = Time.time;
		}
		else if (number != null && numberPlayedAt >= 0f && Time.time - numberPlayedAt > 0.6f)
		{
			number.SendMessage("CallbackRemoveNum");
			number.SendMessage("CallbackFinishSetNumAni");
			numberPlayedAt = -1f;
			number = null;
		}
		numberShown = number;
	}

	/// <summary>HR for the same digit in the same place, HIT for one elsewhere, OUT for none.</summary>
	private static int[] Judge(int[] guess, int[] hidden)
	{
		int hr = Enumerable.Range(0, 3).Count(i => guess[i] == hidden[i]);
		int hit = Enumerable.Range(0, 3).Count(i => guess[i] != hidden[i] && hidden.Contains(guess[i]));
		return new[] { hr, hit, 3 - hr - hit };
	}

	private static int[] Counts(GameResultData result)
	{
		return new[] { result.GetTotalHr(), result.GetTotalHit(), result.GetTotalOu() };
	}

	/// <summary>Three digits the computer does not hold: three outs.</summary>
	private static int[] Miss(GameManagerMaster master)
	{
		return Enumerable.Range(0, 10).Where(d => !master.GetEnemyNums().Contains(d)).Take(3).ToArray();
	}

	[Fact]
	public void TheMatchWaitsInTheLoadingSceneUntilTheTablesHaveLoaded()
	{
		// The hidden tables are not there: their load never completes, and the match never starts.
		ResetTables();
		EnemyDataManager.GetInstance().PCSetting();
		EnemyDataManager.GetInstance().Name = "AI";
		TestWorld.Begin(Util.SCENE_NAME_LOADING);
		Stopwatch watch = Stopwatch.StartNew();
		while (watch.Elapsed.TotalSeconds < 2)
		{
			Engine.Frame();
		}
		Assert.Equal("loading_scene", Application.loadedLevelName);
		Assert.False(Util.hasDataLoaded);

		// With the table files there, DataLoadManager's count completes here and the match starts
		// (of what a login leaves, only the ads are given: the panels needing the rest are not checked).
		TestWorld.Begin(Util.SCENE_NAME_LOADING, WriteTables());
		new GameObject("AdmobManager").AddComponent<AdmobManager>();
		TestWorld.RunUntil(() => Application.loadedLevelName == "game_scene");
		Assert.True(Util.hasDataLoaded);
		Engine.Frame();
		Assert.Equal(GameManagerMaster.MatchProcessType.GAME_START, Master.CurrentMatchType);
		Assert.Equal("AI", Label(Panels + "Panel_Com/Anchor_Center/obj_game_start/obj_enemy_info/label_name"));
	}

	[Fact]
	public void ThePlayerPicksThreeSecretNumbersOnThePad()
	{
		GameManagerMaster master = StartPcMatch();
		GameManagerSelect pad = master.mgrSel;

		Click(Pad + "objs_inputNum/pre_num_select_btn(Clone) (GameObject)_7");
		Click(Pad + "objs_inputNum/pre_num_select_btn(Clone) (GameObject)_2");
		// Two digits: the decision does nothing; a picked key takes its digit back; reset clears.
		Click(Pad + "btn_decision");
		Click(Pad + "objs_inputNum/pre_num_select_btn(Clone) (GameObject)_7");
		Assert.False(pad.HasThisNum(7));
		Assert.True(pad.HasThisNum(2));
		Click(Pad + "btn_reset");
		Assert.False(pad.HasThisNum(2));
		Assert.Equal(GameManagerMaster.MatchProcessType.SELECT_FIRST_NUM, master.CurrentMatchType);

		Pick(3, 5, 8);

		Assert.Equal(new[] { 3, 5, 8 }, master.GetUserNum());
		Assert.Equal(GameManagerMaster.MatchProcessType.SELECT_SIDE, master.CurrentMatchType);
		Engine.Frame();
		Assert.Equal("img_rankingnum1_05", Sprite(Panels + "Panel_Com/Anchor_Top_Left/node_move_top_left/bar_top_user_Info/obj_nums/spr_num_2"));
	}

	[Fact]
	public void WhenThePickTimeRunsOutTheNumbersAreFilledIn()
	{
		GameManagerMaster master = StartPcMatch();
		Click(Pad + "objs_inputNum/pre_num_select_btn(Clone) (GameObject)_4");

		Play(() => Phase(GameManagerMaster.MatchProcessType.SELECT_SIDE));

		int[] mine = master.GetUserNum();
		Assert.Equal(4, mine[0]);
		Assert.Equal(3, mine.Distinct().Count());
		Assert.All(mine, n => Assert.InRange(n, 0, 9));
	}

	[Fact]
	public void AnInningIsAnAttackAndADefenceJudgedAgainstTheHiddenNumbers()
	{
		GameManagerMaster master = StartPcMatch();
		Pick(1, 2, 3);
		int[] pc = master.GetEnemyNums();
		int other = Enumerable.Range(0, 10).First(d => !pc.Contains(d));
		// In place, elsewhere, not at all.
		int[] guess = { pc[0], pc[2], other };

		Play(Attacking);
		int inning = master.GetGameCount();
		Pick(guess);
		GameResultData mine = master.GetUserResultData(inning);
		Assert.Equal(guess, Enumerable.Range(0, 3).Select(i => mine.GetNumResult(i).GetNum()));
		Assert.Equal(new[] { 1, 1, 1 }, Counts(mine));
		Play(() => Phase(GameManagerMaster.MatchProcessType.SHOW_MISSION) && Showing(Panels + "Panel_Notification/obj_result/obj_hit_balls/pre_result_ball(Clone)"));
		Assert.Equal("Img_InningResult_A_color_kr", Sprite(Panels + "Panel_Notification/obj_result/obj_bg/spr_bg_hr"));

		// The computer's attack: its cards come face down, and its guess is judged against mine.
		Play(Defending);
		Play(() => Showing(Panels + "Panel_Select/obj_defenceCard/pre_num_select_card(Clone)"));
		Play(() => master.GetEnemyResultData(master.GetGameCount()) != null);
		GameResultData its = master.GetEnemyResultData(master.GetGameCount());
		int[] itsGuess = Enumerable.Range(0, 3).Select(i => its.GetNumResult(i).GetNum()).ToArray();
		Assert.Equal(Judge(itsGuess, new[] { 1, 2, 3 }), Counts(its));

		// Both sides have played: the next inning begins.
		Play(() => master.GetGameCount() == 1 && Phase(GameManagerMaster.MatchProcessType.PLAY_MATCH));
	}

	[Fact]
	public void TheDefaultItemsCostCoinsAndTheOwnedOnesComeFromStock()
	{
		// Three-second bats in stock, and coins for the default bats (100, 200, 300) but the dearest.
		GameManagerMaster master = StartPcMatch(() =>
		{
			UserDataManager.GetInstance().GetBoughtItems().Add(new NWSpcialItem { Type = 1003, Amount = 2 }.Item);
			UserDataManager.GetInstance().SetCoinAmount(250);
		});
		Pick(1, 2, 3);
		Play(Attacking, stallPc: true);
		Transform bats = Program.Find(Panels + "Panel_Com/Anchor_Left/node_move_left/obj_bat_items").transform;
		Func<bool[]> crossed = () => bats.Cast<Transform>().Select(b => b.Find("obj_scale_parent/spr_x_icon").gameObject.activeSelf).ToArray();
		Assert.Equal(new[] { false, false, true, false }, crossed());
		// The dearest is crossed out: touching it buys nothing.
		Assert.True(UITouch.Click(bats.GetChild(2).gameObject));
		Assert.Equal(250, UserDataManager.GetInstance().GetCoinAmount());

		// A default bat is paid with coins; its clip adds its seconds to the clock; the default
		// group is spent for the turn, the stocked bat is not.
		float before = master.GetLastTime();
		Assert.True(UITouch.Click(bats.GetChild(1).gameObject));
		Assert.Equal(50, UserDataManager.GetInstance().GetCoinAmount());
		Assert.Equal("50", Label(Panels + "Panel_Com/Anchor_Top_Left/label_user_coin"));
		Assert.All(bats.Cast<Transform>(), b => Assert.False(b.GetComponent<UIButton>().isEnabled));
		Assert.Equal(new[] { true, true, true, false }, crossed());
		Play(() => GameObject.FindGameObjectWithTag("TimeItemNum") == null && GameObject.FindGameObjectWithTag("TimeItemBallOrBat") == null, stallPc: true);
		Assert.InRange(master.GetLastTime(), (int)before + 3 - 0.1f, (int)before + 3);

		// The next attack: the default bats cost more than is left; one from stock is spent.
		Pick(Miss(master));
		Play(Attacking, stallPc: true);
		Assert.Equal(new[] { true, true, true, false }, crossed());
		before = master.GetLastTime();
		Assert.True(UITouch.Click(bats.GetChild(3).gameObject));
		Assert.Equal(1, UserDataManager.GetInstance().GetBoughtBatItems().Single().GetItemAmount());
		Assert.Equal(50, UserDataManager.GetInstance().GetCoinAmount());
		Play(() => GameObject.FindGameObjectWithTag("TimeItemNum") == null && GameObject.FindGameObjectWithTag("TimeItemBallOrBat") == null, stallPc: true);
		Assert.InRange(master.GetLastTime(), (int)before + 3 - 0.1f, (int)before + 3);
	}

	[Fact]
	public void ADisturbanceItemFromStockDisturbsTheComputersAttack()
	{
		GameManagerMaster master = StartPcMatch(() => UserDataManager.GetInstance().GetBoughtItems().Add(new NWSpcialItem { Type = 1012, Amount = 1 }.Item));
		Pick(1, 2, 3);
		Play(Defending, stallPc: true);
		const string Bar = Panels + "Panel_Com/Anchor_Bottom/node_move_bottom/spr_disturbance_item_bg/";

		Click(Bar + "pre_ingame_item(Clone)");

		Assert.Empty(UserDataManager.GetInstance().GetBoughtDisturbanceItems());
		Engine.Frame();
		Assert.False(Showing(Bar + "pre_ingame_item(Clone)"));
		Assert.NotNull(Program.Find(Panels + "Panel_Com/Anchor_Center/pre_disturbance_gangster_car(Clone)").GetComponent<GangsterItem>());
		// The gang drives in, says its line and drives off.
		Play(() => !Showing(Panels + "Panel_Com/Anchor_Center/pre_disturbance_gangster_car(Clone)"), stallPc: true);
	}

	[Fact]
	public void TheEquippedCoachSpeaksAtTheStartOfAnInningAndWhenTimeRunsShort()
	{
		GameManagerMaster master = StartPcMatch(() => UserDataManager.GetInstance().EquipThisChar(CharacterType.CHAR_03));
		Pick(1, 2, 3);
		const string Line = Panels + "Panel_Com/Anchor_Top_Right/pre_coaching(Clone)/spr_text_bg/label_text";

		Play(() => Showing(Line));
		string side = master.IsUserDefence() ? "def" : "att";
		Assert.Equal(side + " MOTTO 2", Label(Line));
		Play(() => !Showing(Panels + "Panel_Com/Anchor_Top_Right/pre_coaching(Clone)"));

		// Attacking with the clock running out: the coach warns.
		Play(() => Attacking() && master.GetLastTime() < 2.5f);
		Play(() => Showing(Line) || !Attacking());
		Assert.Equal("att TIME_WARNING 2", Label(Line));
	}

	[Fact]
	public void AWinShowsTheCoinsWonAndTheCloseButtonLeadsBackToTheLobby()
	{
		GameManagerMaster master = StartPcMatch();
		Pick(1, 2, 3);
		int coins = UserDataManager.GetInstance().GetCoinAmount();

		Play(() => Showing(Finish + "obj_game_over/btn_close"), () => master.GetEnemyNums());

		Assert.Equal("img_result_win", Sprite(Finish + "obj_game_over/spr_winOrLose"));
		Assert.False(Showing(Finish + "obj_game_over/obj_rank_point"));
		int won = UserDataManager.GetInstance().GetCoinAmount() - coins;
		Assert.True(won >= 50);
		string shown = string.Concat(Program.Find(Finish + "obj_game_over/obj_coin/obj_num_parent").transform.Cast<Transform>()
			.Select(t => t.GetComponent<UISprite>().spriteName.Substring("img_result_num_0".Length)));
		Assert.Equal(won.ToString(), shown);

		Click(Finish + "obj_game_over/btn_close");
		TestWorld.RunUntil(() => Application.loadedLevelName == "main_scene" && Showing("anchor/Panel_Popup_VS"));
	}

	/// <summary>Nine innings in which the computer never lays its guess and the player misses.</summary>
	private static GameManagerMaster PlayNineDrawnInnings()
	{
		GameManagerMaster master = StartPcMatch();
		Pick(1, 2, 3);
		Play(() => Showing(Finish + "obj_extra_play/btn_extra_play"), () => Miss(master), stallPc: true, seconds: 60);
		Assert.Equal(8, master.GetGameCount());
		return master;
	}

	[Fact]
	public void ADrawAfterNineInningsOffersExtraInningsForTenCashUpToTheFifteenth()
	{
		GameManagerMaster master = PlayNineDrawnInnings();
		int cash = UserDataManager.GetInstance().GetCashAmount();

		Click(Finish + "obj_extra_play/btn_extra_play");
		Click(Popup + "btn_yes");

		Play(() => Phase(GameManagerMaster.MatchProcessType.SIDE_TRANSITION));
		Assert.Equal(9, master.GetGameCount());
		Assert.Equal(cash - 10, UserDataManager.GetInstance().GetCashAmount());
		Play(() => Showing(Finish + "obj_game_over/btn_close"), () => Miss(master), stallPc: true, seconds: 60);
		Assert.Equal(14, master.GetGameCount());
		Assert.Equal("img_result_draw", Sprite(Finish + "obj_game_over/spr_winOrLose"));
	}

	[Fact]
	public void WithoutTenCashTheExtraInningsAreRefusedAndQuittingThemIsADraw()
	{
		PlayNineDrawnInnings();
		UserDataManager.GetInstance().SetCashAmount(5);

		Click(Finish + "obj_extra_play/btn_extra_play");
		Click(Popup + "btn_yes");
		Engine.Frame();
		Assert.NotNull(Program.Find(Popup.TrimEnd('/')).GetComponent<PopupAlarmLackOfMoney>());
		Click(Popup + "btn_confirm");
		Engine.Frame();
		Assert.False(Showing(Popup.TrimEnd('/')));

		Click(Finish + "obj_extra_play/btn_quit_extra_play");
		Assert.Equal("img_result_draw", Sprite(Finish + "obj_game_over/spr_winOrLose"));
		Assert.Equal(5, UserDataManager.GetInstance().GetCashAmount());
	}

	[Fact]
	public void QuittingAMatchAgainstTheComputerAsksThenGoesBackToTheLobby()
	{
		StartPcMatch();
		Pick(1, 2, 3);
		Play(() => Phase(GameManagerMaster.MatchProcessType.PLAY_MATCH));
		const string Home = Panels + "Panel_Com/Anchor_Top_Left/node_move_top_left/btn_home";

		Click(Home);
		Engine.Frame();
		Assert.False(Program.Find(Home).GetComponent<UIImageButton>().isEnabled);
		Click(Popup + "btn_no");
		Engine.Frame();
		Assert.False(Showing(Popup.TrimEnd('/')));
		Assert.True(Program.Find(Home).GetComponent<UIImageButton>().isEnabled);

		Click(Home);
		Engine.Frame();
		Click(Popup + "btn_yes");
		TestWorld.RunUntil(() => Application.loadedLevelName == "main_scene");
	}

	[Fact]
	public void TheMissionShowsOnDefenceAndItsBonusComesWithTheInningItIsMetIn()
	{
		GameManagerMaster master = StartPcMatch();
		Pick(1, 2, 3);
		Play(Defending, stallPc: true);
		MissionBonusData mission = master.GetMissionData();
		Assert.Equal(mission.GetInfo(), Label(Banner + "/label_info"));

		// The banner opens the mission popup: its coins, and not met yet.
		Click(Banner);
		const string Mission = Panels + "pre_mission_popup_panel(Clone)/";
		Engine.Frame();
		Assert.Equal(mission.GetBonusCoin().ToString(), Label(Mission + "label_coin"));
		Assert.Equal("Img_Mission_Pop_Txt02_kr", Sprite(Mission + "spr_status"));
		Click(Mission + "btn_close");
		Engine.Frame();
		Assert.False(Showing(Mission.TrimEnd('/')));

		// An attack that meets it, after some thought: the result shows its coins, the banner turns
		// to done.
		Play(() => Attacking() && master.GetLastTime() < 10f, stallPc: true);
		Pick(Meeting(mission.GetKeyName(), master.GetEnemyNums()));
		Assert.True(master.IsMissionCompleted());
		Assert.Equal(mission.GetBonusCoin(), master.GetBonusCoin());
		Play(() => Showing(Panels + "Panel_Notification/obj_result/obj_coin"));
		string coins = string.Concat(Program.Find(Panels + "Panel_Notification/obj_result/obj_coin").transform.Cast<Transform>()
			.Select(t => t.GetComponent<UISprite>().spriteName.Substring("img_timenum2_0".Length)));
		Assert.Equal(mission.GetBonusCoin().ToString(), coins);
		Assert.Equal("Img_Mission_Pop_Btn02_kr", Sprite(Banner + "/spr_bg"));
	}

	/// <summary>A guess meeting the mission against the computer's numbers.</summary>
	private static int[] Meeting(string mission, int[] pc)
	{
		int[] other = Enumerable.Range(0, 10).Where(d => !pc.Contains(d)).ToArray();
		switch (mission)
		{
			case "bonus_coin_three_out": return other.Take(3).ToArray();
			case "bonus_coin_one_homerun": return new[] { pc[0], other[0], other[1] };
			case "bonus_coin_two_homerun": return new[] { pc[0], pc[1], other[0] };
			case "bonus_coin_two_hit": return new[] { pc[1], pc[0], other[0] };
			case "bonus_coin_three_hit": return new[] { pc[1], pc[2], pc[0] };
			case "bonus_coin_one_homerun_one_hit": return new[] { pc[0], pc[2], other[0] };
			case "bonus_coin_one_homerun_two_hit": return new[] { pc[0], pc[2], pc[1] };
			default: return pc;
		}
	}

	[Fact]
	public void AGuessIsJudgedDigitByDigitAgainstTheDefendersNumbers()
	{
		ResetTables();
		TestWorld.Begin("game_scene");
		GameManagerMaster master = Master;
		master.SetUserNum(new[] { 1, 2, 3 });
		master.SetEnemyNum(new[] { 7, 8, 9 });

		// The computer attacks the player's numbers.
		master.SetIsUserDefence(true);
		GameResultData result = master.GetResult(new[] { 1, 3, 5 });
		Assert.Equal(GameResultData.ResultType.ENEMY_RESULT, result.GetResultType());
		Assert.Equal(new[] { NumResultType.HR, NumResultType.HIT, NumResultType.OUT }, Enumerable.Range(0, 3).Select(i => result.GetNumResult(i).GetNumType()));
		Assert.Equal(new[] { 1, 1, 1 }, Counts(result));

		// The player attacks the computer's; a digit not laid in time is neither hit nor out.
		master.SetIsUserDefence(false);
		result = master.GetResult(new[] { 9, 8, -1 });
		Assert.Equal(GameResultData.ResultType.PLAYER_RESULT, result.GetResultType());
		Assert.Equal(new[] { NumResultType.HIT, NumResultType.HR, NumResultType.NONE }, Enumerable.Range(0, 3).Select(i => result.GetNumResult(i).GetNumType()));
		Assert.Equal(new[] { 1, 1, 0 }, Counts(result));
	}

	[Fact]
	public void StoppingTheOpponentsTurnStopsItsPicksComingIn()
	{
		ResetTables();
		TestWorld.Begin("game_scene");
		GameManagerMaster master = Master;
		EnemyDataManager enemy = EnemyDataManager.GetInstance();
		enemy.RemoveSelectNum();
		enemy.PlayMatch(master);
		enemy.SelectNum(4);
		Engine.Run(1f);
		int shown = master.GetCurrentEnemySelectedNumCnt();

		enemy.StopPlayAction(master);
		enemy.SelectNum(7);
		Engine.Run(1f);

		Assert.Equal(shown, master.GetCurrentEnemySelectedNumCnt());
	}

	[Fact]
	public void AForcedFinishDuringTheReachCardsPutsThemAwayAndEndsTheirSound()
	{
		ResetTables();
		TestWorld.Begin("game_scene");
		// The main camera's listener, which the looping card sound is played on.
		new GameObject("Main Camera").AddComponent<AudioListener>();
		GameManagerAni ani = Master.mgrAni;
		GameObject cards = ani.mPanel.transform.Find("obj_card_ani").gameObject;
		Func<bool> cardSound = () => UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>().Any(s => s.loop);
		ani.mPanel.SetActive(true);
		ani.CallbackPlayCardBeginAni();
		Engine.Run(1f);
		Assert.True(cards.activeInHierarchy);
		Assert.True(cardSound());

		ani.FinishAni();
		Engine.Frame();

		Assert.False(cards.activeSelf);
		Assert.False(cardSound());
	}

	private static string Me
	{
		get { return "{\"SRID\":\"" + UserDataManager.GetInstance().ClientID + "\"}"; }
	}

	/// <summary>
	/// An online match: another player, a raw relay connection, meets the guest in the ready room,
	/// both get ready, and the match is at the number pad.
	/// </summary>
	private static RelayClient StartOnlineMatch(Action inLobby = null)
	{
		EnterLobby();
		if (inLobby != null)
		{
			inLobby();
		}
		string other = NewGuest().GetProperty("SRID").GetString();
		TestWorld.RunUntil(() => UITouch.Click(Program.Find("anchor/Panel_Main/obj_user_info/btn_start")));
		Click("anchor/Panel_Popup_VS/btn_multi");
		TestWorld.RunUntil(() => UdpNetworkManager.GetInstance().LastRecvPacketType == PacketType.PACKET_ALIVE_ACK);
		RelayClient second = new RelayClient(other);
		second.Send(PacketType.PACKET_WAITROOM_IN_REQ);
		TestWorld.RunUntil(() => EnemyDataManager.GetInstance().IsPerson);
		second.Send(PacketType.PACKET_GAME_READY_REQ);
		TestWorld.RunUntil(() => Sprite("anchor/Panel_Ready/ani_node/btn_readyR") == "btn_ready_on");
		Click("anchor/Panel_Ready/ani_node/btn_readyL");
		TestWorld.RunUntil(() => Application.loadedLevelName == "game_scene");
		Play(() => Phase(GameManagerMaster.MatchProcessType.SELECT_FIRST_NUM) && Showing(Pad + "btn_decision"));
		return second;
	}

	[Fact]
	public void TheComputerTakesOverWhenTheRelayDoesNotAnswerTheNumbers()
	{
		using (StartOnlineMatch())
		{
			GameManagerMaster master = Master;
			Assert.Null(master.GetPcEnemy());

			// The numbers go to the relay once a second; after ten unanswered the computer plays.
			Pick(1, 2, 3);
			Play(() => Phase(GameManagerMaster.MatchProcessType.SELECT_SIDE));

			Assert.True(EnemyDataManager.GetInstance().IsPC);
			Assert.True(EnemyDataManager.GetInstance().AIChange);
			Assert.Equal(EnemyDataManager.GetInstance().Nums, master.GetPcEnemy().GetNums());
			Play(() => master.GetEnemyResultData(0) != null);
		}
	}

	[Fact]
	public void TheOpponentLeavingEndsTheMatchWithANotice()
	{
		using (RelayClient second = StartOnlineMatch())
		{
			Pick(1, 2, 3);
			int cash = Web("resultinfo", Me).GetProperty("cashAmount").GetInt32();

			second.Dispose();
			Play(() => Showing(Popup + "btn_confirm"));
			Engine.Frame();
			Assert.Equal("~enemyplayout", Label(Popup + "label_text"));
			Click(Popup + "btn_confirm");

			TestWorld.RunUntil(() => Application.loadedLevelName == "main_scene");
			Assert.Equal(cash, Web("resultinfo", Me).GetProperty("cashAmount").GetInt32());
		}
	}

	[Fact]
	public void LosingTheConnectionShowsANoticeAndGoesBackToTheLobby()
	{
		using (StartOnlineMatch())
		{
			// The app goes to the background.
			Engine.Pause(true);
			Engine.Pause(false);
			Engine.Frame();

			Assert.False(UdpNetworkManager.GetInstance().IsBinding);
			Assert.StartsWith("error network", Label(Popup + "label_text"));
			TestWorld.RunUntil(() => Application.loadedLevelName == "main_scene");
		}
	}

	[Fact]
	public void AfterALossTheRankPointsLostCanBeKeptForCoins()
	{
		using (StartOnlineMatch())
		{
			GameManagerMaster master = Master;
			Pick(1, 2, 3);
			Play(() => Phase(GameManagerMaster.MatchProcessType.SELECT_SIDE));

			// The player keeps missing until the computer, playing the opponent, finds the numbers.
			Play(() => Showing(Finish + "obj_game_over/btn_close") || Showing(Finish + "obj_extra_play/btn_extra_play"), () => Miss(master), seconds: 60);
			if (Showing(Finish + "obj_extra_play/btn_extra_play"))
			{
				Click(Finish + "obj_extra_play/btn_extra_play");
				Click(Popup + "btn_yes");
				Play(() => Showing(Finish + "obj_game_over/btn_close"), () => Miss(master), seconds: 60);
			}
			Assert.Equal("img_result_lose", Sprite(Finish + "obj_game_over/spr_winOrLose"));

			// A second on, the offer: the rank points back for the coins of this inning.
			Play(() => Showing(Popup + "btn_yes"));
			Engine.Frame();
			int coins = Web("resultinfo", Me).GetProperty("coinAmount").GetInt32();
			int cost = VersionsDataManager.GetInstance().GetDefenceCoin(master.GetGameCount());
			Click(Popup + "btn_yes");
			Play(() => Showing(Popup + "btn_confirm"));

			JsonElement data = Web("resultinfo", Me);
			Assert.Equal(coins - cost, data.GetProperty("coinAmount").GetInt32());
			Assert.Equal(data.GetProperty("coinAmount").GetInt32(), UserDataManager.GetInstance().GetCoinAmount());
		}
	}

	[Fact]
	public void QuittingAnOnlineMatchLosesItWithTheResultTheRelaySends()
	{
		using (StartOnlineMatch())
		{
			// The relay's answers (the stand-in does not play matches): the numbers are in and the
			// player attacks first, then both sides are ready to play.
			Pick(1, 2, 3);
			NBPRecvGamePlayball playball = new NBPRecvGamePlayball
			{
				m_type = (ushort)PacketType.PACKET_GAME_PLAYBALL_ACK, m_size = 30, m_first_xluuid = new XLUUID(UserDataManager.GetInstance().ClientID),
				m_mission = 1, m_first = 1, m_enemynum = new byte[] { 7, 8, 9 },
			};
			UdpNetworkManager.GetInstance().RecvEvent(PacketType.PACKET_GAME_PLAYBALL_ACK, playball.GetBytes());
			Play(() => UdpNetworkManager.GetInstance().LastSendPacketType == PacketType.PACKET_PLAY_TIME_CHECK_REQ);
			NBPRecvPlayTimeCheck timeCheck = new NBPRecvPlayTimeCheck { m_type = (ushort)PacketType.PACKET_PLAY_TIME_CHECK_ACK, m_size = 8 };
			UdpNetworkManager.GetInstance().RecvEvent(PacketType.PACKET_PLAY_TIME_CHECK_ACK, timeCheck.GetBytes());
			Play(Attacking);

			const string Home = Panels + "Panel_Com/Anchor_Top_Left/node_move_top_left/btn_home";
			Click(Home);
			Engine.Frame();
			Click(Popup + "btn_yes");
			Assert.Equal(PacketType.PACKET_PLAY_OUT_REQ, UdpNetworkManager.GetInstance().LastSendPacketType);

			// The player who quit loses.
			NBPRecvPlayOutResult result = new NBPRecvPlayOutResult
			{
				m_type = (ushort)PacketType.PACKET_PLAY_OUT_RESULT_ACK,
				m_player_id_0 = EnemyDataManager.GetInstance().UUID, m_result_0 = 1, m_basenum_0 = new byte[] { 7, 8, 9 },
				m_player_id_1 = new XLUUID(UserDataManager.GetInstance().ClientID), m_result_1 = 2, m_basenum_1 = new byte[] { 1, 2, 3 },
			};
			result.m_size = result.GetBytes().Length;
			UdpNetworkManager.GetInstance().RecvEvent(PacketType.PACKET_PLAY_OUT_RESULT_ACK, result.GetBytes());

			Play(() => Showing(Finish + "obj_game_over/btn_close"));
			Assert.Equal("img_result_lose", Sprite(Finish + "obj_game_over/spr_winOrLose"));
			Assert.Equal("img_numcard01_08", Sprite(Finish + "obj_game_over/obj_enemyNums/obj_num2/spr_num2"));
		}
	}

	[Fact]
	public void OnlineADisturbanceItemIsTakenWhenTheRelayConfirmsItAndComesBackWhenItsActivityIsOver()
	{
		List<SpecialItem> bought = UserDataManager.GetInstance().GetBoughtItems();
		using (StartOnlineMatch(() => { bought.Add(new NWSpcialItem { Type = 1012, Amount = 1 }.Item); bought.Add(new NWSpcialItem { Type = 1013, Amount = 2 }.Item); }))
		{
			// The relay's answers: the numbers are in and the opponent attacks first.
			Pick(1, 2, 3);
			NBPRecvGamePlayball playball = new NBPRecvGamePlayball
			{
				m_type = (ushort)PacketType.PACKET_GAME_PLAYBALL_ACK, m_size = 30, m_first_xluuid = EnemyDataManager.GetInstance().UUID,
				m_mission = 1, m_first = 0, m_enemynum = new byte[] { 7, 8, 9 },
			};
			UdpNetworkManager.GetInstance().RecvEvent(PacketType.PACKET_GAME_PLAYBALL_ACK, playball.GetBytes());
			Play(() => UdpNetworkManager.GetInstance().LastSendPacketType == PacketType.PACKET_PLAY_TIME_CHECK_REQ);
			NBPRecvPlayTimeCheck timeCheck = new NBPRecvPlayTimeCheck { m_type = (ushort)PacketType.PACKET_PLAY_TIME_CHECK_ACK, m_size = 8 };
			UdpNetworkManager.GetInstance().RecvEvent(PacketType.PACKET_PLAY_TIME_CHECK_ACK, timeCheck.GetBytes());
			Play(() => Defending() && Showing(Panels + "Panel_Com/Anchor_Bottom/node_move_bottom/spr_disturbance_item_bg/pre_ingame_item(Clone)"));
			Transform bar = Program.Find(Panels + "Panel_Com/Anchor_Bottom/node_move_bottom/spr_disturbance_item_bg").transform;
			Func<int, bool> usable = i => bar.GetChild(i).GetComponent<UIButton>().isEnabled;

			// The last gang goes once the relay confirms it; the lights stay usable.
			Assert.True(UITouch.Click(bar.GetChild(0).gameObject));
			Assert.Equal(PacketType.PACKET_PLAY_ITEM_USE_REQ, UdpNetworkManager.GetInstance().LastSendPacketType);
			UdpNetworkManager.GetInstance().RecvEvent(PacketType.PACKET_PLAY_ITEM_USE_ACK, new NBPRecvPlayItemUse { m_type = (ushort)PacketType.PACKET_PLAY_ITEM_USE_ACK, m_size = 12, m_item_index = 1012 }.GetBytes());
			Engine.Frame();
			Engine.Frame();
			Assert.Equal(1, bar.childCount);
			Assert.True(usable(0));

			// A light is used; the relay ends its activity and it can be used again.
			Assert.True(UITouch.Click(bar.GetChild(0).gameObject));
			UdpNetworkManager.GetInstance().RecvEvent(PacketType.PACKET_PLAY_ITEM_USE_ACK, new NBPRecvPlayItemUse { m_type = (ushort)PacketType.PACKET_PLAY_ITEM_USE_ACK, m_size = 12, m_item_index = 1013 }.GetBytes());
			Engine.Frame();
			Assert.False(usable(0));
			UdpNetworkManager.GetInstance().RecvEvent(PacketType.PACKET_ACTIVITY_ITEM_OVER_ACK, new NBPRecvActivityItemOver { m_type = (ushort)PacketType.PACKET_ACTIVITY_ITEM_OVER_ACK, m_size = 12, m_index = 1013 }.GetBytes());
			Engine.Frame();
			Assert.True(usable(0));
		}
	}

	[Fact]
	public void AMissionMetAfterItsInningsPaysNothing()
	{
		GameManagerMaster master = StartPcMatch();
		Pick(1, 2, 3);
		// Every mission counts in the first two innings at least, and none after the fifth.
		Play(() => Attacking() && master.GetGameCount() == 5, () => Miss(master), stallPc: true, seconds: 60);
		string mission = master.GetMissionData().GetKeyName();
		Assert.Equal(mission == "bonus_coin_three_out", master.IsMissionCompleted());
		if (!master.IsMissionCompleted())
		{
			Pick(Meeting(mission, master.GetEnemyNums()));
			Assert.False(master.IsMissionCompleted());
			Assert.Equal(0, master.GetBonusCoin());
		}
	}
}
