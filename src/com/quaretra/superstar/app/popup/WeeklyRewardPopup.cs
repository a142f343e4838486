/*
 * Shows the weekly reward: a ticket count and ranking rows from overwhelm, marked around the
 * player's row. myRanking is the index of the last row flagged isMe, or 0 if none is. Rows above
 * the player are plain and the player's row gets a highlighted status marker. Rows after it, up to
 * WeeklyRankRewardHeadPhone places below, get a rotated status marker, a reward icon and the
 * Degrade box. Null entries leave both icons hidden and their row unrefreshed.
 */
using UnityEngine;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.control.contents;

namespace com.quaretra.superstar.app.popup
{
    public class WeeklyRewardPopup : Popup
    {
        public class Params : Popup.Params
        {
            public int ticket;
            public int promote;
            public int degrade;
            public RankingObject.Params[] overwhelm;
        }
        
        public UICache[] Status;
        public UICache[] Reward;
        public RankingObject[] RankingObjectList;
        public UILabel Ticket;
        
        public int RankingCount = 20;
        
        protected override void OnBuild()
        {
            base.OnBuild();
            
            Params param = ParamBuffer as Params;
            
            Ticket.color = new Color32(246,210,141,255);
            Ticket.text = "+" + param.ticket.ToCommaSeparatedString();
            
            // Stays 0 when no entry is flagged; with several flagged entries, the last one wins.
            int myRanking = 0;
            for(int i = 0 ; i < param.overwhelm.Length ; ++i)
            {
                if(param.overwhelm[i] != null && param.overwhelm[i].isMe)
                {
                    myRanking = i;
                }
            }
            
            // Status, Reward and RankingObjectList need at least overwhelm.Length entries; every
            // icon is hidden first and shown again only by the matching branch.
            for(int i = 0 ; i < param.overwhelm.Length ; ++i)
            {
                Status[i].gameObject.SetActive(false);
                Reward[i].gameObject.SetActive(false);
                
                if(param.overwhelm[i] != null)
                {
                    if(param.overwhelm[i].isMe)
                    {
                        Status[i].gameObject.SetActive(true);
                        Status[i].sprite.color = new Color32(245,192,20, 255);
                        
                        RankingObjectList[i].Refresh(param.overwhelm[i], RankingObject.BOX_TYPE.None);
                    }
                    else if(i < myRanking)
                    {
                        RankingObjectList[i].Refresh(param.overwhelm[i], RankingObject.BOX_TYPE.None);
                    }
                    else if((LeagueWeeklyControl.WeeklyRankRewardHeadPhone + myRanking) >= i)
                    {
                        Status[i].gameObject.SetActive(true);
                        Reward[i].gameObject.SetActive(true);
                        Status[i].sprite.color = new Color32(0,183,238, 255);
                        // Turns the status marker 180 degrees about z for these rows.
                        Status[i].transform.localRotation = Quaternion.Euler(new Vector3(0f,0f,180f));
                        
                        RankingObjectList[i].Refresh(param.overwhelm[i], RankingObject.BOX_TYPE.Degrade);
                    }
                    else
                    {
                        RankingObjectList[i].Refresh(param.overwhelm[i], RankingObject.BOX_TYPE.None);
                    }
                }
            }
        }
    }
}
