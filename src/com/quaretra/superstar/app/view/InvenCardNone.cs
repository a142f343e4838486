/*
 * Shows a single label with the text for an empty inventory.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class InvenCardNone : View
	{
		public UILabel Text;
		
		public void Init( string noneText )
		{
			Text.text = noneText;
		}
	}
}
