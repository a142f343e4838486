/*
 * Controls one card in a new-card reveal. The card moves through Ready, then Appear via
 * StartAppear with its animation, then Stopped when Update sees that animation end, then Loop via
 * StartLoop, which shows the card's reflection. IsAppearComplete reports Stopped or Loop.
 */
using com.quaretra.superstar.app.control;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	using popup;
	
	/// <summary>
	/// 새로 획득한 카드 - 낱개
	/// </summary>
	public class CardNewObject : View
	{
		public UICache Base;
		public CardObject Card;
		
		public enum STATE
		{
			Ready,
			Appear,
			Stopped,
			Loop,
		}
		public STATE State { get; protected set; } 

		public void Refresh(CardObject.Params p)
		{
			Card.Refresh(p);
		}

		public void ReadyToAppear()
		{
			State = STATE.Ready;
			Base.AnimationPlayAndShow(false, true);

			Card.HideReflection();
		}

		public void StartAppear()
		{
			SoundFx.Play(AssetControl.SOUND_CARDRECIEVE);
			
			State = STATE.Appear;
			Base.AnimationPlayAndShow(true, true); 
		}
		
		void Update()
		{
			if(State == STATE.Appear && !Base.animation.isPlaying)
			{
				State = STATE.Stopped; 
			}
		}

		public void StartLoop()
		{
			State = STATE.Loop;
			Card.ShowReflection();
		}

		public bool IsAppearComplete
		{
			get { return State == STATE.Stopped || STATE.Loop == State; }
		}
	}
}
