/*
 * Drives the result panel for one stage. Init resets the labels and hides the stars, Refresh shows
 * the star row and picks the star animation, and StartAnim reveals the earned stars and plays it.
 * The score setters write the card, level and total scores, scaled down when given a progress
 * value below 1. SetSuccess and SetMission fill the stage result and mission areas. The calls are
 * expected in the order Init, then Refresh, then StartAnim, because Refresh hides each star's
 * inner sprite again through ResultScoreStar.Refresh.
 */
using UnityEngine;
using com.quaretra.superstar.client.model.type;

namespace com.quaretra.superstar.app.view {
/// <summary>
/// chapterのスコア、ステージのスコアなどを表示するビュー
/// </summary>
public class ResultScore : View {

    /// <summary>
    /// スターの見た目制御
    /// </summary>
    public UICache Top;

    /// <summary>
    /// star その1、その2、その3
    /// </summary>
    public ResultScoreStar[] TopStars;
    
    /// <summary>
    /// ステージ(カード)ごとのスコア見た目制御
    /// </summary>
    public UICache Center;

    /// <summary>
    /// カードのスコア
    /// </summary>
    public UILabel CenterCardScore;

    /// <summary>
    /// 現在何ステージ目なのか
    /// </summary>
    public UILabel CenterLevel;

    public UILabel CenterLevelScore;

    public UICache Bottom;

    public UILabel BottomHeader;

    /// <summary>
    /// このステップの累計得点
    /// </summary>
    public UILabel BottomScore;

    public UICache Mission;

    public UILabel MissionHeader;

    /// <summary>
    /// ミッション成功かどうか
    /// </summary>
    public UILabel MissionText;

    public UILabel NoMissionText;

    public UICache Stage;

    /// <summary>
    /// 成功失敗の描画
    /// </summary>
    public UISprite StageSuccessFail;

    /// <summary>
    /// 星をアニメーションさせるクリップ
    /// </summary>
    public AnimationClip[] StarAnim;

    public class Params
    {
        /// <summary>
        /// スター何個獲得できたか
        /// </summary>
        public int        starCount;

        /// <summary>
        /// difficult
        /// </summary>
        public int        difficult;

        /// <summary>
        /// スター下に表示されるスコアテキスト
        /// </summary>
        public string[]   text;
    }

    /// <summary>
    /// 星の数
    /// </summary>
    public int StarCount
    {
        // Falls back to 0 when TopStars is unassigned. The other methods index TopStars without
        // that check.
        get
        {
            return TopStars != null ? TopStars.Length : 0;
        }
    }

    // ------------------------------------------------
    //  public methods
    // ------------------------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(int level, string headerText)
    {
        CenterLevel.text = level.ToString();

        BottomHeader.text = headerText;
        // The total score reads "0" until SetTotalScore overwrites it.
        BottomScore.text = "0";

        HideStars();
        // All three mission labels start hidden, and SetMission turns on the ones it needs.
        MissionText.gameObject.SetActive( false );
        NoMissionText.gameObject.SetActive( false );
        MissionHeader.gameObject.SetActive( false );
    }

    public void Refresh(ResultScore.Params p)
    {
        ShowStars();

        //星の数だけアニメーションを読み分けるための条件分岐
        switch (p.starCount)
        {
            case 1:
                Top.ChangeAnimByClip(StarAnim[0]);
                break;

            case 2:
                Top.ChangeAnimByClip(StarAnim[1]);
                break;

            case 3:
                Top.ChangeAnimByClip(StarAnim[2]);
                break;
        }

        // p.text needs at least as many entries as TopStars, because each star takes the string at
        // its own index.
        for (var i = 0; i < TopStars.Length; ++i)
        {
            TopStars[i].Refresh(p.difficult, p.text[i]);
        }
    }

