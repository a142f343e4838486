/*
 * Music selection view that forwards button callbacks to DoEvent, plays the intro animation on
 * Base, and scrolls and inspects the circular music list. ScrollTo centres a slot index with the
 * scroll value clamped into range. GetSlot maps a list offset back to the SelectMusicSlot control
 * that currently draws it. HideAll disables the three panels and hides the start button; ShowOpen
 * re-enables the panels but does not reactivate that button. The Block object serves as the touch
 * blocker behind IsTouchBlocking.
 */
using System;
using UnityEngine;

using com.quaretra.superstar.app.view.selectmusic;

namespace com.quaretra.superstar.app.view.main {
	public class SelectMusicView : MainView{
		public enum EVENT : int{
			Sort,
			Difficult,
			Select,
			MusicRecord,
			Info,
			Next,
			Shop,
			Unlock,
			Reward
		}
	

		public UICache Base;

		public UIPanel RearPanel;
		public UIPanel FrontPanel;

		public UIDraggableCircularPanel MusicListPanel;

		public SelectMusicSlot[] Slots;

		public SelectMusicRecord MusicRecord;
		public SelectMusicInfo MusicInfo;
		public CommonButton BtnNext;
		public SelectMusicSort Sort;
		public SimpleButton BtnBack;
		public SelectMusicDifficult[] Difficult;

		/// <summary>タッチブロック</summary>
		public UICache Block;

		/// <summary>
		/// ScrollTo subtracts this value before computing the scroll bounds, then adds back half of
		/// it using integer division.
		/// </summary>
		private int MusicListCenterScrollMagicValue = 63;
		/// <summary>イントロアニメーション</summary>
		public AnimationClip IntroAnimClip;		
		/// <summary>アニメーションする曲スロット</summary>
		private SelectMusicSlot AnimSelectMusicObject;

        private void OnBack(GameObject go)
        {
            // Sort is 0, so back sends 10001.
            DoEvent((int)EVENT.Sort + 10001, go);
        }

        private void OnSort(GameObject go){
            DoEvent((int)EVENT.Sort, go);
		}

		private void OnRefreshGem(GameObject go){
		}

		private void OnDifficult(GameObject go){
            DoEvent((int)EVENT.Difficult, go);
		}

		private void OnSelect(GameObject go){
            DoEvent((int)EVENT.Select, go);
		}

		private void OnMusicRecord(GameObject go){
            DoEvent((int)EVENT.MusicRecord, go);
		}

		private void OnInfo(GameObject go){
            DoEvent((int)EVENT.Info, go);
		}

		private void OnNext(GameObject go){
            DoEvent((int)EVENT.Next, go);
		}

		/// <summary>オープンアニメーション再生</summary>
		public void ShowOpen(){
			this.FrontPanel.enabled = true;
			this.RearPanel.enabled = true;
			this.MusicListPanel.Panel.enabled = true;
			this.Base.ChangeAnimByClip( this.IntroAnimClip );
			// Sample applies the animation state right away, instead of waiting for the next
			// animation update.
			this.Base.animation.ForcePlay(true);
			this.Base.animation.Sample();
		}

		/// <summary>パネルを全て非表示</summary>
		public void HideAll(){
			this.FrontPanel.enabled = false;
			this.RearPanel.enabled = false;
			this.MusicListPanel.Panel.enabled = false;
			this.BtnNext.gameObject.SetActive( false );
		}

		/// <summary>リセットする</summary>
		public void Refresh(){
			this.MusicListPanel.Refresh();
		}

		/// <summary>難易度ボタンのテキストをセットする</summary>
		public void SetDifficultTexts( string[] texts ){
			// texts must have at least as many entries as Difficult, or an index exception is
			// thrown; extra entries are ignored.
			for( int i = 0; i < this.Difficult.Length; i++ ){
				this.Difficult[i].SetText( texts[i] );
			}
		}

		public void EnableStartButton( bool enabled ){
			this.BtnNext.IsEnable = enabled;
		}

		public void ScrollTo( int slotIndex, bool isAnimate ){
			// A negative index returns at once without scrolling.
			if( 0 > slotIndex ) return;

			// センタースクロール値
			var pos = this.MusicListPanel.CalcCenterScrollPos( slotIndex );
			// Example: with the value 63, the bounds are computed at pos - 63, and then 63/2 = 31
			// is added. The result is clamped to the range from 0 to MaximumScrollBounds before it
			// is applied.
			var f = this.MusicListPanel.CalcScrollBoundsDefault( pos - this.MusicListCenterScrollMagicValue )
				+ this.MusicListCenterScrollMagicValue/2;
			// スクロール値最大チェック
			var max = this.MusicListPanel.MaximumScrollBounds;
			if( max < f )
				f = max;
			// スクロール値最小チェック
			if( 0 > f )
				f = 0;

			// アニメーション
			if( isAnimate ){
				this.MusicListPanel.SetAnimateScroll( f );
			}else{
				this.MusicListPanel.SetScroll( f, true );
			}
		}

		/// <summary>指定したスロットインデックスのスロットを取得する</summary>
		/// <param name="slotIndex">スロットインデックス</param>
		/// <returns>スロット</returns>
		public SelectMusicSlot GetSlot( int slotIndex ){
			if( 0 > slotIndex ) return null;

			// 現在最初に表示しているインデックス
			var firstIndex = this.MusicListPanel.CurrentFirstIndex;

			// 表示領域のオフセットインデックスの範囲を計算する
			var startOffset = this.MusicListPanel.Value2Offset( firstIndex );
			var endOffset = startOffset + this.MusicListPanel.Items.Count;

			// The accepted range runs from the visible start offset to start plus item count. For
			// example, start 10 with 7 items accepts 10 through 17. An index with no matching item
			// still returns null from the loop below.
			if( startOffset > slotIndex || endOffset < slotIndex ) return null;

			var items = this.MusicListPanel.Items;
			for( int i = 0; i < items.Count; i++ ){
				var item = items[i];
				if( item.offsetIndex == slotIndex ){
					// originalControlArrayIndex selects the control in Slots. A null Slots array
					// or an index past its end returns null instead of throwing.
					if( this.Slots != null && item.originalControlArrayIndex < this.Slots.Length ){
						return this.Slots[item.originalControlArrayIndex];
					}
					return null;
				}
			}

			return null;
		}

		public bool IsAnimationPlaying{
			get{
				return this.Base.animation.isPlaying;
			}
		}

		public bool IsTouchBlocking{
			get{
				// Touch blocking is just the active state of the Block object.
				return this.Block.gameObject.activeSelf;
			}
			set{
				this.Block.gameObject.SetActive( value );
			}
		}
	}
}
