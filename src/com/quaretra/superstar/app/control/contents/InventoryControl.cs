using System;
using System.Collections.Generic;
using UnityEngine;

using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.command;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using account = com.quaretra.superstar.client.model.account;

namespace com.quaretra.superstar.app.control.contents
{
	/// <summary>
	/// The player's card inventory. Open builds CardMap from Storage&lt;long, account.Card&gt;, which
	/// CardInventory.getCardList fills from the server, and one GroupItem per group holding the
	/// equipped card of each member slot. The actions wrap client.command.CardInventory, keep
	/// CardMap, the storage rows and the group items in step with the server's answer, and tell
	/// the inventory screen through the Define.VIEW_EVENT Card* observers.
	/// </summary>
	public static class InventoryControl
	{
		private const string CLASSNAME = "InventoryControl";

		// Server answers the actions switch on. -6004 is the store's "not enough rhythm points"; the
		// code names no number for the other two, so these are agreed with the server stand-in.
		public const int CODE_EQUIP_SLOT_EXCESS = -7001;
		public const int CODE_INTENSIFY_PRICE_MISMATCH = -7002;
		public const int CODE_NOT_ENOUGH_RHYTHM_POINT = -6004;

		// Steps per grade in the intensify, balance and sell tables: C, B, A and S have five, R ten.
		const int STEPS_PER_GRADE = 5;
		const int R_STEPS = 10;

		public enum EQUIP_RESULT { Ok, EquipSlotExcess, Except }
		public enum MULTI_EQUIP_RESULT { Ok, EquipSlotExcess, Except }
		public enum UNEQUIP_RESULT { Ok, Except }
		public enum SELL_RESULT { Ok, Except }
		public enum INTENSIFY_RESULT { Ok, NotEnoughGold, MissMatchPrice, Except }

		#region Textures
		public static Texture2D EquipMarkTexture;
		public static Texture2D MaterialMarkTexture;
		public static Texture2D NewMarkTexture;
		public static Texture2D InvenFullTexture;

		public static void LoadTextures()
		{
			EquipMarkTexture = Resources.Load<Texture2D>("Texture/Marks/equip");
			MaterialMarkTexture = Resources.Load<Texture2D>("Texture/Marks/material");
			NewMarkTexture = Resources.Load<Texture2D>("Texture/Marks/new");
			InvenFullTexture = Resources.Load<Texture2D>("Texture/Marks/inven_full");
		}

		public static void UnloadTextures()
		{
			UnloadTexture.Unload(ref EquipMarkTexture);
			UnloadTexture.Unload(ref MaterialMarkTexture);
			UnloadTexture.Unload(ref NewMarkTexture);
			UnloadTexture.Unload(ref InvenFullTexture);
		}

		// Result images of the intensify popup; the address is a locale text, the file is per language.
		public static WWWFile.DownloadPath IntensifySucceedImageDownloadPath
		{
			get { return MakeImagePath(LocaleCodes.CARD_INTENSIFY_POP_TEXT_SUCCEED, AssetControl.MakeIntensifySucceed(LocaleControl.LanguageData)); }
		}

		public static WWWFile.DownloadPath IntensifySucceedRImageDownloadPath
		{
			get { return MakeImagePath(LocaleCodes.CARD_INTENSIFY_POP_TEXT_SUCCEED_R, AssetControl.MakeIntensifySucceed_R(LocaleControl.LanguageData)); }
		}

		public static WWWFile.DownloadPath IntensifyFailedImageDownloadPath
		{
			get { return MakeImagePath(LocaleCodes.CARD_INTENSIFY_POP_TEXT_FAILED, AssetControl.MakeIntensifyFailed(LocaleControl.LanguageData)); }
		}

		static WWWFile.DownloadPath MakeImagePath(int urlLocale, string file)
		{
			string url = LocaleControl.GetString(urlLocale);
			return new WWWFile.DownloadPath(url, file, UriQuery.ExtractQueryText(url));
		}
		#endregion

