// What the scene and prefab files would hold for the screens of the start (no such file exists: the
// engine stand-in makes blank placeholders, and the host puts in what the game's code cannot create).
// Scene 0: the Startup object (its UI camera a blank child) and the GamePanels prefab, roots that live
// across scenes. Scene "Restart": the Restart object. Title, Lobby, Help, Inventory, SelectMusic: their
// buttons and rows. Popups (prefabs, or scenes of their own): their own class, rows and
// buttons. A button carries the UIButtonMessage that sends its handler to the view, and a button's
// CommonButton uses the button's own collider, as the prefabs wire them.
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.view.ingame;
using com.quaretra.superstar.app.view.selectmusic;

public static class Content
{
	public static void Install()
	{
		Host.SceneLoaded = SceneLoaded;
		Host.PrefabLoaded = PrefabLoaded;
	}

	static void SceneLoaded(GameObject root)
	{
		// A popup that comes as a scene of its own (Popup.OpenByScene) holds what its prefab would.
		PrefabLoaded(root);
		switch (root.name)
		{
			case "0":
				ProfileContent.Scene0(root);
				Root(root, "Startup").GetComponent<Startup>();
				GameObject panels = Root(root, "GamePanels");
				panels.GetComponent<GamePanels>();
				// The first-time guide over the Lobby, music select and inventory: its pages, a tap
				// anywhere on it turns one.
				FstTutorView guide = panels.transform.Find("FstTutor").gameObject.GetComponent<FstTutorView>();
				guide.Explain = Many<UITexture>(guide.transform, "Explain", 10);
				Wire(guide.gameObject, guide, "OnNext");
				break;
			case "Restart":
				root.GetComponent<Restart>();
				break;
			case "Title":
				TitleView title = root.GetComponent<TitleView>();
				Wire(title.PolicyBase.transform.Find("BtnCheck").gameObject, title, "OnCheckClick");
				// The agree button is part of the terms panel.
				title.AgreeCommonBtn.transform.parent = title.PolicyBase.transform;
				Wire(title.AgreeCommonBtn.gameObject, title, "OnAgreeClick");
				// The terms' link text, in the terms panel.
				title.LinkTextSprite.transform.parent = title.PolicyBase.transform;
				Wire(title.LinkTextSprite.gameObject, title, "OnLinkClick");
				Wire(title.SelectBase.transform.Find("BtnNewGame").gameObject, title, "OnClickNewGame");
				Wire(title.BtnLogin.gameObject, title, "OnClickLogin");
				break;
			case "IngameLoadingAsyncResources":
				// The play atlases: each with its texture; the card atlas (4) has the 85x120 card cells c00...
				IngameLoadingAsyncResources res = root.GetComponent<IngameLoadingAsyncResources>();
				foreach (UIAtlas atlas in new[] { res.IngameAtlas1, res.IngameAtlas2, res.IngameAtlas3, res.IngameAtlas4, res.IngameAtlas5, res.IngameAtlas6, res.IngameAtlas7 })
					atlas.texture = new Texture2D(1024, 1024);
				for (int i = 0; i < 16; ++i)
					res.IngameAtlas4.spriteList.Add(new UIAtlas.Sprite { name = string.Format("c{0:D2}", i), outer = new Rect { x = i % 8 * 85, y = i / 8 * 120, width = 85, height = 120 } });
				break;
			case "Ingame":
				// The pause panel's leave and resume buttons with their labels and the game-over panel's three
				// (which carry their own UIButtonMessage) are inside their panels, so hidden during play; each
				// button has its collider. The score and combo are part of the HUD.
				IngameView play = root.GetComponent<IngameView>();
				foreach (UIButtonMessage b in new[] { play.BtnLeave, play.BtnResume })
				{
					b.transform.parent = play.PausePanel.transform;
					b.gameObject.AddComponent<BoxCollider>();
				}
				foreach (UILabel label in new[] { play.BtnLeaveText, play.BtnResumeText })
					label.transform.parent = play.PausePanel.transform;
				foreach (UILabel label in new[] { play.ScoreLabel, play.ComboLabel })
					label.transform.parent = play.Hud.transform;
				foreach (CommonButton b in new[] { play.BtnGameOverLobby, play.BtnGameOverSelectMusic, play.BtnGameOverForceClear })
				{
					b.transform.parent = play.GameOverPanel.transform;
					Touchable(b.gameObject, b.gameObject.AddComponent<UIButtonMessage>());
				}
				break;
			case "Result":
				// The four note counts (super perfect, perfect, good, miss), there before the view wakes.
				root.SetActive(false);
				ResultView result = root.GetComponent<ResultView>();
				result.NoteCounts = new NoteCount[4];
				for (int i = 0; i < 4; ++i)
					result.NoteCounts[i] = root.transform.Find("Note/NoteCount" + i).GetComponent<NoteCount>();
				// The score's three star animations and stars.
				result.ResultScore.StarAnim = new[] { new AnimationClip { name = "star1" }, new AnimationClip { name = "star2" }, new AnimationClip { name = "star3" } };
				result.ResultScore.TopStars = new ResultScoreStar[3];
				for (int i = 0; i < 3; ++i)
					result.ResultScore.TopStars[i] = result.ResultScore.transform.Find("Star" + i).GetComponent<ResultScoreStar>();
				// Five card score rows (named by their entry); the card/note tabs, lobby and next buttons.
				result.ResultObjectList = Many<ResultObject>(result.ResultListPanel.transform, "", 5);
				foreach (string handler in new[] { "OnCard", "OnNote", "OnMenu", "OnNext" })
					Wire(root.transform.Find("Btn" + handler.Substring(2)).gameObject, result, handler);
				root.SetActive(true);
				break;
			case "IngameLoadingAsyncAutoSyncObj":
				root.GetComponent<IngameLoadingAsyncAutoSyncObj>();
				break;
			case "Help":
				// Four tabs, each with its selection mark and label, and the back button.
				HelpView help = root.GetComponent<HelpView>();
				help.TabMenuStateSelections = new UICache[4];
				help.TabMenuStateTexts = new UILabel[4];
				string[] tabs = { "OnHelpLeague", "OnHelpSelectMusic", "OnHelpCards", "OnHelpEtc" };
				for (int i = 0; i < tabs.Length; i++)
				{
					Transform tab = root.transform.Find("Tabs/" + tabs[i].Substring(6));
					help.TabMenuStateSelections[i] = new UICache(tab.Find("Selection").gameObject);
					help.TabMenuStateTexts[i] = tab.Find("Text").gameObject.GetComponent<UILabel>();
					Wire(tab.gameObject, help, tabs[i]);
				}
				Wire(root.transform.Find("BtnBack").gameObject, help, "OnBack");
				// Three pages in the drag panel, named by their entry, each with its image as first child; a
				// page is one screen wide and the panel settles on a page when a drag on it ends.
				help.DragPanel.IsPaging = true;
				help.DragPanel.ItemSize = help.DragPanel.ViewSize = 1136f;
				for (int i = 0; i < 3; i++)
					help.DragPanel.transform.Find(i + "/Image").GetComponent<UITexture>();
				help.DragPanel.gameObject.AddComponent<BoxCollider>();
				break;
			case "Inventory":
				// The group and card rows inside their list panels (each panel is the object the scene moves),
				// which name a row by its entry and hide one past the list's end; the card actions' buttons.
				InventoryView inventory = root.GetComponent<InventoryView>();
				inventory.GroupListPanel = inventory.GroupListTrans.gameObject.GetComponent<UIDraggableCircularPanel>();
				inventory.CardListPanel = inventory.CardListTrans.gameObject.GetComponent<UIDraggableCircularPanel>();
				inventory.GroupObjectList = Many<GroupObject>(inventory.GroupListTrans, "", 5);
				foreach (GroupObject group in inventory.GroupObjectList)
				{
					// A group row's twelve member slots, named by their index (a tap sends OnGroupCard), and
					// its three summary lines.
					group.CardObjectList = Many<CardObject>(group.transform, "", 12);
					group.Summary = Many<UILabel>(group.transform, "Summary", 3);
					group.CardBaseList = Array.ConvertAll(group.CardObjectList, c => new UICache(c.gameObject));
					foreach (CardObject card in group.CardObjectList)
						Wire(card.gameObject, inventory, "OnGroupCard");
				}
				// The group page arrows; the sort menu's header, group switch and three orders; the
				// five material slots named by their index and the recommend button.
				Wire(inventory.GroupPageArrow.transform.Find("Left").gameObject, inventory, "OnGroupArrowLeft");
				Wire(inventory.GroupPageArrow.transform.Find("Right").gameObject, inventory, "OnGroupArrowRight");
				InvenCardSort sort = inventory.Sort;
				foreach (UICache option in new[] { sort.GroupBase, sort.NewestBase, sort.HighGradeBase, sort.LowGradeBase })
					option.transform.parent = sort.OpenBase.transform;
				Wire(sort.FixedBase.gameObject, inventory, "OnSortSwitch");
				Wire(sort.GroupBase.gameObject, inventory, "OnSortGroup");
				Wire(sort.NewestBase.gameObject, inventory, "OnSortNewest");
				Wire(sort.HighGradeBase.gameObject, inventory, "OnSortHighGrade");
				Wire(sort.LowGradeBase.gameObject, inventory, "OnSortLowGrade");
				Wire(inventory.Block.gameObject, inventory, "OnBlock");
				Wire(inventory.BtnBack.gameObject, inventory, "OnBack");
				Wire(inventory.BtnShop.gameObject, inventory, "OnShop");
				InvenCardIntensify intensify = inventory.CardIntensify;
				intensify.CardList = Many<MaterialObject>(intensify.CardListBase.transform, "", 5);
				foreach (MaterialObject material in intensify.CardList)
					Wire(material.gameObject, inventory, "OnMaterialCard");
				Wire(intensify.BtnRecommand.gameObject, inventory, "OnRecommend");
				Wire(intensify.BtnTry.gameObject, inventory, "OnIntensifyTry");
				foreach (InvenCardInfo info in new[] { inventory.SelectedCard, inventory.CardEquip })
				{
					Palette(info.Ability);
					// The theme's three levels, each with its frame, equip and rave marks.
					info.Theme.ThemeLevels = new CardInfoTheme.Level[3];
					for (int i = 0; i < 3; i++)
					{
						Transform lv = info.Theme.ThemeLevelBase.transform.Find("Level" + i);
						info.Theme.ThemeLevels[i] = new CardInfoTheme.Level(new UICache(lv.Find("Selected").gameObject), new UICache(lv.Find("EquipIcon").gameObject),
							lv.Find("EquipText").GetComponent<UILabel>(), new UICache(lv.Find("RaveIcon").gameObject), lv.Find("RaveText").GetComponent<UILabel>());
					}
				}
				inventory.CardObjectList = Many<CardObject>(inventory.CardListTrans, "", 12);
				foreach (CardObject card in inventory.CardObjectList)
					Wire(card.gameObject, inventory, "OnCard");
				// The card's own buttons: sell on the selected card (its mark hidden for an equipped card),
				// equip, unequip and intensify on the card's main panel, and the equip step's equip and
				// cancel (the back of the scene).
				Wire(inventory.SelectedCard.SellIcon.gameObject, inventory, "OnSell");
				Wire(inventory.CardMain.BtnEquip.gameObject, inventory, "OnEquip");
				Wire(inventory.CardMain.BtnUnequip.gameObject, inventory, "OnUnequip");
				Wire(inventory.CardMain.BtnIntensify.gameObject, inventory, "OnIntensify");
				Wire(inventory.CardEquip.BtnEquip.gameObject, inventory, "OnExecuteEquip");
				Wire(inventory.CardEquip.BtnCancel.gameObject, inventory, "OnBack");
				break;
			case "SelectMusic":
				SelectMusicView music = root.GetComponent<SelectMusicView>();
				Wire(root.transform.Find("BtnNext").gameObject, music, "OnNext");
				Wire(music.BtnBack.gameObject, music, "OnBack");
				// Twelve song rows in the list panel (named by their entry), the three difficulty
				// tabs named by their index, the sort, ranking and team info buttons; five member cards.
				music.MusicListPanel.ViewSize = 5 * music.MusicListPanel.ItemSize;
				music.Slots = Many<SelectMusicSlot>(music.MusicListPanel.transform, "", 12);
				foreach (var slot in music.Slots)
					Wire(slot.gameObject, music, "OnSelect");
				music.Difficult = Many<SelectMusicDifficult>(root.transform.Find("Difficult"), "", 3);
				foreach (var tab in music.Difficult)
					Wire(tab.gameObject, music, "OnDifficult");
				Wire(music.Sort.gameObject, music, "OnSort");
				Wire(music.MusicRecord.Button.gameObject, music, "OnMusicRecord");
				Wire(music.MusicInfo.Button.gameObject, music, "OnInfo");
				music.MusicInfo.CardList = Many<CardObject>(music.MusicInfo.CardListBase.transform, "", 5);
				break;
			case "Lobby":
				// The scene's object that the ranking panel finds by name.
				new GameObject("LobbyScene").transform.parent = root.transform;
				LobbyView lobby = root.GetComponent<LobbyView>();
				foreach (string handler in new[] { "OnInventory", "OnShop", "OnMessage", "OnNext", "OnHelp", "OnExit" })
					Wire(root.transform.Find("Bottom/Btn" + handler.Substring(2)).gameObject, lobby, handler);
				// The weekly ranking's ten rows in its list panel, which names them by their entry; a tap on one
				// sends OnRankItem.
				RankingPanel ranking = lobby.groupView.WeeklyRankingPanel;
				ranking.WorldRankingObjects = Many<RankingObject>(ranking.Panel.transform, "", RankingPanel.TestRankingMax);
				foreach (RankingObject row in ranking.WorldRankingObjects)
					Wire(row.gameObject, ranking, "OnRankItem");
				// The news banner's three rows in its list panel, which names them by their entry and turns to
				// each entry in time or when a drag on it ends; a tap on a row sends OnGameNews.
				lobby.newsView.NewsObjectList = Many<GameNewsObject>(lobby.newsView.NewsListPanel.transform, "", 3);
				foreach (GameNewsObject row in lobby.newsView.NewsObjectList)
					Wire(row.gameObject, lobby, "OnGameNews");
				lobby.newsView.NewsListPanel.IsPaging = true;
				lobby.newsView.NewsListPanel.gameObject.AddComponent<BoxCollider>();
				break;
		}
	}

