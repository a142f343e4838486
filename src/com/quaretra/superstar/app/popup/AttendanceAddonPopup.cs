/*
 * Shows the follow-up popup of an attendance calendar. It fills a message box whose colour and
 * text depend on POPTYPE, and for RepleNoItem it also shows the reward of the chosen day. OnBuild
 * first hides the check mark and reward boxes, then Refresh replays the opening animation and
 * fills the box from the Params the popup was opened with. Rewards come from
 * AttendanceSystemControl.DisplayList: header types that fill one slot use RewardOne, and gift-box
 * and birthday types lay out up to five RewardList slots centred on one point. Closing a Received
 * popup fetches attendance info and lets the owning AttendancePopup animate the day or report the
 * error.
 */
using com.quaretra.superstar.app.view;
using UnityEngine;
using System;
using com.quaretra.superstar.client.constance;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.app.control.contents.model;
using System.Collections.Generic;

namespace com.quaretra.superstar.app.popup
{
    public class AttendanceAddonPopup : Popup
    {
        #region public class Params

        /// <summary>
        /// popType picks the layout. index feeds AttendancePopup.CalculateThisDay and
        /// PlayReceiveAnimation. attendancePopup receives the outcome when a Received popup closes.
        /// </summary>
        public class Params : Popup.Params
        {
            public POPTYPE popType;
            public int index;
            public AttendancePopup attendancePopup;
        }

        #endregion

        /// <summary>
        /// Received shows the completion colour and check mark. RepleNoItem shows the default
        /// colour and the day's reward. RepleOnItem shows only the default colour and a message.
        /// </summary>
        public enum POPTYPE
        {
            Received,
            RepleNoItem,
            RepleOnItem,
        }

        [SerializeField]
        public UnityEngine.Animation OpeningAnimation;
        [SerializeField]
        public UISprite MsgBoxBG;
        [SerializeField]
        public UILabel MsgBoxLabel;
        [SerializeField]
        public UISprite MsgBoxCheck;
        [SerializeField]
        public UIButtonMessage MsgBoxButton; 
        [SerializeField]
        public Transform RewardBox;
        [SerializeField]
        public Transform RewardOneBox;
        [SerializeField]
        public CalendarObject RewardOne;
        [SerializeField]
        public Transform RewardListBox;
        /// <summary>
        /// Loops index slots 0 to 4, so this array needs at least maxNumReward entries.
        /// </summary>
        [SerializeField]
        public CalendarObject[] RewardList;

        private const int maxNumReward = 5;
        private readonly Color bgDefaultColor = new Color32(150, 0, 255, 255);
        private readonly Color bgCompleteColor = new Color32(232, 6, 128, 255);
        private readonly Color bgMsgColor = new Color32(255, 255, 0, 255);
        private readonly Vector3 posListLeftEnd = new Vector3(-44f, 4f, -50f);
        private readonly Vector3 posListRightEnd = new Vector3(364f, 4f, -50f);
        /// <summary>
        /// This is the centre of the reward row; gapListUnit below is the spacing between slot
        /// centres.
        /// </summary>
        private readonly Vector3 posListCenter = new Vector3(160f, 4f, -50f);
        private readonly Vector3 scaleSuperIcon = new Vector3(24f, 24f, 1f);
        private readonly Vector3 scaleDefaultIcon = new Vector3(40f, 32f, 1f);
        private readonly float gapListUnit = 102f;

        protected override void OnBuild()
        {
            base.OnBuild();

            // Initialize must run before Refresh: it hides every optional part, so Refresh turns
            // on only what the POPTYPE needs.
            Initialize();
			
            Refresh();
        }

        private void Initialize()
        {
            // Stopping the animation here lets ForcePlay in Refresh start it from the beginning.
            OpeningAnimation.Stop();

            MsgBoxCheck.gameObject.SetActive(false);

            RewardBox.gameObject.SetActive(false);
            RewardOneBox.gameObject.SetActive(false);
            RewardListBox.gameObject.SetActive(false);
        }

