/*
 * Runs a card enhancement popup. It shows the selected card and its first material. On Try it
 * sends the enhancement request, then plays one success or failure result per material, in order.
 * OnTry copies the selected card into PrevCardItem before the request. When the request returns
 * Ok, the outcomes for each material go into ResultContext, and Update moves from Starting to
 * Result once the opening animation ends. OpenResultLayout shows the outcome at MaterialIndex and
 * advances the index; OnNext then either shows the next material and its outcome or closes with
 * Ok, while payment failures close through a notice popup and flags in Result.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.client.storage;
using com.quaretra.superstar.client.common.csv;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.model.user;
using com.quaretra.superstar.client.network.response;
using com.quaretra.superstar.client.common;
using com.quaretra.superstar.app.control.contents.bank;

namespace com.quaretra.superstar.app.popup
{
	public class CardIntensifyPopup : Popup
	{
		/// <summary>
		/// Arrow is the idle state before a successful request, Starting waits for the opening
		/// animation to end, and Result means an outcome is on screen and OnNext may advance.
		/// </summary>
		public enum STATE
		{
			Arrow = 0,
			Starting = 1,
			Result = 2
		}

		/// <summary>
		/// Flags the opener reads after close: isMaxLevel is set once the request returns Ok, and
		/// each of the other two is set only when the notice for its failure is dismissed.
		/// </summary>
		public class Result : Popup.Result
		{
			public bool isMaxLevel;
			public bool isNotEnough;
			public bool isMissMatchPrice;
		}

		public class Params : Popup.Params
		{
			public TexturePath succeedPath;
			public TexturePath failedPath;
			/// <summary>
			/// One price per material, read by SendCardIntensify at the same index as
			/// materialCardItem; it is also passed to Intensify together with priceRate.
			/// </summary>
			public List<int> price;
			public short priceRate;
			
			public InventoryControl.CardItem selectCardItem;
			public FastArray<InventoryControl.CardItem> materialCardItem;
		}
		
		public UICache Body;
		public CommonButton BtnTry;
		public UICache Particle;
		public CardObject SelectCard;
		public CardObject MaterialCard;
		public CardObject NewCard;
		public CardInfoAbility Ability;
		public UITexture Succeed;
		public UITexture Failed;
		public AnimationClip ArrowAnim;
		public AnimationClip StartingAnim;
		public AnimationClip SucceedAnim;
		public AnimationClip FailedAnim;
		
		private STATE State;
		/// <summary>
		/// Index of the next outcome to show in ResultContext, and of the material card shown with
		/// it.
		/// </summary>
		private int MaterialIndex;
		/// <summary>
		/// True while another outcome remains after the one on screen; OnNext uses it to choose
		/// between showing the next material and closing.
		/// </summary>
		private bool IsNext;
		/// <summary>
		/// Outcomes from the Ok response, one per material, copied in the order the response
		/// returns them.
		/// </summary>
		private List<CardIntensifyResult> ResultContext;
		/// <summary>
		/// Card shown as the starting point for level gains; ResultSucceed moves it up one level
		/// per success, so a gain of several levels is shown one level at a time.
		/// </summary>
		private InventoryControl.CardItem PrevCardItem;
		
		public bool IsRLayout
		{
			get;
			private set;
		}
		
		protected override void OnBuild ()
		{
			Params param = (Params)ParamBuffer;
			
			if ( param.selectCardItem != null )
			{
				IsRLayout = param.selectCardItem.IsRCard;
			}
			
			// R cards get their own button label; other cards get one label and colour below the
			// max level and another at the max level.
			if ( IsRLayout == true )
			{
				BtnTry.Text = LocaleControl.GetString (50504003);
			}
			else
			{
				if ( param.selectCardItem.IsMaxLevel == false )
				{
					BtnTry.Text = LocaleControl.GetString (120204004);
					BtnTry.Box.sprite.color = new Color32 (0, 183, 238, 255);
				}
				else
				{
					BtnTry.Text = LocaleControl.GetString (120204005);
					BtnTry.Box.sprite.color = new Color32 (0, 226, 133, 255);
				}
			}
			
			Succeed.SetTexture ( param.succeedPath, true, true );
			Failed.SetTexture ( param.failedPath, true, true );
			
			// Resets the per-try state, so the first material is shown with no results yet.
			State = STATE.Arrow;
			MaterialIndex = 0;
			IsNext = true;
			ResultContext = new List<CardIntensifyResult> ();
			PrevCardItem = null;
			
			SelectCard.Refresh ( ViewControl.GetCardViewData ( CardControl.SIZE.Large, param.selectCardItem ) );
			
			if ( param.selectCardItem.IsRCard == true )
			{
				SelectCard.PlayAnimation ( false );
			}
			
			// Only the first material is shown here; OnNext swaps in later ones as their outcomes
			// are shown.
			InventoryControl.CardItem material = param.materialCardItem[MaterialIndex];
			
			MaterialCard.Refresh ( ViewControl.GetCardViewData ( CardControl.SIZE.Large, material ) );
			
			if ( material.IsRCard == true )
			{
				MaterialCard.PlayAnimation ( false );
			}
			
			CardInfoAbility.Params data = ViewControl.GetAbilityInfoViewData ( param.selectCardItem );
			
			Ability.Refresh ( data );
		}
		
		/// <summary>
		/// Polls every frame. Starting is set only in the Ok callback, so if the opening clip ended
		/// before the server answered, the first result appears on the very next frame.
		/// </summary>
		private void Update ()
		{
			if ( State == STATE.Starting && Body.animation.isPlaying == false )
			{
				State = STATE.Result;
				OpenResultLayout ();
			}
		}
		
		private void OnTry ()
		{
			Params param = (Params)ParamBuffer;
			Result result = (Result)RetBuffer;
			
			// A try needs a selected card and at least one material; otherwise the press does
			// nothing.
			if ( param.selectCardItem != null && param.materialCardItem != null && 0 < param.materialCardItem.Count )
			{
				// The back button stays locked from here on; nothing in this popup releases it.
				param.backBtnLock = true;
				
				// The opening clip starts before the server answers, while State is still Arrow,
				// so Update ignores it until the Ok callback changes the state.
				Body.ChangeAnimByClip ( StartingAnim);
				Body.animation.ForcePlay ( true );
				
				// A new CardItem built from the selected card's Raw data before Intensify runs; it
				// is the baseline that later success displays step up from.
				PrevCardItem = new InventoryControl.CardItem ( param.selectCardItem.Raw );
				
				InventoryControl.Intensify ( param.selectCardItem, param.materialCardItem, param.price, param.priceRate, (InventoryControl.INTENSIFY_RESULT in_result, client.model.account.CardIntensify cardIntensify ) => {
					
					switch ( in_result )
					{
					case InventoryControl.INTENSIFY_RESULT.Ok :
						State = STATE.Starting;
						// With WrapMode.Once the clip stops at its end, so Update can see
						// isPlaying turn false and open the first result.
						Body.animation.wrapMode = WrapMode.Once;

						// Read after Intensify returns Ok, so it reflects the selected card as it
						// stands after the request.
						result.isMaxLevel = param.selectCardItem.IsMaxLevel;
						
						for ( int i = 0; i < cardIntensify.result.Length; i++ )
						{
							ResultContext.Add (cardIntensify.result[i]);
						}

						SendCardIntensify();
						
						break;
						
					case InventoryControl.INTENSIFY_RESULT.NotEnoughGold :
						Intensify_Except_NotEnough (); break;
						
					case InventoryControl.INTENSIFY_RESULT.MissMatchPrice :
						Intensify_Except_MissMatch_Price (); break;
					}
				});
			}
		}

		/// <summary>
		/// Sends analytics. First comes one try event for the selected card, labelled with its
		/// grade and level joined by a dot. Then, for each stored outcome, four events follow: an
		/// outcome event, an event for the material at the same index, the price as a negative
		/// economy amount, and the price as a positive record. Materials and prices are read at the
		/// outcome's index, so both lists need at least as many entries as ResultContext.
		/// </summary>
		private void SendCardIntensify()
		{
			Params param = (Params)ParamBuffer;
			
			string grade = param.selectCardItem.Grade + "." + param.selectCardItem.Level;
			
			SYSALIXTapjoyControl.TrackEvent(
				"Card",
				"IntensifyTry",
				param.selectCardItem.Card.GroupCode.ToString(),
				param.selectCardItem.Card.ArtistCode.ToString(),
				grade,
				(long)1,
				null, 
				0, 
				null, 
				0);
			
			for ( int i = 0; i < ResultContext.Count; i++ )
			{
				string str = "Success";
				SYSALIXTapjoyControl.TrackEvent(
					"Card",
					"Intensify" + str,
					param.selectCardItem.Card.GroupCode.ToString(),
					param.selectCardItem.Card.ArtistCode.ToString(),
					grade,
					(long)1,
					null, 
					0, 
					null, 
					0);
				
				string material = param.materialCardItem[i].Grade + "." + param.materialCardItem[i].Level;
				SYSALIXTapjoyControl.TrackEvent(
					"Card",
					"IntensifyMaterial",
					param.materialCardItem[i].Card.GroupCode.ToString(),
					param.materialCardItem[i].Card.ArtistCode.ToString(),
					material,
					(long)1,
					null, 
					0, 
					null, 
					0);
				
				SYSALIXTapjoyControl.TrackEvent(
					"Economy",
					"Rhythm Point",
					"Inventory",
					"Intensify",
					"Quantity",
					(long)(-param.price[i]),
					null, 
					0, 
					null, 
					0);
				
				SYSALIXTapjoyControl.TrackEvent(
					"Card",
					"IntensifyPrice",
					material,
					null,
					"Rhythm Point",
					(long)param.price[i],
					null, 
					0, 
					null, 
					0);
			}
		}

		/// <summary>
		/// Hides this popup and shows a notice. Only when that notice is dismissed is isNotEnough
		/// set and this popup closed with Close, not Ok, so the opener can tell this exit apart.
		/// </summary>
		private void Intensify_Except_NotEnough ()
		{
			Result result = (Result)RetBuffer;

			Hide ();
			
			Popup.Params param = new Popup.Params ();
			param.icon = LocaleControl.GetString ( 60401001 );
			param.title = LocaleControl.GetString ( 60402001 ); 
			param.message = LocaleControl.GetString ( 60403002 );
			param.btnOkText = LocaleControl.GetString ( 60404001 );
			
			Popup.Open ( "Popup_Notice_1Btn", param, (Popup open, Popup.Result btn) => {
				result.isNotEnough = true;
				Close ();
			});
		}
		
		/// <summary>
		/// Same flow as the not-enough-gold case, but with the price-mismatch texts, and it sets
		/// isMissMatchPrice before Close.
		/// </summary>
		private void Intensify_Except_MissMatch_Price ()
		{
			Result result = (Result)RetBuffer;

			Hide ();
			
			Popup.Params param = new Popup.Params ();
			param.icon = LocaleControl.GetString ( 52011001 );
			param.title = LocaleControl.GetString ( 52012001 ); 
			param.message = LocaleControl.GetString ( 52013001 );
			param.btnOkText = LocaleControl.GetString ( 52014001 );
			
			Popup.Open ( "Popup_Notice_1Btn", param, (Popup open, Popup.Result btn) => {
				result.isMissMatchPrice = true;
				Close ();
			});
		}

		/// <summary>
		/// Plays the sound and animation for the outcome at MaterialIndex, then advances the index
		/// and sets IsNext and the OK label. With three outcomes, the first call leaves
		/// MaterialIndex 1 and IsNext true; the third leaves MaterialIndex 3 and IsNext false, so
		/// the next OnNext calls Ok.
		/// </summary>
		private void OpenResultLayout ()
		{
			Params param = (Params)ParamBuffer;
			
			CardIntensifyResult result = ResultContext[MaterialIndex];
			
			if ( result == CardIntensifyResult.Succeed )
			{
				SoundFx.Play ( AssetControl.SOUND_POWERUPSUCCESS );
				
				ResultSucceed ();
			}
			else
			{
				SoundFx.Play ( AssetControl.SOUND_POWERUPFAIL );
				
				ResultFailed ();
			}
			
			MaterialIndex++;
			
			if ( MaterialIndex < ResultContext.Count )
			{
				IsNext = true;
				BtnOkText = LocaleControl.GetString ( 120204003 );
			}
			else
			{
				IsNext = false;
				BtnOkText = LocaleControl.GetString( 120204001 );
			}
		}
		
		private void ResultSucceed ()
		{
			Params param = (Params)ParamBuffer;
			
			InventoryControl.CardItem card = null;
			
			int delta_score = 0; 
			int delta_energy = 0;
			
			BtnOkAsCommon.IsActiveAnim = (IsRLayout == true ? true : false);
			
			
			if( PrevCardItem != null )
			{
				int _score = PrevCardItem.Score;
				int _energy = PrevCardItem.Energy;
				// Each success is shown as one level above the card shown before it.
				int _level = PrevCardItem.Level+1;

				// 이전레벨 + 1 이 추가량이다.
				// 선택된 재료카드의 레벨이 높으면 이전레벨 + 1 로 레벨 표기해 준다.
				// 연출이다...
				if( _level < param.selectCardItem.Level )
				{
					PrevCardItem.Level = (short)_level;
					 
					// CarGrade C~Max 까지
					int maxLevelPerGrade = 0;
					// Counts the CardGrade values from C to Max inclusive; the count is used as
					// the step per grade in the balance table key.
					for( CardGrade grade = CardGrade.C ; grade <= CardGrade.Max ; grade ++ )
					{
						maxLevelPerGrade++;;
					}

					// Key = grade × step + (level − 1). If the step were 5, grade 2 at level 4
					// would give 2×5+3 = 13.
					short level_index = (short)( (short)PrevCardItem.Grade * (short)maxLevelPerGrade + ( PrevCardItem.Level - 1 ) );

					CardBalanceData balance_data = Storage<short, CardBalanceData>.Find (level_index);
					
					// The shown stats are the midpoints of the balance ranges. For example,
					// minScore 100 and maxScore 140 give 120; integer division drops any half.
					PrevCardItem.Score = (short)( ( balance_data.minScore + balance_data.maxScore )/ 2 );
					PrevCardItem.Energy = (short)( ( balance_data.minEnergy + balance_data.maxEnergy ) / 2 );
					
					card = PrevCardItem;
					delta_score = PrevCardItem.Score - _score;
					delta_energy = PrevCardItem.Energy - _energy;
				}
				else	// 선택된 강화재료의 레벨이 낮으면 강화재료의 레벨을 표시한다.
				{
					card = param.selectCardItem;
					delta_score = param.selectCardItem.Score-PrevCardItem.Score;
					delta_energy = param.selectCardItem.Energy-PrevCardItem.Energy;
					
					// From here PrevCardItem is the selected card itself. Later successes take
					// this branch again and show its real stats, with deltas of zero.
					PrevCardItem = card;
				}
			}
			
			// Moves NewCard's glow and each of its animation objects to z −500 before the success
			// clip plays.
			Vector3 v;
			v = NewCard.Glow.transform.localPosition;
			v.z = -500.0f;
			NewCard.Glow.transform.localPosition = v;
			
			foreach( UICache animObj in NewCard.Anims )
			{
				v = animObj.transform.localPosition;
				v.z = -500.0f;
				animObj.transform.localPosition = v;
			}
			
			CardInfoAbility.Params abilityData = ViewControl.GetAbilityInfoViewData ( card );
			
			if ( IsRLayout == true )
			{
				CardInfoAbility.ParamAnimGauge paramAnim = new CardInfoAbility.ParamAnimGauge();
				paramAnim.deltaScore = delta_score;

				// The previous score is rebuilt as the new score minus the delta, which works for
				// both branches above.
				int scorePrev = card.Score - delta_score;

				int levelPrev = InventoryControl.ScoreRCard( scorePrev );
				float maxgage = InventoryControl.ModRCardTierValue( levelPrev );
				// The starting bar value is ModRCardTierValue of the previous score's ScoreRCard
				// result, divided by MaxRCardTierRange; barValueFunc applies the same mapping to
				// each animated score.
				paramAnim.barValuePrev 		= maxgage / InventoryControl.MaxRCardTierRange;
				paramAnim.scoreColorPrev 	= InventoryControl.ScoreRCardTier( scorePrev );
				
				paramAnim.timeDelay	= 1.0f;
				paramAnim.timeLength = 1.0f;

				// Maps progress 0..1 onto the score range. From 100 to 120, progress 0.5 gives
				// 110, and barValueFunc and scoreColorFunc are evaluated on that value.
				paramAnim.ScoreFunc = (float progress) => {
					return Mathf.Lerp( (float)scorePrev, (float)card.Score, progress );
				};
				
				paramAnim.barValueFunc = (float score) => {
					float level 	= InventoryControl.ScoreRCard( score );
					float barvalue 	= InventoryControl.ModRCardTierValue( level );
					return barvalue / InventoryControl.MaxRCardTierRange;
				};

				paramAnim.scoreColorFunc = (float score) => {
					return InventoryControl.ScoreRCardTier( (int)score );
				};

				Ability.Refresh_RCardAnimGauge ( abilityData, paramAnim );
				
				Ability.RefreshRise ( abilityData, delta_score, delta_energy );
			}
			else
			{
				Ability.Refresh ( abilityData );
				Ability.RefreshRise ( abilityData, delta_score, delta_energy );
			}
			
			NewCard.Refresh ( ViewControl.GetCardViewData ( CardControl.SIZE.Large, card ) );
			
			Body.ChangeAnimByClip ( SucceedAnim );			
			Body.animation.ForcePlay ( true );
			
			Particle.animation.ForcePlay ( true );
		}
		
		private void ResultFailed ()
		{
			Params param = (Params)ParamBuffer;
			
			InventoryControl.CardItem card = null;
			
			BtnOkAsCommon.IsActiveAnim = false;
			
			// Keeps the card already on display: the stepped copy while it is still below the real
			// level, otherwise the real card. No rise values are shown on failure.
			if ( PrevCardItem.Level < param.selectCardItem.Level )
			{
				card = PrevCardItem;
			}
			else
			{
				card = param.selectCardItem;
			}
			
			CardInfoAbility.Params abilityData = ViewControl.GetAbilityInfoViewData ( card );
			
			Ability.Refresh ( abilityData );
			
			CardObject.Params cardParam = ViewControl.GetCardViewData ( CardControl.SIZE.Large, card );
			
			NewCard.Refresh (cardParam);
			
			if ( param.selectCardItem.IsRCard == true )
			{
				NewCard.PlayAnimation ( false );
			}
			
			Body.ChangeAnimByClip ( FailedAnim );			
			Body.animation.ForcePlay ( true );

			Particle.animation.ForcePlay ( true );
		}
		
		/// <summary>
		/// Gives the same readiness check that OnNext uses: an outcome is on screen and its
		/// animation has ended.
		/// </summary>
		public bool canNext ()
		{
			if ( State == STATE.Result && Body.animation.isPlaying == false )
			{
				return true;
			}
			
			return false;
		}
		
		private void OnNext ( GameObject go )
		{
			Params param = (Params)ParamBuffer;
			Result result = (Result)RetBuffer;
			
			// Presses during the opening or result animation are ignored.
			if ( State == STATE.Result && Body.animation.isPlaying == false )
			{
				BtnOkAsCommon.IsActiveAnim = false;
				
				if ( IsNext == true )
				{
					// MaterialIndex already points past the outcome just shown, so this loads the
					// material that belongs to the next outcome.
					InventoryControl.CardItem material = param.materialCardItem[MaterialIndex];
				
					CardObject.Params cardParam = ViewControl.GetCardViewData ( CardControl.SIZE.Large, material );
				
					MaterialCard.Refresh ( cardParam );
					
					if ( material.IsRCard == true )
					{
						MaterialCard.PlayAnimation ( false );
					}
					
					OpenResultLayout ();
				}
				else
				{
					Ok ();
				}
			}
		}
		
		/// <summary>
		/// Makes RetBuffer hold this popup's Result subclass, so the casts to Result in this class
		/// succeed.
		/// </summary>
		protected override Popup.Result AllocResultType ()
		{
			return new Result ();
		}
	}
}
