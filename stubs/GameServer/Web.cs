// Stand-in for the game's web server: answers each path WebNetworkUtil.requestWithString posts
// ({"code":..,"data":..}) in the shape the client's callback reads, with the numbers of the game's
// enums. Tables come from data/*.json; players, mail, coupons and match results live in memory while
// it runs. data/manager.json is empty: the client writes each manager row into its hidden character
// table, which ships empty, so any row would stop the login (CharacterLoadManager.SetJsonString). Codes: 0 ok, 1 bad request (unknown player, product, mail, room...),
// 17 not enough cash, 18 not enough coins, 19 no play ball, 20 no such email id, 21 wrong password,
// 30 gift ball already sent today, 34 bad coupon, 35 used coupon, 36 expired coupon.
// Gacha and coupon prizes: ReferenceIndex/PresentValue >= 1000 is an item (1000+type); a gacha
// ReferenceIndex below 1000 is a mail gift type (3 coins, 4 cash, 5 play balls).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		const int BAD_REQUEST = 1;
		const int NOT_ENOUGH_CASH = 17;
		const int NOT_ENOUGH_COIN = 18;
		const int NOT_ENOUGH_BALL = 19;
		const int NO_SUCH_EMAIL = 20;
		const int WRONG_PASSWORD = 21;
		const int FRIEND_ALREADY_SEND = 30;
		const int COUPON_BAD = 34;
		const int COUPON_USED = 35;
		const int COUPON_EXPIRED = 36;

		const int PRICE_WON = 0;
		const int PRICE_CASH = 1;
		const int PRICE_COIN = 2;
		const int PRICE_ADVERTISEMENT = 3;

		private class Record
		{
			public int Win, Lose, Draw, RP;

			public JsonObject Json()
			{
				return new JsonObject { ["WinCnt"] = Win, ["LoseCnt"] = Lose, ["DrawCnt"] = Draw, ["lastRP"] = RP };
			}
		}

		/// <summary>An owned character: 401+type runs until End, 501+type counts games.</summary>
		private class Manager
		{
			public int Index, Count;
			public DateTime End;
		}

		private class Player
		{
			public string Srid, Method, Id, Password, Name;
			public bool Member = true, RewardReview;
			public int Ball, Cash, Coin, GachaFree, AdCount, Emblem, MyManager, League, WinStreak, BestStreak;
			public DateTime BallTime = DateTime.Now, EmblemEnd, Day = DateTime.Today, EventDay, WeekStart = ThisMonday();
			public Record Week = new Record(), Best = new Record(), Total = new Record();
			public SortedDictionary<int, int> Items = new SortedDictionary<int, int>();
			public List<Manager> Managers = new List<Manager>();
			public List<JsonObject> Mail = new List<JsonObject>();
			public HashSet<string> GiftedToday = new HashSet<string>();
			/// <summary>Rank points taken in a lost online room (RoomKey) and its inning, for restorerp.</summary>
			public Dictionary<string, int[]> Losses = new Dictionary<string, int[]>();
		}

		/// <summary>An online match the relay started; the player who left it first loses it.</summary>
		private class Room
		{
			public string A, B, Leaver;
			public Dictionary<string, JsonObject> Results = new Dictionary<string, JsonObject>();
		}

		private class Gains
		{
			public int Item, Manager, Coin, Cash, Ball;
		}

		private JsonObject mVersions, mRules;
		private JsonArray mItem, mShop, mManager, mGacha, mReward, mCoupons;
		private readonly Dictionary<string, Player> mPlayers = new Dictionary<string, Player>();
		private readonly Dictionary<string, Room> mRooms = new Dictionary<string, Room>();
		private readonly HashSet<string> mUsedCoupons = new HashSet<string>();
		private readonly Random mRandom = new Random();
		private Player mWithdrawn;
		private int mMailKey;

		private void Load(string dir)
		{
			Func<string, JsonNode> read = name => JsonNode.Parse(File.ReadAllText(Path.Combine(dir, name + ".json")));
			mVersions = read("versions").AsObject();
			mRules = read("rules").AsObject();
			mItem = read("item").AsArray();
			mShop = read("shop").AsArray();
			mManager = read("manager").AsArray();
			mGacha = read("gacha").AsArray();
			mReward = read("reward").AsArray();
			mCoupons = read("coupons").AsArray();
			ClientVersion = (string)mVersions["clientLastestAndroid"];

			foreach (JsonNode account in read("accounts").AsArray())
			{
				Player p = NewPlayer((string)account["method"], (string)account["id"], (string)account["name"], (string)account["srid"]);
				p.Password = (string)account["password"];
				p.Member = (bool)account["member"];
			}
		}

		/// <summary>The paths that name a player (by "SRID", "srid" or "myid").</summary>
		private static readonly string[] PlayerPaths = { "resultinfo", "playerinfo", "totalrank", "setmanager", "purchase",
			"advertisement", "usegacha", "dailyevent", "getmail", "acceptmail", "acceptallmail", "coupon", "finishitem",
			"rewardreview", "checkevent", "giftball", "single_gamestart", "single_itemuse", "single_extratime", "vsresult",
			"playresult", "restorerp" };

		/// <summary>The reply to one request, or null for a path the server does not have (HTTP 404).</summary>
		private JsonNode Answer(string path, string data)
		{
			JsonObject req = string.IsNullOrEmpty(data) ? new JsonObject() : JsonNode.Parse(data).AsObject();
			switch (path)
			{
				case "versions": return Versions();
				case "item": return Ok(mItem.DeepClone());
				case "shop": return Ok(mShop.DeepClone());
				case "manager": return Ok(mManager.DeepClone());
				case "gacha": return Ok(mGacha.DeepClone());
				case "reward": return Ok(mReward.DeepClone());
				case "login": return Login(req);
				case "rejoinmember": return RejoinMember();
			}
			if (Array.IndexOf(PlayerPaths, path) < 0)
			{
				return null;
			}

			Player p = Find(req, path == "purchase" || path == "coupon" ? "srid"
				: path == "dailyevent" || path == "checkevent" || path == "giftball" ? "myid" : "SRID");
			if (p == null)
			{
				return Fail(BAD_REQUEST);
			}
			Tick(p);

			switch (path)
			{
				case "resultinfo": return Ok(UserData(p));
				case "playerinfo": return PlayerInfo(p);
				case "totalrank": return TotalRank(p, req);
				case "setmanager": return SetManager(p, Int(req, "ManagerIndex"));
				case "purchase": return Purchase(p, req);
				case "advertisement": return Advertisement(p);
				case "usegacha": return UseGacha(p, Str(req, "payment") == "free");
				case "dailyevent": return DailyEvent(p);
				case "getmail": return Ok(new JsonArray(p.Mail.Select(m => m.DeepClone()).ToArray()));
				case "acceptmail": return AcceptMail(p, Int(req, "MailKey"));
				case "acceptallmail": return AcceptMail(p, -1);
				case "coupon": return Coupon(p, Str(req, "coupon"));
				case "finishitem": return FinishItem(p, Str(req, "type"), Int(req, "index"));
				case "rewardreview": return RewardReview(p);
				case "checkevent": return GiftBall(p, Str(req, "gid"), false);
				case "giftball": return GiftBall(p, Str(req, "friend"), true);
				case "single_gamestart": return SingleGameStart(p);
				case "single_itemuse": return SingleItemUse(p, Int(req, "ItemID"));
				case "single_extratime": return Pay(p, PRICE_CASH, (int)mRules["extraTimeCash"]) ?? Ok(new JsonObject());
				case "vsresult": return VSResult(p, req);
				case "playresult": return PlayResult(p, Str(req, "RoomKey"));
				default: return RestoreRP(p, Str(req, "RoomKey"));
			}
		}

		private static JsonObject Ok(JsonNode data)
		{
			return new JsonObject { ["code"] = 0, ["data"] = data };
		}

		private static JsonObject Fail(int code)
		{
			return new JsonObject { ["code"] = code };
		}

		private static string Str(JsonObject req, string key)
		{
			JsonNode node = req[key];
			return node == null ? string.Empty : node.GetValueKind() == JsonValueKind.String ? (string)node : node.ToJsonString();
		}

		private static int Int(JsonObject req, string key)
		{
			int value;
			return int.TryParse(Str(req, key), out value) ? value : 0;
		}

		private static JsonNode Row(JsonArray table, int index)
		{
			return table.FirstOrDefault(row => (int)row["Index"] == index);
		}

		private Player Find(JsonObject req, string key)
		{
			Player p;
			return mPlayers.TryGetValue(Str(req, key), out p) ? p : null;
		}

		private static DateTime ThisMonday()
		{
			return DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));
		}

		private static int Seconds(DateTime end)
		{
			return Math.Max(0, (int)(end - DateTime.Now).TotalSeconds);
		}

		private int BallMax
		{
			get { return (int)mVersions["playballMax"]; }
		}

		private int BallSec
		{
			get { return (int)mVersions["nextballSec"]; }
		}

		/// <summary>
		/// Brings a player up to now: balls come back one every nextballSec up to playballMax, the
		/// daily ad count and gifts start again each day, the week record each Monday.
		/// </summary>
		private void Tick(Player p)
		{
			int come = (int)((DateTime.Now - p.BallTime).TotalSeconds / BallSec);
			if (p.Ball >= BallMax)
			{
				p.BallTime = DateTime.Now;
			}
			else if (come > 0)
			{
				p.Ball = Math.Min(BallMax, p.Ball + come);
				p.BallTime = p.Ball >= BallMax ? DateTime.Now : p.BallTime.AddSeconds(come * BallSec);
			}

			if (p.Day != DateTime.Today)
			{
				p.Day = DateTime.Today;
				p.AdCount = 0;
				p.GiftedToday.Clear();
			}
			if (p.WeekStart != ThisMonday())
			{
				p.WeekStart = ThisMonday();
				p.Week = new Record();
			}
		}

		private void SpendBall(Player p)
		{
			if (p.Ball >= BallMax)
			{
				p.BallTime = DateTime.Now;
			}
			p.Ball--;
		}

		private Player NewPlayer(string method, string id, string name, string srid)
		{
			JsonNode start = mRules["newPlayer"];
			Player p = new Player();
			p.Srid = srid ?? Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
			p.Method = method;
			p.Id = id;
			p.Name = string.IsNullOrEmpty(name) ? "Guest" + (mPlayers.Count + 1) : name;
			p.Ball = (int)start["ball"];
			p.Cash = (int)start["cash"];
			p.Coin = (int)start["coin"];
			p.GachaFree = (int)start["gacha"];
			p.League = (int)start["league"];
			foreach (JsonNode mail in mRules["welcomeMail"].AsArray())
			{
				AddMail(p, mail.DeepClone().AsObject());
			}
			mPlayers[p.Srid] = p;
			return p;
		}

		private void AddMail(Player p, JsonObject mail)
		{
			mail["MailKey"] = ++mMailKey;
			mail["Date"] = DateTime.Now.ToString("yyyyMMddHHmmss");
			p.Mail.Add(mail);
		}

		private static void AddItem(Player p, int code, int amount)
		{
			int have;
			p.Items.TryGetValue(code, out have);
			p.Items[code] = have + amount;
		}

		private static Manager AddManager(Player p, int index, int amount)
		{
			Manager m = p.Managers.Find(x => x.Index == index);
			if (m == null)
			{
				m = new Manager { Index = index, End = DateTime.Now };
				p.Managers.Add(m);
			}
			if (index > 500)
			{
				m.Count += amount;
			}
			else
			{
				m.End = (m.End > DateTime.Now ? m.End : DateTime.Now).AddDays(amount);
			}
			return m;
		}

		/// <summary>A mail gift (MessageGiftType): 1 item, 2 character (days or games), 3 coins, 4 cash, 5 play balls.</summary>
		private static void Give(Player p, int type, int value, int amount, Gains gains)
		{
			switch (type)
			{
				case 1:
					AddItem(p, 1000 + value % 100, amount);
					gains.Item += amount;
					break;
				case 2:
					AddManager(p, value, amount);
					gains.Manager += amount;
					break;
				case 3:
					p.Coin += amount;
					gains.Coin += amount;
					break;
				case 4:
					p.Cash += amount;
					gains.Cash += amount;
					break;
				case 5:
					p.Ball += amount;
					gains.Ball += amount;
					break;
			}
		}

		/// <summary>Takes a price in cash or coins; null when paid, else the refusal.</summary>
		private static JsonObject Pay(Player p, int priceType, int price)
		{
			if (priceType == PRICE_CASH)
			{
				if (p.Cash < price)
				{
					return Fail(NOT_ENOUGH_CASH);
				}
				p.Cash -= price;
			}
			else if (priceType == PRICE_COIN)
			{
				if (p.Coin < price)
				{
					return Fail(NOT_ENOUGH_COIN);
				}
				p.Coin -= price;
			}
			return null;
		}

		private static JsonArray ItemList(Player p, string indexKey, string amountKey)
		{
			return new JsonArray(p.Items.Where(i => i.Value > 0)
				.Select(i => (JsonNode)new JsonObject { [indexKey] = i.Key, [amountKey] = i.Value }).ToArray());
		}

		private static JsonArray ManagerList(Player p)
		{
			return new JsonArray(p.Managers
				.Select(m => (JsonNode)new JsonObject { ["index"] = m.Index, ["count"] = m.Count, ["time"] = Seconds(m.End) }).ToArray());
		}

		/// <summary>The login reply's data; resultinfo answers the same.</summary>
		private JsonObject UserData(Player p)
		{
			Manager my = p.Managers.Find(m => m.Index % 100 == p.MyManager);
			return new JsonObject
			{
				["SRID"] = p.Srid,
				["name"] = p.Name,
				["gachaAmount"] = p.GachaFree,
				["nextBallDate"] = p.Ball >= BallMax ? 0 : BallSec - (int)(DateTime.Now - p.BallTime).TotalSeconds,
				["ballAmount"] = p.Ball,
				["cashAmount"] = p.Cash,
				["coinAmount"] = p.Coin,
				["onesk"] = string.Empty,
				["recordWeek"] = p.Week.Json(),
				["recordBest"] = p.Best.Json(),
				["recordTotal"] = p.Total.Json(),
				["winning_streak"] = p.WinStreak,
				["winning_best"] = p.BestStreak,
				["GiftMessage"] = true,
				["inviteCount"] = 0,
				["rewardreview"] = p.RewardReview,
				["mailcount"] = p.Mail.Count,
				["league"] = p.League,
				["adcount"] = p.AdCount,
				["emblem"] = p.Emblem,
				["emblemSeconds"] = Seconds(p.EmblemEnd),
				["ManagerList"] = new JsonObject { ["list"] = ManagerList(p) },
				["MyManager"] = p.MyManager,
				["MyManagerSeconds"] = my == null ? 0 : Seconds(my.End),
				["ItemList"] = new JsonObject { ["list"] = ItemList(p, "index", "amount") }
			};
		}

		private JsonObject Versions()
		{
			JsonObject data = mVersions.DeepClone().AsObject();
			data["clientLastest"] = ClientVersion;
			data["clientLastestAndroid"] = ClientVersion;
			data["clientLastestIos"] = ClientVersion;
			data["relayserverport"] = RelayPort;
			return Ok(data);
		}

		/// <summary>
		/// A guest comes back by its srid (a new guest without one); an email account must exist in
		/// data/accounts.json with that password; a social id finds its player, or is linked to the
		/// player of srid (the options' account link), or makes a new one. reload = 1 when the answered
		/// player is not the one of srid.
		/// </summary>
		private JsonNode Login(JsonObject req)
		{
			string method = Str(req, "method");
			string srid = Str(req, "srid");
			string id = Str(req, "id");
			Player p = id == string.Empty ? null : mPlayers.Values.FirstOrDefault(x => x.Method == method && x.Id == id);
			Player current = Find(req, "srid");

			if (method == "email")
			{
				if (p == null)
				{
					return Fail(NO_SUCH_EMAIL);
				}
				if (p.Password != Str(req, "password"))
				{
					return Fail(WRONG_PASSWORD);
				}
			}
			else if (method == "guest")
			{
				p = current;
			}
			else if (p == null && current != null && id != string.Empty)
			{
				p = current;
				p.Method = method;
				p.Id = id;
			}

			if (p == null)
			{
				p = NewPlayer(method, id, Str(req, "name"), null);
			}
			if (!p.Member)
			{
				mWithdrawn = p;
			}
			Tick(p);

			JsonObject data = UserData(p);
			data["ismember"] = p.Member;
			data["reload"] = srid != string.Empty && srid != p.Srid ? 1 : 0;
			return Ok(data);
		}

		private JsonNode RejoinMember()
		{
			if (mWithdrawn == null)
			{
				return Fail(BAD_REQUEST);
			}
			mWithdrawn.Member = true;
			mWithdrawn = null;
			return Ok(new JsonObject());
		}

		private JsonNode PlayerInfo(Player p)
		{
			return Ok(new JsonObject
			{
				["name"] = p.Name,
				["win_cnt"] = p.Week.Win,
				["lose_cnt"] = p.Week.Lose,
				["draw_cnt"] = p.Week.Draw,
				["manager_index"] = p.MyManager,
				["winning_streak"] = p.WinStreak,
				["thum_nail"] = string.Empty
			});
		}

		/// <summary>
		/// type "1": this week's board of league _class+1 by week rank points; else the all-time board
		/// by total rank points. page "0" answers my row (rank counted from 1), page "1" the top 100
		/// (rank counted from 0: the client shows it plus 1). Both reset on Monday.
		/// </summary>
		private JsonNode TotalRank(Player me, JsonObject req)
		{
			bool week = Str(req, "type") == "1";
			int league = Int(req, "_class") + 1;
			foreach (Player x in mPlayers.Values)
			{
				Tick(x);
			}
			List<Player> board = mPlayers.Values.Where(x => x.Member && (!week || x.League == league))
				.OrderByDescending(x => week ? x.Week.RP : x.Total.RP).ToList();
			Func<Player, int, JsonNode> row = (x, rank) => new JsonObject
			{
				["name"] = x.Name,
				["guid"] = x.Srid,
				["rank"] = rank,
				["rankingpoint"] = week ? x.Week.RP : x.Total.RP,
				["managerid"] = x.MyManager,
				["league"] = x.League
			};

			JsonObject data = new JsonObject { ["resetDate"] = ThisMonday().AddDays(7).ToString("yyyyMMddHHmmss") };
			if (Str(req, "page") == "0")
			{
				data["myrank"] = row(me, board.IndexOf(me) + 1);
			}
			else
			{
				data["data"] = new JsonArray(board.Take(100).Select((x, i) => row(x, i)).ToArray());
			}
			return Ok(data);
		}

		/// <summary>"0" takes the coach off; 400+type+1 puts on a coach the player holds.</summary>
		private JsonNode SetManager(Player p, int index)
		{
			if (index != 0 && !p.Managers.Any(m => m.Index % 100 == index % 100 && (m.Index > 500 ? m.Count > 0 : Seconds(m.End) > 0)))
			{
				return Fail(BAD_REQUEST);
			}
			p.MyManager = index % 100;
			return Ok(new JsonObject());
		}

		/// <summary>
		/// purchaseMethod "currency" pays a CASH or COIN row from the balance; a store method
		/// ("googleplay", "onestore") is only sent after billing took the money, for a WON row. The
		/// row's ProductType gives a character (2) or an item (3); other rows give by their tab: 1xxx
		/// and 10xxx play balls, 2xxx cash, 3xxx coins, 9xxx the emblem Index % 100 for Amount days.
		/// </summary>
		private JsonNode Purchase(Player p, JsonObject req)
		{
			JsonNode row = Row(mShop, Int(req, "productId"));
			if (row == null)
			{
				return Fail(BAD_REQUEST);
			}
			int index = (int)row["Index"];
			int amount = (int)row["Amount"];
			int priceType = (int)row["PriceType"];
			int product = (int)row["ProductType"];
			int reference = (int)row["ReferenceIndex"];
			if ((Str(req, "purchaseMethod") == "currency") == (priceType == PRICE_WON) || priceType == PRICE_ADVERTISEMENT)
			{
				return Fail(BAD_REQUEST);
			}
			JsonObject refused = Pay(p, priceType, (int)row["Price"]);
			if (refused != null)
			{
				return refused;
			}

			JsonObject value = new JsonObject();
			if (product == 2)
			{
				Manager m = AddManager(p, reference, amount);
				value = new JsonObject { ["index"] = m.Index, ["count"] = m.Count, ["time"] = Seconds(m.End) };
			}
			else if (product == 3)
			{
				AddItem(p, reference, amount);
				value = new JsonObject { ["index"] = reference, ["amount"] = p.Items[reference] };
			}
			else if (index / 1000 == 1 || index / 1000 == 10)
			{
				p.Ball += amount;
			}
			else if (index / 1000 == 2)
			{
				p.Cash += amount;
			}
			else if (index / 1000 == 3)
			{
				p.Coin += amount;
			}
			else if (index / 1000 == 9)
			{
				p.Emblem = index % 100;
				p.EmblemEnd = DateTime.Now.AddDays(amount);
			}

			return Ok(new JsonObject
			{
				["product_type"] = product,
				["coin"] = p.Coin,
				["cash"] = p.Cash,
				["playball"] = p.Ball,
				["value"] = value
			});
		}

		/// <summary>A watched ad gives the Amount of the shop's ADVERTISEMENT row, adMax times a day.</summary>
		private JsonNode Advertisement(Player p)
		{
			JsonNode row = mShop.FirstOrDefault(r => (int)r["PriceType"] == PRICE_ADVERTISEMENT);
			if (row == null || p.AdCount >= (int)mRules["adMax"])
			{
				return Fail(BAD_REQUEST);
			}
			p.AdCount++;
			p.Ball += (int)row["Amount"];
			return Ok(new JsonObject { ["adcount"] = p.AdCount, ["ballcount"] = p.Ball });
		}

		/// <summary>A free draw spends the free count, else gachaCash cash; draws one gacha row.</summary>
		private JsonNode UseGacha(Player p, bool free)
		{
			if (free ? p.GachaFree < 1 : p.Cash < (int)mRules["gachaCash"])
			{
				return Fail(NOT_ENOUGH_CASH);
			}
			if (free)
			{
				p.GachaFree--;
			}
			else
			{
				p.Cash -= (int)mRules["gachaCash"];
			}

			JsonNode row = mGacha[mRandom.Next(mGacha.Count)];
			int reference = (int)row["ReferenceIndex"];
			Give(p, reference < 1000 ? reference : 1, reference, (int)row["Amount"], new Gains());
			return Ok(new JsonObject { ["gacha"] = (int)row["Index"] });
		}

		/// <summary>The first attendance of a day gives one free gacha draw.</summary>
		private JsonNode DailyEvent(Player p)
		{
			if (p.EventDay != DateTime.Today)
			{
				p.EventDay = DateTime.Today;
				p.GachaFree = Math.Max(p.GachaFree, 1);
			}
			return Ok(new JsonObject { ["gachaAmount"] = p.GachaFree });
		}

		/// <summary>
		/// Claims one mail (or all, key -1). The reply holds the full item and character lists when
		/// one came ("null" otherwise: the client then keeps its own) and the new balances.
		/// </summary>
		private JsonNode AcceptMail(Player p, int key)
		{
			List<JsonObject> claimed = p.Mail.Where(m => key == -1 || (int)m["MailKey"] == key).ToList();
			if (key != -1 && claimed.Count == 0)
			{
				return Fail(BAD_REQUEST);
			}
			Gains gains = new Gains();
			foreach (JsonObject mail in claimed)
			{
				Give(p, (int)mail["PresentType"], (int)mail["PresentValue"], (int)mail["PresentAmount"], gains);
				p.Mail.Remove(mail);
			}

			return Ok(new JsonObject
			{
				["GetItem"] = gains.Item > 0 ? gains.Item : (JsonNode)"null",
				["ItemList"] = ItemList(p, "itemid", "count"),
				["GetManager"] = gains.Manager > 0 ? gains.Manager : (JsonNode)"null",
				["ManagerList"] = ManagerList(p),
				["GetCoin"] = gains.Coin,
				["Coin"] = p.Coin,
				["GetCash"] = gains.Cash,
				["Cash"] = p.Cash,
				["GetPlayBall"] = gains.Ball,
				["PlayBall"] = p.Ball
			});
		}

		/// <summary>Each code of data/coupons.json gives its gift once, until its date (yyyyMMdd).</summary>
		private JsonNode Coupon(Player p, string code)
		{
			JsonNode coupon = mCoupons.FirstOrDefault(c => (string)c["code"] == code);
			if (coupon == null)
			{
				return Fail(COUPON_BAD);
			}
			if (mUsedCoupons.Contains(code))
			{
				return Fail(COUPON_USED);
			}
			if (string.CompareOrdinal(DateTime.Today.ToString("yyyyMMdd"), (string)coupon["expires"]) > 0)
			{
				return Fail(COUPON_EXPIRED);
			}
			mUsedCoupons.Add(code);
			Give(p, (int)coupon["PresentType"], (int)coupon["PresentValue"], (int)coupon["PresentAmount"], new Gains());
			return Ok(new JsonObject());
		}

		/// <summary>type "1" ends a coach's contract (400+type+1), "2" the emblem, once their time is up.</summary>
		private JsonNode FinishItem(Player p, string type, int index)
		{
			if (type == "1")
			{
				Manager m = p.Managers.Find(x => x.Index < 500 && x.Index % 100 == index % 100);
				if (m == null || Seconds(m.End) > 5)
				{
					return Fail(BAD_REQUEST);
				}
				p.Managers.Remove(m);
				if (p.MyManager == index % 100)
				{
					p.MyManager = 0;
				}
			}
			else
			{
				if (p.Emblem != index || Seconds(p.EmblemEnd) > 5)
				{
					return Fail(BAD_REQUEST);
				}
				p.Emblem = 0;
			}
			return Ok(new JsonObject());
		}

		private JsonNode RewardReview(Player p)
		{
			if (p.RewardReview)
			{
				return Fail(BAD_REQUEST);
			}
			p.RewardReview = true;
			p.Cash += (int)mRules["reviewCash"];
			return Ok(new JsonObject());
		}

		/// <summary>
		/// checkevent asks whether a ball may go to the friend today; giftball sends it as a mail
		/// ("~GIFT-BALL" from my name).
		/// </summary>
		private JsonNode GiftBall(Player p, string friendId, bool send)
		{
			Player friend;
			if (!mPlayers.TryGetValue(friendId, out friend))
			{
				return Fail(BAD_REQUEST);
			}
			if (p.GiftedToday.Contains(friendId))
			{
				return Fail(FRIEND_ALREADY_SEND);
			}
			if (!send)
			{
				return Ok(new JsonObject { ["kakaoid"] = string.Empty, ["message"] = false });
			}
			p.GiftedToday.Add(friendId);
			AddMail(friend, new JsonObject
			{
				["Sender"] = p.Srid,
				["Name"] = p.Name,
				["Image"] = 0,
				["Context"] = "~GIFT-BALL",
				["PresentType"] = 5,
				["PresentValue"] = 0,
				["PresentAmount"] = (int)mRules["giftBall"]
			});
			return Ok(new JsonObject());
		}

		private JsonNode SingleGameStart(Player p)
		{
			if (p.Ball < 1)
			{
				return Fail(NOT_ENOUGH_BALL);
			}
			SpendBall(p);
			return Ok(new JsonObject { ["ballAmount"] = p.Ball });
		}

		/// <summary>An item used against the computer: one from stock, else its CostCoin in coins.</summary>
		private JsonNode SingleItemUse(Player p, int code)
		{
			int have;
			if (p.Items.TryGetValue(code, out have) && have > 0)
			{
				p.Items[code] = have - 1;
				return Ok(new JsonObject());
			}
			JsonNode item = Row(mItem, code);
			if (item == null || (int)item["CostCoin"] == 0)
			{
				return Fail(BAD_REQUEST);
			}
			return Pay(p, PRICE_COIN, (int)item["CostCoin"]) ?? Ok(new JsonObject());
		}

		/// <summary>
		/// Books a result (1 win, 2 lose, 3 draw) with the coins and rank points of data/rules.json
		/// "result" (pc or online): a win adds the equipped coach's PlusCoin / PlusRP percent.
		/// </summary>
		private JsonObject Settle(Player p, string result, string kind, int bonusCoin)
		{
			JsonNode reward = mRules["result"][kind][result];
			int coin = (int)reward["coin"] + bonusCoin;
			int rp = (int)reward["rp"];
			int coinBuf = 0;
			int rpBuf = 0;
			JsonNode coach = Row(mManager, p.MyManager);
			if (result == "1" && coach != null)
			{
				coinBuf = coin * (int)coach["PlusCoin"] / 100;
				rpBuf = rp * (int)coach["PlusRP"] / 100;
			}
			coin += coinBuf;
			rp += rpBuf;

			foreach (Record r in new[] { p.Week, p.Total })
			{
				r.Win += result == "1" ? 1 : 0;
				r.Lose += result == "2" ? 1 : 0;
				r.Draw += result == "3" ? 1 : 0;
				r.RP = Math.Max(0, r.RP + rp);
			}
			if (p.Week.RP >= p.Best.RP)
			{
				p.Best = new Record { Win = p.Week.Win, Lose = p.Week.Lose, Draw = p.Week.Draw, RP = p.Week.RP };
			}
			p.WinStreak = result == "1" ? p.WinStreak + 1 : result == "2" ? 0 : p.WinStreak;
			p.BestStreak = Math.Max(p.BestStreak, p.WinStreak);
			p.Coin += coin;

			return new JsonObject { ["getCoin"] = coin, ["getRP"] = rp, ["getCoinBuf"] = coinBuf, ["getRPBuf"] = rpBuf };
		}

		/// <summary>A match against the computer (method "1") or an online one the AI took over ("2").</summary>
		private JsonNode VSResult(Player p, JsonObject req)
		{
			string kind = Str(req, "method") == "1" ? "pc" : "online";
			string result = Str(req, "result");
			if (mRules["result"][kind][result] == null)
			{
				return Fail(BAD_REQUEST);
			}
			int before = p.Week.RP;
			JsonObject data = Settle(p, result, kind, Int(req, "mission") > 0 ? (int)mRules["missionCoin"] : 0);
			if ((int)data["getRP"] < 0)
			{
				p.Losses[Str(req, "RoomKey")] = new[] { before - p.Week.RP, Int(req, "Inning") };
			}
			return Ok(data);
		}

		/// <summary>
		/// The result of a relay room (asked again on retries: the same answer): the player who left
		/// first loses, else it is a draw (the stand-in relay does not play the match).
		/// </summary>
		private JsonNode PlayResult(Player p, string roomKey)
		{
			Room room;
			if (!mRooms.TryGetValue(roomKey, out room) || (room.A != p.Srid && room.B != p.Srid))
			{
				return Fail(BAD_REQUEST);
			}
			JsonObject data;
			if (!room.Results.TryGetValue(p.Srid, out data))
			{
				int before = p.Week.RP;
				data = Settle(p, room.Leaver == null ? "3" : room.Leaver == p.Srid ? "2" : "1", "online", 0);
				room.Results[p.Srid] = data;
				if ((int)data["getRP"] < 0)
				{
					p.Losses[roomKey] = new[] { before - p.Week.RP, 0 };
				}
			}
			return Ok(data.DeepClone());
		}

		/// <summary>Gives back the rank points lost in that room for the reward row of its inning + 1.</summary>
		private JsonNode RestoreRP(Player p, string roomKey)
		{
			int[] loss;
			if (!p.Losses.TryGetValue(roomKey, out loss))
			{
				return Fail(BAD_REQUEST);
			}
			JsonNode row = Row(mReward, loss[1] + 1);
			JsonObject refused = Pay(p, PRICE_COIN, row == null ? 0 : (int)row["DefenceCoin"]);
			if (refused != null)
			{
				return refused;
			}
			p.Losses.Remove(roomKey);
			p.Week.RP += loss[0];
			p.Total.RP += loss[0];
			return Ok(new JsonObject { ["coinAmount"] = p.Coin, ["rankPoint"] = p.Week.RP, ["restoreRP"] = loss[0] });
		}
	}
}
