/*
 * Fills a song's mission or challenge banner. Each Refresh sets the box sprite, glow texture, icon
 * and text, and a challenge also shows a give-up count.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view.selectmusic {

/// <summary>
/// 楽曲選択肢（ミッション時専用表示）
/// </summary>
public class SelectMusicMission : View {

    public UICache Box;
    public UITexture Glow;

    public UICache Icon;
    public UILabel Text;

    public UICache Count;

    // ------------------------------------------------
    //  public methods
    // ------------------------------------------------

    public void RefreshMission(Texture2D glow, string text)
    {
        Box.sprite.spriteName = "mission_box_0";
        Glow.mainTexture = glow;
        Icon.sprite.spriteName = "icon_unlock";
        Text.text = text;
    }

    public void RefreshChallenge(Texture2D glow, string text, int giveupCount)
    {
        Box.sprite.spriteName = "mission_box_1";
        Glow.mainTexture = glow;
        Icon.sprite.spriteName = "icon_headphone";
        Text.text = text;

        // The count sprite number is one below the count, so 3 gives "count_2". With 0 or less,
        // Count is left in whatever state it had before.
        if (0 < giveupCount)
        {
            Count.gameObject.SetActive(true);
            Count.sprite.spriteName = string.Format("count_{0}", (giveupCount - 1));
        }
    }
}

}
