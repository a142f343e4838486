/*
 * Drives one day cell of a calendar grid. Initialize hides every part and restores default colors.
 * Reset then switches on the cell, day label, reward icon, check mark and receive button from a
 * Params. Refresh reapplies only the check mark and button. Reset only ever turns reward parts on,
 * so a reused cell must go through Initialize first or the previous reward's parts stay visible.
 * Check animations record which effect started, and Update polls each frame to act once when that
 * animation stops.
 */
using System;
using com.quaretra.superstar.app.control.contents.model;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.app.popup;
using UnityEngine;
using Component = UnityEngine.Component;

namespace com.quaretra.superstar.app.view
{
	public class CalendarObject : View
	{
		private const int mulFactorOnDoubleEvt = 2;

		public Transform 	LineBox;
		public UIDynamicSprite BoxBG;
		public UILabel 		DayLabel;
		
		public UICache 		RewardBox;
		public UITexture 	RewardTex;
		
		public UICache 		RewardCardBox;
		public UILabel 		RewardCashNum;
		public UILabel 		RewardCardNum;
		
		public UICache 		CheckBox;
		public UIDynamicSprite CheckBG;
		public Animation 	CheckEffect;
		
		public UIButtonMessage ButtonReceive;
		public UIButtonColor ButtonReceiveColor;
		
		#region ================= CONST VARS
		/// <summary>
		/// Tint for CheckBG. It is applied at once for a CheckDaily mask, and by Update after the
		/// consecutive-change animation finishes.
		/// </summary>
		private static readonly Color colorCheckDaily = new Color32(55, 180, 255, 210);

		private static readonly Color colorEvtTxtDouble = Color.white;
		private static readonly Color colorEvtTxtSurprise = new Color32(70, 70, 70, 255);
		private static readonly Color colorEvtTxtPremium = new Color32(255, 255, 0, 255);

		private static readonly Color colorEvtBGDouble = new Color32(228, 0, 127, 255);
		private static readonly Color colorEvtBGSurprise = Color.green;
		private static readonly Color colorEvtBGPremium = new Color32(68, 30, 210, 255);

		private static readonly Color colorCashNumDefault = new Color32(255, 220, 156, 255);
		private static readonly Color colorCardNumDefault = Color.white;

		private static readonly int fontSizeEvtDouble = 28;
		private static readonly int fontSizeEvtSurprise = 28;
		private static readonly int fontSizeEvtPremium = 15;
		
		private static readonly int spacingXEvtDouble = -1;
		private static readonly int spacingXEvtSurprise = -1;
		private static readonly int spacingXEvtPremium = 0;

		private static readonly Vector3 scaleRewardDefault = new Vector3(142, 150, 0);
		private static readonly Vector3 scaleRewardBirth = new Vector3(200, 156, 0);
		#endregion
		
		#region ================= STATE
		/// <summary>
		/// Disable hides the whole cell. VisibleDayHalf shows the label but never turns on LineBox.
		/// VisibleDayFull also shows LineBox and BoxBG when LineBox is assigned. VisibleOnlyRwd
		/// hides the label.
		/// </summary>
		public enum UnitState { Disable, VisibleDayHalf, VisibleDayFull, VisibleOnlyRwd }
		
		/// <summary>
		/// Only CheckDaily and ChangedCons change the check visuals. FocusToday matters only to
		/// SetButtonState, where it enables the receive button for NORMAL, CARD and CARD_PACK
		/// rewards.
		/// </summary>
		public enum MaskState { NoneAddon, NonePast, NoneFuture, FocusToday, CheckDaily, ChangedCons }
		
		private enum AnimState { None, Daily, Consecutive }
		/// <summary>
		/// Remembers which check animation was started last, so Update can react exactly once when
		/// CheckEffect stops and then return to None.
		/// </summary>
		private AnimState effectPlayed = AnimState.None;
		#endregion

		#region ================= CALLBACKS
		
