/*
 * Runs a card-pack opening sequence. Open stores a callback, shows Base and plays the loop clip
 * with touch enabled. A touch or OnNext then disables touch, plays the sound for the pack type,
 * switches to FireOpen, and starts the open clip between a white fade out and fade in. Update
 * polls until the open clip stops in FireOpen and then calls the stored callback once. Close drops
 * the callback and hides Base.
 */
using UnityEngine;
using System;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view
{
    public class CardPackOpenObject : View
    {
        public enum STATE
        {
            Loop,
            FireOpen,
        }

        public enum TYPE
        {
            Normal,
            Premium,
        }

        public TYPE PackType;
        public STATE State { get; set; }
        /// <summary>
        /// Stored by Open, and cleared by Close or just before Update invokes it.
        /// </summary>
        public Action Callback { get; protected set; }

        public CardPackObject Pack;
        public UIDynamicSprite PackCutting;
        public UICache Base;

        public AnimationClip AnimLoop;
        public AnimationClip AnimFireOpen;

        public UIButtonMessage TouchPack;
        public BoxCollider TouchPackCollider;
        public UILabel TouchPackLabel;

        public void Open(Action callback)
        {
            Callback = callback;

            Base.gameObject.SetActive(true);
            State = STATE.Loop;
            UpdateLayout();
        }

        /// <summary>
        /// 카드팩을 보여주는 함수
        /// </summary>
        /// <param name="packSpriteIndex"></param>
        public void RefreshPackInfo(int packSpriteIndex, string tocuhText)
        {
            // Premium packs get the reflection. Only normal packs set the cutting sprite, using
            // the same cardpack_{index} naming.
            bool isReflection = (PackType == TYPE.Premium ? true : false);
            Pack.Refresh(packSpriteIndex, isReflection);

            if (TYPE.Normal == PackType)
            {
                PackCutting.spriteName = string.Format("cardpack_{0}", packSpriteIndex);
            }

            TouchPackLabel.text = tocuhText;
        }

        public void Close()
        {
            Callback = null;

            Base.gameObject.SetActive(false);
        }

        /// <summary>
        /// Swaps Base's clip for the current State and forces it to play. Only the loop state
        /// enables touch.
        /// </summary>
        public void UpdateLayout()
        {
            switch (State)
            {
                case STATE.Loop:
                    Base.ChangeAnimByClip(AnimLoop);
                    Base.animation.ForcePlay(true);

                    // 터치

                    TouchPackCollider.enabled = true;
                    break;
                case STATE.FireOpen:
                    Base.ChangeAnimByClip(AnimFireOpen);
                    Base.animation.ForcePlay(true);
                    break;
            }
        }

        public bool IsOpenCompleted
        {
            get { return ((false == Base.animation.isPlaying) && (STATE.FireOpen == State)); }
        }

        private void Update()
        {
            if(IsOpenCompleted)
            {
                // The callback is cleared before it runs, so it fires once. A callback that calls
                // Open again keeps its new callback.
                var action = Callback;
                Callback = null;

                if (null != action)
                    action();
            }
        }

        private void OnTouch(GameObject go)
        {
            OnNext();
        }

        public void OnNext()
        {
            TouchPackCollider.enabled = false;

            switch (PackType)
            {
                case TYPE.Normal: 
                    SoundFx.Play(AssetControl.SOUND_OPENNORMAL); 
                    break;
                case TYPE.Premium: 
                    SoundFx.Play(AssetControl.SOUND_OPENPREMIUM);
                    break;
            }

            // State changes at once, but the open clip starts only after both fades finish.
            State = STATE.FireOpen;

            Fade.Out(Color.white, 0.1f, delegate
            {
                Fade.In(Color.white, 0.1f, delegate
                {
                    UpdateLayout();
                });
            });
        }
    }
}
