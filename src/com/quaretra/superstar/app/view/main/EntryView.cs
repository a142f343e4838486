/*
 * Plays two UICache animations in turn, Kakao then SM, polling each frame and raising DoneKakao
 * and DoneSM through DoEvent as each one stops, and raises CreatedEmblem once at Start.
 */
using UnityEngine;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app.view.main
{
    using Popup = com.quaretra.superstar.app.popup.Popup;

    public class EntryView : MainView
    {
        public enum EVENT
        {
            DoneKakao,
            DoneSM
        }

        public enum EventID
        {
            CreatedEmblem
        }

        public GameObject bg { get; private set; }

        public UICache Kakao = null;

        public UICache SM = null;
        
        void Awake()
        {
			Kakao.Rebuild(Kakao.gameObject, false);
            SM.Rebuild(SM.gameObject, false);

            // FindChild returns null for a missing path, so this line throws unless the child
            // exists at exactly this path.
            bg = transform.FindChild("UI Root (2D)/MainPanel/bg").gameObject;
        }

        // Start runs after the scene's OnOpen has added the handler, which starts the emblem build.
        void Start()
        {
            DoEvent((int)EventID.CreatedEmblem);
        }

        /// <summary>
        /// True while either animation object is active; setting it hides both, and true then
        /// starts the sequence at Kakao.
        /// </summary>
        public bool Play
        {
            get
            {
                return (Kakao.gameObject.activeSelf ||
                       SM.gameObject.activeSelf);
            }
            set
            {
                Kakao.AnimationPlayAndShow(false, true);
                SM.AnimationPlayAndShow(false, true);
                if (value)
                    Kakao.AnimationPlayAndShow(true, true);
            }
        }

        void Update()
        {
            UpdateSequence();
        }

        void UpdateSequence()
        {
            // Kakao is checked first, so SM only advances after Kakao has been hidden; each Done
            // event is sent before the objects are switched.
            if (Kakao.gameObject.activeSelf)
            {
                if (!Kakao.animation.isPlaying)
                {
                    DoEvent((int)EVENT.DoneKakao);

                    Kakao.AnimationPlayAndShow(false, true);
                    SM.AnimationPlayAndShow(true, true);
                }
            }
            else if (SM.gameObject.activeSelf)
            {
                if (!SM.animation.isPlaying)
                {
                    DoEvent((int)EVENT.DoneSM);

                    SM.AnimationPlayAndShow(false, true);
                }
            }
        }
    }
}
