/*
 * Displays one slot in a row of consecutive rewards. Reset places the slot at Params.localPos,
 * shows the reward icon and count, and applies Normal or Checked visuals; Refresh reapplies only
 * the state. PlayCheckEffect starts the receive and check animations. Update waits until both have
 * stopped, then sets AttendancePopup.NeedToRefreshConsecutive and sets RewardBox to its default
 * scale.
 */
using System;
using com.quaretra.superstar.app.control.contents.model;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.app.popup;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class ConsecutionObject : View
	{
		public UICache RewardBox;
		public UICache RewardCardBox;
		public UICache CheckBox;
		public UILabel DayLabel;

		public UITexture RewardTex;
		public UILabel RewardCashNum;
		public UILabel RewardCardNum;
		public UISprite RewardCardBG;


		public Animation ReceiveEffect;
		public Animation CheckEffect;

		/// <summary>
		/// Set by PlayCheckEffect and cleared by Update, so the refresh flag is raised once per
		/// played effect.
		/// </summary>
		private bool effectPlayed = false;
		
		#region ================= STATE
		public enum UNIT_STATE { Normal, Checked }
		public UNIT_STATE UnitState { get; private set; }
		
		#endregion
		
		#region ================= COLORS
		private static readonly Color cashNormalColor = new Color32(255, 220, 156, 255);
		private static readonly Color cardNormalColor = Color.white;
		/// <summary>
		/// Alpha 70 of 255 dims text and texture in the Checked state. The checked card background
		/// uses the same alpha.
		/// </summary>
		private static readonly Color checkedTextColor = new Color32 (255, 255, 255, 70);
		private static readonly Color cardBGNormalColor = new Color32(55, 180, 255, 255);
		private static readonly Color cardBGCheckedColor = new Color32(55, 180, 255, 70);

		/// <summary>
		/// Applied to RewardBox only after a check effect has finished.
		/// </summary>
		private static readonly Vector3 scaleRewardBoxDefault = new Vector3 (0.6f, 0.6f, 1.0f);
		#endregion
		
		#region ================= CALLBACKS
		
		/// <summary>
		/// labelDay and localPos are used only by Reset. state is used by both Reset and Refresh.
		/// item is read without a null check, so it must be set before Reset.
		/// </summary>
		public class Params : IDisposable
		{
			public string labelDay;
			public ConsecutionObject.UNIT_STATE state;
			public PackageItem item;
			public Vector3 localPos;

			public void Dispose()
			{
				labelDay = null;
				state 	= ConsecutionObject.UNIT_STATE.Normal;
				item 	= null;
				localPos = default(Vector3);
			}
		}
		
		
		/// <summary>
		/// Unlike the calendar cell, the slot stays active. Only the reward parts and check mark
		/// are hidden, and both effects are stopped.
		/// </summary>
		public void Initialize ()
		{
			gameObject.SetActive(true);
			
			RewardBox.gameObject.SetActive(false);
			RewardCardBox.gameObject.SetActive(false);
			CheckBox.gameObject.SetActive(false);
			RewardCashNum.gameObject.SetActive(false);
			
			ReceiveEffect.Stop();
			CheckEffect.Stop();
		}
		
		public void Reset(ConsecutionObject.Params p)
		{
			DayLabel.text 		= p.labelDay;
			transform.localPosition = p.localPos;
			
			InitRewardWithItem(p.item);
			SetVisualWithState(p.state);
		}

		public void Refresh(ConsecutionObject.Params p)
		{
			SetVisualWithState(p.state);
		}
		
		/// <summary>
		/// Quantity is written without digit grouping. CARD_PACK and other types show only the
		/// downloaded texture.
		/// </summary>
		private void InitRewardWithItem(PackageItem item)
		{
			RewardBox.gameObject.SetActive(true);
			RewardTex.gameObject.SetActive(true);
			RewardTex.SetTexture((TexturePath)item.IconDownloadPath, false, true, null);
			
			switch ((IconType)item.IconType.Value)
			{
				case IconType.NORMAL:
					RewardCashNum.gameObject.SetActive(true);
					RewardCashNum.text = item.Quantity.ToString();
					break;
						
				case IconType.CARD:
					RewardCardBox.gameObject.SetActive(true);
					RewardCardNum.gameObject.SetActive(true);
					RewardCardNum.text = item.Quantity.ToString();
					break;
			
				case IconType.CARD_PACK:
					// show tex
					break;
				default: break;
			}
		}
		#endregion
		
		#region ================= PRIVATE METHODS
		/// <summary>
		/// The state is stored in UnitState first. Normal restores the default text, texture and
		/// card background colors and hides the check mark. Checked dims them and shows the check
		/// mark.
		/// </summary>
		private void SetVisualWithState(ConsecutionObject.UNIT_STATE state)
		{
			UnitState = state;
			
			switch (state)
			{
				case UNIT_STATE.Normal:
					RewardCashNum.color = cashNormalColor;
					RewardCardNum.color = cardNormalColor;
					RewardCardBG.color = cardBGNormalColor;
					
					RewardTex.color = Color.white;
					RewardCardBG.color = cardBGNormalColor;
					
	 				CheckBox.gameObject.SetActive(false);
					break;
						
				case UNIT_STATE.Checked:
					RewardCashNum.color = checkedTextColor;
					RewardCardNum.color = checkedTextColor;
					
					RewardTex.color = checkedTextColor;
					RewardCardBG.color = cardBGCheckedColor;
					
	 				CheckBox.gameObject.SetActive(true);
		 			break;
						
				default: break;
			}
		}
		
		/// <summary>
		/// Both animation objects are activated before playing so they are visible while they run.
		/// </summary>
		public void PlayCheckEffect()
		{
			effectPlayed = true;
			
			ReceiveEffect.gameObject.SetActive(true);
			ReceiveEffect.ForcePlay(false);
		 	
			CheckEffect.gameObject.SetActive(true);
		 	CheckEffect.ForcePlay(true);
		 	
		}
		#endregion

		public void Update()
		{
			// Both animations must have stopped before the popup is asked to refresh; waiting for
			// only one would signal too early.
			if (effectPlayed && !ReceiveEffect.isPlaying && !CheckEffect.isPlaying) {
				AttendancePopup.NeedToRefreshConsecutive = true;
				effectPlayed = false;
				RewardBox.transform.localScale = scaleRewardBoxDefault;
			}
		}
	}
}
