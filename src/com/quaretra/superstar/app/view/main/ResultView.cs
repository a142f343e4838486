/*
 * Result screen view that implements IWaitable. IsDone tells a waiter whether it may continue. The
 * two Show methods swap between the card result list and the note count display. EnableButton
 * removes the touch block and enables the next button. Button callbacks become DoEvent calls with
 * EVENT numbers.
 */
using System;
using UnityEngine;

using com.quaretra.superstar.app.util;

namespace com.quaretra.superstar.app.view.main {
	public class ResultView : MainView, IWaitable {
		public enum EVENT : int{
			Card,
			Note,
			Menu,
			Next
		}

		public UIPanel MainPanel;

		public UIDraggableCircularPanel ResultListPanel;
		public ResultObject[] ResultObjectList;

		public UICache BtnCard;
		public UICache BtnNote;
		public CommonButton BtnMenu;
		public CommonButton BtnNext;

		public ResultMusicObject MusicObject;
		public ResultScore ResultScore;

		/// <summary>ノート数コンテナ</summary>
		public UICache Note;
		public UITexture NoteTitle;
		public NoteCount[] NoteCounts;

		/// <summary>タッチブロック</summary>
		public UICache Block;

		/// <summary>スコアアニメまでの時間</summary>
		public float ScoreAnimTime = 2f;
		/// <summary>スコアアニメ終了までの時間</summary>
		public float TotalAnimTime = 3f;
		/// <summary>曲名アニメ終了までの時間</summary>
		public float SuccessAnimTime = 4f;

		private
        void Awake(){
            // MusicObject and the NoteCounts array share the "note" key, and the score view is
            // registered under "score".
            AddView("note", this.MusicObject);
            AddView("score", this.ResultScore);
            AddViews("note", this.NoteCounts);
        }

		public void EnableButton(){
			SleepTimeoutWrapper.SetSystemSetting();

			this.Block.gameObject.SetActive( false );
			this.BtnNext.IsEnable = true;
		}

		public void ShowCardList(){
			// ShowCardList and ShowNoteCount set the same four objects to opposite states. Only
			// one of the result list and the note container is visible, together with the button
			// for the other one.
			this.ResultListPanel.gameObject.SetActive( true );
			this.BtnCard.gameObject.SetActive( false );
			this.Note.gameObject.SetActive( false );
			this.BtnNote.gameObject.SetActive( true );
		}

		public void ShowNoteCount(){
			this.ResultListPanel.gameObject.SetActive( false );
			this.BtnCard.gameObject.SetActive( true );
			this.Note.gameObject.SetActive( true );
			this.BtnNote.gameObject.SetActive( false );
		}

		private void OnBack(GameObject go){
			// Card is 0, so back sends 10001.
			DoEvent( (int)EVENT.Card + 10001, go );
		}

		private void OnCard(GameObject go){
			DoEvent( (int)EVENT.Card, go );
		}
		private void OnNote(GameObject go){
			DoEvent( (int)EVENT.Note, go );
		}
		private void OnMenu(GameObject go){
			DoEvent( (int)EVENT.Menu, go );
		}
		private void OnNext(GameObject go){
			DoEvent( (int)EVENT.Next, go );
		}

        public Boolean IsDone
        {
            get
            {
                // Returns false only while this view is alive and active and NoteTitle exists but
                // is disabled. A destroyed or inactive view, or a missing NoteTitle, counts as
                // done.
                if( this && this.gameObject && this.gameObject.activeSelf && this.NoteTitle && !this.NoteTitle.enabled) return false;
                return true;
            }
        }
	}
}
