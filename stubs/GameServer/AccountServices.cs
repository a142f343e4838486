// Stand-in for the game's server: the API services Account, Platform, PostBox, Attendance and
// Promotion (one class each; class and method names are the wire names, see Server.Api).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	internal sealed class Account : Service
	{
		public object createAuthentication()
		{
			Cred c = new Cred { Id = St.NextId(), Provider = 0, Code = "g" + St.Hex(8), Password = St.Hex(12) };
			St.Creds.Add(c);
			return new { userObjectID = 0L, provider = c.Provider, userID = c.Code, localPassword = c.Password };
		}

		public object createAccount(int auth, string accountCode, string password, string nickname, short languageCode, int device, bool createNow)
		{
			Cred c = Check(auth, accountCode, password);
			if (c.Account != null) throw new ApiError(Codes.AlreadyCreated);
			CheckNickname(nickname, null);
			Acc a = c.Account = new Acc
			{
				Id = St.NextId(), Cred = c, Nickname = nickname, Language = languageCode, Device = device,
				Headphone = D.Conf(0, 5), RhythmPoint = D.Conf(1, 0), Diamond = D.Conf(2, 0), MaxInven = D.Conf(4, 50), LastCharge = Now,
			};
			St.Accounts.Add(a);
			return null;
		}

		public object login(int auth, string accountCode, string password, int device, bool createNow, bool isTokenRefresh, bool isSimpleTest)
		{
			Cred c = Check(auth, accountCode, password);
			if (c.Account == null) throw new ApiError(Codes.NoAccount);
			Acc a = c.Account;
			a.Device = device;
			St.NewToken(a);
			St.Charge(a);
			JObject player = St.Player(a);
			a.LastLogin = Now;
			return new { player, authObjectID = c.Id, accessToken = a.Token, gemNoteStat = (object)null };
		}

		public object refreshAccessToken(Acc a)
		{
			return St.NewToken(a);
		}

		/// <summary>New provider, id or password for the account's credential; a first change from a
		/// temporary to a local one pays config authUpgradeReward.</summary>
		public object changeAuthentication(Acc a, long authObjectID, string password, int newAuth, string newAccountCode, string newPassword, int device)
		{
			if (authObjectID != a.Cred.Id || password != a.Cred.Password) throw new ApiError(Codes.AuthFailed);
			if (string.IsNullOrEmpty(newAccountCode) || string.IsNullOrEmpty(newPassword) || (newAuth == 1 && !newAccountCode.Contains('@')))
				throw new ApiError(Codes.IdInvalid);
			Cred other = St.FindCred(newAuth, newAccountCode);
			if (other != null && other != a.Cred) throw new ApiError(Codes.IdUsed);
			JArray rewards = new JArray();
			JObject up = (JObject)D.Config["authUpgradeReward"];
			if (a.Cred.Provider == 0 && newAuth == 1 && up != null)
				rewards.Add(St.Give(a, (int)up["item"], (int)up["quantity"], "authUpgrade"));
			a.Cred.Provider = newAuth;
			a.Cred.Code = newAccountCode;
			a.Cred.Password = newPassword;
			return rewards;
		}

		public object leave(Acc a, int auth, string accountCode, string password)
		{
			if (a.Cred.Provider != auth || a.Cred.Code != accountCode) throw new ApiError(Codes.WrongAccount);
			if (a.Cred.Password != password) throw new ApiError(Codes.AuthFailed);
			St.Accounts.Remove(a);
			St.Creds.Remove(a.Cred);
			St.League.RemoveAll(e => e.Acc == a);
			return null;
		}

		public object isValidNickname(Acc a, string nickname)
		{
			CheckNickname(nickname, a);
			return null;
		}

		/// <summary>Uses a nickname-change ticket, else NICKNAME_CHANGE_DIAMOND_COST diamonds.</summary>
		public object changeNickname(Acc a, string nickname)
		{
			CheckNickname(nickname, a);
			if (a.NicknameChanger > 0) a.NicknameChanger--;
			else St.Pay(a, true, D.Conf(7, 50));
			a.Nickname = nickname;
			return null;
		}

		public object changeLanguage(Acc a, short language)
		{
			if (D.Row("LanguageData", language) == null) throw new ApiError(Codes.BadValue);
			a.Language = language;
			return null;
		}

		public object changeProfileImage(Acc a, short artistCode)
		{
			JObject artist = D.Row("ArtistData", artistCode);
			if (artist == null || !(bool)artist["isProfileImage"]) throw new ApiError(Codes.BadValue);
			a.ProfileImage = artistCode;
			return null;
		}

		Cred Check(int auth, string code, string password)
		{
			Cred c = St.FindCred(auth, code);
			if (c == null) throw new ApiError(Codes.UserNotFound);
			if (c.Password != password) throw new ApiError(Codes.AuthFailed);
			return c;
		}

		/// <summary>-5001: length outside NICKNAME_MINIMUM/MAXIMUM_LENGTH, a character outside the
		/// InputCharRangeData ranges, or a config badWords word in it; -5000: another account has it.</summary>
		void CheckNickname(string nickname, Acc self)
		{
			List<JObject> ranges = D.Rows("InputCharRangeData").ToList();
			if (string.IsNullOrEmpty(nickname) || nickname.Length < D.Conf(10201, 2) || nickname.Length > D.Conf(10202, 12)
				|| nickname.Any(ch => ranges.Count > 0 && !ranges.Any(r => ((string)r["min"])[0] <= ch && ch <= ((string)r["max"])[0]))
				|| D.Config["badWords"].Any(w => nickname.IndexOf((string)w, StringComparison.OrdinalIgnoreCase) >= 0))
				throw new ApiError(Codes.BadNickname);
			if (St.Accounts.Any(x => x != self && string.Equals(x.Nickname, nickname, StringComparison.OrdinalIgnoreCase)))
				throw new ApiError(Codes.NicknameUsed);
		}
	}

	internal sealed class Platform : Service
	{
		public object getTimestamp()
		{
			return Now;
		}

		/// <summary>The whole asset list every time: the client skips the tables whose version it has.</summary>
		public object checkAssetBundle(int clientAssetBundleVersion)
		{
			return D.AssetContext(S.Url);
		}
	}

	internal sealed class PostBox : Service
	{
		Mail Find(Acc a, long id)
		{
			a.Mails.RemoveAll(m => m.expiredAt <= Now);
			Mail mail = a.Mails.FirstOrDefault(m => m.objectID == id);
			if (mail == null) throw new ApiError(Codes.BadValue);
			return mail;
		}

		/// <summary>Credits the attachment and removes the mail; card packs need room in the inventory.</summary>
		JObject Take(Acc a, Mail m)
		{
			bool cards = m.provideItem == 0 || m.provideItem == 1 || m.provideItem == 2 || m.provideItem == 8;
			if (cards && a.Cards.Count + (m.quantity ?? 0) > a.MaxInven) throw new ApiError(Codes.InventoryFull);
			a.Mails.Remove(m);
			return m.provideItem == null ? null : St.Give(a, m.provideItem.Value, m.quantity ?? 0, "message");
		}

		public object takeAttachment(Acc a, long messageObjectID)
		{
			JObject r = Take(a, Find(a, messageObjectID));
			return r == null ? new JArray() : new JArray(r);
		}

		/// <summary>Every attachment in order, while the inventory has room.</summary>
		public object takeAttachmentAll(Acc a)
		{
			JArray list = new JArray();
			a.Mails.RemoveAll(m => m.expiredAt <= Now);
			foreach (Mail m in a.Mails.Where(m => m.provideItem != null).ToList())
			{
				try { list.Add(Take(a, m)); }
				catch (ApiError) { break; }
			}
			return list;
		}

		public object delete(Acc a, long messageObjectID)
		{
			a.Mails.Remove(Find(a, messageObjectID));
			return null;
		}

		/// <summary>Delivers each config notice once (type NOTICE) while its term runs.</summary>
		public object pullNoticeMessage(Acc a)
		{
			foreach (JObject n in D.Config["notices"].Cast<JObject>())
			{
				if (!GameData.InTerm(n, "startAt", "endAt", Now) || !a.Notices.Add((string)n["id"])) continue;
				St.Send(a, 1, (string)n["sender"], (string)n["subject"], (string)n["description"], (int?)n["item"], (int?)n["quantity"]);
			}
			return null;
		}

		public object getMessageList(Acc a)
		{
			a.Mails.RemoveAll(m => m.expiredAt <= Now);
			return a.Mails;
		}
	}

	/// <summary>The attendance book of the current month (server time, UTC): one check a day, the
	/// AttendanceData row of that month and day as reward, AttendanceConsecutiveData rows when the
	/// month's count reaches their "consecutive"; a missed day may be made up with a replenishment
	/// item or config replenishCost diamonds.</summary>
	internal sealed class Attendance : Service
	{
		DateTime Today(Acc a)
		{
			DateTime t = DateTimeOffset.FromUnixTimeMilliseconds(Now).UtcDateTime;
			if (a.AttMonth != t.Year * 100 + t.Month)
			{
				a.AttMonth = t.Year * 100 + t.Month;
				a.AttDays = new bool[31];
				a.AttCount = 0;
			}
			return t;
		}

		public object getAttendanceInfo(Acc a)
		{
			Today(a);
			JObject o = new JObject { ["consecutiveCount"] = a.AttCount, ["replenishmentCount"] = a.Replenish };
			for (int i = 0; i < 31; i++) o["day" + (i + 1)] = a.AttDays[i];
			return o;
		}

		public object checkAttendance(Acc a)
		{
			DateTime t = Today(a);
			return Attend(a, t.Month, t.Day);
		}

		[TokenLast]
		public object requestReplenishment(Acc a, int months, int days, int checkingDay, string clientVersion, short device)
		{
			DateTime t = Today(a);
			if (months != t.Month || days != t.Day || checkingDay < 1 || checkingDay >= t.Day) throw new ApiError(Codes.AttendanceBadDay);
			if (a.AttDays[checkingDay - 1]) throw new ApiError(Codes.AttendanceTaken);
			if (a.Replenish > 0) a.Replenish--;
			else
			{
				int cost = (int)D.Config["replenishCost"];
				if (a.Diamond < cost) throw new ApiError(Codes.AttendanceNoDiamond);
				St.Pay(a, true, cost);
			}
			return Attend(a, months, checkingDay);
		}

		JArray Attend(Acc a, int month, int day)
		{
			if (a.AttDays[day - 1]) throw new ApiError(Codes.AttendanceTaken);
			a.AttDays[day - 1] = true;
			a.AttCount++;
			St.Progress(a, 9, 1);
			JArray list = St.GiveSlots(a, D.Rows("AttendanceData").FirstOrDefault(r => (int)r["months"] == month && (int)r["days"] == day), "attendanceReward");
			foreach (JObject r in D.Rows("AttendanceConsecutiveData").Where(r => (int)r["months"] == month && (int)r["consecutive"] == a.AttCount))
				list.Add(St.Give(a, (int)r["icon"], (int)r["quantity"], "attendanceConsecutiveReward"));
			return list;
		}
	}

	/// <summary>Coupons (config coupons: number, item, quantity, optional expiredAt, single = one use
	/// in all) send their reward as mail; events (PromotionData rows of the caller's device) pay the
	/// slots of their PromotionStepData step once its value is reached.</summary>
	internal sealed class Promotion : Service
	{
		public object useCoupon(Acc a, string number)
		{
			JObject c = D.Config["coupons"].Cast<JObject>().FirstOrDefault(x => (string)x["number"] == number);
			if (c == null) throw new ApiError(Codes.NoCoupon);
			if (!GameData.InTerm(c, "startAt", "expiredAt", Now)) throw new ApiError(Codes.CouponExpired);
			if (a.Coupons.Contains(number)) throw new ApiError(Codes.CouponUsedByMe);
			if ((bool?)c["single"] == true && St.UsedCoupons.Contains(number)) throw new ApiError(Codes.CouponUsed);
			a.Coupons.Add(number);
			St.UsedCoupons.Add(number);
			St.Send(a, 3, "coupon", "Coupon " + number, "The coupon's gift.", (int)c["item"], (int)c["quantity"]);
			return null;
		}

		public object getReward(Acc a, long eventID, short step)
		{
			JObject ev = St.Events(a).FirstOrDefault(r => (long)r["code"] == eventID);
			JObject s = ev == null || step < 1 || step > 7 || ev["step" + step] == null || ev["step" + step].Type == JTokenType.Null
				? null : D.Row("PromotionStepData", (long)ev["step" + step]);
			if (s == null) throw new ApiError(Codes.NoEvent);
			EventState e = St.Event(a, ev);
			if (e.Taken[step - 1]) throw new ApiError(Codes.AlreadyTaken);
			if (e.Value < (int)s["value"]) throw new ApiError(Codes.NotReached);
			e.Taken[step - 1] = true;
			return St.GiveSlots(a, s, "eventReward");
		}

		public object getStatus(Acc a)
		{
			return new JArray(St.Events(a).ToList().Select(ev => St.Event(a, ev).ToJson()));
		}
	}
}
