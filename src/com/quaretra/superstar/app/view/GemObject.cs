/*
 * Drives a gem widget through open, consume and close animations on its Base and keeps the grade
 * and score labels current. A new action is ignored while an animation is still playing, but the
 * labels update on every call.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class GemObject : View
    {
        public enum GEM_ACTION
        {
            None = 0,
            Open,
            Consume,
            Close,
        }

        public UICache Base = null;
        public AnimationClip GemOpenAnimClip = null;
        public AnimationClip GemCloseAnimClip = null;
        public AnimationClip GemConsumeAnimClip = null;
        public UICache Trans = null;
        public UILabel Grade = null;
        public UILabel Score = null;
        
        public void Refresh( GEM_ACTION action, bool show, string count, int score )
        {
            // Actions that arrive mid-animation are dropped, not queued.
            if( false == Base.animation.isPlaying )
            {
                if( action == GEM_ACTION.Open )
                {
                    // Open and Close activate the object first because it may be hidden; Consume
                    // assumes it is already visible.
                    this.gameObject.SetActive( true );
                    Base.ChangeAnimByClip( GemOpenAnimClip );

                    Base.animation.ForcePlay( true );
                    // Sample applies the new clip's pose at once instead of waiting for the next
                    // animation update.
                    Base.animation.Sample();
                }
                else if( action == GEM_ACTION.Close )
                {
                    this.gameObject.SetActive( true );
                    Base.ChangeAnimByClip( GemCloseAnimClip );

                    Base.animation.ForcePlay( true );
                    Base.animation.Sample();
                }
                else if( action == GEM_ACTION.Consume )
                {
                    Base.ChangeAnimByClip( GemConsumeAnimClip );

                    Base.animation.ForcePlay( true );
                    Base.animation.Sample();
                }
                else
                {
                    // Any other action, such as None, only toggles the Trans child according to
                    // show.
                    Trans.gameObject.SetActive( show );
                }
            }

            Grade.text = count;
            Score.text = string.Format( "+ {0}", score.ToCommaSeparatedString() );
        }
    }
}
