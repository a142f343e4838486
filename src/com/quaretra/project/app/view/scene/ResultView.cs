/*
 * Result screen view that swaps between a card score panel and a note count panel, and locks
 * touches with a local overlay together with the global TopViewControl lock. Its button clicks
 * become EVENT values raised through DoEvent, and its serialized timings and child views are
 * exposed read-only through properties.
 */
using UnityEngine;
using UnityEngine.UI;
using Ext.Unity3D.Cdn;
using Ext.Unity3D.ENUM;
using Ext.Unity3D.Cdn.ENUM;
using Ext.Unity3D.UI;

using com.quaretra.project.app.data;
using com.quaretra.project.app.model;
using com.quaretra.project.app.model.enums;
using com.quaretra.project.app.network;
using com.quaretra.project.app.control;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.util;
using com.quaretra.project.app.view.based;
using com.quaretra.project.app.view.sub;

namespace com.quaretra.project.app.view.scene
{
    public class ResultView : SceneView
    {
        //---------------------------------------------------------------
        #region - Inspector -

        [SerializeField] ResultMusicView musicView;
        [SerializeField] ResultScoreView scoreView;
        [SerializeField] UICache noteBase;
        [SerializeField] NoteCount[] noteCounts;
        [SerializeField] ResultCardScoreView cardScoreView;
        [SerializeField] UICache btnCard;
        [SerializeField] UICache btnNote;
        public GameObject Empty;

        [SerializeField] ButtonCache btnRetry;
        [SerializeField] ButtonCache btnLobby;
        [SerializeField] ButtonCache btnSelectMusic;

        /// <summary>
        /// Animation durations in seconds, editable in the inspector; the defaults 2, 3 and 4 apply
        /// to score, total and success.
        /// </summary>
        [SerializeField] float scoreAnimTime = 2f;
        public ResultMusicView MusicView { get { return musicView; } }
        public ResultScoreView ScoreView { get { return scoreView; } }

        public UICache NoteBase { get { return noteBase; } }
        public NoteCount[] NoteCounts { get { return noteCounts; } }
        public ResultCardScoreView CardScoreView { get { return cardScoreView; } }

        public ButtonCache BtnRetry { get { return btnRetry; } }
        public ButtonCache BtnLobby { get { return btnLobby; } }
        public ButtonCache BtnSelectMusic { get { return btnSelectMusic; } }

        [SerializeField] float totalAnimTime = 3f;
        [SerializeField] float successAnimTime = 4f;
        [SerializeField] UICache touchLock;
        /// <summary>
        /// Reads only the local overlay, so it matches the global lock only while ShowTouchLock and
        /// HideTouchLock are the way both are changed.
        /// </summary>
        public bool IsTouchLockActive { get { return touchLock.gameObject.activeSelf; } }

        public float ScoreAnimTime { get { return scoreAnimTime; } }
        public float TotalAnimTime { get { return totalAnimTime; } }
        public float SuccessAnimTime { get { return successAnimTime; } }
        #endregion
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        #region - 초기화 -
        public override void Refresh()
        {
            // colorCallback belongs to the base view and may be unset; when set it gets the
            // select-music button's image, that image's current color and 0.
            if (colorCallback != null)
            {
                colorCallback(btnSelectMusic.Box, btnSelectMusic.Box.color, 0);
            }
        }

        /// <summary>
        /// Mirror of ShowNoteCount: after either call exactly one of the two panels is visible,
        /// along with the button that opens the other panel.
        /// </summary>
        public void ShowCardList()
        {
            cardScoreView.Active();
            btnCard.gameObject.SetActive(false);
            noteBase.gameObject.SetActive(false);
            btnNote.gameObject.SetActive(true);
        }

        public void ShowNoteCount()
        {
            cardScoreView.Inactive();
            btnCard.gameObject.SetActive(true);
            noteBase.gameObject.SetActive(true);
            btnNote.gameObject.SetActive(false);
        }
        /// <summary>
        /// Sets the overlay and the global lock together; HideTouchLock clears both in the same
        /// order.
        /// </summary>
        public void ShowTouchLock()
        {
            touchLock.gameObject.SetActive(true);
            TopViewControl.Instance.TouchLockEnable(true);
        }
        public void HideTouchLock()
        {
            touchLock.gameObject.SetActive(false);
            TopViewControl.Instance.TouchLockEnable(false);
        }
        #endregion
        //---------------------------------------------------------------

        //---------------------------------------------------------------
        #region - 이벤트 처리 -
        public void OnCard(GameObject go)
        {
            // The click handlers pass the clicked object as the event payload; OnRetry has no
            // parameter and sends null.
            DoEvent<EVENT>(EVENT.Card, go);
        }

        public void OnNote(GameObject go)
        {
            DoEvent<EVENT>(EVENT.Note, go);
        }

        public void OnLobby(GameObject go)
        {
            DoEvent<EVENT>(EVENT.Lobby, go);
        }

        public void OnSelectMusic(GameObject go)
        {
            DoEvent<EVENT>(EVENT.SelectMusic, go);
        }

        public void OnRetry()
        {
            DoEvent<EVENT>(EVENT.Retry, null);
        }
        #endregion
        //---------------------------------------------------------------

        public enum EVENT { Card, Note, Lobby, SelectMusic, Retry };
    }
}
