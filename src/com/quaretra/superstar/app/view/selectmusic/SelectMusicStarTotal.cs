/*
 * Shows the total star count in the Text label, formatted by ToCommaSeparatedString.
 */
using UnityEngine;


namespace com.quaretra.superstar.app.view.selectmusic
{
	public class SelectMusicStarTotal : View
	{
		public UICache Box;
		public UICache Icon;
		public UILabel Text;

		public void Refresh( int star )
		{
			Text.text = star.ToCommaSeparatedString();
		}
	}
}
