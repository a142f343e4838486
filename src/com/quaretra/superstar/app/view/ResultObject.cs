/*
 * Shows one play card on the result screen: leader mark, card, theme and artist names, score text
 * and a gauge driven by rate. Callers take this view's Params from GetSharedParam, fill it and
 * pass it to Refresh.
 */
using System;

namespace com.quaretra.superstar.app.view {

/// <summary>
/// リザルト時の「PLAY CARD」用ビュー
/// </summary>
public class ResultObject : View {

    public UICache Leader;

    public CardObject Card;

    public UILabel ArtistName;

    public UILabel ThemeName;

    public UILabel Score;

    public UIFrameAnimationGauge ScoreGauge;

    public class Params : System.IDisposable
    {
        public CardObject.Params cardParam;
        public bool isLeader;
        public string themeName;
        public string artistName;
        public int score;
        public float rate;

        public void Dispose()
        {
            cardParam = null;
            isLeader = false;
            themeName = null;
            artistName = null;
            score = 0;
            rate = 0;
        }
    };

    // -------------------------------
    Params SharedParam_;
    /// <summary>
    /// Hands out one Params per view. Every call after the first clears that same instance through
    /// Dispose, so a reference kept from an earlier call is emptied as well.
    /// </summary>
    public Params GetSharedParam()
    {
        if (SharedParam_ == null)
        {
            return SharedParam_ = new Params();
        }

        SharedParam_.Dispose();

        return SharedParam_;
    }

    // ------------------------------------------------
    //  override methods
    // ------------------------------------------------

    private void Awake()
    {
        AddView("card", Card);

    }

    public void Refresh(Params p)
    {
        Leader.gameObject.SetActive(p.isLeader);
        Card.Refresh(p.cardParam);
        ThemeName.text = p.themeName;
        ArtistName.text = p.artistName;

        Score.text = p.score.ToCommaSeparatedString();

        // The gauge value is the raw rate from Params, with no clamping here.
        ScoreGauge.Value = p.rate;
    }
}

}
