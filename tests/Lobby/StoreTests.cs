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
	// The shop's game-money tabs, mail and the card inventory, driven from the Lobby by taps.
	public class StoreTests : LobbyTest
	{
		const string Shop = Popups + "Popup_Shop/", Notice = Popups + "Popup_Notice_1Btn(Clone)/", Mail = Popups + "Popup_Message_List(Clone)/";

		// A tab's first product, confirmed; its reward popup if any; the notice's text, closed.
		static string Buy(int tab, bool reward = false)
		{
			Press(Shop + "Menus/" + tab);
			Press(Shop + "Items" + tab + "/0");
			Press(Popups + "Popup_Shop_Buy(Clone)/BtnOkBase");
			if (reward) Press(Popups + "Popup_Reward(Clone)/BtnOkBase");
			string text = Shown(Notice).GetComponent<Popup>().MessageLabel[0].text;
			Press(Notice + "BtnOkBase");
			return text;
		}

		[Fact]
		public void TheShopSellsHeadphonesARecommendedItemOnceAndAnInventoryExpansionForDiamonds()
		{
			Attend();
			int diamonds = UserControl.Diamond, headphones = UserControl.Headphone, slots = UserControl.CardInvenMaxCount;
			Press("Lobby/Bottom/BtnShop");
			Assert.Equal("The purchase is complete.", Buy(3, true));
			Assert.Equal(headphones + 5, UserControl.Headphone);
			Assert.Equal("The purchase is complete.", Buy(0));
			Assert.Equal(diamonds - 30, UserControl.Diamond);
			Assert.True(Shown(Shop + "Items0/0/SoldoutBase"));
			// The recommended item sells once: the server refuses a second one, nothing is paid.
			Assert.Equal("The purchase failed.", Buy(0));
			Assert.Equal(diamonds - 30, UserControl.Diamond);
			Assert.Equal("The purchase is complete.", Buy(5));
			Assert.Equal(slots + 10, UserControl.CardInvenMaxCount);
			Assert.Equal(diamonds - 50, UserControl.Diamond);
			// Not enough diamonds: the shortage notice, then the shop on its diamond tab.
			Assert.Equal("Not enough diamonds.", Buy(3));
			Assert.Equal(headphones + 5, UserControl.Headphone);
			Assert.True(Shown(Shop + "Items1"));
			Assert.Null(GameObject.Find(Shop + "Items3"));
			Press(Shop + "BtnXBase");
		}

		[Fact]
		public void ACardPackBoughtForRhythmPointsComesByMailWhereTakeAllShowsItsCard()
		{
			Attend();
			int points = UserControl.RhythmPoint, cards = InventoryControl.CardMap.Count;
			Press("Lobby/Bottom/BtnShop");
			Assert.Equal("The purchase is complete.", Buy(4));
			Assert.Equal(points - 300, UserControl.RhythmPoint);
			Press(Shop + "BtnXBase");
			Press("Lobby/Bottom/BtnMessage");
			Assert.True(Until(() => MessageControl.DisplayList.Count == 3));
			// Reading the message without an attachment: its text, no take button.
			int rules = 0;
			while (MessageControl.DisplayList[rules].IsReceipt) rules++;
			Press(Mail + "DragPanel/" + rules);
			Popup contents = Shown(Popups + "Popup_Message_Contents(Clone)").GetComponent<Popup>();
			Assert.Equal("Play fair and have fun.", contents.MessageLabel[0].text);
			Assert.False(((MessageContentsPopup)contents).ReceiptBase.gameObject.activeSelf);
			Press(Popups + "Popup_Message_Contents(Clone)/BtnXBase");
			// Take all: the pack opens to its five new cards, then the rhythm points.
			Press(Mail + "ReceiptBase");
			string get = Popups + "Popup_Card_Get(Clone)/";
			Press(get + "CardPackOpenNormal/Base/TouchPack");
			Assert.True(Until(() => GameObject.Find(get + "CardNew5X") && GameObject.Find(get + "CardNew5X").GetComponent<CardNewPageObject>().IsDone));
			Press(get + "CardNew5X/Base/BtnOk");
			Press(Popups + "Popup_Reward(Clone)/BtnOkBase");
			Assert.True(Until(() => MessageControl.DisplayList.Count == 1));
			Assert.Equal(cards + 5, InventoryControl.CardMap.Count);
			Assert.Equal(points - 300 + 200, UserControl.RhythmPoint);
			// Nothing left to take: the notice stands where take-all was.
			Assert.Equal("Nothing to take.", Shown(Mail + "Notify").GetComponent<UILabel>().text);
			Assert.Null(GameObject.Find(Mail + "ReceiptBase"));
			Press(Mail + "BtnXBase");
		}

		[Fact]
		public void InventorySortsByGroupAndOrderOpensAGroupsCardAndIntensifiesUntilRhythmPointsRunShort()
		{
			Attend();
			Press("Lobby/Bottom/BtnInventory");
			Assert.True(Until(() => Opened(SCENE.Inventory)));
			InventoryScene scene = (InventoryScene)SceneControl.SceneInstance;
			// The sort menu opens on its header. By group, from the start: the cards of the group the page shows.
			Press("Inventory/Sort/FixedBase");
			Press("Inventory/Sort/OpenBase/GroupBase");
			Assert.True(scene.IsSortGroup);
			Assert.Equal(InventoryControl.DisplayGroupList[0].Group.Code, InventoryControl.SelectedGroupCode);
			Press("Inventory/CardListTrans/0");
			Assert.Equal((int)InventoryScene.STATE.MainInfo, scene.State);
			Press("Inventory/BtnBack");
			Press("Inventory/Sort/OpenBase/GroupBase");
			Assert.False(scene.IsSortGroup);
			// An order closes the menu and names itself there.
			Press("Inventory/Sort/OpenBase/HighGradeBase");
			Assert.Equal(InventoryScene.CARD_SORT.HighGrade, scene.Sort);
			Assert.Equal("Highest grade", scene.MainView.Sort.FixedText.text);
			Assert.Null(GameObject.Find("Inventory/Sort/OpenBase"));
			// The arrow turns the group page; a member of the group opens its card, back returns.
			Press("Inventory/GroupPageArrow/Right");
			Assert.True(Until(() => InventoryControl.SelectedGroupIndex == 1));
			Press("Inventory/GroupListTrans/1/0");
			Assert.Equal((int)InventoryScene.STATE.MainInfo, scene.State);
			Press("Inventory/BtnBack");
			Assert.Equal((int)InventoryScene.STATE.Default, scene.State);
			// Intensify a card with one material: the popup's try takes the price and the material.
			int points = UserControl.RhythmPoint, cards = InventoryControl.CardMap.Count;
			Press("Inventory/CardListTrans/0");
			Press("Inventory/CardMain/BtnIntensify");
			Assert.Equal((int)InventoryScene.STATE.Intensify, scene.State);
			Press("Inventory/CardListTrans/0");
			int price = scene.IntensifyPrice;
			Assert.True(price > 0);
			Press("Inventory/CardIntensify/BtnTry");
			Press(Popups + "Popup_Card_Intensify/BtnTry");
			CardIntensifyPopup popup = GameObject.Find(Popups + "Popup_Card_Intensify").GetComponent<CardIntensifyPopup>();
			Assert.True(Until(() => popup.canNext()));
			Press(Popups + "Popup_Card_Intensify/BtnOkBase");
			Assert.True(Until(() => InventoryControl.CardMap.Count == cards - 1));
			Assert.Equal(points - price, UserControl.RhythmPoint);
			// Too few rhythm points for the next: the shortage notice, then the shop on its rhythm point tab.
			Press("Inventory/CardListTrans/0");
			Assert.True(scene.IntensifyPrice > UserControl.RhythmPoint);
			Press("Inventory/CardIntensify/BtnTry");
			Assert.Equal("Not enough rhythm points.", Shown(Notice).GetComponent<Popup>().MessageLabel[0].text);
			Press(Notice + "BtnOkBase");
			Assert.True(Shown(Shop + "Items2"));
			Assert.Equal(cards - 1, InventoryControl.CardMap.Count);
			Press(Shop + "BtnXBase");
		}
	}
}
