/*
 * A popup that carries an old gem count, a gem change and a rhythm bonus in its parameters, keeps
 * a private state that can be Initial, Build, Suffle, Result or End, and holds one looping audio
 * handle. Closing the popup runs the base close and then releases that handle. The sound-effect
 * hook plays the handle only while it is still held.
 */
using com.quaretra.superstar.app.view;
using UnityEngine;
namespace com.quaretra.superstar.app.popup
{
    public class NormalGemRewardPopup : Popup
    {
        public class Params : Popup.Params
        {
            public int gemStatOld;
            public int gemDelta;
            public int rhythmBonus;

            /// <summary>
            /// Defaults isInvisibleScene to false, and callers can still change it after
            /// constructing the parameters.
            /// </summary>
            public Params()
            {
                isInvisibleScene = false;
            }
        }

        private enum STATE
        {
            Initial,
            Build,
            Suffle,
            Result,
            End,
        }

        public GemRewardObject[] GemRewardObjectList;
        public UICache BaseTransform;
        public UICache MaxReward;
        public UILabel MaxRewardHeader;
        public UILabel MaxRewardText;
        public AnimationClip ShuffleAnimClip;
        public AnimationClip ResultAnimClip;

        private STATE State;
        private bool IsRise;
        private MiniAudioCS AudioHandle_GemLoop;
        private float StartTime;

        private void OnRefreshAnim()
        {
            Params p = (Params) ParamBuffer;
        }

        protected override void OnBuild()
        {
        }

        void Update()
        {
        }

        protected override bool OnClickOverride(GameObject go)
        {
            return base.OnClickOverride(go);
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Setting the handle to null after Close means a later OnStartSoundEffect finds null
            // and plays nothing, rather than using a closed handle.
            if (AudioHandle_GemLoop != null)
            {
                AudioHandle_GemLoop.Close();
                AudioHandle_GemLoop = null;
            }
        }

        private void StartResultAnim()
        {
        }

        private void OnStartSoundEffect()
        {
            if (AudioHandle_GemLoop != null)
                AudioHandle_GemLoop.Play(1.0f, 0.5f, 0.0f, false);
        }
    }
}