	// The popups of the Lobby's screens, each its prefab's own class.
	static readonly Dictionary<string, Func<GameObject, Popup>> Classes = new Dictionary<string, Func<GameObject, Popup>>
	{
		{ "Popup_Shop", p => p.GetComponent<ShopPopup>() }, { "Popup_Shop_Buy", p => p.GetComponent<ShopBuyPopup>() },
		{ "Popup_Message_List", p => p.GetComponent<MessageListPopup>() },
		{ "Popup_Message_Contents", p => p.GetComponent<MessageContentsPopup>() }, { "Popup_Attendance", p => p.GetComponent<AttendancePopup>() },
		{ "Popup_AttendanceReward", p => p.GetComponent<AttendanceRewardPopup>() }, { "Popup_Gauge", p => p.GetComponent<GaugePopup>() },
		{ "Popup_Gauge_Succeed", p => p.GetComponent<TipPopup>() }, { "Popup_Music_Record", p => p.GetComponent<MusicRecordPopup>() },
		{ "Popup_Card_Get", p => p.GetComponent<CardGetPopup>() }, { "Popup_Reward", p => p.GetComponent<RewardPopup>() },
		{ "Popup_Weekly_League_Ranking", p => p.GetComponent<WeeklyLeagueRankingPopup>() },
		{ "Popup_New_Record", p => p.GetComponent<NewRecordPopup>() }, { "Popup_Ranking_LeaderCard", p => p.GetComponent<RankingLeaderCardPopup>() },
		{ "Popup_Ranking_Reversal", p => p.GetComponent<RankingReversalPopup>() }, { "Popup_Result_WeeklyReward", p => p.GetComponent<WeeklyRewardPopup>() },
		{ "Popup_Card_Intensify", p => p.GetComponent<CardIntensifyPopup>() }, { "Popup_Card_Intensify_R", p => p.GetComponent<CardIntensifyPopup>() }, { "CKPopupLeagueResult", p => p.GetComponent<CKLeagueResultPopup>() },
		{ "Popup_Card_Sell", p => Internal(p, "CardSellPopup") }, { "Popup_Gift_Ticket", p => p.GetComponent<GiftTicketPopup>() },
	};

