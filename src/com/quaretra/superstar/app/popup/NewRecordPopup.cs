/*
 * Announces a new score record: OnBuild fills the profile, nickname, score, league trophy and
 * class, album cover and song name from Params, then tints the icon, title, score, song name and
 * halo for a world record or a personal one. It then queues AnimTask, which keeps the OK button
 * and back button locked until the body animation finishes.
 */
namespace com.quaretra.superstar.app.popup
{
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using com.quaretra.superstar.app;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.popup;

public class NewRecordPopup : Popup
{
	//----------------------------------------------------------------------------------------------
	public class Params : Popup.Params
	{
		public TexturePath profilePath;
		public bool isMark;
		public string nickname;
		public string score;
			/// <summary>
			/// Used as the trophy texture directly; ResetLeaguePosition then lays the trophy out
			/// next to the class label.
			/// </summary>
			public Texture2D leagueTrophy;
		public string leagueClass;
		public TexturePath albumPath;
		public string musicName;

		/// <summary>
		/// Chooses between the world-record tint with the light icon shown, and white with the
		/// light icon hidden.
		/// </summary>
		public bool isWorldRecord;
	}
	//----------------------------------------------------------------------------------------------
    public UICache IconLight;
    public UICache Body;
    public Profile Profile;
    public UILabel NickName;
    public UICache LeagueTrophyBase;
        public UITexture LeagueTrophy;
        public UICache  LeagueClassBase;
        public UILabel  LeagueClass;
    public UILabel Score;

    public UICache HaloBase;
    public UITexture HaloSprite;
    public UITexture  Album;
    public UILabel MusicName;


    /// <summary>
    /// The world-record colors are used for the text and the halo; the personal-record colors are
    /// white.
    /// </summary>
    private Color newWorldColor = new Color32(255, 210, 0, 255);
    private Color newMyColor    = Color.white;
    private Color haloWorldColor = new Color32(250, 160, 0, 255);
    private Color haloMyColor    = Color.white;

	//----------------------------------------------------------------------------------------------
    protected override void OnBuild()
    {
        var param = (Params) ParamBuffer;
        Profile.UpdateFace(param.profilePath);
        NickName.text = param.nickname;
        Score.text = param.score;
        LeagueTrophy.mainTexture = param.leagueTrophy;
        LeagueClass.text = param.leagueClass;
        // Called after LeagueClass.text is set, because the layout uses the label's current size.
        ResetLeaguePosition();

		Album.SetTexture(param.albumPath);
        MusicName.text = param.musicName;

        if (param.isWorldRecord)
        {
            IconLight.gameObject.SetActive(true);
            Icon.color = newWorldColor;
            TitleLabel.color = newWorldColor;
            Score.color = newWorldColor;
            MusicName.color = newWorldColor;

            HaloSprite.color = haloWorldColor;
        }
            else
            {
            IconLight.gameObject.SetActive(false);
            Icon.color = newMyColor;
            TitleLabel.color = newMyColor;
            Score.color = newMyColor;
            MusicName.color = newMyColor;

            HaloSprite.color = haloMyColor;
        }

        CoroutineTaskManager.AddTask(AnimTask());
    }

    public void ResetLeaguePosition()
    {
        // Skips layout when any of the four widgets is missing or destroyed.
        if (LeagueTrophyBase && LeagueTrophy && LeagueClassBase && LeagueClass)
        {
            LeagueTrophy.pivot = UIWidget.Pivot.Right;
            LeagueClass.pivot = UIWidget.Pivot.Left;

            // 조정
            Vector2 size =
                Vector2.Scale(new Vector2(LeagueClass.transform.localScale.x, LeagueClass.transform.localScale.y), LeagueClass.relativeSize);

            float iconWidth = LeagueTrophy.cachedTransform.localScale.x;
            size.x += iconWidth;

            Vector3 posIcon = LeagueTrophyBase.transform.localPosition;
            Vector3 posLabel = LeagueClassBase.transform.localPosition;

            // Centers trophy and class as one unit. Example: class text 80 wide plus a 40-wide
            // trophy gives 120, so both anchors move to -60 + 40 = -20; the trophy spans -60 to
            // -20 and the text -20 to 60.
            posLabel.x = posIcon.x = -(size.x / 2f) + iconWidth;

            LeagueTrophyBase.transform.localPosition = posIcon;
            LeagueClassBase.transform.localPosition = posLabel;
        }
    }

	//----------------------------------------------------------------------------------------------
    private IEnumerator AnimTask()
	{
        var wfef = new WaitForEndOfFrame();
        // Both the OK button and the back button stay locked while the body animation runs, so the
        // popup cannot be closed mid-animation.
        BtnOkAsCommon.IsEnable = false;
        ParamBuffer.backBtnLock = true;
        // do-while waits at least one end of frame before the first check, then checks again at
        // the end of each frame until the animation stops.
        do
        {
            yield return wfef;
        }
        while (Body.animation.isPlaying);

        // Unlocked only here; if the coroutine is stopped before the animation ends, both stay
        // locked.
        BtnOkAsCommon.IsEnable = true;
        ParamBuffer.backBtnLock = false;
	}
}
}
