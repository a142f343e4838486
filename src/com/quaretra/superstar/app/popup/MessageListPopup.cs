/*
 * Runs the mailbox popup: a recycled, scrolling list of messages from MessageControl.DisplayList,
 * with per-message read, receive and delete actions and a receive-all button. OnBuild copies the
 * text from Params onto the labels and row objects, wires the drag panel's callbacks to UpdateData
 * and UpdateScroll, then calls Refresh. Refresh either re-fetches the list from MessageControl
 * behind the loading indicator or reuses the cached list, and RefreshComplete then updates the
 * empty state, the arrows, the receipt area and the panel's item count. Each action hides this
 * popup, calls MessageControl, opens a follow-up popup and, when that closes, calls Show and
 * Refresh.
 */
namespace com.quaretra.superstar.app.popup
{
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using com.quaretra.superstar.app;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.popup;

public class MessageListPopup : Popup
{
    //----------------------------------------------------------------------------------------------
    public class Params : Popup.Params
    {
        /// <summary>
        /// Placeholder text for the empty list; OnBuild assigns it through EmptyText.
        /// </summary>
        public string emptyText;
        public string notifyText;
        /// <summary>
        /// Caption of the receive-all button; OnBuild sets it before ResetReceiptPosition, whose
        /// layout uses the label's size.
        /// </summary>
        public string receiptText;
        /// <summary>
        /// The days, hours, minutes, seconds and expired strings are not shown directly; OnBuild
        /// hands all five to every MessageObject.Init.
        /// </summary>
        public string daysText;
        public string hoursText;
        public string minutesText;
        public string secondsText;
        public string expiredText;
    }
	//----------------------------------------------------------------------------------------------
    public UICache       Front;
    public UICache ArrowTopBase,    ArrowTopSprite;
	public UICache ArrowBottomBase, ArrowBottomSprite;
	public UILabel Empty;
	public UILabel Notify;
	public UICache ReceiptBase;
    public BoxCollider ReceiptBaseBoxCollider;
	public UICache ReceiptIconBase;
    public UICache ReceiptIcon;
	public UICache ReceiptLabelBase;
    public UILabel ReceiptLabel;
	public UICache       Rear;
    public UIDraggableCircularPanel DragPanel;
        /// <summary>
        /// Pooled row objects; UpdateData reuses them by controlOriginalArrayIndex, so there are
        /// only as many as are on screen at once, not one per message.
        /// </summary>
        public MessageObject[] MessageObjectList;
//----------------------------------------------------------------------------------------------
    public string EmptyText
    { get
      { return (Empty && Empty.gameObject) ? Empty.text : null; }
      // Like the other accessors here, the setter does nothing when the label or its GameObject is
      // missing or destroyed, and the getter returns null or false.
      set
      { if (Empty && Empty.gameObject) Empty.text = value; }
    }

    public bool EmptyVisible
    { get
      { return (Empty && Empty.gameObject) ? Empty.gameObject.activeSelf : false; }
      set
      { if (Empty && Empty.gameObject) Empty.gameObject.SetActive(value); }
    }

    public string NotifyText
    { get
      { return (Notify && Notify.gameObject) ? Notify.text : null; }
      set
      { if (Notify && Notify.gameObject) Notify.text = value; }
    }

    public bool NotifyVisible
    { get
      { return (Notify && Notify.gameObject) ? Notify.gameObject.activeSelf : false; }
      set
      { if (Notify && Notify.gameObject) Notify.gameObject.SetActive(value); }
    }

    public bool ReceiptIconVisible
    { get
      { return (ReceiptIcon != null && ReceiptIcon.gameObject) ? ReceiptIcon.gameObject.activeSelf : false; }
      set
      { if (ReceiptIcon != null && ReceiptIcon.gameObject) ReceiptIcon.gameObject.SetActive(value); }
    }

    public bool ReceiptLabelVisible
    { get
      { return (ReceiptLabel && ReceiptLabel.gameObject) ? ReceiptLabel.gameObject.activeSelf : false; }
      set
      { if (ReceiptLabel && ReceiptLabel.gameObject) ReceiptLabel.gameObject.SetActive(value); }
    }

