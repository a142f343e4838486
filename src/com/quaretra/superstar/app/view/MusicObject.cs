/*
 * Renders one song tile: album art, group and song name, a background fill and a row of difficulty
 * stars. Refresh takes a reusable Params plus flags. Locked, mission and challenge tiles only
 * receive the album texture and have their bar and stars hidden, while normal tiles show all text
 * and, if the song is open, their stars. As an IWaitable, the tile reports itself unfinished while
 * its album texture widget is still disabled. SelectWithoutAnimation jumps the Base animation to
 * its end pose.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class MusicObject : View , IWaitable
    {
        public class Params : System.IDisposable
        {
public TexturePath albumPath;
            public Color bgColor = new Color();
            public Color fontColor = new Color();

            public string musicName = null;
            public string groupName = null;

            public int starCount   = 0;
            public int difficult = 0;
            public int memberGrade = 0;

            public bool isOPen = false;

            public void Dispose()
            {
                albumPath = new TexturePath();
                bgColor = new Color();
                fontColor = new Color();
                musicName = null;
                groupName = null;
                starCount = 0;
                difficult = 0;
                memberGrade = 0;
                isOPen = false;
            }
        }

        public UICache Base             = null;
        public UICache Box              = null;
        public UICache Fill             = null;
        public UICache Bar              = null;
        public UICache[] StarBases      = null;
        public UICache[] Stars          = null;
        public UICache Line             = null;

        public UITexture Album          = null;
        public UILabel GroupName        = null;
        public UILabel MusicName        = null;

        /// <summary>
        /// Cached Params handed out by GetSharedParam.
        /// </summary>
        Params SharedParam_ = null;

        #region property
        /// <summary>
        /// Returns the same instance, cleared, on every call after the first.
        /// </summary>
        public Params GetSharedParam()
        {
            if (SharedParam_ == null)
                return SharedParam_ = new Params();

            SharedParam_.Dispose();
            return SharedParam_;
        }

        public bool IsDone
        {
            get
            {
                // A destroyed or inactive tile counts as done, so waiters are not blocked by it.
                if( this
                    && null != this.gameObject
                    && this.gameObject.activeSelf
                    && Album.enabled == false ){
                    return false;
                }
                return true;
            }
        }
        #endregion

        void Start()
        {
            Rect uv = Album.uvRect;
            // Insets the UV rectangle by 1/256 on every side: x and y become 0.00390625 and width
            // and height 0.9921875, which trims a thin border off the album texture.
            float offset = 1.0f / 256.0f;

            uv.x = uv.y = offset;
            uv.width = uv.height = 1.0f - (offset * 2.0f);

            Album.uvRect = uv;
        }

        /// <summary>
        /// Hide and Show toggle the same five children; Base, Bar, the stars and the album are left
        /// alone.
        /// </summary>
        public void Hide()
        {
            Box.gameObject.SetActive( false );
            Fill.gameObject.SetActive( false );
            Line.gameObject.SetActive( false );
            GroupName.gameObject.SetActive( false );
            MusicName.gameObject.SetActive( false );
        }

        public void Show()
        {
            Box.gameObject.SetActive( true );
            Fill.gameObject.SetActive( true );
            Line.gameObject.SetActive( true );
            GroupName.gameObject.SetActive( true );
            MusicName.gameObject.SetActive( true );
        }

        public float AlbumAlpha
        {
            set
            {
                // Guarded so alpha can be read or set after the album is destroyed; reading then
                // returns 1.
                if( Album && Album.gameObject )
                    Album.alpha = value;
            }
            get
            {
                if ( Album && Album.gameObject )
                    return Album.alpha;
                return 1.0f;
            }
        }

        public void Refresh( Params p, bool isLocked = false, bool isMission = false, bool isChallenge = false )
        {
			// The album texture is set in every mode, locked or not.
			UIWidgetExtension.SetTexture(Album, p.albumPath);
			
            if (isMission || isLocked || isChallenge ) // 미션곡, 락킹, 챌린지곡
            {
				Bar.gameObject.SetActive ( false );
			}

			// 별 초기화
			for (int i = 0; i < Stars.Length; ++i) 
			{
				Stars[i].gameObject.SetActive ( false );
			}

            // Normal tiles only; in the other modes the text widgets keep whatever visibility they
            // had.
            if (false == isLocked && false == isMission && false == isChallenge ) // 노락킹 노미션 노챌린지
            {
                Show();

                Fill.sprite.color = p.bgColor;

                GroupName.text = p.groupName;
                GroupName.color = p.fontColor;

                MusicName.text = p.musicName;
                MusicName.color = p.fontColor;

                // The bar and stars appear only for open songs; a closed normal tile keeps the
                // bar's previous state.
                if (p.isOPen)
                    UpdateStar(p.starCount, p.difficult);
            }
        }

        void UpdateStar( int starCount, int difficult )
        {
            Bar.gameObject.SetActive( true );

            for (int i=0; i < Stars.Length; ++i )
            {
                Stars[i].gameObject.SetActive( false );

                // The first starCount stars show, all with the sprite for difficult: starCount 3
                // and difficult 2 show stars 0 to 2 as star_2, and counts above Stars.Length fill
                // every star.
                if (i < starCount)
                {
                    Stars[i].gameObject.SetActive( true );
                    Stars[i].sprite.spriteName = string.Format( "star_{0}", difficult );
                }
            }
        }

        public void HideStars()
        {
            for (int i = 0; i < Stars.Length; ++i)
            {
                Stars[i].gameObject.SetActive(false);
            }
        }

        public void SelectWithoutAnimation()
        {
            // Rebuild is needed when defaultAnimState has not been cached yet.
            if (Base.defaultAnimState == null) Base.Rebuild(Base.gameObject);

            // Sample to last animation frame.
            Base.defaultAnimState.normalizedTime = 1;

            // Sampling at normalizedTime 1 applies the last frame, and Stop then halts playback
            // after that pose is applied.
            Base.animation.Sample();
            Base.animation.Stop();
        }
    }
}
