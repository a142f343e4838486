/*
 * Lobby screen view that turns UI callbacks into DoEvent calls with an EVENT number. Initialise
 * sets up the group and news sub-views and then marks the view ready. Small helpers toggle the
 * weekly ranking panel, the top area and the league time label. IsReady stays false from Awake
 * until Initialise completes.
 */
using UnityEngine;

using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.view.main {
	/// <summary>ロビー画面のビュー</summary>
	public class LobbyView : MainView {
		/// <summary>
		/// Member order sets the codes; Inventory is 0, and OnHelp sends opeHelp, which is 9.
		/// </summary>
		public enum EVENT : int{
			Inventory,
			Shop,
			Message,
			Next,
			GameNews,
			RankItem,
			About,
			MoreGame,
			GameExit,
			opeHelp,
			Service,
			Help
		};

		public UIPanel MainPanel;
		public GroupPanelView groupView;
		public NewsView newsView;

		public UICache topBase;
		public UILabel BtnInventoryText;
		public UILabel BtnShopText;

		public UITexture BtnMessageNewMark;
		public UILabel BtnMessageText;

		public UITexture BtnMissionNewMark;
		public UILabel BtnMissionText;

		public CommonButton BtnNext;

		public UITexture League;
		public UILabel title;
		public UILabel time;

		private void OnBack(GameObject go){
			// Inventory is 0, so back sends 10001, the same back code the inventory, result and
			// music select views send.
			DoEvent( (int)EVENT.Inventory + 10001, go );
		}

		private void OnInventory(GameObject go){
			DoEvent( (int)EVENT.Inventory, go );
		}
		private void OnShop(GameObject go){
			DoEvent( (int)EVENT.Shop, go );
		}
		private void OnMessage(GameObject go){
			DoEvent( (int)EVENT.Message, go );
		}
		private void OnNext(GameObject go){
			DoEvent( (int)EVENT.Next, go );
		}

		private void OnAbout(GameObject go){
			DoEvent( (int)EVENT.About , go);
		}

		private void OnMoreGame(GameObject go){
			DoEvent ( (int)EVENT.MoreGame ,go);
		}

		private void OnExit(GameObject go){
			DoEvent( (int)EVENT.GameExit , go);
		}

		private void OnHelp( GameObject go ){
			DoEvent( (int)EVENT.opeHelp, go );
		}

		private void OnGameNews( GameObject go ){
			DoEvent( (int)EVENT.GameNews, go );
		}

        private void OnNewsPress(GameObject go)
        {
        }

		private void OnRankItem( GameObject go ){
			DoEvent( (int)EVENT.RankItem, go );
		}

		public bool IsReady {
			get;
			set;
		}

		void Awake() {
			this.IsReady = false;
		}

		public void Initialise() {
			// Both sub-views are set up before IsReady turns true, so a caller polling IsReady
			// sees it only after both calls return. An exception in either call leaves it false.
			this.groupView.Initialise( this.transform );
			this.newsView.Initialise();

			this.IsReady = true;
		}

		public void HideRankingPanel() {
			// Switches only the IsEnabled flag of the group view's weekly ranking panel; the lobby
			// layout itself is not changed.
			this.groupView.WeeklyRankingPanel.IsEnabled = false; 
		}
		public void ShowRankingPanel() {		
			this.groupView.WeeklyRankingPanel.IsEnabled = true;
		}

		public void HideTopLayout() {
			this.topBase.gameObject.SetActive(false);
		}
		public void ShowTopLayout() {
			this.topBase.gameObject.SetActive(true);
		}

		public void LeagueInfoUpdate(string text) {
			this.time.text = text;
		}
	}
}
