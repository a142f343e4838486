/*
 * Runs the inventory screen for cards: it lists owned cards in a draggable group carousel and a
 * card list, and drives selection, equipping, selling and intensifying through the STATE values.
 * OnOpen wires view events and observer callbacks, builds the list, and parks the panels off
 * screen until the view hierarchy reports done. Each SetState... method rebuilds the layout from
 * the shared fields SelectedArtistData, SelectedCardItem, EquippedCardItem and MaterialCardItem.
 * OpenCardList then refills CardList by EXTRACT_TYPE and sort. Server actions (sell, equip,
 * unequip, intensify) go through InventoryControl or popups, and later changes arrive through the
 * observer callbacks, which OnClose must unregister.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using quaretra.superstar;
using quaretra.superstar.framework.web;
using quaretra.superstar.client.@base;

using com.quaretra.superstar.app;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.api.client;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.contents.api.client;
using com.quaretra.superstar.app.control.contents.api.client.request;
using com.quaretra.superstar.app.control.contents.api.client.response;
using com.quaretra.superstar.app.control.contents.binary;
using com.quaretra.superstar.app.control.when;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.bridge;
using com.quaretra.superstar.app.control.widget;
using com.quaretra.superstar.app.network.channel.client;
using com.quaretra.superstar.app.network.channel.other;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.scene.based;
using com.quaretra.superstar.app.ui;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.client.model.vo;
using com.quaretra.superstar.client.message.type;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.scene
{
	/// <summary>
	/// Scene for the card inventory; State holds a STATE value cast to int, and most handlers
	/// branch on it.
	/// </summary>
	public class InventoryScene : Scene
	{
		/// <summary>
		/// Screen modes passed to SetState as ints; Wait and WaitDone cover loading, Tutorial is
		/// entered only when the tutorial pref is empty, and the last four each have their own
		/// layout setter.
		/// </summary>
		public enum STATE
		{
			Wait = 0,
			WaitDone,
			Tutorial,
			Default,
			PurchaseInduction,
			MainInfo,
			Intensify,
			Equip,
		}

		/// <summary>
		/// Filter that OpenCardList applies to InventoryControl.CardMap: every card, cards of the
		/// selected artist, or cards usable as intensify material.
		/// </summary>
		public enum EXTRACT_TYPE
		{
			All = 0,
			Artist,
			Material,
		}

		/// <summary>
		/// Card list order; the numeric value is what gets saved in the "inven_sort_state" pref, so
		/// renumbering would change what saved preferences mean.
		/// </summary>
		public enum CARD_SORT
		{
			Newest = 0,
			HighGrade,
			LowGrade,
		}

		/// <summary>
		/// Filtered and sorted cards shown in CardListPanel; its indices match the panel's offset
		/// indices, so OnCard and CardUpdateData index straight into it.
		/// </summary>
		FastArray<InventoryControl.CardItem> CardList;
		/// <summary>
		/// Artist whose cards are shown in MainInfo, Equip and Intensify; the Artist filter in
		/// OpenCardList reads its Code and needs it set.
		/// </summary>
		ArtistControl.Data SelectedArtistData;
		/// <summary>
		/// Card shown in the main info panel; it may be null in MainInfo, which then shows the
		/// CardNone panel instead of CardMain.
		/// </summary>
		InventoryControl.CardItem SelectedCardItem;
		/// <summary>
		/// Card picked as the equip candidate in Equip state, compared side by side with
		/// SelectedCardItem; null outside Equip.
		/// </summary>
		InventoryControl.CardItem EquippedCardItem;
		/// <summary>
		/// Cards chosen as intensify material, capped at InventoryControl.MaxMaterial; each entry
		/// also has IsMaterial set so the list can draw a material mark.
		/// </summary>
		FastArray<InventoryControl.CardItem> MaterialCardItem;
		/// <summary>
		/// Filter used by the last OpenCardList call, kept so UpdateCardGet can rebuild the list
		/// with the same filter.
		/// </summary>
		EXTRACT_TYPE ExtractType;
		/// <summary>
		/// When true, the next group page-change callback is swallowed with no sound and no page
		/// count update.
		/// </summary>
		bool IsFirst;

		/// <summary>
		/// Divisor applied to every material price; it is fetched from
		/// InventoryControl.GetInensifyTime when intensify starts or after a price mismatch.
		/// </summary>
		short priceRate;

		/// <summary>
		/// Hides the base MainView with the typed InventoryView, assigned from MainViewComponent in
		/// OnOpen.
		/// </summary>
		new
		public InventoryView MainView
		{
			get;
			private set;
		}

		/// <summary>
		/// Total intensify cost of the current materials, recomputed on every
		/// GetCardIntensifyViewData call and checked against UserControl.RhythmPoint in
		/// OnIntensifyTry.
		/// </summary>
		public int IntensifyPrice
		{
			get;
			private set;
		}

		/// <summary>
		/// Sort order kept in UserControl.Prefs, so it survives across scenes; it defaults to
		/// Newest when no value is stored.
		/// </summary>
		public CARD_SORT Sort
		{
			get
			{
				return (CARD_SORT)UserControl.Prefs.GetInt("inven_sort_state", (int)CARD_SORT.Newest);
			}
			set
			{
				UserControl.Prefs.SetInt("inven_sort_state", (int)value, false);
			}
		}

		/// <summary>
		/// Whether the card list is limited to the selected group, kept in prefs as 1 or 0; any
		/// other stored value reads as false.
		/// </summary>
		public bool IsSortGroup
		{
			get
			{
				return UserControl.Prefs.GetInt("inven_sort_group", 0) == 1;
			}
			set
			{
				UserControl.Prefs.SetInt("inven_sort_group", value ? 1 : 0, false);
			}
		}

		/// <summary>
		/// Group filter used only while intensifying; it is not persisted, and OnIntensify resets
		/// it to false.
		/// </summary>
		public bool IsSortGroupForMaterialCard
		{
			get;
			private set;
		}

		/// <summary>
		/// Sets up the scene: view events, observers, localized widget text, panel callbacks and
		/// the first card list, then enters Wait. Card and group event handlers parse the clicked
		/// GameObject's name as an index, so the list items must be named with their numeric
		/// positions.
		/// </summary>
		protected override void OnOpen()
		{
			BgmPlayer.PlaySingle(AssetControl.BGM_INVENTORY, true, 1f, true, true);

			Capabilities.Add("user-info", string.Empty);

			MainView = (InventoryView)MainViewComponent;

			MainView.AddEvent((int)InventoryView.EVENT.Block, (@evt, @go) => OnBlock());
			MainView.AddEvent((int)InventoryView.EVENT.SortSwitch, (@evt, @go) => OnSortSwitch());
			MainView.AddEvent((int)InventoryView.EVENT.SortGroup, (@evt, @go) => OnSortGroup());
			MainView.AddEvent((int)InventoryView.EVENT.SortNewest, (@evt, @go) => OnSortSelect(CARD_SORT.Newest));
			MainView.AddEvent((int)InventoryView.EVENT.SortHighGrade, (@evt, @go) => OnSortSelect(CARD_SORT.HighGrade));
			MainView.AddEvent((int)InventoryView.EVENT.SortLowGrade, (@evt, @go) => OnSortSelect(CARD_SORT.LowGrade));
			MainView.AddEvent((int)InventoryView.EVENT.Shop, (@evt, @go) => ViewControl.OpenShop(ShopPopup.TYPE.CardPack, null));
			MainView.AddEvent((int)InventoryView.EVENT.GroupArrowLeft, (@evt, @go) => OnGroupArrow(true));
			MainView.AddEvent((int)InventoryView.EVENT.GroupArrowRight, (@evt, @go) => OnGroupArrow(false));
			MainView.AddEvent((int)InventoryView.EVENT.GroupCard, (@evt, @go) => OnGroupCard(int.Parse(@go.name)));
			MainView.AddEvent((int)InventoryView.EVENT.Card, (@evt, @go) => OnCard(int.Parse(@go.name) - MainView.CardListPanel.ItemOffsetCount));
			MainView.AddEvent((int)InventoryView.EVENT.Sell, (@evt, @go) => OnSell());
			MainView.AddEvent((int)InventoryView.EVENT.Intensify, (@evt, @go) => OnIntensify());
			MainView.AddEvent((int)InventoryView.EVENT.Equip, (@evt, @go) => OnEquip());
			MainView.AddEvent((int)InventoryView.EVENT.Unequip, (@evt, @go) => OnUnequip());
			MainView.AddEvent((int)InventoryView.EVENT.ExecuteEquip, (@evt, @go) => OnExecuteEquip());
			MainView.AddEvent((int)InventoryView.EVENT.MaterialCard, (@evt, @go) => OnMaterialCard(int.Parse(@go.name)));
			MainView.AddEvent((int)InventoryView.EVENT.Recommend, (@evt, @go) => OnRecommand());
			MainView.AddEvent((int)InventoryView.EVENT.IntensifyTry, (@evt, @go) => OnIntensifyTry());

			// 등록한 카드를 지켜본다
			ObserverMap.Regist(
				101,
				UpdateCardEquip);

			// 등록을 해제한 카드를 지켜본다
			ObserverMap.Regist(
				102,
				UpdateCardEquip);

			// 받은 카드를 지켜본다
			ObserverMap.Regist(
				103,
				UpdateCardGet);

			// 파는 카드를 지켜본다
			ObserverMap.Regist(
				104,
				UpdateCardSell);

			// 판매로 인한 카드숫자 변경
			ObserverMap.Regist(
				105,
				UpdateCardCount);

			// 최대 카드 숫자 변경
			ObserverMap.Regist(
				106,
				UpdateCardMaxCount);

			// The first pageMaxCount is overwritten once UpdateDisplayGroupList runs below; only
			// the recomputed value reaches the panel.
			int pageMaxCount = InventoryControl.DisplayGroupList.Count;
			int cardMaxCount = UserControl.CardInvenMaxCount;
			int cardCount = InventoryControl.CardMap.Count;
			int materialMaxCount = InventoryControl.MaxMaterial;

			// 캐릭터 개체
			InitGroupObject();

			// 정렬/필터
			InitCardSort();

			// 없을때
			InitCardNone();

			// 카드 소환자 정보
			InitCardInfo();

			// 선택된 카드 정보
			InitCardMain();

			// 카드강화 정보
			InitCardIntensify();

			// The group list must be updated before its count is read, because the count sizes
			// both the group panel and MainView.PageMaxCount.
			InventoryControl.UpdateDisplayGroupList();
			pageMaxCount = InventoryControl.DisplayGroupList.Count;
			// Capacities come from the user's inventory limit and the material cap read above.
			CardList = new FastArray<InventoryControl.CardItem>(cardMaxCount);
			MaterialCardItem = new FastArray<InventoryControl.CardItem>(materialMaxCount);

			// 페이징 패널에 Update Method 등록
			MainView.GroupListPanel.OnEventUpdateData = GroupUpdateData;
			MainView.GroupListPanel.OnEventUpdatePage = GroupUpdatePage;
			// The update callbacks must be assigned before SetItemCount so the panel can fill its
			// items through GroupUpdateData.
			MainView.GroupListPanel.SetItemCount(pageMaxCount, 0f, false);

			// 카드 리스트에 Update Method 등록
			MainView.CardListPanel.OnEventUpdateData = CardUpdateData;

			// 최대 페이지 갯수
			MainView.PageMaxCount = pageMaxCount;

			// 최대 카드 갯수
			MainView.CardMaxCount = cardMaxCount;

			// 전체 카드 갯수
			MainView.CardCount = cardCount;

			// 상점 버튼 스트링
			MainView.BtnShop.Text = LocaleControl.GetString(50104001);

			// Starts with the sort dropdown's blocking overlay hidden and the default layout
			// showing.
			MainView.Block.gameObject.SetActive(false);
			MainView.HideInfo();
			MainView.ShowDefaultLayout();

			SelectedArtistData = null;
			SelectedCardItem = null;
			EquippedCardItem = null;
			MaterialCardItem.Clear();

			// 선택된 그룹 초기화
			MainView.GroupListPanel.SetFirstIndex(InventoryControl.SelectedGroupIndex, false);
			// The panel is positioned on the remembered group index, so the carousel reopens where
			// the user last left it.
			MainView.GroupListPanel.Refresh();

			// 화면 밖으로 밀어서 대기
			MainView.GroupListTrans.localPosition = new Vector3(0f, 26f, 20000f);
			MainView.CardListTrans.localPosition = new Vector3(-40f, -254f, 20000f);

			// 카드 리스트를 불러온다
			OpenCardList(IsSortGroup, EXTRACT_TYPE.All);

			// 대기
			Wait.Active(1.0f, true, (w) => { });

			// Both panels were pushed to z = 20000 above and stay there through Wait;
			// SetStateWaitDone moves them back to z = -1000 once the view is ready.
			SetStateWait();
		}

		#region "General operation"

		/// <summary>
		/// Observer callback for equip changes. In PurchaseInduction it resets to Default; in
		/// MainInfo or Intensify it reloads the artist's equipped card; in Equip the candidate
		/// becomes the selection. It does nothing while MainView is gone or in any other state.
		/// </summary>
		void UpdateCardEquip(int evt, object action)
		{
			if (MainView)
			{
				switch (State)
				{
					case (int)STATE.PurchaseInduction:
						// 비어 있는 등록을 했을 때, 초기화
						SetStateDefault(isRefresh: true);
						break;

					case (int)STATE.MainInfo:
					case (int)STATE.Intensify:
						// Needs SelectedArtistData, which every path into MainInfo, Intensify and
						// Equip sets.
						SelectedCardItem = InventoryControl.GetEquippedCard(SelectedArtistData.Code);
						EquippedCardItem = null;

						SetStateMainInfo(isRefresh: true);
						break;

					case (int)STATE.Equip:
						SelectedCardItem = EquippedCardItem;
						EquippedCardItem = null;

						SetStateMainInfo(isRefresh: true);
						break;
				}
			}
		}

		void UpdateCardUnequip(int evt, object action)
		{
			if (MainView)
			{
				SelectedCardItem = null;

				SetStateMainInfo(isRefresh: false);
			}
		}

		/// <summary>
		/// Observer callback for received cards: rebuilds the list with the current filter and
		/// refreshes the count label.
		/// </summary>
		void UpdateCardGet(int evt, object action)
		{
			if (MainView)
			{
				// Intensify keeps its own group flag, so the material list is rebuilt with
				// IsSortGroupForMaterialCard rather than the saved IsSortGroup.
				if (State != (int)STATE.Intensify)
					OpenCardList(IsSortGroup, ExtractType);
				else
					OpenCardList(IsSortGroupForMaterialCard, ExtractType);
				MainView.CardCount = InventoryControl.CardMap.Count;
			}
		}

		/// <summary>
		/// Observer callback after a sale: the sold card can no longer be shown, so the selection
		/// is dropped and the screen returns to Default with the full list.
		/// </summary>
		void UpdateCardSell(int evt, object action)
		{
			if (MainView)
			{
				SelectedCardItem = null;

				SetStateDefault(isRefresh: true);

				OpenCardList(IsSortGroup, EXTRACT_TYPE.All);
				MainView.CardCount = InventoryControl.CardMap.Count;
			}
		}

		/// <summary>
		/// Observer callback that only updates the displayed card count.
		/// </summary>
		void UpdateCardCount(int evt, object action)
		{
			if (MainView)
			{
				MainView.CardCount = InventoryControl.CardMap.Count;
			}
		}

		/// <summary>
		/// Observer callback that updates the displayed inventory limit from UserControl.
		/// </summary>
		void UpdateCardMaxCount(int evt, object action)
		{
			if (MainView)
			{
				MainView.CardMaxCount = UserControl.CardInvenMaxCount;
			}
		}

		#endregion

		#region "Init"

		/// <summary>
		/// Gives every pooled group object the same localized labels; per-group data arrives later
		/// through GroupUpdateData.
		/// </summary>
		void InitGroupObject()
		{
			string artistAttributeVocalText = LocaleControl.GetString(50103001);
			string artistAttributeDanceText = LocaleControl.GetString(50103002);
			string artistAttributeRhythmText = LocaleControl.GetString(50103003);
			string themeNameText = LocaleControl.GetString(50103004);

			// 캐릭터 개체
			for (int i = 0; i < MainView.GroupObjectList.Length; i++)
			{
				MainView.GroupObjectList[i].Init(artistAttributeVocalText,
					artistAttributeDanceText,
					artistAttributeRhythmText,
					themeNameText);
			}
		}

		/// <summary>
		/// Fills the sort dropdown text, with the header showing the label of the saved Sort value.
		/// </summary>
		void InitCardSort()
		{
			string sortText = LocaleControl.GetString(50203001);
			string sortNewestText = LocaleControl.GetString(50203002);
			string sortHighGradeText = LocaleControl.GetString(50203003);
			string sortLowGradeText = LocaleControl.GetString(50203004);

			string headerText = null;
			// headerText stays null if Sort holds a value outside the three enum members.
			switch (Sort)
			{
				case CARD_SORT.Newest:
					headerText = sortNewestText;
					break;

				case CARD_SORT.HighGrade:
					headerText = sortHighGradeText;
					break;

				case CARD_SORT.LowGrade:
					headerText = sortLowGradeText;
					break;
			}

			MainView.Sort.Init(headerText,
				sortText,
				sortNewestText,
				sortHighGradeText,
				sortLowGradeText);
		}

		/// <summary>
		/// Sets the message shown in MainInfo when the selected artist has no card.
		/// </summary>
		void InitCardNone()
		{
			string noneText = LocaleControl.GetString(50303004);

			MainView.CardNone.Init(noneText);
		}

		/// <summary>
		/// Both the selected-card panel and the equip-candidate panel get identical labels because
		/// Equip shows them side by side.
		/// </summary>
		void InitCardInfo()
		{
			string chracterNameText = LocaleControl.GetString(50303001);
			string groupNameText = LocaleControl.GetString(50304001);
			string artistText = LocaleControl.GetString(50304002);
			string unequipText = LocaleControl.GetString(50303002);

			// 카드 개체
			MainView.SelectedCard.Init(chracterNameText,
				groupNameText,
				artistText,
				unequipText);

			MainView.CardEquip.Init(chracterNameText,
				groupNameText,
				artistText,
				unequipText);
		}

		/// <summary>
		/// Sets the static labels of the card detail panel shown in MainInfo.
		/// </summary>
		void InitCardMain()
		{
			string maxStatusText = LocaleControl.GetString(50403001);
			string debutText = LocaleControl.GetString(50403002);
			string debutAlbumText = LocaleControl.GetString(50403003);
			string powerupText = LocaleControl.GetString(50404001);
			string upgradeText = LocaleControl.GetString(50404002);

			MainView.CardMain.Init(maxStatusText,
				debutText,
				debutAlbumText,
				powerupText,
				upgradeText);
		}

		/// <summary>
		/// Sets the static labels of the intensify panel, including its recommend button.
		/// </summary>
		void InitCardIntensify()
		{
			string labelText = LocaleControl.GetString(50503001);
			string intensifyText = LocaleControl.GetString(50504001);
			string recommandText = LocaleControl.GetString(50504002);

			MainView.CardIntensify.Init(labelText,
				intensifyText,
				recommandText);
		}

		#endregion

		#region "State Management"

		/// <summary>
		/// Enters Wait and hands control to a state task that moves to WaitDone only once the view
		/// hierarchy reports it is done.
		/// </summary>
		void SetStateWait()
		{
			SetState((int)STATE.Wait);

			StateTask(() =>
			{
				// 모든 뷰 태스크 종료
				if (MainView.IsDoneHierarchy)
				{
					SetStateWaitDone();
				}
			});
		}

		/// <summary>
		/// Ends loading: completes the indicator, closes the fade and brings both panels back on
		/// screen, then chooses Tutorial or Default.
		/// </summary>
		void SetStateWaitDone()
		{
			SetState((int)STATE.WaitDone);

			// 로딩 인디게이터 비활성화
			LoadingIndicator.Complete();

			Fade.Close();

			// 원위치
			MainView.GroupListTrans.localPosition = new Vector3(0f, 26f, -1000f);
			MainView.CardListTrans.localPosition = new Vector3(-40f, -254f, -1000f);

			// The tutorial opens only while the Unity PlayerPrefs key "Tutorial_Inventory" holds
			// no value; this scene does not write that key.
			if (string.Empty == PlayerPrefs.GetString("Tutorial_Inventory", string.Empty))
			{
				this.setStateTutorial();
			}
			else
			{
				SetState((int)STATE.Default);
			}
		}

		/// <summary>
		/// Opens the tutorial view and, after a 0.25 second wait, continues into Default with a
		/// rebuilt list.
		/// </summary>
		void setStateTutorial()
		{
			SetState((int)STATE.Tutorial);

			//튜토리얼 팝업 오픈
			FstTutorView.Instance.Open();

			Wait.Active(0.25f, true, (w) =>
			{
				SetStateDefault(isRefresh: true);
			});
		}

		/// <summary>
		/// 기본
		/// </summary>
		/// <param name="isRefresh"></param>
		void SetStateDefault(bool isRefresh)
		{
			// Resets to the browsing layout and clears all selections and materials. With
			// isRefresh false only the list widgets are redrawn, keeping the current CardList
			// contents.
			SetState((int)STATE.Default);

			MainView.HideInfo();
			MainView.ShowDefaultLayout();

			SelectedArtistData = null;
			SelectedCardItem = null;
			EquippedCardItem = null;
			MaterialCardItem.Clear();

			// 선택된 그룹 초기화
			MainView.GroupListPanel.SetFirstIndex(InventoryControl.SelectedGroupIndex, false);
			MainView.GroupListPanel.Refresh();

			if (isRefresh)
				OpenCardList(IsSortGroup, EXTRACT_TYPE.All);
			else
				MainView.CardListPanel.Refresh();
		}

		/// <summary>
		/// 메인에 정보 출력
		/// </summary>
		/// <param name="isRefresh"></param>
		void SetStateMainInfo(bool isRefresh)
		{
			// Shows the selected artist's info with the sell flag on. With isRefresh the list is
			// rebuilt with the Artist filter, which leaves out SelectedCardItem itself.
			SetState((int)STATE.MainInfo);

			MainView.HideInfo();
			MainView.ShowMainInfoLayout();
			MainView.SelectedCard.Refresh(GetCardInfoViewData(SelectedCardItem, SelectedArtistData, null, true));

			// A null selection means the artist has no card to show, so the empty-state panel
			// replaces the detail panel.
			if (SelectedCardItem != null)
			{
				MainView.CardMain.gameObject.SetActive(true);
				MainView.CardMain.Refresh(GetCardMainViewData(SelectedCardItem));
			}
			else
			{
				MainView.CardNone.gameObject.SetActive(true);
			}

			if (isRefresh)
				OpenCardList(IsSortGroup, EXTRACT_TYPE.Artist);
			else
				MainView.CardListPanel.Refresh();
		}

		/// <summary>
		/// 등록 단계
		/// </summary>
		void SetStateEquip()
		{
			// Shows the current card and the candidate side by side. Each panel passes the other
			// card as the comparison, so both show score and energy deltas relative to each other.
			// The card list is not rebuilt here.
			SetState((int)STATE.Equip);

			MainView.HideInfo();
			MainView.ShowEquipLayout();
			MainView.SelectedCard.Refresh(GetCardInfoViewData(SelectedCardItem, SelectedArtistData, EquippedCardItem));
			MainView.CardEquip.Refresh(GetCardInfoViewData(EquippedCardItem, SelectedArtistData, SelectedCardItem));
		}

		/// <summary>
		/// 강화 단계
		/// </summary>
		/// <param name="isRefresh"></param>
		void SetStateIntensify(bool isRefresh)
		{
			// Shows the intensify layout and recomputes price and chance through
			// GetCardIntensifyViewData. With isRefresh the list is rebuilt with the Material
			// filter and the intensify-only group flag.
			SetState((int)STATE.Intensify);

			MainView.HideInfo();
			MainView.ShowIntensifyLayout();
			MainView.SelectedCard.Refresh(GetCardInfoViewData(SelectedCardItem, SelectedArtistData));
			MainView.CardIntensify.Refresh(GetCardIntensifyViewData(SelectedCardItem, MaterialCardItem));

			if (isRefresh)
				OpenCardList(IsSortGroupForMaterialCard, EXTRACT_TYPE.Material);
			else
				MainView.CardListPanel.Refresh();
		}

		#endregion

		/// <summary>
		/// Unregisters exactly the handlers OnOpen registered, with the same keys; any observer
		/// added in OnOpen must also be removed here.
		/// </summary>
		protected override void OnClose()
		{
			SceneControl.IsUpdateGC = true;

			ObserverMap.Unregist(101, UpdateCardEquip);
			ObserverMap.Unregist(102, UpdateCardEquip);
			ObserverMap.Unregist(103, UpdateCardGet);
			ObserverMap.Unregist(104, UpdateCardSell);
			ObserverMap.Unregist(105, UpdateCardCount);
			ObserverMap.Unregist(106, UpdateCardMaxCount);
		}

		/// <summary>
		/// Each frame, in Default only, watches the group carousel and follows it to a new group.
		/// </summary>
		protected override void OnUpdate()
		{
			SleepTimeoutWrapper.UpdateSystemSetting();

			// 카드 그룹을 변경하고 있는지 확인
			if (State == (int)STATE.Default && MainView.IsGroupListMoving)
			{
				// Reading the panel's current first index catches a swipe-driven change without a
				// separate page event.
				int currentGroupIndex = MainView.GroupListPanel.CurrentFirstIndex;

				if (InventoryControl.SelectedGroupIndex != currentGroupIndex)
				{
					InventoryControl.SelectedGroupIndex = currentGroupIndex;
					// Passing IsSortGroup rebuilds the list only when it is grouped, since
					// AddCardItem checks the group only then; otherwise the existing list just
					// gets redrawn.
					SetStateDefault(IsSortGroup);
				}
			}
		}

		/// <summary>
		/// Back steps out one level: Default leaves the scene, MainInfo goes to Default, and Equip
		/// and Intensify return to MainInfo. In Wait, WaitDone, Tutorial and PurchaseInduction only
		/// the sound plays.
		/// </summary>
		protected override void OnBack()
		{
			SoundFx.Play(AssetControl.SOUND_CLOSE);

			switch (State)
			{
				// Leaving the scene clears the new marks and opens the previous scene with the
				// loading indicator shown.
				case (int)STATE.Default:
					InventoryControl.HideNewMark();
					LoadingIndicator.Active();
					SceneControl.OpenScene(SceneControl.PrevSceneId, null, null);
					break;

				case (int)STATE.MainInfo:
					SetStateDefault(isRefresh: true);
					break;

				// After OnEquip, SelectedCardItem holds the artist's equipped card (or null) and
				// EquippedCardItem holds the card that was being viewed.
				case (int)STATE.Equip:
					// 선택된 카드가 설치 카드가 아니라면 맞바꾼다
					if (SelectedCardItem != null &&
						!SelectedCardItem.IsEquip)
					{
						// Puts the viewed card back as the selection when the slot held no
						// equipped card, so MainInfo returns to the card the user came from.
						SelectedCardItem = EquippedCardItem;
					}
					EquippedCardItem = null;

					SetStateMainInfo(isRefresh: true);
					break;

				// Restores the sort widget to the main group flag, since Intensify showed
				// IsSortGroupForMaterialCard, and clears the chosen materials.
				case (int)STATE.Intensify:
					MainView.Sort.Refresh(IsSortGroup, (int)Sort);
					ClearMaterialCardItem();

					SetStateMainInfo(isRefresh: true);
					break;
			}
		}

		/// <summary>
		/// Tapping the overlay closes the sort dropdown without changing the sort.
		/// </summary>
		void OnBlock()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			MainView.Block.gameObject.SetActive(false);
			MainView.Sort.Close();
		}

		/// <summary>
		/// Toggles the sort dropdown, opening or closing the variant for the current Sort and
		/// showing the overlay only while it is open.
		/// </summary>
		void OnSortSwitch()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			if (!MainView.Sort.IsOpened)
			{
				MainView.Block.gameObject.SetActive(true);

				// The dropdown's group toggle reflects whichever flag the current state uses.
				bool isSortGroup = (State != (int)STATE.Intensify) ? IsSortGroup : IsSortGroupForMaterialCard;
				switch (Sort)
				{
					case CARD_SORT.Newest:
						MainView.Sort.OpenNewest(isSortGroup);
						break;

					case CARD_SORT.HighGrade:
						MainView.Sort.OpenHighGrade(isSortGroup);
						break;

					case CARD_SORT.LowGrade:
						MainView.Sort.OpenLowGrade(isSortGroup);
						break;
				}
			}
			else
			{
				MainView.Block.gameObject.SetActive(false);

				switch (Sort)
				{
					case CARD_SORT.Newest:
						MainView.Sort.CloseNewest();
						break;

					case CARD_SORT.HighGrade:
						MainView.Sort.CloseHighGrade();
						break;

					case CARD_SORT.LowGrade:
						MainView.Sort.CloseLowGrade();
						break;
				}
			}
		}

		/// <summary>
		/// Flips the group filter for the current context, then re-enters the current state so the
		/// list is rebuilt with it.
		/// </summary>
		void OnSortGroup()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			if (State != (int)STATE.Intensify)
			{
				IsSortGroup = !IsSortGroup;
				MainView.Sort.Refresh(IsSortGroup, (int)Sort);
			}
			else
			{
				IsSortGroupForMaterialCard = !IsSortGroupForMaterialCard;
				MainView.Sort.Refresh(IsSortGroupForMaterialCard, (int)Sort);
			}

			// Equip calls SetStateEquip, which does not rebuild CardList, so the new filter shows
			// only once the list is next rebuilt.
			switch (State)
			{
				case (int)STATE.Default:
					SetStateDefault(isRefresh: true);
					break;

				case (int)STATE.MainInfo:
					SetStateMainInfo(isRefresh: true);
					break;

				case (int)STATE.Equip:
					SetStateEquip();
					break;

				case (int)STATE.Intensify:
					SetStateIntensify(isRefresh: true);
					break;
			}
		}

		/// <summary>
		/// Saves the chosen sort to prefs, closes the dropdown and re-enters the current state to
		/// re-sort the list.
		/// </summary>
		void OnSortSelect(CARD_SORT sort)
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			// Written before the switch below, so the dropdown closes on the newly chosen variant.
			Sort = sort;

			MainView.Block.gameObject.SetActive(false);

			switch (Sort)
			{
				case CARD_SORT.Newest:
					MainView.Sort.CloseNewest();
					break;

				case CARD_SORT.HighGrade:
					MainView.Sort.CloseHighGrade();
					break;

				case CARD_SORT.LowGrade:
					MainView.Sort.CloseLowGrade();
					break;
			}

			switch (State)
			{
				case (int)STATE.Default:
					SetStateDefault(isRefresh: true);
					break;

				case (int)STATE.MainInfo:
					SetStateMainInfo(isRefresh: true);
					break;

				case (int)STATE.Equip:
					SetStateEquip();
					break;

				case (int)STATE.Intensify:
					SetStateIntensify(isRefresh: true);
					break;
			}
		}

		/// <summary>
		/// Moves the group carousel one page left or right.
		/// </summary>
		void OnGroupArrow(bool isLeft)
		{
			SoundFx.Play(AssetControl.SOUND_SLIDEGROUPLIST);
			// Stepping from NextFirstIndex rather than CurrentFirstIndex makes repeated taps add
			// up: a target of 3 becomes 2 after a left tap.
			int currentGroupIndex = MainView.GroupListPanel.NextFirstIndex;
			int delta = isLeft ? -1 : 1;
			MainView.GroupListPanel.SetFirstIndex(currentGroupIndex + delta, true);
		}


		/// <summary>
		/// Opens MainInfo for a member slot of the group on screen; index is the slot taken from
		/// the tapped object's name.
		/// </summary>
		void OnGroupCard(int index)
		{
			SoundFx.Play(AssetControl.SOUND_CARDSELECT);

			// The selection is made only while MainView.IsGroupListMoving is true.
			if (MainView.IsGroupListMoving)
			{
				// The selected group is taken from the carousel, so the tapped slot is matched to
				// the group actually shown.
				InventoryControl.SelectedGroupIndex = MainView.GroupListPanel.CurrentFirstIndex;
				InventoryControl.GroupItem groupItem = InventoryControl.DisplayGroupList[InventoryControl.SelectedGroupIndex];

				// A group's ArtistList and CardItemList are read with the same index, so position
				// i gives the artist and that artist's card.
				SelectedArtistData = groupItem.Group.ArtistList[index];
				SelectedCardItem = groupItem.CardItemList[index];

				SetStateMainInfo(isRefresh: true);
			}
		}

		/// <summary>
		/// Handles a tap on the card list; index is already converted from the panel item name to a
		/// CardList position.
		/// </summary>
		void OnCard(int index)
		{
			// Taps are handled only while MainView.IsCardListMoving is true.
			if (MainView.IsCardListMoving)
			{
				InventoryControl.CardItem cardItem = CardList[index];

				switch (State)
				{
					case (int)STATE.Default:
						SoundFx.Play(AssetControl.SOUND_CARDSELECT);

						// Moves the carousel to the card's group when that group is displayed; a
						// DisplayIndex of -1 leaves the selected group unchanged.
						InventoryControl.GroupItem findGroupItem = InventoryControl.FindToGroupItem(cardItem.Card.GroupCode);
						if (findGroupItem.DisplayIndex != -1)
							InventoryControl.SelectedGroupIndex = findGroupItem.DisplayIndex;
						SelectedArtistData = cardItem.Card.Artist;
						SelectedCardItem = cardItem;

						SetStateMainInfo(isRefresh: true);
						break;

					case (int)STATE.MainInfo:
						SoundFx.Play(AssetControl.SOUND_CARDSELECT);

						// With no selected card or an equipped one, the tapped card becomes the
						// equip candidate; otherwise it replaces the unequipped selection.
						if (SelectedCardItem == null || (SelectedCardItem != null && SelectedCardItem.IsEquip))
						{
							EquippedCardItem = cardItem;

							SetStateEquip();
						}
						else
						{
							SelectedCardItem = cardItem;

							SetStateMainInfo(isRefresh: true);
						}
						break;

					// Cards cannot be picked while comparing for equip.
					case (int)STATE.Equip:
						break;

					// Tapping a material card removes it; tapping any other card adds it if the
					// material cap is not reached.
					case (int)STATE.Intensify:
						if (cardItem.IsMaterial)
						{
							SoundFx.Play(AssetControl.SOUND_UNEQUIP);

							UnregistMaterialCardItem(cardItem);

							SetStateIntensify(isRefresh: false);
						}
						else if (MaterialCardItem.Count < InventoryControl.MaxMaterial)
						{
							SoundFx.Play(AssetControl.SOUND_EQUIP);

							// A max-level selected card takes one material at most; the equip
							// sound has already played before this check.
							if (SelectedCardItem.IsMaxLevel && 0 < MaterialCardItem.Count)
								break;

							RegistMaterialCardItem(cardItem);

							SetStateIntensify(isRefresh: false);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Marks the card and appends it; the flag and the list must change together so the
		/// material mark matches MaterialCardItem.
		/// </summary>
		void RegistMaterialCardItem(InventoryControl.CardItem cardItem)
		{
			cardItem.IsMaterial = true;
			MaterialCardItem.Add(cardItem);
		}

		/// <summary>
		/// Reverse of RegistMaterialCardItem: clears the flag and removes the card from the
		/// material list.
		/// </summary>
		void UnregistMaterialCardItem(InventoryControl.CardItem cardItem)
		{
			cardItem.IsMaterial = false;
			MaterialCardItem.Remove(cardItem);
		}

		/// <summary>
		/// Sells the selected card after confirmation; textures used by the card are preloaded
		/// first, so the popup can show the large card image.
		/// </summary>
		void OnSell()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			if (SelectedCardItem != null)
			{
				List<WWWFile.DownloadPath> list = new List<WWWFile.DownloadPath>();
				SelectedCardItem.ExtractPath(list);

				LoadingIndicator.Active();
				AssetControl.PreloadTexture(list, () =>
				{
					LoadingIndicator.Complete();

					CardSellPopup.Params param = new CardSellPopup.Params();
					param.icon = LocaleControl.GetString(50601001);
					param.title = LocaleControl.GetString(50602001);
					param.message = LocaleControl.GetString(50603001);
					param.btnOkText = LocaleControl.GetString(50604001);
					param.btnCancelText = LocaleControl.GetString(50604002);
					param.cardParam = ViewControl.GetCardViewData(CardControl.SIZE.Large, SelectedCardItem);
					param.price = SelectedCardItem.SellPrice;

					// Only the OK button sends the sale; the callback here does nothing beyond
					// completing the loading indicator.
					Popup.Open("Popup_Card_Sell", param, (pop, btn) =>
					{
						if (btn.isOk)
						{
							LoadingIndicator.Active();
							InventoryControl.Sell(SelectedCardItem, (result) =>
							{
								LoadingIndicator.Complete();
							});
						}
					});
				});
			}
		}

		/// <summary>
		/// Starts intensifying the selected card with a fresh price rate, no materials and the
		/// group filter off.
		/// </summary>
		void OnIntensify()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			IsSortGroupForMaterialCard = false;
			MainView.Sort.Refresh(IsSortGroupForMaterialCard, (int)Sort);

			// Taken once here and reused for every price calculation until a price mismatch
			// refetches it.
			priceRate = InventoryControl.GetInensifyTime();

			ClearMaterialCardItem();

			SetStateIntensify(isRefresh: true);
		}

		/// <summary>
		/// Clears the material mark from every card in CardList, then empties the material list.
		/// </summary>
		void ClearMaterialCardItem()
		{
			for (int i = 0; i < CardList.Count; i++)
				CardList[i].IsMaterial = false;
			MaterialCardItem.Clear();
		}

		/// <summary>
		/// Starts an equip comparison: the unequipped selection becomes the candidate, and the
		/// selection becomes the first equipped card in the list.
		/// </summary>
		void OnEquip()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			if (SelectedCardItem != null && !SelectedCardItem.IsEquip)
			{
				EquippedCardItem = SelectedCardItem;
				SelectedCardItem = null;

				// 등록된 카드 찾기
				int listSize = CardList.Count;
				// In MainInfo the list holds only the artist's cards, so this finds that artist's
				// equipped card; if there is none, SelectedCardItem stays null.
				for (int i = 0; i < listSize; i++)
				{
					InventoryControl.CardItem findCardItem = CardList[i];
					if (findCardItem.IsEquip)
					{
						SelectedCardItem = findCardItem;
						break;
					}
				}

				SetStateEquip();
			}
		}

		/// <summary>
		/// Asks InventoryControl to unequip the selected card when it is equipped; the screen
		/// changes come from later updates, not from this callback.
		/// </summary>
		void OnUnequip()
		{
			SoundFx.Play(AssetControl.SOUND_UNEQUIP);

			if (SelectedCardItem != null && SelectedCardItem.IsEquip)
			{
				LoadingIndicator.Active();
				InventoryControl.Unequip(SelectedCardItem, (result) =>
				{
					LoadingIndicator.Complete();
				});
			}
		}

		/// <summary>
		/// Sends the equip request for the candidate. Only EquipSlotExcess has its own handling, a
		/// notice popup; Ok and any other result only close the indicator.
		/// </summary>
		void OnExecuteEquip()
		{
			SoundFx.Play(AssetControl.SOUND_EQUIP);

			if (EquippedCardItem != null)
			{
				LoadingIndicator.Active();
				InventoryControl.Equip(EquippedCardItem, (result) =>
				{
					LoadingIndicator.Complete();

					switch (result)
					{
						case InventoryControl.EQUIP_RESULT.Ok:
							break;

						case InventoryControl.EQUIP_RESULT.EquipSlotExcess:
							Except_EquipSlotExcess();
							break;
					}
				});
			}
		}

		/// <summary>
		/// Shows a one-button notice that the equip slots are over their limit.
		/// </summary>
		void Except_EquipSlotExcess()
		{
			var param = new Popup.Params();
			param.icon = LocaleControl.GetString(50404007);
			param.title = LocaleControl.GetString(50404008);
			param.message = LocaleControl.GetString(50404009);
			param.btnOkText = LocaleControl.GetString(50404010);
			Popup.Open("Popup_Notice_1Btn", param, (pop, btn) => { });
		}

		/// <summary>
		/// Removes the material at the tapped slot of the intensify panel; index counts slots in
		/// MaterialCardItem order.
		/// </summary>
		void OnMaterialCard(int index)
		{
			// Empty slots have indices at or past Count and are ignored.
			if (MaterialCardItem != null && index < MaterialCardItem.Count)
			{
				SoundFx.Play(AssetControl.SOUND_UNEQUIP);

				InventoryControl.CardItem cardItem = MaterialCardItem[index];
				if (cardItem != null)
				{
					UnregistMaterialCardItem(cardItem);

					if (State == (int)STATE.Intensify)
						SetStateIntensify(isRefresh: false);
				}
			}
		}

		/// <summary>
		/// Fills the materials automatically from the lowest-grade cards in the current list.
		/// </summary>
		void OnRecommand()
		{
			SoundFx.Play(AssetControl.SOUND_EQUIP);

			if (0 < CardList.Count)
			{
				// Sorts a copy so CardList keeps its on-screen order.
				FastArray<InventoryControl.CardItem> list = new FastArray<InventoryControl.CardItem>(8);
				for (int i = 0; i < CardList.Count; i++)
					list.Add(CardList[i]);
				list.Sort(InventoryControl.CompareWithLowGrade);

				int materialCardItemMaxSize = InventoryControl.MaxMaterial;
				// Takes one card for a max-level selection, otherwise up to MaxMaterial: with 3
				// cards and a cap of 5 it picks 3, and with 9 cards it picks 5.
				int size = (SelectedCardItem != null && SelectedCardItem.IsMaxLevel) ? 1 : (list.Count < materialCardItemMaxSize ? list.Count : materialCardItemMaxSize);

				ClearMaterialCardItem();
				for (int i = 0; i < size; i++)
					RegistMaterialCardItem(list[i]);

				if (State == (int)STATE.Intensify)
					SetStateIntensify(isRefresh: false);
			}
		}

		/// <summary>
		/// Checks the cost against the user's points, preloads every image the result popup needs,
		/// then opens the intensify popup. It acts on the result it gets back.
		/// </summary>
		void OnIntensifyTry()
		{
			SoundFx.Play(AssetControl.SOUND_SELECT);

			// IntensifyPrice is the value from the latest GetCardIntensifyViewData, that is, what
			// the panel currently shows.
			if (IntensifyPrice <= UserControl.RhythmPoint)
			{
				// Nothing happens without a selected card and at least one material.
				if (SelectedCardItem != null && MaterialCardItem != null && 0 < MaterialCardItem.Count)
				{
					LoadingIndicator.Active();

					List<WWWFile.DownloadPath> list = new List<WWWFile.DownloadPath>();
					// Success and failure images are added to the preload list so the popup can
					// show either outcome.
					list.Add(SelectedCardItem.IsRCard ? InventoryControl.IntensifySucceedRImageDownloadPath : InventoryControl.IntensifySucceedImageDownloadPath);
					list.Add(InventoryControl.IntensifyFailedImageDownloadPath);

					SelectedCardItem.ExtractPath(list);
					for (int i = 0; i < MaterialCardItem.Count; i++)
						MaterialCardItem[i].ExtractPath(list);

					AssetControl.PreloadTexture(list, () =>
					{
						LoadingIndicator.Complete();

						CardIntensifyPopup.Params param = new CardIntensifyPopup.Params();

						// Popup common.
						param.icon = LocaleControl.GetString(120201001);
						param.btnOkText = LocaleControl.GetString(120204001);
						param.btnCancelText = LocaleControl.GetString(120204002);
						param.succeedPath = SelectedCardItem.IsRCard ? InventoryControl.IntensifySucceedRImageDownloadPath : InventoryControl.IntensifySucceedImageDownloadPath;
						param.failedPath = InventoryControl.IntensifyFailedImageDownloadPath;
						param.selectCardItem = SelectedCardItem;
						param.materialCardItem = MaterialCardItem;

						// Customize the message.
						if (!SelectedCardItem.IsRCard)
						{
							if (!SelectedCardItem.IsMaxLevel)
								param.title = LocaleControl.GetString(120202001);
							else
								param.title = LocaleControl.GetString(120202002);
						}
						else
						{
							param.title = LocaleControl.GetString(120202003);
						}

						// One price per material whose pair exists in CardIntensifyControl; pairs
						// with no entry add nothing, so the list can be shorter than the
						// materials.
						param.price = new List<int>();
						for (int i = 0; i < MaterialCardItem.Count; i++)
						{
							InventoryControl.CardItem cardItem = MaterialCardItem[i];
							if (cardItem != null)
							{
								CardIntensifyControl.Item control = CardIntensifyControl.Find(SelectedCardItem.IntensifyCode, cardItem.IntensifyCode);
								if (control != null)
									param.price.Add(control.Price);
							}
						}

						// Passes the same rate the panel used, so the popup divides prices the
						// same way.
						param.priceRate = priceRate;

						// R cards use a separate popup prefab.
						Popup.OpenByScene((SelectedCardItem.IsRCard) ? "Popup_Card_Intensify_R" : "Popup_Card_Intensify", param, (pop, btn1) =>
						{
							CardIntensifyPopup.Result result = (CardIntensifyPopup.Result)btn1;
							// On success the materials are cleared, and a card that reached max
							// level is shown in MainInfo instead of staying in Intensify.
							if (result.isOk)
							{
								ClearMaterialCardItem();

								// 최고 레벨이면 진화된 카드를 모든 단계에서 보여준다
								if (result.isMaxLevel)
									SetStateMainInfo(isRefresh: true);
								else
									SetStateIntensify(isRefresh: true);
							}
							else if (result.isMissMatchPrice)
							{
								// 가격이 변경되었습니다.
								priceRate = InventoryControl.GetInensifyTime();
								// The rate is refetched and the intensify view rebuilt so the
								// displayed price matches the new rate.
								SetStateIntensify(isRefresh: true);
							}
							else if (result.isNotEnough)
							{
								// 루비가 부족합니다. 충전하시겠습니까?
								ViewControl.OpenShop(ShopPopup.TYPE.Gold, null);
							}
						});
					});
				}
			}
			else
			{
				// 루비가 부족 합니다.
				ViewControl.OpenGoldShortagePopup(() =>
				{
					ViewControl.OpenShop(ShopPopup.TYPE.Gold, null);
				});
			}
		}

		/// <summary>
		/// Circular-panel callback: fills a pooled group object with data for the group at
		/// offsetIndex.
		/// </summary>
		void GroupUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)
		{
			int offsetIndex = e.offsetIndex;

			// offsetIndex indexes the data list, while controlOriginalArrayIndex picks which
			// pooled view object to reuse.
			InventoryControl.GroupItem groupItem = InventoryControl.DisplayGroupList[offsetIndex];
			GroupObject gruopObject = MainView.GroupObjectList[e.controlOriginalArrayIndex];

			// 쉐어드 파라미터를 얻어온다
			GroupObject.Params groupObjectShared = gruopObject.GetSharedParam();
			// The objects' own shared parameter instances are collected so GetGroupViewData fills
			// them in place rather than creating new ones.
			CardObject.Params[] cardObjectShared = new CardObject.Params[gruopObject.CardObjectList.Length];
			for (int i = 0; i < gruopObject.CardObjectList.Length; i++)
			{
				CardObject cardObject = gruopObject.CardObjectList[i];
				cardObjectShared[i] = cardObject.GetSharedParam();
			}

			gruopObject.Refresh(GetGroupViewData(groupItem, groupObjectShared, cardObjectShared));
		}

		/// <summary>
		/// Page-change callback for the group carousel: plays the slide sound and updates the page
		/// label.
		/// </summary>
		void GroupUpdatePage(UIDraggableCircularPanel.OnEventUpdatePageParam e)
		{
			if (IsFirst)
			{
				IsFirst = false;
				return;
			}

			SoundFx.Play(AssetControl.SOUND_SLIDEGROUPLIST);

			// The label is one-based: page index 0 shows as 1.
			MainView.PageCount = e.pageIndex + 1;
		}

		/// <summary>
		/// Circular-panel callback that draws the card at offsetIndex into a pooled card object,
		/// including its equip, material and new marks.
		/// </summary>
		void CardUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)
		{
			int offsetIndex = e.offsetIndex;

			InventoryControl.CardItem cardItem = CardList[offsetIndex];
			CardObject cardObject = MainView.CardObjectList[e.controlOriginalArrayIndex];

			cardObject.Refresh(ViewControl.GetCardViewData(CardControl.SIZE.Small, cardItem, null, cardObject.GetSharedParam()));
			cardObject.RefreshMark(GetCardMarkViewData(cardItem, cardObject.GetSharedParamMark()));
		}

		/// <summary>
		/// Rebuilds CardList from every owned card using the given filter and group flag, sorts it
		/// by Sort and resizes the panel.
		/// </summary>
		void OpenCardList(bool isSort, EXTRACT_TYPE type)
		{
			// Stored before the loop, so the filter checks and later UpdateCardGet calls use this
			// type.
			ExtractType = type;

			CardList.Clear();
			foreach (InventoryControl.CardItem cardItem in InventoryControl.CardMap.Values)
			{
				if (ExtractType == EXTRACT_TYPE.All)
				{
					AddCardItem(isSort, cardItem);
				}
				else if (ExtractType == EXTRACT_TYPE.Artist)
				{
					ExtractWithArtist(isSort, cardItem, SelectedCardItem, SelectedArtistData);
				}
				else if (ExtractType == EXTRACT_TYPE.Material)
				{
					ExtractWithMaterialCard(isSort, cardItem, SelectedCardItem);
				}
			}

			// An unknown Sort value leaves the list in CardMap order.
			switch (Sort)
			{
				case CARD_SORT.Newest:
					// 최신부터
					CardList.Sort(InventoryControl.CompareWithNewest);
					break;
				case CARD_SORT.HighGrade:
					// 높은 등급부터
					CardList.Sort(InventoryControl.CompareWithHighGrade);
					break;
				case CARD_SORT.LowGrade:
					// 낮은 등급부터
					CardList.Sort(InventoryControl.CompareWithLowGrade);
					break;
			}

			// Sets the panel's item count to the rebuilt list size, which drives the
			// CardUpdateData calls.
			MainView.CardListPanel.SetItemCount(CardList.Count, 0f, true);
		}

		/// <summary>
		/// Final filter stage shared by every extract type: with isSort only cards from the
		/// selected group are added.
		/// </summary>
		void AddCardItem(bool isSort, InventoryControl.CardItem cardItem)
		{
			if (!isSort)
			{
				CardList.Add(cardItem);
			}
			else
			{
				// 그룹별로 조회, 그룹 카드 테이블 코드 선택
				if (cardItem.Card.GroupCode == InventoryControl.SelectedGroupCode)
				{
					CardList.Add(cardItem);
				}
			}
		}

		/// <summary>
		/// Keeps cards of the selected artist other than the selected card itself, matched by
		/// ObjectID.
		/// </summary>
		void ExtractWithArtist(bool isSort, InventoryControl.CardItem cardItem, InventoryControl.CardItem selectedCardItem, ArtistControl.Data selectedArtistData)
		{
			if (cardItem.Card.ArtistCode == selectedArtistData.Code)
			{
				// 선택된 카드가 같지 않으면 추가
				if (selectedCardItem == null || cardItem.ObjectID != selectedCardItem.ObjectID)
					AddCardItem(isSort, cardItem);
			}
		}

		/// <summary>
		/// Keeps cards that may be used as material for selectedCardItem. Equipped cards and the
		/// selected card are always excluded.
		/// </summary>
		void ExtractWithMaterialCard(bool isSort, InventoryControl.CardItem cardItem, InventoryControl.CardItem selectedCardItem)
		{
			// 선택된 카드와 같지 않으면 추가
			if (!cardItem.IsEquip && cardItem.ObjectID != selectedCardItem.ObjectID)
			{
				// An R card below MaxRCardLevel accepts any other card; at MaxRCardLevel or above
				// the list stays empty.
				if (selectedCardItem.IsRCard)
				{
					if (selectedCardItem.Level < InventoryControl.MaxRCardLevel)
						AddCardItem(isSort, cardItem);
				}
				else
				{
					// A normal card below max accepts any card; at max only cards with the same
					// artist, grade bonus and level are added.
					if (selectedCardItem.Level < InventoryControl.MaxCardLevel)
					{
						AddCardItem(isSort, cardItem);
					}
					else
					{
						// 선택된 카드가 최대치이면 조건이 다르게 적용된다
						if (cardItem.Card.ArtistCode == selectedCardItem.Card.ArtistCode &&
							cardItem.CardGradeBonusValue == selectedCardItem.CardGradeBonusValue &&
							cardItem.Level == selectedCardItem.Level)
						{
							AddCardItem(isSort, cardItem);
						}
					}
				}
			}
		}

		#region "ViewData"

		/// <summary>
		/// Builds the mark overlay for a list card, writing into the shared instance when given
		/// one; each mark texture is null when its flag is off. Returns null for a null card.
		/// </summary>
		CardObject.ParamsMark GetCardMarkViewData(InventoryControl.CardItem cardItem, CardObject.ParamsMark shared = null)
		{
			if (cardItem != null)
			{
				CardObject.ParamsMark viewData = shared != null ? shared : new CardObject.ParamsMark();
				viewData.equipMarkTexture = cardItem.IsEquip ? InventoryControl.EquipMarkTexture : null;
				viewData.materialMarkTexture = cardItem.IsMaterial ? InventoryControl.MaterialMarkTexture : null;
				viewData.newMarkTexture = cardItem.IsNew ? InventoryControl.NewMarkTexture : null;
				return viewData;
			}
			return null;
		}

		/// <summary>
		/// Turns a group entry into carousel view data, reusing groupShared and the per-slot
		/// cardShared when given. Returns null for a null group.
		/// </summary>
		GroupObject.Params GetGroupViewData(InventoryControl.GroupItem groupItem, GroupObject.Params groupShared = null, CardObject.Params[] cardShared = null)
		{
			if (groupItem != null)
			{
				GroupObject.Params viewData = groupShared != null ? groupShared : new GroupObject.Params();

				// 최대 소환자 인원
				int memberMaxCount = groupItem.Group.MemberCount;
				// 그룹 능력치 요약 숫자
				int summaryMaxCount = groupItem.Group.SummaryCount;

				viewData.name = groupItem.Group.Name;
				viewData.memberCount = memberMaxCount;
				viewData.summaryCount = summaryMaxCount;

				// One card parameter per member, pairing CardItemList[i] with ArtistList[i] and
				// the matching shared card parameter.
				viewData.cardParams = new FastArray<CardObject.Params>(memberMaxCount);
				for (int i = 0; i < memberMaxCount; i++)
				{
					CardObject.Params cardViewData = ViewControl.GetCardViewData(CardControl.SIZE.Small, groupItem.CardItemList[i], groupItem.Group.ArtistList[i], cardShared[i]);
					viewData.cardParams.Add(cardViewData);
				}

				// A positive bonus is shown with a leading plus (a bonus of 5 gives "+5"); zero or
				// less shows no text.
				viewData.gradeValue = groupItem.GradeCode;
				if (0 < groupItem.GradeBonusValue)
					viewData.gradeText = string.Format("+{0}", groupItem.GradeBonusValue.ToCommaSeparatedString());
				else
					viewData.gradeText = string.Empty;

				// 테마
				ThemeControl.Data themeData = ThemeControl.Find(groupItem.ThemeCode);
				// With no theme found, the level shows as 0 and themePath is left as it was.
				if (themeData != null)
				{
					viewData.themeLevel = groupItem.ThemeLevel;
					viewData.themePath = themeData.LargeNameImageDownloadPath;
				}
				else
				{
					viewData.themeLevel = 0;
				}

				// Only theme levels 1 to 3 set themeText.
				switch (groupItem.ThemeLevel)
				{
					case 1:
						viewData.themeText = LocaleControl.GetString(10600101);
						break;
					case 2:
						viewData.themeText = LocaleControl.GetString(10600102);
						break;
					case 3:
						viewData.themeText = LocaleControl.GetString(10600103);
						break;
				}

				viewData.summary = new FastArray<string>(summaryMaxCount);
				for (int i = 0; i < summaryMaxCount; i++)
				{
					// Only VOCAL, DANCE and RHYTHM add text, so summary may hold fewer entries
					// than SummaryCount.
					PositionType summaryType = groupItem.Group.Summary[i];
					switch (summaryType)
					{
						case PositionType.VOCAL:
							viewData.summary.Add(LocaleControl.GetString(51003001));
							break;
						case PositionType.DANCE:
							viewData.summary.Add(LocaleControl.GetString(51003002));
							break;
						case PositionType.RHYTHM:
							viewData.summary.Add(LocaleControl.GetString(51003003));
							break;
					}
				}
				return viewData;
			}
			return null;
		}

		/// <summary>
		/// Builds the detail panel data; the card fields stay at defaults for a null card, but the
		/// labels are always filled.
		/// </summary>
		InvenCardMain.Params GetCardMainViewData(InventoryControl.CardItem cardItem)
		{
			var viewData = new InvenCardMain.Params();

			if (cardItem != null)
			{
				viewData.birthdayText = cardItem.Card.Artist.Birthday;
				viewData.debutText = cardItem.Card.Artist.Debut;
				viewData.debutAlbumText = cardItem.Card.Artist.DebutAlbum;
				viewData.isRCard = cardItem.IsRCard;
				viewData.isMaxLevel = cardItem.IsMaxLevel;
				viewData.isEquip = cardItem.IsEquip;
			}

			viewData.maxLevelText = LocaleControl.GetString(50404006);
			viewData.ratingupText = LocaleControl.GetString(50404005);
			viewData.upgradeText = LocaleControl.GetString(50404004);
			viewData.powerupText = LocaleControl.GetString(50404003);
			return viewData;
		}

		/// <summary>
		/// Builds the large card panel data. The card view, ability and theme parameters are
		/// requested even for a null card. otherCardItem, when given, turns score and energy into
		/// deltas, and isSell is kept only for a non-null card.
		/// </summary>
		InvenCardInfo.Params GetCardInfoViewData(InventoryControl.CardItem cardItem, ArtistControl.Data artistData, InventoryControl.CardItem otherCardItem = null, bool isSell = false)
		{
			var viewData = new InvenCardInfo.Params();

			viewData.cardParam = ViewControl.GetCardViewData(CardControl.SIZE.Large, cardItem, artistData);
			viewData.abilityParam = ViewControl.GetAbilityInfoViewData(cardItem);
			viewData.themeParam = ViewControl.GetThemeInfoViewData(cardItem);

			if (cardItem != null)
			{
				// 카드를 비교하려면
				if (otherCardItem != null)
				{
					// Positive means this card is stronger: a score of 1200 against 1000 gives
					// +200.
					viewData.deltaScore = cardItem.Score - otherCardItem.Score;
					viewData.deltaEnergy = cardItem.Energy - otherCardItem.Energy;
				}
				else
				{
					viewData.deltaScore = 0;
					viewData.deltaEnergy = 0;
				}

				viewData.themeNameText = cardItem.Card.Theme.Name;
				viewData.isEquip = cardItem.IsEquip;
				viewData.isSell = isSell;
			}
			else
			{
				viewData.deltaScore = 0;
				viewData.deltaEnergy = 0;
				viewData.themeNameText = null;
				viewData.isEquip = false;
				viewData.isSell = false;
			}

			// The group name is filled only when the artist's group is found; the artist name
			// needs only artistData.
			if (artistData != null)
			{
				GroupControl.Data groupData = GroupControl.Find(artistData.GroupCode);
				if (groupData != null)
				{
					viewData.groupNameText = groupData.Name;
				}
				viewData.artistNameText = artistData.Name;
			}
			return viewData;
		}

		/// <summary>
		/// Builds the intensify panel and sets IntensifyPrice: the total price and the summed
		/// success rate come from the material pairs found in CardIntensifyControl.
		/// </summary>
		InvenCardIntensify.Params GetCardIntensifyViewData(InventoryControl.CardItem cardItem, FastArray<InventoryControl.CardItem> materialCardItems)
		{
			InvenCardIntensify.Params viewData = new InvenCardIntensify.Params();

			// Sized by material count, though the loop below always produces MaxMaterial slot
			// entries.
			FastArray<CardIntensifyControl.Item> controlItems = new FastArray<CardIntensifyControl.Item>(materialCardItems.Count);
			FastArray<MaterialObject.Params> materials = new FastArray<MaterialObject.Params>(materialCardItems.Count);

			// Every slot up to MaxMaterial gets an entry, filled slots first and empty ones after,
			// so the panel always shows a fixed number of slots.
			for (int i = 0; i < InventoryControl.MaxMaterial; i++)
			{
				// 재료카드 라인 추가
				if (i < materialCardItems.Count)
				{
					InventoryControl.CardItem materialCardItem = materialCardItems[i];

					// Find may return null. Such a pair has no entry and is skipped for the
					// loop below.
					CardIntensifyControl.Item controlItem = CardIntensifyControl.Find(cardItem.IntensifyCode, materialCardItem.IntensifyCode);
					if (controlItem != null)
						controlItems.Add(controlItem);

					materials.Add(GetMaterialCardObject(cardItem, materialCardItem, i));
				}
				else
				{
					materials.Add(GetMaterialCardObject(cardItem, null, i));
				}
			}

			// Rates are summed here and averaged per material in ProbabilityPercent.
			double rate = 0.0d;
			int totalPrice = 0;
			for (int i = 0; i < controlItems.Count; i++)
			{
				rate += controlItems[i].Rate;
				// Each price is divided by priceRate and truncated before summing: a price of 301
				// at rate 2 adds 150.
				double subPrice = controlItems[i].Price / priceRate;
				totalPrice += (int)System.Math.Truncate(subPrice);
			}

			// Stored so OnIntensifyTry checks against the same total the panel displays.
			IntensifyPrice = totalPrice;

			if (cardItem != null)
			{
				viewData.isRCard = cardItem.IsRCard;
				viewData.isMaxLevel = cardItem.IsMaxLevel;

				// Normal cards below max and R cards get a probability band; a normal card at max
				// shows fixed header and result text instead.
				if (cardItem.IsRCard == false)
				{
					if (cardItem.IsMaxLevel == false)
					{
						viewData.probabilityHeaderText = LocaleControl.GetString(50503002);
						ProbabilityPercent(rate, materialCardItems.Count, out viewData.probabilityText, out viewData.isLow);
					}
					else
					{
						viewData.probabilityHeaderText = LocaleControl.GetString(50503003);
						viewData.probabilityText = LocaleControl.GetString(50503005);
					}
				}
				else
				{
					viewData.probabilityHeaderText = LocaleControl.GetString(50503004);
					ProbabilityPercent(rate, materialCardItems.Count, out viewData.probabilityText, out viewData.isLow);
				}
			}

			viewData.materialCardParam = materials;
			viewData.totalPrice = totalPrice;
			return viewData;
		}

		/// <summary>
		/// Maps the average material rate to a band label and a low flag.
		/// </summary>
		void ProbabilityPercent(double rate, int materialCount, out string probabilityText, out bool isLow)
		{
			// Average over the materials: rates 30 and 50 over two materials give 40; a rate of 0
			// or less gives 0.
			double percent = 0.0d < rate ? (rate / materialCount) : 0.0d;
			probabilityText = string.Empty;
			isLow = false;

			// Bands are half-open, from Intensify_Percent_1 upward; a percent above
			// Intensify_Percent_4 matches none and leaves empty text with isLow false.
			if (percent <= InventoryControl.Intensify_Percent_1)
			{
				probabilityText = LocaleControl.GetString(50703001);
				isLow = true;
			}
			else if (InventoryControl.Intensify_Percent_1 < percent && percent <= InventoryControl.Intensify_Percent_2)
			{
				probabilityText = LocaleControl.GetString(50703002);
				isLow = true;
			}
			else if (InventoryControl.Intensify_Percent_2 < percent && percent <= InventoryControl.Intensify_Percent_3)
			{
				probabilityText = LocaleControl.GetString(50703003);
				isLow = false;
			}
			else if (InventoryControl.Intensify_Percent_3 < percent && percent <= InventoryControl.Intensify_Percent_4)
			{
				probabilityText = LocaleControl.GetString(50703004);
				isLow = false;
			}
		}

		/// <summary>
		/// Builds one material slot: flags come from the target card, and card image, score and
		/// energy come from the material when present.
		/// </summary>
		MaterialObject.Params GetMaterialCardObject(InventoryControl.CardItem cardItem, InventoryControl.CardItem materialCardItem, int index)
		{
			MaterialObject.Params viewData = new MaterialObject.Params();
			if (cardItem != null)
			{
				viewData.isRCard = cardItem.IsRCard;
				// For a max-level normal card, slot 0 is shown as open (not max level) and every
				// other slot as max level, matching the single-material rule in OnCard and
				// OnRecommand.
				viewData.isMaxLevel = (cardItem.IsRCard == false && cardItem.IsMaxLevel && index == 0) ? false : cardItem.IsMaxLevel;
			}
			if (materialCardItem != null)
			{
				viewData.cardParam = ViewControl.GetCardViewData(CardControl.SIZE.Small, materialCardItem);
				viewData.score = materialCardItem.Score;
				viewData.energy = materialCardItem.Energy;
			}
			return viewData;
		}

		#endregion
	}
}
