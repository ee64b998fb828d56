/*
 * Checks the table readers and result rules against fixed rows: character rows with server
 * bonuses, the server's item and shop tables, mission tests on a result, time-outs, the win ratio
 * and the random digit helpers. The load managers come as Fresh subclasses so that each test holds
 * its own tables. The shop test is the exception: it fills the shared SpecialItemLoadManager first
 * and later reads an item cost that a shop row changed there. The remaining checks build plain
 * result and record objects or call static GameUtil helpers.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The game's table rows, results and random picks (NUMBERS.md gives the server's shapes).
/// </summary>
[Collection("Engine")]
public class GameDataTests
{
	private class FreshCharacterLoadManager : CharacterLoadManager
	{
	}

	private class FreshSpecialItemLoadManager : SpecialItemLoadManager
	{
	}

	private class FreshShopItemLoadManager : ShopItemLoadManager
	{
	}

	private class FreshTextLoadManager : TextLoadManager
	{
	}

	// The server's item table: two time items, a disturbance item, the cost row target and a limited
	// character (Index below 1000, Type 12).
	private const string ItemJson = "{\"code\":0,\"data\":["
		+ "{\"Index\":1000,\"Value\":3,\"CostCoin\":50,\"Type\":1},"
		+ "{\"Index\":1009,\"Value\":-4,\"CostCoin\":0,\"Type\":2},"
		+ "{\"Index\":1012,\"Value\":0,\"CostCoin\":0,\"Type\":3},"
		+ "{\"Index\":503,\"Value\":0,\"CostCoin\":0,\"Type\":12}]}";

	[Fact]
	public void CharacterTableRowsTakeTheServersManagerBonuses()
	{
		CharacterLoadManager manager = new FreshCharacterLoadManager();
		// Traced fields: 150 in the rank point field reads as 1.5, the null coin field as 0, and 5
		// as AttackTime; the image names carry the 03 of CHAR_03.
		manager.SplitData(new List<string> { "3#Coach Kim#CHAR_03#Calm#w#rw#rl#ca#cd#pn#pd#150#null#5#2" });

		CharacterData data = manager.GetCharacterData(CharacterType.CHAR_03);
		Assert.Equal("Coach Kim", data.GetName());
		Assert.Equal("Calm", data.GetInfo());
		Assert.Equal(1.5f, data.GetWinBonusRankPoint());
		Assert.Equal(0f, data.GetWinBonusCoin());
		Assert.Equal(5, data.AttackTime);
		Assert.Equal("img_char_big03", data.GetBigImg());
		Assert.Equal("img_char_coach_def03", data.GetDefCoachImg());

		// Manager Index 3 is CHAR_03; its percents become fractions.
		manager.SetJsonString("{\"code\":0,\"data\":[{\"Index\":3,\"PlusRP\":15,\"PlusCoin\":20,\"UnlimitItemIndex\":403,\"CountItemIndex\":503}]}");
		// data was fetched before SetJsonString, so the server bonuses update the existing
		// CharacterData in place: PlusRP 15 becomes 0.15 and PlusCoin 20 becomes 0.2.
		Assert.Equal(0.15f, data.GetWinBonusRankPoint(), 4);
		Assert.Equal(0.2f, data.GetWinBonusCoin(), 4);
		Assert.Equal(503, data.CountItemIndex);

		// A character the table lacks shows as no character.
		CharacterData none = manager.GetCharacterData(CharacterType.CHAR_07);
		// A type missing from the table still gives a non-null CharacterData, with type NONE and
		// image number 00.
		Assert.Equal(CharacterType.NONE, none.GetCharType());
		Assert.Equal("img_char_main00", none.GetMainImg());
	}

	[Fact]
	public void ServerItemTableGivesItemsByCodeAndMarksLimitedCharacters()
	{
		SpecialItemLoadManager manager = new FreshSpecialItemLoadManager();
		manager.SetJsonData(ItemJson);

		// Traced rows: Index 1009 carries Value -4, read as BALL_1's time; the CostCoin 50 of
		// Index 1000 is the cost of default bat item 0; 1012 is GANGSTER; the Type 12 row with
		// Index 503 marks CHAR_03 as limited, and no such row exists for CHAR_01.
		SpecialItemData ball = manager.GetItemData(SpecialItemType.BALL_1);
		Assert.Equal(SpecialItemType.BALL_1, ball.GetItemType());
		Assert.Equal(-4, ball.GetTime());
		Assert.Equal(50, manager.GetItemData(SpecialItemEnumManger.GetDefaultBatItem(0)).GetItemCost());
		Assert.True(SpecialItemEnumManger.IsBallItem(ball.GetItemType()));
		Assert.False(SpecialItemEnumManger.IsBatItem(ball.GetItemType()));
		Assert.True(SpecialItemEnumManger.IsDisturbanceItem(manager.GetItemData(SpecialItemType.GANGSTER).GetItemType()));

		Assert.True(manager.IsLimitItem(CharacterType.CHAR_03));
		Assert.False(manager.IsLimitItem(CharacterType.CHAR_01));
	}

	[Fact]
	public void ServerShopTableFilesEachProductUnderItsTab()
	{
		// The shared instance is needed because the ProductType 4 row changes item 1000's cost
		// there.
		SpecialItemLoadManager.GetInstance().SetJsonData(ItemJson);
		ShopItemLoadManager shop = new FreshShopItemLoadManager();
		shop.SetJsonData("{\"code\":0,\"data\":["
			+ "{\"Index\":1001,\"Price\":100,\"Amount\":5,\"Up\":10,\"PriceType\":2,\"ProductType\":1,\"ReferenceIndex\":0},"
			+ "{\"Index\":2001,\"Price\":1100,\"Amount\":100,\"Up\":0,\"PriceType\":0,\"ProductType\":1,\"ReferenceIndex\":0},"
			+ "{\"Index\":4001,\"Price\":10,\"Amount\":1,\"Up\":0,\"PriceType\":1,\"ProductType\":3,\"ReferenceIndex\":1003},"
			+ "{\"Index\":6000,\"Price\":20,\"Amount\":3,\"Up\":0,\"PriceType\":1,\"ProductType\":3,\"ReferenceIndex\":1012},"
			+ "{\"Index\":6100,\"Price\":30,\"Amount\":0,\"Up\":0,\"PriceType\":2,\"ProductType\":4,\"ReferenceIndex\":1000},"
			+ "{\"Index\":7001,\"Price\":300,\"Amount\":1,\"Up\":0,\"PriceType\":1,\"ProductType\":2,\"ReferenceIndex\":403},"
			+ "{\"Index\":9005,\"Price\":50,\"Amount\":1,\"Up\":0,\"PriceType\":1,\"ProductType\":1,\"ReferenceIndex\":0},"
			+ "{\"Index\":10001,\"Price\":0,\"Amount\":1,\"Up\":0,\"PriceType\":3,\"ProductType\":1,\"ReferenceIndex\":0}]}");

		// Rows traced to tabs: 1001 goes to BALL, with PriceType 2 as COIN and Up 10; 2001 goes to
		// CASH, with PriceType 0 as WON; 6000 goes to ITEM_DISTURBANCE with GANGSTER through
		// ReferenceIndex 1012; 7001 goes to CHAR with CHAR_03 through 403; 9005 goes to EMBLEM;
		// 10001 goes to BASE_BALL, with PriceType 3 as ADVERTISEMENT.
		ShopItemData balls = shop.GetItemList(ShopItemType.BALL).Single();
		Assert.IsType<ShopItemNormalData>(balls);
		Assert.Equal(ShopItemType.BALL, balls.GetShopItemType());
		Assert.Equal(PriceType.COIN, balls.GetPriceType());
		Assert.Equal(10, balls.GetPercentUp());
		Assert.Equal(PriceType.WON, shop.GetItemList(ShopItemType.CASH).Single().GetPriceType());
		Assert.Equal(SpecialItemType.GANGSTER, ((ShopItemSpecialData)shop.GetItemList(ShopItemType.ITEM_DISTURBANCE).Single()).GetSubItemType());
		Assert.Equal(CharacterType.CHAR_03, ((ShopItemCharData)shop.GetItemList(ShopItemType.CHAR).Single()).GetSubItemType());
		Assert.Equal(9005, shop.GetItemList(ShopItemType.EMBLEM).Single().Index);
		Assert.Equal(PriceType.ADVERTISEMENT, shop.GetItemList(ShopItemType.BASE_BALL).Single().GetPriceType());

		// 4xxx is an old tab and the ProductType 4 row only prices a default item.
		int total = 0;
		// Of the eight rows, six are filed; the 4001 and 6100 rows belong to no tab.
		foreach (ShopItemType type in System.Enum.GetValues(typeof(ShopItemType)))
		{
			total += shop.GetItemList(type).Count;
		}
		Assert.Equal(6, total);
		// The 6100 row refers to item 1000, whose cost moves from 50 in ItemJson to the row's
		// price of 30.
		Assert.Equal(30, SpecialItemLoadManager.GetInstance().GetItemData(SpecialItemType.BAT_COIN_1).GetItemCost());

		// The 4xxx and 5xxx rows share one intro per range, which holds the row's amount.
		TextLoadManager texts = new FreshTextLoadManager();
		texts.SplitData(new List<string> { "~shopintro4000#Holds {0} uses", "~shopintro6000#A gang" });
		// 4001 falls in the 4000 range and its amount 3 fills {0}; the 6000 text has no
		// placeholder, so the amount goes unused.
		Assert.Equal("Holds 3 uses", texts.ShopIntroLocaleText(4001, 3));
		Assert.Equal("A gang", texts.ShopIntroLocaleText(6000, 3));
	}

	[Fact]
	public void EachMissionTestMatchesExactlyItsOwnOutcome()
	{
		// hr, hit, out -> the one test that holds
		var outcomes = new (int hr, int hit, int ou, string test)[]
		{
			(1, 0, 2, "OneHr"), (2, 0, 1, "TwoHr"), (3, 0, 0, "ThreeHr"), (0, 2, 1, "TwoHit"),
			(0, 3, 0, "ThreeHit"), (0, 0, 3, "ThreeOut"), (1, 1, 1, "OneHrOneHit"), (1, 2, 0, "OneHrTwoHit"),
			(0, 1, 2, null),
		};
		// The digits of each triple sum to three. Comparing the whole list of tests that hold
		// proves that no second test also matches, and (0,1,2) must match none.
		foreach (var o in outcomes)
		{
			GameResultData result = new GameResultData(GameResultData.ResultType.PLAYER_RESULT);
			result.SetResult(o.hr, o.hit, o.ou);
			var holds = new Dictionary<string, bool>
			{
				{ "OneHr", result.IsOneHr() }, { "TwoHr", result.IsTwoHr() }, { "ThreeHr", result.IsThreeHr() },
				{ "TwoHit", result.IsTwoHit() }, { "ThreeHit", result.IsThreeHit() }, { "ThreeOut", result.IsThreeOut() },
				{ "OneHrOneHit", result.IsOneHrOneHit() }, { "OneHrTwoHit", result.IsOneHrTwoHit() },
			};
			Assert.Equal(o.test == null ? new string[0] : new[] { o.test }, holds.Where(h => h.Value).Select(h => h.Key).ToArray());
		}
	}

	[Fact]
	public void AnOpponentOutOfTimeIsATimeOutOfThreeOuts()
	{
		EnemyDataManager enemy = EnemyDataManager.GetInstance();
		enemy.RemoveSelectNum();
		// Only two digits are picked, so the third reads as -1 and the result counts as a time-out
		// with three outs and no hits.
		enemy.SelectNum(4);
		enemy.SelectNum(7);

		GameResultData result = enemy.GetResultData();

		Assert.True(result.IsTimeOut());
		Assert.True(result.IsThreeOut());
		Assert.Equal(0, result.GetTotalHr() + result.GetTotalHit());
		Assert.Equal(-1, result.GetNumResult(2).GetNum());
		enemy.RemoveSelectNum();

		GameResultData judged = new GameResultData(GameResultData.ResultType.PLAYER_RESULT);
		// A digit marked OUT by judging does not by itself make a time-out.
		judged.AddNumResult(new GameNumResult(4));
		judged.GetNumResult(0).SetNumType(NumResultType.OUT);
		Assert.False(judged.IsTimeOut());
	}

	[Fact]
	public void WinRatioIsWholePercentOfAllGamesDrawsIncluded()
	{
		UserRecordData record = new UserRecordData();
		// With no games the ratio is "0%". Worked: 4 wins out of 4+2+1 = 7 games is 57.14%, shown
		// as the whole percent "57%".
		Assert.Equal("0%", record.GetWinRatio());

		record.SetWinCnt(4);
		record.SetLoseCnt(2);
		record.SetDrawCnt(1);
		Assert.Equal("57%", record.GetWinRatio());
	}

	[Fact]
	public void ComputerGuessesDrawDistinctDigitsOnlyFromWhatRemains()
	{
		List<int> remain = new List<int> { 0, 3, 5, 8 };
		// 200 rounds exercise the randomness. The list is unchanged afterward, so neither helper
		// modifies its input, and a one-element list yields its only element.
		for (int i = 0; i < 200; i++)
		{
			int[] guess = GameUtil.SelectRandomNum(remain);
			Assert.Equal(3, guess.Distinct().Count());
			Assert.All(guess, n => Assert.Contains(n, remain));
			Assert.Contains(GameUtil.SelectRandomOneNum(remain), remain);
		}
		Assert.Equal(new List<int> { 0, 3, 5, 8 }, remain);
		Assert.Equal(9, GameUtil.SelectRandomOneNum(new List<int> { 9 }));
	}

	[Fact]
	public void RandomFillKeepsChosenDigitsAndAddsOthersFromZeroToNine()
	{
		for (int i = 0; i < 200; i++)
		{
			// -1 marks an open slot: the 4 keeps its place, and the two open slots get other
			// distinct digits from 0 to 9. MakeRandomNumThree draws three distinct digits from the
			// same range.
			int[] guess = GameUtil.MakeRandomNum(new[] { -1, 4, -1 });
			Assert.Equal(4, guess[1]);
			Assert.Equal(3, guess.Distinct().Count());
			Assert.All(guess, n => Assert.InRange(n, 0, 9));

			int[] hidden = GameUtil.MakeRandomNumThree();
			Assert.Equal(3, hidden.Distinct().Count());
			Assert.All(hidden, n => Assert.InRange(n, 0, 9));
		}
	}
}
