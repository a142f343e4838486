/*
 * Reveals a set of cards in stages. An intro plays first, either the single-card background or a
 * normal or premium pack opening, followed by pages of 10, 5 or 1 cards. Child layouts and the
 * back key all call OnNext, which uses State to decide whether to advance the current intro, wait
 * for a page to finish, open the next page or end. CurrentCardIndex walks through the shuffled
 * card list, and the Result reports whether equip was chosen.
 */
using UnityEngine;

using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.menu;

namespace com.quaretra.superstar.app.popup
{
	//
	// 카드를 개봉하고 보여줌
	//
	public class CardGetPopup : Popup
	{
		#region const

		public class Params : Popup.Params
		{
			public CardObject.Params[] cardParams;				// 카드 파라메터
			public ItemCategory itemType;						// 아이템 종류
			public int packSpriteIndex;							// 팩 인덱스( 코드인덱스 아셋인덱스 다름 -_- )
			public bool isHideAutoEquipButton;					// 자동장착 감춤
		}

		public class Result : Popup.Result
		{
			public bool isEquip;		// 장착 여부
		}

		public enum TYPE
		{
			One,			// 하나의 형태
			Normal,			// 노말팩 일 경우
			Premium,		// 프리미엄 일경우
		}

		public enum STATE
		{
			Back,		// 카드 배경
			Card1X,		// 1장 카드
			Card5X,		// 5장 카드
			Card10X,	// 10장 카드
		}

		#endregion

		#region mono behaviour

		//
		// 뒷배경과 카드개봉배경
		public CardGetObject CardGet;					// 카드 개봉 배경과 아이템
		public CardPackOpenObject CardPackOpenNormal;	// 일반팩 개봉 배경
		public CardPackOpenObject CardPackOpenPremium;	// 프리미엄팩 개봉 배경

		//
		// 카드 를 보여주는 3종류
		public CardNewPageObject CardNew1X;				// 1장
		public CardNewPageObject CardNew5X;				// 5장
		public CardNewPageObject CardNew10X;			// 10장

		#endregion

		#region properity

		// 현재 구조 상태
		public STATE State{ get; protected set; }

		// pop의 형태
		public TYPE Type{ get; protected set; }

		// 현재 보고 있는 카드 인덱스
		public int CurrentCardIndex{ get; protected set;}

		// 넘겨야 하는지
		public bool IsNext{ get; private set; }

		#endregion

		#region method
		protected override void OnBuild()
		{
			Params p = (Params)ParamBuffer;

			if ( p.isHideAutoEquipButton == true )
			{
				// With the auto-equip button hidden, isEquip is preset to true without any tap;
				// otherwise OnEquip sets the same flag.
				Result q = (Result)RetBuffer; 
				q.isEquip = true;
			}

			// 초기화
			CurrentCardIndex 	= 0;
			IsNext 				= false;
			UnityExtension.ForceAwake( CardGet.gameObject );
			UnityExtension.ForceAwake( CardPackOpenNormal.gameObject );
			UnityExtension.ForceAwake( CardPackOpenPremium.gameObject );
			UnityExtension.ForceAwake( CardNew1X.gameObject );
			UnityExtension.ForceAwake( CardNew5X.gameObject );
			UnityExtension.ForceAwake( CardNew10X.gameObject );
			// All six layouts are closed before the intro is chosen, so only the one opened below
			// is visible.
			HideAll();

			// 카드셔플
			FastArray< CardObject.Params > shuffle = new FastArray< CardObject.Params >( p.cardParams.Length, p.cardParams );
			// Three sorts with a comparer returning a random -1, 0 or 1 (the int Range excludes
			// its upper bound) scramble the order; Trim writes the shuffled cards back into
			// p.cardParams, so every page reads them in this order.
			for ( int i = 0; i < 3; ++i )
			{
				shuffle.Sort(( CardObject.Params l, CardObject.Params r ) =>
				{
					return UnityEngine.Random.Range( -1, 2 );
				});
			}
			p.cardParams = shuffle.Trim( 0, p.cardParams.Length );

			// 팩 타입마다
			switch( p.itemType )
			{
				case ItemCategory.CARD_PACK_NORMAL:
				{
					// 코드로의 진입
					if ( p.packSpriteIndex != -1 )
					{
						Type = TYPE.Normal;
						OpenNormalLayout();
					}
					else
					{
						Type = TYPE.One;
						OpenOneLayout(false);
					}
					break;
				}

				case ItemCategory.CARD_PACK_PREMIUM:
				{
					// 코드로의 진입
					if ( p.packSpriteIndex != -1 )
					{
						Type = TYPE.Premium;
						OpenPremiumLayout();
					}
					else
					{
						Type = TYPE.One;
						OpenOneLayout(false);
					}
					break;
				}

				case ItemCategory.CARD_PACK_SPECIAL:
				{
					Type = TYPE.One;
					OpenOneLayout(false);
					break;
				}

				case ItemCategory.CARD_PACK_EVENT:
				{
					Type = TYPE.One;
					// Only event packs pass true to the single-card intro; special and unknown
					// categories use the plain one.
					OpenOneLayout(true);
					break;
				}

				default:
				{
					Type = TYPE.One;
					OpenOneLayout(false);
					break;
				}
			}

		}

