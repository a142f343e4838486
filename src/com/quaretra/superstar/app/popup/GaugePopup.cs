/*
 * Shows a tip popup with a progress gauge that polls a caller-supplied callback once per frame and
 * clamps the result into 0..1. When the gauge reaches 1, the popup closes itself and then runs the
 * completion callback. OnBuild hides OK, shows Cancel and hands the progress callback to
 * GaugeCallback. The gauge is shown only when such a callback exists. Each assignment to
 * GaugeCallback bumps Generation and resets the gauge, so an older polling coroutine sees the
 * mismatch and stops; closing the popup stops polling through IsOpened.
 */
using System.Collections;
using UnityEngine;

namespace com.quaretra.superstar.app.popup
{
    public class GaugePopup : TipPopup
    {
        /// <summary>
        /// Receives the popup itself and returns raw progress; results are clamped, so any value of
        /// 1 or more finishes the gauge.
        /// </summary>
        public delegate float GetProgressCallback(GaugePopup thiz);
        public delegate void OnCompleteCallback();

        public class Params : TipPopup.Params
        {
            public GetProgressCallback progressCallback;
            public OnCompleteCallback completeCallback;
        }
        
        public class Result : Popup.Result
        {
            public bool isComplete;
            public override void Clear()
            {
                base.Clear();
                
                isComplete = false;
            }
        }
        
        public UICache GaugeBase;
        public UIFrameAnimationGauge Gauge;
        
        public float Progress
        {
            // Reads 0 when no Gauge is assigned, using Unity's object truth test.
            get { return Gauge ? Gauge.Value : 0; }
        }
        
        /// <summary>
        /// Only ever increases; each polling coroutine captures the value current when it starts.
        /// </summary>
        private int Generation = 0;
        
        /// <summary>
        /// Cached once and reused by every yield in OnProgress.
        /// </summary>
        private WaitForEndOfFrame wfef = new WaitForEndOfFrame();
        
        protected override void OnBuild()
        {
            // ParamBuffer must hold a GaugePopup.Params here, since the result is used without a
            // null check.
            var param = ParamBuffer as Params;
            
            var getProgressCallback = param.progressCallback;
            
            BtnOkVisible = false;
            BtnCancelVisible = true;
            
            GaugeCallback = getProgressCallback;
            GaugeVisible = null != getProgressCallback;
            
            TipSetup(param);
        }
        
        public GetProgressCallback GaugeCallback
        {
            set
            {
                // With no Gauge, the setter does nothing and no polling starts.
                if(null != Gauge)
                {
                    // Example: assigning a second callback while the first polls moves Generation
                    // from 1 to 2, so the first coroutine, holding 1, exits on its next frame.
                    ++Generation;
                    
                    Gauge.Value = 0f;
                    
                    if(null != value)
                    {
                        CoroutineTaskManager.AddTask(OnProgress(value, Generation));
                    }
                }
            }
        }
        
        public bool GaugeVisible
        {
            get
            {
                // The getter returns false and the setter ignores the value when GaugeBase or
                // MessageBase's object is missing.
                if(null != GaugeBase && null != MessageBase.gameObject)
                {
                    return GaugeBase.gameObject.activeSelf;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if(null != GaugeBase && null != MessageBase.gameObject)
                {
                    GaugeBase.gameObject.SetActive(value);
                }
            }
        }
        
        private IEnumerator OnProgress(GetProgressCallback pcallback, int generation)
        {
            do
            {
                // Waits before the first call, so the callback first runs at the end of the
                // starting frame.
                yield return wfef;
                
                // Exits without closing the popup or calling the completion callback.
                if(false == IsOpened || generation != Generation)
                {
                    yield break;
                }
                
                Gauge.Value = UnityEngine.Mathf.Clamp01(pcallback(this));
                
            } while(1.0f > Gauge.Value);
            
            // Reached only once the clamped gauge value is 1.
            Complete();
        }
        
        private void Complete()
        {
            var cback = (ParamBuffer as Params).completeCallback;
            
            // Closes first, so the completion callback runs after the popup is already closed.
            this.Close();
            
            if(null != cback)
            {
                cback();
            }
        }
        
        protected override void OnClose()
        {
            base.OnClose();
        }
    }
}