    public string ReceiptText
    { get
      { return (ReceiptLabel && ReceiptLabel.gameObject) ? ReceiptLabel.text : null; }
      set
      { if (ReceiptLabel && ReceiptLabel.gameObject) ReceiptLabel.text = value; }
    }
	//----------------------------------------------------------------------------------------------
    protected override void OnBuild()
    {
        // The cast assumes the caller opened this popup with MessageListPopup.Params; any other
        // Params type throws here.
        var param = (Params) ParamBuffer;

        EmptyText         = param.emptyText;
        NotifyText        = param.notifyText;
        ReceiptText       = param.receiptText;
        // Runs after ReceiptText is set because the centering uses the label's current size.
        ResetReceiptPosition();

        foreach(MessageObject mo in MessageObjectList)
            mo.Init(param.daysText, param.hoursText, param.minutesText, param.secondsText, param.expiredText);

        // The handlers are wired before Refresh so that the item setup SetItemCount starts in
        // RefreshComplete reaches UpdateData.
        DragPanel.OnEventUpdateData = this.UpdateData;
        DragPanel.OnEventUpdateScroll = this.UpdateScroll;

        // A non-forced refresh that uses the list MessageControl already holds, with no request.
        Refresh();

        FstTutorView.Instance.Open();
    }
    //----------------------------------------------------------------------------------------------
    private void ResetReceiptPosition()
    {
        // Only lays out when both icon and label exist and are active; with either one hidden the
        // positions stay as they are.
        if (ReceiptIcon && ReceiptIconVisible &&
            ReceiptLabel && ReceiptLabelVisible) {

            // With the icon's right edge and the label's left edge pinned to the same x, the two
            // touch at the shared anchor.
            ReceiptIcon.sprite.pivot  = UIWidget.Pivot.Right;
            ReceiptLabel.pivot        = UIWidget.Pivot.Left;

            // 조정
            Vector2 size = 
                Vector2.Scale(new Vector2(ReceiptLabel.transform.localScale.x,ReceiptLabel.transform.localScale.y),ReceiptLabel.relativeSize);

            float iconWidth = ReceiptIcon.sprite.cachedTransform.localScale.x;
            size.x += iconWidth;

            Vector3 posIcon  = ReceiptIconBase.transform.localPosition;
            Vector3 posLabel = ReceiptLabelBase.transform.localPosition;

            // Centers the icon-plus-label pair. Example: label scale 20 times relative width 5
            // gives 100, plus icon width 30 gives 130, so x = -65 + 30 = -35; the icon spans -65
            // to -35 and the label -35 to 65.
            posLabel.x = posIcon.x = -(size.x / 2f) + iconWidth;

            ReceiptIconBase.transform.localPosition  = posIcon;
            ReceiptLabelBase.transform.localPosition = posLabel;
        }
    }
	//----------------------------------------------------------------------------------------------
    void UpdateData(UIDraggableCircularPanel.OnEventUpdateDataParam e)
    {
        // offsetIndex is the position in DisplayList; the row it is drawn on is a separate pooled
        // object.
        int dataIndex = e.offsetIndex;
        MessageControl.Data data = MessageControl.DisplayList[dataIndex];
        // Odd/even is taken from the list position, not the row, so a message keeps its shading as
        // rows are recycled.
        bool isOdd = ((dataIndex % 2) != 0);
        MessageObject mo = MessageObjectList[e.controlOriginalArrayIndex];
        // GetSharedParam lets GetMessageViewData fill the row's existing params object rather than
        // allocate one each scroll.
        mo.Refresh(GetMessageViewData(data, isOdd, mo.GetSharedParam()));
    }
	//----------------------------------------------------------------------------------------------
    void UpdateScroll(UIDraggableCircularPanel.OnEventUpdateScrollParam e)
    {
        RefreshArrow();
    }
	//----------------------------------------------------------------------------------------------
    void Refresh(bool isForce = false)
    {
        // Forced refreshes fetch the list from the server behind the loading indicator;
        // RefreshComplete then runs only inside the callback.
        if (isForce) {
            LoadingIndicator.Active();
            MessageControl.GetMessageList(isForce, (MessageControl.GET_MESSAGE_LIST_RESULT  result) =>
            {
                LoadingIndicator.Complete();

                RefreshComplete();
            });
        }
        else {
            RefreshComplete();
        }
    }
	//----------------------------------------------------------------------------------------------
    void RefreshComplete()
    {
        CheckEmpty();
        RefreshArrow();

        RefreshAllReceipt();

        // Resets the panel to the current message count; it must come after the list is final,
        // because it drives UpdateData for the visible rows.
        DragPanel.SetItemCount(MessageControl.DisplayList.Count, 0f, true);
    }
	//----------------------------------------------------------------------------------------------
    void CheckEmpty()
    {
        // An empty list shows the Empty label and hides Rear; any message does the reverse.
        bool isEmpty = ((MessageControl.DisplayList.Count < 1) ? true : false );
        Empty.gameObject.SetActive( isEmpty );
        Rear .gameObject.SetActive(!isEmpty );
    }
	//----------------------------------------------------------------------------------------------
    void RefreshArrow()
    {
        // The top arrow shows once the first visible item is past index 0.
        bool isTop    = (0 < DragPanel.CurrentFirstIndex);
        // The bottom arrow needs items past the last visible one and more than five messages in
        // all; with five or fewer it stays hidden.
        bool isBottom = (DragPanel.CurrentEndIndex < MessageControl.DisplayList.Count && 5 < MessageControl.DisplayList.Count);
        ArrowTopSprite   .gameObject.SetActive(isTop   );
        ArrowBottomSprite.gameObject.SetActive(isBottom);
    }
	//----------------------------------------------------------------------------------------------
    void RefreshAllReceipt()
    {
        // Notify and the receive-all button are mutually exclusive: the button shows only while
        // HasReceipt is true.
        bool isReceipt = MessageControl.HasReceipt();
        Notify     .gameObject.SetActive(!isReceipt);
        ReceiptBase.gameObject.SetActive( isReceipt);
    }
	//----------------------------------------------------------------------------------------------
    private void OnAllReceipt()
    {
        SoundFx.Play(AssetControl.SOUND_SELECT);
        bool isReceipt = MessageControl.HasReceipt();

        // Nothing left to receive: instead of calling the server, re-fetch the list so the display
        // catches up.
        if (!isReceipt) {
            Refresh(true);
            return;
        }

        // The list is hidden for the whole request; each result branch brings it back with Show.
        Hide();
        LoadingIndicator.Active();
        MessageControl.TakeAttachmentAll((MessageControl.TAKE_ATTACHMENT_ALL_RESULT result, List<ProvideControl.Data> list) =>
        {
            LoadingIndicator.Complete();

            switch (result)
            {
                case MessageControl.TAKE_ATTACHMENT_ALL_RESULT.OK:
                    // An OK result with no rewards is treated as a full inventory;
                    // Receipt_Except_InvenFull shows the list again on close, but without a
                    // refresh.
                    if (list.Count < 1) {
                        Receipt_Except_InvenFull();
                        return;
                    }

					// Clear drops any queued rewards before the new list is added, so only this
					// claim's rewards appear.
					ProvideControl.Clear();
                    ProvideControl.AddRewards(list, string.Empty);

                    string title = LocaleControl.GetString(70601001);
                    string contents = LocaleControl.GetString(70602001);
                    string btnText = LocaleControl.GetString(70604001);
                    ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, contents, btnText));
                    // After the reward popup closes, the list is shown and re-fetched because
                    // claimed attachments change the messages.
                    ProvideControl.Open(() =>
                    {
                        Show();
                        Refresh(true);
                    });

                    break;

                // Any non-OK result skips the reward popup and just restores and re-fetches the
                // list.
                default:
                    Show();
                    Refresh(true);
                    break;
            }
        });

    }
	//----------------------------------------------------------------------------------------------
    private void OnReading(GameObject go)
    {
        SoundFx.Play(AssetControl.SOUND_SELECT);
        var now = TimeControl.CurrentTime;
        // The clicked object's name is parsed as an integer; subtracting ItemOffsetCount turns it
        // into a DisplayList index. A name that is not a number throws here.
        int i = (int.Parse(go.name) - DragPanel.ItemOffsetCount);
        var content = MessageControl.DisplayList[i];

        // Expired messages ignore the click; nothing is hidden or opened.
        if (content.IsExpired(now))
            return;

        WWWFile.DownloadPath imageDownloadPath = null;
        System.Uri           imageURI = null;
        string               message  = null;

        // Locale messages keep a numeric string ID in Description and get their text from
        // LocaleControl; the rest are parsed by ReadXML into an image path, an image URI and text.
        // With an empty Description all three stay null.
        if (content.IsLocale) {
            message = control.LocaleControl.GetString(
                int.Parse(content.Description));

        } else if (!string.IsNullOrEmpty(content.Description)) {
            MessageControl.ReadXML(content.ObjectID, content.Description,
                out imageDownloadPath, out imageURI, out message);
        }

        var downloadPathList = new List<WWWFile.DownloadPath>();
        // The list holds at most the one image path; PreloadTexture gets it so the image is loaded
        // before the contents popup opens.
        AssetControl.AddPathSafe(downloadPathList, imageDownloadPath);

//------------------

        Hide();

        LoadingIndicator.Active();

        AssetControl.PreloadTexture(downloadPathList, () =>
        {
            LoadingIndicator.Complete();

            MessageContentsPopup.Params param = new MessageContentsPopup.Params();
            param.icon                = LocaleControl.GetString(70501001);
            param.title               = LocaleControl.GetString(70502001);
            param.btnReceiptText      = LocaleControl.GetString(70504001);
            param.message             = message;
            param.imageDownloadPath   = imageDownloadPath;
            param.imageURI            = imageURI;
            param.objectID            = content.ObjectID;

            // Expiry, inventory-full and receipt flags are passed on so the contents popup can
            // show the same state as the row.
            param.expiredTime         = content.ExpiredTime;
            param.isInvenFullMsg      = content.IsInvenFullMsg;
            param.isReceipt           = content.IsReceipt;

            if (content.IsCardProvideItem)
            {
                // Predicted card count after receiving. Example: 98 cards held, Quantity 3,
                // CardInvenMaxCount 100 gives 101 > 100, so isInvenFullExcept is set. A null
                // Quantity skips the check.
                int? count = content.Quantity;
                int? expect = (count.HasValue)
                    ? InventoryControl.CardMap.Count + count.Value 
                    : (int?)null;

                if ((expect.HasValue) && (UserControl.CardInvenMaxCount < expect)) {
                    param.isInvenFullExcept = true;
                }
            }

            Popup.Open("Popup_Message_Contents", param, (Popup pop, Popup.Result btn) =>
            {
                Show();
                // A non-forced refresh after the contents popup closes, whichever button was
                // pressed.
                Refresh();
            });
        });
    }
	//----------------------------------------------------------------------------------------------
    private void OnReceipt(GameObject go)
    {
        SoundFx.Play(AssetControl.SOUND_SELECT);
        var now = TimeControl.CurrentTime;
        // Receive and delete buttons sit two levels below the row object, so the index comes from
        // the grandparent's name.
        int i = (int.Parse(go.transform.parent.parent.name) - DragPanel.ItemOffsetCount);
        var content = MessageControl.DisplayList[i];
        if (content.IsExpired(now))
            return;

        // Same inventory prediction as in OnReading; here an overflow blocks the claim and shows
        // the full-inventory popup without calling the server.
        if (content.IsCardProvideItem) {
            int? count = content.Quantity;
            int? expect = (count.HasValue)
                ? InventoryControl.CardMap.Count + count.Value 
                : (int?)null;

            if ((expect.HasValue) && (UserControl.CardInvenMaxCount < expect)) {
                Receipt_Except_InvenFull();
                return;
            }
        }
        
//------------------
        Hide();

        LoadingIndicator.Active();

        // IsInvenFullMsg is passed with the message ID; the callback opens the reward popup
        // whatever result comes back.
        MessageControl.TakeAttachment( content.IsInvenFullMsg,
            content.ObjectID, (MessageControl.TAKE_ATTACHMENT_RESULT  result, List<ProvideControl.Data> list) =>
        {
            LoadingIndicator.Complete();
            ProvideControl.Clear();
            ProvideControl.AddRewards(list, string.Empty);

            string title     = control.LocaleControl.GetString(70601001);
            string contents  = control.LocaleControl.GetString(70602001);
            string btnText   = control.LocaleControl.GetString(70604001);
            ProvideControl.AddParams(new ProvideControl.Params(ProvideControl.TYPE.All, title, contents, btnText));
            ProvideControl.Open(() =>
            {
                Show();
                // Non-forced refresh: the cached list is redisplayed after the claim.
                Refresh(false);
            });
        });
    }
	//----------------------------------------------------------------------------------------------
    private void Receipt_Except_InvenFull()
    {
        // Hides the list while the full-inventory popup is open; closing it only calls Show, with
        // no refresh.
        Hide();

        Popup.Params param = new Popup.Params();
        param.icon                    = LocaleControl.GetString(100601001);
        param.title                   = LocaleControl.GetString(100602001);
        param.message                 = LocaleControl.GetString(100603001);
        param.btnOkText               = LocaleControl.GetString(100604001);
        param.texture                 = InventoryControl.InvenFullTexture;
        param.textureMakePixelPerfect = true;
        Popup.Open("Popup_Card_Full", param, (Popup pop2, Popup.Result btn2) =>
        {
            Show();
        });
    }
	//----------------------------------------------------------------------------------------------
    private void OnDelete(GameObject go)
    {
        SoundFx.Play(AssetControl.SOUND_SELECT);
        var now = TimeControl.CurrentTime;
        int i = (int.Parse(go.transform.parent.parent.name) - DragPanel.ItemOffsetCount);
        var content = MessageControl.DisplayList[i];
        if (content.IsExpired(now))
            return;
//------------------
        Hide();

        LoadingIndicator.Active();

        // Deletion is done on the server; afterwards the list is shown and refreshed from the
        // cached DisplayList.
        MessageControl.Delete(content.ObjectID,
            (MessageControl.DELETE_RESULT  result) =>
            {
                LoadingIndicator.Complete();

                Show();
                Refresh();
            });
    }