		// 모두 숨김
		protected void HideAll()
		{
			CardGet.Close();
			CardPackOpenNormal.Close();
			CardPackOpenPremium.Close();
			CardNew1X.Close();
			CardNew5X.Close();
			CardNew10X.Close();
		}

		// 한장 열기
		protected void OpenOneLayout(bool isEventCard)
		{
			State = STATE.Back;
			CardGet.Open( isEventCard, OnNext );
		}

		// 노말 팩 열기
		protected void OpenNormalLayout()
		{
			State = STATE.Back;

			Params p = (Params)ParamBuffer;
			CardPackOpenNormal.RefreshPackInfo( p.packSpriteIndex, LocaleControl.GetString( 120103001 ) );
			CardPackOpenNormal.Open( OnNext );
		}

		// 프리미엄 팩 열기
		protected void OpenPremiumLayout()
		{
			State = STATE.Back;

			Params p = (Params)ParamBuffer;
			CardPackOpenPremium.RefreshPackInfo( p.packSpriteIndex, LocaleControl.GetString( 120103001 ) );
			CardPackOpenPremium.Open( OnNext );
		}

		// 카드 1장을 개봉
		protected void OpenNewCard1XLayout()
		{
			Params p = (Params)ParamBuffer;

			// 카드 1장
			CardObject.Params card = p.cardParams[CurrentCardIndex++];
			CardNew1X.NewCards[0].Refresh( card );

			// 정보를 채운후 보여지는것만 다시 보여준다
			State = STATE.Card1X;
			IsNext = CurrentCardIndex < p.cardParams.Length ? true : false;
			CardNew1X.Open( OnNext, OnEquip, IsNext, p.isHideAutoEquipButton, p.cardParams.Length );
		}

		// 카드 5을 개봉
		protected void OpenNewCard5XLayout()
		{
			Params p = (Params)ParamBuffer;

			// Takes exactly five cards with no bounds check; callers choose this layout only when
			// at least five remain, and CardNew5X.NewCards needs five slots.
			const int max = 5;

			// 카드 5장
			for ( int i = 0; i < max; i++ )
			{
				CardObject.Params card = p.cardParams[CurrentCardIndex++];
				CardNew5X.NewCards[i].Refresh( card );
			}

			// 정보를 채운후 보여지는것만 다시 보여준다
			State = STATE.Card5X;
			IsNext = CurrentCardIndex < p.cardParams.Length ? true : false;
			CardNew5X.Open( OnNext, OnEquip, IsNext, p.isHideAutoEquipButton, p.cardParams.Length );
		}

		// 카드 10장을 개봉
		protected void OpenNewCard10XLayout()
		{
			Params p = (Params)ParamBuffer;

			const int max = 10;

			// 카드 10장
			for ( int i = 0; i < max; i++ )
			{
				CardObject.Params card = p.cardParams[CurrentCardIndex++];
				CardNew10X.NewCards[i].Refresh( card );
			}

			// 정보를 채운후 보여지는것만 다시 보여준다
			State = STATE.Card10X;
			IsNext = CurrentCardIndex < p.cardParams.Length ? true : false;
			CardNew10X.Open( OnNext, OnEquip, IsNext, p.isHideAutoEquipButton, p.cardParams.Length );
		}

		#endregion

