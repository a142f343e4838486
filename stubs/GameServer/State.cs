// Stand-in for the game's server: its in-memory state (credentials, accounts, league entries,
// purchases) and the rules several services share (rewards, payments, event progress, mail,
// headphone charging, the league week). Fields in lower case are sent as they are.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	internal sealed class Cred
	{
		public long Id;
		public int Provider;
		public string Code, Password;
		public Acc Account;
	}

	internal sealed class Card
	{
		public long objectID;
		public short energy, score, level, cardID;
		public int grade;
		public bool isEquip;
	}

	internal sealed class Record
	{
		public short musicID;
		public int highscore;
		public int? easyScoreGrade, normalScoreGrade, hardScoreGrade;
		public long updatedAt;
		public int gemStat;
		public bool isForceUnlock;
	}

	internal sealed class Mail
	{
		public long objectID;
		public int? provideItem, quantity;
		public string sender;
		public int type;
		public string subject, description;
		public int status;
		public long expiredAt;
	}

	internal sealed class EventState
	{
		public long Id, Day, EndAt;
		public int Value;
		public bool[] Taken = new bool[7];

		public JObject ToJson()
		{
			JObject o = new JObject { ["eventID"] = Id, ["value"] = Value, ["endAt"] = EndAt };
			for (int i = 0; i < 7; i++) o["isTakeReward" + (i + 1)] = Taken[i];
			return o;
		}
	}

	/// <summary>One account's scores in one league week: its best score per song; the five best count.</summary>
	internal sealed class LeagueEntry
	{
		public Acc Acc;
		public int Class;
		public long WeekEnd, UpdatedAt;
		public readonly Dictionary<short, int> Best = new Dictionary<short, int>();
		public int Total { get { return Best.Values.OrderByDescending(v => v).Take(5).Sum(); } }
	}

	internal sealed class Purchase
	{
		public Acc Acc;
		public short Code;
		public string Sku;
		public bool Done;
	}

	internal sealed class Acc
	{
		public long Id;
		public Cred Cred;
		public string Token, OldToken;
		public long TokenAt;
		public string Nickname;
		public short Language;
		public int Device;
		public short? ProfileImage;
		public Card Leader;
		public int TutorialStep = -1, Diamond, RhythmPoint, Headphone, NicknameChanger, InvenExpand, MaxInven;
		public long LastCharge, LastLogin, PlayDay;
		public int PlaysToday;
		public readonly List<Card> Cards = new List<Card>();
		public readonly Dictionary<short, Record> Records = new Dictionary<short, Record>();
		public readonly List<Mail> Mails = new List<Mail>();
		public readonly HashSet<string> Notices = new HashSet<string>(), Coupons = new HashSet<string>();
		public readonly HashSet<short> Chapters = new HashSet<short>();
		public readonly Dictionary<short, long> Missions = new Dictionary<short, long>();
		public int AttMonth;
		public bool[] AttDays = new bool[31];
		public short AttCount, Replenish;
		public readonly Dictionary<long, EventState> Events = new Dictionary<long, EventState>();
		public readonly Dictionary<short, long> BuyCounts = new Dictionary<short, long>();
		public readonly Dictionary<short, short> PurchaseEvents = new Dictionary<short, short>();
		public int LeagueClass;
		public LeagueEntry Entry;
		public readonly List<JObject> Gifts = new List<JObject>();
		public readonly Dictionary<int, short[]> Sessions = new Dictionary<int, short[]>();
		public JObject Challenge;

		/// <summary>Stars of all records: a grade g on difficulty d holds g - 3d + 1 stars.</summary>
		public int Stars
		{
			get { return Records.Values.Sum(r => (r.easyScoreGrade + 1 ?? 0) + (r.normalScoreGrade - 2 ?? 0) + (r.hardScoreGrade - 5 ?? 0)); }
		}
	}

	internal sealed class State
	{
		public const int DAY_MS = 86400000;
		readonly Server S;
		long lastId = 1000;
		int lastSession;
		public readonly Random Rng;
		public readonly List<Cred> Creds = new List<Cred>();
		public readonly List<Acc> Accounts = new List<Acc>();
		public readonly List<LeagueEntry> League = new List<LeagueEntry>();
		public readonly Dictionary<long, Purchase> Purchases = new Dictionary<long, Purchase>();
		public readonly HashSet<string> Orders = new HashSet<string>(), UsedCoupons = new HashSet<string>();

		public State(Server s)
		{
			S = s;
			Rng = new Random((int?)s.Data.Config["seed"] ?? 1);
		}

		GameData D { get { return S.Data; } }
		long Now { get { return S.NowMs; } }
		public long NextId() { return ++lastId; }
		public int NextSession() { return ++lastSession; }

		public string Hex(int bytes)
		{
			byte[] b = new byte[bytes];
			Rng.NextBytes(b);
			return Convert.ToHexString(b).ToLowerInvariant();
		}

		public Cred FindCred(int provider, string code)
		{
			return Creds.FirstOrDefault(c => c.Provider == provider && c.Code == code);
		}

		/// <summary>The caller of an API call; a token older than config tokenMinutes is replaced and
		/// the new one pushed as refreshAccessToken (the old one stays good until the next change).</summary>
		public Acc Authenticate(long uid, string token)
		{
			Acc a = Accounts.FirstOrDefault(x => x.Id == uid);
			if (a == null || token == null || (token != a.Token && token != a.OldToken))
				throw new ApiError(Codes.BadToken);
			if (token == a.Token && Now - a.TokenAt > (int)D.Config["tokenMinutes"] * 60000L)
			{
				NewToken(a);
				S.Invokes.Add(new JObject { ["method"] = "refreshAccessToken", ["params"] = new JArray(a.Token) });
			}
			return a;
		}

		public string NewToken(Acc a)
		{
			a.OldToken = a.Token;
			a.Token = Hex(16);
			a.TokenAt = Now;
			return a.Token;
		}

		/// <summary>Headphones come back one per HEADPHONE_RECHARGE_PERIOD up to MAX_RECHARGABBLE_HEADPHONE.</summary>
		public void Charge(Acc a)
		{
			int max = D.Conf(6, 5);
			long term = Math.Max(1, D.Conf(3, 300000));
			long n = (Now - a.LastCharge) / term;
			if (a.Headphone >= max || n <= 0) return;
			a.Headphone = (int)Math.Min(max, a.Headphone + n);
			a.LastCharge += n * term;
		}

		public void UseHeadphone(Acc a)
		{
			Charge(a);
			if (a.Headphone <= 0) throw new ApiError(Codes.NoHeadphone);
			if (a.Headphone == D.Conf(6, 5)) a.LastCharge = Now;
			a.Headphone--;
		}

		public JObject User(Acc a)
		{
			return new JObject
			{
				["objectID"] = a.Id, ["nickname"] = a.Nickname, ["profileImage"] = a.ProfileImage, ["level"] = 1,
				["leaderCard"] = a.Leader == null ? null : new JObject { ["c"] = a.Leader.cardID, ["g"] = a.Leader.grade, ["l"] = a.Leader.level },
			};
		}

		public JObject Player(Acc a)
		{
			JObject p = User(a);
			p.Merge(new JObject
			{
				["device"] = a.Device, ["language"] = a.Language, ["tutorialStep"] = a.TutorialStep, ["cardInvenExpandCount"] = a.InvenExpand,
				["maxCardInvenCount"] = a.MaxInven, ["diamond"] = a.Diamond, ["rhythmPoint"] = a.RhythmPoint, ["headphone"] = a.Headphone,
				["nicknameChanger"] = a.NicknameChanger, ["collectStars"] = a.Stars, ["lastHeadphoneCharge"] = a.LastCharge, ["lastLogin"] = a.LastLogin,
			});
			return p;
		}

		/// <summary>Intensify-table code of a card: grade * 5 + level - 1 (R has ten levels).</summary>
		public static short Code(Card c)
		{
			int steps = c.grade == 4 ? 10 : 5;
			return (short)(c.grade * 5 + Math.Min(Math.Max((int)c.level, 1), steps) - 1);
		}

		/// <summary>Rolls score and energy in the card balance range of the card's code; never lowers them.</summary>
		public void Roll(Card c)
		{
			JObject b = D.Row("CardBalanceData", Code(c));
			if (b == null) return;
			c.score = Math.Max(c.score, (short)Rng.Next((int)b["minScore"], (int)b["maxScore"] + 1));
			c.energy = Math.Max(c.energy, (short)Rng.Next((int)b["minEnergy"], (int)b["maxEnergy"] + 1));
		}

		public Card NewCard(Acc a, int grade)
		{
			List<JObject> on = D.Rows("CardData").Where(r => GameData.InTerm(r, "sellStartAt", "sellEndAt", Now)).ToList();
			if (on.Count == 0) throw new ApiError(Codes.ItemChanged);
			Card c = new Card { objectID = NextId(), cardID = (short)on[Rng.Next(on.Count)]["code"], grade = grade, level = 1 };
			Roll(c);
			a.Cards.Add(c);
			return c;
		}

		/// <summary>Credits one reward and describes it as a RecentProvide; card packs make their cards.</summary>
		public JObject Give(Acc a, int item, int quantity, string tag)
		{
			JArray context = null;
			switch (item)
			{
				case 0: case 1: case 2: case 8:
					int grade = (int?)D.Config["packGrades"][item.ToString()] ?? 0;
					context = new JArray();
					for (int i = 0; i < quantity; i++) context.Add(JObject.FromObject(NewCard(a, grade)));
					break;
				case 3: a.InvenExpand += quantity; a.MaxInven += quantity; break;
				case 4: a.Diamond += quantity; break;
				case 5: a.RhythmPoint += quantity; break;
				case 6: a.Headphone += quantity; break;
				case 7: a.NicknameChanger += quantity; break;
				default: throw new ApiError(Codes.BadValue);
			}
			return new JObject { ["tag"] = tag, ["item"] = item, ["quantity"] = quantity, ["context"] = context };
		}

		/// <summary>The reward slots (iconType1..5, icon1..5 = ItemCategory, quantity1..5) of a row.</summary>
		public JArray GiveSlots(Acc a, JObject row, string tag)
		{
			JArray list = new JArray();
			for (int k = 1; row != null && k <= 5; k++)
			{
				JToken icon = row["icon" + k], q = row["quantity" + k];
				if (icon != null && icon.Type == JTokenType.Integer && q != null && q.Type == JTokenType.Integer)
					list.Add(Give(a, (int)icon, (int)q, tag));
			}
			return list;
		}

		/// <summary>Takes a price in diamonds or rhythm points, or refuses with -6001 / -6004.</summary>
		public void Pay(Acc a, bool diamonds, int price)
		{
			if ((diamonds ? a.Diamond : a.RhythmPoint) < price)
				throw new ApiError(diamonds ? Codes.NoDiamond : Codes.NoRhythmPoint);
			if (diamonds) a.Diamond -= price; else a.RhythmPoint -= price;
			Progress(a, diamonds ? 5 : 4, price);
		}

		/// <summary>The account's state of an event (PromotionData row).</summary>
		public EventState Event(Acc a, JObject ev)
		{
			long id = (long)ev["code"];
			EventState e;
			if (!a.Events.TryGetValue(id, out e))
				a.Events[id] = e = new EventState { Id = id, Day = Now / DAY_MS };
			e.EndAt = (long?)ev["expiredAt"] ?? (long?)ev["endAt"] ?? long.MaxValue;
			int type = (int)ev["promotionType"];
			if ((type == 2 || type == 3 || type == 6 || type == 7) && e.Day != Now / DAY_MS)
			{
				e.Day = Now / DAY_MS;
				e.Value = 0;
				e.Taken = new bool[7];
			}
			return e;
		}

		public IEnumerable<JObject> Events(Acc a)
		{
			return D.Rows("PromotionData").Where(r => (int)r["targetDevice"] == a.Device && GameData.InTerm(r, "startAt", "endAt", Now));
		}

		/// <summary>Adds to the value of the running events of a category (EventCategory: 0 purchase rp,
		/// 1 purchase diamond, 4 consume rp, 5 consume diamond, 8 play, 9 attendance; +2 the daily ones).</summary>
		public void Progress(Acc a, int category, int amount)
		{
			foreach (JObject ev in Events(a).ToList())
			{
				int type = (int)ev["promotionType"];
				if (type == category || (category < 8 && type == category + 2))
					Event(a, ev).Value += amount;
			}
		}

		public Mail Send(Acc a, int type, string sender, string subject, string description, int? item, int? quantity)
		{
			Mail m = new Mail
			{
				objectID = NextId(), type = type, sender = sender, subject = subject, description = description,
				provideItem = item, quantity = quantity, expiredAt = Now + D.Conf(11, 30) * (long)DAY_MS,
			};
			a.Mails.Add(m);
			return m;
		}

		/// <summary>End of the league week holding now: weeks of LEAGUE_WEEKLY_PERIOD_DAYS from a Monday,
		/// ending at LEAGUE_WEEKLY_END_HOUR (UTC).</summary>
		public long WeekEnd()
		{
			long period = D.Conf(15, 7) * (long)DAY_MS, offset = 4L * DAY_MS + D.Conf(14, 0) * 3600000L;
			return offset + ((Now - offset) / period + 1) * period;
		}

		/// <summary>The account's league entry: the running one, or a finished one whose reward waits.</summary>
		public LeagueEntry Entry(Acc a)
		{
			if (a.Entry != null && (a.Entry.WeekEnd > Now || a.Entry.Best.Count > 0)) return a.Entry;
			League.Remove(a.Entry);
			a.Entry = new LeagueEntry { Acc = a, Class = a.LeagueClass, WeekEnd = WeekEnd(), UpdatedAt = Now };
			League.Add(a.Entry);
			return a.Entry;
		}

		public List<LeagueEntry> Group(LeagueEntry e)
		{
			return League.Where(x => x.Class == e.Class && x.WeekEnd == e.WeekEnd && (x.Best.Count > 0 || x == e))
				.OrderByDescending(x => x.Total).ThenByDescending(x => x.UpdatedAt).ThenByDescending(x => x.Acc.Id).ToList();
		}

		public JObject Ranking(LeagueEntry e)
		{
			JObject o = User(e.Acc);
			o["updatedAt"] = e.UpdatedAt;
			List<KeyValuePair<short, int>> top = e.Best.OrderByDescending(kv => kv.Value).Take(5).ToList();
			for (int i = 0; i < 5; i++)
			{
				o["music" + (i + 1) + "ID"] = i < top.Count ? top[i].Key : 0;
				o["score" + (i + 1)] = i < top.Count ? top[i].Value : 0;
			}
			return o;
		}

		/// <summary>The ranking file of a song: best scores first (summary: the first config rankSummary).</summary>
		public JArray MusicRanking(short music, bool summary)
		{
			Record r;
			return new JArray(Accounts.Where(a => a.Records.TryGetValue(music, out r) && r.highscore > 0)
				.OrderByDescending(a => a.Records[music].highscore).ThenBy(a => a.Records[music].updatedAt)
				.Take(summary ? (int)D.Config["rankSummary"] : 100)
				.Select(a =>
				{
					JObject u = User(a);
					u.Remove("level");
					u["highscore"] = a.Records[music].highscore;
					return u;
				}));
		}
	}
}
