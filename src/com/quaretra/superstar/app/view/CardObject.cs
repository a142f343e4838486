/*
 * Shows one card built from several optional widgets: photo, tier, level, glow, reflection,
 * emblem, theme name, artist name and a mark, plus a set of animations. Refresh stops the
 * animations, hides every part through Hide, and then turns on only the parts its Params supplies.
 * RefreshMark separately picks one mark texture. Each widget's visibility follows from whether it
 * received a texture, and every accessor tolerates an unassigned widget. GetSharedParam and
 * GetSharedParamMark hand out one reusable, reset parameter object per card, and IsDone lets a
 * waiter poll whether the shown textures are enabled.
 */
using UnityEngine;
using System;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view
{
    public class CardObject : View
                            , IWaitable
    {
        public UITexture Photo;                 // 사진
        public UITexture Tier;                  // 등급
        public UITexture Level;                 // 레벨
        public UINumberTexture LevelR;          // R전용 레벨
        public UICache Glow;                    // 발광
        public UICache Reflection;              // 선택시 광택
        public UITexture Emblem;                // 엠블럼
        public UITexture ThemeName;             // 테마명
        public UITexture ArtistName;            // 아이돌명
        public UITexture Mark;                  // 표시 마크
        /// <summary>
        /// Played or stopped together by PlayAnimation; null entries are skipped.
        /// </summary>
        public UICache[] Anims;
        /// <summary>
        /// When true, SetLevelTexture does not play the level-change animation for R cards.
        /// </summary>
        public bool IsAnimMute;

        /// <summary>
        /// Number textures for LevelR. They are built on the first SetRCardNumberTextures call and
        /// reused for the card's whole lifetime.
        /// </summary>
        private FastArray<Texture2D> LevelTextures_RCard;

        /// <summary>
        /// Backing objects for GetSharedParam and GetSharedParamMark, created on first use.
        /// </summary>
        private Params SharedParam_ = null;
        private ParamsMark SharedParamMark_ = null;

        /// <summary>
        /// Returns the same Params instance every time and resets it to defaults on every call
        /// after the first. A reference from an earlier call is therefore cleared and reused, and
        /// must be filled again before it is passed to Refresh.
        /// </summary>
        public Params GetSharedParam()
        {
            if (SharedParam_ == null)
            {
                return SharedParam_ = new Params();
            }

            SharedParam_.Dispose();
            return SharedParam_;
        }

        /// <summary>
        /// Follows the same reuse rule as GetSharedParam, for the mark parameters.
        /// </summary>
        public ParamsMark GetSharedParamMark()
        {
            if (SharedParamMark_ == null)
            {
                return SharedParamMark_ = new ParamsMark();
            }

            SharedParamMark_.Dispose();
            return SharedParamMark_;
        }

        /// <summary>
        /// Input to Refresh. Dispose only resets every field to its default so the object can be
        /// reused; it does not destroy any texture.
        /// </summary>
        public class Params : IDisposable
        {
            /// <summary>
            /// When set, Refresh shows only this texture as the photo and leaves every other part
            /// hidden.
            /// </summary>
            public Texture2D nullTexture;

            public TexturePath photoPath;                   // 배경 사진
            public Texture2D tierTexture;                   // 등급
            public bool isRCard;                            // R전용카드인가
            public bool useGlow;                            // 발광
            public bool useReflection;                      // 반사
            public int level;                               // 레벨
            /// <summary>
            /// For normal cards this is indexed by level - 1. For R cards the whole array is handed
            /// to LevelR as number textures.
            /// </summary>
            public Texture2D[] levelTextures;               // 카드 레벨

            public TexturePath emblemPath;                  // 엠블럼
            public TexturePath themePath;                   // 테마명
            public TexturePath artistPath;                  // 아이돌명

            public void Dispose()
            {
                nullTexture = null;

                photoPath = new TexturePath();

                tierTexture = null;
                isRCard = false;
                useGlow = false;
                useReflection = false;
                level = 0;
                levelTextures = null;

                emblemPath = new TexturePath();
                themePath = new TexturePath();
                artistPath = new TexturePath();
            }
        }

        /// <summary>
        /// Input to RefreshMark, which shows at most one of these textures, chosen by priority.
        /// </summary>
        public class ParamsMark : IDisposable
        {
            public Texture2D equipMarkTexture;
            public Texture2D newMarkTexture;
            public Texture2D materialMarkTexture;

            public void Dispose()
            {
                equipMarkTexture = null;
                newMarkTexture = null;
                materialMarkTexture = null;
            }
        }
        #region Photo

        /// <summary>
        /// if enabled UITexture of Photo
        /// </summary>
        public bool PhotoVisible
        {
            // Reads as false when Photo or its GameObject is missing, and setting it then does
            // nothing.
            get { return (null != Photo && null != Photo.gameObject) ? Photo.gameObject.activeSelf : false; }
            set
            {
                if (null != Photo && null != Photo.gameObject)
                {
                    Photo.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// returns, the texture of Photo if exists
        /// </summary>
        public Texture GetPhotoTexture
        {
            get { return (null != Photo && null != Photo.gameObject) ? Photo.mainTexture : null; }
        }

        /// <summary>
        /// Sets, the texture of Photo if exists
        /// </summary>
        /// <param name="path"></param>
        public void SetPhotoTexture(TexturePath path)
        {
            // The photo is shown when the path uses a download path or carries a default texture.
            // Otherwise it is hidden and SetTexture is not called.
            PhotoVisible = path.IsUsingDownloadPath || null != path.DefaultTexture;

            if (PhotoVisible)
            {
                Photo.SetTexture(path, false, true, null);
            }
        }

        public void SetPhotoTexture(Texture2D texture)
        {
            // A null texture hides the photo. Otherwise the previous texture is cleared before the
            // new one is assigned.
            PhotoVisible = null != texture;

            if (PhotoVisible)
            {
                if (null != Photo) Photo.ClearTexture();
                Photo.mainTexture = texture;
            }
        }
        #endregion

        #region Tier

        /// <summary>
        /// if enabled UITexture of Tier
        /// </summary>
        public bool TierVisible
        {
            get { return (null != Tier && null != Tier.gameObject) ? Tier.gameObject.activeSelf : false; }
            set
            {
                if (null != Tier && null != Tier.gameObject)
                {
                    Tier.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// [null] or sets the texture of Tier if exists
        /// </summary>
        public Texture TierTexture
        {
            get { return (null != Tier && null != Tier.gameObject) ? Tier.mainTexture : null; }
            set
            {
                // Visibility follows the value: null hides the tier and leaves its old texture in
                // place.
                TierVisible = null != value;

                if (TierVisible)
                {
                    Tier.mainTexture = value;
                }
            }
        }
        #endregion

        #region Level

        /// <summary>
        /// if enabled UITexture of Level, or of LevelR when isLevelR
        /// </summary>
        public bool GetLevelVisible(bool isLevelR)
        {
            // Reports the active state of Level, or of LevelR when isLevelR is true. A missing
            // widget counts as hidden.
            if (false == isLevelR)
            {
                if (null != Level && null != Level.gameObject)
                {
                    return Level.gameObject.activeSelf;
                }
            }
            else
            {
                if (null != LevelR && null != LevelR.gameObject)
                {
                    return LevelR.gameObject.activeSelf;
                }
            }

            return false;
        }

        /// <summary>
        /// if enabled UITexture of Level
        /// </summary>
        /// <param name='isLevelR'>
        /// Is level r.
        /// </param>
        public void SetLevelVisible(bool isLevel, bool isLevelR)
        {
            // Both widgets are set independently, so passing false twice hides either kind of
            // level display.
            if (null != Level && null != Level.gameObject)
            {
                Level.gameObject.SetActive(isLevel);
            }

            if (null != LevelR && null != LevelR.gameObject)
            {
                LevelR.gameObject.SetActive(isLevelR);
            }
        }

        /// <summary>
        /// [null] or sets the texture of Level if exists
        /// </summary>
        public void SetLevelTexture(bool isLevelR, Texture2D[] textures, int level)
        {
            // Does nothing unless Level exists, even on the R path, which uses LevelR.
            if (null != Level && null != Level.gameObject)
            {
                if (false == isLevelR)
                {
                    // A level of 0 or below hides the display. Level 3 shows textures[2], so
                    // textures needs at least level entries.
                    SetLevelVisible(0 < level, false);

                    if (GetLevelVisible(false))
                    {
                        Level.mainTexture = textures[level - 1];
                    }
                }
                else
                {
                    // R cards hide the plain level and show LevelR as a number when level is
                    // positive.
                    SetLevelVisible(false, 0 < level);

                    if (GetLevelVisible(true))
                    {
                        SetRCardNumberTextures(textures);
                        LevelR.Value = (uint)level;
                    }

                    // 레벨변경 강조 연출
                    if (false == IsAnimMute)
                    {
                        // Runs whenever IsAnimMute is false, even when level is 0 and LevelR was
                        // just hidden.
                        PlayAnimation(true);
                    }
                }
            }
        }
        #endregion

        #region public fields
        /// <summary>
        /// if true using reflection
        /// </summary>
        public bool IsEnabledReflection { get; private set; }

        /// <summary>
        /// Plays only when IsEnabledReflection is set. Refresh sets that flag from
        /// Params.useReflection, and Hide resets it.
        /// </summary>
        public void ShowReflection()
        {
            // and check if use reflection
            if (null != Reflection && null != Reflection.gameObject && IsEnabledReflection)
            {
                Reflection.AnimationPlayAndShow(true, true);
            }
        }

        /// <summary>
        /// Stops and hides the reflection regardless of IsEnabledReflection.
        /// </summary>
        public void HideReflection()
        {
            if (null != Reflection && null != Reflection.gameObject)
            {
                Reflection.AnimationPlayAndShow(false, true);
            }
        }
        #endregion

        #region Emblem
        /// <summary>
        /// if enabled UITexture of Emblem
        /// </summary>
        public bool EmblemVisible
        {
            get { return (null != Emblem && null != Emblem.gameObject) ? Emblem.gameObject.activeSelf : false; }
            set
            {
                if (null != Emblem && null != Emblem.gameObject)
                {
                    Emblem.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// [null] or returns the texture of Emblem if exists
        /// </summary>
        public Texture GetEmblemTexture
        {
            get { return (null != Emblem && null != Emblem.gameObject) ? Emblem.mainTexture : null; }
        }

        /// <summary>
        /// [null] or sets the texture of Emblem if exists
        /// </summary>
        /// <param name="path"></param>
        public void SetEmblemTexture(TexturePath path)
        {
            // Uses the same visibility rule as the photo: a download path or a default texture
            // shows the emblem.
            EmblemVisible = path.IsUsingDownloadPath || null != path.DefaultTexture;

            if (EmblemVisible)
            {
                Emblem.SetTexture(path, true, true, null);
            }
        }
        #endregion

        #region Theme

        /// <summary>
        /// if enabled UITexture of ThemeName
        /// </summary>
        public bool ThemeNameVisible
        {
            get { return (null != ThemeName && null != ThemeName.gameObject) ? ThemeName.gameObject.activeSelf : false; }
            set
            {
                if (null != ThemeName && null != ThemeName.gameObject)
                {
                    ThemeName.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// [null] or returns the texture of ThemeName if exists
        /// </summary>
        public Texture GetThemeNameTexture
        {
            get { return (null != ThemeName && null != ThemeName.gameObject) ? ThemeName.mainTexture : null; }
        }

        /// <summary>
        /// [null] or sets the texture of ThemeName if exists
        /// </summary>
        /// <param name="path"></param>
        public void SetThemeNameTexture(TexturePath path)
        {
            // Shown only for a download path or a default texture; otherwise SetTexture is
            // skipped.
            ThemeNameVisible = path.IsUsingDownloadPath || null != path.DefaultTexture;

            if (ThemeNameVisible)
            {
                ThemeName.SetTexture(path, true, true, null);
            }
        }
        #endregion

        #region Artist

        /// <summary>
        /// if enabled UITexture of Artist
        /// </summary>
        public bool ArtistNameVisible
        {
            get { return (null != ArtistName && null != ArtistName.gameObject) ? ArtistName.gameObject.activeSelf : false; }
            set
            {
                if (null != ArtistName && null != ArtistName.gameObject)
                {
                    ArtistName.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// [null] or returns the texture of Artist if exists
        /// </summary>
        public Texture GetArtistNameTexture
        {
            get { return (null != ArtistName && null != ArtistName.gameObject) ? ArtistName.mainTexture : null; }
        }

        /// <summary>
        /// [null] or sets the texture of Artist if exists
        /// </summary>
        /// <param name="path"></param>
        public void SetArtistNameTexture(TexturePath path)
        {
            // Uses the same rule as the emblem and theme name.
            ArtistNameVisible = path.IsUsingDownloadPath || null != path.DefaultTexture;

            if (ArtistNameVisible)
            {
                ArtistName.SetTexture(path, true, true, null);
            }
        }
        #endregion

        #region MainMark
        /// <summary>
        /// if enabled UITexture of Mark
        /// </summary>
        public bool MarkVisible
        {
            get { return (null != Mark && null != Mark.gameObject) ? Mark.gameObject.activeSelf : false; }
            set
            {
                if (null != Mark && null != Mark.gameObject)
                {
                    Mark.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// [null] or returns the texture of Mark if exists
        /// </summary>
        public Texture MarkTexture
        {
            get { return (null != Mark && null != Mark.gameObject) ? Mark.mainTexture : null; }
            set
            {
                // Null hides the mark. RefreshMark relies on this after hiding the mark up front.
                MarkVisible = null != value;

                if (MarkVisible)
                {
                    Mark.mainTexture = value;
                }
            }
        }
        #endregion

        #region Anim Utils
        /// <summary>
        /// Only the first array given is copied into LevelTextures_RCard. Later calls reuse that
        /// cache and ignore their argument, and textures must not be null on the first call.
        /// </summary>
        public void SetRCardNumberTextures(Texture2D[] textures)
        {
            if (null != LevelR)
            {
                if (null == LevelTextures_RCard)
                {
                    LevelTextures_RCard = new FastArray<Texture2D>(textures.Length);

                    for (int i = 0; i < textures.Length; ++i)
                    {
                        LevelTextures_RCard.Add(textures[i]);
                    }
                }

                LevelR.SetCache(LevelTextures_RCard);
            }
        }

        #endregion

        #region Public Functions
        /// <summary>
        /// Turns off every part and clears IsEnabledReflection; Glow is touched only when assigned.
        /// Refresh calls this first so that parts its Params leaves empty stay hidden.
        /// </summary>
        public void Hide()
        {
            PhotoVisible = false;
            TierVisible = false;
            SetLevelVisible(false, false);
            IsEnabledReflection = false;
            HideReflection();

            EmblemVisible = false;
            ThemeNameVisible = false;
            ArtistNameVisible = false;
            MarkVisible = false;

            if (null != Glow && null != Glow.gameObject)
            {
                Glow.gameObject.SetActive(false);
            }
        }

        public void Refresh(Params p)
        {
            // A null p leaves the card exactly as it was.
            if (null == p)
            {
                return;
            }

            // Animations are stopped before the parts are shown. The R level path in
            // SetLevelTexture may start them again.
            PlayAnimation(false);
            Hide();

            // nullTexture takes precedence: only the photo is set, and every other part stays
            // hidden from Hide.
            if (null != p.nullTexture)
            {
                SetPhotoTexture(p.nullTexture);
            }
            else
            {
                SetPhotoTexture(p.photoPath);
                TierTexture = p.tierTexture;
                SetLevelTexture(p.isRCard, p.levelTextures, p.level);
                // The flag is only recorded here. The reflection plays only when ShowReflection is
                // called later.
                IsEnabledReflection = p.useReflection;

                if (null != Glow && null != Glow.gameObject)
                {
                    Glow.gameObject.SetActive(p.useGlow);
                }

                SetEmblemTexture(p.emblemPath);
                SetThemeNameTexture(p.themePath);
                SetArtistNameTexture(p.artistPath);
            }
        }

        /// <summary>
        /// The mark priority is equip, then material, then new; with none set, the mark stays
        /// hidden. p must not be null.
        /// </summary>
        public void RefreshMark(ParamsMark p)
        {
            MarkVisible = false;

            if (null != Mark && null != Mark.gameObject)
            {
                if (null != p.equipMarkTexture)
                {
                    MarkTexture = p.equipMarkTexture;
                }
                else
                    if (null != p.materialMarkTexture)
                    {
                        MarkTexture = p.materialMarkTexture;
                    }
                    else
                        if (null != p.newMarkTexture)
                        {
                            MarkTexture = p.newMarkTexture;
                        }
            }
        }

        /// <summary>
        /// Plays or stops every assigned animation in Anims. A null array does nothing.
        /// </summary>
        public void PlayAnimation(bool play)
        {
            if(null != Anims)
            {
                for (int i = 0; i < Anims.Length; ++i)
                {
                    if (null != Anims[i] && null != Anims[i].gameObject)
                    {
                        Anims[i].AnimationPlayAndShow(play, true);
                    }
                }
            }
        }

        /// <summary>
        /// [null] or Class PoolObject callback to wait the cards' loading
        /// </summary>
        public bool IsDone
        {
            // Polled through IWaitable. A destroyed or inactive card counts as done, since Unity's
            // equality makes a destroyed object equal null. Otherwise the card is not done while
            // the photo, emblem, theme or artist widget is shown but its component is disabled.
            // Tier, level and mark are not checked.
            get
            {
                if (null != this && this.gameObject != null && this.gameObject.activeSelf)
                {
                    if (PhotoVisible/* Photo default true */ && !Photo.enabled) return false;

                    if (EmblemVisible && !Emblem.enabled) return false;
                    if (ThemeNameVisible && !ThemeName.enabled) return false;
                    if (ArtistNameVisible && !ArtistName.enabled) return false;
                }

                return true;
            }
        }
        #endregion
    }
}
