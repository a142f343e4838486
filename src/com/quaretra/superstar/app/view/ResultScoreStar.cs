/*
 * Controls one result star. Refresh hides the Star sprite and renames it by difficulty, so
 * difficult 2 gives "star_2". Show and Hide only toggle that sprite.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view {
/// <summary>
/// 1つのスター描画
/// </summary>
public class ResultScoreStar : View {

    public UICache StarBase;

    public UICache Star;

    // ------------------------------------------------
    //  public methods
    // ------------------------------------------------

    #region // 外部情報表示 ------------------------------------------------

    public void Refresh(int difficult, string text)
    {
        Hide();

        Star.sprite.spriteName = string.Format("star_{0}", difficult);
    }

    public void Show()
    {
        Star.gameObject.SetActive(true);
    }

    public void Hide()
    {
        Star.gameObject.SetActive(false);
    }
    #endregion
}

}
