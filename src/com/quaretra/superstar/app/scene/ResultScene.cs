/*
 * Shows the outcome of a finished play and runs it as a chain of states, each SetState method
 * switching the base state and then calling the next step directly or from a polled StateTask or a
 * completion callback. On open it fills the view, waits for the view hierarchy, reports the stage
 * to the server and queues rewards, then plays the star and score count-ups, the new-record and
 * leader-card popups and the reward popups, and finally unlocks the buttons. The Menu, Next or
 * back key starts a second chain: it refreshes the weekly league ranking, may show the reversal
 * and weekly reward popups, checks for a hidden game and opens the next scene. The steps share
 * GameControl.ResultsInstance plus three fields: one ScoreAnim per card score, WorldRanker and
 * PrevRanking.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.contents.model;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.model.type;
using UnityEngine;

namespace com.quaretra.superstar.app.scene
{
	/// <summary>
	/// リザルトシーン.
	/// </summary>
	public class ResultScene : Scene
	{
		/// <summary>
		/// ステート.
		/// </summary>
		public enum STATE
		{
			/// <summary>
			/// Each value is cast to int for the base SetState. The flow comes from the SetState
			/// methods calling one another, not from this order. isStateComplete only checks for
			/// Complete.
			/// </summary>
			Wait,
			WaitDone,
			CompleteStage,
			MusicGetRank,
			StarAnim,
			ScoreAnim,
			StageAnim,
			NewRecord,
			RankingLeaderCard,
			ResultReward,
			Complete,
			Leave,
			/// <summary>
			/// These three league states are reached only after the player leaves through Menu,
			/// Next or the back key.
			/// </summary>
			LeagueWeeklyRank,		// 「リーグ：週刊ランキング」取得
			LeagueRankingReversal,	// 「リーグ：ランキング逆転」表示
			LeagueRankingReward,	// 「リーグ：週刊報酬」表示

			/// <summary>
			/// CheckHidden and NextScene are the last two steps. They either divert to a hidden
			/// game or open the scene the player asked for.
			/// </summary>
			CheckHidden,
			NextScene,
		}

		// メインビューアクセサ.
		public ResultView MainView { get; set; }

		#region Transient

		/// <summary>
		/// スコアアニメ情報.
		/// </summary>
		private class ScoreAnim
		{
			/// <summary>
			/// AnimTime is this card's count-up length in seconds. Progress is elapsed time over
			/// AnimTime, clamped to 0..1. IsPlaying is cleared once Progress reaches 1.
			/// </summary>
			public float AnimTime;
			public float Progress;
			public bool IsPlaying;

			/// <summary>
			/// Every entry starts as playing, so IngameScoreAnim cannot report done until each
			/// entry has been advanced to full progress.
			/// </summary>
			public ScoreAnim()
			{
			  AnimTime = 0.0f;
			  Progress = 0.0f;
			  IsPlaying = true;
			}
		}

		/// <summary>スコアアニメ情報.</summary>
		private List<ScoreAnim> ScoreAnims;

		/// <summary>ミュージックランキング.</summary>
		private MusicRankingControl.MusicRanking WorldRanker = null;

		/// <summary>「リーグ：週刊ランキング」.</summary>
		private LeagueWeeklyControl.WeeklyRanking PrevRanking;

		#endregion

		/// <summary>
		/// InitContents must run before SetItemCount, because ResultUpdateData indexes ScoreAnims
		/// with the same offsets the list panel uses. SetStateWait comes last, so the state chain
		/// only starts once the view is filled.
		/// </summary>
		protected override void OnOpen()
		{
			Capabilities.Add("user-info", string.Empty);

			BgmPlayer.PlaySingle( AssetControl.BGM_RESULT, true );

			MainView = (ResultView)MainViewComponent;
			// Menu and Next both go through SetStateLeave, with Lobby and SelectMusic as the
			// targets.
			MainView.AddEvent((int)ResultView.EVENT.Card, (evt, go) => OnCard());
			MainView.AddEvent((int)ResultView.EVENT.Note, (evt, go) => OnNote());
			MainView.AddEvent((int)ResultView.EVENT.Menu, (evt, go) => OnMenu());
			MainView.AddEvent((int)ResultView.EVENT.Next, (evt, go) => OnNext());

			GameControl.Results results = GameControl.ResultsInstance;
			// This one count sizes both ScoreAnims and the list panel, which keeps card score i,
			// ScoreAnims[i] and panel offset i lined up.
			int cardScoreCount = results.CardScoresWithScore.Count;
			
			InitMusic();
			InitContents(cardScoreCount);
			InitNote();
			InitScore();

			// The callback is set before the item count so it is in place whenever the panel asks
			// for item data.
			MainView.ResultListPanel.OnEventUpdateData = ResultUpdateData;
			MainView.ResultListPanel.SetItemCount(cardScoreCount, 0); 
			
			MainView.BtnMenu.Text = LocaleControl.GetString(100704002);
			MainView.BtnNext.Text = LocaleControl.GetString(100704001);
			// Next stays off during the animations. SetStateCompete later drops the block and
			// calls EnableButton.
			MainView.BtnNext.IsEnable = false;

			MainView.ShowCardList();
			// While this block object is active, OnBack returns early, so the back key cannot
			// leave before the Complete state.
			MainView.Block.gameObject.SetActive(true);

			MainView.ResultScore.Refresh(GetResultScoreViewData());

			SetStateWait();
		}

		/// <summary>
		/// ミュージック情報の初期化.
		/// </summary>
		private void InitMusic()
		{
			MusicControl.Data music = GameControl.SelectedMusic;
			
			var param = new ResultMusicObject.Params();
			param.musicParam = ViewControl.GetMusicObjectViewData(music);
			MainView.MusicObject.Refresh(param);
		}
		
		/// <summary>
		/// インスタンスの初期化.
		/// </summary>
		/// <param name="memberCount">Member count.</param>
		private void InitContents(int memberCount)
		{
			// スコアアニメ情報
			ScoreAnims = new List<ScoreAnim>(memberCount);
			// Entries are added in the order of CardScoresWithScore, so index i here matches card
			// score i.
			for ( int i = 0; i < memberCount; ++i ) {
				ScoreAnims.Add(new ScoreAnim());
			}
		}
		
		/// <summary>
		/// ノート数表示の初期化.
		/// </summary>
		private void InitNote()
		{
			GameControl.Results results = GameControl.ResultsInstance;

			// タイトル画像を取得
			MainView.NoteTitle.SetTexture( ResultControl.NoteTitleImageDownloadPath, true );

			int cnt = ( results.GoodCount - results.LongExceptCount );
			if ( cnt < 0 ) {
				Debug.LogWarning( string.Format( "BAD GOOD COUNT:{0}" , cnt ) );
				cnt = 0;
			}

			// ギモック表示用ノーツ数リストを全てのをオブジェクトを非表示にして、クリアしておく
			ResultControl.ClearNoteList();
			// The code below writes four counts into slots 0 to 3 before sorting, so the list must
			// hold at least four entries.
			var noteList = ResultControl.NoteList;

			noteList[0].Count = results.SPerfectCount;
			noteList[1].Count = results.PerfectCount;
			noteList[2].Count = results.GoodCount;
			noteList[3].Count = results.MissCount;

			// Sorts by count, highest first. For example, counts of 120, 40, 5 and 2 keep SPerfect
			// at the head. Equal counts compare as 0, and List.Sort is not stable, so the order
			// among ties is not fixed.
			noteList.Sort( ( l, r ) => {
				if ( l.Count < r.Count ) return 1;
				if ( l.Count > r.Count ) return -1;
				return 0;
			} );
			// Only the head of the sorted list is flagged. When the highest count is tied, just
			// one of the tied entries gets IsBest.
			noteList[0].IsBest = true;

			for ( int i = 0; i < noteList.Count; ++ i ) {
				var note = noteList[i];
				// The view slot comes from note.Index, not from the loop position. Sorting
				// therefore changes only which slot shows the best marker, not where each count
				// appears.
				MainView.NoteCounts[note.Index].Refresh( note.IsBest, note.Count, note.NoteImageDownloadPath);
			}
		}

		/// <summary>
		/// スコアの初期化.
		/// </summary>
		private void InitScore()
		{
			string userName = LocaleControl.GetString( 100703002 );

			// The score block starts hidden. SetStateScoreAnim turns it on when the count-up
			// begins.
			MainView.ResultScore.Init(UserControl.Level, userName);
			MainView.ResultScore.SetScoreActive(false);

			// チャレンジミッション
			TotalMission();
		}

		/// <summary>
		/// スター達成条件：総コンボ表示.
		/// </summary>
		private void TotalMission()
		{
			MusicControl.Data music = GameControl.SelectedMusic;
			// GetGoalsValue chooses the case: -1 gives the normal text, -2 gives the challenge
			// icon and text, and any other value shows the challenge target score. targetCount
			// itself is also passed to SetMission.
			int targetCount = GameControl.GetGoalsValue( music, GameControl.SelectedDifficult );
			string icon = string.Empty;
			string targetText = string.Empty;

			switch ( targetCount ) {
			case -1:		// 通常
				icon = string.Empty;
				targetText = LocaleControl.GetString( 100703004 );
				break;
			case -2:	// チャレンジ

				icon = LocaleControl.GetString( 100703001 );
				targetText = LocaleControl.GetString( 100703005 );
				break;
			default:
				icon = LocaleControl.GetString( 100703006 );
				targetText = GameControl.ChallengeMission.TargetScore.ToCommaSeparatedString();
				break;
			}

			MainView.ResultScore.SetMission(icon, targetText, targetCount);
		}

		/// <summary>
		/// 待ちステートに変更する.
		/// </summary>
		private void SetStateWait()
		{
			// The task body is only a condition check, so it is expected to be re-run until the
			// view hierarchy reports done.
			SetState((int)STATE.Wait);
			LoadingIndicator.Active();

			// 画面が表示されるまで待つ
			StateTask(() =>
			{
				if ( MainView.IsDoneHierarchy ) {
					LoadingIndicator.Complete();
					SetStateWaitDone();
				}
			});
		}
		
		
		/// <summary>
		/// 待ち完了ステートに変更する.
		/// </summary>
		private void SetStateWaitDone()
		{
			SetState((int)STATE.WaitDone);
			LoadingIndicator.Complete();
			
			// 画面のフェイドアウト
			Fade.Close();

			SetStateCompleteStage();
		}

		/// <summary>
		/// ステージクリアステートに変更する.
		/// </summary>
		private void SetStateCompleteStage()
		{
			SetState((int)STATE.CompleteStage);

			GameControl.Results results = GameControl.ResultsInstance;
			MusicControl.Data music = GameControl.SelectedMusic;

			LoadingIndicator.Active();

			// The server call decides whether the result flow goes on. Only Ok moves to the
			// ranking step. Any other result is passed to ApiExceptControl with the network
			// layer's last error code, and this chain calls no further state.
			GameControl.CompleteStage((result, provides) =>
			{
				LoadingIndicator.Complete();

				switch ( result ) {
				case GameControl.COMPLETESTAGE_RESULT.Ok:

					// リワード
					ProvideControl.Clear();
					// The reward list is cleared and then filled from three provide keys. The
					// level bonus gold and the burning-time gold are also credited under
					// "clearReward", the key that SetStateResultReward later passes to
					// ProvideControl.Open.
					ProvideControl.AddRewards(provides, "clearReward");
					ProvideControl.AddRewards(provides, "burningTime");
					ProvideControl.AddRewards(provides, "rpLevelBonus");
					
					// レベルアップボーナス
					ProvideControl.Provide provideLevelBonus = ProvideControl.FindProvide("rpLevelBonus");
					if (provideLevelBonus != null) {
						ProvideControl.AddLevelBonusGold(provideLevelBonus.Gold, "clearReward");
					}

					// 燃焼時間ボーナス
					ProvideControl.Provide provideBurningTime = ProvideControl.FindProvide("burningTime");
					if (provideBurningTime != null) {
						ProvideControl.AddBurningTimeBonusGold(provideBurningTime.Gold, "clearReward");
					}

					// 成績
					SetStateMusicGetRank();
					break;
				default:
					ApiExceptControl.Except(client.Client.NetworkHandler.lastErrorCode);
					break;
				}
			});
		}

		/// <summary>
		/// 楽曲ランキングステートに変更する.
		/// </summary>
		private void SetStateMusicGetRank()
		{
			SetState((int)STATE.MusicGetRank);

			MusicControl.Data selectedMusic = GameControl.SelectedMusic;
			// WorldRanker is looked up by the selected music's code. It stays null when the map is
			// empty or the entry is null. A null WorldRanker later counts as a world record in
			// SetStateNewRecord.
			if ( null != MusicRankingControl.Map && 0 < MusicRankingControl.Map.Count ) {
				MusicRankingControl.Data data;
				if ( MusicRankingControl.Map.TryGetValue( selectedMusic.Code , out data ) ) {
					WorldRanker = ( null != data ) ? data.WorldRanker : null;
				}
			} else {
				WorldRanker = null;
			}
			
			SetStateStarAnim();
		}

		/// <summary>
		/// スターアニメーションステートに変更する.
		/// </summary>
		private void SetStateStarAnim()
		{
			SetState((int)STATE.StarAnim);

			var gameResult = GameControl.ResultsInstance;
			// The star animation is started before the sound loop, because the loop reads the
			// scale of each star's transform.
			MainView.ResultScore.StartAnim(gameResult.StarCount);

			if ( 0 < gameResult.StarCount ) {
				int playIndex = 0;
				// Each progress tick checks the star at playIndex. Once its x scale is at or below
				// 3.0, the star sound plays and the index moves on, and the wait stops after
				// StarCount stars. For example, with 3 stars the sound plays three times. With 0
				// stars no wait is started.
				Wait.ActiveWithProgress( 999.0f, false, h => {
					if ( null != this ) {
						var star = MainView.ResultScore.GetStarBase(playIndex);
						float anim = star.transform.localScale.x;
						if ( 3.0f >= anim ) {
							// SE 星アニメ音
							SoundFx.Play( AssetControl.SOUND_STAR, 1.0f );
							playIndex ++;

							if ( playIndex >= gameResult.StarCount ) {
								Wait.Stop(h);
								return;
							}
						}
					} else {
						Wait.Stop(h);
					}
				} );
			}

			// アニメが終わるまで待つ
			StateTask(() => {
				if ( ! MainView.ResultScore.Top.animation.isPlaying ) {
					SetStateScoreAnim();
				}
			});
		}

		/// <summary>
		/// スコアアニメーションステートに変更する.
		/// </summary>
		private void SetStateScoreAnim()
		{
			SetState((int)STATE.ScoreAnim);

			MusicControl.Data music = GameControl.SelectedMusic;
			int targetCount = GameControl.GetGoalsValue(music, GameControl.SelectedDifficult);

			// クリアアニメ準備
			if ( GameControl.ChallengeMission.IsMision( music, GameControl.SelectedDifficult ) ) {
				// 「成功」or「失敗」SE
				string se = ( GameControl.ChallengeMission.TargetScore <= GameControl.ResultsInstance.IngameScore )
					? AssetControl.SOUND_RESULTCHEER : AssetControl.SOUND_MISSIONFAILED;
				SoundFx.Play( se );
			} else {
				// 「成功」SE
				SoundFx.Play( AssetControl.SOUND_RESULTCHEER );
			}

			// テク点数SE
			SoundFx.Play( AssetControl.SOUND_RESULTSCORE2S );
			
			GameControl.Results results = GameControl.ResultsInstance;
			List<CardScore> cardScores = results.CardScoresWithScore;
			// This relies on a non-empty list and uses the first entry as the highest score, the
			// same assumption ResultUpdateData makes. maxScore is a float, so the ratio below is
			// not integer division.
			float maxScore = cardScores[0].Score;	// 取得したテク点の最大値
			// テク点数アニメ:アニメ時間の設定
			for ( int i = 0; i < cardScores.Count; ++i ) {
				CardScore cardScore = cardScores[i];

				// Each card's count-up length is scaled by its share of the top score. For
				// example, with ScoreAnimTime 2 and scores 1000 and 250, the durations are 2 and
				// 0.5 seconds. A card with score 0 or below gets the full time.
				ScoreAnims[i].AnimTime = ( 0 < cardScore.Score ) ? ( MainView.ScoreAnimTime * ( cardScore.Score / maxScore ) ) : MainView.ScoreAnimTime;
			}
			MainView.ResultScore.SetScoreActive(true);

			// テク点数アニメ進行度
			float cardScoreProgress = 0.0f;
			float levelScoreProgress = 0.0f;
			float totalScoreProgress = 0.0f;

			// テク点数アニメ終了フラグ
			bool isIngameScoreDone = false;
			bool isCardScoreDone = false;
			bool isLevelScoreDone = false;
			bool isTotalScoreDone = false;
			bool isFlash = false;
			bool isExpDone = true;	// ユーザ経験値は常に終了扱い

			// Every count-up in this state measures time from this moment.
			float startTime = Time.time;

			// 満足度・経験値アニメ用
			UserInfo mainUserInfo = GamePanels.Instance.User;
			// 星のアニメ終了時間
			float timeAchieved = Time.time;

			float fevAnimTime = timeAchieved;	// 満足度アニメ終了時間基準
			float fevAnimTimeVal = 0.0f;		// 満足度アニメ再生時間

			float expAnimTime = 0.0f;
			float expAnimTimeVal = 0.0f;
	
			// On each run, only the animations not yet done are advanced, so a finished flag stays
			// true. The state moves on once all the flags checked below are true. The total score
			// uses TotalAnimTime, and the card count-ups end no later than ScoreAnimTime.
			StateTask(() =>
			{
				float time = Time.time - startTime;

				if ( ! isIngameScoreDone ) {
					isIngameScoreDone = IngameScoreAnim(time);
				}

				if ( ! isTotalScoreDone ) {
					isTotalScoreDone = TotalScoreAnim( out totalScoreProgress, time );
				}

				if ( ! isCardScoreDone ) {
					isCardScoreDone = CardScoreAnim( out cardScoreProgress, time );
				}

				if ( ! isLevelScoreDone ) {
					isLevelScoreDone = LevelScoreAnim( out levelScoreProgress, time );
				}
			
				if ( isIngameScoreDone && isCardScoreDone && isTotalScoreDone && isExpDone && isLevelScoreDone ) {
					SetStateStageAnim();
				}
			});
		}

		/// <summary>
		/// カードのスコアアニメ
		/// </summary>
		/// <param name="time"> アニメ再生時間 </param>
		/// <returns> アニメーションが再生中かどうか、終了フラグが返ります。 </returns>
		private bool IngameScoreAnim(float time)
		{
			// Advances every card's progress from the shared elapsed time. It then returns true
			// only if no entry is still playing. The panel refresh makes the visible rows re-read
			// Progress through ResultUpdateData.
			bool isDone = false;
			foreach ( var scoreAnim in ScoreAnims ) {
				scoreAnim.Progress = Mathf.Clamp01(time / scoreAnim.AnimTime);;
				if ( 1.0f <= scoreAnim.Progress ) {
					scoreAnim.IsPlaying = false;
				}
			}

			// スコアアニメ済みチェック
			foreach ( var scoreAnim in ScoreAnims ) {
				if ( scoreAnim.IsPlaying ) {
					isDone = false;
					break;
				}
				isDone = true;
			}

			MainView.ResultListPanel.Refresh();

			return isDone;
		}

		/// <summary>
		/// カードのスコアアニメ
		/// </summary>
		/// <param name="progress"> アニメ進行度 </param>
		/// <param name="time"> アニメ再生時間 </param>
		/// <returns> アニメーションが再生中かどうか、終了フラグが返ります。 </returns>
		private bool CardScoreAnim(out float progress, float time)
		{
			bool isDone = false;
			GameControl.Results results = GameControl.ResultsInstance;
			// Counts the displayed in-game score up to its final value over ScoreAnimTime. It
			// reports done once progress reaches 1.
			progress = Mathf.Clamp01(time / MainView.ScoreAnimTime);;
			MainView.ResultScore.SetCardScore( results.IngameScore, progress );

			if ( 1.0f <= progress ) {
				isDone = true;
			}

			return isDone;
		}

		/// <summary>
		/// レベルラベルのスコアアニメ
		/// </summary>
		/// <param name="progress"> アニメ進行度 </param>
		/// <param name="time"> アニメ再生時間 </param>
		/// <returns> アニメーションが再生中かどうか、終了フラグが返ります。 </returns>
		private bool LevelScoreAnim(out float progress, float time)
		{
			bool isDone = false;
			GameControl.Results results = GameControl.ResultsInstance;
			// Only tracks timing and updates no view. It ends at the same moment as CardScoreAnim
			// because both divide by ScoreAnimTime.
			progress = Mathf.Clamp01(time / MainView.ScoreAnimTime);;
			
			if ( 1.0f <= progress ) {
				isDone = true;
			}
			
			return isDone;
		}

		/// <summary>
		/// トータルスコアのスコアアニメ
		/// </summary>
		/// <param name="progress"> アニメ進行度 </param>
		/// <param name="time"> アニメ再生時間 </param>
		/// <returns> アニメーションが再生中かどうか、終了フラグが返ります。 </returns>
		private bool TotalScoreAnim(out float progress, float time)
		{
			bool isDone = false;
			GameControl.Results results = GameControl.ResultsInstance;
			// Same pattern as CardScoreAnim, but it counts the total score over TotalAnimTime.
			progress = Mathf.Clamp01(time / MainView.TotalAnimTime);;
			MainView.ResultScore.SetTotalScore( results.TotalScore, progress );
			
			if ( 1.0f <= progress ) {
				isDone = true;
			}
			
			return isDone;
		}

		/// <summary>
		/// ステージアニメーションステートに変更する.
		/// </summary>
		private void SetStateStageAnim()
		{
			SetState((int)STATE.Wait);

			bool challengeSuccessed = false;
			MusicControl.Data music = GameControl.SelectedMusic;

			// クリアアニメ準備
			if ( GameControl.ChallengeMission.IsMision( music, GameControl.SelectedDifficult ) ) {

				if ( GameControl.ResultsInstance.TotalScore < GameControl.ChallengeMission.TargetScore ) {
					challengeSuccessed = true;
					GameControl.ChallengeMission.GiveUp( () => { /* NOP */ } );
				} else {
					GameControl.ChallengeMission.Clear();
				}
			} else {
				SoundFx.Play( AssetControl.SOUND_EXCELLENT );
			}

			MainView.ResultScore.SetSuccess( challengeSuccessed );


			MusicControl.Data musicData = GameControl.SelectedMusic;
			// ShowChallenge is set only when both the mission's music code and its try count are
			// above -1.
			if ( GameControl.ChallengeMission.MusicCode > -1 && GameControl.ChallengeMission.TryCount > -1 ) {
				GameControl.ChallengeMission.ShowChallenge = 100;
			}

			// アニメが終わるまで待つ
			StateTask(() => {
				if ( ! MainView.ResultScore.Stage.animation.isPlaying ) {
					SetStateNewRecord();
				}
			});
		}

		/// <summary>
		/// ニューレコードステートに変更する.
		/// </summary>
		private void SetStateNewRecord()
		{
			SetState((int)STATE.NewRecord);

			GameControl.Results gameResult = GameControl.ResultsInstance;
			MusicControl.Data musicData = GameControl.SelectedMusic;
			// The popup appears only for a new record with a selected music. The profile and album
			// textures are preloaded first, so the popup can show them at once.
			if ( gameResult.IsNewRecord && null != musicData ) {
				// ハイスコアSE
				SoundFx.Play( AssetControl.SOUND_NEWRECORD );

				// プロフィール画像
				TexturePath profilePath = ViewControl.ToProfilePath( UserControl.ProfileArtistCode );
				
				// 待ち表示
				LoadingIndicator.Active();

				var downloadList = new List<WWWFile.DownloadPath>();
				AssetControl.AddPathSafe( downloadList, profilePath );
				AssetControl.AddPathSafe( downloadList, musicData.AlbumImageDownloadPath );
				AssetControl.PreloadTexture( downloadList, () => {
					// 待ち表示
					LoadingIndicator.Complete();
					
					var param = new NewRecordPopup.Params();
					param.icon = LocaleControl.GetString(100101001);
					param.btnOkText = LocaleControl.GetString(100104001);
					param.profilePath = profilePath;
					param.nickname = UserControl.Nickname;
					param.score = gameResult.TotalScore.ToCommaSeparatedString();
					param.leagueTrophy = LeagueWeeklyControl.SmallTrophy;
					param.leagueClass = LeagueWeeklyControl.ClassName;
					param.albumPath = musicData.AlbumImageDownloadPath;
					param.musicName = musicData.MusicName;

					// The popup is titled as a world record when there is no world ranker or the
					// total at least matches its score. For example, with a ranker at 950,000, a
					// total of 980,000 is a world record and 900,000 is a personal best.
					if ( null == WorldRanker || WorldRanker.Score <= gameResult.TotalScore ) {
						// 世界記録更新
						param.title = LocaleControl.GetString(100102001);
						param.isWorldRecord = true;
					} else {
						// 自己ベスト更新
						param.title = LocaleControl.GetString(100102002);
						param.isWorldRecord = false;
					}
					
					// Closing the popup continues to the leader card check. Without a record that
					// check is entered directly.
					Popup.Open( "Popup_New_Record", param, (pop, btn) =>
					{
						SetStateRankingLeaderCard();
					});
				} );
			} else {
				SetStateRankingLeaderCard();
			}
		}

		/// <summary>
		/// ランキングリーダーカードステートに変更する.
		/// </summary>
		private void SetStateRankingLeaderCard()
		{
			SetState((int)STATE.RankingLeaderCard);

			GameControl.Results gameResult = GameControl.ResultsInstance;
			LeagueWeeklyControl.WeeklyRanking myRanking = LeagueWeeklyControl.MyRanking;
			InventoryControl.CardItem leaderCard = null;

			// ランキングリーダー達成判定
			if ( null != myRanking ) {
				// A leader card is taken when the player has a weekly ranking and either holds no
				// card yet or the total reaches the top record's score. For example, a top record
				// of 800,000 and a total of 800,000 qualifies. No weekly ranking means no popup.
				if ( null == myRanking.CardItem ||
				   ( null != myRanking.CardItem && null != myRanking.TopRecord && myRanking.TopRecord.Score <= gameResult.TotalScore ) ) {

					leaderCard = gameResult.LeaderCard;
				}
			}

			if ( null != leaderCard ) {
				var downloadList = new List<WWWFile.DownloadPath>();
				if ( null != myRanking ) {
					myRanking.ExtractPath( downloadList );
				}
				leaderCard.ExtractPath( downloadList );

				LoadingIndicator.Active();
				AssetControl.PreloadTexture( downloadList, () => {
					LoadingIndicator.Complete();

					var param = new RankingLeaderCardPopup.Params();
					param.icon = LocaleControl.GetString(100401001);
					param.title = LocaleControl.GetString(100402001);
					param.btnOkText = LocaleControl.GetString(100404001);
					// The profile comes from the weekly ranking rather than from UserControl. This
					// is reached only when myRanking is non-null.
					param.profilePath = ViewControl.ToProfilePath(myRanking.ProfileArtistCode);
					param.nickname = UserControl.Nickname;
					param.isNumberScore = true;
					param.score = gameResult.TotalScore.ToCommaSeparatedString();
					param.prevCardParams = ViewControl.GetCardViewData( CardControl.SIZE.Small, myRanking.CardItem, null, null );
					param.newCardParams = ViewControl.GetCardViewData( CardControl.SIZE.Small, leaderCard, null, null );

					Popup.Open( "Popup_Ranking_LeaderCard", param, (pop, btn) =>
					{
						SetStateResultReward();
					});
				} );
			} else {
				SetStateResultReward();
			}
		}

		/// <summary>
		/// リザルトリワードステートに変更する.
		/// </summary>
		private void SetStateResultReward()
		{
			// Reward popups are queued in this order: card, then ticket in challenge mode, then
			// unlock when the play fulfils the unlock mission, then gold. They are shown through
			// Open below.
			SetState((int)STATE.ResultReward);

			GameControl.Results gameResult = GameControl.ResultsInstance;

			string cardTitle = LocaleControl.GetString(120101001);	// カード獲得！
			string cardText = LocaleControl.GetString(120102001);	// おめでとうございます♪
			string cardLabel = LocaleControl.GetString( 120104001 );	// Nice New Card!

			string unlockTitle = LocaleControl.GetString(100501001);		// アンロック報酬
			string unlockText = LocaleControl.GetString(100502001);			// おめでとうございます♪
			string unlockLabel = LocaleControl.GetString( 100504001 );		// You can play new music!

			string ticketTitle = LocaleControl.GetString(100501001);		// チケット
			string ticketText = LocaleControl.GetString(100502001);			// おめでとうございます♪
			string ticketLabel = LocaleControl.GetString( 100504001 );		// You can play new music!

			// カード
			ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.Card, cardTitle, cardText, cardLabel));

			if ( gameResult.IsChallengeMode ) {
				// チケット
				ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.Ticket, ticketTitle, ticketText, ticketLabel));
			}

			if ( GameControl.UnlockMission.IsMision( GameControl.SelectedMusic, GameControl.SelectedDifficult ) ) {
				// アンロック
				ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.Unlock, unlockTitle, unlockText, unlockLabel));
			}

			// ゴールド表示
			ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.Gold, ticketTitle, ticketText, ticketLabel));
			
			// Open is given "clearReward", the key under which the bonus gold was credited in
			// SetStateCompleteStage. Completion is entered when the reward display finishes.
			ProvideControl.Open(() => { SetStateCompete(); }, "clearReward");
		}

		/// <summary>
		/// 完了ステートに変更する.
		/// </summary>
		private void SetStateCompete()
		{
			SetState((int)STATE.Complete);

			// Removing the block lets OnBack act, and the buttons become usable for leaving.
			MainView.Block.gameObject.SetActive(false);
			MainView.EnableButton();
		}

		/// <summary>
		/// 離れるステートに変更する.
		/// </summary>
		/// <param name="sceneType">シーンタイプ.</param>
		private void SetStateLeave(SceneControl.SCENE_TYPE sceneType)
		{
			SetState((int)STATE.Leave);
			// The loading indicator stays up through the league steps. A popup callback or the
			// GetRank failure path hides it again.
			LoadingIndicator.Active();

			SetStateLeagueWeeklyRank(sceneType);
		}

		/// <summary>
		/// 「リーグ：週刊ランキング」取得ステートに変更する.
		/// </summary>
		/// <param name="sceneType">シーンタイプ.</param>
		public void SetStateLeagueWeeklyRank(SceneControl.SCENE_TYPE sceneType)
		{
			SetState((int)STATE.LeagueWeeklyRank);

			// The ranking is kept before GetRank runs, so SetStateRankingReversal can compare it
			// with LeagueWeeklyControl.MyRanking afterwards.
			PrevRanking = LeagueWeeklyControl.MyRanking;

			/// 週刊ランキングデータ取得
			LeagueWeeklyControl.GetRank(result =>
			{
				// On failure the scene returns to Complete with the indicator hidden, so the
				// player can press Menu or Next again.
				switch ( result ) {
				case LeagueWeeklyControl.LEAGUE_GET_RANK_RESULT.Ok:
					SetStateRankingReversal( sceneType );
					break;
				default:
					LoadingIndicator.Complete();
					SetState((int)STATE.Complete);
					break;
				}
			});
		}

		/// <summary>
		/// 「リーグ：ランキング逆転」表示ステートに変更する.
		/// </summary>
		/// <param name="sceneType">シーンタイプ.</param>
		private void SetStateRankingReversal(SceneControl.SCENE_TYPE sceneType)
		{
			SetState((int)STATE.LeagueRankingReversal);

			LeagueWeeklyControl.WeeklyRanking myRanking = LeagueWeeklyControl.MyRanking;
			LeagueWeeklyControl.WeeklyRanking highRanking = null;
			// A smaller Rank number means a higher place. The popup shows the entry at Rank + 1 in
			// RankingList, so this relies on that list's indexing lining up with rank values. The
			// current ranking must be non-null here.
			if ( null != PrevRanking && myRanking.Rank < PrevRanking.Rank ) {
				highRanking = LeagueWeeklyControl.RankingList[ (int)( myRanking.Rank + 1 ) ];
			}

			// ランキング逆転がおきたら表示
			// 最後に表示されるのが不自然じゃないか、チュートリアル完了も見る
			if ( null != highRanking && TutorialControl.IsCompleted ) {
				var downloadList = new List<WWWFile.DownloadPath>();
				myRanking.ExtractPath( downloadList );
				highRanking.ExtractPath( downloadList );
				
				AssetControl.PreloadTexture( downloadList, () => {
					LoadingIndicator.Complete();
					
					var param = new RankingReversalPopup.Params();
					param.icon = LocaleControl.GetString(100201001);
					param.title = LocaleControl.GetString(100202001);
					param.btnOkText = LocaleControl.GetString(100204001);
					param.myRankingParams = ViewControl.GetRankingReversalViewData(myRanking);
					param.highRankingParams = ViewControl.GetRankingReversalViewData(highRanking);
					
					Popup.Open( "Popup_Ranking_Reversal", param, (pop, btn) =>
					                      {
						WeeklyRank(sceneType);
					});
				} );
			} else {
				// 次の画面へ
				SetStateCheckHidden( sceneType );
			}
		}

		/// <summary>
		/// 「リーグ：週刊報酬」表示ステートに変更する.
		/// </summary>
		/// <param name="sceneType">シーンタイプ.</param>
		private void WeeklyRank(SceneControl.SCENE_TYPE sceneType)
		{
			SetState((int)STATE.LeagueRankingReward);

			var downloadList = new List<WWWFile.DownloadPath>();
			// Textures for every ranking entry are preloaded, because the reward popup builds one
			// row per entry.
			for ( int i = 0; i < LeagueWeeklyControl.RankingList.Count; ++i ) {
				LeagueWeeklyControl.WeeklyRanking ranking = LeagueWeeklyControl.RankingList[i];
				ranking.ExtractPath( downloadList );
			}

			LoadingIndicator.Active();
			AssetControl.PreloadTexture( downloadList, () => {
				LoadingIndicator.Complete();
				
				var param = new WeeklyRewardPopup.Params();
				param.icon = LocaleControl.GetString(100301001);
				param.title = LocaleControl.GetString(100302001);
				param.message = LocaleControl.GetString(100303001);
				param.btnOkText = LocaleControl.GetString(100304001);
				param.useBtnX = true;

				param.promote = LeagueWeeklyControl.Promote;
				param.degrade = LeagueWeeklyControl.Degrade;
				param.ticket = LeagueWeeklyControl.WeeklyRankRewardHeadPhone;
				int length = LeagueWeeklyControl.RankingList.Count;
				param.overwhelm = new RankingObject.Params[length];
				for ( int i = 0; i < length; ++i ) {
					LeagueWeeklyControl.WeeklyRanking ranking = LeagueWeeklyControl.RankingList[i];
					param.overwhelm[i] = ViewControl.GetLeagueRankingObjectViewData(ranking);
				}
				
				// The popup is shown only when the headphone reward is positive. Otherwise the
				// flow goes straight to the hidden-game check.
				if (param.ticket > 0) {
					Popup.Open( "Popup_Result_WeeklyReward", param, (pop, btn) =>
					{
						// Headphones are capped at MaxHeadphone. For example, with 8 held, a max
						// of 10 and a reward of 5: 13 exceeds 10, so only the 2 missing are added.
						// If the count is already at or above the max, nothing is added.
						int newHeadPhone = UserControl.Headphone + param.ticket;
						if ( UserControl.MaxHeadphone < newHeadPhone ) {
							int overValue = UserControl.MaxHeadphone - UserControl.Headphone;
							if ( 0 < overValue ) {
								UserControl.Headphone += overValue;
							}
						} else {
							UserControl.Headphone += param.ticket;
						}
						SetStateCheckHidden( sceneType );
					});
				} else {
					SetStateCheckHidden( sceneType );
				}
			} );
		}

		/// <summary>
		/// 隠しゲームのチェックステートに変更する.
		/// </summary>
		private void SetStateCheckHidden( SceneControl.SCENE_TYPE sceneType )
		{
			SetState( (int)STATE.CheckHidden );
			
			// When hidden games are enabled and one is returned, the play mode switches and the
			// scene fades to black over 2 seconds. It then opens IngameLoading instead of the
			// scene the player chose.
			if ( HiddenGameControl.IsEnabled ) {
				
				// プレイデータ保持（以下隠し処理へ）
				GameControl.SelectedHiddenGame = HiddenGameControl.GetHiddenGame();

				if ( null != GameControl.SelectedHiddenGame ) {
					//　プレイモードを隠しボタンにする
					GameControl.PlayMode = GameControl.PLAYMODE_TYPE.HiddenGame;
					
					Fade.Out(Color.black, 2.0f, () => {
						// 隠しゲームの準備からはじめる
						SetStateOpenScene( SceneControl.SCENE_TYPE.IngameLoading );
					} );
					
					// ここからは隠しゲーム処理
					return ;
				}
				
				// ここからは普通の処理
			}
			
			// 普通にすすむ（最初に戻る処理もここ）
			GameControl.SelectedHiddenGame = null;
				
			// 次の画面へ
			SetStateNextScene( sceneType );
		}

		/// <summary>
		/// 次のシーンステートに変更する.
		/// </summary>
		private void SetStateNextScene( SceneControl.SCENE_TYPE sceneType )
		{
			// The final step on the normal path. The loading indicator is raised again before the
			// requested scene opens.
			SetState( (int)STATE.NextScene );
			LoadingIndicator.Active();

			SetStateOpenScene(sceneType);
		}

		/// <summary>
		/// 完了ステートかどうか.
		/// </summary>
		/// <returns><c>true</c>, if state complete was ised, <c>false</c> otherwise.</returns>
		public bool isStateComplete()
		{
			// The GetRank failure path also sets Complete, so this is true there too.
			return ( State == (int)STATE.Complete );
		}

		/// <summary>
		/// シーンを閉じた.
		/// </summary>
		protected override void OnClose()
		{
			// リザルト離れた
			SceneControl.IsUpdateGC = true;
		}

		/// <summary>
		/// シーン更新.
		/// </summary>
		protected override void OnUpdate()
		{
			// スリープ属性設定
			SleepTimeoutWrapper.SetSystemSetting();
		}

		/// <summary>
		/// 戻るキー.
		/// </summary>
		protected override void OnBack()
		{
			// The back key is ignored until SetStateCompete deactivates the block. After that it
			// behaves like Next and leads to music selection.
			if ( MainView.Block.gameObject.activeSelf ) {
				return;
			}

			OnNext();
		}

		/// <summary>
		/// カードボタンが押された時.
		/// </summary>
		private void OnCard()
		{
			// 選択SE
			SoundFx.Play( AssetControl.SOUND_SELECT );

			// Switches the result view to the card list. The note button switches it to the note
			// counts.
			MainView.ShowCardList();
		}

		/// <summary>
		/// ノートボタンが押された時.
		/// </summary>
		private void OnNote()
		{
			// 選択SE
			SoundFx.Play( AssetControl.SOUND_SELECT );
			MainView.ShowNoteCount();
		}

		/// <summary>
		/// ロビーボタンが押された時.
		/// </summary>
		private void OnMenu()
		{
			// 選択SE
			SoundFx.Play( AssetControl.SOUND_SELECT );

			// ロビーへ
			SetStateLeave(SceneControl.SCENE_TYPE.Lobby);
		}
			
		/// <summary>
		/// 次へボタンが押された時.
		/// </summary>
		private void OnNext()
		{
			// 選択SE
			SoundFx.Play( AssetControl.SOUND_SELECT );

			// 選曲へ
			SetStateLeave(SceneControl.SCENE_TYPE.SelectMusic);
		}

		/// <summary>
		/// パネル更新.
		/// </summary>
		/// <param name="e"> 更新要素の情報 </param>
		private void ResultUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)
		{
			// offsetIndex selects the card score and its ScoreAnim. controlOriginalArrayIndex
			// selects which recycled view object draws it. Offset 0 is treated as the highest
			// score, matching how SetStateScoreAnim reads the first entry.
			int offsetIndex = e.offsetIndex;
			GameControl.Results results = GameControl.ResultsInstance;
			List<CardScore> cardScores = results.CardScoresWithScore;
			long maxScore = cardScores[0].Score;	// 取得したテク点の最大値
			bool isHighestScore = ( offsetIndex == 0 );
			float progress = ScoreAnims[offsetIndex].Progress;
			
			ResultObject resultObject = MainView.ResultObjectList[e.controlOriginalArrayIndex];
			resultObject.Refresh(ViewControl.GetResultViewData( cardScores[offsetIndex], maxScore, isHighestScore, progress, resultObject.GetSharedParam() ));
		}

		/// <summary>
		/// スター達成条件のリストから指定した条件が見つかるかどうか.
		/// </summary>
		private bool FindStarAchieveType( StarAchieveType type )
		{
			// Linear search of the achieved star conditions. A null result, a null list or an
			// empty list gives false.
			GameControl.Results results = GameControl.ResultsInstance;
			if ( null != results && null != results.StarTypes && 0 < results.StarTypes.Count ) {
				for ( int i = 0; i < results.StarTypes.Count; ++i ) {
					if ( type == results.StarTypes[i] ) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 結果画面用の表示パラメータを取得する.
		/// </summary>
		/// <returns>結果画面用の表示パラメータ.</returns>
		private ResultScore.Params GetResultScoreViewData()
		{
			// Builds the star panel data: the star count, the difficulty and one text per master
			// star condition.
			GameControl.Results results = GameControl.ResultsInstance;
			MusicControl.Data music = GameControl.SelectedMusic;
			
			var param = new ResultScore.Params();
			param.starCount = results.StarCount;
			param.difficult = (int)GameControl.SelectedDifficult;
			var starDatas = new List<MusicControl.Data.StarAcquireData>();
			var defaultStarDatas = new List<MusicControl.Data.StarAcquireData>();
			MusicControl.Data.StarAcquireData[] masterDatas = music.GetStarDatas(GameControl.SelectedDifficult);
			if ( null != masterDatas && 0 < masterDatas.Length ) {
				// Achieved conditions are listed first, then the rest, each group keeping master
				// order. For example, a master order of CLEAR, COMBO, SCORE with only SCORE
				// achieved gives SCORE, CLEAR, COMBO.
				for ( int i = 0, length = masterDatas.Length; i < length; ++i ) {
					MusicControl.Data.StarAcquireData starData = masterDatas[i];
					if ( FindStarAchieveType( starData.Condition ) ) {
						starDatas.Add( starData );
					} else {
						defaultStarDatas.Add( starData );
					}
				}
			}
			starDatas.AddRange( defaultStarDatas );
			string[] starText = new string[starDatas.Count];
			for ( int i = 0; i < starDatas.Count; ++i ) {
				MusicControl.Data.StarAcquireData starData = starDatas[i];
				// Each condition picks its own localized format and fills in the threshold with
				// commas. A condition type not listed here leaves its entry null.
				switch ( starData.Condition ) {
				case StarAchieveType.CLEAR:
					starText[i] = LocaleControl.GetString(91204001);
					break;
				case StarAchieveType.COMBO:
					starText[i] = string.Format(LocaleControl.GetString(91204003), starData.Value.ToCommaSeparatedString());
					break;
				case StarAchieveType.SCORE:
					starText[i] = string.Format(LocaleControl.GetString(91204004), starData.Value.ToCommaSeparatedString());
					break;
				case StarAchieveType.SPERFECT:
					starText[i] = string.Format(LocaleControl.GetString(91204005), starData.Value.ToCommaSeparatedString());
					break;
				case StarAchieveType.PERFECT:
					starText[i] = string.Format(LocaleControl.GetString(91204006), starData.Value.ToCommaSeparatedString());
					break;
				case StarAchieveType.GOOD:
					starText[i] = string.Format(LocaleControl.GetString(91204007), starData.Value.ToCommaSeparatedString());
					break;
				case StarAchieveType.MISS:
					// A MISS condition with a threshold of 0 uses a separate text with no number
					// in it.
					if ( 0 < starData.Value ) {
						starText[i] = string.Format(LocaleControl.GetString(91204008), starData.Value.ToCommaSeparatedString());
					} else {
						starText[i] = LocaleControl.GetString(91204002);
					}
					break;
				}
			}
			param.text = starText;
			return param;
		}
	}
}
