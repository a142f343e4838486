/*
 * Runs the news carousel, which is made of a circular draggable panel of pooled news objects, a
 * row of page-indicator circles, and a timer that moves to the next item every RefreshTime
 * seconds. Initialise hooks up the panel's data and page callbacks and builds the list. After
 * that, the panel calls NewsUpdateData to fill each pooled object and reports page changes through
 * NewsUpdatePage. Update, NewsUpdatePage and RefreshCircle all share SelectedNewsIndex.
 * IsAutoRefresh marks the frame in which the timer turned the page, so that NewsUpdatePage can
 * tell timed changes from drags.
 */
using UnityEngine;
using System;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using System.Linq;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.popup;

public class NewsView : com.quaretra.superstar.app.view.View
{
	
    public UIDraggableCircularPanel NewsListPanel;
    public GameNewsObject[] NewsObjectList;

    public float CircleIntervalX = 80f;
    public UICache CircleList;
    public Color CircleOffColor = Color.white;
    public Color CircleOnColor = Color.white;
    public GameObject CirclePrefabs;
    public Texture2D SlideCircleOffTexture;
    public Texture2D SlideCircleOnTexture;
    private System.Collections.Generic.FastArray<UITexture> CircleTextures;

    private bool IsAutoRefresh;

    private int RefreshTime;
    private float NewsTime;
    private bool IsFirst;

    private int SelectedNewsIndex;

    /// <summary>
    /// Schedules the first auto-advance six seconds from now and sets IsFirst so that the panel's
    /// first page event is ignored.
    /// </summary>
    public void Initialise()
    {
        this.IsAutoRefresh = false;
        this.RefreshTime = 6;
        this.NewsTime = Time.time + this.RefreshTime;
        this.IsFirst = true;
        this.NewsListPanel.OnEventUpdateData = this.NewsUpdateData;
		this.NewsListPanel.OnEventUpdatePage = this.NewsUpdatePage;
        this.RefreshDisplayList();
    }

    public void RefreshDisplayList()
    {
        int count = NewsControl.DisplayList.Count;

        // The item count comes from NewsControl.DisplayList, and the panel moves to the current
        // selection before it refreshes.
        NewsListPanel.SetItemCount(count, 0f);
        NewsListPanel.SetFirstIndex(SelectedNewsIndex);
        NewsListPanel.Refresh();

        InitCircle();
        RefreshCircle();
    }

    /// <summary>
    /// Creates one indicator circle per news item under CircleList, centred on zero. With the
    /// default interval of 80 and 4 items, circleCount is 2 and the base x is i*80-160+40, giving
    /// -120, -40, 40, 120. Doubling gives -240, -80, 80, 240. With 3 items the base is i*80-160+80,
    /// giving -80, 0, 80, which doubles to -160, 0, 160.
    /// </summary>
    private void InitCircle()
    {
        int count = NewsControl.DisplayList.Count;
        int remainder = count % 2;
        int circleCount = (count >> 1) + remainder;

        // The old circles are destroyed first so that repeated refreshes do not stack indicators.
        if (CircleTextures != null)
        {
            ClearCircle();
        }
        CircleTextures = new System.Collections.Generic.FastArray<UITexture>(count);

        for (int i = 0; i < count; ++i)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate(CirclePrefabs) as GameObject;
            UITexture circleTexture = gameObject.GetComponent<UITexture>();
            circleTexture.transform.parent = CircleList.transform;
            circleTexture.transform.localScale = Vector3.one;
            float circlePositionX = 0.0F;
            
            if (remainder == 0)
            {
                circlePositionX = (float)i * CircleIntervalX - (float)(CircleIntervalX * circleCount) + (float)(CircleIntervalX / 2f);
            }
            else
            {
                circlePositionX = (float)i * CircleIntervalX - (float)(CircleIntervalX * circleCount) + (float)(CircleIntervalX);
            }
            
            circleTexture.transform.localPosition = new Vector3(circlePositionX * 2.0f, 0, 0.0f);
            CircleTextures.Add(circleTexture);
        }
    }

    private void ClearCircle()
    {
        int i = 0;
        int count = CircleTextures.Count;

        while (i < count)
        {
            if (CircleTextures[i] != null)
            {
                CircleTextures[i].Destroy();
            }
            ++i;
        }

        CircleTextures.Clear();
    }


    /// <summary>
    /// Only the circle at position SelectedNewsIndex gets the on texture and colour.
    /// MakePixelPerfect resizes each circle to match its newly assigned texture.
    /// </summary>
    public void RefreshCircle()
    {
        if (CircleTextures != null && 0 < CircleTextures.Count)
        {
            int i = 0;
            int count = CircleTextures.Count;

            while (i < count)
            {
                UITexture circleTexture = CircleTextures[i];

                if (circleTexture != null)
                {

                    if (SelectedNewsIndex != i)
                    {
                        circleTexture.mainTexture = SlideCircleOffTexture;
                        circleTexture.MakePixelPerfect();
                        circleTexture.color = CircleOffColor;
                    }
                    else
                    {
                        circleTexture.mainTexture = SlideCircleOnTexture;
                        circleTexture.MakePixelPerfect();
                        circleTexture.color = CircleOnColor;
                    }
                }
                ++i;
            }
        }
    }    

    void Update()
    {
        // When NewsTime passes, the selection moves one item forward and wraps to 0 after the last
        // item. For example, with 5 items, index 4 becomes 0.
        if( NewsTime < Time.time )
        {
            // This flag is true only in the frame that advanced the page. The else branch clears
            // it on the next frame.
            this.IsAutoRefresh = true;

            NewsTime = Time.time + RefreshTime;

            SelectedNewsIndex++;
            if( SelectedNewsIndex >= NewsControl.DisplayList.Count )
            {
                SelectedNewsIndex = 0;
            }

            NewsListPanel.SetFirstIndex(SelectedNewsIndex, true);
            RefreshCircle();
        }
        else
        {
            this.IsAutoRefresh = false;
        }
    }

    /// <summary>
    /// offsetIndex selects the entry in DisplayList, and controlOriginalArrayIndex selects which
    /// pooled object in NewsObjectList is refilled with it.
    /// </summary>
    void NewsUpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)
    {
        NewsControl.Data newsData = NewsControl.DisplayList[e.offsetIndex];

        GroupPanelView.Params param = new GroupPanelView.Params();
        param.newsType = InfoDisplayObject.NewsType.ImageNews;
        param.newsParams = new GameNewsObject.Params();
        param.newsParams.ids = e.offsetIndex;
        param.newsParams.path = (TexturePath)newsData.ImageDownloadPath;

        this.NewsObjectList[e.controlOriginalArrayIndex].Refresh(param.newsParams);
    }

    void NewsUpdatePage(UIDraggableCircularPanel.OnEventUpdatePageParam e)
    {
        // The first page event after Initialise is skipped entirely. SelectedNewsIndex stays
        // unchanged and no sound plays.
        if(IsFirst){
            IsFirst = false;
            return;
        }
        
        // Only page changes that are not timed play the slide sound.
        if(!IsAutoRefresh){
            SoundFx.Play(AssetControl.SOUND_SLIDEGROUPLIST);
        }

        SelectedNewsIndex = e.pageIndex;
        RefreshCircle();
    }
}
