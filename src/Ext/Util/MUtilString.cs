using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>Input checks on strings.</summary>
public static class MUtilString
{
	static readonly Regex Email = new Regex(@"^[A-Za-z0-9._%+\-]+@[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)*\.[A-Za-z]{2,}$");

	/// <summary>
	/// True when the length in characters (a surrogate pair or combined sequence counts as one) is
	/// within [min, max]; null is never valid.
	/// </summary>
	public static bool IsValidLengthEx(this string s, int min, int max)
	{
		if (s == null) {
			return false;
		}
		int len = new StringInfo(s).LengthInTextElements;
		return min <= len && len <= max;
	}

	public static bool IsValidEmail(this string s)
	{
		return !string.IsNullOrEmpty(s) && Email.IsMatch(s);
	}
}
