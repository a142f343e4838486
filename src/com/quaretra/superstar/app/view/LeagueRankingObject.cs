/*
 * Shows one leaderboard row built from Params: profile face, nickname, own-row highlight, card,
 * emblem, score and rank. Refresh records the rank as RankingID before drawing. GetSharedParam
 * hands out a single reused Params per row. As IWaitable, IsDone reports when the emblem, profile
 * and card have finished loading.
 */
using System;
using System.Collections.Generic;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view
{
    public class LeagueRankingObject : View, IWaitable
    {
        private Params SharedParam_;
		public enum MEDAL_TYPE
		{
			Gold,
			Silver,
			Bronze,
			Count
		}
        
        public UILabel Count;
        public UICache Medal;
		public UITexture Emblem;
		public Profile Profile;
		public UILabel NickName;
		public UILabel TotalScore;
		public CardObject Card;
        public UICache SelectedBox;

        public long RankingID
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the same Params each time, reset through Dispose. A caller must finish with the
        /// previous values before asking again.
        /// </summary>
        public Params GetSharedParam()
        {
            if (SharedParam_ == null)
            {
                return SharedParam_ = new Params();
            }
            SharedParam_.Dispose();
            return SharedParam_;
        }

        public void Refresh(Params p)
        {
            this.RankingID = p.rank;
            this.UpdateInfo(p);
            this.UpdateNumber(p);
        }

        /// <summary>
        /// Maps the one-based rank 1 to 3 to the medal sprite names.
        /// </summary>
        private Dictionary<long, string> rankIconsMap = new Dictionary<long, string>()
        { 
            {1, "1st"}, {2, "2nd"}, {3, "3rd"}
        };

        /// <summary>
        /// Rank is zero-based. Ranks 0 to 2 show the medal for rank+1, so rank 1 uses 2nd. Any
        /// other rank except -1 shows rank+1 as text, so rank 9 shows 10. Rank -1 shows rankString,
        /// and if that is empty nothing is shown.
        /// </summary>
        protected void UpdateNumber(Params p)
        {
            this.Count.gameObject.SetActive(false);
            this.Medal.gameObject.SetActive(false);

            if (0 <= p.rank && p.rank < 3)
            {
                this.Medal.gameObject.SetActive(true);
                this.Medal.sprite.spriteName = rankIconsMap[p.rank + 1];
            }
            else if(p.rank != -1)
            {
                this.Count.gameObject.SetActive(true);
                this.Count.text = (p.rank + 1).ToString();
            }
            else
            {
                string rankString = p.rankString;
                if (!string.IsNullOrEmpty(rankString))
                {
                    this.Count.gameObject.SetActive(true);
                    this.Count.text = rankString;
                }
            }
        }

        protected void UpdateInfo(Params p)
        {
	        this.Profile.UpdateFace(p.profilePath);
	        this.NickName.text = p.nickname;
            this.SelectedBox.gameObject.SetActive(p.isMe);
            this.Card.Refresh(p.cardParam);
            this.Emblem.SetTexture(p.emblemPath);
	        
            // The score label stays hidden unless there is a numeric score other than -1 or a
            // non-empty scoreString fallback.
            this.TotalScore.gameObject.SetActive(false);
	        
            if (p.score != -1)
            {
	            this.TotalScore.gameObject.SetActive(true);
	            this.TotalScore.text = p.score.ToCommaSeparatedString();
            }
            else
            {
                string scoreString = p.scoreString;
                if (!string.IsNullOrEmpty(scoreString))
                {
		            this.TotalScore.gameObject.SetActive(true);
		            this.TotalScore.text = scoreString;
                }
            }
        }

        public class Params : IDisposable
        {
            /// <summary>
            /// After Dispose, rank and score are 0. If they are left unset, the row shows the
            /// first-place medal and a score of 0.
            /// </summary>
            public void Dispose()
            {
                this.isMe = false;
                this.score = 0;
                this.rank = 0;
                this.emblemPath = default(global::TexturePath);
                this.profilePath = default(global::TexturePath);
                this.isMark = false;
                this.nickname = null;
                this.scoreString = null;
                this.rangeTopText = null;
                this.rankString = null;
                this.cardParam = null;
            }

            public bool isMe;
            public int score;
            public long rank;
            public TexturePath emblemPath;
            public TexturePath profilePath;
            public bool isMark;
            public string nickname;
            public string scoreString;
            public string rangeTopText;
            public string rankString;
            public CardObject.Params cardParam;
        }

		public bool IsDone
		{
			get
			{
				// A destroyed or inactive row counts as done. Otherwise it waits until the emblem
				// is enabled and the profile and card report done.
				if ((bool)this && (bool)this.gameObject && this.gameObject.activeSelf)
				{
					if (!Emblem.enabled) return false;
					if (!Profile.IsDone) return false;
					if (!Card.IsDone) return false;
				}
				return true;
			}
		}
    }
}
