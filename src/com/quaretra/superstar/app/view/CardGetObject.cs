/*
 * Shows a face-down card that loops until touched, then plays an opening animation and reports
 * completion through a callback. Open stores the callback and enters Loop. A touch (OnTouch, or
 * OnNext directly) disables the collider, sets FireOpen, and rebuilds the layout only after a
 * white fade out and back in. Update polls IsOpenCompleted and fires the callback once.
 */
using com.quaretra.superstar.app.control;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class CardGetObject : View
	{
		public UICache Base;

		public UICache CardBack;
		
		public AnimationClip AnimLoop;
		public AnimationClip AnimFireOpen;

		public GameObject[] LoopVisibles;
		public GameObject[] FireOpenVisibles;

		public UIButtonMessage TouchCard;
		public BoxCollider TouchCardCollider;

		public UILabel TouchCardLabel;
		
		public delegate void OnCompleteCallback();
		public enum STATE
		{
			Loop,
			FireOpen,
		}
		public STATE State { get; set; }
		public OnCompleteCallback Callback { get; protected set; }
			
		public void Open(bool isEventCard, OnCompleteCallback callback)
		{
			Callback = callback;
			Base.gameObject.SetActive(true);
			
			CardBack.sprite.spriteName = isEventCard ? "card_back_event" : "card_back";	

			State = STATE.Loop;
			UpdateLayout();

			TouchCardLabel.text = LocaleControl.GetString(120103001);
		}

		public void Close()
		{
			Callback = null;
			Base.gameObject.SetActive(false);	
		}

		/// <summary>
		/// Shows the object group that belongs to the current State, then swaps the Base animation
		/// clip and restarts it. Only Loop re-enables the touch collider.
		/// </summary>
		public void UpdateLayout()
		{
			for (int i = 0; i < LoopVisibles.Length; ++i)
			{
				LoopVisibles[i].SetActive(STATE.Loop == State);
			}

			for (int i = 0; i < FireOpenVisibles.Length; ++i)
			{
				FireOpenVisibles[i].SetActive(STATE.FireOpen == State);
			}
			
			switch (State)
			{
			case STATE.Loop:
				Base.ChangeAnimByClip(AnimLoop);
				
				Base.animation.ForcePlay(true);

				TouchCardCollider.enabled = true;
				break;

			case STATE.FireOpen:
				Base.ChangeAnimByClip(AnimFireOpen);
				Base.animation.ForcePlay(true);

				break;
			}
		}
		
		/// <summary>
		/// True once the FireOpen clip has stopped playing.
		/// </summary>
		public bool IsOpenCompleted
		{
			get
			{
				return !Base.animation.isPlaying && STATE.FireOpen == State;
			}
		}

		void Update()
		{
			if(IsOpenCompleted)
			{
				// The callback is cleared before it is invoked, because IsOpenCompleted stays true
				// on later frames and would otherwise call it every frame.
				OnCompleteCallback callback = Callback;
				Callback = null;

				if(callback != null)
					callback();
			}
		}

		void OnTouch(GameObject go)
		{
			OnNext();
		}
		
		public void OnNext()
		{
			TouchCardCollider.enabled = false;
			
			SoundFx.Play(AssetControl.SOUND_OPENNORMAL);
			
			// State changes at once, while the visible layout and clip change only after both
			// 0.1-second fades complete.
			State = STATE.FireOpen;
			Fade.Out(Color.white, 0.1f, () => {
				Fade.In(Color.white, 0.1f, () => {
					UpdateLayout();
				});
			});
		}
	}
}
