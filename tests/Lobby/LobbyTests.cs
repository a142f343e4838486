using System.Text;
using com.quaretra.superstar.app;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene;
using com.quaretra.superstar.app.view;
using UnityEngine;
using Xunit;
using static Tests.Support.GameBoot;
using SCENE = com.quaretra.superstar.app.control.SceneControl.SCENE_TYPE;

namespace Tests.Lobby
{
	// The Lobby on the game server stand-in, driven by taps on its buttons and popups.
	public class LobbyTests : LobbyTest
	{
		[Fact]
		public void TheDaysFirstVisitTakesAttendanceThenShowsTheWeeklyRanking()
		{
			Assert.False(AttendanceSystemControl.AttendedToday);
			Attend();
			Assert.True(AttendanceSystemControl.AttendedToday);
			LobbyScene lobby = (LobbyScene)SceneControl.SceneInstance;
			Assert.True(lobby.MainView.IsReady);
			Assert.True(lobby.MainView.groupView.WeeklyRankingPanel.IsEnabled);
			Assert.True(lobby.MainView.topBase.gameObject.activeSelf);
			// A ranking row opens that player's profile popup (built on what PROFILE's content gives it).
			Assert.True(UICamera.Click(lobby.MainView.groupView.WeeklyRankingPanel.WorldRankingObjects[0].gameObject));
			Assert.True(Until(() => null != GameObject.Find(Popups + "Popup_Info(Clone)")));
		}

		[Fact]
		public void LobbyButtonsOpenShopAndMailAndTheExitPopupQuitsOnlyOnOk()
		{
			Attend();
			Press("Lobby/Bottom/BtnExit");
			Press(Popups + "Popup_Exit(Clone)/BtnCancelBase");
			Assert.False(Host.QuitRequested);
			Press("Lobby/Bottom/BtnShop");
			Press(Popups + "Popup_Shop/BtnXBase");
			Press("Lobby/Bottom/BtnMessage");
			Assert.Equal(2, MessageControl.DisplayList.Count);
			Press(Popups + "Popup_Message_List(Clone)/BtnXBase");
			Press("Lobby/Bottom/BtnExit");
			Press(Popups + "Popup_Exit(Clone)/BtnOkBase");
			Assert.True(Host.QuitRequested);
		}

		[Fact]
		public void PlayGoesToMusicSelectAndHelpShowsEachPageThenGoesBackWhereTheBackKeyStillWorks()
		{
			Attend();
			Press("Lobby/Bottom/BtnNext");
			Assert.True(Until(() => Opened(SCENE.SelectMusic)));
			SceneControl.OpenScene(SCENE.Lobby);
			Assert.True(Until(() => Opened(SCENE.Lobby) && SceneControl.SceneInstance.State == (int)LobbyScene.STATE.LeagueDone));
			Press("Lobby/Bottom/BtnHelp");
			Assert.True(Until(() => Opened(SCENE.Help)));
			// Each help page's tab marks itself alone; back returns to the scene before.
			string[] tabs = { "League", "SelectMusic", "Cards", "Etc" };
			for (int i = tabs.Length - 1; i >= 0; i--)
			{
				Press("Help/Tabs/" + tabs[i]);
				for (int j = 0; j < tabs.Length; j++)
					Assert.Equal(i == j, GameObject.Find("Help/Tabs/" + tabs[j]).transform.Find("Selection").gameObject.activeSelf);
			}
			Press("Help/BtnBack");
			Assert.True(Until(() => Opened(SCENE.Lobby)));
			// The back key (read by Startup) goes to the scene: the Lobby's exit popup; on a popup it goes to the
			// popup, the exit popup's being its OK.
			Assert.True(Until(() => !LoadingIndicator.IsActive));
			BackKey();
			Assert.NotNull(Shown(Popups + "Popup_Exit(Clone)"));
			BackKey();
			Assert.True(Until(() => Host.QuitRequested));
		}

		[Fact]
		public void TheShopSellsRhythmPointsForDiamondsAndDiamondsForAPaidReceiptOnce()
		{
			Attend();
			int diamonds = UserControl.Diamond, points = UserControl.RhythmPoint;
			Press("Lobby/Bottom/BtnShop");
			string notice = Popups + "Popup_Notice_1Btn(Clone)";
			Press(Popups + "Popup_Shop/Menus/2");
			Press(Popups + "Popup_Shop/Items2/0");
			Press(Popups + "Popup_Shop_Buy(Clone)/BtnOkBase");
			Press(Popups + "Popup_Reward(Clone)/BtnOkBase");
			Press(notice + "/BtnOkBase");
			Assert.Equal(diamonds - 10, UserControl.Diamond);
			Assert.Equal(points + 1100, UserControl.RhythmPoint);

			Press(Popups + "Popup_Shop/Menus/1");
			Press(Popups + "Popup_Shop/Items1/0");
			Press(Popups + "Popup_Shop_Buy(Clone)/BtnOkBase");
			// The store stand-in answers unpaid: the game's own cancelled-purchase notice, nothing given.
			Assert.Equal("The purchase was not completed.", Shown(notice).GetComponent<Popup>().MessageLabel[0].text);
			Press(notice + "/BtnOkBase");
			Assert.Equal(diamonds - 10, UserControl.Diamond);
			Shown(Popups + "Popup_Shop");

			// Paid (this test's own call sets the store's answer): the server checks the receipt, the diamonds come.
			string sku = DiamondStoreControl.DisplayList[0].Sku;
			byte[] receipt = Encoding.UTF8.GetBytes("{\"sku\":\"" + sku + "\",\"orderId\":\"order-1\"}");
			void BuyDiamonds()
			{
				SSIAPCS.SetPaidResult(sku, receipt);
				Press(Popups + "Popup_Shop/Items1/0");
				Press(Popups + "Popup_Shop_Buy(Clone)/BtnOkBase");
			}
			BuyDiamonds();
			Press(Popups + "Popup_Reward(Clone)/BtnOkBase");
			Assert.Equal("The purchase is complete.", Shown(notice).GetComponent<Popup>().MessageLabel[0].text);
			Press(notice + "/BtnOkBase");
			Assert.Equal(diamonds, UserControl.Diamond);
			// A guest who paid is offered the sign-up.
			Press(Popups + "Popup_Sign_Up(Clone)/Register1/BtnSkip");
			// The same order again: the server refuses the used order id, nothing is given, the notice restarts the game.
			int restarts = Restart.Generation;
			BuyDiamonds();
			Press(notice + "/BtnOkBase");
			Assert.True(Until(() => Restart.Generation == restarts + 1 && Opened(SCENE.Lobby)));
			Assert.Equal(diamonds, UserControl.Diamond);
		}

