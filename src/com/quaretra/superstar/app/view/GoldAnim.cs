/*
 * Holds a flag that StartGoldAnim raises for other code to poll.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class GoldAnim : View
	{
		[HideInInspector]
		public bool IsStart = false;

		public void StartGoldAnim()
		{
			IsStart = true;
		}
	}
}
