/*
 * Inventory screen view that holds the group list, card list, card detail panels, sort controls
 * and counters, and turns each UI callback into a DoEvent call with an EVENT number and the
 * sender. Awake registers the group and card objects with the base view under "group" and "card".
 * The Show layout methods turn their own parts on without hiding the rest; ShowEquipLayout also
 * hides the back button and bottom area. Parts left on by an earlier layout stay on until HideInfo
 * turns them off. The four count properties keep their values only in label text.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view.main {
	public class InventoryView : MainView{
		/// <summary>
		/// Member order fixes the numbers sent through DoEvent, from Block = 0 to IntensifyTry =
		/// 18. Inserting or reordering members changes the codes the receiver sees.
		/// </summary>
		public enum EVENT : int{
			Block,
			SortSwitch,
			SortGroup,
			SortNewest,
			SortHighGrade,
			SortLowGrade,
			Shop,
			GroupArrowLeft,
			GroupArrowRight,
			GroupCard,
			Card,
			Sell,
			Intensify,
			Equip,
			Unequip,
			ExecuteEquip,
			MaterialCard,
			Recommend,
			IntensifyTry
		};

		public UIPanel FrontPanel;
		public UIPanel RearPanel;

		public Transform GroupListTrans;
		public UIDraggableCircularPanel GroupListPanel;
		public GroupObject[] GroupObjectList;

		public Transform CardListTrans;
		public UIDraggableCircularPanel CardListPanel;
		public CardObject[] CardObjectList;

		public UICache CardListArrow;
		public UICache CardListBase;
		public UILabel CardListCount;
		public UILabel CardListMaxCount;

		public InvenCardInfo SelectedCard;
		public InvenCardNone CardNone;
		public InvenCardMain CardMain;
		public InvenCardInfo CardEquip;
		public InvenCardIntensify CardIntensify;

		public CommonButton BtnShop;

		public SimpleButton BtnBack;

		public UICache GroupPageArrow;
		public UICache GroupPageBase;
		public UILabel GroupPageCount;
		public UILabel GroupPageMaxCount;

		public UICache Block;

		public InvenCardSort Sort;

        private void Awake()
        {
            AddViews("group", this.GroupObjectList);
            AddViews("card", this.CardObjectList);
        }

        private void OnBack(GameObject go)
        {
            // Block is 0, so back sends code 10001, which lies outside the EVENT range and cannot
            // collide with any member.
            DoEvent((int)EVENT.Block + 10001, go);
        }

        private void OnBlock(GameObject go)
        {
            DoEvent((int)EVENT.Block, go);
        }

        private void OnSortSwitch(GameObject go){
			DoEvent( (int)EVENT.SortSwitch, go );
		}
		private void OnSortGroup(GameObject go){
			DoEvent( (int)EVENT.SortGroup, go );
		}
		private void OnSortNewest(GameObject go){
			DoEvent( (int)EVENT.SortNewest, go );
		}
		private void OnSortHighGrade(GameObject go){
			DoEvent( (int)EVENT.SortHighGrade, go );
		}
		private void OnSortLowGrade(GameObject go){
			DoEvent( (int)EVENT.SortLowGrade, go );
		}

		private void OnShop(GameObject go){
			DoEvent( (int)EVENT.Shop, go );
		}

		private void OnGroupArrowLeft(GameObject go){
			DoEvent( (int)EVENT.GroupArrowLeft, go );
		}
		private void OnGroupArrowRight(GameObject go){
			DoEvent( (int)EVENT.GroupArrowRight, go );
		}
		private void OnGroupCard(GameObject go){
			DoEvent( (int)EVENT.GroupCard, go );
		}
		private void OnCard(GameObject go){
			DoEvent( (int)EVENT.Card, go );
		}

		private void OnSell(GameObject go){
			DoEvent( (int)EVENT.Sell, go );
		}
		private void OnIntensify(GameObject go){
			DoEvent( (int)EVENT.Intensify, go );
		}
		private void OnEquip(GameObject go){
			DoEvent( (int)EVENT.Equip, go );
		}
		private void OnUnequip(GameObject go){
			DoEvent( (int)EVENT.Unequip, go );
		}
		private void OnExecuteEquip(GameObject go){
			DoEvent( (int)EVENT.ExecuteEquip, go );
		}
		private void OnMaterialCard(GameObject go){
			DoEvent( (int)EVENT.MaterialCard, go );
		}
		private void OnRecommend(GameObject go){
			DoEvent( (int)EVENT.Recommend, go );
		}
		private void OnIntensifyTry(GameObject go){
			DoEvent( (int)EVENT.IntensifyTry, go );
		}

		public bool IsGroupListMoving{
			get{
				// Returns true when the group list is neither scrolling nor pressed, that is, when
				// it is at rest. IsCardListMoving does the same for the card list.
				return ( !this.GroupListPanel.IsMoving && !this.GroupListPanel.IsPressed ) ? true : false;
			}
		}

		public bool IsCardListMoving{
			get{
				return ( !this.CardListPanel.IsMoving && !this.CardListPanel.IsPressed ) ? true : false;
			}
		}

		public int PageCount{
			get{
				// A missing or destroyed label tests false, and then the getter returns 0 and the
				// setter does nothing. int.Parse throws if the label text is not a plain integer,
				// so the text is written through the setter.
				if( this.GroupPageCount && this.GroupPageCount.gameObject ){
					return int.Parse( this.GroupPageCount.text );
				}
				return 0;
			}
			set{
				if( this.GroupPageCount && this.GroupPageCount.gameObject ){
					this.GroupPageCount.text = value.ToString();
				}
			}
		}
		public int PageMaxCount{
			get{
				if( this.GroupPageMaxCount && this.GroupPageMaxCount.gameObject ){
					return int.Parse( this.GroupPageMaxCount.text );
				}
				return 0;
			}
			set{
				if( this.GroupPageMaxCount && this.GroupPageMaxCount.gameObject ){
					this.GroupPageMaxCount.text = value.ToString();
				}
			}
		}

		public int CardCount{
			get{
				// Uses the same label-backed pattern as PageCount, here for the card list counter;
				// CardMaxCount mirrors it.
				if( this.CardListCount && this.CardListCount.gameObject ){
					return int.Parse( this.CardListCount.text );
				}
				return 0;
			}
			set{
				if( this.CardListCount && this.CardListCount.gameObject ){
					this.CardListCount.text = value.ToString();
				}
			}
		}
		public int CardMaxCount{
			get{
				if( this.CardListMaxCount && this.CardListMaxCount.gameObject ){
					return int.Parse( this.CardListMaxCount.text );
				}
				return 0;
			}
			set{
				if( this.CardListMaxCount && this.CardListMaxCount.gameObject ){
					this.CardListMaxCount.text = value.ToString();
				}
			}
		}

		/// <summary>デフォルト時のレイアウトを設定する</summary>
		public void ShowDefaultLayout(){
			// Turns on the back button, the group list, the page arrow and base, and the bottom
			// card area; nothing is turned off here.
			this.BtnBack.gameObject.SetActive( true );

			this.GroupListPanel.gameObject.SetActive( true );

			this.GroupPageArrow.gameObject.SetActive( true );
			this.GroupPageBase.gameObject.SetActive( true );

			this.SetActiveBottom( true );
		}

		public void ShowMainInfoLayout(){
			this.BtnBack.gameObject.SetActive( true );

			this.SelectedCard.gameObject.SetActive( true );

			this.SetActiveBottom( true );
		}
		public void ShowEquipLayout(){
			// Equip mode hides the back button and the whole bottom card area, and shows the
			// selected card next to the equip panel.
			this.BtnBack.gameObject.SetActive( false );

			this.SelectedCard.gameObject.SetActive( true );
			this.CardEquip.gameObject.SetActive( true );

			this.SetActiveBottom( false );
		}
		public void ShowIntensifyLayout(){
			this.BtnBack.gameObject.SetActive( true );

			this.SelectedCard.gameObject.SetActive( true );
			this.CardIntensify.gameObject.SetActive( true );

			this.SetActiveBottom( true );
		}

		public void SetActiveBottom( bool isActive ){
			// The card list, sort control, arrow, base and shop button are switched together as
			// one unit.
			this.CardListPanel.gameObject.SetActive( isActive );
			this.Sort.gameObject.SetActive( isActive );
			this.CardListArrow.gameObject.SetActive( isActive );
			this.CardListBase.gameObject.SetActive( isActive );
			this.BtnShop.gameObject.SetActive( isActive );
		}

		/// <summary>情報系を不可視</summary>
		public void HideInfo(){
			// Hides group paging and all card detail panels, but leaves the back button and the
			// bottom card area as they are.
			this.GroupListPanel.gameObject.SetActive( false );

			this.GroupPageArrow.gameObject.SetActive( false );
			this.GroupPageBase.gameObject.SetActive( false );

			this.CardNone.gameObject.SetActive( false );
			this.SelectedCard.gameObject.SetActive( false );
			this.CardEquip.gameObject.SetActive( false );
			this.CardMain.gameObject.SetActive( false );
			this.CardIntensify.gameObject.SetActive( false );
		}
	}
}