		/// <summary>
		/// Input for Reset and Refresh. A null item leaves the reward area as Initialize left it.
		/// Dispose returns every field to its default so the instance can be refilled.
		/// </summary>
		public class Params : IDisposable
		{
			public string						labelDay;
			public CalendarObject.UnitState		state;
			public CalendarObject.MaskState		mask;

			public PackageItem 					item;
			public short 						birthDay;

			public void Dispose()
			{
				labelDay = null;
				state	= CalendarObject.UnitState.Disable;
				mask	= CalendarObject.MaskState.NoneAddon;
				item	= null;
				birthDay = 0;
			}

		}
		
		/// <summary>
		/// BoxBG is only touched inside the LineBox check, so cells without a line box may leave
		/// both unassigned. Stopping CheckEffect here keeps Update from acting on a leftover
		/// animation.
		/// </summary>
		public void Initialize()
		{
			gameObject.SetActive(false);
			if (LineBox != null)
			{
				LineBox.gameObject.SetActive(false);
				BoxBG.gameObject.SetActive(false);	
			}

			RewardBox.gameObject.SetActive(false);
			RewardCardBox.gameObject.SetActive(false);
			RewardCashNum.gameObject.SetActive(false);
			RewardCardNum.gameObject.SetActive(false);

			CheckBox.gameObject.SetActive(false);
			CheckEffect.gameObject.SetActive(false);
			CheckEffect.Stop();

			ButtonReceive.gameObject.SetActive(false);

			RewardCardNum.color = colorCardNumDefault;
			RewardCashNum.color = colorCashNumDefault;
		}
		
		/// <summary>
		/// SetButtonState runs last because it overrides the button according to the mask. A
		/// negative index (the default) shows the button for GIFT_BOX and BIRTH_DAY rewards. For
		/// example, Reset(p) with a GIFT_BOX item shows it, while Reset(p, 3) hides it.
		/// </summary>
		public void Reset(CalendarObject.Params p, int index = -1)
		{
			DayLabel.text = p.labelDay;
			
			SetSlotState(p.state);
			InitRewardWithItem(p);		// set reward sprite & prize text
			SetMaskState(p.mask);
			SetButtonState(p, index);
		}

		/// <summary>
		/// Skips the label, slot visibility and reward icon, so only the check mark and receive
		/// button follow the new mask.
		/// </summary>
		public void Refresh(CalendarObject.Params p, int index = -1)
		{
			SetMaskState(p.mask);
			SetButtonState(p, index);
		}
		#endregion

		#region ================= PRIVATE METHODS
		/// <summary>
		/// The texture scale is reset to the default before the switch, so a BIRTH_DAY cell's
		/// larger scale does not carry over when the cell is reused. CARD_PACK and GIFT_BOX show
		/// only the texture, without a number.
		/// </summary>
		private void InitRewardWithItem(CalendarObject.Params p)
		{
			PackageItem item = p.item;
			short birth = p.birthDay;

			if (item != null)
			{
				int quantity = item.Quantity.Value;

				RewardBox.gameObject.SetActive(true);
				RewardTex.gameObject.SetActive(true);
				RewardTex.SetTexture((TexturePath)item.IconDownloadPath, false, true, null);
				RewardTex.gameObject.transform.localScale = scaleRewardDefault;

				switch ((IconType)item.IconType.Value)
				{
					case IconType.NORMAL:
						RewardCashNum.gameObject.SetActive(true);
						RewardCashNum.text = quantity.ToCommaSeparatedString();
						break;

					case IconType.CARD:
						RewardCardBox.gameObject.SetActive(true);
						RewardCardNum.gameObject.SetActive(true);
						RewardCardNum.text = quantity.ToCommaSeparatedString();
						break;

					case IconType.CARD_PACK:
						// show tex
						break;

					case IconType.GIFT_BOX:
						break;

					case IconType.BIRTH_DAY:
						RewardTex.gameObject.transform.localScale = scaleRewardBirth;
						break;

					default: break; 
				} // end switch
			} // end if
		}
		
		
		
