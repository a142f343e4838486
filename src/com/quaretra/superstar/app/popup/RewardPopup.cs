/*
 * Shows the one reward that Params.reward selects, which can be unlock, cash, gold or ticket, each
 * with its own panel and a "+amount" label in the same tint. Update watches GoldAnim.IsStart,
 * clears it and starts GoldAnimTask. That task counts the gold label up from gold to totalGold
 * over TotalRhythmPointAnimTime seconds and then enables the OK button. It stops early once the
 * popup has been destroyed.
 */
using System.Collections;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
    public class RewardPopup : Popup
    {
        public enum GOLD_STATE
        {
            None,
            BurningTime,
            Level,
            All,
            Versus,
        }

        public new class Params : Popup.Params
        {
            public ProvideControl.TYPE reward;
            public int cash;
            public GOLD_STATE goldState;
            public int gold;
            public int totalGold;
            public string burningTimeHeader;
            public int level;
            public string levelHeader;
            public int levelBonus;
            public string versusHeader;
            public int versusBonus;
            public int gem;
            public int ticket;
        }

        public UICache Cash;
        public UILabel CashText;
        public UICache Gold;
        public UILabel GoldText;
        public GoldAnim GoldAnim;
        public UICache GoldEventBonusBase;
        public UILabel GoldEventBonusHeader;
        public UICache Ticket;
        public UILabel TicketText;
        public UICache Unlock;
        public UICache Halo;
        public View Particle;
        public AnimationClip GoldRewardAnim;
        /// <summary>
        /// The number of seconds the count-up takes. It is the divisor of the elapsed time, so it
        /// must be positive.
        /// </summary>
        public float TotalRhythmPointAnimTime = 0.7f;
        bool IsDestroy;

        protected override void OnBuild()
        {
            Params p = (Params) ParamBuffer;

            // All four panels are hidden first so that only the matching one shows. A reward type
            // with no case leaves every panel hidden, although Halo still plays.
            Ticket.gameObject.SetActive(false);
            Cash.gameObject.SetActive(false);
            Gold.gameObject.SetActive(false);
            Unlock.gameObject.SetActive(false);

            switch (p.reward)
            {
                case ProvideControl.TYPE.Unlock:
                    Unlock.gameObject.SetActive(true);
                    break;
                case ProvideControl.TYPE.Cash:
                    Cash.gameObject.SetActive(true);
                    CashText.text = string.Format("+{0}", p.cash.ToCommaSeparatedString());
                    CashText.color = new Color32(246, 210, 141, 255);
                    break;
                case ProvideControl.TYPE.Gold:
                    Gold.gameObject.SetActive(true);
                    GoldEventBonusBase.gameObject.SetActive(false);
                    switch (p.goldState)
                    {
                        case GOLD_STATE.None:
                            Gold.AnimationPlayAndShow(true);
                            break;
                        case GOLD_STATE.BurningTime:
                            Gold.AnimationPlayAndShow(true);
                            GoldEventBonusBase.gameObject.SetActive(true);
                            // With BurningTime, p.gold becomes totalGold, so a later GoldAnimTask
                            // counts from totalGold to totalGold and the label does not change.
                            p.gold = p.totalGold;
                            GoldEventBonusHeader.text = p.burningTimeHeader;
                            break;
                    }

                    GoldText.text = string.Format("+{0}", p.gold.ToCommaSeparatedString());
                    GoldText.color = new Color32(246, 210, 141, 255);
                    break;
                case ProvideControl.TYPE.Ticket:
                    Ticket.gameObject.SetActive(true);
                    TicketText.text = string.Format("+{0}", p.ticket.ToCommaSeparatedString());
                    TicketText.color = new Color32(246, 210, 141, 255);
                    break;
            }

            Halo.animation.ForcePlay(true);
        }

        private void Update()
        {
            if (GoldAnim.IsStart)
            {
                GoldAnim.IsStart = false;
                // The predicate reports a cancel once Unity treats the component as destroyed or
                // once OnDestroy has set IsDestroy.
                CoroutineTaskManager.AddTask(GoldAnimTask(new CancellableSignal(() => this == null || IsDestroy)));
            }
        }

        public IEnumerator GoldAnimTask(CancellableSignal signal)
        {
            var wfef = new WaitForEndOfFrame();
            var p = (Params) ParamBuffer;
            SoundFx.Play(AssetControl.SOUND_BOUNS);
            var progress = 0.0f;
            var startTime = Time.time;
            do
            {
                float delta = Time.time - startTime;
                progress = delta/TotalRhythmPointAnimTime;
                // This is a linear step. With gold 100, totalGold 300 and 0.35 s elapsed of 0.7 s,
                // progress is 0.5 and the label reads +200. On the last pass progress can exceed 1
                // and overshoot, and the assignment after the loop corrects that.
                var nowGold = (int) (p.gold + (p.totalGold - p.gold)*progress);
                GoldText.text = string.Format("+{0}", nowGold.ToCommaSeparatedString());
                yield return wfef;
                // A cancel ends the task before it writes the final total or enables OK.
                if (CancellableSignal.IsCanceled(signal)) yield break;
            } while (progress < 1.0f);

            GoldText.text = string.Format("+{0}", p.totalGold.ToCommaSeparatedString());
            BtnOkAsCommon.IsEnable = true;
        }

        private void OnDestroy()
        {
            IsDestroy = true;
        }
    }
}
