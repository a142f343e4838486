/*
 * Shows one coloured message, optionally written as nickname, colon, text. It fades the message
 * in, keeps it up for MessageDisplayTime seconds measured by TimeMsFunc, then fades it out. A call
 * made while the message is already showing only replaces the text and pushes the end time
 * forward, so one display task covers the whole run. TimeMsFunc must be assigned before
 * SetActivation is called.
 */
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using System.Collections;
using System;
using System.Text;

namespace com.quaretra.superstar.app.view
{
	using com.quaretra.superstar.app.control;
	
	public class Notification : View
	{
		public enum EVENT { Chatting };

		public static readonly Color colorFandom = new Color32(0, 255, 140, 255);
		public static readonly Color colorUser = new Color32(180, 130, 255, 255);
		public static readonly Color colorNotice = new Color32(0, 255, 0, 255);
		public static readonly Color colorCardInfo = new Color32(255, 150, 0, 255);

		[HideInInspector]
		public int MessageTypeNumber;
		[HideInInspector]
		public int MessageDisplayTime;

		public UICache Base;
		public UICache Message;
		public UILabel MessageLabel;
		public AnimationClip FadeInAnim;
		public AnimationClip FadeOutAnim;
		public System.Func<long> TimeMsFunc;

		private long EndDisplayTimeMs;
		private Coroutine timeCoroutine;
		private static Notification Instance;

		public static void Purge()
		{
			Instance = null;
		}


		// 팬대화 표시 활성화?
		public bool IsActivated { get; private set; }
		
		void Start()
		{
			this.gameObject.SetActive(false);
			this.IsActivated = false;
			this.Message.gameObject.SetActive(false);
		}
			
		public void SetActivation(string text, string nickname, Color color)
		{
			var builder = new System.Text.StringBuilder();
			if (string.IsNullOrEmpty(nickname))
			{
				builder.Append(text);
			}
			else
			{
				builder.Append(nickname).Append(" : ").Append(text);
			}

			this.MessageLabel.text = builder.ToString();
			this.MessageLabel.color = color;
			
			// For example, with TimeMsFunc returning 10000 and MessageDisplayTime set to 3, the
			// message ends at 13000 ms.
			this.EndDisplayTimeMs = this.TimeMsFunc() + this.MessageDisplayTime * 1000;
			if (false == this.IsActivated)
			{
				this.IsActivated = true;
				
				
				this.Base.ChangeAnimByClip(this.FadeInAnim);
				this.Base.animation.ForcePlay(true);

	            // The task cancels itself once this component has been destroyed.
	            this.timeCoroutine = CoroutineTaskManager.AddTask(this.DisplayTimeTask(new CancellableSignal(() => null == this)));
			}
		}

		IEnumerator DisplayTimeTask(CancellableSignal signal)
		{
			WaitForEndOfFrame wfef = new WaitForEndOfFrame();
			// The display countdown starts only after the fade-in animation stops playing.
			while (this.Base.animation.isPlaying)
			{
				yield return 0;
				if (CancellableSignal.IsCanceled(signal)) yield break;
			}

			long currentMs;
			// EndDisplayTimeMs is read again on every pass, so extensions from later SetActivation
			// calls take effect. At least one frame always passes.
			do
			{
			    currentMs = this.TimeMsFunc();
                yield return wfef;
	            if (CancellableSignal.IsCanceled(signal)) yield break;
			}
			while (currentMs < this.EndDisplayTimeMs);

			// IsActivated is cleared before the fade-out starts, so a message arriving during
			// fade-out starts a new fade-in and a new task.
			this.IsActivated = false;
			
			this.Base.ChangeAnimByClip(this.FadeOutAnim);
			this.Base.animation.ForcePlay(true);
		}
    }
}
