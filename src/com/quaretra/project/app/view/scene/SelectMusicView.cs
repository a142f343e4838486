/*
 * Music-select screen view. Show and Hide switch the whole set of child widgets together,
 * RefreshDifficult marks one difficulty entry as selected, and the UI callbacks become EVENT
 * values, or SYSTEM_EVENT.Back, raised with DoEvent. The isInit flag links RefreshDifficult to
 * OnValueChanged, so difficulty toggles are forwarded only after the list has been refreshed once.
 * Touch locking pairs a local overlay with the global TopViewControl lock.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


using UnityEngine.UI;
using UnityEngine.EventSystems;
using Ext.Unity3D.Cdn;
using Ext.Unity3D;
using Ext.Unity3D.Util;
using Ext.Unity3D.ManagedData;
using Ext.Unity3D.UI;

using com.quaretra.project.app.control;
using com.quaretra.project.app.data;
using com.quaretra.project.app.util;
using com.quaretra.project.app.control.based;
using com.quaretra.project.app.view.based;
using com.quaretra.project.app.view.sub;
using com.quaretra.project.app.network;
using com.quaretra.project.app.model;

namespace com.quaretra.project.app.view.scene
{
    public class SelectMusicView : SceneView
    {
        //---------------------------------------------------------------
        #region -Inspector-
        [SerializeField] Animation anim;
        [SerializeField] UICache recordBase;
        [SerializeField] SelectMusicRecordView worldRecordView;
        [SerializeField] SelectMusicRecordView myRecordView;
        [SerializeField] SelectMusicInfoView infoView;
        [SerializeField] ButtonCache btnStart;
        [SerializeField] SelectMusicSlotView slotView;
        [SerializeField] SelectMusicLeagueView leagueView;
        [SerializeField] GameObject league;
        [SerializeField] UICache shadow;
        [SerializeField] ButtonToggle toggle;
        [SerializeField] ButtonCache btnBack;
        [SerializeField] List<SelectMusicDifficultView> difficultView;
        [SerializeField] UICache touchLock;

        public Animation Anim { get { return anim; } }
        public SelectMusicRecordView WorldRecordView { get { return worldRecordView; } }
        public SelectMusicRecordView MyRecordView { get { return myRecordView; } }
        public SelectMusicInfoView InfoView { get { return infoView; } }
        public ButtonCache BtnStart { get { return btnStart; } }
        public SelectMusicSlotView SlotView { get { return slotView; } }
        public SelectMusicLeagueView LeagueView { get { return leagueView; } }
        public ButtonToggle Toggle { get { return toggle; } }
        public List<SelectMusicDifficultView> DifficultView { get { return difficultView; } }

        public bool IsTouchLockActive { get { return touchLock.gameObject.activeSelf; } }
        #endregion
        //---------------------------------------------------------------

        public enum EVENT { Record, Info, Start, Sort, Difficult, RewardInfo, Challenge };

        //---------------------------------------------------------------
        #region - 초기화 -
        public override void Hide()
        {
            // groupObject, recordBase, toggle and league are optional and null-checked; infoView,
            // btnStart, slotView, shadow, btnBack and every difficultView entry are used directly
            // and must be assigned.
            base.Hide();
            if (groupObject != null)
            {
                groupObject.SetActive(false);
            }
            if(recordBase != null && recordBase.gameObject != null)
            {
                recordBase.gameObject.SetActive(false);
            }
            infoView.gameObject.SetActive(false);
            btnStart.gameObject.SetActive(false);
            slotView.Hide();
            shadow.gameObject.SetActive(false);
            if (toggle != null)
            {
                toggle.gameObject.SetActive(false);
            }
            btnBack.gameObject.SetActive(false);
            if (league != null)
            {
                league.SetActive(false);
            }
            for (int i = 0; i < difficultView.Count; ++i)
            {
                difficultView[i].gameObject.SetActive(false);
            }
        }

        public override void Show()
        {
            // Reverses Hide step for step with the same optional references, so a widget added to
            // one must also be added to the other.
            base.Show();
            if (groupObject != null)
            {
                groupObject.SetActive(true);
            }
            if(recordBase != null && recordBase.gameObject != null)
            {
                recordBase.gameObject.SetActive(true);
            }
            infoView.gameObject.SetActive(true);
            btnStart.gameObject.SetActive(true);
            slotView.Show();
            shadow.gameObject.SetActive(true);
            if (toggle != null)
            {
                toggle.gameObject.SetActive(true);
            }
            btnBack.gameObject.SetActive(true);
            if (league != null)
            {
                league.SetActive(true);
            }
            for (int i = 0; i < difficultView.Count; ++i)
            {
                difficultView[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// False until the first RefreshDifficult finishes; OnValueChanged ignores toggle changes
        /// while it is false.
        /// </summary>
        bool isInit = false;
        /// <summary>
        /// Only the entry whose position equals index gets true, e.g. index 1 over three entries
        /// gives false, true, false, and an index outside the list leaves all of them false. Null
        /// entries are skipped. isInit is set after the loop, so any toggle callbacks raised during
        /// the first refresh are not forwarded, while those raised in later refreshes are.
        /// </summary>
        public void RefreshDifficult(int index, bool isMission = false)
        {
            for (int i = 0; i < difficultView.Count; ++i)
            {
                if (difficultView[i] != null)
                {
                    difficultView[i].Refresh(i == index, isMission);
                }
            }
            isInit = true;
        }

        public void ShowTouchLock()
        {
            // IsTouchLockActive reads only this overlay, so it stays in step with the global lock
            // only while these two methods change both.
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
        public void OnRecord()
        {
            DoEvent<EVENT>(EVENT.Record, null);
        }

        public void OnInfo()
        {
            DoEvent<EVENT>(EVENT.Info, null);
        }

        public void OnStart()
        {
            DoEvent<EVENT>(EVENT.Start, null);
        }

        public void OnSort(bool isOn)
        {
            // The toggle state travels as the event payload; OnChallenge does the same.
            DoEvent<EVENT>(EVENT.Sort, isOn);
        }

        public void OnChallenge(bool isOn)
        {
            DoEvent<EVENT>(EVENT.Challenge, isOn);
        }

        public void OnValueChanged(Toggle go)
        {
            // Fires only for a toggle being turned on, never for one being turned off, and nothing
            // is forwarded before isInit is set.
            if (go.isOn && isInit)
            {
                DoEvent<EVENT>(EVENT.Difficult, go.gameObject);
            }
        }

        public void OnOpenRewardInfo()
        {
            DoEvent<EVENT>(EVENT.RewardInfo, null);
        }

        public void OnBack(GameObject go)
        {
            // Goes out as the shared SYSTEM_EVENT.Back rather than this view's EVENT, with the
            // clicked object as payload.
            DoEvent<SYSTEM_EVENT>(SYSTEM_EVENT.Back, go);
        }
        #endregion
        //---------------------------------------------------------------

        [SerializeField] public GameObject groupObject;
        [SerializeField] public Image playCostIcon;
        [SerializeField] public SpritesComponent playCostSprites;
        [SerializeField] public Text playCostText;
        [SerializeField] public Emblem emblem;
        [SerializeField] public Text groupName;
        [SerializeField] public Button btnChallenge;
        [SerializeField] public Image[] challengeIcons;
    }
}