		// The back key as the device sends it, for one frame.
		static void BackKey()
		{
			Host.SetKey(KeyCode.Escape, true);
			Host.Frame();
			Host.SetKey(KeyCode.Escape, false);
			Host.Frame();
		}

		[Fact]
		public void MailTakesAnAttachmentDeletesAMessageAndHidesTakeAllWhenNothingIsLeft()
		{
			Attend();
			int points = UserControl.RhythmPoint;
			Press("Lobby/Bottom/BtnMessage");
			string list = Popups + "Popup_Message_List(Clone)/";
			Assert.Equal(2, MessageControl.DisplayList.Count);
			Assert.True(MessageControl.DisplayList[1].IsReceipt);
			Assert.NotNull(Shown(list + "ReceiptBase"));
			Press(list + "DragPanel/1/Buttons/BtnReceipt");
			Press(Popups + "Popup_Reward(Clone)/BtnOkBase");
			Assert.True(Until(() => MessageControl.DisplayList.Count == 1));
			Assert.Equal(points + 200, UserControl.RhythmPoint);
			Press(list + "DragPanel/0/Buttons/BtnDelete");
			Assert.True(Until(() => MessageControl.DisplayList.Count == 0));
			Assert.False(MessageControl.HasReceipt());
			Assert.True(Until(() => null == GameObject.Find(list + "ReceiptBase")));
		}

		[Fact]
		public void WithTheServerGoneAMailsTakeGivesNothingAndLeavesTheTake()
		{
			Attend();
			Press("Lobby/Bottom/BtnMessage");
			string list = Popups + "Popup_Message_List(Clone)/", mail = Popups + "Popup_Message_Contents(Clone)";
			Assert.NotNull(Shown(list + "ReceiptBase"));
			Server.Dispose();
			// A failed take from the mail: no reward popup, the take is still there.
			Press(list + "DragPanel/1");
			Press(mail + "/ReceiptBase");
			Assert.NotNull(Shown(mail + "/ReceiptBase"));
			Assert.Null(GameObject.Find(Popups + "Popup_Reward(Clone)"));
			Assert.True(GameObject.Find(mail).GetComponent<MessageContentsPopup>().ReceiptBaseBoxCollider.enabled);
			Assert.Equal(2, MessageControl.DisplayList.Count);
		}

		[Fact]
		public void InventoryEquipsUnequipsAndSellsTheSelectedCard()
		{
			Attend();
			Press("Lobby/Bottom/BtnInventory");
			Assert.True(Until(() => Opened(SCENE.Inventory)));
			int cards = InventoryControl.CardMap.Count, points = UserControl.RhythmPoint;
			Assert.True(cards > 0);
			Assert.Equal("", Equipped());
			Press("Inventory/CardListTrans/0");
			Assert.Equal((int)InventoryScene.STATE.MainInfo, SceneControl.SceneInstance.State);
			Press("Inventory/CardMain/BtnEquip");
			Press("Inventory/CardEquip/BtnEquip");
			Assert.True(Until(() => Equipped().Length > 0));
			Press("Inventory/CardMain/BtnUnequip");
			Assert.True(Until(() => Equipped() == ""));
			Press("Inventory/BtnBack");
			Press("Inventory/CardListTrans/0");
			Press("Inventory/SelectedCard/SellIcon");
			Press(Popups + "Popup_Card_Sell(Clone)/BtnOkBase");
			Assert.True(Until(() => InventoryControl.CardMap.Count == cards - 1));
			Assert.True(Until(() => UserControl.RhythmPoint > points));
		}
		// The equipped cards' ids, as the inventory holds them.
		static string Equipped()
		{
			System.Collections.Generic.List<long> ids = new System.Collections.Generic.List<long>();
			foreach (var kv in InventoryControl.CardMap) if (kv.Value.IsEquip) ids.Add(kv.Key);
			ids.Sort();
			return string.Join(",", ids);
		}
	}
}
