/*
 * Animates an EXP reward. OnBuild disables OK and hides the halo and particle objects. The
 * TotalExpAnimTask coroutine then counts up the gained EXP, including any event bonus, and fills
 * the gauge, rolling over level boundaries up to the player's max level. The level and EXP fields
 * are working state that the coroutine rewrites as levels are crossed, and OK is enabled only at
 * its end.
 */
using UnityEngine;
using System.Collections;

namespace com.quaretra.superstar.app.popup {
	public class ExpRewardPopup : Popup {
		public UICache Items;
		
		public UILabel GameExpText;
		public UILabel CurretnExpText;
		public UILabel MaxExpText;
		public UILabel ExpLevelText;
		public UILabel ExpBonusEventText;

		public UICache ExpBonusEventIcon;

		public UIFrameAnimationGauge ExpGauge;
		public UIFrameAnimationGauge RiseExpGauge;

		public UICache Exp;
		public UICache Level;
		public UICache MaxLevelExp;

		public UICache ExpValue;

		public UICache Halo;
		public UICache Particle;

		private int userMaxLevel;
		/// <summary>
		/// Accrued EXP at the current level's start. It is added to currentExp to give the absolute
		/// total passed to LevelControl.GetLevel, and replaced with the next level's AccrueExp on
		/// each level-up.
		/// </summary>
		private int currentLevel_AccrueExp;
		private int gameExp;
		private int bonusExp;
		private int totalGameExp;
		private int maxExp;
		private float currentExp;
		private bool isEvent;

		public class Params : Popup.Params {
			public control.contents.ProvideControl.TYPE reward;

			public int exp;
			public int nextLevel;
			public bool isLevelUp;
		}

		/// <summary>
		/// Durations in seconds for the gauge fill and the bonus count-up.
		/// </summary>
		public float TotalExpAnimTime = 1.2f;
		public float BonusExpAnimTime = 0.5f;

		protected override void OnBuild() {
			base.OnBuild();

			Params param = (Params)ParamBuffer;

			BtnOkAsCommon.IsEnable = false;
			
			Halo.gameObject.SetActive( false );
			Particle.gameObject.SetActive( false );
			
			Halo.animation.ForcePlay( true );
			Particle.animation.ForcePlay( true );
		}

