/*
 * Shows the member card row, grade bonus and recommended theme for a selected song. Given a
 * Params, UpdateInfo fills the grade and theme, enables the button, lays out the cards and
 * refreshes the first MemberCount of them. Given null, it disables the button and hides everything
 * card-related. Cards sit CardInterval.x apart when there are up to six and are squeezed into
 * CardArea when there are more.
 */
using com.quaretra.superstar.util;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.quaretra.superstar.app.view.selectmusic {
/// <summary>
/// メンバーカードリスト、グレード、おすすめテーマ表示
/// </summary>
public class SelectMusicInfo : View {

    public UIButton Button;

    /// <summary>
    /// カードリスト親ベース
    /// </summary>
    public UICache CardListBase;

    /// <summary>
    /// カードリスト
    /// </summary>
    public CardObject[] CardList;

    /// <summary>
    /// 下部バー
    /// </summary>
    public UICache BarBase;

    public UICache GradeBase;

    public UICache GradeIcon;

    public UICache GradeIconLight;

    public UILabel GradeText;

    public UICache ThemeBase;

    public UICache ThemeIcon;

    public UICache ThemeIconLight;

    public UILabel ThemeText;

    /// <summary>
    /// カード間隔
    /// </summary>
    public Vector3 CardInterval = new Vector3(64, 0, -50);

    /// <summary>
    /// Total width shared evenly by the cards when more than six are shown.
    /// </summary>
    public float CardArea = 384;

    public class Param : IDisposable
    {
        public int                      MemberCount;
        public CardObject.Params[]      MemberDatas;
        public bool                     isGrade;
        public string                   gradeBonusSign;
        public int                      gradeBonusValue;
        public string                   themeText;

        public void Dispose()
        {
            MemberCount =0;
            MemberDatas = null;
            isGrade = false;
            gradeBonusSign = null;
            gradeBonusValue = 0;
            themeText = null;
        }
    };

	// -------------------------------
	Param SharedParam_;
	/// <summary>
	/// Reuses one Param per view and clears it through Dispose on every call after the first.
	/// </summary>
	public Param GetSharedParam()
	{
		if( SharedParam_ == null )
		{
			return SharedParam_ = new Param();
		}

        SharedParam_.Dispose();

		return SharedParam_;
	}

    // ------------------------------------------------
    //  override methods
    // ------------------------------------------------

    private void Awake()
    {
        AddViews("card", CardList);
    }


    // ------------------------------------------------
    //  public methods
    // ------------------------------------------------

    /// <summary>
    /// インフォメーション更新
    /// </summary>
    public void UpdateInfo(Param p)
    {
        if (p != null)
        {
            UpdateGrade(p);
            UpdateTheme(p);

            Button.isEnabled = true;
            CardListBase.gameObject.SetActive(true);
            BarBase.gameObject.SetActive(true);

            // Layout also switches off every card at index MemberCount or above.
            CardListAllocatePosition(p.MemberCount);

            // MemberCount must not exceed CardList.Length or MemberDatas.Length, because both are
            // indexed directly.
            for (var i=0;i<p.MemberCount;++i)
            {
                CardList[i].Refresh(p.MemberDatas[i]);
            }

        }
        else
        {
            HideCardList();
        }
    }

    #region // 表示情報更新 ------------------------------------------------

    /// <summary>
    /// グレード判定
    /// </summary>
    private void UpdateGrade(Param p)
    {
        GradeIcon.gameObject.SetActive(true);
        GradeIconLight.gameObject.SetActive(false);

        // With a grade bonus the icon is white, its light is on and the text is the sign followed
        // by the formatted value. Without one the icon is greyed and the text is "-".
        if (p.isGrade == true)
        {
            GradeIcon.sprite.color = Color.white;
            GradeIconLight.gameObject.SetActive(true);
            GradeText.text = string.Format("{0}{1}", p.gradeBonusSign, p.gradeBonusValue.ToCommaSeparatedString());
        }
        else
        {
            GradeIcon.sprite.color = new Color32(100, 100, 100, 255);
            GradeText.text = "-";
        }
    }

    /// <summary>
    /// テーマ描画
    /// </summary>
    private void UpdateTheme(Param p)
    {
        ThemeIcon.gameObject.SetActive(true);
        ThemeIconLight.gameObject.SetActive(false);

        // A null or empty theme greys the icon and shows "-". Any other text lights the icon and
        // shows that text.
        if (String.IsNullOrEmpty(p.themeText) == false)
        {
            ThemeIcon.sprite.color = Color.white;
            ThemeIconLight.gameObject.SetActive(true);
            ThemeText.text = p.themeText;
        }
        else
        {
            ThemeIcon.sprite.color = new Color32(100, 100, 100, 255);
            ThemeText.text = "-";
        }
    }

    /// <summary>
    /// カードリストのポジションを再計算
    /// </summary>
    private void CardListAllocatePosition(int memberCount)
    {
        var interval = 0f;
        // More than six members share CardArea evenly: 7 members sit 384 / 6 = 64 apart and 9
        // members sit 48 apart. The count is at least 7 in this branch, so the divisor is never
        // zero.
        if (6 < memberCount)
        {
            interval = CardArea / (memberCount - 1);
        }

        for (var i = 0; i < CardList.Length; ++i)
        {
            var pos = 0f;
            if (6 < memberCount)
            {
                pos = i * interval;
            }
            else
            {
                // Up to six members use the fixed step, which gives 0, 64, 128 and so on with the
                // default 64.
                pos = i * CardInterval.x;
            }

            // Every card, shown or not, gets a z of its index times CardInterval.z, so index 2
            // gets -100 with the default.
            CardList[i].transform.localPosition = new Vector3(pos, 0, i * CardInterval.z);

            CardList[i].gameObject.SetActive(i < memberCount ? true : false);
        }
    }

    /// <summary>
    /// カードリスト非表示
    /// </summary>
    private void HideCardList()
    {
        Button.isEnabled = false;
        CardListBase.gameObject.SetActive(false);
        BarBase.gameObject.SetActive(false);

        for (var i = 0; i < CardList.Length; ++i)
        {
            CardList[i].gameObject.SetActive(false);
        }
    }

    #endregion
}

}