	static void PrefabLoaded(GameObject prefab)
	{
		if (!prefab.name.StartsWith("Popup_") && prefab.name != "CKPopupLeagueResult" || ProfileContent.Fill(prefab))
			return;
		Popup pop;
		if (prefab.name.StartsWith("Popup_Input_"))
		{
			InputPopup input = prefab.GetComponent<InputPopup>();
			input.Input = new[] { input.transform.Find("input/field").GetComponent<UIInput>() };
			input.Verify = input.transform.Find("input/text_verify").GetComponent<UILabel>();
			pop = input;
		}
		else if (Classes.TryGetValue(prefab.name, out Func<GameObject, Popup> own))
			pop = own(prefab);
		else
			pop = prefab.GetComponent<Popup>();
		if (pop is ShopPopup shop)
		{
			// Six tabs in ShopPopup.TYPE order, each a tab button named by its number and four product
			// slots named by their index; a slot's buy button sends the tab's OnBuy handler.
			string[] buy = { "OnBuyRecommend", "OnBuyCash", "OnBuyGold", "OnBuyTicket", "OnBuyCardPack", "OnBuyInvenExpand" };
			shop.Menus = new List<ShopPopup.Menu>();
			for (int tab = 0; tab < buy.Length; tab++)
			{
				Transform t = shop.transform.Find("Menus/" + tab);
				ShopPopup.Menu menu = new ShopPopup.Menu { Base = new UICache(t.gameObject), Box = new UICache(t.Find("Box").gameObject),
					Icon = new UICache(t.Find("Icon").gameObject), Text = t.Find("Text").gameObject.GetComponent<UILabel>(),
					ItemBase = new UICache(shop.transform.Find("Items" + tab).gameObject), Items = new List<ShopItemObject>() };
				Wire(t.gameObject, shop, "OnMenu");
				for (int i = 0; i < 4; i++)
				{
					GameObject slot = menu.ItemBase.transform.Find(i.ToString()).gameObject;
					menu.Items.Add(tab == 0 ? slot.GetComponent<RecommendShopItemObject>() : slot.GetComponent<ShopItemObject>());
					Wire(slot, shop, buy[tab]);
					// A recommended item's description button, two levels below its slot.
					if (tab == 0)
						Wire(((RecommendShopItemObject)menu.Items[i]).DescriptionBase.transform.Find("BtnDescription").gameObject, shop, "OnRecommendDescription");
				}
				shop.Menus.Add(menu);
			}
		}
		if (pop is MessageListPopup mail)
		{
			// Four message rows named by their number (a tap reads it), each with its take and delete
			// buttons two levels below; the take-all button.
			mail.MessageObjectList = Many<MessageObject>(mail.DragPanel.transform, "", 4);
			foreach (MessageObject row in mail.MessageObjectList)
			{
				Wire(row.gameObject, mail, "OnReading");
				Wire(row.transform.Find("Buttons/BtnReceipt").gameObject, mail, "OnReceipt");
				Wire(row.transform.Find("Buttons/BtnDelete").gameObject, mail, "OnDelete");
			}
			mail.ReceiptBaseBoxCollider = Wire(mail.ReceiptBase.gameObject, mail, "OnAllReceipt");
		}
		if (pop is MessageContentsPopup contents)
		{
			// The take button and the mail's image, each with the collider that the popup turns off or sizes.
			contents.ReceiptBaseBoxCollider = Wire(contents.ReceiptBase.gameObject, contents, "OnReceipt");
			contents.ImageBoxCollider = Wire(contents.Image.gameObject, contents, "OnImage");
		}
		if (pop is AttendancePopup days)
		{
			// Five streak marks, seven calendar row lines, 42 day cells named by their slot; a cell's
			// receive button sends OnReceiveDaily to the popup, its check effect has its two clips. The
			// streak gauge is as wide as the marks' line (x -434.25 to 368).
			days.ConsGauge.transform.localScale = new Vector3(368f + 434.25f, days.ConsGauge.transform.localScale.y, 1f);
			days.ConsecutionObjects = Many<ConsecutionObject>(days.transform, "Cons", 5);
			// A streak mark's receive and check effects, each its clip, which plays while the gauge passes the mark.
			foreach (ConsecutionObject mark in days.ConsecutionObjects)
				foreach (Animation effect in new[] { mark.ReceiveEffect, mark.CheckEffect })
					effect.clip = new AnimationClip { name = effect.name, length = 0.5f };
			days.CalendarRowLines = Many<Transform>(days.transform, "Row", 7);
			days.CalendarObjects = Many<CalendarObject>(days.CalendarColLineContainer, "", 42);
			foreach (CalendarObject day in days.CalendarObjects)
			{
				day.ButtonReceive.target = days.gameObject;
				day.ButtonReceive.functionName = "OnReceiveDaily";
				day.ButtonReceive.gameObject.AddComponent<BoxCollider>();
				foreach (string clip in new[] { "checkEffectDaily", "checkEffectChange" })
					day.CheckEffect.AddClip(new AnimationClip { name = clip }, clip);
			}
		}
		if (pop is CardGetPopup get)
		{
			// The face-down card and the two packs (the second premium) take a touch; the pages of 1,
			// 5 and 10 new cards hold their cards and next, OK and equip buttons.
			get.CardGet.TouchCardCollider = Touch(get.CardGet.TouchCard, get.CardGet.Base, get.CardGet);
			get.CardPackOpenPremium.PackType = CardPackOpenObject.TYPE.Premium;
			foreach (CardPackOpenObject pack in new[] { get.CardPackOpenNormal, get.CardPackOpenPremium })
				pack.TouchPackCollider = Touch(pack.TouchPack, pack.Base, pack);
			foreach (CardNewPageObject page in new[] { get.CardNew1X, get.CardNew5X, get.CardNew10X })
			{
				page.NewCards = Many<CardNewObject>(page.Base.transform, "Card", page == get.CardNew1X ? 1 : page == get.CardNew5X ? 5 : 10);
				foreach (CommonButton b in new[] { page.BtnNext, page.BtnOk, page.BtnEquip })
				{
					b.transform.parent = page.Base.transform;
					Wire(b.gameObject, page, b == page.BtnEquip ? "OnEquip" : "OnClick");
				}
			}
		}
		if (pop is WeeklyLeagueRankingPopup league)
		{
			// The table's rows named by their number; five promotion and five relegation marks.
			league.RankingObjectList = Many<RankingObject>(league.transform.Find("Rows"), "", league.RankingCount);
			league.PromoteIcon = Array.ConvertAll(Many<Transform>(league.transform, "Promote", 5), t => new UICache(t.gameObject));
			league.DegradeIcon = Array.ConvertAll(Many<Transform>(league.transform, "Degrade", 5), t => new UICache(t.gameObject));
		}
		if (pop is WeeklyRewardPopup passed)
		{
			// The table's rows named by their number, each with its status mark and reward mark.
			passed.RankingObjectList = Many<RankingObject>(passed.transform.Find("Rows"), "", passed.RankingCount);
			passed.Status = Array.ConvertAll(Many<Transform>(passed.transform, "Status", passed.RankingCount), t => new UICache(t.gameObject));
			passed.Reward = Array.ConvertAll(Many<Transform>(passed.transform, "Reward", passed.RankingCount), t => new UICache(t.gameObject));
		}
		Messages(pop);
		// The intensify popup's try button; its OK shows the next material's result, then closes.
		if (pop is CardIntensifyPopup intensify)
		{
			Wire(intensify.BtnTry.gameObject, intensify, "OnTry");
			Palette(intensify.Ability);
		}
		Buttons(pop);
	}

