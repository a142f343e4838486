/*
 * Fills a tip box with a message and places the icon beside it; a null or empty text hides the
 * whole box and returns null. Otherwise the icon is lowered for tall text and placed ten units
 * from the message by CalculateCenterLeftRight.
 */
using UnityEngine;


namespace com.quaretra.superstar.app.view
{
	public class Tip : View
	{
		public UICache TipBase;
		public UICache IconBase;
		public UITexture Icon;
		public UICache MessageBase;
		public UILabel Message;

		public string SetText( string text )
		{
			if( string.IsNullOrEmpty( text ) )
			{
				TipBase.gameObject.SetActive( false );
				return null;
			}

			TipBase.gameObject.SetActive( true );

			Message.text = text;
			float height = Message.relativeSize.y;
			float size = Message.fontSize;
			float spacing = Message.spacingY;
			float posy;
			// When the measured height exceeds one font size plus spacing, the icon drops by half
			// a font size more: size 20 and spacing 4 give 14 instead of 2.
			if( height > (size + spacing) )
				posy = spacing + size * 0.5f;
			else
				posy = spacing * 0.5f;

			var iconmsg = UIWidgetExtension.CalculateCenterLeftRight( Icon, Message, 10 );
			IconBase.transform.SetLocalPositionXY( iconmsg.posA, posy );
			MessageBase.transform.SetLocalPositionX( iconmsg.posB );

			return text;
		}
	}
}
