using System;

/// <summary>
/// A time window built by TypeUtility.ToTerm; a missing bound is open. default(Term) is the empty
/// window: it contains no time and is not valid.
/// </summary>
public struct Term
{
	readonly bool defined;
	readonly DateTime? startAt;
	readonly DateTime? endAt;

	public Term(DateTime? startAt, DateTime? endAt)
	{
		defined = true;
		this.startAt = startAt;
		this.endAt = endAt;
	}

	/// <summary>True when the window has at least one bound (a time-limited window).</summary>
	public bool IsValid { get { return defined && (startAt.HasValue || endAt.HasValue); } }

	/// <summary>The end, or DateTime.MaxValue when the window has none.</summary>
	public DateTime EndAt { get { return endAt ?? DateTime.MaxValue; } }

	/// <summary>Start inclusive, end exclusive.</summary>
	public bool Contains(DateTime time)
	{
		return defined && (!startAt.HasValue || startAt.Value <= time) && (!endAt.HasValue || time < endAt.Value);
	}
}
