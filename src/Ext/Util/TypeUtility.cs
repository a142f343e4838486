using System;
using com.quaretra.superstar.client.itf;

/// <summary>Conversions from data-table rows to framework types.</summary>
public static class TypeUtility
{
	/// <summary>
	/// The row's start/end (epoch ms) as a Term, with the start moved by startMarginSec and the end
	/// by endMarginSec (e.g. 5, -5 narrows the window by five seconds on each side). A null row
	/// gives the empty Term.
	/// </summary>
	public static Term ToTerm(this ITiming timing, int startMarginSec, int endMarginSec)
	{
		if (timing == null) {
			return default(Term);
		}
		DateTime? start = null, end = null;
		if (timing.timeStartAt.HasValue) {
			start = timing.timeStartAt.Value.MsToDateTime().AddSeconds(startMarginSec);
		}
		if (timing.timeEndAt.HasValue) {
			end = timing.timeEndAt.Value.MsToDateTime().AddSeconds(endMarginSec);
		}
		return new Term(start, end);
	}
}
