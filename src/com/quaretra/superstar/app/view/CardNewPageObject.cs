/*
 * Reveals the NewCards array one card at a time, one per AppearTimeInterval seconds. Once every
 * card has finished appearing, it starts their loops and enables the buttons. Open resets the
 * counters, readies each card, and picks which buttons show. Update drives the staggered
 * appearance. OnClick and OnEquip forward presses to the stored callbacks.
 */
using com.quaretra.superstar.app.control;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	using popup;
	
	/// <summary>
	/// 새로운 카드 획득하는 화면 - 전체
	/// </summary>
	public class CardNewPageObject : View
	{
		public UICache Base;

		public float AppearTimeInterval = 1f;
		public float AppearCheckTime { get; protected set; }

		public CardNewObject[] NewCards;
		int CardLength;

		public CommonButton BtnNext;
		public CommonButton BtnOk;
		public CommonButton BtnEquip;
		public int CurrentAppearIdx { get; protected set; }
		public int CurrentAppearCompleteIdx { get; protected set; }

		public bool IsDone
		{
			get
			{
				// With an empty NewCards array this is true right after Open, so Update never
				// reaches the step that enables the buttons.
				return NewCards.Length == CurrentAppearCompleteIdx;
			}
		}
		public delegate void OnCompleteCallback();

		public delegate void OnEquipCallback();
		
		public OnCompleteCallback Callback { get; protected set; }

		public OnEquipCallback EquipCallback { get; protected set; }
		
		public void Open(OnCompleteCallback callback, OnEquipCallback equipCallback, bool isNext, bool isNonEquip, int cardLength)
		{
			SoundFx.Play(AssetControl.SOUND_RECIVEWIND);
			
			Callback = callback;
			EquipCallback = equipCallback;
			Base.gameObject.SetActive(true);

			CurrentAppearIdx = CurrentAppearCompleteIdx = 0;
			// Timing starts at Open, so the first card waits a full interval. With an interval of
			// 1, cards appear 1, 2 and 3 seconds after Open.
			AppearCheckTime = Time.time;

			foreach(CardNewObject card in NewCards)
			{
				card.ReadyToAppear(); 
				
				Vector3 pos = card.Card.Glow.transform.localPosition;
				// Each card's Glow and every transform in Anims get z set to -1000. x and y are
				// kept.
				pos.z = -1000;
				card.Card.Glow.transform.localPosition = pos;
				
				foreach(UICache anim in card.Card.Anims)
				{
					pos = anim.transform.localPosition;
					pos.z = -1000;
					anim.transform.localPosition = pos;
				}
			}

			BtnNext.IsEnable = false;
			BtnOk.IsEnable = false;
			BtnEquip.IsEnable = false;

			// With isNonEquip only Next is shown, labelled by isNext. Otherwise isNext shows Next
			// alone, and its absence shows Ok and Equip together. All buttons stay disabled until
			// the reveal is done.
			if(isNonEquip)
			{
				BtnNext.Text = LocaleControl.GetString(isNext ? 120104002 : 120104001);
				BtnNext.gameObject.SetActive(true);
				BtnOk.gameObject.SetActive(false);
				BtnEquip.gameObject.SetActive(false);
			}
			else
			{
				BtnNext.Text = LocaleControl.GetString(120104002);
				BtnOk.Text = LocaleControl.GetString(120104001);
				BtnEquip.Text = LocaleControl.GetString(120104003);
				BtnNext.gameObject.SetActive(isNext);
				BtnOk.gameObject.SetActive(!isNext);
				BtnEquip.gameObject.SetActive(!isNext);
			}

			CardLength = cardLength;
		}
		
		public void Close()
		{
			Callback = null;
			EquipCallback = null;
			Base.gameObject.SetActive(false);
		}
		
		void Update()
		{
			if(!IsDone)
			{
				if(CurrentAppearIdx < NewCards.Length)
				{
					float d = Time.time - AppearCheckTime;
	
					if(AppearTimeInterval <= d)
					{
						AppearCheckTime = Time.time;
						NewCards[CurrentAppearIdx++].StartAppear();
					}
				}
				
				// The count is rebuilt from scratch each frame from every card's IsAppearComplete,
				// not incremented.
				CurrentAppearCompleteIdx = 0;
				foreach(CardNewObject card in NewCards)
				{
  					if(card.IsAppearComplete)
						++CurrentAppearCompleteIdx;
				}

				// This runs once, because IsDone stays true afterwards and the outer check then
				// skips the whole block.
				if(IsDone)
				{
					foreach(CardNewObject card in NewCards)
						card.StartLoop();

					BtnNext.IsEnable = true;
					BtnOk.IsEnable = true;
					BtnEquip.IsEnable = true;
				}
			}
		}

        void OnClick(GameObject go)
        {
        	SoundFx.Play(AssetControl.SOUND_SELECT);
        	
            if(Callback != null)
                Callback();
        }
		
		void OnEquip(GameObject go)
		{
			SoundFx.Play(AssetControl.SOUND_EQUIP);
			
			// Disabled before the callback, so equipping can be triggered only once per Open.
			BtnEquip.IsEnable = false;
			
			if(EquipCallback != null)
				EquipCallback();
		}
	}
}
