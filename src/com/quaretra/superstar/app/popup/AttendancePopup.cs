/*
 * Runs a monthly attendance popup with a gauge of consecutive-attendance milestones above a
 * 42-slot calendar of 6 rows by 7 days. OnBuild records when the popup opened, rebuilds both
 * sections from the attendance controls and shows the popup. Tapping a day either claims today's
 * reward through a server check or opens a reward detail popup. Update animates the gauge and
 * polls the two static refresh flags to redraw the popup after a claim. Params.lastOpenTime is
 * shared state: the day and month guards compare it with TimeControl.CurrentTime before any claim
 * or close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents.model;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup {
  /// <summary>
  /// The popup hides itself while a notice or reward popup is up, and each such popup's result
  /// callback calls Show again.
  /// </summary>
  public class AttendancePopup : Popup {
    /// <summary>
    /// Sizes of the milestone row and the calendar grid. The 42 slots are 6 rows of 7 days, and the
    /// loops below use the same literals, so the inspector arrays need at least 5 milestone objects
    /// and 42 calendar objects.
    /// </summary>
    private const int maxNumConsecution = 5;
    private const int maxNumDaily = 42;
    private const int daysPerWeek = 7;
    private const int maxNumRow = 6;
    public UILabel ConsTitle;
    public UIFilledSprite ConsGauge;
    public UILabel CalendarMonth;
    public UILabel CalendarMonthText;
    public UILabel CalendarMsgReceipt;
    public Transform CalendarColLineContainer;
    public Transform[] CalendarRowLines;
    public UICache FocusBox;
    public Animation FocusEffect;
    public UICache ReceiveEffectBox;
    public Animation ReceiveEffect;
    public ConsecutionObject[] ConsecutionObjects;
    public CalendarObject[] CalendarObjects;
    /// <summary>
    /// Milestone tracking filled by CheckLastConsecutiveDay. The two values differ only when a
    /// milestone equals the current consecutive count, and GetMaskStateOnCalendar reads that as a
    /// change in the streak.
    /// </summary>
    private int lastConsecutiveDay;
    private int prevConsecutiveDay;
    /// <summary>
    /// Gauge growth in fill fraction per second, applied by Update until destFillAmount is reached.
    /// </summary>
    public float fillSpeed = 0.2f;
    /// <summary>
    /// Target fill fraction set by FillConsecutiveGauge, in the range 0 to 1.
    /// </summary>
    private float destFillAmount;
    /// <summary>
    /// Local x endpoints of the milestone track. The 802.25 span between them is split evenly by
    /// LastConsecutiveCount, and the last milestone is pinned to posConsMax.
    /// </summary>
    private readonly Vector3 posConsMin = new Vector3(-434.25f, 0.0f, 0.0f);
    private readonly Vector3 posConsMax = new Vector3(368f, 0.0f, 0.0f);
    /// <summary>
    /// Only y is read here: it is the 97-unit row height removed from the layout for each week
    /// below six.
    /// </summary>
    private readonly Vector3 gapDaysCalendar = new Vector3(124f, 97f, 0.0f);
    private readonly Vector3 posStartCalendar = new Vector3((float) -373, 0.0f, 0.0f);
    private readonly Vector3 posBtnOK = new Vector3(0.0f, -818f, -50f);
    private readonly Vector3 posCalendarMsgReceipt = new Vector3(435f, -567f, -500f);
    /// <summary>
    /// Full-size layout values for a six-week month. InitScaleCalendarLine and InitButtonOkPosition
    /// shrink or shift them by row height.
    /// </summary>
    private readonly Vector3 scaleCalendarEdge = new Vector3(1f, 583.5f, 1f);
    private readonly Vector3 scaleBgDefault = new Vector3(1098f, 1225f, 1f);
    /// <summary>
    /// True only during the first build, so no day is masked ChangedCons when the popup opens.
    /// </summary>
    private bool firstResetOnOpen = true;
    private static float bottomPadding = 25f;

    /// <summary>
    /// Birthday value used for calendar slots whose attendance data has none.
    /// </summary>
    public static short DefaultBirthDay {
      get {
        return -1;
      }
    }

    /// <summary>
    /// Polled by Update. While true, the calendar is redrawn once ReceiveEffect has finished
    /// playing.
    /// </summary>
    public static bool NeedToRefreshCalendar { get; set; }

    /// <summary>
    /// Polled by Update. While true, the consecutive reward flow runs, and RefreshConsection(true)
    /// clears the flag so the flow runs once.
    /// </summary>
    public static bool NeedToRefreshConsecutive { get; set; }

    /// <summary>
    /// Opening sequence. It stamps the open time in both AttendanceSystemControl and the params
    /// buffer, rebuilds the milestones and then the calendar, and only then shows the popup.
    /// </summary>
    protected override void OnBuild() {
      com.quaretra.superstar.app.control.contents.AttendanceSystemControl.LastOpenTime = com.quaretra.superstar.app.control.TimeControl.CurrentTime;
      com.quaretra.superstar.app.control.contents.AttendanceSystemControl.OpenedToday = true;
      Params paramBuffer = (Params) this.ParamBuffer;
      paramBuffer.lastOpenTime = com.quaretra.superstar.app.control.contents.AttendanceSystemControl.LastOpenTime;
      // Starts false. GetMaskStateOnCalendar sets it true during ResetCalendar if today's reward
      // is already taken.
      paramBuffer.todayAttendance = false;
      this.firstResetOnOpen = true;
      this.DraggableAreaBottomPadding = AttendancePopup.bottomPadding;
      this.ResetConsecution();
      this.ResetCalendar();
      // Cleared after the first resets, so later refreshes can report ChangedCons.
      this.firstResetOnOpen = false;
      LoadingIndicator.Complete();
      this.Show();
    }

    /// <summary>
    /// Rebuilds every milestone object from AttendanceConsecutiveControl.DisplayList. Each object
    /// gets its day label, its checked state, its item and its position on the track, and then the
    /// gauge jumps straight to its target.
    /// </summary>
    private void ResetConsecution() {
      this.ConsTitle.text = LocaleControl.GetString(31012002);
      // ConsecutionObjects must be at least as long as DisplayList. Each object is initialized
      // before the null check, so a null entry leaves an initialized but unfilled object.
      for (int index = 0; index < com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.DisplayList.Count; ++index) {
        this.ConsecutionObjects[index].Initialize();
        com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.Data data = com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.DisplayList[index];
        if (data != null) {
          ConsecutionObject.Params paramsObject = new ConsecutionObject.Params();
          paramsObject.labelDay = data.Consecutive.ToString();
          paramsObject.state = this.GetStateOnConsecution(data);
          paramsObject.item = data.Item;
          paramsObject.localPos = this.GetPosOnConsecution(index, data);
          this.ConsecutionObjects[index].Reset(paramsObject);
          this.CheckLastConsecutiveDay(data);
        }
      }
      // No animation on a full reset: fillAmount is set directly to the target.
      this.FillConsecutiveGauge(false);
    }

    /// <summary>
    /// Lighter update used after a claim. It recomputes milestone tracking and lets Update animate
    /// the gauge toward its new target. Only with refreshState does it rewrite each object's
    /// checked state and clear NeedToRefreshConsecutive.
    /// </summary>
    private void RefreshConsection(bool refreshState) {
      for (int index = 0; index < com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.DisplayList.Count; ++index) {
        com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.Data data = com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.DisplayList[index];
        if (data != null) {
          if (refreshState) {
            ConsecutionObject.Params paramsObject = new ConsecutionObject.Params();
            paramsObject.state = this.GetStateOnConsecution(data);
            this.ConsecutionObjects[index].Refresh(paramsObject);
          }
          this.CheckLastConsecutiveDay(data);
        }
      }
      this.FillConsecutiveGauge(true);
      // Update calls this with false before redrawing the calendar, and that call must not consume
      // the consecutive flag.
      if (!refreshState)
        return;
      AttendancePopup.NeedToRefreshConsecutive = false;
    }

    /// <summary>
    /// Full calendar rebuild for the month of TimeControl.CurrentTime. It hides both effects, shows
    /// the row lines for the month's week count, fills all 42 slots and then resizes the frame and
    /// moves the OK button.
    /// </summary>
    private void ResetCalendar() {
      AttendancePopup.NeedToRefreshCalendar = false;
      Params paramBuffer = (Params) this.ParamBuffer;
      this.CalendarMonth.text = com.quaretra.superstar.app.control.TimeControl.CurrentTime.Month.ToString();
      this.CalendarMonthText.text = com.quaretra.superstar.app.control.contents.AttendanceSystemControl.GetMonthText(com.quaretra.superstar.app.control.TimeControl.CurrentTime.Month);
      this.CalendarMsgReceipt.text = LocaleControl.GetString(31013002);
      this.FocusBox.gameObject.SetActive(false);
      this.FocusEffect.Stop();
      this.ReceiveEffectBox.gameObject.SetActive(false);
      this.ReceiveEffect.Stop();
      int num = this.CheckNumWeeks();
      for (int index = 0; index < 7; ++index) {
        if (index <= num)
          this.CalendarRowLines[index].gameObject.SetActive(true);
        else
          this.CalendarRowLines[index].gameObject.SetActive(false);
      }
      // Slots default to Disable and NonePast, which is what padding slots before day 1 and after
      // the last day keep.
      for (int index = 0; index < 42; ++index) {
        this.CalendarObjects[index].Initialize();
        CalendarObject.Params paramsObject = new CalendarObject.Params();
        paramsObject.state = CalendarObject.UnitState.Disable;
        paramsObject.mask = CalendarObject.MaskState.NonePast;
        // Visible slots get their date number and a mask. They get a reward icon only when
        // AttendanceSystemControl has an item for that date.
        if (this.IsVisibleDay(index)) {
          com.quaretra.superstar.app.control.contents.AttendanceSystemControl.AttendanceItem attendanceItem = com.quaretra.superstar.app.control.contents.AttendanceSystemControl.Find(AttendancePopup.CalculateThisDay(index));
          paramsObject.state = CalendarObject.UnitState.VisibleDayHalf;
          paramsObject.labelDay = AttendancePopup.CalculateThisDay(index).ToString();
          paramsObject.mask = this.GetMaskStateOnCalendar(index);
          if (attendanceItem != null) {
            PackageItem packageItem = new PackageItem(new short?((short) attendanceItem.Data.HeaderIconType), new short?(attendanceItem.Data.HeaderIcon), new int?(attendanceItem.Data.HeaderQuantity));
            paramsObject.item = packageItem;
            // A missing birthday falls back to DefaultBirthDay, which is -1.
            paramsObject.birthDay = attendanceItem.Data.Birthday ?? AttendancePopup.DefaultBirthDay;
          }
          // The focus box is moved onto today's slot only while today's reward is unclaimed.
          if (paramsObject.mask == CalendarObject.MaskState.FocusToday) {
            this.FocusBox.transform.localPosition = this.CalendarObjects[index].transform.localPosition;
            this.FocusBox.gameObject.SetActive(true);
            this.FocusEffect.Play();
          }
        }
        // Every slot is reset, visible or not, so slots left over from a previous month are
        // cleared.
        this.CalendarObjects[index].Reset(paramsObject, -1);
      }
      // Both layout steps depend on CheckNumWeeks, so they run after the grid is filled.
      this.InitScaleCalendarLine();
      this.InitButtonOkPosition();
    }

    /// <summary>
    /// Updates only the masks of visible days, leaving labels and items as they were. It toggles
    /// the focus box without moving it.
    /// </summary>
    public void RefreshCalendar() {
      AttendancePopup.NeedToRefreshCalendar = false;
      for (int index = 0; index < 42; ++index) {
        CalendarObject.Params paramsObject = new CalendarObject.Params();
        // IsVisibleSlot limits the loop to rows inside the month's week count, and IsVisibleDay
        // limits it to real dates.
        if (this.IsVisibleSlot(index) && this.IsVisibleDay(index)) {
          paramsObject.mask = this.GetMaskStateOnCalendar(index);
          this.CalendarObjects[index].Refresh(paramsObject, -1);
          // Slots run in date order, so today's slot is handled after every past day and its case
          // decides the box: unclaimed today shows it, and claimed today hides it. Future days
          // leave it untouched.
          switch (paramsObject.mask) {
            case CalendarObject.MaskState.FocusToday:
              this.FocusBox.gameObject.SetActive(true);
              this.FocusEffect.Play();
              break;
            case CalendarObject.MaskState.CheckDaily:
            case CalendarObject.MaskState.ChangedCons:
              this.FocusBox.gameObject.SetActive(false);
              this.FocusEffect.Stop();
              break;
          }
        }
      }
    }

    /// <summary>
    /// Tap handler for a calendar slot's receive button. It reacts only if no day or month change
    /// notice had to open first.
    /// </summary>
    private void OnReceiveDaily(GameObject go) {
      SoundFx.Play(AssetControl.SOUND_SELECT);
      // Each guard opens its own notice and returns true, which ends the tap here.
      if (this.NoticeDayChanged() || this.NoticeMonthChanged())
        return;
      Params paramBuffer = (Params) this.ParamBuffer;
      // The slot index comes from the name of the button's parent object, so each calendar slot
      // object must be named by its grid index.
      int index = int.Parse(go.transform.parent.name);
      int day = AttendancePopup.CalculateThisDay(index);
      com.quaretra.superstar.app.control.contents.AttendanceSystemControl.AttendanceItem attendanceItem = com.quaretra.superstar.app.control.contents.AttendanceSystemControl.Find(day);
      // After the day guard, lastOpenTime.Day equals today, so this branch handles a tap on today.
      if (day == paramBuffer.lastOpenTime.Day) {
        // Rewards with header icon type 0, CARD or CARD_PACK are claimed at once. Other types
        // first open the reward popup, and closing it claims the reward.
        if ((int) attendanceItem.Data.HeaderIconType == 0 || attendanceItem.Data.HeaderIconType == com.quaretra.superstar.client.model.type.IconType.CARD || attendanceItem.Data.HeaderIconType == com.quaretra.superstar.client.model.type.IconType.CARD_PACK) {
          this.TakeAttendanceReward(index);
        } else {
          this.PopAttendanceAddon(index, AttendanceRewardPopup.POPTYPE.RepleNoItem, (Popup.OnResultCallback) ((pop, btn) => this.TakeAttendanceReward(index)));
        }
      }
      else {
        // Past or future days only show details. A missing item is logged and ignored.
        if (attendanceItem == null) {
          Debug.LogError((object) string.Format("ATTENDANCE_POPUP : can not open this Popup_AttendanceAddon, index ( {0} ), day ( {1} )", (object) index, (object) day));
          return;
        }
        // Card-type rewards have no detail popup for days other than today.
        if ((int) attendanceItem.Data.HeaderIconType == 0 || attendanceItem.Data.HeaderIconType == com.quaretra.superstar.client.model.type.IconType.CARD || attendanceItem.Data.HeaderIconType == com.quaretra.superstar.client.model.type.IconType.CARD_PACK)
          return;
        this.PopAttendanceAddon(index, AttendanceRewardPopup.POPTYPE.RepleNoItem, (Popup.OnResultCallback) ((pop, btn) => this.Show()));
      }
    }

    /// <summary>
    /// Enables or disables both the receive button and its color component on every calendar slot.
    /// </summary>
    public void SetCalendarTouchState(bool flag) {
      for (int index = 0; index < this.CalendarObjects.Length; ++index) {
        this.CalendarObjects[index].ButtonReceive.enabled = flag;
        this.CalendarObjects[index].ButtonReceiveColor.enabled = flag;
      }
    }

    /// <summary>
    /// Starts the claim effect on one slot. It locks the OK button and all slot taps, which are
    /// unlocked in Update or in the consecutive reward flow once the redraw has run.
    /// </summary>
    public void PlayReceiveAnimation(int index) {
      this.Show();
      this.BtnOkEnable = false;
      this.SetCalendarTouchState(false);
      if (this.FocusEffect.isPlaying)
        this.FocusEffect.Stop();
      // The receive effect is placed on the slot's local position. Update waits for it to stop
      // before redrawing the calendar.
      this.ReceiveEffectBox.transform.localPosition = this.CalendarObjects[index].transform.localPosition;
      this.ReceiveEffectBox.gameObject.SetActive(true);
      this.ReceiveEffect.ForcePlay(false);
      this.CalendarObjects[index].PlayCheckEffect();
    }

    /// <summary>
    /// Runs each frame in this order: the gauge animation, then the consecutive reward flow, then
    /// the calendar redraw.
    /// </summary>
    public void Update() {
      // A target below the current fill snaps at once, because only an increase is animated.
      if ((double) this.ConsGauge.fillAmount != (double) this.destFillAmount) {
        // For example, with fillSpeed 0.2 at 60 frames per second the gauge grows by about 0.0033
        // per frame. The frame after it passes the target, the else branch snaps it back onto the
        // target.
        if ((double) this.ConsGauge.fillAmount < (double) this.destFillAmount)
          this.ConsGauge.fillAmount += this.fillSpeed * Time.deltaTime;
        else
          this.ConsGauge.fillAmount = this.destFillAmount;
        // Converts the fill fraction back to the gauge tip's local x. Every milestone still in
        // state Normal at or left of the tip gets its check effect, on each frame while the gauge
        // is moving.
        float num = this.posConsMin.x + this.ConsGauge.fillAmount * this.ConsGauge.transform.localScale.x;
        for (int index = 0; index < 5; ++index) {
          if (this.ConsecutionObjects[index].UnitState == ConsecutionObject.UNIT_STATE.Normal && (double) this.ConsecutionObjects[index].transform.localPosition.x <= (double) num)
            this.ConsecutionObjects[index].PlayCheckEffect();
        }
      }
      // Consecutive reward flow: refresh the milestone states, show the consecutive rewards
      // through ProvideControl, then the ContinuingReceived reward popup. Closing that popup is
      // the point where the OK button and slot taps come back.
      if (AttendancePopup.NeedToRefreshConsecutive) {
        this.Hide();
        this.RefreshConsection(true);
        com.quaretra.superstar.app.control.contents.ProvideControl.Clear();
        com.quaretra.superstar.app.control.contents.ProvideControl.AddRewards(com.quaretra.superstar.app.control.contents.AttendanceSystemControl.GetConsecutiveRewardList(), string.Empty);
        string icon = LocaleControl.GetString(31011001);
        string title = LocaleControl.GetString(31012001);
        string btnOkText = LocaleControl.GetString(31014001);
        com.quaretra.superstar.app.control.contents.ProvideControl.AddParams(new com.quaretra.superstar.app.control.contents.ProvideControl.Params(com.quaretra.superstar.app.control.contents.ProvideControl.TYPE.All, icon, title, btnOkText, new Color32?(), (string) null));
        com.quaretra.superstar.app.control.contents.ProvideControl.Open((System.Action) (() => this.PopAttendanceAddon(0, AttendanceRewardPopup.POPTYPE.ContinuingReceived, (Popup.OnResultCallback) ((pop, btn) => {
          this.BtnOkEnable = true;
          this.SetCalendarTouchState(true);
          this.Show();
        }))), string.Empty);
      }
      // The calendar redraw waits while the receive animation is still playing.
      if (!AttendancePopup.NeedToRefreshCalendar || this.ReceiveEffect.isPlaying)
        return;
      // With no consecutive rewards pending, nothing else will unlock the popup, so it is unlocked
      // here. Otherwise the consecutive flow unlocks it later.
      if (com.quaretra.superstar.app.control.contents.AttendanceSystemControl.GetConsecutiveRewardList().Count == 0) {
        this.BtnOkEnable = true;
        this.SetCalendarTouchState(true);
      }
      // Milestone tracking must be updated before RefreshCalendar, because GetMaskStateOnCalendar
      // compares lastConsecutiveDay and prevConsecutiveDay to pick ChangedCons.
      this.RefreshConsection(false);
      this.RefreshCalendar();
    }

    /// <summary>
    /// Returns false to stop the click while OK is locked, or when this popup is focused and one of
    /// the notices opens.
    /// </summary>
    protected override bool OnClickOverride(GameObject go) {
      if (!this.BtnOkEnable)
        return false;
      // The day check returns false whenever the month differs, so a month change is caught by the
      // second check. Short-circuiting means at most one notice opens.
      if (Popup.Focused == this && (this.NoticeDayChanged() || this.NoticeMonthChanged()))
        return false;
      if (Popup.Focused == this && this.NoticeDoNotAttend())
        return false;
      return true;
    }

    public override void OnBack() {
      // Back is ignored while OK is locked. It is also ignored when this popup is focused and
      // today's reward has not been taken, in which case NoticeDoNotAttend opens its notice.
      if (!this.BtnOkEnable || Popup.Focused == this && this.NoticeDoNotAttend())
        return;
      this.Close();
    }

    /// <summary>
    /// Hides this popup and opens Popup_AttendanceReward with a slot index, a popup type and a
    /// reference back to this popup. The callback decides what happens when that popup closes.
    /// </summary>
    private void PopAttendanceAddon(int index, AttendanceRewardPopup.POPTYPE popType, Popup.OnResultCallback onResultCallback) {
      this.Hide();
      AttendanceRewardPopup.Params @params = new AttendanceRewardPopup.Params();
      @params.icon = LocaleControl.GetString(31011001);
      @params.title = LocaleControl.GetString(31012001);
      @params.btnOkText = LocaleControl.GetString(31014001);
      @params.index = index;
      @params.popType = popType;
      @params.attendancePopup = this;
      Popup.Open("Popup_AttendanceReward", (Popup.Params) @params, onResultCallback);
    }

    /// <summary>
    /// Hides the popup behind the loading indicator and asks
    /// AttendanceSystemControl.CheckAttendance to claim today's reward. The reward list it returns
    /// drives the ProvideControl display.
    /// </summary>
    private void TakeAttendanceReward(int index) {
      this.Hide();
      LoadingIndicator.Active();
      com.quaretra.superstar.app.control.contents.AttendanceSystemControl.CheckAttendance((System.Action<com.quaretra.superstar.app.control.contents.AttendanceSystemControl.CHECK_ATTENDANCE_RESULT, List<com.quaretra.superstar.app.control.contents.ProvideControl.Data>>) ((result, list) => {
        LoadingIndicator.Complete();
        switch (result) {
          case com.quaretra.superstar.app.control.contents.AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.Ok:
            // Locked until Update finishes the redraw after the claim.
            this.BtnOkEnable = false;
            this.SetCalendarTouchState(false);
            com.quaretra.superstar.app.control.contents.ProvideControl.Clear();
            com.quaretra.superstar.app.control.contents.ProvideControl.AddRewards(list, string.Empty);
            string icon = LocaleControl.GetString(31011001);
            string title = LocaleControl.GetString(31012001);
            string btnOkText = LocaleControl.GetString(31014001);
            com.quaretra.superstar.app.control.contents.ProvideControl.AddParams(new com.quaretra.superstar.app.control.contents.ProvideControl.Params(com.quaretra.superstar.app.control.contents.ProvideControl.TYPE.All, icon, title, btnOkText, new Color32?(), (string) null));
            // After the rewards are shown, the Received reward popup for the same slot follows,
            // and closing it shows this popup again.
            com.quaretra.superstar.app.control.contents.ProvideControl.Open((System.Action) (() => this.PopAttendanceAddon(index, AttendanceRewardPopup.POPTYPE.Received, (Popup.OnResultCallback) ((pop, btn) => this.Show()))), string.Empty);
            break;
          default:
            this.DealWithRequestError(result);
            break;
        }
      }));
    }

    /// <summary>
    /// Maps a failed claim or info request to a notice. The two known results get specific messages
    /// and bring this popup back. Any other result opens a generic notice whose button calls
    /// SystemControl.Reset.
    /// </summary>
    public void DealWithRequestError(com.quaretra.superstar.app.control.contents.AttendanceSystemControl.CHECK_ATTENDANCE_RESULT result) {
      switch (result) {
        case com.quaretra.superstar.app.control.contents.AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.NotEnoughDiamond:
          this.NoticeErrorResult(31033011, 31034002, (System.Action) null);
          break;
        case com.quaretra.superstar.app.control.contents.AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.AlreadyTakeReward:
          this.NoticeErrorResult(31033012, 31034002, (System.Action) null);
          break;
        default:
          Popup.Params @params = new Popup.Params();
          @params.icon = LocaleControl.GetString(31051001);
          @params.title = LocaleControl.GetString(31052001);
          @params.message = LocaleControl.GetString(31053001);
          @params.btnOkText = LocaleControl.GetString(31054001);
          Popup.Open("Popup_Notice_1Btn", (Popup.Params) @params, (Popup.OnResultCallback) ((pop, btn) => com.quaretra.superstar.app.control.SystemControl.Reset()));
          break;
      }
    }

    /// <summary>
    /// Opens a one-button notice with this popup's icon and title. On close it runs the optional
    /// callback and then shows this popup again.
    /// </summary>
    private void NoticeErrorResult(int messageIndex, int btnIndex, System.Action callback = null) {
      Popup.Params @params = new Popup.Params();
      @params.icon = LocaleControl.GetString(31011001);
      @params.title = LocaleControl.GetString(31012001);
      @params.message = LocaleControl.GetString(messageIndex);
      @params.btnOkText = LocaleControl.GetString(btnIndex);
      Popup.Open("Popup_Notice_1Btn", (Popup.Params) @params, (Popup.OnResultCallback) ((pop, btn) => {
        if (callback != null)
          callback();
        this.Show();
      }));
    }

    /// <summary>
    /// Returns true, after opening a notice, when the calendar month is no longer the current
    /// month. Only an OK press reloads the attendance data from the server and rebuilds the popup
    /// for the new month.
    /// </summary>
    private bool NoticeMonthChanged() {
      // Only the month number is compared.
      if (((Params) this.ParamBuffer).lastOpenTime.Month == com.quaretra.superstar.app.control.TimeControl.CurrentTime.Month)
        return false;
      this.Hide();
      Popup.Params @params = new Popup.Params();
      @params.icon = this.IconName;
      @params.title = this.TitleText;
      @params.message = LocaleControl.GetString(31033001);
      @params.btnOkText = LocaleControl.GetString(31034001);
      Popup.Open("Popup_Notice_1Btn", (Popup.Params) @params, (Popup.OnResultCallback) ((pop, btn) => {
        // Any other button leaves the popup hidden with no reload.
        if (!btn.isOk)
          return;
        LoadingIndicator.Active();
        // The local attendance controls are refreshed before the server request, so the rebuild in
        // the callback reads fresh lists.
        com.quaretra.superstar.app.control.contents.AttendanceControl.Refresh();
        com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.Refresh();
        // On success the params are restamped with the current time before the rebuild, so the
        // guards pass on the next tap.
        com.quaretra.superstar.app.control.contents.AttendanceSystemControl.GetAttendanceInfo((System.Action<com.quaretra.superstar.app.control.contents.AttendanceSystemControl.CHECK_ATTENDANCE_RESULT, List<com.quaretra.superstar.app.control.contents.ProvideControl.Data>>) ((result, list) => {
          LoadingIndicator.Complete();
          switch (result) {
            case com.quaretra.superstar.app.control.contents.AttendanceSystemControl.CHECK_ATTENDANCE_RESULT.Ok:
              Params paramBuffer = (Params) this.ParamBuffer;
              paramBuffer.lastOpenTime = com.quaretra.superstar.app.control.TimeControl.CurrentTime;
              paramBuffer.todayAttendance = false;
              this.ResetConsecution();
              this.ResetCalendar();
              this.Show();
              DraggablePanel.ResetPosition();
              break;
            default:
              this.DealWithRequestError(result);
              break;
          }
        }));
      }));
      // Returns true right after the notice opens, whichever button is pressed later, so the
      // caller stops its action at once.
      return true;
    }

    /// <summary>
    /// Returns true, after opening a notice, when the date changed within the same month. OK
    /// restamps the params and redraws the calendar from local data only, with no server request.
    /// </summary>
    private bool NoticeDayChanged() {
      Params param = (Params) this.ParamBuffer;
      // A change of month returns false here and is left to NoticeMonthChanged.
      if (param.lastOpenTime.Month != com.quaretra.superstar.app.control.TimeControl.CurrentTime.Month || param.lastOpenTime.Day == com.quaretra.superstar.app.control.TimeControl.CurrentTime.Day)
        return false;
      this.Hide();
      Popup.Params @params = new Popup.Params();
      @params.icon = this.IconName;
      @params.title = this.TitleText;
      @params.message = LocaleControl.GetString(31033002);
      @params.btnOkText = LocaleControl.GetString(31034001);
      Popup.Open("Popup_Notice_1Btn", (Popup.Params) @params, (Popup.OnResultCallback) ((pop, btn) => {
        if (!btn.isOk)
          return;
        LoadingIndicator.Active();
        // param is the same buffer object captured before the notice, so this updates the popup's
        // own params.
        param.lastOpenTime = com.quaretra.superstar.app.control.TimeControl.CurrentTime;
        param.todayAttendance = false;
        // The reset moves the focus box to the new day, and the refresh then reapplies masks and
        // focus through the refresh path.
        this.ResetCalendar();
        this.RefreshCalendar();
        LoadingIndicator.Complete();
        this.Show();
      }));
      return true;
    }

    /// <summary>
    /// Returns true and opens a notice when today's reward has not been taken. Closing is blocked,
    /// and the popup reappears when the notice closes.
    /// </summary>
    private bool NoticeDoNotAttend() {
      if (((Params) this.ParamBuffer).todayAttendance)
        return false;
      this.Hide();
      Popup.Params @params = new Popup.Params();
      @params.icon = this.IconName;
      @params.title = this.TitleText;
      @params.message = LocaleControl.GetString(31033003);
      @params.btnOkText = LocaleControl.GetString(31034001);
      Popup.Open("Popup_Notice_1Btn", (Popup.Params) @params, (Popup.OnResultCallback) ((pop, btn) => this.Show()));
      return true;
    }

    /// <summary>
    /// A milestone counts as Checked once the current consecutive count reaches its day count. For
    /// example, a count of 7 checks the 7-day milestone.
    /// </summary>
    private ConsecutionObject.UNIT_STATE GetStateOnConsecution(com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.Data data) {
      if (com.quaretra.superstar.app.control.contents.AttendanceSystemControl.ConsecutiveCount >= data.Consecutive)
        return ConsecutionObject.UNIT_STATE.Checked;
      return ConsecutionObject.UNIT_STATE.Normal;
    }

    /// <summary>
    /// Spaces milestones along the track in proportion to their day count. For example, with
    /// LastConsecutiveCount 28 the step is 802.25 / 28, so a 7-day milestone sits at -434.25 +
    /// 200.5625 = -233.6875.
    /// </summary>
    private Vector3 GetPosOnConsecution(int index, com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.Data data) {
      float num = (this.posConsMax.x - this.posConsMin.x) / (float) com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.LastConsecutiveCount;
      // The last displayed milestone is pinned to the end of the track whatever its day count.
      if (index == com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.DisplayList.Count - 1)
        return this.posConsMax;
      return new Vector3(this.posConsMin.x + num * (float) data.Consecutive, this.posConsMin.y, this.posConsMin.z);
    }

    /// <summary>
    /// Picks a visible day's overlay. Taken days are CheckDaily, or ChangedCons after a streak
    /// change outside the first build. Untaken days are FocusToday, NoneFuture or NonePast relative
    /// to today's date.
    /// </summary>
    private CalendarObject.MaskState GetMaskStateOnCalendar(int index) {
      int num = AttendancePopup.CalculateThisDay(index);
      // DisplayList is indexed by date minus one, so index must be a visible day.
      if (com.quaretra.superstar.app.control.contents.AttendanceSystemControl.DisplayList[num - 1].IsTakeReward) {
        if (num == com.quaretra.superstar.app.control.TimeControl.CurrentTime.Day) {
          ((Params) this.ParamBuffer).todayAttendance = true;
          com.quaretra.superstar.app.control.contents.AttendanceSystemControl.AttendedToday = true;
        }
        // ChangedCons is possible only after a refresh in which a milestone equals the consecutive
        // count.
        if (this.prevConsecutiveDay != this.lastConsecutiveDay && !this.firstResetOnOpen)
          return CalendarObject.MaskState.ChangedCons;
        return CalendarObject.MaskState.CheckDaily;
      }
      if (num == com.quaretra.superstar.app.control.TimeControl.CurrentTime.Day)
        return CalendarObject.MaskState.FocusToday;
      if (num > com.quaretra.superstar.app.control.TimeControl.CurrentTime.Day)
        return CalendarObject.MaskState.NoneFuture;
      return CalendarObject.MaskState.NonePast;
    }

    /// <summary>
    /// Run for each milestone in list order. A milestone below the streak sets both fields. A
    /// milestone equal to the streak sets only lastConsecutiveDay, so the two then differ. Higher
    /// milestones change nothing.
    /// </summary>
    private void CheckLastConsecutiveDay(com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.Data data) {
      if (data.Consecutive < com.quaretra.superstar.app.control.contents.AttendanceSystemControl.ConsecutiveCount) {
        this.lastConsecutiveDay = data.Consecutive;
        this.prevConsecutiveDay = this.lastConsecutiveDay;
      }
      else {
        if (data.Consecutive != com.quaretra.superstar.app.control.contents.AttendanceSystemControl.ConsecutiveCount)
          return;
        this.lastConsecutiveDay = data.Consecutive;
      }
    }

    /// <summary>
    /// Sets the gauge target from the consecutive count and jumps to it unless smooth is set. With
    /// smooth, fillAmount is left unchanged for Update to animate.
    /// </summary>
    private void FillConsecutiveGauge(bool smooth = false) {
      float num = (this.posConsMax.x - this.posConsMin.x) / (float) com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.LastConsecutiveCount;
      // A streak at or past the last milestone fills the gauge. Otherwise the target is the
      // count's x distance divided by the gauge's x scale. For example, with LastConsecutiveCount
      // 28, count 7 and a scale of 802.25, the target is 0.25.
      if (com.quaretra.superstar.app.control.contents.AttendanceConsecutiveControl.LastConsecutiveCount <= com.quaretra.superstar.app.control.contents.AttendanceSystemControl.ConsecutiveCount)
        this.destFillAmount = 1f;
      else
        this.destFillAmount = (float) ((double) num * (double) com.quaretra.superstar.app.control.contents.AttendanceSystemControl.ConsecutiveCount / (double) this.ConsGauge.transform.localScale.x);
      // fillAmount is kept as it is when smooth is set.
      this.ConsGauge.fillAmount = !smooth ? this.destFillAmount : this.ConsGauge.fillAmount;
    }

    /// <summary>
    /// Converts a grid slot to a date number. For example, if the month starts on Wednesday (3),
    /// slot 3 is day 1 and slot 0 gives -2.
    /// </summary>
    public static int CalculateThisDay(int index) {
      return index - (int) AttendancePopup.CheckFirstDayOfWeek() + 1;
    }

    /// <summary>
    /// Inverse of CalculateThisDay: with a Wednesday start, day 1 maps back to slot 3.
    /// </summary>
    private int CalculateIndexFromDay(int day) {
      return day + ((int) AttendancePopup.CheckFirstDayOfWeek() - 1);
    }

    /// <summary>
    /// True when the slot's row, index / 7, lies within the month's week count.
    /// </summary>
    private bool IsVisibleSlot(int index) {
      return index / 7 < this.CheckNumWeeks();
    }

    /// <summary>
    /// True only for slots from the first weekday up to the last date. For example, a 30-day month
    /// starting on Wednesday has slots 3 to 32 visible.
    /// </summary>
    private bool IsVisibleDay(int index) {
      DayOfWeek day = AttendancePopup.CheckFirstDayOfWeek();
      if (index >= (int) day)
        return index - (int) day < this.CheckDaysOfMonth();
      return false;
    }

    /// <summary>
    /// Number of days in the current month, from the year and month of TimeControl.CurrentTime.
    /// </summary>
    private int CheckDaysOfMonth() {
      DateTime currentTime = com.quaretra.superstar.app.control.TimeControl.CurrentTime;
      return DateTime.DaysInMonth(currentTime.Year, currentTime.Month);
    }

    /// <summary>
    /// Counts the calendar rows the month needs, with weeks starting on Sunday.
    /// </summary>
    private int CheckNumWeeks() {
      DateTime currentTime = com.quaretra.superstar.app.control.TimeControl.CurrentTime;
      int num1 = this.CheckDaysOfMonth();
      // num2 is the date of the first Sunday. For example, a Wednesday start gives 1 + (7 - 3) =
      // 5.
      int num2 = 1 + (7 - (int) currentTime.AddDays((double) (1 - currentTime.Day)).DayOfWeek);
      // A Sunday start gives 8, which wraps to 1.
      if (num2 > 7)
        num2 -= 7;
      // Full weeks after the first Sunday, plus one row when day 1 is a Sunday, or two rows to
      // cover the partial first week. For example, 31 days from Wednesday gives (31 - 5) / 7 + 2 =
      // 5, and 28 days from Sunday gives 27 / 7 + 1 = 4.
      return (num1 - num2) / 7 + (AttendancePopup.CheckFirstDayOfWeek() == DayOfWeek.Sunday ? 1 : 2);
    }

    /// <summary>
    /// Moves back to day 1 of the current month and returns its weekday, with Sunday as 0. That
    /// value is the grid offset of day 1.
    /// </summary>
    public static DayOfWeek CheckFirstDayOfWeek() {
      DateTime currentTime = com.quaretra.superstar.app.control.TimeControl.CurrentTime;
      return currentTime.AddDays((double) (1 - currentTime.Day)).DayOfWeek;
    }

    /// <summary>
    /// Shortens the column lines by one row height per missing week. For example, 5 weeks gives
    /// 583.5 - 97 = 486.5.
    /// </summary>
    private void InitScaleCalendarLine() {
      this.CalendarColLineContainer.localScale = new Vector3(this.scaleCalendarEdge.x, this.scaleCalendarEdge.y - (float) ((6 - this.CheckNumWeeks()) * (int) this.gapDaysCalendar.y), this.scaleCalendarEdge.z);
    }

    /// <summary>
    /// Moves the OK button and the receipt message up, and shrinks the background, by 97 per week
    /// below six. For example, a 4-week month raises the button from -818 to -624 and makes the
    /// background 1031 tall.
    /// </summary>
    private void InitButtonOkPosition() {
      this.BtnOkBase.transform.localPosition = new Vector3(this.posBtnOK.x, this.posBtnOK.y + (float) ((6 - this.CheckNumWeeks()) * (int) this.gapDaysCalendar.y), this.posBtnOK.z);
      this.BtnOkBase.gameObject.SetActive(true);
      this.CalendarMsgReceipt.transform.localPosition = new Vector3(this.posCalendarMsgReceipt.x, this.posCalendarMsgReceipt.y + (float) ((6 - this.CheckNumWeeks()) * (int) this.gapDaysCalendar.y), this.posCalendarMsgReceipt.z);
      this.Bg.transform.localScale = new Vector3(this.scaleBgDefault.x, this.scaleBgDefault.y - (float) ((6 - this.CheckNumWeeks()) * (int) this.gapDaysCalendar.y), this.scaleBgDefault.z);
    }

    /// <summary>
    /// Popup arguments. This popup also uses the buffer as its own state for the open time and
    /// today's claim status.
    /// </summary>
    public class Params : Popup.Params {
      public com.quaretra.superstar.client.model.account.AttendanceInfo attendanceInfo;
      /// <summary>
      /// Time the shown calendar was built for. The day and month guards compare it with the
      /// current time.
      /// </summary>
      public DateTime lastOpenTime;
      /// <summary>
      /// Set true when today's slot is masked as taken. NoticeDoNotAttend reads it before allowing
      /// a close.
      /// </summary>
      internal bool todayAttendance;
    }
  }
}
