/*
 * Shows one gem reward entry. Refresh copies a Params bag onto the album photo, the lock and
 * unlock overlays, the music and group labels, the gem grade, the gem score and the added-gem
 * label. Params only carries values, and its Dispose puts every field back to its default so the
 * same instance can be filled again. Refresh can run again on the same view, so it first switches
 * both overlays off and then turns exactly one back on.
 */
using System;
using UnityEngine;
using com.quaretra.superstar.app.util;

namespace com.quaretra.superstar.app.view {

public class GemRewardObject : View {

    public UITexture Photo;

    public UICache Unlock;
    public UICache Lock;

    public UICache Gem;

    public UICache Album;

    public UILabel MusicName;

    public UILabel GroupName;

    public UILabel GemGrade;
    public UILabel GemScore;

    public UILabel Consume;

    public UICache BottomBox;

    /// <summary>
    /// Value bag for Refresh. Callers fill it and pass it in, and can Dispose it to clear every
    /// field before reuse.
    /// </summary>
    public class Params : System.IDisposable
    {
        public TexturePath                      albumPath;
        public bool                             isLocked;
        public Color                            bgColor;
        public Color                            fontColor;
        public string                           musicName;
        public string                           groupName;
        public bool                             isGemMax;
        public string                           gemGrade;
        public int                              gemDelta;
        public int                              gemScore;

        // -------------------------------
        public void Dispose()
        {
            albumPath = default(TexturePath);
            isLocked = false;
            bgColor = default(Color);
            fontColor = default(Color);
            musicName = null;
            groupName = null;
            isGemMax = false;
            gemGrade = null;
            gemDelta = 0;
            gemScore = 0;
        }
    }

    // -------------------------------
    public void Refresh(GemRewardObject.Params p)
    {
        Photo.SetTexture(p.albumPath);
        Lock.gameObject.SetActive(false);
        Unlock.gameObject.SetActive(false);

        // A locked entry dims the photo to 0.6 alpha and blacks out the bottom box. It does not
        // touch Album, MusicName or GroupName, so those keep whatever they showed after an earlier
        // Refresh.
        if( p.isLocked )
        {
            Lock.gameObject.SetActive(true);
            Photo.alpha = 0.6f;

            BottomBox.sprite.color = Color.black;
        }
        else
        {
            Unlock.gameObject.SetActive(true);
            Photo.alpha = 1;
            
            Album.sprite.color = p.bgColor;
            MusicName.text = p.musicName;
            MusicName.color = p.fontColor;
            GroupName.text = p.groupName;
            GroupName.color = p.fontColor;

            BottomBox.sprite.color = p.fontColor;
        }

        // The added-gem label appears only while the gem is not at its maximum. With isGemMax set,
        // the label is hidden and gemDelta is ignored.
        if( p.isGemMax == false )
        {
            Consume.gameObject.SetActive(true);
            Consume.text = string.Format("+{0}", p.gemDelta.ToCommaSeparatedString());
        }
        else
        {
            Consume.gameObject.SetActive(false);
        }

        GemGrade.text = p.gemGrade;

        // The score always gets a leading plus sign before the ToCommaSeparatedString text,
        // whether or not the gem is at its maximum.
        GemScore.text = string.Format("+{0}", p.gemScore.ToCommaSeparatedString());
    }
}

}
