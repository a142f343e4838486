/*
 * Shows one difficulty tab. Refresh shows OnBase or OffBase, never both, and paints the text black
 * when the tab is selected and yellow otherwise.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view.selectmusic {

/// <summary>
/// 楽曲選択時難易度表示
/// </summary>
public class SelectMusicDifficult : View {

    public UICache OnBase;
    public UICache OffBase;
    public UISprite TextSprite;

    public UISprite OnBGSprite;

    // ------------------------------------------------
    //  public methods
    // ------------------------------------------------

    public void SetText(string text)
    {
    }

    public void Refresh(bool isSelect)
    {
        OnBase.gameObject.SetActive(isSelect);

        // The text is set to yellow first and then set again by the branch below, so it ends black
        // only on the selected tab.
        TextSprite.color = new Color32(255, 230, 0, 255);

        OffBase.sprite.color = new Color32(255, 230, 0, 255);
        OffBase.gameObject.SetActive(!isSelect);

        if (isSelect == true)
        {
            TextSprite.color = Color.black;
        }
        else
        {
            TextSprite.color = new Color32(255, 230, 0, 255);
        }
    }
}

}
