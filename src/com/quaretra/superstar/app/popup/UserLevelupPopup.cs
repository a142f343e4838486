/*
 * Shows a level-up popup: it plays a sound and fills the level labels and current bonus percents,
 * while keeping OK disabled and the back button locked. Update watches Body's default animation.
 * Once its normalized time passes 0.9, Update starts a coroutine that moves both bonus numbers
 * from current-level to next-level values over BonusAnimDelayTime seconds, redrawing them each
 * frame through UpdateRiseBonus. After the final values show and one more frame passes, the back
 * lock is released and OK is enabled. UpdateRiseBonus splits a percent into an integer part and
 * one decimal digit and lays the point, digit and percent sprites out by fixed offsets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.popup
{
    using com.quaretra.superstar.app.view;

    public class UserLevelupPopup : Popup
    {
        public class Params : Popup.Params
        {
            public string scoreHeader;
            public string rpHeader;
            
            public int level;
            /// <summary>
            /// Only one decimal digit of each percent is displayed; further digits are truncated.
            /// </summary>
            public float levelScoreBonusPercent;
            public float levelGoldBonusPercent;
            public int nextLevel;
            public float nextLevelScoreBonusPercent;
            public float nextLevelGoldBonusPercent;
        }
        
        public UICache Body;
        public UICache Level;
        
        public UILabel tf_level;
        public UILabel tf_nextLevel;
        public UILabel tf_scoreBonus;
        public UILabel tf_rpBonus;
        
        public UINumber ScoreBonusNum;
        public UINumber RpBonusNum;
        public UILabel ScoreHeader;
        public UILabel RpHeader;
        
        public UICache ScorePoint;
        public UICache ScoreRemain;
        public UICache ScorePercent;
        
        public UICache RpPoint;
        public UICache RpRemain;
        public UICache RpPercent;
        
        /// <summary>
        /// Kept so BonusNumAnimTask can re-enable the OK button at its end.
        /// </summary>
        private CommonButton Button;
        /// <summary>
        /// True until Body's animation is seen to stop playing.
        /// </summary>
        private bool IsUpdating;
        /// <summary>
        /// Set when the bonus coroutine starts, so it starts at most once per build.
        /// </summary>
        private bool IsBonusAnimPlay;
        
        private float BonusAnimStartTime = 0f;
        /// <summary>
        /// Length in seconds of the interpolation in BonusNumAnimTask, not a wait before it.
        /// </summary>
        public float BonusAnimDelayTime = 0.5f;
        
        protected override void OnBuild()
        {
            var param = ParamBuffer as Params;
            
            SoundFx.Play(control.AssetControl.SOUND_LEVEL_UP);
            
            ScoreHeader.text = param.scoreHeader;
            RpHeader.text = param.rpHeader;
            
            tf_level.text = param.level.ToString();
            tf_nextLevel.text = param.nextLevel.ToString();
            
            // The label shows the current-level values, while the number sprites are later
            // animated toward the next level.
            tf_scoreBonus.text = string.Format("+ {0}%",param.levelScoreBonusPercent.ToString());
            tf_rpBonus.text = string.Format("+ {0}%",param.levelGoldBonusPercent.ToString());
            
            //보너스.
            UpdateRiseBonus(param.levelScoreBonusPercent, param.levelGoldBonusPercent);
            
            // Update reads Body.defaultAnimState every frame, so the cache is rebuilt when that
            // state is null.
            if(Body.defaultAnimState == null)
            {
                Body.Rebuild(Body.gameObject);
            }
            
            Button = BtnOkAsCommon;
            Button.IsEnable = false;
            
            IsUpdating = true;
            IsBonusAnimPlay = false;
            
            // Stays locked until BonusNumAnimTask finishes.
            ParamBuffer.backBtnLock = true;
        }
        
        private void UpdateRiseBonus(float scoreValue, float goldValue)
        {
            //점수
            uint _integer = (uint)(scoreValue);
            // The fraction is taken in decimal so float error does not drop the tenths digit one
            // lower than written. For example, 0.3 * 10 in float can truncate to 2.
            uint _float = (uint)(((decimal)scoreValue - _integer) * 10m);
            
            // Example: 12.5 gives integer 12 and digit 5, so the digit sprite becomes "lvtxt_5";
            // 12.0 gives digit 0, which hides the point and digit.
            ScoreBonusNum.Value = _integer;
            
            // All later x positions are measured from the first number sprite's local x; only x
            // changes, y and z are kept.
            Transform numberTransform = ScoreBonusNum.NumberSprites[0].transform;
            Vector3 percentLocalPosition = ScorePercent.transform.localPosition;
            if(_float == 0)
            {
                ScorePoint.gameObject.SetActive(false);
                ScoreRemain.gameObject.SetActive(false);
                
                // Without a decimal, the percent sign sits 24 + 21 past the first sprite's x.
                ScorePercent.transform.localPosition = new Vector3(24f + numberTransform.localPosition.x + 21f, percentLocalPosition.y, percentLocalPosition.z);
            }
            else
            {
                ScorePoint.gameObject.SetActive(true);
                ScoreRemain.gameObject.SetActive(true);
                
                ScoreRemain.sprite.spriteName = "lvtxt_" + _float;
                
                Vector3 pointLocalPosition = ScorePoint.transform.localPosition;
                Vector3 remainLocalPosition = ScoreRemain.transform.localPosition;
                // Example: with the first sprite at x 0, the point goes to 36, the digit to 48 and
                // the percent sign to 69.
                ScorePoint.transform.localPosition = new Vector3(24f + numberTransform.localPosition.x + 12f, pointLocalPosition.y, pointLocalPosition.z);
                ScoreRemain.transform.localPosition = new Vector3(ScorePoint.transform.localPosition.x + 12f, remainLocalPosition.y, remainLocalPosition.z);
                
                ScorePercent.transform.localPosition = new Vector3(ScoreRemain.transform.localPosition.x + 21f, percentLocalPosition.y, percentLocalPosition.z);
            }
            
            //RP
            uint _integer2 = (uint)goldValue;
            // Same split and layout as the score value, applied to the RP sprites.
            uint _float2 = (uint)(((decimal)goldValue - _integer2) * 10m);
            
            RpBonusNum.Value = _integer2;
            
            Transform numberTransform2 = RpBonusNum.NumberSprites[0].transform;
            Vector3 percentLocalPosition2 = RpPercent.transform.localPosition;
            if(_float2 == 0)
            {
                RpPoint.gameObject.SetActive(false);
                RpRemain.gameObject.SetActive(false);
                
                RpPercent.transform.localPosition = new Vector3(24f + numberTransform2.localPosition.x + 21f, percentLocalPosition2.y, percentLocalPosition2.z);
            }
            else
            {
                RpPoint.gameObject.SetActive(true);
                RpRemain.gameObject.SetActive(true);
                
                RpRemain.sprite.spriteName = "lvtxt_" + _float2;
                
                Vector3 pointLocalPosition2 = RpPoint.transform.localPosition;
                Vector3 remainLocalPosition2 = RpRemain.transform.localPosition;
                RpPoint.transform.localPosition = new Vector3(24f + numberTransform2.localPosition.x + 12f, pointLocalPosition2.y, pointLocalPosition2.z);
                RpRemain.transform.localPosition = new Vector3(RpPoint.transform.localPosition.x + 12f, remainLocalPosition2.y, remainLocalPosition2.z);
                
                RpPercent.transform.localPosition = new Vector3(RpRemain.transform.localPosition.x + 21f, percentLocalPosition2.y, percentLocalPosition2.z);
            }
        }
        
        private void Update()
        {
            // Once the animation has stopped and the coroutine has started, Update does nothing
            // more.
            if(!IsUpdating && IsBonusAnimPlay)
            {
                return;
            }
            
            if(!Body.animation.isPlaying)
            {
                IsUpdating = false;
            }
            
            // Starts the number animation when the body animation is 90 percent through.
            if(!IsBonusAnimPlay && Body.defaultAnimState.normalizedTime > 0.9f)
            {
                IsBonusAnimPlay = true;
                CoroutineTaskManager.AddTask(BonusNumAnimTask());
            }
        }
        
        private IEnumerator BonusNumAnimTask()
        {
            WaitForEndOfFrame wfef = new WaitForEndOfFrame();
            var param = ParamBuffer as Params;
            float progress = 0f;
            
            // Timing starts when the coroutine first runs, not at build.
            BonusAnimStartTime = Time.time;
            
            do
            {
                float delta = Time.time - BonusAnimStartTime;
                // Example: delay 0.5 and 0.25 s elapsed give progress 0.5, so bonuses of 10 and 20
                // display 15.
                progress = Mathf.Clamp01(delta / BonusAnimDelayTime);
                
                float scoreValue = param.levelScoreBonusPercent + (param.nextLevelScoreBonusPercent - param.levelScoreBonusPercent) * progress;
                float goldValue = param.levelGoldBonusPercent + (param.nextLevelGoldBonusPercent - param.levelGoldBonusPercent) * progress;
                
                UpdateRiseBonus(scoreValue, goldValue);
                
                yield return wfef;
                
            }while(progress < 1f);
            
            // Redraws with the exact next-level values instead of the last interpolated ones.
            UpdateRiseBonus(param.nextLevelScoreBonusPercent, param.nextLevelGoldBonusPercent);
            
            yield return wfef;
            
            // Released only after the final values have had a frame on screen.
            ParamBuffer.backBtnLock = false;
            Button.IsEnable = true;
        }
    }
}