		#region popup actions

		// 장착함
		private void OnEquip()
		{
			Result q = (Result)RetBuffer; 
			q.isEquip = true;
		}

		// 다음으로
		private void OnNext()
		{
			Params p = (Params)ParamBuffer;

			// The State set by the last opened layout selects the handler.
			switch( State )
			{
				// 카드 배경일 경우
				case STATE.Back: NextBack( p.cardParams.Length ); break;

				case STATE.Card1X: NextCard1X(); break;
				case STATE.Card5X: NextCard5X( p.cardParams.Length ); break;
				case STATE.Card10X: NextCard10X( p.cardParams.Length ); break;
			}
		}

		// 각각 처리
		private void NextBack( int maxCount )
		{
			switch( Type )
			{
				case TYPE.One:
				{
					// While the intro is in its Loop state, a tap only advances that intro; once
					// past Loop, the next tap closes it and opens the first card page.
					if ( CardGet.State == CardGetObject.STATE.Loop )
					{
						CardGet.OnNext();
						return;
					}
					CardGet.Close();
					break;
				}

				case TYPE.Normal:
				{
					if ( CardPackOpenNormal.State == CardPackOpenObject.STATE.Loop )
					{
						CardPackOpenNormal.OnNext();
						return;
					}
					CardPackOpenNormal.Close();
					break;
				}

				case TYPE.Premium:
				{
					if ( CardPackOpenPremium.State == CardPackOpenObject.STATE.Loop )
					{
						CardPackOpenPremium.OnNext();
						return;
					}
					CardPackOpenPremium.Close();
					break;
				}
			}
			HideAll();

			// Page size follows the remaining count: 12 cards give a 10-card page then two 1-card
			// pages; 7 cards give a 5-card page then two 1-card pages.
			int r = maxCount - CurrentCardIndex;
			if ( 10 <= r )
			{
				OpenNewCard10XLayout();
			}
			else if ( 5 <= r )
			{
				OpenNewCard5XLayout();
			}
			else
			{
				OpenNewCard1XLayout();
			}
		}
	
		// 각각 처리
		private void NextCard1X()
		{
			// Taps made before the page has finished are ignored.
			if ( CardNew1X.IsDone )
			{
				// 다음으로
				if ( IsNext == true )
				{
					SoundFx.Play( AssetControl.SOUND_SELECT );
					HideAll();
					OpenNewCard1XLayout();
				}
				// 끝
				else
				{
					NextEnd();
				}
			}
		}

		// 각각 처리
		private void NextCard5X( int maxCount )
		{
			if ( CardNew5X.IsDone )
			{
				// 다음으로
				if ( IsNext == true )
				{
					SoundFx.Play( AssetControl.SOUND_SELECT );
					HideAll();
					// After a 5-card page the remainder can only shrink, so only 5-card or 1-card
					// pages can follow.
					int r = maxCount - CurrentCardIndex;
					if ( 5 <= r )
					{
						OpenNewCard5XLayout();
					}
					else
					{
						OpenNewCard1XLayout();
					}
				}
				// 끝
				else
				{
					NextEnd();
				}
			}
		}

		// 각각 처리
		private void NextCard10X( int maxCount )
		{
			if ( CardNew10X.IsDone )
			{
				// 다음으로
				if ( IsNext == true )
				{
					SoundFx.Play( AssetControl.SOUND_SELECT );
					HideAll();
					int r = maxCount - CurrentCardIndex;
					if ( 10 <= r )
					{
						OpenNewCard10XLayout();
					}
					else if ( 5 <= r )
					{
						OpenNewCard5XLayout();
					}
					else
					{
						OpenNewCard1XLayout();
					}
				}
				// 끝
				else
				{
					NextEnd();
				}
			}
		}

		// 진짜 마지막
		private void NextEnd()
		{
			// Closes the popup with the Result, which carries isEquip.
			Ok();
		}

		// 뒤로가기 막기
		public override void OnBack()
		{
			// Back advances the reveal like a tap instead of closing, so the sequence cannot be
			// skipped.
			OnNext();
		}

		// 결과 생성
		protected override Popup.Result AllocResultType()
		{
			// Supplies the Result subclass that RetBuffer is cast to in OnBuild and OnEquip.
			return new Result();
		}
		#endregion
	}
}
