/*
 * Shows one song's world ranking: the song's card at the top and a scrolling list of RankingObject
 * entries under WorldRanking. OnBuild copies the ranking list from Params, creates the first ten
 * entries and sizes the background for the full list. Update then creates entries as the panel
 * scrolls down, using lastCreateIndex and the null entries in WorldRankingObjects to track which
 * entries still need to be built.
 */
namespace com.quaretra.superstar.app.popup
{
using System;
using System.Collections.Generic;
using UnityEngine;

using com.quaretra.superstar.app;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.popup;

public class MusicRecordPopup : Popup
{
	//----------------------------------------------------------------------------------------------
	public class Params : Popup.Params
	{
        public MusicControl.Data                   musicData;
        public MusicRankingControl.Data            rankingData;
		public bool BrokenRecord;
	}
	//----------------------------------------------------------------------------------------------
    public MusicObject Music;
    public UICache  WorldRecordBase;
    public UILabel  WorldRecordText;
    public Transform WorldRanking;
    public RankingObject[] WorldRankingObjects;
	/// <summary>
	/// Spacing between entries; the y part also sets the background height and how far Update
	/// scrolls per new entry.
	/// </summary>
	public Vector3 RankingItemInterval = new Vector3(0, 95, 0);
	/// <summary>
	/// StartHeight, entry heights and EndHeight add up to the background height; ButtonBottomHeight
	/// places the OK button relative to that height.
	/// </summary>
	public float StartHeight           = 205;
	public float EndHeight             = 116;
	public float ButtonBottomHeight    = 360;
	//----------------------------------------------------------------------------------------------
    private MusicRankingControl.Data  rankingData;
    private List<MusicRankingControl.MusicRanking> rankingList;
    /// <summary>
    /// One past the highest index the last CreateRankingItems call reached; each call starts its
    /// loop from here.
    /// </summary>
    private int lastCreateIndex;
    /// <summary>
    /// Panel y at which the list is unscrolled; Update measures scrolling from this value.
    /// </summary>
    private float BaseY = 345;
	//----------------------------------------------------------------------------------------------
	protected override void OnStart()
	{
		// The popup is hidden when it starts.
		transform.HideTransform();
	}
	//----------------------------------------------------------------------------------------------
    protected override void OnBuild()
    {
		base.OnBuild();

		lastCreateIndex = 0;

        var param = (Params) ParamBuffer;
        rankingData = param.rankingData;
        // The list is kept by reference from the ranking data, not copied.
        rankingList = param.rankingData.List;
        DraggablePanel.panel.ResetRectCulling();
        DraggablePanel.panel.rectCulling.Padding = new Vector2(0, 400f);
        var musicObjParam = control.ViewControl.GetMusicObjectViewData(param.musicData);
        Music.Refresh(musicObjParam, false, false, false);
        // Replaces any inspector array with one null slot per entry; a null slot marks an entry
        // not yet built.
        WorldRankingObjects = new RankingObject[rankingList.Count];
        // Builds indices 0 to 9, or fewer when the list is shorter.
        CreateRankingItems(rankingList, 0, 10);

//------------------
        float InitHeight = rankingList.Count * RankingItemInterval.y;
//------------------
        float height = StartHeight + InitHeight + EndHeight;
        // Grows the background only past 590 units. Example: 3 entries give 205 + 285 + 116 = 606,
        // so the background y scale becomes 606 and the OK button moves to -246; 2 entries give
        // 511 and nothing changes.
        if (590f < height) {
            Vector3 sizeScale = Bg.transform.localScale;
            sizeScale.y = height;
            Bg.transform.localScale = sizeScale;

            Vector3 posScale = BtnOkBase.transform.localPosition;
            posScale.y = -(height - ButtonBottomHeight);
            BtnOkBase.transform.localPosition = posScale;

        }
    }
	//----------------------------------------------------------------------------------------------
    private void CreateRankingItems(List<MusicRankingControl.MusicRanking> items, int index, int range = 1)
    {
        // Builds from lastCreateIndex up to index + range, clamped to the list, so a jump of
        // several rows fills every gap.
        int len = Mathf.Min(index + range, items.Count);
        for (int i = lastCreateIndex; i < len; ++i)
        {
            // After scrolling back up, lastCreateIndex can drop below entries already built; this
            // check skips them instead of building duplicates.
            if (WorldRankingObjects[i] != null)
                continue;

            GameObject original     = Resources.Load<GameObject>(Define.RankingObjectPath);
            GameObject go           = Instantiate(original) as GameObject;
            go.SetActive(false);
            go.name                 = i.ToString();
            go.transform.parent     = WorldRanking;
            go.transform.localScale       = Vector3.one;
            // Entries stack downward: index 2 sits at y -190 with the default 95 spacing.
            go.transform.localPosition    = new Vector3(i * RankingItemInterval.x,
                                                                        i * -RankingItemInterval.y,
                                                                        i * RankingItemInterval.z);
            go.transform.localRotation    = Quaternion.identity;
            // Registered with the panel's culling while still inactive, then activated.
            DraggablePanel.panel.AddCullingObject(go, true);

            go.SetActive(true);
            WorldRankingObjects[i] = go.GetComponent<RankingObject>();
            var rankingParam = control.ViewControl.GetMusicRankingObjectViewData(items[i], rankingData);
            WorldRankingObjects[i].Refresh(rankingParam, RankingObject.BOX_TYPE.None);
        }

        // Set to the clamped end even if lower than before, which is why the null check above is
        // needed.
        lastCreateIndex = len;
    }
	//----------------------------------------------------------------------------------------------
    void Update()
    {
        Vector3 posScale = DraggablePanel.transform.localPosition;
//------------------
        // 아래 방향으로 리스트 한칸이 스크롤할때마다 리스트 하나 추가
        float value = posScale.y - BaseY;

        // Example: panel y 535 gives value 190, index 2, and a call that builds up to index 12 (13
        // entries), one scroll step beyond the ten first entries.
        if (0 <= value) {
            int index = (int)(value / RankingItemInterval.y);
            CreateRankingItems(rankingList, index + 10, 1);
        }
    }

    private void OnWeChat()
    {
        SoundFx.Play(AssetControl.SOUND_SELECT);
    }

    private void OnFriends()
    {
        SoundFx.Play(AssetControl.SOUND_SELECT);
    }
}
}