        protected override void OnClose()
        {
            // The popup must be opened with this class's Params; with a plain Popup.Params the
            // cast yields null.
            Params BufferedParam = ParamBuffer as Params;

            switch (BufferedParam.popType)
            {
                case POPTYPE.Received:
                    // Only Received sends this request. Ok plays the receive animation for index
                    // on the owner, and any other result goes to the owner's DealWithRequestError.
                    AttendanceSystemControl.GetAttendanceInfo((AttendanceSystemControl.CHECK_ATTENDANCE_RESULT result, List<ProvideControl.Data> list) =>
                        {
                            switch(result)
                            {
                                case AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.Ok:
                                    BufferedParam.attendancePopup.PlayReceiveAnimation(BufferedParam.index);
                                    break;
                                default:
                                    BufferedParam.attendancePopup.DealWithRequestError(result);
                                    break;
                            }
                        });
                    break;
                default:
                    break;
            }
        }

        private void Refresh()
        {
            Params BufferedParam = ParamBuffer as Params;

            OpeningAnimation.ForcePlay(true);

            switch (BufferedParam.popType)
            {
                case POPTYPE.Received:
                    {
                        MsgBoxLabel.gameObject.SetActive(true);
                        MsgBoxBG.color = bgCompleteColor;
                        MsgBoxLabel.text = LocaleControl.GetString(31023001);
                        MsgBoxCheck.gameObject.SetActive(true);
                    }
                    break;
                case POPTYPE.RepleNoItem:
                    {
                        MsgBoxLabel.gameObject.SetActive(true);
                        MsgBoxBG.color = bgDefaultColor;
                        MsgBoxLabel.text = LocaleControl.GetString(31023003);
                        // The index becomes a day number first; InitializeReward expects that day,
                        // not the raw index.
                        InitializeReward(AttendancePopup.CalculateThisDay(BufferedParam.index));
                    }
                    break;
                case POPTYPE.RepleOnItem:
                    {
                        MsgBoxLabel.gameObject.SetActive(true);
                        MsgBoxBG.color = bgDefaultColor;
                        MsgBoxLabel.text = LocaleControl.GetString(31023002);
                    }
                    break;
            }
        }

