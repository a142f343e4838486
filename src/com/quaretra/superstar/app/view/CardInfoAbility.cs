/*
 * Shows a card's score and energy as numbers and as two colored gauges, with optional rise labels
 * for increases. Refresh fills the labels and then drives each CardGauge through UpdateScoreGauge
 * and UpdateEnergyGauge. A null Params greys everything out and clears both gauges. R cards take
 * their own path: the score bar comes from a precomputed barValue and palette index, and
 * Refresh_RCardAnimGauge can animate that bar from previous values through Wait. GaugeColorPalette
 * is shared by every path and indexed directly, and Update keeps each gauge's effect animation
 * running every frame.
 */
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class CardInfoAbility : View
    {
        /// <summary>
        /// One palette entry: the colors for a gauge's background, main bar and rise bar, which
        /// CardGauge.ApplyColor applies together.
        /// </summary>
        [Serializable]
        public class GaugeColor
        {
            public Color BackColor = Color.black;
            public Color BarColor = Color.white;
            public Color RiseColor = new Color32(0, 216, 255, 255);

            public GaugeColor()
            {
            }

            public GaugeColor(Color back, Color bar, Color rise)
            {
                this.BackColor = back;
                this.BarColor = bar;
                this.RiseColor = rise;
            }
        }

        /// <summary>
        /// The widgets of one gauge. Bar holds the base value and RiseBar the value including an
        /// increase, each written as a ratio to the maximum.
        /// </summary>
        [Serializable]
        public class CardGauge
        {
            public UIWidget Back;
            public UIFrameAnimationGauge Bar;
            public UIFrameAnimationGauge RiseBar;

            public UICache BarEffAnim_R;
            public UICache Tail_R;
            /// <summary>
            /// The last play state requested through PlayEffAnimation. Update_For_Unity3DBugfix
            /// reads it to restart the effect if it stopped while still wanted.
            /// </summary>
            public bool IsBarEffAnimPlay;

            public CardGauge(UIWidget back = null, UIFrameAnimationGauge bar = null, UIFrameAnimationGauge rise = null, UICache barEffAnimR = null, UICache tailR = null)
            {
                this.Back = back;
                this.Bar = bar;
                this.RiseBar = rise;
                this.BarEffAnim_R = barEffAnimR;
                this.Tail_R = tailR;
            }

            /// <summary>
            /// With added &gt; 0, RiseBar shows current/max and Bar shows the part before the
            /// increase: max 100, current 60 and added 20 give RiseBar 0.6 and Bar 0.4. With no
            /// increase, only Bar is written, as current/max. If max or current is not positive,
            /// nothing is written. If added is at least current, Bar is not written either. In both
            /// cases the bars keep their earlier values.
            /// </summary>
            public void ApplyGauge(int max, int current, int added)
            {
                if (0 < max && 0 < current)
                {
                    if (0 < added)
                    {
                        this.RiseBar.Value = (float)current / (float)max;

                        int remain = (current - added);

                        if (0 < remain)
                        {
                            this.Bar.Value = (float)remain / (float)max;
                        }
                    }
                    else
                    {
                        this.Bar.Value = (float)current / (float)max;
                    }
                }
            }

            /// <summary>
            /// Colors the back widget directly and the two bars through their Sprite. c must not be
            /// null.
            /// </summary>
            public void ApplyColor(GaugeColor c)
            {
                this.Back.color = c.BackColor;
                this.Bar.Sprite.color = c.BarColor;
                this.RiseBar.Sprite.color = c.RiseColor;
            }

            public void ShowTail(bool visible)
            {
                Tail_R.gameObject.SetActive(visible);
            }

            public void PlayEffAnimation(bool play)
            {
                BarEffAnim_R.AnimationPlayAndShow(play, true);
                IsBarEffAnimPlay = play;
            }

            /// <summary>
            /// Called every frame from Update. If the effect was requested to play but its
            /// animation is no longer playing, it is forced to play again from time 0.
            /// </summary>
            public void Update_For_Unity3DBugfix()
            {
                if(UICache.IsValid(BarEffAnim_R) && IsBarEffAnimPlay
                    && null != BarEffAnim_R.animation && false == BarEffAnim_R.animation.isPlaying)
                {
                    BarEffAnim_R.animation.ForcePlay(0f); // frame 0 for bugfix
                }
            }

            /// <summary>
            /// Zeroes both bars, hides the tail and stops the effect. Colors are left as they are,
            /// which is why Refresh's null path applies palette entry 0 right after.
            /// </summary>
            public void Clear()
            {
                Bar.Value = 0f;
                RiseBar.Value = 0f;
                ShowTail(false);
                PlayEffAnimation(false);
            }
        }

        // 데이터
        public class Params
        {
            // R전용카드 여부
            public bool isRCard;

            //색깔 기준
            public int score;
            public int energy;

            //전체 %를 보여줌
            public int maxCardScore;
            /// <summary>
            /// maxCardScore and maxCardEnergy are the denominators ApplyGauge divides by. A value
            /// of 0 leaves that gauge unchanged.
            /// </summary>
            public int maxCardEnergy;

            // for R카드 연출(render 효율)
            public float barValue;
            /// <summary>
            /// Palette index for the score gauge. UpdateScoreGauge uses it for every card, not only
            /// R cards, so it must be a valid index into GaugeColorPalette.
            /// </summary>
            public int scoreColor;

            public Params()
            {
            }
        }

        /// <summary>
        /// RCard Anim Gauge
        /// </summary>
        public class ParamAnimGauge
        {
            /// <summary>
            /// Shown signed in ScoreRiseText. Zero makes Refresh_RCardAnimGauge skip the animation
            /// and draw the score gauge statically.
            /// </summary>
            public int deltaScore;
            /// <summary>
            /// The bar value and palette index the score gauge shows at once, before the delay and
            /// the animation start.
            /// </summary>
            public float barValuePrev;
            public int scoreColorPrev;

            /// <summary>
            /// A timeDelay above 0 is waited out through Wait.Active before the animation.
            /// timeLength is the length passed to Wait.ActiveWithProgress.
            /// </summary>
            public float timeDelay;
            public float timeLength;

            /// <summary>
            /// ScoreFunc maps the wait's progress to an intermediate value, which feeds both
            /// barValueFunc and scoreColorFunc. scoreColorFunc must return a valid palette index.
            /// </summary>
            public Func<float, float> ScoreFunc;
            public Func<float, float> barValueFunc;
            public Func<float, int> scoreColorFunc;

            public ParamAnimGauge()
            {
            }
        }

        /// <summary>
        /// Indexed directly. Entry 0 is used for the disabled state and for non-R energy, and entry
        /// 1 for R-card energy. The score gauge uses Params.scoreColor or the animation's color
        /// indices.
        /// </summary>
        public GaugeColor[] GaugeColorPalette;

        public CardGauge ScoreGauge;
        public UILabel ScoreText;
        public UILabel ScoreRiseText;
        public UISprite ScoreIcon;

        public CardGauge EnergyGauge;
        public UILabel EnergyText;
        public UILabel EnergyRiseText;
        public UISprite EnergyIcon;

        #region Functions

        /// <summary>
        /// Runs every frame, so a gauge effect that stopped while still requested is restarted.
        /// </summary>
        private void Update()
        {
            ScoreGauge.Update_For_Unity3DBugfix();
            EnergyGauge.Update_For_Unity3DBugfix();
        }

        /// <summary>
        /// compareScore and compareEnergy are reference values, and 0 turns the comparison off. The
        /// rise labels are always emptied here. RefreshRise does not empty them itself.
        /// </summary>
        public void Refresh(Params p, int compareScore = 0, int compareEnergy = 0)
        {
            ScoreRiseText.text = string.Empty;
            EnergyRiseText.text = string.Empty;

            if (null != p)
            {
                // score
                ScoreText.text = p.score.ToString();
                // A value strictly above a positive comparison is highlighted, in one color for R
                // cards and another for other cards. For example, compareScore 1200 with score
                // 1500 is highlighted, while equal values stay white.
                if (0 < compareScore && compareScore < p.score)
                {
                    ScoreText.color = p.isRCard ? new Color32(255, 241, 0, 255) : new Color32(0, 216, 255, 255);
                }
                else
                {
                    ScoreText.color = Color.white;
                }

                // energy
                EnergyText.text = p.energy.ToString();
                if (0 < compareEnergy && compareEnergy < p.energy)
                {
                    EnergyText.color = p.isRCard ? new Color32(255, 241, 0, 255) : new Color32(0, 216, 255, 255);
                }
                else
                {
                    EnergyText.color = Color.white;
                }

                ScoreIcon.color = Color.white;
                EnergyIcon.color = Color.white;

                UpdateScoreGauge(p);
                UpdateEnergyGauge(p);
            }
            else
            {
                // With no card, both values show a dash in the disabled color, and both gauges are
                // cleared and recolored with palette entry 0.
                Color disabled = new Color32(160, 160, 160, 255);

                ScoreText.text = "-";
                ScoreText.color = disabled;

                ScoreIcon.color = disabled;

                EnergyText.text = "-";
                EnergyText.color = disabled;

                EnergyIcon.color = disabled;

                ScoreGauge.Clear();
                EnergyGauge.Clear();

                ScoreGauge.ApplyColor(GaugeColorPalette[0]);
                EnergyGauge.ApplyColor(GaugeColorPalette[0]);
            }
        }

        /// <summary>
        /// The animated refresh for R cards; both arguments must be non-null. For other cards both
        /// gauges are only cleared, and the value labels are left untouched.
        /// </summary>
        public void Refresh_RCardAnimGauge(Params p, ParamAnimGauge paramAnimGauge)
        {
            ScoreRiseText.text = string.Empty;
            EnergyRiseText.text = string.Empty;

            if (p.isRCard)
            {
                ScoreText.text = p.score.ToString();
                ScoreText.color = Color.white;

                EnergyText.text = p.energy.ToString();
                EnergyText.color = Color.white;

                if (0 != paramAnimGauge.deltaScore)
                {
                    // Positive deltas get a plus sign, and negatives keep their own minus: 15
                    // gives +15, and -15 gives -15.
                    ScoreRiseText.text = 0 < paramAnimGauge.deltaScore
                        ? string.Format("+{0}", paramAnimGauge.deltaScore)
                        : paramAnimGauge.deltaScore.ToString();

                    ScoreRiseText.color = new Color32(0, 216, 255, 255);

                    UpdateScoreGauge_RCardAnimGauge(paramAnimGauge);
                }
                else
                {
                    UpdateScoreGauge(p);
                }

                // Energy is never animated. For an R card, UpdateEnergyGauge sets it to 0 in
                // palette entry 1.
                UpdateEnergyGauge(p);
            }
            else
            {
                ScoreGauge.Clear();
                EnergyGauge.Clear();
            }
        }

        /// <summary>
        /// Shows only positive deltas, choosing colors the same way as the value highlight in
        /// Refresh. Zero or negative deltas leave the labels as they were. Gauges are redrawn with
        /// the increase only for non-R cards, and a null p does nothing.
        /// </summary>
        public void RefreshRise(Params p, int deltaScore, int deltaEnergy)
        {
            if (null != p)
            {
                Color color = (p.isRCard ? new Color32(255, 241, 0, 255) : new Color32(0, 216, 255, 255));

                // score
                if (0 < deltaScore)
                {
                    ScoreRiseText.text = string.Format("+{0}", deltaScore);
                    ScoreRiseText.color = color;
                }

                // energy
                if (0 < deltaEnergy)
                {
                    EnergyRiseText.text = string.Format("+{0}", deltaEnergy);
                    EnergyRiseText.color = color;
                }

                if(false == p.isRCard)
                {
                    UpdateScoreGauge(p, deltaScore);
                    UpdateEnergyGauge(p, deltaEnergy);
                }
            }
        }

        private void UpdateScoreGauge(Params p, int deltaScore = 0)
        {
            // Rise bar, tail and effect are reset first so nothing left by an earlier animated
            // refresh stays visible.
            ScoreGauge.RiseBar.Value = 0;
            ScoreGauge.ShowTail(false);
            ScoreGauge.PlayEffAnimation(false);

            // R cards ignore score and maxCardScore here and show the precomputed barValue with
            // the tail.
            if (p.isRCard)
            {
                ScoreGauge.ShowTail(true);
                ScoreGauge.Bar.Value = p.barValue;
                ScoreGauge.ApplyColor(GaugeColorPalette[p.scoreColor]);
            }
            else
            {
                ScoreGauge.ApplyGauge(p.maxCardScore, p.score, deltaScore);
                ScoreGauge.ApplyColor(GaugeColorPalette[p.scoreColor]);
            }
        }

        private void UpdateEnergyGauge(Params p, int deltaEnergy = 0)
        {
            EnergyGauge.RiseBar.Value = 0;
            EnergyGauge.ShowTail(false);
            EnergyGauge.PlayEffAnimation(false);

            // R cards show an empty energy bar in palette entry 1, and other cards use palette
            // entry 0.
            if (p.isRCard)
            {
                EnergyGauge.Bar.Value = 0;
                EnergyGauge.ApplyColor(GaugeColorPalette[1]);
            }
            else
            {
                // The energy bar is scaled by maxCardEnergy.
                EnergyGauge.ApplyGauge(p.maxCardEnergy, p.energy, deltaEnergy);
                EnergyGauge.ApplyColor(GaugeColorPalette[0]);
            }
        }

        /// <summary>
        /// Shows the tail and effect and sets the bar to the previous value and color at once.
        /// After the optional delay, it runs a progress wait whose steps map progress through the
        /// three functions and write the bar value and palette color.
        /// </summary>
        private void UpdateScoreGauge_RCardAnimGauge(ParamAnimGauge paramAnimGauge)
        {
            ScoreGauge.RiseBar.Value = 0f;
            ScoreGauge.ShowTail(true);
            ScoreGauge.PlayEffAnimation(true);

            // 최초 세팅
            ScoreGauge.Bar.Value = paramAnimGauge.barValuePrev;
            ScoreGauge.ApplyColor(GaugeColorPalette[paramAnimGauge.scoreColorPrev]);

            Wait.OnProgressCallback wProgress = delegate(Wait.Data h)
            {
                // Unity's overloaded equality makes a destroyed component compare equal to null.
                // Once this view is destroyed, the wait is stopped instead of touching its
                // widgets.
                if (null == this)
                {
                    Wait.Stop(h);
                    return;
                }

                float valPercent = paramAnimGauge.ScoreFunc(h.Progress);

                float paramBarValue = paramAnimGauge.barValueFunc(valPercent);
                int paramScoreColor = paramAnimGauge.scoreColorFunc(valPercent);

                ScoreGauge.Bar.Value = paramBarValue;
                ScoreGauge.ApplyColor(GaugeColorPalette[paramScoreColor]);
            };

            if (0f < paramAnimGauge.timeDelay)
            {
                Wait.Active(paramAnimGauge.timeDelay, false, delegate(Wait.Data wt)
                {
                    // The same destroyed-object check, so the animation is not started for a view
                    // destroyed during the delay.
                    if (null != this)
                    {
                        Wait.ActiveWithProgress(paramAnimGauge.timeLength, false, wProgress);
                    }
                });
            }
            else
            {
                Wait.ActiveWithProgress(paramAnimGauge.timeLength, false, wProgress);
            }
        }

        #endregion
    }
}