	// A popup's message lines, as many as the popups of the start show at once.
	internal static void Messages(Popup pop)
	{
		pop.MessageLabel = new UILabel[3];
		for (int i = 0; i < pop.MessageLabel.Length; i++)
			pop.MessageLabel[i] = pop.MessageBase.transform.Find("Message" + i).GetComponent<UILabel>();
	}

	// A popup's OK, cancel and X buttons: OK and cancel CommonButtons, each sending OnClick to the popup.
	internal static void Buttons(Popup pop)
	{
		pop.BtnOkBase.gameObject.GetComponent<CommonButton>();
		pop.BtnCancelBase.gameObject.GetComponent<CommonButton>();
		foreach (UICache button in new[] { pop.BtnOkBase, pop.BtnCancelBase, pop.BtnXBase })
			Wire(button.gameObject, pop, pop is CardIntensifyPopup && button == pop.BtnOkBase ? "OnNext" : "OnClick");
	}

	// A blank object of the scene, made a root of its own before its components wake.
	static GameObject Root(GameObject scene, string name)
	{
		Transform t = scene.transform.Find(name);
		t.parent = null;
		return t.gameObject;
	}

	// A touch area of a view: its message sends OnTouch, its collider is on the same object, under base.
	static BoxCollider Touch(UIButtonMessage touch, UICache under, Component view)
	{
		touch.transform.parent = under.transform;
		touch.target = view.gameObject;
		touch.functionName = "OnTouch";
		return touch.gameObject.AddComponent<BoxCollider>();
	}