		#region Tuning (GameConfig, set by AssetControl)
		public static int MaxCardLevel { get; set; } = STEPS_PER_GRADE;
		public static int MaxRCardLevel { get; set; } = R_STEPS;
		public static int MaxThemeLevel { get; set; } = 3;
		public static List<int> ThemeAbilityValues { get; set; }
		public static int MaxCardScore { get; set; }
		public static int MaxCardEnergy { get; set; }
		public static int MinRCardScore { get; set; }
		public static int MaxRCardScore { get; set; }
		public static int MaxRCardTierRange { get; set; }
		public static int MaxMaterial { get; set; }
		public static float Intensify_Percent_1 { get; set; }
		public static float Intensify_Percent_2 { get; set; }
		public static float Intensify_Percent_3 { get; set; }
		public static float Intensify_Percent_4 { get; set; }
		#endregion

		#region Data
		public static bool IsOpened { get; private set; }

		public static Dictionary<long, CardItem> CardMap { get; private set; }

		static Dictionary<short, GroupItem> GroupMap;

		/// <summary>
		/// The groups shown now, in group order; rebuilt by UpdateDisplayGroupList.
		/// </summary>
		public static List<GroupItem> DisplayGroupList { get; private set; }

		/// <summary>
		/// The chosen group survives Close, so a deep link may pick it before the inventory opens.
		/// </summary>
		public static short SelectedGroupCode { get; set; }

		/// <summary>
		/// The display position of SelectedGroupCode (0 when it is not displayed).
		/// </summary>
		public static int SelectedGroupIndex
		{
			get
			{
				GroupItem item = FindToGroupItem(SelectedGroupCode);
				return (item != null && 0 <= item.DisplayIndex) ? item.DisplayIndex : 0;
			}
			set
			{
				if (DisplayGroupList != null && 0 <= value && value < DisplayGroupList.Count)
					SelectedGroupCode = DisplayGroupList[value].Group.Code;
			}
		}

		/// <summary>
		/// GroupControl and CardControl must be open. Cards of an unknown card code are left out.
		/// </summary>
		public static void Open()
		{
			Close();
			IsOpened = true;

			CardMap = new Dictionary<long, CardItem>(Storage<long, account.Card>.Count);
			foreach (KeyValuePair<long, account.Card> kv in Storage<long, account.Card>.KeyValues)
			{
				if (CardControl.Find(kv.Value.cardID) != null)
					CardMap.Add(kv.Key, new CardItem(kv.Value));
				else
					Debug.LogWarningFormat("{0}: unknown card code {1}", CLASSNAME, kv.Value.cardID);
			}

			GroupMap = new Dictionary<short, GroupItem>();
			foreach (GroupControl.Data group in GroupControl.Map.Values)
				GroupMap.Add(group.Code, new GroupItem(group));
			foreach (GroupItem item in GroupMap.Values)
				item.Refresh();

			DisplayGroupList = new List<GroupItem>(GroupMap.Count);
			UpdateDisplayGroupList();
		}

		public static void Close()
		{
			if (IsOpened)
			{
				IsOpened = false;
				CardMap = null;
				GroupMap = null;
				DisplayGroupList = null;
			}
		}

		/// <summary>
		/// Keeps the groups whose display term holds now, in GroupControl's order, and numbers
		/// them; other groups get DisplayIndex -1. SelectedGroupCode then names a shown group.
		/// </summary>
		public static void UpdateDisplayGroupList()
		{
			if (!IsOpened)
				return;

			DateTime now = TimeControl.CurrentTime;
			DisplayGroupList.Clear();
			foreach (GroupItem item in GroupMap.Values)
				item.DisplayIndex = -1;
			FastArray<GroupControl.Data> order = GroupControl.OrderList;
			for (int i = 0; i < order.Count; i++)
			{
				GroupItem item;
				if (order[i] != null && GroupMap.TryGetValue(order[i].Code, out item) && order[i].DisplayTerm.Contains(now))
				{
					item.DisplayIndex = DisplayGroupList.Count;
					DisplayGroupList.Add(item);
				}
			}
			// The group page shows SelectedGroupIndex (the first group when the chosen one is not shown): the code names it.
			SelectedGroupIndex = SelectedGroupIndex;
		}

		/// <summary>
		/// Null while closed or for a code GroupControl does not know.
		/// </summary>
		public static GroupItem FindToGroupItem(short groupCode)
		{
			GroupItem item;
			return (IsOpened && GroupMap.TryGetValue(groupCode, out item)) ? item : null;
		}

