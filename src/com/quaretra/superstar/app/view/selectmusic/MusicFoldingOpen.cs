/*
 * Draws the expanded header of a music group. It matches the collapsed view plus a long box, but
 * takes the playlist title from Params instead of a localized string. Refresh reads the emblem,
 * ID, star counts and playlist fields, and picks the star icon from the global selected
 * difficulty. Hide and Show switch all parts, BoxLong included, on or off together. TextureCheck
 * lets callers wait until the emblem widget is enabled.
 */
using System;
using UnityEngine;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view.selectmusic {

public class MusicFoldingOpen : View {

    public UICache Box;

    public UICache BoxLong;

    public UICache Line;

    public UICache EmblemBase;

    public UITexture Emblem;

    public UICache StarBase;

    public UICache StarIcon;

    public UICache StarCountBase;

    public UILabel StarText;

    public UICache PlayListBase;

    public UICache PlayListIcon;

    public UILabel PlayListTitle;

    public UILabel PlayListCount;

    /// <summary>
    /// Value bag for Refresh. SubElemCount and groupItem are not read by this view's own methods.
    /// </summary>
    public class Params : IDisposable
    {
        public TexturePath                      emblem;
        public InventoryControl.GroupItem       groupItem;
        public string                           ID;

        /// <summary>
        /// 開いた時にポップアップに表示するための管理用変数
        /// </summary>
        public int                              SubElemCount;

        /// <summary>
        /// スター数量現在値
        /// </summary>
        public int                              starTextCurrent;

        /// <summary>
        /// スター数量最大値
        /// </summary>
        public int                              starTextMax;

        /// <summary>
        /// プレイリスト名
        /// </summary>
        public string                           playListTitle;

        /// <summary>
        /// プレイリスト楽曲数
        /// </summary>
        public string                           playListCount;

        public void Dispose()
        {
            emblem = default(TexturePath);
            ID = null;
            SubElemCount = 0;
            starTextCurrent = 0;
            starTextMax = 0;
            playListTitle = null;
            playListCount = null;
        }
    }

	// -------------------------------
	Params SharedParam_;
	/// <summary>
	/// Returns the same Params on every call after the first, reset by Dispose, so fill it
	/// completely before each Refresh.
	/// </summary>
	public Params GetSharedParam()
	{
		if( SharedParam_ == null )
		{
			return SharedParam_ = new Params();
		}

        SharedParam_.Dispose();

		return SharedParam_;
	}

    public void Hide()
    {
        Box.gameObject.SetActive(false);
        BoxLong.gameObject.SetActive(false);
        Line.gameObject.SetActive(false);
        EmblemBase.gameObject.SetActive(false);
        Emblem.gameObject.SetActive(false);
        StarBase.gameObject.SetActive(false);
        StarIcon.gameObject.SetActive(false);
        StarCountBase.gameObject.SetActive(false);
        StarText.gameObject.SetActive(false);
        PlayListBase.gameObject.SetActive(false);
        PlayListIcon.gameObject.SetActive(false);
        PlayListTitle.gameObject.SetActive(false);
        PlayListCount.gameObject.SetActive(false);
    }

    public void Show()
    {
        Box.gameObject.SetActive(true);
        BoxLong.gameObject.SetActive(true);
        Line.gameObject.SetActive(true);
        EmblemBase.gameObject.SetActive(true);
        Emblem.gameObject.SetActive(true);
        StarBase.gameObject.SetActive(true);
        StarIcon.gameObject.SetActive(true);
        StarCountBase.gameObject.SetActive(true);
        StarText.gameObject.SetActive(true);
        PlayListBase.gameObject.SetActive(true);
        PlayListIcon.gameObject.SetActive(true);
        PlayListTitle.gameObject.SetActive(true);
        PlayListCount.gameObject.SetActive(true);
    }

    public void Refresh(Params p)
    {
        // A null Params leaves every part as it was.
        if (p == null) return;

        // Without an ID the emblem stays as it was. The special ID swaps in the lock texture, and
        // any other ID loads p.emblem.
        if (!string.IsNullOrEmpty(p.ID))
        {
            if (p.ID == "300000")//未獲得（テクスチャ差し替え）
            {
                Emblem.mainTexture = com.quaretra.superstar.app.control.contents.GroupControl.LockEmblemTexture;
                Emblem.MakePixelPerfect();
            }
            else
            {
				Emblem.SetTexture( p.emblem, true, true, null );
            }
        }

        // Title and count come straight from Params. playListCount must not be null because
        // ToString is called on it.
        PlayListTitle.text = p.playListTitle;
        PlayListCount.text = p.playListCount.ToString();

        // Shows current and maximum stars, with the "/ max" part greyed by label markup. For
        // example, 5 and 9 give "5 [B4B4B4]/ 9[-]".
        StarText.text = string.Format("{0} [B4B4B4]/ {1}[-]", p.starTextCurrent.ToString(), p.starTextMax.ToString());

        // The icon follows the global selected difficulty, not anything in Params. Unlisted
        // difficulties leave the sprite unchanged.
        switch (com.quaretra.superstar.app.control.contents.GameControl.SelectedDifficult)
        {
            case Difficult.EASY:
                StarIcon.sprite.spriteName = "star_bronze";
                break;
            case Difficult.NORMAL:
                StarIcon.sprite.spriteName = "star_silver";
                break;
            case Difficult.HARD:
                StarIcon.sprite.spriteName = "star_gold";
                break;
            default:
                break;
        }
    }

    public bool TextureCheck()
    {
        // False only while the view is alive and active and the emblem is still disabled.
        // Otherwise it returns true, so a destroyed view never holds up a waiter.
        if (this && gameObject && gameObject.activeSelf && !Emblem.enabled)
        {
            return false;
        }

        return true;
    }

}

}
