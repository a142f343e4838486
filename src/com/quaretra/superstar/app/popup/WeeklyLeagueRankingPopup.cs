/*
 * Fills a weekly league ranking popup: it sets the trophy texture and class label when given,
 * colors and shows the promote and degrade markers, and sets each ranking row's box type. The
 * first `promote` rows get Promote, the last `degrade` rows get Degrade and the rest get None. A
 * marker whose position matches myRank gets a distinct color from the others.
 */
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup
{
    public class WeeklyLeagueRankingPopup : Popup
    {
        public class Params : Popup.Params
        {
            public UnityEngine.Texture2D leagueTrophy;
            public string leagueClass;
            public long myRank;
            public int promote;
            public int degrade;
            public RankingObject.Params[] rankingParams;
        }
        
        public UITexture LeagueTrophy;
        public UILabel LeagueClass;
        public UICache[] PromoteIcon;
        public UICache[] DegradeIcon;
        public RankingObject[] RankingObjectList;
        public int RankingCount = 20;
        
        protected override void OnBuild()
        {
            var param = ParamBuffer as Params;
            
            if(param.leagueTrophy != null)
            {
                LeagueTrophy.mainTexture = param.leagueTrophy;
            }
            
            if(!string.IsNullOrEmpty(param.leagueClass))
            {
                LeagueClass.text = param.leagueClass;
            }
            
            // For the literal class "PLATINUM III", every promote marker is hidden; otherwise
            // marker i shows only when i < promote.
            if("PLATINUM III".Equals(param.leagueClass))
            {
                for(int i = 0 ; i < PromoteIcon.Length ; ++i)
                {
                    PromoteIcon[i].gameObject.SetActive(false);
                }
            }
            else
            {
                for(int i = 0 ; i < PromoteIcon.Length ; i++)
                {
                    // myRank is compared with the zero-based index, so a myRank of 0 matches the
                    // first marker.
                    if(param.myRank == i) //내랭크
                    {
                        PromoteIcon[i].sprite.color = new UnityEngine.Color32(245,192,20, 255);
                    }
                    else
                    {
                        PromoteIcon[i].sprite.color = new UnityEngine.Color32(236,5,147, 255);
                    }
                    
                    PromoteIcon[i].gameObject.SetActive(i < param.promote);
                }
            }
            
            for(int i = 0 ; i < DegradeIcon.Length ; i++)
            {
                // Degrade marker i maps to row rows - degrade + i; for example, 20 rows with
                // degrade 3 map markers 0..2 to rows 17..19.
                if(param.myRank == (param.rankingParams.Length - param.degrade) + i)
                {
                    DegradeIcon[i].sprite.color = new UnityEngine.Color32(245,192,20, 255);
                }
                else
                {
                    DegradeIcon[i].sprite.color = new UnityEngine.Color32(0,183,238, 255);
                }
                
                DegradeIcon[i].gameObject.SetActive((i < param.degrade));
            }
            
            // RankingObjectList needs at least as many entries as rankingParams; if the promote
            // and degrade ranges overlap, Promote wins because it is checked first.
            for(int i = 0 ; i < param.rankingParams.Length ; ++i)
            {
                if(i < param.promote)
                {
                    RankingObjectList[i].Refresh(param.rankingParams[i], RankingObject.BOX_TYPE.Promote);
                }
                else if((param.rankingParams.Length - param.degrade) <= i)
                {
                    RankingObjectList[i].Refresh(param.rankingParams[i], RankingObject.BOX_TYPE.Degrade);
                }
                else
                {
                    RankingObjectList[i].Refresh(param.rankingParams[i], RankingObject.BOX_TYPE.None);
                }
            }
        }
    }
}