		public static CardItem GetEquippedCard(short artistCode)
		{
			if (IsOpened)
			{
				foreach (CardItem item in CardMap.Values)
				{
					if (item.IsEquip && item.Card.ArtistCode == artistCode)
						return item;
				}
			}
			return null;
		}

		/// <summary>
		/// True when the card is not the equipped one and beats it (or the artist has none).
		/// </summary>
		public static bool IsBetterCard(CardItem cardItem)
		{
			CardItem equipped = GetEquippedCard(cardItem.Card.ArtistCode);
			return equipped == null || (equipped.ObjectID != cardItem.ObjectID && equipped.StatSummary < cardItem.StatSummary);
		}

		/// <summary>
		/// Adds the cards of a reward to the inventory, marked new, and returns them; null when
		/// the reward carries no card.
		/// </summary>
		public static CardItem[] AddCards(ProvideControl.Data data)
		{
			List<account.Card> cards = data.ToCard();
			if (cards == null)
				return null;

			List<CardItem> items = new List<CardItem>(cards.Count);
			foreach (account.Card card in cards)
			{
				if (CardControl.Find(card.cardID) == null)
				{
					Debug.LogWarningFormat("{0}: unknown card code {1}", CLASSNAME, card.cardID);
					continue;
				}
				CardItem item = new CardItem(card);
				item.IsNew = true;
				items.Add(item);
				if (IsOpened)
				{
					CardMap[card.objectID] = item;
					if (Storage<long, account.Card>.IsOpened)
						Storage<long, account.Card>.Add(card.objectID, card);
				}
			}

			if (IsOpened && 0 < items.Count)
			{
				RefreshGroups();
				ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardGet, items.Count);
				ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardCount, CardMap.Count);
			}
			return items.ToArray();
		}

		public static void HideNewMark()
		{
			if (IsOpened)
			{
				foreach (CardItem item in CardMap.Values)
					item.IsNew = false;
			}
		}

		/// <summary>
		/// The price divisor of the intensify sale running now (IntensifyTimeData.rate); 1 when
		/// none runs.
		/// </summary>
		public static short GetInensifyTime()
		{
			short rate = 1;
			if (IntensifyTimeDataControl.IsOpened)
			{
				DateTime now = TimeControl.CurrentTime;
				for (int i = 0; i < IntensifyTimeDataControl.DisplayList.Count; i++)
				{
					IntensifyTimeDataControl.Data data = IntensifyTimeDataControl.DisplayList[i];
					if (data.DisplayTerm.Contains(now) && rate < data.Asset.rate)
						rate = data.Asset.rate;
				}
			}
			return rate;
		}
		#endregion

		#region Actions
		public static void Equip(CardItem cardItem, Action<EQUIP_RESULT> callback)
		{
			CardInventory.equip(handle =>
			{
				EQUIP_RESULT result = EQUIP_RESULT.Except;
				if (handle.isSucceed)
				{
					SetEquipped(cardItem);
					RefreshGroups();
					result = EQUIP_RESULT.Ok;
				}
				else if (handle.code == CODE_EQUIP_SLOT_EXCESS)
				{
					result = EQUIP_RESULT.EquipSlotExcess;
				}
				if (callback != null)
					callback(result);
				if (result == EQUIP_RESULT.Ok)
					ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardEquip, cardItem);
			}, cardItem.ObjectID);
		}

		public static void MulitEquip(CardItem[] cardItems, Action<MULTI_EQUIP_RESULT> callback)
		{
			long[] ids = new long[cardItems.Length];
			for (int i = 0; i < cardItems.Length; i++)
				ids[i] = cardItems[i].ObjectID;

			// No card sends nothing and no answer comes, so the caller hears Ok at once.
			if (ids.Length == 0)
			{
				if (callback != null)
					callback(MULTI_EQUIP_RESULT.Ok);
				return;
			}

			CardInventory.equip(handle =>
			{
				MULTI_EQUIP_RESULT result = MULTI_EQUIP_RESULT.Except;
				if (handle.isSucceed)
				{
					foreach (CardItem item in cardItems)
						SetEquipped(item);
					RefreshGroups();
					result = MULTI_EQUIP_RESULT.Ok;
				}
				else if (handle.code == CODE_EQUIP_SLOT_EXCESS)
				{
					result = MULTI_EQUIP_RESULT.EquipSlotExcess;
				}
				if (callback != null)
					callback(result);
				if (result == MULTI_EQUIP_RESULT.Ok)
					ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardEquip, cardItems);
			}, ids);
		}

		public static void Unequip(CardItem cardItem, Action<UNEQUIP_RESULT> callback)
		{
			CardInventory.unequip(handle =>
			{
				if (handle.isSucceed)
				{
					cardItem.IsEquip = false;
					RefreshGroups();
				}
				if (callback != null)
					callback(handle.isSucceed ? UNEQUIP_RESULT.Ok : UNEQUIP_RESULT.Except);
				if (handle.isSucceed)
					ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardUnequip, cardItem);
			}, cardItem.ObjectID);
		}

		/// <summary>
		/// On success the card leaves the inventory and its sell price is added to the rhythm
		/// points.
		/// </summary>
		public static void Sell(CardItem cardItem, Action<SELL_RESULT> callback)
		{
			int price = cardItem.SellPrice;
			CardInventory.sell(handle =>
			{
				if (handle.isSucceed)
				{
					RemoveCard(cardItem);
					RefreshGroups();
					UserControl.RhythmPoint += price;
				}
				if (callback != null)
					callback(handle.isSucceed ? SELL_RESULT.Ok : SELL_RESULT.Except);
				if (handle.isSucceed)
				{
					ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardSell, cardItem);
					ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardCount, CardMap.Count);
				}
			}, cardItem.ObjectID);
		}

		/// <summary>
		/// Intensifies selectCardItem with the materials; a normal card at its maximum level is
		/// upgraded with the first material instead. The price is the sum of price[i] / priceRate
		/// (whole numbers, as the inventory screen shows it) and is checked against the rhythm
		/// points before anything is sent. On Ok the selected item already holds the server's card,
		/// the materials are gone and the price is paid.
		/// </summary>
		public static void Intensify(CardItem selectCardItem, FastArray<CardItem> materialCardItems, List<int> price, short priceRate, Action<INTENSIFY_RESULT, account.CardIntensify> callback)
		{
			int total = 0;
			if (price != null && 0 < priceRate)
			{
				foreach (int p in price)
					total += p / priceRate;
			}
			if (UserControl.RhythmPoint < total)
			{
				if (callback != null)
					callback(INTENSIFY_RESULT.NotEnoughGold, null);
				return;
			}

			CardItem[] materials = new CardItem[materialCardItems.Count];
			long[] materialIds = new long[materialCardItems.Count];
			for (int i = 0; i < materialCardItems.Count; i++)
			{
				materials[i] = materialCardItems[i];
				materialIds[i] = materialCardItems[i].ObjectID;
			}

			Action<global::com.quaretra.superstar.client.Client.NetworkHandler, account.CardIntensify> onResult = (handle, cardIntensify) =>
			{
				INTENSIFY_RESULT result;
				if (handle.isSucceed && cardIntensify != null)
				{
					foreach (CardItem material in materials)
						RemoveCard(material);
					if (cardIntensify.card != null)
						ReplaceCard(selectCardItem, cardIntensify.card);
					RefreshGroups();

					UserControl.RhythmPoint -= total;
					ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.EventConsumeRhythmPoint, total);
					// A failed attempt may give something back (CardIntensifyFailBenefit); it is
					// shown with the next reward popups.
					if (cardIntensify.provide != null && ProvideControl.IsOpened)
						ProvideControl.AddReward(new ProvideControl.Data(cardIntensify.provide));
					result = INTENSIFY_RESULT.Ok;
				}
				else if (handle.code == CODE_NOT_ENOUGH_RHYTHM_POINT)
				{
					result = INTENSIFY_RESULT.NotEnoughGold;
				}
				else if (handle.code == CODE_INTENSIFY_PRICE_MISMATCH)
				{
					result = INTENSIFY_RESULT.MissMatchPrice;
				}
				else
				{
					result = INTENSIFY_RESULT.Except;
				}

				if (callback != null)
					callback(result, cardIntensify);
				if (result == INTENSIFY_RESULT.Ok)
					ObserverMap.NotifyObservers((int)Define.VIEW_EVENT.CardCount, CardMap.Count);
			};

			if (!selectCardItem.IsRCard && selectCardItem.IsMaxLevel && 0 < materialIds.Length)
				CardInventory.upgrade(onResult, selectCardItem.ObjectID, priceRate, materialIds[0]);
			else
				CardInventory.intensify(onResult, selectCardItem.ObjectID, priceRate, materialIds);
		}

		// The equipped card of the same artist steps down for the new one.
		static void SetEquipped(CardItem cardItem)
		{
			CardItem prev = GetEquippedCard(cardItem.Card.ArtistCode);
			if (prev != null && prev != cardItem)
				prev.IsEquip = false;
			cardItem.IsEquip = true;
		}

		static void RemoveCard(CardItem cardItem)
		{
			if (!IsOpened)
				return;
			CardMap.Remove(cardItem.ObjectID);
			Storage<long, account.Card>.Remove(cardItem.ObjectID);
		}

		// The item keeps its identity (screens hold it); an upgrade may answer with a new object id.
		static void ReplaceCard(CardItem cardItem, account.Card card)
		{
			RemoveCard(cardItem);
			cardItem.Load(card);
			if (IsOpened)
			{
				CardMap[card.objectID] = cardItem;
				if (Storage<long, account.Card>.IsOpened)
					Storage<long, account.Card>.Add(card.objectID, card);
			}
		}

		static void RefreshGroups()
		{
			if (IsOpened)
			{
				foreach (GroupItem item in GroupMap.Values)
					item.Refresh();
			}
		}
		#endregion

		#region Sorting and scores
		// Newest first: server object ids grow with time.
		public static int CompareWithNewest(CardItem l, CardItem r)
		{
			return r.ObjectID.CompareTo(l.ObjectID);
		}

		// Highest grade, then level, then stats first; newest breaks ties.
		public static int CompareWithHighGrade(CardItem l, CardItem r)
		{
			int c = ((int)r.Grade).CompareTo((int)l.Grade);
			if (c == 0) c = r.Level.CompareTo(l.Level);
			if (c == 0) c = r.StatSummary.CompareTo(l.StatSummary);
			return c != 0 ? c : CompareWithNewest(l, r);
		}

		// Lowest grade, then level, then stats first; oldest breaks ties.
		public static int CompareWithLowGrade(CardItem l, CardItem r)
		{
			int c = ((int)l.Grade).CompareTo((int)r.Grade);
			if (c == 0) c = l.Level.CompareTo(r.Level);
			if (c == 0) c = l.StatSummary.CompareTo(r.StatSummary);
			return c != 0 ? c : l.ObjectID.CompareTo(r.ObjectID);
		}

		/// <summary>
		/// An R card's score as a distance above MinRCardScore, capped at MaxRCardScore.
		/// </summary>
		public static int ScoreRCard(float score)
		{
			float capped = Mathf.Clamp(score, MinRCardScore, Math.Max(MinRCardScore, MaxRCardScore));
			return (int)(capped - MinRCardScore);
		}

		/// <summary>
		/// The part of a ScoreRCard value inside its tier (0..MaxRCardTierRange); the top score
		/// fills the last tier.
		/// </summary>
		public static float ModRCardTierValue(float value)
		{
			if (MaxRCardTierRange <= 0)
				return 0f;
			int top = Math.Max(0, MaxRCardScore - MinRCardScore);
			if (0 < value && top <= value)
			{
				float rest = top % MaxRCardTierRange;
				return rest == 0f ? MaxRCardTierRange : rest;
			}
			return value % MaxRCardTierRange;
		}

		/// <summary>
		/// The gauge colour of a score: 0 below the R range, then 1 + the tier within it.
		/// </summary>
		public static int ScoreRCardTier(int score)
		{
			if (score < MinRCardScore || MaxRCardTierRange <= 0)
				return 0;
			int value = ScoreRCard(score);
			if (0 < value && MaxRCardScore - MinRCardScore <= value)
				value--;
			return 1 + value / MaxRCardTierRange;
		}

		internal static short ToIntensifyCode(CardGrade grade, int level)
		{
			int steps = (grade == CardGrade.R) ? R_STEPS : STEPS_PER_GRADE;
			int step = Math.Min(Math.Max(level, 1), steps);
			return (short)((int)grade * STEPS_PER_GRADE + step - 1);
		}

		// Theme level reached by count same-theme cards among memberCount slots: level L needs
		// memberCount * L / MaxThemeLevel cards, rounded up (as CardInfoTheme shows it).
		internal static int ToThemeLevel(int memberCount, int count)
		{
			int level = 0;
			if (0 < memberCount && 0 < count)
			{
				for (int l = 1; l <= MaxThemeLevel; l++)
				{
					if ((int)Math.Ceiling((float)memberCount * l / MaxThemeLevel) <= count)
						level = l;
				}
			}
			return level;
		}
		#endregion

		/// <summary>
		/// One card: an owned card (from its account row) or a card shown for someone else (from
		/// card, grade and level, with the balance table's middle stats). Level, Score and Energy
		/// are the item's own copy, so a display copy may change them without touching the row.
		/// </summary>
		public class CardItem
		{
			public CardItem(account.Card raw)
			{
				Load(raw);
			}

			public CardItem(CardControl.Data card, CardGrade grade, short level)
			{
				account.Card raw = new account.Card();
				raw.objectID = -1;
				raw.cardID = card.Code;
				raw.grade = grade;
				raw.level = level;
				CardBalanceData balance = Storage<short, CardBalanceData>.Find(ToIntensifyCode(grade, level));
				if (balance != null)
				{
					raw.score = (short)((balance.minScore + balance.maxScore) / 2);
					raw.energy = (short)((balance.minEnergy + balance.maxEnergy) / 2);
				}
				Load(raw);
			}

			internal void Load(account.Card raw)
			{
				Raw = raw;
				Card = CardControl.Find(raw.cardID);
				Level = raw.level;
				Score = raw.score;
				Energy = raw.energy;
			}

			public account.Card Raw { get; private set; }
			public CardControl.Data Card { get; private set; }

			public long ObjectID
			{
				get { return Raw.objectID; }
			}

			public CardGrade Grade
			{
				get { return Raw.grade; }
			}

			public short Level { get; set; }
			public short Score { get; set; }
			public short Energy { get; set; }

			public bool IsRCard
			{
				get { return Grade == CardGrade.R; }
			}

			// The gloss when selected is kept for the top grades.
			public bool IsReflection
			{
				get { return CardGrade.S <= Grade; }
			}

			public bool IsEquip
			{
				get { return Raw.isEquip; }
				set { Raw.isEquip = value; }
			}

			public bool IsMaterial { get; set; }
			public bool IsNew { get; set; }

			public bool IsMaxLevel
			{
				get { return Level >= (IsRCard ? MaxRCardLevel : MaxCardLevel); }
			}

			public int StatSummary
			{
				get { return Score + Energy; }
			}

			// Row key of this grade and level in the intensify, balance and sell tables (0..29).
			public short IntensifyCode
			{
				get { return ToIntensifyCode(Grade, Level); }
			}

			public int SellPrice
			{
				get
				{
					CardSellData data = Storage<short, CardSellData>.Find(IntensifyCode);
					return data != null ? data.price : 0;
				}
			}

			// The grade value of this card's grade (CardGradeBonusData row of the grade).
			public float CardGradeBonusValue
			{
				get
				{
					CardGradeBonusData data = Storage<short, CardGradeBonusData>.Find((short)Grade);
					return data != null ? data.gradeValue : 0f;
				}
			}

			/// <summary>
			/// The theme level this card has in its group: its equipped team-mates of the same
			/// theme, counting this card in its artist's slot.
			/// </summary>
			public int ThemeLevel
			{
				get
				{
					GroupItem group = FindToGroupItem(Card.GroupCode);
					if (group == null)
						return 0;
					int count = 1;
					for (int i = 0; i < group.CardItemList.Count; i++)
					{
						CardItem other = group.CardItemList[i];
						if (other != null && other.Card.ArtistCode != Card.ArtistCode && other.Card.ThemeCode == Card.ThemeCode)
							count++;
					}
					return ToThemeLevel(group.Group.MemberCount, count);
				}
			}

			/// <summary>
			/// Adds every image a large view of this card shows.
			/// </summary>
			public void ExtractPath(List<WWWFile.DownloadPath> list)
			{
				AssetControl.AddPathSafe(list, Card.SmallImageDownloadPath);
				AssetControl.AddPathSafe(list, Card.LargeImageDownloadPath);
				ThemeControl.Data theme = Card.Theme;
				if (theme != null)
					AssetControl.AddPathSafe(list, theme.SmallNameImageDownloadPath);
				ArtistControl.Data artist = Card.Artist;
				if (artist != null)
					AssetControl.AddPathSafe(list, artist.NameImageDownloadPath);
				GroupControl.Data group = GroupControl.Find(Card.GroupCode);
				if (group != null)
					AssetControl.AddPathSafe(list, group.EmblemImageDownloadPath);
			}
		}

		/// <summary>
		/// One group: the equipped card of each member slot (null when none), its theme and its
		/// grade. The grade is the CardGradeBonusData row whose optional bounds hold the mean
		/// grade value over all slots (an empty slot counts 0); GradeCode is -1 with no card.
		/// </summary>
		public class GroupItem
		{
			public GroupItem(GroupControl.Data group)
			{
				Group = group;
				CardItemList = new FastArray<CardItem>(group.MemberCount, group.MemberCount);
				DisplayIndex = -1;
				GradeCode = -1;
				ThemeCode = -1;
			}

			public GroupControl.Data Group { get; private set; }
			public FastArray<CardItem> CardItemList { get; private set; }
			public int DisplayIndex { get; internal set; }
			public int GradeCode { get; private set; }
			public int GradeBonusValue { get; private set; }
			public short ThemeCode { get; private set; }
			public int ThemeLevel { get; private set; }

			internal void Refresh()
			{
				int memberCount = Group.MemberCount;
				for (int i = 0; i < memberCount; i++)
					CardItemList[i] = null;

				foreach (CardItem item in CardMap.Values)
				{
					if (!item.IsEquip || item.Card.GroupCode != Group.Code)
						continue;
					int slot = Group.GetArtistIndex(item.Card.ArtistCode);
					if (0 <= slot && slot < memberCount && (CardItemList[slot] == null || CardItemList[slot].StatSummary < item.StatSummary))
						CardItemList[slot] = item;
				}

				// Theme: the theme most slots share (lower code on a tie).
				Dictionary<short, int> themes = new Dictionary<short, int>();
				float gradeSum = 0f;
				int cardCount = 0;
				for (int i = 0; i < memberCount; i++)
				{
					CardItem item = CardItemList[i];
					if (item == null)
						continue;
					cardCount++;
					gradeSum += item.CardGradeBonusValue;
					int n;
					themes.TryGetValue(item.Card.ThemeCode, out n);
					themes[item.Card.ThemeCode] = n + 1;
				}
				short themeCode = -1;
				int themeCount = 0;
				foreach (KeyValuePair<short, int> kv in themes)
				{
					if (themeCount < kv.Value || (themeCount == kv.Value && kv.Key < themeCode))
					{
						themeCode = kv.Key;
						themeCount = kv.Value;
					}
				}
				ThemeLevel = ToThemeLevel(memberCount, themeCount);
				ThemeCode = (0 < ThemeLevel) ? themeCode : (short)-1;

				GradeCode = -1;
				GradeBonusValue = 0;
				if (0 < cardCount)
				{
					float mean = gradeSum / memberCount;
					foreach (KeyValuePair<short, CardGradeBonusData> kv in Storage<short, CardGradeBonusData>.KeyValues)
					{
						CardGradeBonusData row = kv.Value;
						bool inside = (row.minGradeValue == null || row.minGradeValue.Value <= mean) &&
							(row.maxGradeValue == null || mean <= row.maxGradeValue.Value);
						if (inside && GradeCode < row.code)
						{
							GradeCode = row.code;
							GradeBonusValue = row.abilityValue;
						}
					}
				}
			}
		}
	}
}
