/*
 * Applies a Params set of colours, letter spacing, text and scale to the badge sprite and
 * event-name label. StopSparkleBadge stops the sparkle animation and can hide it as well.
 */
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class CalendarEventBadge : View
	{

		public UILabel EventName;
		public UISprite EventBadge;
        public Animation SparkleBadge;
		
		public void Refresh(Params p)
		{
        	this.EventBadge.color = p.colorEvtBG;
			this.EventName.spacingX = p.spacingXEventName;
            this.EventName.text = p.textEventName;
			this.EventName.color = p.colorEvtName;
            this.EventName.gameObject.transform.localScale = p.scaleEventName;
		}
		
	    public void StopSparkleBadge(bool isHide = false)
	    {
	        if (isHide) this.SparkleBadge.gameObject.SetActive(false);
	        this.SparkleBadge.Stop();
	    }


	    public class Params : IDisposable
        {
            /// <summary>
            /// Resets every field to its default so that one Params instance can be reused between
            /// refreshes.
            /// </summary>
            public void Dispose()
            {
                this.colorEvtBG = default(Color);
                this.colorEvtName = default(Color);
                this.spacingXEventName = 0;
                this.textEventName = null;
                this.scaleEventName = default(Vector3);
            }

    		public Color colorEvtBG;
        	public Color colorEvtName;
        	public int spacingXEventName;
    		public string textEventName;
            public Vector3 scaleEventName;
        }
	}
}
