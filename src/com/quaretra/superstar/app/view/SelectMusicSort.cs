/*
 * Shows the OnBase widget when sorting is on and the OffBase widget otherwise, so exactly one of
 * the two is active after Refresh.
 */
using UnityEngine;


namespace com.quaretra.superstar.app.view
{
	public class SelectMusicSort : View
	{
		public UICache OnBase;
		public UICache OffBase;

		public void Refresh( bool isSort )
		{
			OnBase.gameObject.SetActive( isSort );
			OffBase.gameObject.SetActive( !isSort );
		}
	}
}
