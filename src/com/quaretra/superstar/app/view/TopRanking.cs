/*
 * Ranking header panel holding a title, a set of TopSlot entries and a total score line; Init sets
 * the fixed headers and SetTotalScore sets the value.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
	public class TopRanking : View
	{
		public UILabel Header = null;
		public TopSlot[] Slots = null;
		public UILabel TotalScoreHeader = null;
		public UILabel TotalScoreText = null;

		public void Init( string header, string totalScoreHeader )
		{
			Header.text = header;
			TotalScoreHeader.text = totalScoreHeader;
		}

		public void SetTotalScore(string TotalScore)
		{
			TotalScoreText.text = TotalScore;
		}

	}
}