		private IEnumerator TotalExpAnimTask() {
			WaitForEndOfFrame wfef = new WaitForEndOfFrame();
			Params param = (Params)ParamBuffer;
			
			// Both branches wait 1.3 seconds in total; the event branch plays the bonus sound 0.8
			// seconds in.
			if (isEvent) {
				yield return new WaitForSeconds( 0.8f );
				
				SoundFx.Play( control.AssetControl.SOUND_BOUNS );
				
				yield return new WaitForSeconds( 0.5f );
			} else {
				yield return new WaitForSeconds( 1.3f );
			}
			
			float progress;
			if (isEvent) {
				progress = 0f;
				float expAnimStartTime = Time.time;
				do {
					float delta = Time.time - expAnimStartTime;
					progress = Mathf.Clamp01(delta / BonusExpAnimTime);

					// Counts from gameExp up to gameExp plus bonusExp: with 200 and 100 at
					// progress 0.5 the label shows 250. After the loop, totalGameExp is written so
					// the label ends on the exact value.
					int riseGameExp = (int)(gameExp + bonusExp * progress);
					GameExpText.text = string.Format("{0} EXP", riseGameExp.ToCommaSeparatedString());
					yield return wfef;
				} while( progress < 1f );
				GameExpText.text = string.Format("{0} EXP", totalGameExp.ToCommaSeparatedString());
			}
			
			SoundFx.Play( control.AssetControl.SOUND_EXP_LOOP );
			
			progress = 0f;
			int nextLevel = 0;
			float expAnimStartTime2 = Time.time;
			// The fixed start and duration time the whole fill and end the loop. expAnimStartTime2
			// and TotalExpAnimTime restart at each level-up, so progress runs over the remaining
			// gain.
			float fixedExpAnimStartTime = expAnimStartTime2;
			float fixedTotalExpAnimTime = TotalExpAnimTime;
			
			float timeProgress = 0f;
			int totalAccrueExp = currentLevel_AccrueExp + (int)currentExp + totalGameExp;
			// Caps the gain at the max level's AccrueExp. With a cap of 10000, a level start of
			// 9500, current EXP of 200 and a gain of 800, totalGameExp becomes 300.
			control.contents.LevelControl.Data maxLevelData = control.contents.LevelControl.Find( (short)userMaxLevel );
			if ( null != maxLevelData ) {
				if (totalAccrueExp > maxLevelData.AccrueExp) {
					totalGameExp = maxLevelData.AccrueExp - (currentLevel_AccrueExp + (int)currentExp);
				}
			}
			do {
				float deltaTime = Time.time - expAnimStartTime2;
				progress = Mathf.Clamp01(deltaTime / TotalExpAnimTime);
				timeProgress = Mathf.Clamp01((Time.time - fixedExpAnimStartTime) / fixedTotalExpAnimTime);

				float totalExp = currentExp + totalGameExp * progress;
				if (totalExp >= maxExp) {
					nextLevel = control.contents.LevelControl.GetLevel( (int)totalExp + currentLevel_AccrueExp );
					ExpLevelText.text = nextLevel.ToString();
					
					if (nextLevel < userMaxLevel) {
						MaxLevelExp.gameObject.SetActive( false );
						
						Level.gameObject.SetActive( true );
						ExpValue.gameObject.SetActive( true );
						control.contents.LevelControl.Data nextLevelData = control.contents.LevelControl.Find( (short)nextLevel );
						if ( null != nextLevelData ) {
							TotalExpAnimTime = TotalExpAnimTime - deltaTime;
							expAnimStartTime2 = Time.time;
							deltaTime = Time.time - expAnimStartTime2;
							progress = Mathf.Clamp01(deltaTime / TotalExpAnimTime);

							// Carries the overflow into the new level: currentExp 80, a gain of 50
							// and maxExp 100 leave 30 to fill from zero.
							totalGameExp = (int)(currentExp + totalGameExp - maxExp);

							currentExp = 0f;
							maxExp = nextLevelData.Exp;
							currentLevel_AccrueExp = nextLevelData.AccrueExp;
							totalExp = currentExp + totalGameExp * progress;

							ExpGauge.Value = 0f;
							MaxExpText.text = string.Format("{0} EXP", maxExp.ToCommaSeparatedString());
						}
					} else {
						ExpValue.gameObject.SetActive( false );
						
						Level.gameObject.SetActive( true );
						MaxLevelExp.gameObject.SetActive( true );

						ExpGauge.Value = 0f;
						// At max level, a timeProgress of 2 ends the loop after this frame, with
						// the gauge at zero.
						timeProgress = 2f;
					}
				}

				CurretnExpText.text = ((int)totalExp).ToCommaSeparatedString();
				if (nextLevel < userMaxLevel) {
					RiseExpGauge.Value = Mathf.Clamp01((float)totalExp / maxExp);
				} else {
					RiseExpGauge.Value = 0f;
				}

				yield return wfef;	
			} while( timeProgress < 1f );
			
			// Writes the end value directly, so the label and gauge finish on currentExp plus
			// totalGameExp whatever the last frame's progress was.
			CurretnExpText.text = ((int)(currentExp + totalGameExp)).ToCommaSeparatedString();
			if (nextLevel < userMaxLevel) {
				RiseExpGauge.Value = Mathf.Clamp01((float)(currentExp + totalGameExp) / maxExp);
			} else{
				RiseExpGauge.Value = 0f;
			}

			BtnOkAsCommon.IsEnable = true;
			yield return wfef;
		}
	}
}