		/// <summary>
		/// Visible states only switch parts on, and nothing here turns LineBox off. Any hiding
		/// relies on Initialize having run first.
		/// </summary>
		private void SetSlotState(CalendarObject.UnitState state)
		{
			switch (state)
			{
				case UnitState.Disable:
					gameObject.SetActive(false);
					break;
						
				case UnitState.VisibleDayHalf:
					gameObject.SetActive(true);
					DayLabel.gameObject.SetActive(true);
					break;
						
				case UnitState.VisibleDayFull:
					gameObject.SetActive(true);
					if (LineBox != null)
					{
						LineBox.gameObject.SetActive(true);
						BoxBG.gameObject.SetActive(true);					
					}
					DayLabel.gameObject.SetActive(true);
					break;

				case UnitState.VisibleOnlyRwd:
					gameObject.SetActive(true);
					DayLabel.gameObject.SetActive(false);
					break;
						
				default: break;
			}
		}
		
		/// <summary>
		/// CheckBox is never hidden here. The first four states leave whatever Initialize or an
		/// earlier call set. ChangedCons starts the consecutive animation, whose end triggers the
		/// recolor in Update.
		/// </summary>
		private void SetMaskState(CalendarObject.MaskState state)
		{
			switch (state)
			{
				case CalendarObject.MaskState.NoneAddon:
				case CalendarObject.MaskState.NonePast:
				case CalendarObject.MaskState.NoneFuture:
				case CalendarObject.MaskState.FocusToday:
					break;
				
				case CalendarObject.MaskState.CheckDaily:
					CheckBox.gameObject.SetActive(true);
					CheckBG.color = colorCheckDaily;
					break;
						
				case CalendarObject.MaskState.ChangedCons:
					CheckBox.gameObject.SetActive(true);
					PlayConsEffect();
					break;
						
				default: break;
			}
		}

		/// <summary>
		/// With a null item the switch is skipped, and the button keeps its previous state unless
		/// the mask check below hides it.
		/// </summary>
		private void SetButtonState(CalendarObject.Params p, int index)
		{
			PackageItem item = p.item;
			if (item != null)
			{
				switch ((IconType)item.IconType.Value)
				{
					case IconType.NORMAL:
					case IconType.CARD:
					case IconType.CARD_PACK:
						if (p.mask != CalendarObject.MaskState.FocusToday)
						{
							ButtonReceive.gameObject.SetActive(false);
						}
						else
						{
							ButtonReceive.gameObject.SetActive(true);
						}
						break;

					case IconType.GIFT_BOX:
					case IconType.BIRTH_DAY:
						if (index < 0)
						{
							ButtonReceive.gameObject.SetActive(true);
						}
						else
						{
							ButtonReceive.gameObject.SetActive(false);
						}
						break;

					default: break;
				}
			}

			// A checked cell never offers the receive button, whatever the reward type or index.
			if (p.mask == CalendarObject.MaskState.CheckDaily || p.mask == CalendarObject.MaskState.ChangedCons)
			{
				ButtonReceive.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// When this animation ends, Update sets AttendancePopup.NeedToRefreshCalendar so the popup
		/// can rebuild the calendar.
		/// </summary>
		public void PlayCheckEffect()
		{
			effectPlayed = AnimState.Daily;
			CheckEffect.gameObject.SetActive(true);
			CheckEffect.Play ("checkEffectDaily");
		}

		public void PlayConsEffect()
		{
			CheckEffect.gameObject.SetActive(true);
			CheckEffect.Play("checkEffectChange");
			effectPlayed = AnimState.Consecutive;
		}
		#endregion

		/// <summary>
		/// Runs every frame. Whenever CheckEffect is not playing, effectPlayed is reset to None
		/// after its action, so each started effect causes at most one refresh flag or recolor.
		/// </summary>
		public void Update()
		{
			if (!CheckEffect.isPlaying)
			{
				if (effectPlayed == AnimState.Daily)
				{
					AttendancePopup.NeedToRefreshCalendar = true;
				}
				else if (effectPlayed == AnimState.Consecutive)
				{
					CheckBG.color = colorCheckDaily;
				}

				effectPlayed = AnimState.None;
			}
		}
	}
}