	// A card ability view's gauge colours: normal, rise, and the R card's score tiers.
	static void Palette(CardInfoAbility ability)
	{
		ability.GaugeColorPalette = new CardInfoAbility.GaugeColor[6];
		for (int i = 0; i < 6; i++)
			ability.GaugeColorPalette[i] = new CardInfoAbility.GaugeColor();
	}

	static T[] Many<T>(Transform parent, string prefix, int count) where T : Component
	{
		T[] all = new T[count];
		for (int i = 0; i < count; i++)
			all[i] = parent.Find(prefix + i).gameObject.GetComponent<T>();
		return all;
	}

	// A popup class that the game keeps to its own assembly, as the prefab names its script.
	static Popup Internal(GameObject prefab, string name)
	{
		Type type = typeof(Popup).Assembly.GetType("com.quaretra.superstar.app.popup." + name);
		return (Popup)typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(prefab, null);
	}

	internal static BoxCollider Wire(GameObject button, Component view, string handler)
	{
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.target = view.gameObject;
		message.functionName = handler;
		return Touchable(button, message);
	}

	// A button's own collider; its SimpleButton (CommonButton ...) uses it and the button's message.
	static BoxCollider Touchable(GameObject button, UIButtonMessage message)
	{
		BoxCollider collider = button.AddComponent<BoxCollider>();
		foreach (SimpleButton simple in button.GetComponents<SimpleButton>())
		{
			simple.BtnCollider = collider;
			simple.BtnMessage = message;
		}
		return collider;
	}
}
