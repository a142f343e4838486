/*
 * Runs a tabbed shop popup with six product tabs, each filling its rows from the matching store
 * control's display list. OnBuild labels the tabs, opens the requested tab through SetState, and
 * crossfades from the background music that was playing to the shop track; OnClose reverses that
 * crossfade using the tracks saved in PrevBgms. SetState and SetItems fill the selected tab's rows
 * and resize the scroll background, while Update keeps the recommended tab's countdowns current.
 * Each buy handler hides the shop, preloads the product image, opens a confirmation popup, runs
 * the store purchase and passes the result to DoBuyResult or DoBuyIAPResult, which re-render and
 * show the shop again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.popup
{
	public class ShopPopup : Popup
	{
		/// <summary>
		/// Open arguments; type picks the tab that OnBuild selects first.
		/// </summary>
		public new class Params : Popup.Params
		{
			public TYPE type;
			
			public POPTYPE place;
		}
		
		/// <summary>
		/// Values double as indexes into Menus in OnBuild, SelectedMenu and OnMenu, so this order
		/// must match the order of the Menus list and the numeric names of the tab buttons.
		/// </summary>
		public enum TYPE
		{
			Recommend,
			Cash,
			Gold,
			Ticket,
			CardPack,
			InvenExpand
		}
		
		public enum POPTYPE
		{
			Normal,
			PurchaseInduction
		}
		
		/// <summary>
		/// One tab: Box and ItemBase are shown only while the tab is selected, Icon and Text are
		/// recoloured to mark selection, and Items are the pre-placed row objects filled in list
		/// order against a store's display list.
		/// </summary>
		[Serializable]
		public class Menu
		{
			public UICache Base;
			public UICache Box;
			public UICache Icon;
			public UILabel Text;
			public UICache ItemBase;
			public List<ShopItemObject> Items;
		}
		
		public UICache BtnSupportBase;
		/// <summary>
		/// Indexed by (int)TYPE, so it needs one entry per TYPE value, six in all, in enum order.
		/// </summary>
		public List<Menu> Menus;
		/// <summary>
		/// Hidden by every SetItems call and shown again only when the Recommend tab has no entries
		/// to list.
		/// </summary>
		public UILabel ItemEmptyText;
		
		private TYPE Type;
		private int SelectedIndex;
		
		// ポップアップが開く直前に再生していたBGM
		private FastArray<MiniAudioCS> PrevBgms = new FastArray<MiniAudioCS>(4);
		
		
		/// <summary>
		/// Derived from Type alone, so it follows whichever tab SetState last selected.
		/// </summary>
		private Menu SelectedMenu
		{
			get
			{
				return this.Menus[(int)this.Type];
			}
		}
		
		/// <summary>
		/// Fixed top padding and, below it, fixed bottom padding that ResetScaleBg adds around the
		/// rows when sizing the background.
		/// </summary>
		private float bgStartY = 209f;
		private float bgEndHeidht = 16f;
		
		/// <summary>
		/// Starts hidden; the popup is shown later through the base Popup flow.
		/// </summary>
		protected override void OnStart()
		{
			this.transform.HideTransform();
		}
		
		protected override void OnBuild()
		{
			Params param = (Params)ParamBuffer;
			
			// Tab labels are assigned by index, so index 0 is the Recommend tab and index 5 the
			// InvenExpand tab, matching TYPE.
			this.Menus[0].Text.text = LocaleControl.GetString(CommandType.CMDGET_STRING_62503_009);
			this.Menus[1].Text.text = LocaleControl.GetString(CommandType.CMDGET_STRING_62503_001);
			this.Menus[2].Text.text = LocaleControl.GetString(CommandType.CMDGET_STRING_62503_002);
			this.Menus[3].Text.text = LocaleControl.GetString(CommandType.CMDGET_STRING_62503_003);
			this.Menus[4].Text.text = LocaleControl.GetString(CommandType.CMDGET_STRING_62503_004);
			this.Menus[5].Text.text = LocaleControl.GetString(CommandType.CMDGET_STRING_62503_005);
			
			// Selecting the tab fills its rows before the music change starts.
			SetState(param.type);
			
			// ショップのBGM
			Generation++;
			// Generation was bumped just before, so any fade coroutine still running from an
			// earlier open or close stops at its next check instead of changing volumes alongside
			// the new fades.
			MiniAudioCS bgm = BgmPlayer.Play(AssetControl.BGM_SHOP, true, 0, true, true);
			
			// These lists are static and the fade coroutines walk the same list objects, so
			// clearing them here also empties what an older, now superseded coroutine was holding.
			PrevBgmsFO.Clear();
			PrevBgmsFI.Clear();
			
			// Every track in BgmPlayer other than the shop track is remembered in PrevBgms for
			// OnClose and queued for fading out.
			for (int i = 0, max = BgmPlayer.Count; i < max; i++)
			{
				MiniAudioCS prevBgm = BgmPlayer.GetAt(i);
				
				if (prevBgm == bgm) continue;
				
				PrevBgms.Add(prevBgm);
				PrevBgmsFO.AddLast(prevBgm);
			}
			
			if (0 < PrevBgmsFO.Count)
			{
				// isAutoClose is false, so earlier tracks are left open at zero volume and OnClose
				// can fade them back in. At 0.0334 per frame a track at full volume reaches zero
				// on the 30th frame; after 29 steps about 0.031 is left.
				CoroutineTaskManager.AddTask( FadeOutAudio(PrevBgmsFO, 0.0334f, false, Generation) );
			}
			
			PrevBgmsFI.AddLast(bgm);
			
			// The shop track is faded in even when there was nothing to fade out.
			CoroutineTaskManager.AddTask( FadeInAudio(PrevBgmsFI, 0.0334f, Generation) );
		}
		
		private void Update()
		{
			// Runs every frame, but only does work while the Recommend tab is selected.
			if (Type == TYPE.Recommend)
			{
				// A pending change to the recommended list takes priority; the rows are rebuilt
				// and no countdown is drawn this frame.
				if (RecommendStoreControl.IsUpdateDisplayList())
				{
					RecommendStoreControl.UpdateDisplayList();
					SetCurrentState();
				}
				else
				{
					DateTime now = TimeControl.CurrentTime;
					
					List<ShopItemObject> items = SelectedMenu.Items;
					
					for (int i = 0; i < items.Count; i++)
					{
						// The cast requires every row object of the Recommend menu to be a
						// RecommendShopItemObject.
						RecommendShopItemObject obj = (RecommendShopItemObject)items[i];
						
						// Rows beyond the display list are hidden by SetItems, so they get no
						// countdown.
						if (i < RecommendStoreControl.DisplayList.Count)
						{
							RecommendStoreControl.Data recommend = RecommendStoreControl.DisplayList[i];
							
							if (recommend != null && recommend.Type == RecommendStoreControl.TYPE.TIME_LIMIT)
							{
								TimeSpan span = recommend.DisplayTerm.EndAt - now;
								
								string text = string.Empty;
								
								// The largest unit picks the format: 1 day 3 hours left passes 1
								// and 3 to the day format, 2 hours 5 minutes passes 2 and 5, and
								// 45 minutes 10 seconds passes 45 and 10.
								if (span.TotalDays >= 1)
								{
									text = string.Format(LocaleControl.GetString(CommandType.CMDGET_STRING_62503_015), span.Days, span.Hours);
								}
								else if (span.TotalHours >= 1)
								{
									text = string.Format(LocaleControl.GetString(CommandType.CMDGET_STRING_62503_016), span.Hours, span.Minutes);
								}
								else
								{
									text = string.Format(LocaleControl.GetString(CommandType.CMDGET_STRING_62503_017), span.Minutes, span.Seconds);
								}
								
								obj.RefreshRemainingTime(text);
								
								// Once the end time has passed, the span is zero or negative, so
								// it falls into the minutes and seconds branch; the list is then
								// refreshed and the rows rebuilt so the expired offer is dropped
								// or replaced.
								if (span.TotalSeconds <= 0)
								{
									RecommendStoreControl.UpdateDisplayList();
									SetCurrentState();
								}
							}
						}
					}
				}
			}
		}
		
		protected override void OnClose()
		{
			// ショップを閉じる時にBGMを戻す
			Generation++;
			
			PrevBgmsFO.Clear();
			
			int idx;
			
			// FindIndex returns -1 when the shop track is no longer in the player, and then there
			// is nothing to fade out.
			if ((idx = BgmPlayer.FindIndex(AssetControl.BGM_SHOP)) != -1)
			{
				PrevBgmsFO.AddLast( BgmPlayer.GetAt(idx) );
				// isAutoClose is true here, so the shop track is closed once it reaches zero
				// volume.
				CoroutineTaskManager.AddTask( FadeOutAudio(PrevBgmsFO, 0.0334f, true, Generation) );
			}
			
			PrevBgmsFI.Clear();
			
			// The tracks that OnBuild silenced are copied into the fade-in list so they come back
			// up.
			for (int i = 0, max = PrevBgms.Count; i < max; i++)
			{
				PrevBgmsFI.AddLast(PrevBgms[i]);
			}
			
			if (0 < PrevBgmsFI.Count)
			{
				CoroutineTaskManager.AddTask( FadeInAudio(PrevBgmsFI, 0.0334f, Generation) );
			}
			
			// Cleared so that a later OnBuild on this instance records only the tracks playing at
			// that time.
			PrevBgms.Clear();
		}
		
		
		/// <summary>
		/// Shared by all instances; each fade coroutine keeps the value from when it was created
		/// and exits as soon as the counter has moved on.
		/// </summary>
		private static int Generation = 0;
		
		/// <summary>
		/// Shared working lists for the fade-out and fade-in coroutines, cleared and refilled on
		/// each open and close.
		/// </summary>
		private static LinkedList<MiniAudioCS> PrevBgmsFO = new LinkedList<MiniAudioCS>();
		private static LinkedList<MiniAudioCS> PrevBgmsFI = new LinkedList<MiniAudioCS>();
		
		/// <summary>
		/// Lowers every listed track by speed once per frame, removing each track from the list
		/// when it reaches zero or can't be used, and ends when the list is empty or Generation has
		/// changed.
		/// </summary>
		private static IEnumerator FadeOutAudio(LinkedList<MiniAudioCS> audioList, float speed, bool isAutoClose, int gen)
		{
			// A task superseded before its first run exits without touching any volume.
			if (gen != Generation) yield break;
			
			WaitForEndOfFrame wfef = new WaitForEndOfFrame();
			
			while (0 < audioList.Count)
			{
				LinkedListNode<MiniAudioCS> node = audioList.First;
				
				while (node != null)
				{
					MiniAudioCS audio = node.Value;
					
					// Only non-null entries for which mina_is_valid returns 0 are faded; any other
					// entry falls through and is removed at once.
					if (audio != null && MiniAudioCS.mina_is_valid(audio.Handle, audio.UniqueKey) == 0)
					{
						float vol = MiniAudioCS.GetVolume(audio.Handle);
						
						// Clamp01 keeps the value in 0 to 1, so the last step lands exactly on 0
						// and ends the fade.
						vol = Mathf.Clamp01(vol - speed);
						
						MiniAudioCS.SetVolume(audio.Handle, vol);
						
						// Tracks still audible stay in the list for the next frame.
						if (0 < vol)
						{
							node = node.Next;
							
							continue;
						}
						else
						{
							if (isAutoClose)
							{
								audio.Close();
							}
						}
					}
					
					// The next node is taken before Remove, because a removed node no longer links
					// to its neighbours.
					LinkedListNode<MiniAudioCS> nodeTemp = node;
					
					node = node.Next;
					
					audioList.Remove(nodeTemp);
				}
				
				// One volume step per rendered frame; the Generation check after the wait lets a
				// newer open or close cancel this fade.
				yield return wfef;
				
				if (gen != Generation) yield break;
			}
		}
		
		/// <summary>
		/// Same per-frame walk as FadeOutAudio but raises volume toward 1, and never closes a
		/// track; tracks leave the list at full volume or when they can't be used.
		/// </summary>
		private static IEnumerator FadeInAudio(LinkedList<MiniAudioCS> audioList, float speed, int gen)
		{
			if (gen != Generation) yield break;
			
			WaitForEndOfFrame wfef = new WaitForEndOfFrame();
			
			while (0 < audioList.Count)
			{
				LinkedListNode<MiniAudioCS> node = audioList.First;
				
				while (node != null)
				{
					MiniAudioCS audio = node.Value;
					
					if (audio != null && MiniAudioCS.mina_is_valid(audio.Handle, audio.UniqueKey) == 0)
					{
						float vol = MiniAudioCS.GetVolume(audio.Handle);
						
						vol = Mathf.Clamp01(vol + speed);
						
						MiniAudioCS.SetVolume(audio.Handle, vol);
						
						// Tracks below full volume stay in the list for another step.
						if (1 > vol)
						{
							node = node.Next;
							
							continue;
						}
					}
					
					LinkedListNode<MiniAudioCS> nodeTemp = node;
					
					node = node.Next;
					
					audioList.Remove(nodeTemp);
				}
				
				yield return wfef;
				
				if (gen != Generation) yield break;
			}
		}
		
		
		/// <summary>
		/// Re-fills the rows of the tab that is already selected without touching the tab
		/// highlighting.
		/// </summary>
		public void SetCurrentState()
		{
			SetItems(Type, SelectedMenu.Items);
		}
		
		
		/// <summary>
		/// Switches tabs: the selected menu's box and rows are shown with black icon and text,
		/// every other menu is hidden and drawn white, and only the selected menu's rows are
		/// filled.
		/// </summary>
		private void SetState(TYPE type)
		{
			Type = type;
			SelectedIndex = -1;
			
			foreach (Menu menu in Menus)
			{
				if (SelectedMenu == menu)
				{
					menu.Box.gameObject.SetActive(true);
					menu.ItemBase.gameObject.SetActive(true);
					
					menu.Icon.sprite.color = Color.black;
					menu.Text.color = Color.black;
					
					SetItems(type, menu.Items);
				}
				else
				{
					menu.Box.gameObject.SetActive(false);
					menu.ItemBase.gameObject.SetActive(false);
					
					menu.Icon.sprite.color = Color.white;
					menu.Text.color = Color.white;
				}
			}
		}
		
		/// <summary>
		/// Hides every row, lets the tab's Refresh method show and fill the rows that have data,
		/// then sizes the background to the last row shown.
		/// </summary>
		private void SetItems(TYPE type, List<ShopItemObject> shopItems)
		{
			ItemEmptyText.gameObject.SetActive(false);
			
			// Only the Recommend tab shows a message when its list is empty; the other tabs just
			// show no rows.
			if (type == TYPE.Recommend && RecommendStoreControl.DisplayList.Count <= 0)
			{
				ItemEmptyText.gameObject.SetActive(true);
				
				ItemEmptyText.text = LocaleControl.GetString(CommandType.CMDGET_STRING_62503_014);
			}
			
			// Passed by reference to each Refresh method and overwritten by every visible row, so
			// after the loop they hold the position and height of the last row shown. If no row is
			// shown, both stay 0.
			float posY = 0f;
			float itemHeight = 0f;
			
			DateTime now = TimeControl.CurrentTime;
			
			for (int i = 0; i < shopItems.Count; i++)
			{
				ShopItemObject shopItem = shopItems[i];
				
				// Hidden first, so rows past the end of the data list stay hidden.
				shopItem.IsVisible = false;
				
				switch (type)
				{
					case TYPE.Recommend:
						RefreshRecommend(shopItem, i, ref posY, ref itemHeight);
						break;
					case TYPE.Cash:
						RefreshCash(shopItem, i, ref posY, ref itemHeight, now);
						break;
					case TYPE.Gold:
						RefreshGold(shopItem, i, ref posY, ref itemHeight);
						break;
					case TYPE.Ticket:
						RefreshTicket(shopItem, i, ref posY, ref itemHeight);
						break;
					case TYPE.CardPack:
						RefreshCardpack(shopItem, i, ref posY, ref itemHeight);
						break;
					case TYPE.InvenExpand:
						RefreshInvenExpand(shopItem, i, ref posY, ref itemHeight);
						break;
				}
			}
			
			// Uses the last visible row to fit the scroll background to the content.
			ResetScaleBg(posY, itemHeight);
		}
		
		
		/// <summary>
		/// Fills one recommended row when index is inside the display list; a null entry in the
		/// list still occupies the row but shows the empty time-limit text instead of a product.
		/// </summary>
		private void RefreshRecommend(ShopItemObject shopItem, int index, ref float posY, ref float itemHeight)
		{
			RecommendShopItemObject.Params param = new RecommendShopItemObject.Params();
			
			if (index < RecommendStoreControl.DisplayList.Count)
			{
				// Position and height come from the scene layout of the row, not from the data.
				posY = shopItem.transform.parent.localPosition.y;
				itemHeight = shopItem.Box.transform.localScale.y;
				
				RecommendStoreControl.Data recommend = RecommendStoreControl.DisplayList[index];
				
				if (recommend != null)
				{
					// 購入状況（残数）の取得
					long count = StoreControl.FindCount(recommend.Code);
					
					// 画像ファイルのパスの作成と設定
					param.itemPath = recommend.ProductImageDownloadPath;
					
					// 購入金額の設定
					param.price = recommend.Price.ToCommaSeparatedString();
					param.priceSymbol = string.Empty;
					
					// 残り販売数
					if (0 < recommend.BuyCount)
					{
						// Shows remaining and total purchases: with BuyCount 3 and 1 bought, the
						// format gets 2 and 3. A BuyCount of 0 means no count is shown.
						param.isCount = true;
						param.count   = string.Format(LocaleControl.GetString(CommandType.CMDGET_STRING_60403_007), (recommend.BuyCount - count), recommend.BuyCount);
					}
					
					// タイム制限商品かどうか
					switch (recommend.Type)
					{
						//タイム制限商品
						case RecommendStoreControl.TYPE.TIME_LIMIT:
							param.isTimeLimit     = true;
							param.timeLimitHeader = LocaleControl.GetString(CommandType.CMDGET_STRING_62503_010);
							break;
					}
					
					// ソールドアウト
					if (0 < recommend.BuyCount && count >= recommend.BuyCount)
					{
						// With BuyCount 3 the row becomes sold out once the count reaches 3; a
						// BuyCount of 0 is never sold out.
						param.isSoldout = true;
					}
				}
				else
				{
					// Placeholder text for a display slot that has no offer.
					param.isTimeLimitEmpty = true;
					param.timeLimitEmpty   = LocaleControl.GetString(CommandType.CMDGET_STRING_62503_012);
				}
				
				// 表示する
				shopItem.IsVisible = true;
				
				// 表示更新する
				shopItem.Refresh(param);
			}
		}
		
		/// <summary>
		/// Fills a cash product row; during a purchase event, the first event that is valid at time
		/// supplies the image if its path is not empty.
		/// </summary>
		private void RefreshCash(ShopItemObject shopItem, int index, ref float posY, ref float itemHeight, DateTime time)
		{
			ShopItemObject.Params param = new ShopItemObject.Params();
			
			if (index < DiamondStoreControl.DisplayList.Count)
			{
				posY = shopItem.transform.parent.localPosition.y;
				itemHeight = shopItem.Box.transform.localScale.y;
				
				DiamondStoreControl.Data product = DiamondStoreControl.DisplayList[index];
				
				// 画像ファイルのパスの作成と設定
				param.itemPath = product.ProductImageDownloadPath;
				
				// 初回購入チェック
				param.isFirstPurchase = product.IsEvent(time);
				// The events are only searched when IsEvent reports an event for this time.
				if (param.isFirstPurchase)
				{
					CashPurchaseEventDataControl.Data[] events = product.Events;
					
					if (events != null)
					{
						for (int j = 0, max2 = events.Length; j < max2; j++)
						{
							if (events[j].IsValid(time))
							{
								WWWFile.DownloadPath downloadPath = events[j].ProductImageDownloadPath;
								
								if (!string.IsNullOrEmpty(downloadPath.ToString()))
								{
									param.itemPath = downloadPath;
								}
								
								// The search stops at the first valid event even if its path was
								// empty, so the product's own image stays in that case.
								break;
							}
						}
					}
				}
				
				// 購入金額の設定
				StoreControl.GetLocalizedPriceString(ref product, out param.priceSymbol, out param.price);
				
				// 表示する
				shopItem.IsVisible = true;
				
				// 表示更新する
				shopItem.Refresh(param);
			}
		}
		
		/// <summary>
		/// Fills a gold product row with a plain comma-separated price and the product's
		/// first-purchase flag.
		/// </summary>
		private void RefreshGold(ShopItemObject shopItem, int index, ref float posY, ref float itemHeight)
		{
			ShopItemObject.Params param = new ShopItemObject.Params();
			
			if (index < RhythmPointStoreControl.DisplayList.Count)
			{
				posY = shopItem.transform.parent.localPosition.y;
				itemHeight = shopItem.Box.transform.localScale.y;
				
				RhythmPointStoreControl.Data data = RhythmPointStoreControl.DisplayList[index];
				
				// 画像ファイルのパスの作成と設定
				param.itemPath = data.ProductImageDownloadPath;
				
				// 購入金額の設定
				param.price = data.Price.ToCommaSeparatedString();
				param.priceSymbol = string.Empty;
				
				// 初回購入チェック
				param.isFirstPurchase = data.IsFirstPurchase;
				
				// 表示する
				shopItem.IsVisible = true;
				
				// 表示更新する
				shopItem.Refresh(param);
			}
		}
		
		/// <summary>
		/// Fills a ticket row the same way as gold, but never marks a first purchase.
		/// </summary>
		private void RefreshTicket(ShopItemObject shopItem, int index, ref float posY, ref float itemHeight)
		{
			ShopItemObject.Params param = new ShopItemObject.Params();
			
			if (index < HeadphoneStoreControl.DisplayList.Count)
			{
				posY = shopItem.transform.parent.localPosition.y;
				itemHeight = shopItem.Box.transform.localScale.y;
				
				HeadphoneStoreControl.Data data = HeadphoneStoreControl.DisplayList[index];
				
				// 画像ファイルのパスの作成と設定
				param.itemPath = data.ProductImageDownloadPath;
				
				// 購入金額の設定
				param.price = data.Price.ToCommaSeparatedString();
				param.priceSymbol = string.Empty;
				
				// 初回購入なし
				param.isFirstPurchase = false;
				
				// 表示する
				shopItem.IsVisible = true;
				
				// 表示更新する
				shopItem.Refresh(param);
			}
		}
		
		/// <summary>
		/// Fills a card pack row; the payment category chooses between the normal and reflection
		/// looks.
		/// </summary>
		private void RefreshCardpack(ShopItemObject shopItem, int index, ref float posY, ref float itemHeight)
		{
			CardShopItemObject.Params param = new CardShopItemObject.Params();
			
			if (index < CardStoreControl.DisplayList.Count)
			{
				posY = shopItem.transform.parent.localPosition.y;
				itemHeight = shopItem.Box.transform.localScale.y;
				
				CardStoreControl.Data data = CardStoreControl.DisplayList[index];
				
				// 画像ファイルのパスの作成と設定
				param.itemPath = data.ProductImageDownloadPath;
				
				// 購入金額の設定
				param.price = data.Price.ToCommaSeparatedString();
				param.priceSymbol = string.Empty;
				
				// 初回購入なし
				param.isFirstPurchase = false;
				
				// Any other category leaves both flags at their defaults.
				switch (data.PaymentType)
				{
					case ItemCategory.CARD_PACK_NORMAL:
						param.isNormal = true;
						param.isReflection = false;
						break;
					case ItemCategory.CARD_PACK_PREMIUM:
						param.isNormal = false;
						param.isReflection = true;
						break;
				}
				
				// パックのインデックスを設定
				param.packIndex = (int)data.Index;
				
				// 表示する
				shopItem.IsVisible = true;
				
				// 表示更新する
				shopItem.Refresh(param);
			}
		}
		
		/// <summary>
		/// Fills inventory expansion rows; every visible row shows the same next expansion step,
		/// chosen by how many expansions the user has bought.
		/// </summary>
		private void RefreshInvenExpand(ShopItemObject shopItem, int index, ref float posY, ref float itemHeight)
		{
			PriceShopItemObject.Params param = new PriceShopItemObject.Params();
			
			// The row count comes from DisplayCount, not from a list, because the data shown
			// doesn't depend on index.
			if (index < CardInvenExpandStoreControl.DisplayCount)
			{
				posY = shopItem.transform.parent.localPosition.y;
				itemHeight = shopItem.Box.transform.localScale.y;
				
				// Looks up the step for the user's current expansion count; null is treated as
				// having reached the last step.
				CardInvenExpandStoreControl.Data data = CardInvenExpandStoreControl.Find( UserControl.CardInvenExpandCount );
				
				if (data != null)
				{
					// 画像ファイルのパスの作成と設定
					param.itemPath = data.ProductImageDownloadPath;
					
					// 購入金額の設定
					param.isPriceMax = false;
					param.price = data.Price.ToCommaSeparatedString();
				}
				else
				{
					// At the last step, the first entry's image is shown with the max price text
					// instead of a price.
					param.itemPath = CardInvenExpandStoreControl.First.ProductImageDownloadPath;
					
					// 最大金額の設定
					param.isPriceMax = true;
					param.priceMax = LocaleControl.GetString(CommandType.CMDGET_STRING_60103_001);
				}
				
				param.priceSymbol = string.Empty;
				
				// 表示する
				shopItem.IsVisible = true;
				
				// 表示更新する
				shopItem.Refresh(param);
			}
		}
		
		/// <summary>
		/// Sizes the background and the draggable area from the last visible row, with a minimum
		/// height of 590, then resets the scroll panel's start position.
		/// </summary>
		private void ResetScaleBg(float posY, float itemHeight)
		{
			// Rows sit at negative local Y below the first, so the offset is made positive to get
			// a distance.
			if (posY < 0)
			{
				posY *= -1f;
			}
			
			Vector3 scale1 = Bg.transform.localScale;
			Vector3 scale2 = DraggableArea.transform.localScale;
			
			// For a last row at y = -400 with height 120: 209 + 400 + 120 + 16 = 745. For y = -100
			// and height 100 the sum is 425, which is raised to 590; with no visible rows it is
			// 225, also raised to 590.
			float height = bgStartY + posY + itemHeight + bgEndHeidht;
			height = height < 590f ? 590f : height;
			
			scale1.y = height;
			// The draggable area is always 50 taller than the background, so 745 gives 795 and 590
			// gives 640.
			scale2.y = scale1.y + 50f;
			
			Bg.transform.localScale = scale1;
			DraggableArea.transform.localScale = scale2;
			
			DraggablePanel.ResetFirstPosition();
		}
		
		
		/// <summary>
		/// Tab button handler; the button's GameObject name is the tab index.
		/// </summary>
		private void OnMenu(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			// int.Parse throws if the name is not numeric, so tab buttons must be named 0 to 5 in
			// TYPE order.
			int index = int.Parse(go.name);
			
			SetState((TYPE)index);
		}
		
		/// <summary>
		/// Buy flow for a recommended offer; the row button's name gives the index into the
		/// recommended display list.
		/// </summary>
		private void OnBuyRecommend(GameObject go)
		{
			int index = int.Parse(go.name);
			
			// The list may have changed since the row was drawn, so stale indexes and null slots
			// are ignored.
			if (RecommendStoreControl.DisplayList.Count <= index) return;
			
			RecommendStoreControl.Data data = RecommendStoreControl.DisplayList[index];
			
			if (data == null) return;
			
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			List<WWWFile.DownloadPath> downloadPaths = new List<WWWFile.DownloadPath>();
			
			AssetControl.AddPathSafe(downloadPaths, data.ProductImageDownloadPath);
			
			// The shop stays hidden until the confirmation is cancelled or the result popups
			// finish.
			Hide();
			
			LoadingIndicator.Active();
			
			// The confirmation popup opens only after the image has finished preloading.
			AssetControl.PreloadTexture(downloadPaths, () =>
			{
				LoadingIndicator.Complete();
				
				ShopBuyPopup.Params param = CreateParams(index, data.ProductSmallImageDownloadPath);
				
				param.price = data.Price.ToCommaSeparatedString();
				param.priceSymbol = string.Empty;
				
				// Lets the confirmation popup open the description: the shop is hidden, and after
				// the description is closed a tracking event is sent and the popup's callback
				// runs.
				param.descriptionCallback = delegate(Action callback)
				{
					SoundFx.Play(AssetControl.SOUND_SELECT);
					
					Hide();
					
					OpenRecommendDescriptionPopup(data.Description, delegate()
					{
						SYSALIXTapjoyControl.TrackEvent("Economy", "Recommend", "Shop", VersionControl.VersionString.ToString(), data.Code.ToString(), 1, null, 0, null, 0);
						
						if (callback != null)
						{
							callback();
						}
					});
				};
				
				// 購入ポップアップを開く
				Popup.Open(PopupType.Popup_Shop_Buy.ToString(), param, delegate(Popup pop, Popup.Result btn)
				{
					// On cancel the shop is shown again; on OK the purchase runs with the loading
					// indicator up.
					if (btn.isOk)
					{
						LoadingIndicator.Active();
						
						StoreControl.BuyRecommend(data, delegate(StoreControl.BUY_RESULT result, int responseCode, List<ProvideControl.Data> provideList)
						{
							LoadingIndicator.Complete();
							
							switch (result)
							{
								case StoreControl.BUY_RESULT.Ok:
									
									// 購入数をチェックするためにログを手元に保存しておく
									if (StoreControl.CountMap.ContainsKey(data.Code))
									{
										// The purchase is counted locally; a first success adds
										// the key at 0 and then increments it, so it stores 1.
										StoreControl.CountMap[data.Code]++;
									}
									else
									{
										StoreControl.CountMap.Add(data.Code, 0);
										
										StoreControl.CountMap[data.Code]++;
									}
									
									// The list is refreshed on success and failure alike, so
									// DoBuyResult re-renders against the current offers.
									RecommendStoreControl.UpdateDisplayList();
									
									DoBuyResult(StoreControl.BUY_RESULT.Ok, responseCode, provideList);
									break;
								default:
									
									RecommendStoreControl.UpdateDisplayList();
									
									DoBuyResult(result, responseCode, provideList);
									break;
							}
						});
					}
					else
					{
						Show();
					}
				});
			});
		}
		
		/// <summary>
		/// The description button sits two levels below the row object whose name holds the index.
		/// </summary>
		private void OnRecommendDescription(GameObject go)
		{
			int index = int.Parse(go.transform.parent.parent.name);
			
			if (RecommendStoreControl.DisplayList.Count <= index) return;
			
			RecommendStoreControl.Data data = RecommendStoreControl.DisplayList[index];
			
			// Offers without a description open nothing.
			if (data == null || string.IsNullOrEmpty(data.Description)) return;
			
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			Hide();
			
			OpenRecommendDescriptionPopup(data.Description, delegate()
			{
				Show();
			});
		}
		
		/// <summary>
		/// Opens a one-button notice and runs callback when it is closed with any button.
		/// </summary>
		private void OpenRecommendDescriptionPopup(string text, Action callback)
		{
			Popup.Params param = new Popup.Params();
			
			param.icon = LocaleControl.GetString(CommandType.CMDGET_STRING_63201_001);
			param.title = LocaleControl.GetString(CommandType.CMDGET_STRING_63202_001);
			// The description text is parsed as an int and used as a localization key, so it must
			// be numeric or int.Parse throws.
			param.message = LocaleControl.GetString(int.Parse(text));
			param.btnOkText = LocaleControl.GetString(CommandType.CMDGET_STRING_63204_001);
			
			Popup.Open(PopupType.Popup_Notice_1Btn.ToString(), param, delegate(Popup pop, Popup.Result btn)
			{
				if (callback != null)
				{
					callback();
				}
			});
		}
		
		/// <summary>
		/// Buy flow for a cash product, using the store's in-app purchase path and DoBuyIAPResult.
		/// </summary>
		private void OnBuyCash(GameObject go)
		{
			int index = int.Parse(go.name);
			
			if (DiamondStoreControl.DisplayList.Count <= index) return;
			
			DiamondStoreControl.Data data = DiamondStoreControl.DisplayList[index];
			
			if (data == null) return;
			
			// The time is taken when the button is tapped, so the event check uses that moment
			// even if preloading is slow.
			DateTime now = TimeControl.CurrentTime;
			
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			List<WWWFile.DownloadPath> downloadPaths = new List<WWWFile.DownloadPath>();
			
			AssetControl.AddPathSafe(downloadPaths, data.ProductImageDownloadPath);
			
			Hide();
			
			LoadingIndicator.Active();
			
			AssetControl.PreloadTexture(downloadPaths, () =>
			{
				LoadingIndicator.Complete();
				
				ShopBuyPopup.Params param = CreateParams(index, data.ProductImageDownloadPath);
				
				// 初回購入チェック
				param.isFirstPurchase = data.IsEvent(now);
				
				if (param.isFirstPurchase)
				{
					CashPurchaseEventDataControl.Data[] events = data.Events;
					
					if (events != null)
					{
						for (int j = 0, max2 = events.Length; j < max2; j++)
						{
							if (events[j].IsValid(now))
							{
								WWWFile.DownloadPath downloadPath = events[j].ProductImageDownloadPath;
								
								if (!string.IsNullOrEmpty(downloadPath.ToString()))
								{
									param.itemPath = downloadPath;
								}
								
								break;
							}
						}
					}
				}
				
				// 購入金額の設定
				StoreControl.GetLocalizedPriceString(ref data, out param.priceSymbol, out param.price);
				
				// 購入ポップアップを開く
				Popup.Open(PopupType.Popup_Shop_Buy.ToString(), param, delegate(Popup pop, Popup.Result btn)
				{
					if (btn.isOk)
					{
						LoadingIndicator.Active();
			
						StoreControl.BuyDiamond(data, delegate(StoreControl.IAP_RESULT result, int responseCode, List<ProvideControl.Data> provideList, short[] events)
						{
							LoadingIndicator.Complete();
							
							switch (result)
							{
								case StoreControl.IAP_RESULT.Ok:
									// Only a successful purchase records the events and sends the
									// purchase and tracking events; DoBuyIAPResult runs for every
									// result.
									data.OnPurchase(events);
									SYSALIXTapjoyControl.TrackPurchase(data.Sku, "USD", data.Price, null);
									SYSALIXTapjoyControl.TrackEvent("Economy", "Diamond", "Shop", "Buy", "Quantity", data.Quantity + data.BonusQuantity, "-" + data.Price.ToString(), 0, null, 0);
									break;
							}
							
							DoBuyIAPResult(result, responseCode, provideList);
						});
					}
					else
					{
						Show();
						
						// Cancelling also re-renders, so event state that changed while the popup
						// was open is shown.
						SetCurrentState();
					}
				 });
			});
		}
		
		/// <summary>
		/// Buy flow for a gold product; the price is shown without a currency symbol.
		/// </summary>
		private void OnBuyGold(GameObject go)
		{
			int index = int.Parse(go.name);
			
			if (RhythmPointStoreControl.DisplayList.Count <= index) return;
			
			RhythmPointStoreControl.Data data = RhythmPointStoreControl.DisplayList[index];
			
			if (data == null) return;
			
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			List<WWWFile.DownloadPath> downloadPaths = new List<WWWFile.DownloadPath>();
			
			AssetControl.AddPathSafe(downloadPaths, data.ProductImageDownloadPath);
			
			Hide();
			
			LoadingIndicator.Active();
			
			AssetControl.PreloadTexture(downloadPaths, () =>
			{
				LoadingIndicator.Complete();
				
				ShopBuyPopup.Params param = CreateParams(index, data.ProductImageDownloadPath);
				
				// 購入状況
				param.isFirstPurchase = data.IsFirstPurchase;
				
				// 購入金額の設定
				param.price = data.Price.ToCommaSeparatedString();
				param.priceSymbol = string.Empty;
				
				// 購入ポップアップを開く
				Popup.Open(PopupType.Popup_Shop_Buy.ToString(), param, delegate(Popup pop, Popup.Result btn)
				{
					if (btn.isOk)
					{
						LoadingIndicator.Active();
						
						// Values are copied before the purchase so the tracking call uses what was
						// shown at the time of buying.
						short code = data.Code;
						int quantity = data.Quantity + data.BonusQuantity;
						int price = data.Price;
						
						StoreControl.BuyRhythmPoint(data, delegate(StoreControl.BUY_RESULT result, int responseCode, List<ProvideControl.Data> provideList)
						{
							LoadingIndicator.Complete();
							
							switch (result)
							{
								case StoreControl.BUY_RESULT.Ok:
									data.IsFirstPurchase = false;
									break;
							}
							
							// The tracking event is sent for every result, not only success.
							SYSALIXTapjoyControl.TrackEvent("Economy", "Rhythm Point", "Shop", "Buy", "Quantity", quantity, "Diamond", (long)(-price), code.ToString(), 1);
							DoBuyResult(result, responseCode, provideList);
						});
					}
					else
					{
						Show();
					}
				});
			});
		}
		
		/// <summary>
		/// Buy flow for a ticket product; it follows the gold flow with the headphone store.
		/// </summary>
		private void OnBuyTicket(GameObject go)
		{
			int index = int.Parse(go.name);
			
			if (HeadphoneStoreControl.DisplayList.Count <= index) return;
			
			HeadphoneStoreControl.Data data = HeadphoneStoreControl.DisplayList[index];
			
			if (data == null) return;
			
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			List<WWWFile.DownloadPath> downloadPaths = new List<WWWFile.DownloadPath>();
			
			AssetControl.AddPathSafe(downloadPaths, data.ProductImageDownloadPath);
			
			Hide();
			
			LoadingIndicator.Active();
			
			AssetControl.PreloadTexture(downloadPaths, () =>
			{
				LoadingIndicator.Complete();
				
				ShopBuyPopup.Params param = CreateParams(index, data.ProductImageDownloadPath);
				
				// 購入金額の設定
				param.price = data.Price.ToCommaSeparatedString();
				param.priceSymbol = string.Empty;
				
				// 購入ポップアップを開く
				Popup.Open(PopupType.Popup_Shop_Buy.ToString(), param, delegate(Popup pop, Popup.Result btn)
				{
					if (btn.isOk)
					{
						LoadingIndicator.Active();
						
						int code = data.Code;
						int quantity = data.Quantity + data.BonusQuantity;
						int price = data.Price;
						
						StoreControl.BuyHeadphone(data, delegate(StoreControl.BUY_RESULT result, int responseCode, List<ProvideControl.Data> provideList)
						{
							LoadingIndicator.Complete();
							
							switch (result)
							{
								case StoreControl.BUY_RESULT.Ok:
									data.IsFirstPurchase = false;
									break;
							}
							
							SYSALIXTapjoyControl.TrackEvent("Economy", "Headphone", "Shop", "Buy", "Quantity", quantity, "Diamond", (long)(-price), code.ToString(), 1);
							DoBuyResult(result, responseCode, provideList);
						});
					}
					else
					{
						Show();
					}
				});
			});
		}
		
		/// <summary>
		/// Buy flow for a card pack, checking inventory space before buying.
		/// </summary>
		private void OnBuyCardPack(GameObject go)
		{
			int index = int.Parse(go.name);
			
			if (CardStoreControl.DisplayList.Count <= index) return;
			
			CardStoreControl.Data data = CardStoreControl.DisplayList[index];
			
			if (data == null) return;
			
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			List<WWWFile.DownloadPath> downloadPaths = new List<WWWFile.DownloadPath>();
			
			AssetControl.AddPathSafe(downloadPaths, data.ProductImageDownloadPath);
			
			Hide();
			
			LoadingIndicator.Active();
			
			AssetControl.PreloadTexture(downloadPaths, () =>
			{
				LoadingIndicator.Complete();
				
				ShopBuyPopup.Params param = CreateParams(index, data.ProductImageDownloadPath);
				
				// 購入金額の設定
				param.price = data.Price.ToCommaSeparatedString();
				param.priceSymbol = string.Empty;
				
				param.isCardPack = true;
				// The popup's normal flag follows the payment category, while the reflection flag
				// is always set here.
				param.isNormal = (data.PaymentType == ItemCategory.CARD_PACK_NORMAL) ? true : false;
				param.isReflection = true;
				param.packIndex = data.Index;
				
				// 購入ポップアップを開く
				Popup.Open(PopupType.Popup_Shop_Buy.ToString(), param, delegate(Popup pop, Popup.Result btn)
				{
					if (btn.isOk)
					{
						// インベントリに空きがあるか
						int quantity = data.Quantity + data.BonusQuantity;
						// Blocks a purchase that would overflow the card inventory: with 100
						// slots, 95 cards held and a 10-card pack, 105 is over 100, so the failure
						// popup opens and then the expansion tab.
						if (UserControl.CardInvenMaxCount < InventoryControl.CardMap.Count + quantity)
						{
							ViewControl.OpenBuyFailedByInvenFullPopup(delegate()
							{
								Show();
								
								SetState(TYPE.InvenExpand);
							});
							
							return;
						}
						
						LoadingIndicator.Active();
						
						StoreControl.BuyCardPack(data, delegate(StoreControl.BUY_RESULT result, int responseCode, List<ProvideControl.Data> provideList)
						{
							LoadingIndicator.Complete();
							
							switch (result)
							{
								case StoreControl.BUY_RESULT.Ok:
									data.IsFirstPurchase = false;
									break;
							}
							
							SYSALIXTapjoyControl.TrackEvent("Economy", "Card", "Shop", "Buy", "Quantity", quantity, string.Empty, -data.Price, data.Code.ToString(), 1);
							// isCard is passed through to PlayPurchaseDonePopup for card
							// purchases.
							DoBuyResult(result, responseCode, provideList, true);
						});
					}
					else
					{
						Show();
					}
				});
			});
		}
		
		/// <summary>
		/// Buy flow for an inventory expansion; the row index is only used when building the popup
		/// params.
		/// </summary>
		private void OnBuyInvenExpand(GameObject go)
		{
			CardInvenExpandStoreControl.Data data;
			
			int index = int.Parse(go.name);
			bool isPriceMax = false;
			
			// 購入ずみの枠拡張数が最大か？
			if (UserControl.CardInvenExpandCount == (UserControl.MaxCardInvenExpandCount - UserControl.InitMaxCardInvenCount))
			{
				// For example, with a maximum of 300 and an initial 100, a count of exactly 200
				// selects the max-price case and the first entry.
				isPriceMax = true;
				
				data = CardInvenExpandStoreControl.First;
			}
			else
			{
				// Otherwise the step matching the current count is used; a missing step returns
				// early.
				data = CardInvenExpandStoreControl.Find( UserControl.CardInvenExpandCount );
			}
			
			if (data == null) return;
			
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			List<WWWFile.DownloadPath> downloadPaths = new List<WWWFile.DownloadPath>();
			
			AssetControl.AddPathSafe(downloadPaths, data.ProductSmallImageDownloadPath);
			
			Hide();
			
			LoadingIndicator.Active();
			
			AssetControl.PreloadTexture(downloadPaths, () =>
			{
				LoadingIndicator.Complete();
				
				ShopBuyPopup.Params param = CreateParams(index, data.ProductSmallImageDownloadPath);
				
				// 最大枠数拡張か？
				if (!isPriceMax)
				{
					param.isPriceMax = false;
					param.price = data.Price.ToCommaSeparatedString();
				}
				else
				{
					param.isPriceMax = true;
					param.price = LocaleControl.GetString(CommandType.CMDGET_STRING_60103_001);
				}
				
				param.priceSymbol = string.Empty;
				
				// 購入ポップアップを開く
				Popup.Open(PopupType.Popup_Shop_Buy.ToString(), param, delegate(Popup pop, Popup.Result btn)
				{
					if (btn.isOk)
					{
						// 拡張される上限かどうか
						int quantity = data.Quantity + data.BonusQuantity;
						// Refuses expansions past the cap: a current size of 290 with a quantity
						// of 20 gives 310, which is over a cap of 300.
						if (UserControl.MaxCardInvenExpandCount < UserControl.CardInvenMaxCount + quantity)
						{
							ViewControl.OpenBuyFailedByMaxCardInvenExpandPopup(delegate()
							{
								Show();
							});
							
							return;
						}
						
						// 現在所持お金が足りるかどうか
						if (data.PaymentType == ItemCategory.CARD_INVENTORY_EXPAND)
						{
							// The balance is checked only for this payment category; when it is
							// short, the shortage popup is followed by switching to the Cash tab.
							if (UserControl.Diamond < data.Price)
							{
								ViewControl.OpenCashShortagePopup(delegate()
								{
									Show();
									
									SetState(TYPE.Cash);
								});
								
								return;
							}
						}
						
						LoadingIndicator.Active();
			
						StoreControl.BuyCardInvenExpand(data, delegate(StoreControl.CARDINVEN_RESULT result)
						{
							LoadingIndicator.Complete();
							
							switch (result)
							{
								case StoreControl.CARDINVEN_RESULT.Ok:
									
									SYSALIXTapjoyControl.TrackEvent("Economy", "Inventory Expand", "Shop", "Buy", "Quantity", quantity, null, -data.Price, data.Code.ToString(), 1);
									// Rows are re-rendered directly, since RefreshForBuySucceed
									// does not re-render this tab.
									SetCurrentState();
									RefreshForBuySucceed();
									ViewControl.OpenBuySucceedPopup(delegate()
									{
										Show();
									});
									
									break;
								case StoreControl.CARDINVEN_RESULT.Except:
								default:
									
									// The failure popup is given a null callback, so nothing in
									// this handler calls Show after it.
									ViewControl.OpenBuyFailedByExceptPopup(null);
									break;
							}
						});
					}
					else
					{
						Show();
					}
				});
			});
		}
		
		/// <summary>
		/// After an in-app purchase, re-renders, plays the purchase effect and shows the result; a
		/// successful buyer who is not a regular member is then offered sign-up before the shop
		/// returns.
		/// </summary>
		private void DoBuyIAPResult(StoreControl.IAP_RESULT result, int responseCode, List<ProvideControl.Data> provideList, bool isCard = false)
		{
			RefreshForBuySucceed();
			
			ViewControl.PlayPurchaseDonePopup(provideList, delegate()
			{
				ViewControl.OpenInAppPurchaseResultPopup(result, responseCode, delegate(bool isOk)
				{
					if (result == StoreControl.IAP_RESULT.Ok)
					{
						// The shop stays hidden while the sign-up popup is open and is shown again
						// when it closes.
						if (!LoginControl.IsRegularMember)
						{
							SignUpPopup.Params param = new SignUpPopup.Params();
							
							param.icon = LocaleControl.GetString(CommandType.CMDGET_STRING_110401_001);
							param.title = LocaleControl.GetString(CommandType.CMDGET_STRING_110402_001);
							
							Hide();
							
							Popup.Open(PopupType.Popup_Sign_Up.ToString(), param, delegate(Popup pop, Popup.Result btn)
							{
								Show();
							});
						}
						else
						{
							Show();
						}
					}
					else
					{
						Show();
					}
				});
			}, isCard);
		}
		
		/// <summary>
		/// After a non-IAP purchase, re-renders, plays the purchase effect and shows the result
		/// popup, then shows the shop again.
		/// </summary>
		private void DoBuyResult(StoreControl.BUY_RESULT result, int responseCode, List<ProvideControl.Data> provideList, bool isCard = false)
		{
			RefreshForBuySucceed();
			
			ViewControl.PlayPurchaseDonePopup(provideList, delegate()
			{
				ViewControl.OpenBuyResultPopup(result, responseCode, delegate(bool isOk)
				{
					// Currency shortages switch to the tab where that currency can be bought
					// before the shop is shown.
					switch (result)
					{
						case StoreControl.BUY_RESULT.CashShortageExcept:
							
							SetState(TYPE.Cash);
							break;
						case StoreControl.BUY_RESULT.GoldShortageExcept:
							
							SetState(TYPE.Gold);
							break;
					}
					
					Show();
				});
			}, isCard);
		}
		
		/// <summary>
		/// Builds the common confirmation popup params from localized strings; the current tab
		/// decides the layout.
		/// </summary>
		private ShopBuyPopup.Params CreateParams(int index, WWWFile.DownloadPath downloadPath)
		{
			ShopBuyPopup.Params param = new ShopBuyPopup.Params();
			 
			param.icon = LocaleControl.GetString(CommandType.CMDGET_STRING_62701_001);
			param.title = LocaleControl.GetString(CommandType.CMDGET_STRING_62702_001);
			param.message = LocaleControl.GetString(CommandType.CMDGET_STRING_62703_001);
			param.btnOkText = LocaleControl.GetString(CommandType.CMDGET_STRING_62704_001);
			param.btnCancelText = LocaleControl.GetString(CommandType.CMDGET_STRING_62704_002);
			
			// Recommend and InvenExpand get the taller 169 message area and are not marked as
			// basic items; the other tabs use 139.
			param.messageHeight = (Type == TYPE.Recommend || Type == TYPE.InvenExpand) ? 169 : 139;
			
			// 購入画像（大）
			param.itemPath = new TexturePath(downloadPath);
			
			// 購入基本アイテム
			param.isBasicItem = (Type == TYPE.Recommend || Type == TYPE.InvenExpand) ? false : true;
			
			param.messageText = LocaleControl.GetString(CommandType.CMDGET_STRING_127103_001);
			param.otherText = LocaleControl.GetString(CommandType.CMDGET_STRING_127103_002);
			param.closeText = param.btnCancelText;
			
			return param;
		}
		
		/// <summary>
		/// Re-renders only the Recommend, Cash and Gold tabs; on other tabs the rows stay as they
		/// were.
		/// </summary>
		private void RefreshForBuySucceed()
		{
			switch (Type)
			{
				case TYPE.Recommend:
				case TYPE.Cash:
				case TYPE.Gold:
					
					SetCurrentState();
					break;
			}
		}
		
		/// <summary>
		/// Opens the support notice with two message lines, hiding the shop until it is closed.
		/// </summary>
		private void OnSupport(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);
			
			Popup.Params param = new Popup.Params();
			
			param.icon = LocaleControl.GetString(CommandType.CMDGET_STRING_40701_001);
			param.title = LocaleControl.GetString(CommandType.CMDGET_STRING_40702_001);
			param.btnOkText = LocaleControl.GetString(CommandType.CMDGET_STRING_40704_001);
			
			param.messageList = new string[]
			{
				LocaleControl.GetString(CommandType.CMDGET_STRING_40703_001),
				LocaleControl.GetString(CommandType.CMDGET_STRING_40703_002)
			};
			
			Hide();
			
			Popup.Open(PopupType.Popup_Support_1Btn.ToString(), param, delegate(Popup pop, Popup.Result btn)
			{
				Show();
			});
		}
	}
}
