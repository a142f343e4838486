/*
 * Three popups built on the shared Popup base. SelectPopup turns Params.items into one GameObject
 * per item. It either clones a template into a grid or a matching custom layout, or adopts the
 * existing children of ItemBase in name order. It then moves the buttons and background to fit the
 * number of rows, and raises callbacks as the selection changes. SwitchPopup records which of its
 * fixed buttons was clicked in its Result. TipPopup runs coroutines that change the tip text on a
 * timer until the popup closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.popup;
using com.quaretra.superstar.app.view;

namespace com.quaretra.superstar.app.popup
{
    public class SelectPopup : Popup
    {
        #region PackageFields

        /// <summary>
        /// Parent for cloned items. When ItemType is unset, its existing children are the items.
        /// </summary>
        public UICache ItemBase;
        /// <summary>
        /// Shown only when Params.useRestore is set; otherwise hidden, and the layout is shortened
        /// to match.
        /// </summary>
        public UICache ItemRestore;
        /// <summary>
        /// Template for the items. It is deactivated before cloning, and each clone is activated
        /// once it is placed.
        /// </summary>
        public GameObject ItemType;
        /// <summary>
        /// Local position of the first grid cell, used when no CustomLayouts entry matches the item
        /// count.
        /// </summary>
        public Vector2 ItemStartPos;
		/// <summary>
		/// Y position of the OK and Cancel buttons when the items fit in one row. Each extra row
		/// moves them down by ItemSize.y.
		/// </summary>
		public float ButtonStartY;

		/// <summary>
		/// The first entry whose Positions length equals the item count replaces the grid. It also
		/// leaves the buttons and background where they are.
		/// </summary>
		public Layout[] CustomLayouts;

        /// <summary>
        /// Items per row. Zero or less never wraps, so every item goes in one row.
        /// </summary>
        public int ItemColumnCount;
        /// <summary>
        /// Offset between neighbouring grid cells, and the height that each extra row adds.
        /// </summary>
        public Vector2 ItemSize;

        #endregion

        #region PrivateFields
        #endregion

        #region PublicProperties

        /// <summary>
        /// Parallel to ItemObjs: Items[i] is the string for ItemObjs[i].
        /// </summary>
        public string[] Items { get; private set; }
        public GameObject[] ItemObjs { get; private set; }

        #endregion

        #region PublicMethods

        protected override void OnBuild()
        {
            // ParamBuffer must hold a SelectPopup.Params; any other type makes this cast throw.
            Params p = (Params)ParamBuffer;

            int col = 0;
            // Counts grid wraps. It stays 0 in the adopted-children path and later sets the button
            // and background offsets.
            int row = 0;
            Vector3 pos = ItemStartPos;

            Items = p.items;
            ItemObjs = new GameObject[Items.Length];

            if (p.useCulling)
            {
                // Culling is reset before the new clones are registered at 186.
                if (DraggablePanel && DraggablePanel.panel)
                    DraggablePanel.panel.ResetRectCulling();
            }

            // Item.
			Layout layout = null;
            if (null != ItemType)
            {
                ItemType.SetActive(false);

				if (null != CustomLayouts)
				{
					for (int i = 0; i < CustomLayouts.Length; ++i)
					{
						Layout l = CustomLayouts[i];
						// Matching is by count only. Example: with 3 items, the first layout that
						// has exactly 3 positions is chosen.
						if (null != l && null != l.Positions && l.Positions.Length == p.items.Length)
						{
							layout = l;
							break;
						}
					}
				}

                for (int i = 0; i < p.items.Length; ++i)
                {
                    // Item 0 stays at ItemStartPos. Example with ItemColumnCount 3 and five items:
                    // cells are (0,0),(1,0),(2,0); at i=3 col reaches 3, so x resets, y drops by
                    // ItemSize.y and row becomes 1; i=4 sits at column 1. The loop ends with row
                    // 1.
                    if (0 < i)
                    {
                        col++;
                        if (0 < ItemColumnCount && ItemColumnCount <= col)
                        {
                            pos.x = ItemStartPos.x;
                            pos.y -= ItemSize.y;
                            col = 0;
                            row++;
                        }
                        else
                        {
                            pos.x += ItemSize.x;
                        }
                    }

                    ItemObjs[i] = GameObject.Instantiate(ItemType) as GameObject;
                    // Each clone is named after its item string.
                    ItemObjs[i].gameObject.name = Items[i];
                    ItemObjs[i].transform.parent = ItemBase.transform;
                    // Assigning transform.parent keeps the world scale, so the local scale is
                    // reset here to one.
                    ItemObjs[i].transform.localScale = Vector3.one;

                    if (p.useCulling)
                    {
                        if (DraggablePanel && DraggablePanel.panel)
                            DraggablePanel.panel.AddCullingObject(ItemObjs[i], true);
                    }

					if (null != layout)
					{
						ItemObjs[i].transform.localPosition = layout.Positions[i];
					}
					else
					{
						ItemObjs[i].transform.localPosition = pos;
					}
                    ItemObjs[i].SetActive(true);

                    // Fired after the clone is placed and active, so the callback can fill in its
                    // content.
                    if (null != p.createItemCallback)
                        p.createItemCallback(this, i, ItemObjs[i]);
                }
            }
            else if (ItemBase.transform)
            {
                // Adopted path: ItemObjs[i] becomes the i-th child in name order, not in sibling
                // order. No clones are made, so OnClose leaves these objects alone.
                List<Transform> allTransforms = new List<Transform>(Items.Length);
                for (int i = 0; i < ItemBase.transform.childCount; ++i)
                {
                    Transform trans = ItemBase.transform.GetChild(i);
                    allTransforms.Add(trans);
                }

                Transform[] sorted = allTransforms.ToArray();
                Array.Sort(sorted, (l, r) =>{
                    return l.name.CompareTo(r.name);
                });

                for (int i = 0; i < allTransforms.Count; ++i)
                {
                    ItemObjs[i] = sorted[i].gameObject;
                    if (null != p.createItemCallback)
                        p.createItemCallback(this, i, ItemObjs[i]);
                }
            }

            // Restore.
            var buttonStartY = ButtonStartY;
            // Local copies, so the serialized ButtonStartY and BgDefaultHeight are not changed
            // from one open to the next.
            var bgDefaultHeight = BgDefaultHeight;
            if (p.useRestore)
            {
                RestoreCallback = p.restoreCallback;

                if (ItemRestore.gameObject)
                {
                    ItemRestore.gameObject.SetActive(true);

                    if (null != p.restoreCreateCallback)
                        p.restoreCreateCallback(this, ItemRestore.gameObject);
                }
            }
            else
            {
                if (ItemRestore.gameObject)
                    ItemRestore.gameObject.SetActive(false);

                // Without the restore item, the buttons move up by 210 and the background shrinks
                // by the same amount.
                buttonStartY += 210;
                bgDefaultHeight -= 210;
            }

			// Layout에 지정된 위치가 있으면 그쪽을 따른다.
			if (layout == null)
			{
				if (BtnOkVisible)
				{
					Vector3 v = BtnOkBase.transform.localPosition;
					// Example: ButtonStartY -300, no restore and row 1 with ItemSize.y 100 gives
					// -300 + 210 - 100 = -190.
					v.y = buttonStartY - row * ItemSize.y;
					BtnOkBase.transform.localPosition = v;
				}

				if (BtnCancelVisible)
				{
					Vector3 v = BtnCancelBase.transform.localPosition;
					v.y = buttonStartY - row * ItemSize.y;
					BtnCancelBase.transform.localPosition = v;
				}

				if (Bg.gameObject)
				{
					Vector3 v = Bg.transform.localScale;
					// The background height is driven by its Y scale and grows by ItemSize.y for
					// each extra row.
					v.y = bgDefaultHeight + row * ItemSize.y;
					Bg.transform.localScale = v;
				}
			}


            // Select.
            SelectCallback = p.selectCallback;
            DeselectCallback = p.deselectCallback;
            // Forcing -1 first means the setter never fires a deselect for an earlier build. If
            // selectedIdx is -1, the setter sees no change and fires no select callback at all.
            SelectedIndex_ = -1;
            SelectedIndex = p.selectedIdx;

            // Base build runs last, after the items, buttons and callbacks are set up.
            base.OnBuild();
        }

        /// <summary>
        /// Clones in ItemObjs are destroyed and callbacks cleared, so a later open
        /// starts with no selection and no stale handlers.
        /// </summary>
        protected override void OnClose()
        {
            // The base close runs before the items and callbacks are torn down.
            base.OnClose();

            if (null != ItemObjs)
            {
                for (int i = 0; i < ItemObjs.Length; ++i)
                {
                    // Only clones are destroyed. When ItemType is unset the entries are adopted
                    // ItemBase children and stay in place.
                    if (null != ItemType && ItemObjs[i])
                        GameObject.Destroy(ItemObjs[i]);
                }

                ItemObjs = null;
            }

            Items = null;

            SelectCallback = null;
            DeselectCallback = null;
            RestoreCallback = null;
            SelectedIndex_ = -1;
        }

        #region // Delegates ////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// thiz is the popup that raised the callback; idx indexes Items and ItemObjs.
        /// </summary>
        public delegate void OnCreateItemCallback(SelectPopup thiz, int idx, GameObject go);
        public delegate void OnSelectCallback(SelectPopup thiz, int idx, GameObject go);
        public delegate void OnDeselectCallback(SelectPopup thiz, int idx, GameObject go);
        public delegate void OnRestoreCreateCallback(SelectPopup thiz, GameObject go);
        public delegate void OnRestoreCallback(SelectPopup thiz, GameObject go);

        #endregion

        #endregion

        #region PrivateProperties

        /// <summary>
        /// [-1.. Items.Length)
        /// </summary>
        int SelectedIndex_ = -1;

        #endregion

        #region PublicProperties

        /// <summary>
        /// Setting the same value does nothing. Otherwise it deselects the old index, clamps the
        /// new one, then fires the select callback. With 4 items, 9 becomes 3 and -2 becomes -1;
        /// for -1 the callback gets a null object. Items must already be set by OnBuild.
        /// </summary>
        public int SelectedIndex
        {
            get { return SelectedIndex_; }
            set
            {
                if (value == SelectedIndex_)
                    return;

                if (SelectedIndex_ != -1 && null != DeselectCallback)
                    DeselectCallback(this, SelectedIndex_, ItemObjs[SelectedIndex_]);

                SelectedIndex_ = value < 0 ? -1 : (value < Items.Length ? value : Items.Length - 1);

                if (null != SelectCallback)
                    SelectCallback(this, SelectedIndex_, (-1 != SelectedIndex_ ? ItemObjs[SelectedIndex_] : null));
            }
        }

        public string SelectedItem
        {
            get
            {
                // Null when nothing is selected.
                return (-1 != SelectedIndex ? Items[SelectedIndex] : null);
            }
        }

        public GameObject SelectedItemObject
        {
            get
            {
                return (-1 != SelectedIndex ? ItemObjs[SelectedIndex] : null);
            }
        }

        /// <summary>
        /// Finds go in ItemObjs by reference. A match plays the select sound unless the popup
        /// overrides button sounds. Any other object clears the selection silently.
        /// </summary>
        void OnSelect(GameObject go)
        {
            for (int i = 0; i < ItemObjs.Length; ++i)
            {
                if (ItemObjs[i] == go)
                {
                    if (!ParamBuffer.overrideButtonSound)
                        SoundFx.Play(AssetControl.SOUND_SELECT);
                    SelectedIndex = i;
                    return;
                }
            }

            SelectedIndex = -1;
        }

        /// <summary>
        /// Plays the select sound unless overridden, then forwards to the callback that was stored
        /// when useRestore was set.
        /// </summary>
        void OnRestore(GameObject go)
        {
            if (!ParamBuffer.overrideButtonSound)
                SoundFx.Play(AssetControl.SOUND_SELECT);

            if (null != RestoreCallback)
                RestoreCallback(this, go);
        }

        /// <summary>
        /// Set from Params in OnBuild and cleared in OnClose.
        /// </summary>
        public OnSelectCallback SelectCallback { get; private set; }
        public OnDeselectCallback DeselectCallback { get; private set; }
        public OnRestoreCallback RestoreCallback { get; private set; }

        #endregion

        #region   // InnerClasses ////////////////////////////////////////////////////////

		/// <summary>
		/// Marked Serializable so that CustomLayouts can be filled in the inspector.
		/// </summary>
		[Serializable]
		public class Layout
		{
			/// <summary>
			/// Local positions, one per item, in item order.
			/// </summary>
			public Vector3[] Positions;
		}

        public class Params : Popup.Params
        {
            #region PublicFields

            public string[] items;
            /// <summary>
            /// Clamped by the SelectedIndex setter; -1 opens with nothing selected.
            /// </summary>
            public int selectedIdx;
            public OnCreateItemCallback createItemCallback;
            public OnSelectCallback selectCallback;
            public OnDeselectCallback deselectCallback;
            public bool useRestore;
            public OnRestoreCreateCallback restoreCreateCallback;
            public OnRestoreCallback restoreCallback;
            /// <summary>
            /// When set, each clone is registered for rect culling on the draggable panel.
            /// </summary>
            public bool useCulling;

            #endregion
        }

        #endregion
    }

    /// <summary>
    /// Popup with a fixed set of buttons. Params gives the text or image mode for each button, and
    /// a click on a button stores its index in Result.selectButton.
    /// </summary>
    public class SwitchPopup : Popup
    {
        #region PackageFields

        public Btn[] Btns;

        #endregion

        #region PublicProperties

        public int BtnCount
        {
            get { return null != Btns ? Btns.Length : 0; }
        }

        #endregion

        #region PublicMethods

        /// <summary>
        /// Returns null when there is no array, when idx is at or past the end, or when the entry
        /// has no Base object.
        /// </summary>
        public Btn GetButton(int idx)
        {
            if (null == Btns)
                return null;
            if (idx >= Btns.Length)
                return null;

            Btn btn = Btns[idx];

            if (null == btn.Base)
                return null;
            if (null == btn.Base.gameObject)
                return null;

            return btn;
        }

        /// <summary>
        /// A null value is written as an empty string. Buttons without a label are left alone.
        /// </summary>
        public void SetBtnText(int idx, string value)
        {
            Btn btn = GetButton(idx);
            if (null != btn)
            {
                if (btn.Label)
                    btn.Label.text = (null != value ? value : string.Empty);
            }
        }

        /// <summary>
        /// Empty when the button or its label is missing.
        /// </summary>
        public string GetBtnText(int idx)
        {
            Btn btn = GetButton(idx);
            if (null != btn)
            {
                if (btn.Label)
                    return btn.Label.text;
            }
            return string.Empty;
        }

        public void SetBtnVisible(int idx, bool value)
        {
            Btn btn = GetButton(idx);
            if (null != btn)
                btn.Base.gameObject.SetActive(value);
        }

        public bool GetBtnVisible(int idx)
        {
            Btn btn = GetButton(idx);
            if (null != btn)
                return btn.Base.gameObject.activeSelf;
            return false;
        }

        /// <summary>
        /// A CommonButton takes precedence; a UIButton is used only when there is no CommonButton.
        /// With neither, nothing changes.
        /// </summary>
        public void SetBtnEnable(int idx, bool value)
        {

            Btn btn = GetButton(idx);
            if (null != btn)
            {
                CommonButton cb = btn.BtnAsCommon;
                if (cb)
                {
                    cb.IsEnable = value;
                }
                else
                {
                    UIButton uib = btn.BtnAsUIButton;
                    if (uib)
                        uib.isEnabled = value;
                }
            }
        }

        /// <summary>
        /// False when the button is missing or has neither component.
        /// </summary>
        public bool GetBtnEnable(int idx)
        {
            Btn btn = GetButton(idx);
            if (null != btn)
            {
                CommonButton cb = btn.BtnAsCommon;
                if (cb)
                {
                    return cb.IsEnable;
                }
                else
                {
                    UIButton uib = btn.BtnAsUIButton;
                    if (uib)
                        return uib.isEnabled;
                }
            }
            return false;
        }

        /// <summary>
        /// Supplies the Result subtype, so the RetBuffer cast in OnClickOverride succeeds.
        /// </summary>
        protected override Result AllocResultType()
        {
            return new Result();
        }

        /// <summary>
        /// A click on one of the buttons stores its index and returns true. A null object or any
        /// other object goes to the base handling.
        /// </summary>
        protected override bool OnClickOverride(GameObject go)
        {
            if (null == go)
                return base.OnClickOverride(go);

            for (int i = 0, max = BtnCount; i < max; ++i)
            {
                Btn btn = GetButton(i);
                if (null != btn)
                {
                    if (go == btn.Base.gameObject || go == btn.Label)
                    {
                        Result returnBuffer = (Result)RetBuffer;
                        returnBuffer.selectButton = i;
                        return true;
                    }
                }
            }

            return base.OnClickOverride(go);
        }


        /// <summary>
        /// Params.btnDatas[i] configures button i, and buttons past the end of btnDatas are
        /// untouched. Image buttons are always shown. A text button is shown only if its label ends
        /// up non-empty, so an empty text or a missing label hides it.
        /// </summary>
        protected override void OnBuild()
        {
            base.OnBuild();
            if (null == Btns)
                return;

            // Set texts.
            Params p = (Params)ParamBuffer;
            Params.BtnData[] datas = p.btnDatas;
            if (null == datas)
                return;

            for (int idx = 0; idx < datas.Length; ++idx)
            {
                Params.BtnData data = datas[idx];
                if (data.btnIsImage)
                {
                    SetBtnVisible(idx, true);
                    continue;
                }

                // Text.
                SetBtnText(idx, data.btnText);
                SetBtnVisible(idx, !string.IsNullOrEmpty(GetBtnText(idx)));
            }
        }

        #endregion

        #region Private_InnerClasses

        [Serializable]
        public class Btn
        {
            public UICache Base;
            public UILabel Label;

            /// <summary>
            /// Looked up on every access with GetComponent; null without Base or its object.
            /// </summary>
            public CommonButton BtnAsCommon
            {
                get
                {
                    if (null != Base && null != Base.gameObject)
                        return Base.gameObject.GetComponent<CommonButton>();
                    return null;
                }
            }

            public UIButton BtnAsUIButton
            {
                get
                {
                    if (null != Base && null != Base.gameObject)
                        return Base.gameObject.GetComponent<UIButton>();
                    return null;
                }
            }
        }
        
        public class Params : Popup.Params
        {
            #region PublicFields

            public BtnData[] btnDatas;

            #endregion

            #region InnerClasses

            /// <summary>
            /// The text constructor makes a text button; the parameterless one makes an image
            /// button with empty text.
            /// </summary>
            public class BtnData
            {
                #region PublicFields

                public string btnText;
                public bool btnIsImage;

                #endregion

                #region PublicConstructors

                public BtnData(string text)
                {
                    btnText = text;
                    btnIsImage = false;
                }

                public BtnData()
                {
                    btnText = string.Empty;
                    btnIsImage = true;
                }

                #endregion
            }
            #endregion
        }
        #endregion

        #region InnerClasses

        public class Result : Popup.Result
        {
            public int selectButton;

            public override void Clear()
            {
                base.Clear();

                // -1 means that no button was clicked.
                selectButton = -1;
            }
        }
        #endregion

    }

    /// <summary>
    /// Popup that shows a rotating tip. Params choose the first text, the delay before rotation
    /// starts and the rotation period.
    /// </summary>
    public class TipPopup : Popup
    {
        public class Params : Popup.Params
        {
            /// <summary>
            /// Seconds before rotation starts. When isTipGive is set, TimeCheck keeps counting it
            /// down.
            /// </summary>
            public float firstTipTerm;
            public string firstTipText;
            public bool isTipGive;
            public float tipTerm;
            /// <summary>
            /// Called every tipTerm seconds; if unset, Loop installs a default that shows a loading
            /// tip.
            /// </summary>
            public System.Action tipLoop;
        }
        public TipPopup()
        {
        }

        public Tip tip;

        /// <summary>
        /// While non-null, TipSetup starts no second set of coroutines. OnClose clears it.
        /// </summary>
        protected Coroutine tipCor;
        protected CancellableSignal tipCs;

        protected override void OnBuild()
        {
            Params p = (Params)ParamBuffer;

            TipSetup(p);
        }

        protected void TipSetup(Params tp)
        {
            // The tip is shown if any of the first delay, the period or the first text is set;
            // otherwise it is hidden.
            if( tp.firstTipTerm > 0 || tp.tipTerm > 0 || !string.IsNullOrEmpty( tp.firstTipText ) )
            {
                tip.TipBase.gameObject.SetActive(true);
                if (tipCor == null)
                {
                    // Signals cancel once the popup is destroyed or no longer open; both
                    // coroutines check it.
                    tipCs = new CancellableSignal(delegate()
                    {
                        return (this == null || IsOpened == false);

                    });
                    tipCor = CoroutineTaskManager.AddTask(Loop(tipCs, tp));
                    if (tp.isTipGive)
                        CoroutineTaskManager.AddTask(TimeCheck(tipCs, tp));
                }                
            }
            else
            {
               tip.TipBase.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Example: firstTipTerm 2 and tipTerm 5 show the first text, wait 2 s, then change the tip
        /// every 5 s until cancelled. With tipTerm 0 the routine ends after the first wait.
        /// </summary>
        protected IEnumerator Loop(CancellableSignal signal, Params tp)
        {
            if (!string.IsNullOrEmpty(tp.firstTipText))
                tip.SetText(tp.firstTipText);
            if (tp.firstTipTerm > 0)
            {
                yield return new WaitForSeconds(tp.firstTipTerm);         
            }
               
            if (tp.tipTerm > 0)
            {
                if (tp.tipLoop == null)
                {
                    tp.tipLoop = delegate()
                    {
                        // The text SetText returns is written back into firstTipText, so Params
                        // always holds the tip now shown.
                        tp.firstTipText = tip.SetText(ViewControl.GetLoadingTip());
                    };
                }
                for (; ; )
                {
                    if (CancellableSignal.IsCanceled(signal))
                        yield break;
                    tp.tipLoop();
                    yield return new WaitForSeconds(tp.tipTerm);
                }
            }
        }

        /// <summary>
        /// Every 0.1 s, subtracts from firstTipTerm and adds tipTerm back once it goes below zero.
        /// Example: 0.25 with tipTerm 5 becomes 0.15, then 0.05, then -0.05 + 5 = 4.95.
        /// </summary>
        protected IEnumerator TimeCheck(CancellableSignal signal, Params tp)
        {
            float checkTime = .1f;
            WaitForSeconds wfs = new WaitForSeconds(checkTime);
            for (; ; )
            {
                if (CancellableSignal.IsCanceled(signal))
                    yield break;
                yield return wfs;
                tp.firstTipTerm -= checkTime;
                if (tp.firstTipTerm < 0)
                    tp.firstTipTerm += tp.tipTerm;
            }
        }

        protected override void OnClose()
        {
            // Cancelling stops both coroutines at their next check. Clearing tipCor lets the next
            // build start new ones.
            CancellableSignal.Cancel(tipCs);
            tipCor = null;
            base.OnClose();
        }
    }
}
