/*
 * Displays one leaderboard row: a rank or medal, emblem, profile face, nickname, score, an
 * optional card and a highlight box. Refresh runs UpdateInfo, UpdateNumber and UpdateSelectedBox
 * from one Params. Callers can get that Params through GetSharedParam, which hands out a single
 * reused, cleared instance. IsDone combines the emblem, the Profile and, when present, the Card,
 * so waiters continue only once all of them report ready.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class RankingObject : View, IWaitable
    {
        public enum MEDAL_TYPE
        {
            Gold,
            Silver,
            Bronze,
            Count
        }

        public enum BOX_TYPE
        {
            None,
            Me,
            Promote,
            Degrade,
        }

        public UILabel Count = null;
        public UICache Medal = null;
        public UICache RealReward = null;

        public UITexture Emblem = null;

        public Profile Profile = null;

        public UILabel NickName = null;

        public UILabel NumberScore = null;
        public UILabel NoRecordScore = null;

		public CardObject Card = null;

        public UICache SelectedBox = null;

        public class Params : System.IDisposable
        {
            public bool isMe = false;
            public long rank = 0;
            public TexturePath emblemPath = new TexturePath();
            public TexturePath profilePath = new TexturePath();
            public string nickname = null;
            public bool isNumberScore = false;
            public string score = null;
            public bool isRealReward = false;
			public CardObject.Params cardParams = null;

            public void Dispose()
            {
                isMe = false;
                rank = 0;
                emblemPath = new TexturePath();
                profilePath = new TexturePath();
                nickname = null;
                isNumberScore = false;
                score = null;
                isRealReward = false;
				cardParams = null;
                
            }
        }

        Params SharedParam_ = null;

        #region property
        /// <summary>
        /// Reuses one instance; each call clears it, so the previous row's values are gone.
        /// </summary>
        public Params GetSharedParam()
        {
            if( SharedParam_ == null ) 
                return SharedParam_ = new Params();

            SharedParam_.Dispose();
            return SharedParam_;
        }
        #endregion

        public bool IsDone
        {
            get
            {
                // An inactive or destroyed row is done; an active one waits on its emblem, its
                // Profile and any assigned Card.
                if( this
                    && null != this.gameObject
                    && this.gameObject.activeSelf ){
                    if( Emblem.enabled == false )
                        return false;

                    if( Profile.IsDone == false )
                        return false;

					if( Card != null && Card.IsDone == false )
						return false;
                }
                return true;
            }
        }

        public void Refresh( Params p, BOX_TYPE boxType = BOX_TYPE.None )
        {
            UpdateInfo( p );
            UpdateNumber( p );
            UpdateSelectedBox( boxType, p.isMe );
        }

        protected void UpdateNumber( Params p )
        {
            // 순위
            Count.gameObject.SetActive( false );
            Medal.gameObject.SetActive( false );

            // rank is 0-based: ranks 0 to 2 show the medal sprites ranking_0 to ranking_2, and
            // rank 3 shows the number 4.
            if( p.rank < 3 )
            {
                // 메달
                Medal.gameObject.SetActive( true );
                Medal.sprite.spriteName = string.Format( "ranking_{0}", (int)p.rank );
            }
            else
            {
                // 순위
                Count.gameObject.SetActive( true );
                Count.text = ( p.rank + 1 ).ToString();
            }

            // 보상 타입
            if( (object)RealReward != null && RealReward.gameObject != null )
            {
                // Skipped when RealReward is not assigned; otherwise shown only for rows with a
                // real reward.
                RealReward.gameObject.SetActive( p.isRealReward );
            }
        }

        protected void UpdateInfo( Params p )
        {
            // 프로필, 닉네임
            Profile.UpdateFace( p.profilePath );
            NickName.text = p.nickname;

			// card
			if( Card != null )
			{
				// The card is optional, so rows without one skip this.
				Card.Refresh( p.cardParams );
			}

            // 엠블럼
			UIWidgetExtension.SetTexture( Emblem, p.emblemPath, true );

            // 점수
            NumberScore.gameObject.SetActive( false );
            // The same score text goes to one of two labels, numeric or no-record, chosen by
            // isNumberScore.
            NoRecordScore.gameObject.SetActive( false );

            if( p.isNumberScore )
            {
                NumberScore.gameObject.SetActive( true );
                NumberScore.text = p.score;
            }
            else
            {
                NoRecordScore.gameObject.SetActive( true );
                NoRecordScore.text = p.score;
            }
        }

        /// <summary>
        /// Overload for callers without a promote or degrade state.
        /// </summary>
        protected void UpdateSelectedBox( bool isMe )
        {
            UpdateSelectedBox( BOX_TYPE.None, isMe );
        }

        protected void UpdateSelectedBox( BOX_TYPE boxType, bool isMe )
        {
            // 승급,강등
            if( (object)SelectedBox != null
                && null != SelectedBox.gameObject )
            {
                // The box starts hidden. Promote and Degrade each show it in their own color, and
                // isMe then overrides either, so a promoted row of your own uses the own-row
                // color.
                SelectedBox.gameObject.SetActive( false );

                if( boxType == BOX_TYPE.Promote )
                {
                    SelectedBox.gameObject.SetActive( true );
                    SelectedBox.sprite.color = new Color32( 236, 5, 147, 255 );
                }
                else if( boxType == BOX_TYPE.Degrade )
                {
                    SelectedBox.gameObject.SetActive( true );
                    SelectedBox.sprite.color = new Color32( 0, 183, 238, 255 );
                }

                if( isMe )
                {
                    SelectedBox.gameObject.SetActive( true );
                    SelectedBox.sprite.color = new Color32( 245, 192, 20, 255 );
                }
            }
        }
    }
}
