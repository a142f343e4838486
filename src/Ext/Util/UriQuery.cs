using System;
using System.Collections.Generic;

/// <summary>Query-string helpers for asset URLs (the query is the cache version) and deep links.</summary>
public static class UriQuery
{
	/// <summary>
	/// The text after '?' (without a '#' fragment); "" when there is none, null for a null url.
	/// </summary>
	public static string ExtractQueryText(string url)
	{
		if (url == null) {
			return null;
		}
		int q = url.IndexOf('?');
		if (q < 0) {
			return string.Empty;
		}
		int h = url.IndexOf('#', q + 1);
		return h < 0 ? url.Substring(q + 1) : url.Substring(q + 1, h - q - 1);
	}

	/// <summary>
	/// key=value pairs of a query ("?a=1&amp;b=x%20y" or without '?'), values URL-decoded ('+' is a
	/// space); a later duplicate key wins, a key without '=' maps to "".
	/// </summary>
	public static Dictionary<string, string> ExtractKeyValues(string query)
	{
		Dictionary<string, string> map = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(query)) {
			return map;
		}
		if (query[0] == '?') {
			query = query.Substring(1);
		}
		foreach (string pair in query.Split('&')) {
			if (pair.Length == 0) {
				continue;
			}
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
			map[Decode(key)] = Decode(value);
		}
		return map;
	}

	static string Decode(string s)
	{
		return Uri.UnescapeDataString(s.Replace('+', ' '));
	}
}