    /// <summary>
    /// 結果表示アニメーション再生起動
    /// </summary>
    public void StartAnim(int starCount)
    {
        // Only the first starCount stars are shown. For example, starCount 2 with three stars
        // shows indexes 0 and 1, and a count above the array length shows them all.
        for (var i = 0; i < TopStars.Length; ++i)
        {
            if (i < starCount)
                TopStars[i].Show();
        }

        Top.animation.ForcePlay(true);
        // Sample applies the animation state to the objects right away instead of waiting for the
        // next frame.
        Top.animation.Sample();
    }
    #region // 現status更新 ------------------------------------------------

    /// <summary>
    /// スター群を非表示
    /// </summary>
    private void HideStars()
    {
        for (var i = 0; i < TopStars.Length; ++i)
        {
            TopStars[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// スター群を表示
    /// </summary>
    private void ShowStars()
    {
        for (var i = 0; i < TopStars.Length; ++i)
        {
            TopStars[i].gameObject.SetActive(true);
        }
    }

    public void SetScoreActive(bool isActive)
    {
        CenterCardScore.gameObject.SetActive(isActive);
        CenterLevelScore.gameObject.SetActive(isActive);
        BottomScore.gameObject.SetActive(isActive);
    }

	public void SetCardScore( int cardScore, float progress = 1f )
	{
        // Below full progress the shown value is the truncated share. For example, 12,345 at
        // progress 0.5 is 6172.5, cut to 6172. At progress 1 or more the exact score is shown,
        // never a scaled-up one.
        if( progress < 1f )
        {
            int score = (int)( cardScore * progress );
            CenterCardScore.text = score.ToCommaSeparatedString();
        }
        else
        {
		    CenterCardScore.text = cardScore.ToCommaSeparatedString();
        }
	}

    public void SetLevelScore(int levelScore, float progress = 1f)
    {
		// Uses the same scaling as SetCardScore but prefixes the label with "+ ". For example, 800
		// at progress 0.25 shows "+ 200".
		if( progress < 1f )
        {
            int score = (int)( levelScore * progress );
            CenterLevelScore.text = string.Format("+ {0}", score.ToCommaSeparatedString());
        }
        else
        {
            CenterLevelScore.text = string.Format("+ {0}", levelScore.ToCommaSeparatedString());
        }
    }

    public void SetTotalScore(int totalScore, float progress = 1f)
    {
        // Uses the same truncating scale as the other two setters, with no prefix.
        if( progress < 1f )
        {
            int score = (int)( totalScore * progress );
            BottomScore.text = score.ToCommaSeparatedString();
        }
        else
        {
            BottomScore.text = totalScore.ToCommaSeparatedString();
        }
    }

    public void SetSuccess(bool isChallengeMissionFailed)
    {
        Stage.gameObject.SetActive(true);

        // The flag means failure: true picks the failed sprite and false picks the cleared one.
        if (isChallengeMissionFailed == true)
        {
            StageSuccessFail.spriteName = "stage_failed";
        }
        else
        {
            StageSuccessFail.spriteName = "stage_cleared";
        }
		// Resizes the widget to match the newly chosen sprite.
		StageSuccessFail.MakePixelPerfect();
    }

    public UICache GetStarBase(int index)
    {
        // An index outside TopStars returns null instead of throwing.
        if (0 <= index && index < TopStars.Length)
        {
            return TopStars[index].StarBase;
        }

        return null;
    }

    public void SetMission(string header, string text, int missionValue)
    {
        // A value of -1 shows only NoMissionText. A value of -2 shows the mission text with a
        // yellow header, and any other value shows them with a red header.
        switch(missionValue)
        {
            case -1:
                NoMissionText.text = text;
                NoMissionText.gameObject.SetActive( true );
                break;
            case -2:
                MissionHeader.color = new Color32(255, 240, 0, 255);
                MissionText.gameObject.SetActive( true );
                MissionHeader.gameObject.SetActive( true );
                break;
            default:
                MissionHeader.color = new Color32(255, 0, 70, 255);
                MissionText.gameObject.SetActive( true );
                MissionHeader.gameObject.SetActive( true );
                break;
        }

        // The header and mission text are written in every case, even for -1, where this method
        // does not switch them on.
        MissionHeader.text = header;
        MissionText.text = text;
    }

    #endregion
}

}
