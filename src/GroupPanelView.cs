/*
 * Holds the list of entries for a group panel. On Initialise, it switches the weekly ranking panel
 * to weekly mode when any entry is of the weekly-rank news type. UpdateWeeklyItem forwards ranking
 * updates to that same panel.
 */
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.view;

/// <summary>
/// グループパネル表示コンポーネント
/// </summary>
public class GroupPanelView : View {
	/// <summary>初期化に必要なパラメータ</summary>
	public class Params {
		public InfoDisplayObject.NewsType newsType;
		public GameNewsObject.Params newsParams;
		public RankingPanel.Params rankParams;

		public Params() {
		}
	}

	/// <summary>ランキングパネル表示コンポーネント</summary>
	public RankingPanel WeeklyRankingPanel;

	/// <summary>現在の位置を保存(Expertパネルの場合のみ)</summary>
	public Vector3 defaultSlidePos;

	/// <summary>パネルへ表示するデータリスト</summary>
	public List<GroupPanelView.Params> ParamsList{
		get;
		set;
	}

	/// <summary>GroupPanelView初期化はここで行われる。</summary>
	public void Initialise(Transform rootScene) {
		// ParamsList must be assigned before this call, because a null list throws here. Several
		// weekly-rank entries simply repeat the same SetPanelType call.
		for( int i=0; i<ParamsList.Count; ++i ) {
			GroupPanelView.Params tmpParams = ParamsList[i];

			if( tmpParams.newsType == InfoDisplayObject.NewsType.WeeklyRank ) {
				WeeklyRankingPanel.SetPanelType( RankingPanel.RANKING_TYPE.Weekly );
			}
		}
	}

	/// <summary>週間ランキングを更新</summary>
	public void UpdateWeeklyItem(int rankId) {
		WeeklyRankingPanel.UpdateItem( rankId );
	}
}
