/*
 * Draws one song in the selection list around a MusicObject, adding lock, mission and challenge
 * overlays and a selection animation on Base. Refresh takes this view's Params from
 * GetSharedParam. It decides the animation from Basic's scale, then redraws Music once for the
 * lock state and again for mission or challenge, so the last call that applies wins.
 * OneDayLockTimerTask is a coroutine that writes a countdown to MissionText each frame until the
 * end time passes or a cancel signal arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.quaretra.superstar.app.util;
using UnityEngine;

using View = com.quaretra.superstar.app.view.View;

namespace com.quaretra.superstar.app.view.selectmusic {

/// <summary>
/// 楽曲選択選択時描画
/// </summary>
public class SelectMusicObject : View {

    public UICache Base;

    public UICache Basic;

    public MusicObject Music;

    public UICache Lock;

    public UICache MissionBase;

    public UILabel MissionText;

    public UICache ChallengeBase;

    public UICache ChallengeCount;

    public List<AnimationClip> AnimClip;

    public class Params : IDisposable
    {
        /// <summary>
        /// Supplies the current time to the countdown coroutine.
        /// </summary>
        public delegate DateTime TimeFuncCallback();

        public bool                     isSelected;
        public bool                     isLocked;
        public bool                     isMission;
        public bool                     isChallenge;
        public int                      memberGrade;
        
        public TimeFuncCallback         timerFunc;

        public bool                     isRemainingTime;
        public DateTime                 generalStartTime;
        public DateTime                 generalEndTime;

        public int                      challengeCount;

        public MusicObject.Params       musicParam;

        public void Dispose()
        {
            isSelected = false;
            isLocked = false;
            isMission = false;
            isChallenge = false;
            memberGrade = 0;
            isRemainingTime = false;
            generalStartTime = new DateTime();
            generalEndTime = new DateTime();
            challengeCount = 0;
            musicParam = null;
        }
    }

    Params SharedParam_;
    public Params GetSharedParam()
    {
        if (SharedParam_ == null)
        {
            return SharedParam_ = new Params();
        }

        SharedParam_.Dispose();

        return SharedParam_;
    }

    private void Awake()
    {
        AddView("music", Music);
    }

    public void Refresh(Params p)
    {
        if(p.isSelected)
        {
			// When selected, the animation is replayed only if Basic's x scale is still 1 within
			// float.Epsilon.
			if( Math.Abs(1-Basic.transform.localScale.x) < float.Epsilon )
            {
                Base.animation.ForcePlay(true);
                Base.animation.Sample();
            }
        }
        else
        {
            // When not selected, the animation is stopped and resampled whenever the scale differs
            // from 1 or the animation is still playing.
            if( Math.Abs(1-Basic.transform.localScale.x) > float.Epsilon || Base.animation.isPlaying )
            {
                Base.animation.ForceStop(true);
                Base.animation.Sample();
            }
        }

        MissionBase.gameObject.SetActive(false);
        ChallengeBase.gameObject.SetActive(false);

        // A locked song that is also a mission is drawn as unlocked. Only locked non-mission songs
        // get the dimmed, hidden music and the lock overlay.
        if( p.isLocked == true && p.isMission == false)
        {
            Music.Refresh(p.musicParam, true, false, false);
            Music.AlbumAlpha = 0.6f;
            Music.Hide();

            Lock.gameObject.SetActive(true);

            LockRefresh(p);
        }
        else
        {
            Music.Refresh(p.musicParam, false, false, false);
            Music.AlbumAlpha = 1.0f;

            Lock.gameObject.SetActive(false);
        }

        // Mission and challenge each redraw Music with their own flag after the lock branch. If
        // both are set, the challenge call runs last.
        if (p.isMission == true)
        {
            Music.Refresh(p.musicParam, false, true, false);

            MissionBase.gameObject.SetActive(true);
        }

        if (p.isChallenge == true)
        {
            Music.Refresh(p.musicParam, false, false, true);

            ChallengeBase.gameObject.SetActive(true);

            // challengeCount 1 to 3 maps to count_0 to count_2. Other values keep the previous
            // sprite.
            switch (p.challengeCount)
            {
                case 1:
                    ChallengeCount.sprite.spriteName = "count_0";
                    break;
                case 2:
                    ChallengeCount.sprite.spriteName = "count_1";
                    break;
                case 3:
                    ChallengeCount.sprite.spriteName = "count_2";
                    break;
            }
        }
    }

    private void LockRefresh(Params p)
    {
    }

    IEnumerator OneDayLockTimerTask(CancellableSignal signal, DateTime endTime, Params.TimeFuncCallback timerFunc)
	{
        // One yield instruction is reused for every frame.
        WaitForEndOfFrame wfef = new WaitForEndOfFrame();
        DateTime startTime;
        do
        {
			// The time is read from the callback each frame, so the countdown follows whatever
			// clock the caller supplies.
			startTime = timerFunc();
            var remainingTime = endTime - startTime;

            // Shows only the hour and minute components, so 5 h 7 min gives "05:07". Whole days
            // are not included, so 25 h shows "01:00".
            MissionText.text = string.Format( "{0:D2}:{1:D2}", remainingTime.Hours, remainingTime.Minutes );

            yield return wfef;

            // The cancel check comes after the yield, so a cancel leaves the label visible and
            // skips the final hide.
            if (CancellableSignal.IsCanceled(signal))
            {
                yield break;
            }
        } while (startTime < endTime);

        // Reached only after the clock passes endTime without a cancel.
        MissionText.gameObject.SetActive( false );
    }

    bool isDestroy;

    private void OnDestroy()
    {
        isDestroy = true;
    }
}

}
