/*
 * Ranking panel that holds a circular draggable list of RankingObject rows for one ranking type.
 * SetPanelType records the type, and UpdateItem uses it to fetch view data from ViewControl and
 * refresh the matching row. IsEnabled passes through to the inner panel's enabled flag. IsDone
 * gates waiting on isReady while the panel is active.
 */
using System;
using UnityEngine;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.view
{
	public class RankingPanel : View , IWaitable
	{
	    private float BaseY = 345f;

	    public Transform WorldRanking;
        public UIDraggableCircularPanel Panel;
	    public RankingObject[] WorldRankingObjects;
        private Vector3 RankingItemInterval = new Vector3(0, 95, 0);
        public const int TestRankingMax = 10;

        private GameObject rootView;
	    public class RewardData
	    {
            public int count { get; set; }
            public REWARD_TYPE rewardType { get; set; }
	    };

		public enum RANKING_TYPE
		{
			Weekly,
		}
		public enum REWARD_TYPE
		{
			Cash,
			Gold,
			Ticket,
	    };	    
		
		public class Params : IDisposable
		{
			/// <summary>
			/// Resets the type to Weekly, the only RANKING_TYPE, and clears the other fields.
			/// </summary>
			public void Dispose()
			{
			    rankingType = RANKING_TYPE.Weekly;
                titleText = null;
                leagueColor = default(Color);
                leagueTexture = null;
                rewardData = null;
			}

		    public RankingPanel.RANKING_TYPE rankingType;
		    public string titleText;
		    public Color leagueColor;
		    public Texture2D leagueTexture;
            public RewardData[] rewardData;
		}
		protected Params ParamsBuffer;

        void Awake()
        {
            // The scene must contain an object named LobbyScene.
            this.rootView = GameObject.Find("LobbyScene").gameObject;
        }

		public bool IsEnabled
		{
			get { return this.Panel.Panel.enabled; }
			set { this.Panel.Panel.enabled = value; }
		}

		public RANKING_TYPE RankType { get; set; }

		bool isReady = false;
	    public delegate void RankEventCallBack(GameObject go);
        public RankEventCallBack rankCallBack;
	    
		protected virtual void OnRefresh()
		{
		}

	    public void UpdateItem(int rankID)
		{
            // rankID serves both as the lookup key and as the index into WorldRankingObjects, so
            // it must be within that array's bounds.
            RankingObject.Params rankingParams = com.quaretra.superstar.app.control.ViewControl.GetLeagueRankingObjectViewData(this.RankType, rankID, null);

            if (this.WorldRankingObjects[rankID] != null)
            {
                this.WorldRankingObjects[rankID].Refresh(rankingParams, RankingObject.BOX_TYPE.None);
            }
        }

		public bool IsDone
		{
			get
			{
				// A destroyed or inactive panel counts as done. An active one waits on isReady.
				if ((bool)this && (bool)this.gameObject && this.gameObject.activeSelf)
				{
					if (!isReady) return false;
				}
				return true;
			}
		}

	    protected void OnRankItem(GameObject go)
	    {
            // Does nothing when no callback is assigned.
            if (this.rankCallBack != null)
            {
                this.rankCallBack(go);
            }
	    }

	    public void SetPanelType(RANKING_TYPE type)
	    {
	        // The type recorded here is what UpdateItem passes to ViewControl.
	        RankType = type;

            for (int i = 0; i < TestRankingMax; ++i)
            {
                GameObject obj = WorldRankingObjects[i].gameObject;
            }

	    }
	}
}
