/*
 * Displays one mailbox message row with its type icon, subject, sender, a receive or delete
 * button, and a live countdown to expiry. Init stores the localized unit suffixes used by the
 * countdown and must run before Refresh. Refresh either shows the expired state at once or starts
 * a per-frame coroutine that rewrites the remaining time until expiry and then switches to the
 * expired state. OnDestroy sets a flag that the coroutine's cancel check reads, so the countdown
 * stops after the row is destroyed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.view
{
    public class MessageObject : View
    {
        public class Params : System.IDisposable
        {
            public bool isOdd = false;
            public int type = 0;
            public string subject = null;
            public string sender = null;
            public bool isReceipt = false;
            public DateTime expiredTime = new DateTime();
            public Func<DateTime> timeFunc = null;

            public void Dispose()
            {
                isOdd = false;
                type = 0;
                subject = null;
                sender = null;
                isReceipt = false;
                timeFunc = null;
                expiredTime = new DateTime();
            }
        }
        public UITexture Effect      = null;
        public UICache   Box         = null;
        public UICache   Type        = null;
        public UILabel   Subject     = null;
        public UILabel   Sender      = null;
        public UILabel   RemainingTime = null;
        public UILabel   Expired = null;

        public UICache ReceiptBase = null;
        public UICache ReceiptSprite = null;
        public UICache  DeleteBase   = null;
        public UICache  DeleteSprite   = null;

        string DaysText    = null;
        string HoursText   = null;
        string MinutesText = null;
        string SecondsText = null;

        /// <summary>
        /// Single Params instance that GetSharedParam reuses, so no allocation happens per row.
        /// </summary>
        Params SharedParam_ = null;

        bool IsDestroy = false;

        #region property
        /// <summary>
        /// Returns the same cleared instance each time, so the earlier contents are lost on the
        /// next call.
        /// </summary>
        public Params GetSharedParam()
        {
            if (SharedParam_ == null)
                return SharedParam_ = new Params();

            SharedParam_.Dispose();
            return SharedParam_;
        }

        /// <summary>
        /// Setting shows one of the countdown and expired labels and hides the other; reading
        /// reports whether the expired label is active.
        /// </summary>
        public bool IsExpire
        {
            set
            {
                RemainingTime.gameObject.SetActive( !value );
                Expired.gameObject.SetActive( value );
            }
            get{ return Expired.gameObject.activeSelf; }
        }
        #endregion

        public void Init( string daysText, string hoursText, string minutesText, string secondsText, string expiredText )
        {
            DaysText = daysText;
            HoursText = hoursText;
            MinutesText = minutesText;
            SecondsText = secondsText;
            Expired.text = expiredText;
        }

        public void Refresh( Params p )
        {
            Box.gameObject.SetActive( p.isOdd );
            // Types 0 to 3 pick an icon; any other value keeps the previous sprite name.
            switch ( p.type )
            {
                case 0: Type.sprite.spriteName = "type_card";
                    break;
                case 1: Type.sprite.spriteName = "type_notice";
                    break;
                case 2: Type.sprite.spriteName = "type_event";
                    break;
                case 3: Type.sprite.spriteName = "type_user";
                    break;
            }
            Type.sprite.MakePixelPerfect();
            Subject.text      = p.subject;
            Sender.text        = p.sender;

            ReceiptBase.gameObject.SetActive( false );
            DeleteBase.gameObject.SetActive( false );

            // A receivable message shows the receipt button, otherwise the delete button.
            if (p.isReceipt) ReceiptBase.gameObject.SetActive( true );
            else       DeleteBase.gameObject.SetActive( true );

            // timeFunc supplies the current time and must be set, since it is called without a
            // null check.
            var nowTime = p.timeFunc();

            // The cancel predicate also catches Unity's destroyed-object null, so the task ends
            // once this row is gone.
            if ( nowTime < p.expiredTime )
            {
                // Remaining time
                CoroutineTaskManager.AddTask( RemainingTimeTask( new CancellableSignal( 
                    () => { return null == this || IsDestroy; }, null, 1 ),p ));
            }
            else
            {
                // Already expired: disable the actions and show the expired label without starting
                // a countdown.
                DisabledMessage();
                RemainingTime.gameObject.SetActive( false );
                Expired.gameObject.SetActive( true );
            }
        }

        IEnumerator RemainingTimeTask( CancellableSignal signal,Params p )
        {
            var wfef = new WaitForEndOfFrame();
            RemainingTime.gameObject.SetActive( true );
            Expired.gameObject.SetActive( false );

            DateTime nowTime;
            do
            {
                nowTime = p.timeFunc();

                var remainingTime = p.expiredTime - nowTime;
                // Only the two largest units are shown, picked by which is nonzero: 2 days 3 hours
                // shows just the days, 1 hour 5 minutes shows hours and minutes, and 40 seconds
                // shows 0 minutes and 40 seconds.
                if (0 < remainingTime.Days)
                    RemainingTime.text = string.Format("{0}{1}", remainingTime.Days, DaysText);
                else if (0 < remainingTime.Hours)
                    RemainingTime.text = string.Format("{0}{1} {2}{3}", remainingTime.Hours, HoursText, remainingTime.Minutes, MinutesText);
                else
                    RemainingTime.text = string.Format("{0}{1} {2}{3}", remainingTime.Minutes, MinutesText, remainingTime.Seconds, SecondsText);

                yield return wfef;
                // Cancellation is checked after each frame wait, before the loop re-tests the
                // expiry.
                if (CancellableSignal.IsCanceled( signal )) yield break;

            } while ( nowTime < p.expiredTime );

            // Reached once nowTime catches up with expiredTime.
            DisabledMessage();
            RemainingTime.gameObject.SetActive( false );
            Expired.gameObject.SetActive( true );
        }

        void DisabledMessage()
        {
            // Expired rows lose their effect texture and both action buttons.
            Effect.enabled = false;
            ReceiptBase.gameObject.SetActive( false );
            DeleteBase.gameObject.SetActive( false );
        }

        private void OnDestroy()
        {
            // Read by the countdown's cancel check.
            IsDestroy = true;
        }
    }
}
