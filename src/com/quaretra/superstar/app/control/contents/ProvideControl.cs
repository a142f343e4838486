/*
 * Gathers rewards, each a RecentProvide wrapped as Data, into per-tag totals and card lists, then
 * shows them to the player as a chain of popups. Open() must run first, because it creates the
 * static ProvideList and ViewList that every Add and view method dereferences. AddReward and
 * AddRewards fill ProvideList under a tag, using "all" when the tag is empty, and AddParams queues
 * popup descriptions into ViewList. Open(callback, tag) then takes the front of ViewList; each
 * popup's close handler removes that entry and calls OpenPopup again, until the queue empties or
 * no Provide exists for the tag, and then the stored callback runs. Cards go to
 * InventoryControl.AddCards as soon as they are added, while cash, gold, tickets and nickname
 * changers reach UserControl only when their popup closes.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.model.account;

using com.quaretra.superstar.app.model;
using com.quaretra.superstar.app.control.based;

using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.popup;

namespace com.quaretra.superstar.app.control.contents
{
	/// <summary>
	/// All state is static, so only one reward session exists at a time, and every caller shares it
	/// between Open() and Close().
	/// </summary>
	public class ProvideControl
	{
		private const string CLASSNAME = "ProvideControl";
		
		#region "Data - Provide"
		/// <summary>
		/// Read-only view over one RecentProvide record, used as the unit of input for AddReward
		/// and InventoryControl.AddCards.
		/// </summary>
		public class Data {
			private RecentProvide Account;
			
			public Data(RecentProvide account) {
				this.Account = account;
			}
			
			public string Tag {
				get { return Account.tag; }
			}
			
			public ItemCategory ItemType {
				get { return Account.item; }
			}
			
			public int Quantity {
				get { return Account.quantity; }
			}
			
			public JArray Context {
				get { return Account.context; }
			}
			
			/// <summary>
			/// Returns null, not an empty list, when Context is null or has no elements; otherwise
			/// Json.NET converts each array element into a Card.
			/// </summary>
			public List<Card> ToCard() {
				if ( this.Context == null || this.Context.Count == 0 ) {
					return null;
				}
				
				return this.Context.ToObject<List<Card>>();
			}
			
			public override string ToString ()
			{
				// Serializes this wrapper through Json.NET's default public-member handling, so
				// the private Account field is not written directly.
				return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented).ToString();
			}
		}
		#endregion
		
		#region "Data - ProvideList
		/// <summary>
		/// Accumulator for one tag. The constructor makes sure no list is ever null and every total
		/// starts at zero. CardPack gets one entry per recognised pack. Each sheet list gets at
		/// most one node when filled through ExtractCardSheet, because later cards are merged into
		/// that first node.
		/// </summary>
		public class Provide {
			public LinkedList<CardRaw> CardPack { get; set; }
			public LinkedList<CardRaw> NormalCardSheet { get; set; }
			public LinkedList<CardRaw> PremiumCardSheet { get; set; }
			public LinkedList<CardRaw> SuperCardSheet { get; set; }
			public LinkedList<CardRaw> SpecialCardSheet { get; set; }
			public LinkedList<CardRaw> EventCardSheet { get; set; }
			
			public int CardInventoryExpand { get; set; }
			public int Cash { get; set; }
			public int Gold { get; set; }
			public int LevelBonusGold { get; set; }
			public int BurningTimeBonusGold { get; set; }
			public int VersusBonusGold { get; set; }
			public int Ticket { get; set; }
			public int NicknameChanger { get; set; }
			
			public Provide () {
				this.CardPack = new LinkedList<CardRaw>();
				this.NormalCardSheet = new LinkedList<CardRaw>();
				this.PremiumCardSheet = new LinkedList<CardRaw>();
				this.SuperCardSheet = new LinkedList<CardRaw>();
				this.SpecialCardSheet = new LinkedList<CardRaw>();
				this.EventCardSheet = new LinkedList<CardRaw>();
				
				this.CardInventoryExpand = 0;
				this.Cash = 0;
				this.Gold = 0;
				this.LevelBonusGold = 0;
				this.BurningTimeBonusGold = 0;
				this.VersusBonusGold = 0;
				this.Ticket = 0;
				this.NicknameChanger = 0;
			}
		}
		
		/// <summary>
		/// One group of received cards. A PackSpriteIndex of -1 marks a merged sheet rather than a
		/// pack: 0 to 2 are normal packs of 5, 10 and 30, 3 to 5 are premium packs of the same
		/// sizes, and 6 is the beginner pack.
		/// </summary>
		public class CardRaw {
			public InventoryControl.CardItem[] CardItems { get; set; }
			public ItemCategory ItemType { get; set; }
			public int PackSpriteIndex { get; set; }
		}
		#endregion
		
		#region "Data - ViewList
		/// <summary>
		/// Order matters. AddParams expands All by looping from Card up to, but not including, All,
		/// so any value placed between Card and All joins that expansion, and Unlock stays outside
		/// it.
		/// </summary>
		public enum TYPE {
			Unlock,
			Card,
			Cash,
			Gold,
			Ticket,
			NicknameChanger,
			All,
		}
		/// <summary>
		/// Order of the fall-through chain in OpenCard: packs first, then Normal, Premium, Super,
		/// Special and Event sheets, and None ends the card phase.
		/// </summary>
		public enum CARD_TYPE {
			Pack,
			Normal,
			Premium,
			Super,
			Special,
			Event,
			None,
		}
		/// <summary>
		/// One queued popup. The shared texts and colour are copied into whichever popup shows it.
		/// The message is used only by OpenNicknameChanger, as a format string.
		/// </summary>
		public class Params {
			public TYPE type;
			public string icon;
			public string title;
			public string btnOkText;
			public Color32? bgColor;
			public string message;
			public Params(TYPE type, string icon, string title, string btnOkText, Color32? bgColor = null, string message = null) {
				this.type = type;
				this.icon = icon;
				this.title = title;
				this.btnOkText = btnOkText;
				this.bgColor = bgColor;
				this.message = message;
			}
		}
		#endregion
		
		
		#region "Instance"
		public static bool IsOpened {
			get;
			private set;
		}
		/// <summary>
		/// Calls Close first, so reopening throws away any earlier totals and queue, then creates
		/// empty collections.
		/// </summary>
		public static void Open()
		{
			ProvideControl.Close();
			IsOpened = true;
			ProvideList = new Dictionary<string, Provide>();
			ViewList = new LinkedList<Params>();
		}
		/// <summary>
		/// Empties both collections but keeps them allocated. It does nothing when the session is
		/// not open.
		/// </summary>
		public static void Clear()
		{
			if( IsOpened ) {
				ProvideList.Clear();
				ViewList.Clear();
			}
		}
		/// <summary>
		/// After this, ProvideList and ViewList are null, so the Add methods, FindProvide and
		/// AddParams need another Open() before use.
		/// </summary>
		public static void Close()
		{
			if( IsOpened ){
				IsOpened = false;
				ProvideList = null;
				ViewList = null;
			}
		}
		#endregion
		
		#region "Factory"
		/// <summary>
		/// Wraps each record in order with no filtering. A null input list gives null, not an empty
		/// list.
		/// </summary>
		public static List<Data> CreateList(List<RecentProvide> list) 
		{
			if( list != null ) {
				List<Data> dataList = new List<Data>();
				foreach(RecentProvide account in list) {
					Data data = new Data(account);
					dataList.Add(data);
				}
				return dataList;
			}
			return null;
		}
		#endregion
		
		#region "Control - ProivideList
		/// <summary>
		/// Key is the caller's tag, or "all" when rewards were added without a tag.
		/// </summary>
		public static Dictionary<string, Provide> ProvideList { get; private set; }
		/// <summary>
		/// Returns null when the tag has no entry. Callers turn an empty tag into "all" first,
		/// because Dictionary rejects a null key.
		/// </summary>
		public static Provide FindProvide(string tag)
		{
			Provide provide = null;
			if( ProvideList.TryGetValue(tag, out provide) ) {
				return provide;
			}
			return null;
		}
		#endregion
		
		#region "Control - Add
		/// <summary>
		/// Keeps a single node per sheet list and merges all cards into it. With an empty list, raw
		/// itself becomes the first node and gets a fresh copy of its own cards. With a first node
		/// holding [A,B] and raw holding [C], the first node's array becomes [A,B,C] and raw is
		/// dropped, along with its ItemType and PackSpriteIndex.
		/// </summary>
		private static void ExtractCardSheet(LinkedList<CardRaw> list, CardRaw raw)
		{
			LinkedListNode<CardRaw> node = list.First;
			List<InventoryControl.CardItem> cardItems = new List<InventoryControl.CardItem>();
			// 획득한 카드를 add하기전에 이미 추가된 카드가 있는지 체크한다.
			if( node != null ) {
				cardItems.AddRange( node.Value.CardItems );
			} else {
				list.AddFirst(raw);
			}
			
			cardItems.AddRange( raw.CardItems ); 	// 카드 합치기
			list.First.Value.CardItems = cardItems.ToArray(); // 갱신된 카드 업데이트
		}
		
		/// <summary>
		/// Every Add method below follows the same get-or-create step: an empty tag becomes "all",
		/// and a Provide is created and registered the first time a tag is seen, so repeated calls
		/// add up. For example, AddCash(10) followed by AddCash(5) leaves Cash at 15 under "all".
		/// </summary>
		public static void AddCardInventoryExpand(int expand, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			provide.CardInventoryExpand += expand;
		}
		/// <summary>
		/// Summed Cash is displayed by OpenUnlock and OpenCash, but only OpenCash credits it to
		/// UserControl.Diamond.
		/// </summary>
		public static void AddCash(int cash, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			provide.Cash += cash;
		}
		/// <summary>
		/// Base gold that OpenGold credits to UserControl.RhythmPoint, plus at most one bonus.
		/// </summary>
		public static void AddGold(int gold, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			provide.Gold += gold;
		}
		/// <summary>
		/// Added to the credited gold only when there is no burning-time bonus.
		/// </summary>
		public static void AddLevelBonusGold(int gold, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			provide.LevelBonusGold += gold;
		}
		/// <summary>
		/// Takes precedence over the level bonus in OpenGold when it is greater than zero.
		/// </summary>
		public static void AddBurningTimeBonusGold(int gold, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			provide.BurningTimeBonusGold += gold;
		}
		/// <summary>
		/// Shown in the gold popup but never added to the credited total.
		/// </summary>
		public static void AddVersusBonusGold(int gold, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			provide.VersusBonusGold += gold;
		}
		/// <summary>
		/// OpenTicket credits this total to UserControl.Headphone.
		/// </summary>
		public static void AddTicket(int ticket, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			provide.Ticket += ticket;
		}
		/// <summary>
		/// OpenNicknameChanger credits this total and inserts the count into the popup message.
		/// </summary>
		public static void AddNicknameChanger(int nicknameChanger, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			provide.NicknameChanger += nicknameChanger;
		}
		/// <summary>
		/// A Provide entry is created even when no cards come back. Quantities 5, 10 and 30 become
		/// their own pack entries, each shown separately; any other quantity is merged into the
		/// single normal sheet.
		/// </summary>
		private static void AddCardPack_Normal(Data data, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			
			// Cards are added to the inventory here, before any popup. A null or empty result
			// means nothing is queued for display and no observers are notified.
			InventoryControl.CardItem[] cardItems = InventoryControl.AddCards( data );
			if( cardItems != null && 0 < cardItems.Length ) {
				CardRaw raw = new CardRaw();
				raw.CardItems = cardItems;
				raw.ItemType = data.ItemType;
				raw.PackSpriteIndex = -1;
				
				// For example, Quantity 10 gives index 1 and a CardPack entry, while Quantity 3
				// keeps -1 and falls into the sheet branch.
				switch( data.Quantity ) {
				case 5:
					raw.PackSpriteIndex = 0;
					break;
				case 10:
					raw.PackSpriteIndex = 1;
					break;
				case 30:
					raw.PackSpriteIndex = 2;
					break;
				}
				
				if( raw.PackSpriteIndex != -1 ) {
					// 카드팩이 추가되면 개별 처리
					provide.CardPack.AddLast( raw );
				} else {
					ProvideControl.ExtractCardSheet(provide.NormalCardSheet, raw);
				}
				
				// Fires for both the pack and the sheet branch, carrying the requested Quantity
				// rather than the number of cards returned.
				ObserverMap.NotifyObservers(606, data.Quantity);
			}
		}
		/// <summary>
		/// Same flow as the normal pack, but with pack sprite indexes 3 to 5 and its own observer
		/// code.
		/// </summary>
		private static void AddCardPack_Premium(Data data, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			
			InventoryControl.CardItem[] cardItems = InventoryControl.AddCards( data );
			if( cardItems != null && 0 < cardItems.Length ) {
				CardRaw raw = new CardRaw();
				raw.CardItems = cardItems;
				raw.ItemType = data.ItemType;
				raw.PackSpriteIndex = -1;
				
				switch( data.Quantity ) {
				case 5:
					raw.PackSpriteIndex = 3;
					break;
				case 10:
					raw.PackSpriteIndex = 4;
					break;
				case 30:
					raw.PackSpriteIndex = 5;
					break;
				}
				
				if( raw.PackSpriteIndex != -1 ) {
					// 카드팩이 추가되면 개별 처리
					provide.CardPack.AddLast( raw );
				} else {
					ProvideControl.ExtractCardSheet(provide.PremiumCardSheet, raw);
				}
				
				ObserverMap.NotifyObservers(607, data.Quantity);
			}
		}
		/// <summary>
		/// Every result is stored as its own pack with sprite index 6, whatever the Quantity, and
		/// no observers are notified.
		/// </summary>
		private static void AddCardPack_Beginner(Data data, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			
			InventoryControl.CardItem[] cardItems = InventoryControl.AddCards( data );
			if( cardItems != null && 0 < cardItems.Length ) {
				CardRaw raw = new CardRaw();
				raw.CardItems = cardItems;
				raw.ItemType = data.ItemType;
				raw.PackSpriteIndex = 6;
				// 카드팩이 추가되면 개별 처리
				provide.CardPack.AddLast( raw );
			}
		}
		/// <summary>
		/// Results are never treated as a pack; they always merge into the single super sheet.
		/// </summary>
		private static void AddCardPack_Super(Data data, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			
			InventoryControl.CardItem[] cardItems = InventoryControl.AddCards( data );
			if( cardItems != null && 0 < cardItems.Length ) {
				CardRaw raw = new CardRaw();
				raw.CardItems = cardItems;
				raw.ItemType = data.ItemType;
				raw.PackSpriteIndex = -1;
				ProvideControl.ExtractCardSheet(provide.SuperCardSheet, raw);
			}
		}
		/// <summary>
		/// Results always merge into the single special sheet.
		/// </summary>
		private static void AddCardPack_Special(Data data, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			
			InventoryControl.CardItem[] cardItems = InventoryControl.AddCards( data );
			if( cardItems != null && 0 < cardItems.Length ) {
				CardRaw raw = new CardRaw();
				raw.CardItems = cardItems;
				raw.ItemType = data.ItemType;
				raw.PackSpriteIndex = -1;
				ProvideControl.ExtractCardSheet(provide.SpecialCardSheet, raw);
			}
		}
		/// <summary>
		/// Results always merge into the single event sheet.
		/// </summary>
		private static void AddCardPack_Event(Data data, string tag = "")
		{
			tag = ( String.IsNullOrEmpty(tag) ) ? "all" : tag;
			
			Provide provide = FindProvide(tag);
			if( provide == null ) {
				provide = new Provide();
				ProvideList.Add(tag, provide);
			}
			
			InventoryControl.CardItem[] cardItems = InventoryControl.AddCards( data );
			if( cardItems != null && 0 < cardItems.Length ) {
				CardRaw raw = new CardRaw();
				raw.CardItems = cardItems;
				raw.ItemType = data.ItemType;
				raw.PackSpriteIndex = -1;
				ProvideControl.ExtractCardSheet(provide.EventCardSheet, raw);
			}
		}
		/// <summary>
		/// Applies a reward when no tag is given, in which case it is stored under "all", or when
		/// the record's own Tag equals the given tag. For example, a record tagged "q1" is stored
		/// under "q1" by AddReward(d, "q1"), ignored by AddReward(d, "q2"), and stored under "all"
		/// by AddReward(d). Item categories without a case are ignored.
		/// </summary>
		public static void AddReward(Data provide, string tag = "") 
		{
			if( String.IsNullOrEmpty(tag) || 	// ALL
				provide.Tag == tag )			// SENDER
			{
				switch( provide.ItemType ) {
				case ItemCategory.CARD_PACK_NORMAL:
					ProvideControl.AddCardPack_Normal( provide, tag );
					break;
				case ItemCategory.CARD_PACK_PREMIUM:
					ProvideControl.AddCardPack_Premium( provide, tag );
					break;
				case ItemCategory.CARD_PACK_SPECIAL:
					ProvideControl.AddCardPack_Special( provide, tag );
					break;
				case ItemCategory.CARD_INVENTORY_EXPAND:
					ProvideControl.AddCardInventoryExpand( provide.Quantity, tag );
					break;
				case ItemCategory.DIAMOND:
					ProvideControl.AddCash( provide.Quantity, tag );
					break;
				case ItemCategory.RHYTHM_POINT:
					ProvideControl.AddGold( provide.Quantity, tag );
					break;
				case ItemCategory.HEADPHONE:
					ProvideControl.AddTicket( provide.Quantity, tag );
					break;
				case ItemCategory.NICKNAME_CHANGER:
					ProvideControl.AddNicknameChanger( provide.Quantity, tag );
					break;
				case ItemCategory.CARD_PACK_EVENT:
					ProvideControl.AddCardPack_Event( provide, tag );
					break;
				}
			}
			
		}
		
		/// <summary>
		/// A null list does nothing. The tag filter here is the same one AddReward applies again.
		/// </summary>
		public static void AddRewards(List<Data> list, string tag = "") 
		{
			if( list != null ) {
				foreach(Data provide in list) {
					if( String.IsNullOrEmpty(tag) || 	// ALL
						provide.Tag == tag )			// SENDER
					{
						ProvideControl.AddReward(provide, tag);
					}
				}
			}
		}
		#endregion
		
		#region "Control - ViewList"
		/// <summary>
		/// Queue of popups still to show; the front entry is the one currently displayed.
		/// </summary>
		public static LinkedList<Params> ViewList { get; private set; }
		/// <summary>
		/// A queued All becomes five separate entries that share the same texts, so each reward
		/// type gets its own popup; Unlock has to be queued explicitly.
		/// </summary>
		public static void AddParams(Params p)
		{
			if( p.type == TYPE.All ) {
				// For example, All produces Card, Cash, Gold, Ticket and NicknameChanger, in that
				// order.
				for(TYPE type=TYPE.Card; type<TYPE.All; type++) {
					ViewList.AddLast( new Params(type, p.icon, p.title, p.btnOkText, p.bgColor, p.message) );
				}
			} else {
				ViewList.AddLast( p );
			}
		}
		/// <summary>
		/// Replaces any earlier callback. When Client reports new messages, the message list is
		/// refreshed first. If that refresh does not return Ok, no popup is shown and the callback
		/// is not called.
		/// </summary>
		public static void Open(System.Action callback, string tag = "") 
		{
			Callback = callback;
			if( Client.IsNewMessage ) {
				LoadingIndicator.Active();
				MessageControl.GetMessageList(true, delegate(MessageControl.GET_MESSAGE_LIST_RESULT result) {
					LoadingIndicator.Complete();
					if( result == MessageControl.GET_MESSAGE_LIST_RESULT.Ok ) {
						ProvideControl.OpenPopup(tag);
					}
				});
			} else {
				ProvideControl.OpenPopup(tag);
			}
		}
		/// <summary>
		/// Shared by the whole popup chain. It runs when the queue is empty or when no Provide
		/// exists for the tag.
		/// </summary>
		private static System.Action Callback = null;
		/// <summary>
		/// Shows the front queued entry. Each handler must end by removing that entry and calling
		/// this method again, which is how the chain moves forward. If the tag has no Provide, the
		/// rest of the queue is discarded before the callback runs.
		/// </summary>
		private static void OpenPopup(string tag = "") 
		{
			if( ViewList != null && 0 < ViewList.Count ) {
				// The lookup uses "all" for an empty tag, but the original tag is passed on
				// unchanged, so later calls repeat the same lookup.
				Provide provide = FindProvide( (String.IsNullOrEmpty(tag)) ? "all" : tag );
				if( provide != null ) {
					Params info = ViewList.First.Value;
					switch( info.type ) {
					case TYPE.Unlock:
						ProvideControl.OpenUnlock(provide, info, tag);
						break;
					case TYPE.Card:
						ProvideControl.OpenCard(provide, info, tag);
						break;
					case TYPE.Cash:
						ProvideControl.OpenCash(provide, info, tag);
						break;
					case TYPE.Gold:
						ProvideControl.OpenGold(provide, info, tag);
						break;
					case TYPE.Ticket:
						ProvideControl.OpenTicket(provide, info, tag);
						break;
					case TYPE.NicknameChanger:
						ProvideControl.OpenNicknameChanger(provide, info, tag);
						break;
					}
				} else {
					ProvideControl.ViewList.Clear();
					if( Callback != null ) {
						Callback();
					}
				}
				
			} else {
				if( Callback != null ) {
					Callback();
				}
			}
			
		}
		/// <summary>
		/// Walks the card categories through recursion: each category with entries shows them, and
		/// its last step calls back here with the next CARD_TYPE. Reaching None ends the card
		/// phase, optionally with the inventory-full notice, and only then is the Card entry
		/// removed from the queue.
		/// </summary>
		private static void OpenCard(Provide provide, Params info, string tag = "", CARD_TYPE type = CARD_TYPE.Pack) 
		{
			if( type == CARD_TYPE.Pack ) {
				if( provide.CardPack != null && 0 < provide.CardPack.Count ) {
					ProvideControl.OpenCardPack(provide, info, provide.CardPack.First, tag);
				} else {
					ProvideControl.OpenCard(provide, info, tag, CARD_TYPE.Normal);
				}
			} else if( type == CARD_TYPE.Normal ) {
				if( provide.NormalCardSheet != null && 0 < provide.NormalCardSheet.Count ) {
					ProvideControl.OpenNormalCardSheet(provide, info, provide.NormalCardSheet.First, tag);
				} else {
					ProvideControl.OpenCard(provide, info, tag, CARD_TYPE.Premium);
				}
			} else if( type == CARD_TYPE.Premium ) {
				if( provide.PremiumCardSheet != null && 0 < provide.PremiumCardSheet.Count ) {
					ProvideControl.OpenPremiumCardSheet(provide, info, provide.PremiumCardSheet.First, tag);
				} else {
					ProvideControl.OpenCard(provide, info, tag, CARD_TYPE.Super);
				}
			} else if( type == CARD_TYPE.Super ) {
				if( provide.SuperCardSheet != null && 0 < provide.SuperCardSheet.Count ) {
					ProvideControl.OpenSuperCardSheet(provide, info, provide.SuperCardSheet.First, tag);
				} else {
					ProvideControl.OpenCard(provide, info, tag, CARD_TYPE.Special);
				}
			} else if( type == CARD_TYPE.Special ) {
				if( provide.SpecialCardSheet != null && 0 < provide.SpecialCardSheet.Count ) {
					ProvideControl.OpenSpecialCardSheet(provide, info, provide.SpecialCardSheet.First, tag);
				} else {
					ProvideControl.OpenCard(provide, info, tag, CARD_TYPE.Event);
				}
			} else if( type == CARD_TYPE.Event ) {
				if( provide.EventCardSheet != null && 0 < provide.EventCardSheet.Count ) {
					ProvideControl.OpenEventCardSheet(provide, info, provide.EventCardSheet.First, tag);
				} else {
					ProvideControl.OpenCard(provide, info, tag, CARD_TYPE.None);
				}
			// 업데이트된 인벤토리보다 보유하고 있는 카드가 많을 때
			} else if( MessageControl.IsNewInventoryFullMessage ) {
				Popup.Params params2 = new Popup.Params();
				params2.icon = LocaleControl.GetString( 100601001 );
				params2.title = LocaleControl.GetString( 100602001 );
				params2.message = LocaleControl.GetString( 100603001 );
				params2.btnOkText = LocaleControl.GetString( 100604001 );				
				params2.texture = InventoryControl.InvenFullTexture;
				params2.textureMakePixelPerfect = true;
				
				// The flag is cleared when the notice closes, so a later card phase shows the
				// notice only if it is set again.
				Popup.Open( "Popup_Card_Full", params2, delegate(Popup pop2, Popup.Result btn2) {
					MessageControl.IsNewInventoryFullMessage = false;
					// OK 했으니 ViewList는 삭제 요청
					ProvideControl.ViewList.RemoveFirst();
					ProvideControl.OpenPopup( tag );
				} );
			} else {
				// No notice is needed, so the Card entry is removed and the chain goes on to the
				// next queued type.
				ProvideControl.ViewList.RemoveFirst();
				ProvideControl.OpenPopup(tag);
			}
		}
		/// <summary>
		/// Shows one popup per pack node in list order, preloading each node's textures first.
		/// After each popup, it optionally auto-equips and then moves to node.Next; a null node
		/// hands over to the normal sheets.
		/// </summary>
		private static void OpenCardPack(Provide provide, Params info, LinkedListNode<CardRaw> node, string tag = "")
		{
			if( node != null ) {
				CardRaw raw = node.Value;
				List<WWWFile.DownloadPath> loadList = new List<WWWFile.DownloadPath>();
				List<CardObject.Params> cardParams = new List<CardObject.Params>();
				
				foreach(InventoryControl.CardItem cardItem in raw.CardItems) {
					cardItem.ExtractPath(loadList);
					cardParams.Add( ViewControl.GetCardViewData(CardControl.SIZE.Large, cardItem) );
				}
				
				LoadingIndicator.Active();
				AssetControl.PreloadTexture(loadList, delegate() {
					
					LoadingIndicator.Complete();
					CardGetPopup.Params params2 = new CardGetPopup.Params();
					params2.icon = info.icon;
					params2.title = info.title;
					params2.btnOkText = info.btnOkText;
					params2.bgColor = info.bgColor;
					params2.cardParams = cardParams.ToArray();
					params2.itemType = raw.ItemType;
					params2.packSpriteIndex = raw.PackSpriteIndex;
					
					// 튜토리얼에서 카드를 내가 착장하지 않도록
					if( tag.Contains("tutorialNormalCardPack30") ) {
						params2.isHideAutoEquipButton = true;
					}
					
					Popup.Open("Popup_Card_Get", params2, delegate(Popup pop, Popup.Result btn1) {
						// Treats the popup result as a CardGetPopup.Result to read whether the
						// player chose to equip.
						CardGetPopup.Result cr = (CardGetPopup.Result)btn1;
						if( cr.isEquip ) {
							ProvideControl.CardAutoEquip(raw.CardItems, delegate() {
								ProvideControl.OpenCardPack(provide, info, node.Next, tag);
							});
						} else {
							ProvideControl.OpenCardPack(provide, info, node.Next, tag);
						}
					});
					
				});
			} else {
				ProvideControl.OpenCard(provide, info, tag, CARD_TYPE.Normal);
			}
		}
		/// <summary>
		/// Shared display step for the sheet lists. It expects a non-null node, which the callers
		/// check, and reports the player's equip choice through the callback instead of moving on
		/// by itself.
		/// </summary>
		private static void OpenCardSheet(Params info, LinkedListNode<CardRaw> node, System.Action<bool> callback)
		{
			CardRaw raw = node.Value;
			List<WWWFile.DownloadPath> loadList = new List<WWWFile.DownloadPath>();
			List<CardObject.Params> cardParams = new List<CardObject.Params>();
			
			foreach(InventoryControl.CardItem cardItem in raw.CardItems) {
				cardItem.ExtractPath(loadList);
				cardParams.Add( ViewControl.GetCardViewData(CardControl.SIZE.Large, cardItem) );
			}
			LoadingIndicator.Active();
			AssetControl.PreloadTexture(loadList, delegate() {
				LoadingIndicator.Complete();
				CardGetPopup.Params params2 = new CardGetPopup.Params();
				params2.icon = info.icon;
				params2.title = info.title;
				params2.btnOkText = info.btnOkText;
				params2.bgColor = info.bgColor;
				params2.cardParams = cardParams.ToArray();
				params2.itemType = raw.ItemType;
				params2.packSpriteIndex = raw.PackSpriteIndex;
				Popup.Open("Popup_Card_Get", params2, delegate(Popup pop, Popup.Result btn1) {
					CardGetPopup.Result cr = (CardGetPopup.Result)btn1;
					if( callback != null ) {
						callback(cr.isEquip);
					}
				});
				
			});
		}
		/// <summary>
		/// Normally visits a single node, since sheets are merged, and then passes control to the
		/// premium sheets.
		/// </summary>
		private static void OpenNormalCardSheet(Provide provide, Params info, LinkedListNode<CardRaw> node, string tag = "")
		{
			if( node != null ) {
				ProvideControl.OpenCardSheet(info, node, (isEquip) => {
					if( isEquip ) {
						CardRaw raw = node.Value;
						ProvideControl.CardAutoEquip(raw.CardItems, delegate() {
							ProvideControl.OpenNormalCardSheet(provide, info, node.Next, tag);
						});
					} else {
						ProvideControl.OpenNormalCardSheet(provide, info, node.Next, tag);
					}
				});
			} else {
				ProvideControl.OpenCard(provide, info, tag, CARD_TYPE.Premium);
			}
		}
		/// <summary>
		/// Same pattern as the normal sheet; the next step is the super sheets.
		/// </summary>
		private static void OpenPremiumCardSheet(Provide provide, Params info, LinkedListNode<CardRaw> node, string tag = "")
		{
			if( node != null ) {
				ProvideControl.OpenCardSheet(info, node, (isEquip) => {
					if( isEquip ) {
						CardRaw raw = node.Value;
						ProvideControl.CardAutoEquip(raw.CardItems, delegate() {
							ProvideControl.OpenPremiumCardSheet(provide, info, node.Next, tag);
						});
					} else {
						ProvideControl.OpenPremiumCardSheet(provide, info, node.Next, tag);
					}
				});
			} else {
				ProvideControl.OpenCard(provide, info, tag, CARD_TYPE.Super);
			}
		}
		/// <summary>
		/// Same pattern; the next step is the special sheets.
		/// </summary>
		private static void OpenSuperCardSheet(Provide provide, Params info, LinkedListNode<CardRaw> node, string tag = "")
		{
			if( node != null ) {
				ProvideControl.OpenCardSheet(info, node, (isEquip) => {
					if( isEquip ) {
						CardRaw raw = node.Value;
						ProvideControl.CardAutoEquip(raw.CardItems, delegate() {
							ProvideControl.OpenSuperCardSheet(provide, info, node.Next, tag);
						});
					} else {
						ProvideControl.OpenSuperCardSheet(provide, info, node.Next, tag);
					}
				});
			} else {
				ProvideControl.OpenCard(provide, info, tag, CARD_TYPE.Special);
			}
		}
		/// <summary>
		/// Same pattern; the next step is the event sheets.
		/// </summary>
		private static void OpenSpecialCardSheet(Provide provide, Params info, LinkedListNode<CardRaw> node, string tag = "")
		{
			if( node != null ) {
				ProvideControl.OpenCardSheet(info, node, (isEquip) => {
					if( isEquip ) {
						CardRaw raw = node.Value;
						ProvideControl.CardAutoEquip(raw.CardItems, delegate() {
							ProvideControl.OpenSpecialCardSheet(provide, info, node.Next, tag);
						});
					} else {
						ProvideControl.OpenSpecialCardSheet(provide, info, node.Next, tag);
					}
				});
			} else {
				ProvideControl.OpenCard(provide, info, tag, CARD_TYPE.Event);
			}
		}
		/// <summary>
		/// Last sheet category; moving on with None ends the card phase in OpenCard.
		/// </summary>
		private static void OpenEventCardSheet(Provide provide, Params info, LinkedListNode<CardRaw> node, string tag = "")
		{
			if( node != null ) {
				ProvideControl.OpenCardSheet(info, node, (isEquip) => {
					if( isEquip ) {
						CardRaw raw = node.Value;
						ProvideControl.CardAutoEquip(raw.CardItems, delegate() {
							ProvideControl.OpenEventCardSheet(provide, info, node.Next, tag);
						});
					} else {
						ProvideControl.OpenEventCardSheet(provide, info, node.Next, tag);
					}
				});
			} else {
				ProvideControl.OpenCard(provide, info, tag, CARD_TYPE.None);
			}
		}
		/// <summary>
		/// Picks at most one card per artist from the received cards and equips only those that
		/// InventoryControl.IsBetterCard accepts. The callback always runs exactly once, either
		/// straight away when nothing qualifies or after the equip request completes.
		/// </summary>
		private static void CardAutoEquip(InventoryControl.CardItem[] cardItems, System.Action callback) 
		{
			// 맴버별로 제일 좋은 카드만 선택하면서 이전에 비슷한 카드가 있는지 체크
			FastArray<InventoryControl.CardItem> curMembers = new FastArray<InventoryControl.CardItem>(cardItems.Length);
			
			// Linear search over the kept cards by ArtistCode; for a small pack this is a handful
			// of comparisons.
			for(int i=0; i<cardItems.Length; i++) {
				InventoryControl.CardItem cardItem = cardItems[i];
				InventoryControl.CardItem existItem = null;
				for(int j=0; j<curMembers.Count; j++) {
					if( curMembers[j].Card.ArtistCode == cardItem.Card.ArtistCode ) {
						existItem = curMembers[j];
						break;
					}
				}
				
				if( existItem == null ) {
					curMembers.Add(cardItem);
				} else if( existItem.StatSummary < cardItem.StatSummary )	 {
					curMembers.Remove(existItem);
					curMembers.Add(cardItem);
				}
			}
			
			// 기존 맴버보다 좋은 카드만 장착
			List<InventoryControl.CardItem> members = new List<InventoryControl.CardItem>();
			for(int i=0; i<curMembers.Count; i++) {
				InventoryControl.CardItem newMember = curMembers[i];
				if( InventoryControl.IsBetterCard(newMember) ) {
					members.Add(newMember);
				}
			}
			if( 0 < members.Count ) {
				LoadingIndicator.Active();
				// The equip result is not checked; the chain continues the same way whether or not
				// equipping worked.
				InventoryControl.MulitEquip(members.ToArray(), delegate(InventoryControl.MULTI_EQUIP_RESULT result) {
					LoadingIndicator.Complete();
					
					if( callback != null ) {
						callback();
					}
				});
			} else {
				if( callback != null ) {
					callback();
				}
			}
		}
		
		/// <summary>
		/// Displays provide.Cash but credits nothing; the entry is removed from the queue whichever
		/// button closes the popup.
		/// </summary>
		private static void OpenUnlock(Provide provide, Params info, string tag = "clearReward")
		{
			RewardPopup.Params params2 = new RewardPopup.Params();
			params2.icon = info.icon;
			params2.title = info.title;
			params2.btnOkText = info.btnOkText;
			params2.bgColor = info.bgColor;
			params2.reward = info.type;
			params2.cash = provide.Cash;
			Popup.Open("Popup_Reward", params2, delegate(Popup pop, Popup.Result btn) {
				ProvideControl.ViewList.RemoveFirst();
				ProvideControl.OpenPopup(tag);
			});
		}
		/// <summary>
		/// Cash is credited to UserControl.Diamond only inside the close handler. A total of zero
		/// or less skips the popup and goes straight to the next entry.
		/// </summary>
		private static void OpenCash(Provide provide, Params info, string tag = "")
		{
			if( 0 < provide.Cash ) {
				RewardPopup.Params params2 = new RewardPopup.Params();
				params2.icon = info.icon;
				params2.title = info.title;
				params2.btnOkText = info.btnOkText;
				params2.bgColor = info.bgColor;
				params2.reward = info.type;
				params2.cash = provide.Cash;
				Popup.Open("Popup_Reward", params2, delegate(Popup pop, Popup.Result btn) {
					UserControl.Diamond += provide.Cash;
					ProvideControl.ViewList.RemoveFirst();
					ProvideControl.OpenPopup(tag);
				});
			} else {
				ProvideControl.ViewList.RemoveFirst();
				ProvideControl.OpenPopup(tag);
			}
		}
		/// <summary>
		/// Gold is shown and credited only once the tutorial is completed; otherwise the entry is
		/// dropped without crediting. For example, with Gold 100, burning-time bonus 20 and level
		/// bonus 30, the state is BurningTime and 120 is credited, because the level bonus is
		/// ignored when a burning-time bonus exists.
		/// </summary>
		private static void OpenGold(Provide provide, Params info, string tag = "")
		{
			if( TutorialControl.IsCompleted ) {
				if( 0 < provide.Gold ) {
					RewardPopup.Params params2 = new RewardPopup.Params();
					params2.icon = info.icon;
					params2.title = info.title;
					params2.btnOkText = info.btnOkText;
					params2.bgColor = info.bgColor;
					params2.reward = info.type;
					
					int totalGold = provide.Gold;
					if( 0 < provide.BurningTimeBonusGold ) {
						params2.goldState = RewardPopup.GOLD_STATE.BurningTime;
						totalGold += provide.BurningTimeBonusGold;
					} else if( 0 < provide.LevelBonusGold ) {
						params2.goldState = RewardPopup.GOLD_STATE.Level;
						totalGold += provide.LevelBonusGold;
					} else {
						params2.goldState = RewardPopup.GOLD_STATE.None;
					}
					
					// The popup gets both the base gold and the credited total, so it can show how
					// the bonus was made up.
					params2.gold = provide.Gold;
					params2.totalGold = totalGold;
					
					params2.burningTimeHeader = LocaleControl.GetString(100703020); // BURNING TIME BONUS
					params2.level = UserControl.Level;
					params2.levelHeader = LocaleControl.GetString(100703017); // LEVEL
					params2.levelBonus = provide.LevelBonusGold;
					// Fixed header text rather than a locale string; the versus bonus is displayed
					// only and is not part of totalGold.
					params2.versusHeader = "MVP BONUS";
					params2.versusBonus = provide.VersusBonusGold;
					
					Popup.Open("Popup_Reward", params2, delegate(Popup pop, Popup.Result btn) {
						// Credits the computed totalGold, not provide.Gold, so the chosen bonus is
						// included.
						UserControl.RhythmPoint += totalGold;
						ProvideControl.ViewList.RemoveFirst();
						ProvideControl.OpenPopup(tag);
					});
				} else {
					ProvideControl.ViewList.RemoveFirst();
					ProvideControl.OpenPopup(tag);
				}
				
			} else {
				ProvideControl.ViewList.RemoveFirst();
				ProvideControl.OpenPopup(tag);
			}
		}
		/// <summary>
		/// Tickets are credited to UserControl.Headphone on close; a total of zero or less skips
		/// the popup.
		/// </summary>
		private static void OpenTicket(Provide provide, Params info, string tag = "")
		{
			if( 0 < provide.Ticket ) {
				RewardPopup.Params params2 = new RewardPopup.Params();
				params2.icon = info.icon;
				params2.title = info.title;
				params2.btnOkText = info.btnOkText;
				params2.bgColor = info.bgColor;
				params2.reward = info.type;
				params2.ticket = provide.Ticket;
				Popup.Open("Popup_Reward", params2, delegate(Popup pop, Popup.Result btn) {
					UserControl.Headphone += provide.Ticket;
					ProvideControl.ViewList.RemoveFirst();
					ProvideControl.OpenPopup(tag);
				});
			} else {
				ProvideControl.ViewList.RemoveFirst();
				ProvideControl.OpenPopup(tag);
			}
		}
		/// <summary>
		/// Uses the plain notice popup, not the reward popup. The queued message is a format string
		/// whose {0} receives the count; for example, "You got {0}" with 2 becomes "You got 2". An
		/// empty message leaves the popup without one.
		/// </summary>
		private static void OpenNicknameChanger(Provide provide, Params info, string tag = "") 
		{
			if( 0 < provide.NicknameChanger ) {
				Popup.Params params2 = new Popup.Params();
				params2.icon = info.icon;
				params2.title = info.title;
				params2.btnOkText = info.btnOkText;
				params2.bgColor = info.bgColor;
				if( !String.IsNullOrEmpty(info.message) ) {
					params2.message = String.Format(info.message, provide.NicknameChanger);
				}
				Popup.Open("Popup_Notice_1Btn", params2, delegate(Popup pop, Popup.Result btn) {
					UserControl.NicknameChanger += provide.NicknameChanger;
					ProvideControl.ViewList.RemoveFirst();
					ProvideControl.OpenPopup(tag);
				});
			} else {
				ProvideControl.ViewList.RemoveFirst();
				ProvideControl.OpenPopup(tag);
			}
		}
		#endregion
	}
}