private MessageObject.Params GetMessageViewData(MessageControl.Data msgData, bool isOdd, MessageObject.Params shared = null)
{
    // Reuses the caller's params object when given; a null msgData returns it untouched, so a
    // shared object keeps its previous values.
    MessageObject.Params ret = (shared != null) ? shared
        : new MessageObject.Params();

    if (msgData != null)
    {
        ret.isOdd = isOdd;
        ret.type = (int)msgData.Type;
        // Locale subjects hold a numeric ID string and go through LocaleControl; others are shown
        // as stored.
        ret.subject = ((msgData.IsLocale)
            ? LocaleControl.GetString(int.Parse(msgData.Subject))
            : msgData.Subject);

        var sender = new StringBuilder(1024);

        // Manager-sent messages show a localized sender name; others show the sender's name
        // wrapped in NGUI color markup. The same suffix is added to both.
        if (msgData.IsManagerSend) {
            sender.Append(LocaleControl.GetString(70403006));

        } else {
            sender.AppendFormat("[{0}]{1}[-]", "00FF60", msgData.Sender);
        }

        var msSuffix = LocaleControl.GetString(70403005);
        ret.sender = sender.Append(msSuffix).ToString();
        ret.isReceipt = msgData.IsReceipt;
        ret.expiredTime = msgData.ExpiredTime;
        // A function rather than a time value, so each read of timeFunc returns the current time
        // for the expiry display.
        ret.timeFunc = () =>
        {
            return TimeControl.CurrentTime; 
        };
    }

    return ret;
}
}
}
