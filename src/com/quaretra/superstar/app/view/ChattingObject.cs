/*
 * Renders one chat row, either a system notification or a user line laid out as nickname, colon
 * and message. Refresh fills the row from a Params and records MessageHeight, taken from the label
 * size after the text and wrap width are set, so the caller can stack rows by height. Params
 * implements IDisposable only to reset its fields for reuse. SetEvent wires the nickname underline
 * as a button that sends "OnProfile" to a target.
 */
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class ChattingObject : View
    {
        public class Params : System.IDisposable
        {
            public bool isNotification = false;
            public bool isMe = false;
            public string nickname = null;
            public string message = null;
            public Color messageColor = new Color();

            public void Dispose()
            {
                isNotification = false;
                isMe = false;
                nickname = null;
                message = null;
                messageColor = new Color();
            }
        }

        /// <summary>
        /// Horizontal gap reserved for the colon between nickname and message.
        /// </summary>
        public float ColonWidth = 16;

        public UICache Notification = null;

        public UICache Chatting = null;
        public UICache NicknameLine = null;
        public UILabel NicknameLabel = null;
        public UILabel ContentLabel = null;
        public UILabel ColonLabel = null;

        public UISpriteColorGroup ChattingColorGroup = null;

        /// <summary>
        /// Right edge, in local units, that wrapped message text must not pass.
        /// </summary>
        int MaxMessageWidth = 970;
        Vector3 InitTextPos = new Vector3( 0, 0, -500 );
        Vector3 InitLineSize = new Vector3( 1, 1.5f, 1 );

        [HideInInspector]
        public int Index;
        [HideInInspector]
        public float MessageHeight;
        [HideInInspector]
        public bool IsMe;

        public void Refresh( Params p )
        {
            IsMe = p.isMe;

            Notification.gameObject.SetActive( false );
            Chatting.gameObject.SetActive( false );

            if (p.isNotification)
            {
                Notification.gameObject.SetActive( true );
                Notification.label.text = p.message;
                Notification.label.color = p.messageColor;
                MessageHeight = Notification.label.relativeSize.y;
            }
            else
            {
                // One color tints the whole chat group, so nickname and message share it.
                ChattingColorGroup.Color = p.messageColor;

                NicknameLabel.text = p.nickname;
                ContentLabel.text = p.message;

                // The nickname width drives the rest of the layout, so it is read right after the
                // nickname text is set.
                float width = NicknameLabel.relativeSize.x;

                ColonLabel.transform.localPosition = new Vector3( width, InitTextPos.y, InitTextPos.z );
                ContentLabel.transform.localPosition = new Vector3( width + ColonWidth, InitTextPos.y, InitTextPos.z );
                // The wrap width shrinks by the message's start offset so every line ends at the
                // same edge: a 120-wide nickname puts the colon at 120 and the message at 136,
                // leaving 834 to wrap in.
                ContentLabel.lineWidth = MaxMessageWidth - (int)ContentLabel.transform.localPosition.x;

                MessageHeight = ContentLabel.relativeSize.y;

                // Only other users' nicknames get the underline, scaled to the nickname width; own
                // messages hide it.
                if( !p.isMe )
                {
                    NicknameLine.gameObject.SetActive( true );
                    InitLineSize.x = width;
                    NicknameLine.transform.localScale = new Vector3( width, InitLineSize.y, InitLineSize.z );
                }
                else
                {
                    NicknameLine.gameObject.SetActive( false );
                }

                Chatting.gameObject.SetActive( true );
            }
        }

        public void SetEvent( GameObject target )
        {
            // Expects a UIButtonMessage on NicknameLine; the target receives OnProfile when it is
            // clicked.
            UIButtonMessage buttonMessage = NicknameLine.transform.GetComponent<UIButtonMessage>();
            buttonMessage.target = target;
            buttonMessage.functionName = "OnProfile";
        }
    }
}