        private void InitializeReward(int day)
        {			
            // day is 1-based: day 1 reads DisplayList[0], so day must lie between 1 and the list's
            // count.
            AttendanceSystemControl.AttendanceItem thisDataItem = AttendanceSystemControl.DisplayList[day - 1];

            RewardBox.gameObject.SetActive(true);

            // Header types not listed leave RewardBox shown but empty.
            switch (thisDataItem.Data.HeaderIconType)
            {
                case IconType.NORMAL:
                case IconType.CARD:
                case IconType.CARD_PACK:
                    RewardOneBox.gameObject.SetActive(true);
                    RewardOne.gameObject.SetActive(true);
                    RewardOne.Initialize();
                    // The single reward uses the header's icon type (cast to short), icon and
                    // quantity, and is labelled with the day number.
                    CalendarObject.Params param = new CalendarObject.Params()
                    {
                        labelDay = day.ToString(),
                        state = CalendarObject.UnitState.VisibleDayFull,
                        mask = CalendarObject.MaskState.NoneAddon,
                        item = new PackageItem(
                            (short)thisDataItem.Data.HeaderIconType,
                            thisDataItem.Data.HeaderIcon,
                            thisDataItem.Data.HeaderQuantity),
                        birthDay = AttendancePopup.DefaultBirthDay
                    };

                    RewardOne.Reset(param);
                    break;
                case IconType.GIFT_BOX:
                    {
                        // The message label is hidden so the reward row can take its place.
                        MsgBoxLabel.gameObject.SetActive(false);
                        RewardListBox.gameObject.SetActive(true);

                        int max = thisDataItem.Data.Item.Count;

                        // All five slots are reset, but only the first max become active. Items
                        // beyond the fifth are not shown.
                        for (int n = 0; n < maxNumReward; ++n)
                        {
                            RewardList[n].Initialize();
                            if (n < max)
                            {
                                RewardList[n].gameObject.SetActive(true);
                                CalendarObject.Params listParam = new CalendarObject.Params()
                                {
                                    state = CalendarObject.UnitState.VisibleOnlyRwd,
                                    mask = CalendarObject.MaskState.NoneAddon,
                                    item = new PackageItem(
                                        thisDataItem.Data.Item[n].IconType,
                                        thisDataItem.Data.Item[n].Icon,
                                        thisDataItem.Data.Item[n].Quantity),
                                    birthDay = AttendancePopup.DefaultBirthDay
                                };

                                RewardList[n].Reset(listParam);
                                // Slots are centred on posListCenter.x. With max 3, x is 160 - 102
                                // * 0.5 * 2 = 58, then 160 and 262; with max 1 it is 160.
                                RewardList[n].transform.localPosition = new Vector3(posListCenter.x - gapListUnit * 0.5f * (max - 1) + gapListUnit * n, posListCenter.y, posListCenter.z);
                            }
                        }
                    }
                    break;
                // Birthday rewards use the same row layout as gift boxes.
                case IconType.BIRTH_DAY:
                    {
                        MsgBoxLabel.gameObject.SetActive(false);

                        RewardListBox.gameObject.SetActive(true);

                        int max = thisDataItem.Data.Item.Count;

                        for (int n = 0; n < maxNumReward; ++n)
                        {
                            RewardList[n].Initialize();
                            if (n < max)
                            {
                                RewardList[n].gameObject.SetActive(true);
                                CalendarObject.Params listParam = new CalendarObject.Params()
                                {
                                    state = CalendarObject.UnitState.VisibleOnlyRwd,
                                    mask = CalendarObject.MaskState.NoneAddon,
                                    item = new PackageItem(
                                        thisDataItem.Data.Item[n].IconType,
                                        thisDataItem.Data.Item[n].Icon,
                                        thisDataItem.Data.Item[n].Quantity),
                                    birthDay = AttendancePopup.DefaultBirthDay
                                };

                                RewardList[n].Reset(listParam);
                                RewardList[n].transform.localPosition = new Vector3(posListCenter.x - gapListUnit * 0.5f * (max - 1) + gapListUnit * n, posListCenter.y, posListCenter.z);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The GameObject argument is ignored; this only closes the popup.
        /// </summary>
        void OnReceivedReward(GameObject go)
        {
            Close();
        }

        /// <summary>
        /// Each result maps to a message text id with the same button text. Except uses text id 0,
        /// and results not listed show nothing.
        /// </summary>
        public void DealWithRequestError(AttendanceSystemControl.CHECK_ATTENDANCE_RESULT result)
        {
            switch (result)
            {
                case AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.NotEnoughDiamond:
                    NoticeErrorResult(31033011, 31034002);
                    break;
                case AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.AlreadyTakeReward:
                    NoticeErrorResult(31033012, 31034002);
                    break;
                case AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.Except:
                    NoticeErrorResult(0, 31034002);
                    break;
            }
        }

        /// <summary>
        /// The notice runs the optional callback when its button is pressed and then closes this
        /// popup too.
        /// </summary>
        private void NoticeErrorResult(int messageIndex, int btnIndex, Action callback = null)
        {
            Popup.Params param = new Popup.Params();
            param.icon = LocaleControl.GetString(31011001);
            param.title = LocaleControl.GetString(31012001);
            param.message = LocaleControl.GetString(messageIndex);
            param.btnOkText = LocaleControl.GetString(btnIndex);
            Popup.Open("Popup_Notice_1Btn", param, (Popup pop, Popup.Result btn) =>
                {
                    if (callback != null)
                    {
                        callback();
                    }

                    Close();
                });
        }
    }
}
