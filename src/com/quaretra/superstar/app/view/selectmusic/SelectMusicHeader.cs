/*
 * Shows the chapter name and either an open or a closed caption. Callers fill this view's Params
 * from GetSharedParam and pass it to Refresh.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view.selectmusic {

/// <summary>
/// 楽曲選択時ヘッダー表示
/// </summary>
public class SelectMusicHeader : View {

    /// <summary>
    /// 現在のチャプター名
    /// </summary>
    public UILabel Text;

    public UICache OpenBase;

    public UILabel OpenText;

    public UICache CloseBase;

    public UILabel CloseText;

    public UICache CloseUpIcon;

    public class Params : System.IDisposable
    {
        public string chapterText;
        public bool isOpened;

        public string openText;
        public string closeText;

        public void Dispose()
        {
            chapterText = null;
            isOpened = false;
            openText = null;
            closeText = null;
        }
    };

	// -------------------------------
	Params SharedParam_;
	public Params GetSharedParam()
	{
		if( SharedParam_ == null )
		{
			return SharedParam_ = new Params();
		}

        SharedParam_.Dispose();

		return SharedParam_;
	}

    // ------------------------------------------------
    //  public methods
    // ------------------------------------------------

    public void Refresh(Params p)
    {
        Text.text = p.chapterText;

        // Both bases are hidden first, so exactly one is left on after the branch.
        OpenBase.gameObject.SetActive(false);
        CloseBase.gameObject.SetActive(false);

        if (p.isOpened == true)
        {
            OpenBase.gameObject.SetActive(true);
            OpenText.text = p.openText;
        }
        else
        {
            CloseBase.gameObject.SetActive(true);
            CloseText.text = p.closeText;
            // Places the icon 5 units past the caption's width. For example, text at x 100 with
            // relativeSize.x 40 puts the icon at 145. The text is set first so the width matches
            // the new caption.
            float x = CloseText.transform.localPosition.x;
            x += CloseText.relativeSize.x + 5;
            CloseUpIcon.transform.SetLocalPositionX(x);
        }

    }
}

}
