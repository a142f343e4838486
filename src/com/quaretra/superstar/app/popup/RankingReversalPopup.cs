/*
 * Shows the player's ranking next to a higher ranking and refreshes both RankingObject views with
 * BOX_TYPE.None. It then locks the OK and back buttons until Body's animation stops, checking once
 * per end of frame.
 */
using System.Collections;
using com.quaretra.superstar.app.view;
using UnityEngine;
namespace com.quaretra.superstar.app.popup
{
    public class RankingReversalPopup : Popup
    {
        public new class Params : Popup.Params
        {
            public RankingObject.Params myRankingParams;
            public RankingObject.Params highRankingParams;
        }

        public UICache Body;
        public RankingObject MyRanking;
        public RankingObject HighRanking;

        protected override void OnBuild()
        {
            Params p = (Params) ParamBuffer;

            MyRanking.Refresh(p.myRankingParams, RankingObject.BOX_TYPE.None);
            HighRanking.Refresh(p.highRankingParams, RankingObject.BOX_TYPE.None);

            CoroutineTaskManager.AddTask(AnimTask());
        }

        private IEnumerator AnimTask()
        {
            var wfef = new WaitForEndOfFrame();
            BtnOkAsCommon.IsEnable = false;
            ParamBuffer.backBtnLock = true;
            // At least one frame passes before isPlaying is first checked.
            do
            {
                yield return wfef;
            } while (Body.animation.isPlaying);
            BtnOkAsCommon.IsEnable = true;
            ParamBuffer.backBtnLock = false;
        }
    }
}
