/*
 * Shows a ranking leader card. OnBuild fills in the profile face, the nickname and one of two
 * score labels, refreshes the previous and new card views, and then queues AnimTask. That task
 * disables the common OK button and locks the back button while Body's animation plays, then
 * enables both again, so the popup cannot be dismissed during the animation.
 */
using System.Collections;
using com.quaretra.superstar.app.view;
using UnityEngine;
namespace com.quaretra.superstar.app.popup
{
    public class RankingLeaderCardPopup : Popup
    {
        public new class Params : Popup.Params
        {
            public TexturePath profilePath;
            public bool isMark;
            public string nickname;
            public bool isNumberScore;
            public string score;
            public CardObject.Params prevCardParams;
            public CardObject.Params newCardParams;
        }

        public UICache Body;
        public UICache MyRecord;
        public Profile Profile;
        public UILabel NickName;
        public UILabel NumberScore;
        public UILabel NoRecordScore;
        public CardObject PrevCard;
        public CardObject NewCard;
        public View Particle;

        protected override void OnBuild()
        {
            Params p = (Params)ParamBuffer;

            Profile.UpdateFace(p.profilePath);
            NickName.text = p.nickname;

            // Both score labels are hidden first so that exactly one ends up visible: NumberScore
            // when isNumberScore is true, otherwise NoRecordScore, each showing the same score
            // string.
            NumberScore.gameObject.SetActive(false);
            NoRecordScore.gameObject.SetActive(false);
            if (p.isNumberScore)
            {
                NumberScore.gameObject.SetActive(true);
                NumberScore.text = p.score;
            }
            else
            {
                NoRecordScore.gameObject.SetActive(true);
                NoRecordScore.text = p.score;
            }

            PrevCard.Refresh(p.prevCardParams);
            NewCard.Refresh(p.newCardParams);

            CoroutineTaskManager.AddTask(AnimTask());
        }

        private IEnumerator AnimTask()
        {
            var wfef = new WaitForEndOfFrame();
            BtnOkAsCommon.IsEnable = false;
            ParamBuffer.backBtnLock = true;
            // The do-while waits at least one end-of-frame before it reads isPlaying, so the
            // buttons stay locked for at least one frame even if the animation has already
            // stopped.
            do
            {
                yield return wfef;
            } while (Body.animation.isPlaying);
            BtnOkAsCommon.IsEnable = true;
            ParamBuffer.backBtnLock = false;
        }
    }
}
