/*
 * Shows a help screen with four tabs, each a set of images shown in a circular draggable panel. On
 * open it wires the four tab buttons, picks Korean or English from the locale code, selects the
 * League tab and closes the fade. Every tab change goes through SetState, which highlights the tab
 * and calls UpdateImages. UpdateImages points the shared arr field at the list for the current
 * state and language, then sets the panel's callbacks and item count. The IsEnter flag keeps the
 * page-change sound from playing while the panel is being reset.
 */
using System;

using UnityEngine;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.view;
using com.quaretra.common.utility;

namespace com.quaretra.superstar.app.scene
{
    public class HelpScene : Scene
    {
        /// <summary>
        /// Set only by SetLocale; UpdateImages uses it to choose between each English list and the
        /// other list.
        /// </summary>
        HelpControl.LANGUAGE Language;
        /// <summary>
        /// Starts as None so the UpdateImages call made by SetLocale during OnOpen returns early;
        /// the first real load comes from SetState.
        /// </summary>
        HelpControl.STATE State = HelpControl.STATE.None;

        public HelpView MainView { get; private set; }
        /// <summary>
        /// UpdateImages replaces this with one of HelpControl's lists, and the image callbacks
        /// index it, so it must be set before SetItemCount runs.
        /// </summary>
        public FastArray<HelpControl.TutorialUrlData> arr = new FastArray<HelpControl.TutorialUrlData>(12);

        /// <summary>
        /// True while SetItemCount runs, so a page callback raised by that reset is skipped instead
        /// of playing the slide sound.
        /// </summary>
        bool IsEnter = true;

        #region event
        protected override void OnOpen()
        {
            LoadingIndicator.Complete();

            BgmPlayer.PlaySingle(AssetControl.BGM_MAIN, true, 1.0f, true, true);

            arr.Clear();

            MainView = (HelpView)MainViewComponent;
            MainView.AddEvent(0, (evt, go) => OnHelpLeague());
            MainView.AddEvent(1, (evt, go) => OnHelpSelectMusic());
            MainView.AddEvent(2, (evt, go) => OnHelpCards());
            MainView.AddEvent(3, (evt, go) => OnHelpEtc());

            // Language code 0 selects Korean; any other code uses English.
            if (LocaleControl.LanguageCode == 0)
                SetLocale(HelpControl.LANGUAGE.Korean);
            else
                SetLocale(HelpControl.LANGUAGE.English);

            // Must follow SetLocale: with State still None, SetLocale loads no images, and this
            // call loads the League images from scroll position 0.
            SetState(HelpControl.STATE.League);

            Fade.Close();
        }
        protected override void OnBack()
        {
            SoundFx.Play(AssetControl.SOUND_CLOSE);
            // The loading indicator stays active until the next scene's OnOpen calls Complete, as
            // this scene does.
            LoadingIndicator.Active();

            SceneControl.OpenScene(SceneControl.PrevSceneId, null, null);
        }
        #endregion

        #region locale
        void SetLocale(HelpControl.LANGUAGE language)
        {
            Language = language;
            
            // Tab labels use consecutive string ids, so tab 2 reads id 20905003.
            for (int i = 0; i < MainView.TabMenuStateTexts.Length; i++)
                MainView.TabMenuStateTexts[i].text = LocaleControl.GetString(20905001 + i);
            
            UpdateImages(false);
        }
        #endregion

        #region image scroll
        public void UpdateImages(bool resetPosition)
        {
            if (State == HelpControl.STATE.None)
                return;

            switch (State)
            {
                case HelpControl.STATE.League:
                    if (Language == HelpControl.LANGUAGE.English)
                        arr = HelpControl.LeagueEnUrlList;
                    else
                        arr = HelpControl.LeagueUrlList;
                    break;

                case HelpControl.STATE.MusicSelect:
                    if (Language == HelpControl.LANGUAGE.English)
                        arr = HelpControl.MusicEnUrlList;
                    else
                        arr = HelpControl.MusicUrlList;
                    break;

                case HelpControl.STATE.Cards:
                    if (Language == HelpControl.LANGUAGE.English)
                        arr = HelpControl.CardEnUrlList;
                    else
                        arr = HelpControl.CardUrlList;
                    break;

                case HelpControl.STATE.Etc:
                    if (Language == HelpControl.LANGUAGE.English)
                        arr = HelpControl.EtcEnUrlList;
                    else
                        arr = HelpControl.EtcUrlList;
                    break;
            }

            // With two or more images, each slot shows its own entry and paging plays a sound;
            // with one, every slot shows arr[0] and the page callback is removed.
            if(1 < arr.Count)
            {
                MainView.DragPanel.OnEventUpdateData = OnUpdateImage;
                MainView.DragPanel.OnEventUpdatePage = OnUpdatePage;
            }
            else
            {
                MainView.DragPanel.OnEventUpdateData = OnUpdateImageSingle;
                MainView.DragPanel.OnEventUpdatePage = null;
            }

            IsEnter = true;
            // On a tab change, resetPosition is true and the scroll goes back to 0; on a language
            // change it keeps the current position.
            MainView.DragPanel.SetItemCount(arr.Count, resetPosition ? 0f : MainView.DragPanel.CurrentScrollPosition, true);
            IsEnter = false;

            if(!MainView.DragPanel.enabled)
                MainView.DragPanel.enabled = true;
        }

        public void SetState(HelpControl.STATE state)
        {
            State = state;

            for (int i = 0; i < MainView.TabMenuStateSelections.Length; i++)
                MainView.TabMenuStateSelections[i].gameObject.SetActive(i == (int)state);

            UpdateImages(true);
        }

        void OnUpdateImage(UIDraggableCircularPanel.OnEventUpdateDataParam e)
        {
            // The texture sits on the first child of each panel item; offsetIndex picks which
            // entry of arr it shows.
            UITexture texture = e.dpo.transform.GetChild(0).GetComponent<UITexture>();
            HelpControl.TutorialUrlData url = arr[e.offsetIndex];
            texture.SetTexture(url.TutorialDownloadPath, false, true);
        }

        void OnUpdateImageSingle(UIDraggableCircularPanel.OnEventUpdateDataParam e)
        {
            UITexture texture = e.dpo.transform.GetChild(0).GetComponent<UITexture>();
            HelpControl.TutorialUrlData url = arr[0];
            texture.SetTexture(url.TutorialDownloadPath, false, true);
        }

        void OnUpdatePage(UIDraggableCircularPanel.OnEventUpdatePageParam e)
        {
            // Skips one call after a reset and clears the flag, so later user drags play the
            // sound.
            if (IsEnter)
            {
                IsEnter = false;
                return;
            }

            SoundFx.Play(AssetControl.SOUND_SLIDEGROUPLIST);
        }
        #endregion

        #region btn event
        void OnHelpLeague()
        {
            // Each tab handler plays the select sound, then calls SetState, which reloads the
            // images from position 0 even when the same tab is chosen again.
            SoundFx.Play(AssetControl.SOUND_SELECT);
            SetState(HelpControl.STATE.League);
        }

        void OnHelpSelectMusic()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            SetState(HelpControl.STATE.MusicSelect);
        }

        void OnHelpCards()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            SetState(HelpControl.STATE.Cards);
        }

        void OnHelpEtc()
        {
            SoundFx.Play(AssetControl.SOUND_SELECT);
            SetState(HelpControl.STATE.Etc);
        }
        #endregion
    }
}
