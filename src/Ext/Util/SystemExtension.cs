using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>Small helpers and extension methods on .NET types.</summary>
public static class SystemExtension
{
	/// <summary>The "no date" value.</summary>
	public static readonly DateTime DateNone = DateTime.MinValue;

	public static long MsToSec(this long ms)
	{
		return ms / 1000L;
	}

	/// <summary>1234567 gives "1,234,567"; fractions keep up to two digits.</summary>
	public static string ToCommaSeparatedString(this int v) { return v.ToString("#,0", CultureInfo.InvariantCulture); }
	public static string ToCommaSeparatedString(this long v) { return v.ToString("#,0", CultureInfo.InvariantCulture); }
	public static string ToCommaSeparatedString(this float v) { return v.ToString("#,0.##", CultureInfo.InvariantCulture); }
	public static string ToCommaSeparatedString(this double v) { return v.ToString("#,0.##", CultureInfo.InvariantCulture); }

	/// <summary>Indented JSON for logs; text that is not JSON comes back unchanged.</summary>
	public static string FormatJson(this string json)
	{
		try {
			return JToken.Parse(json).ToString(Formatting.Indented);
		} catch (Exception) {
			return json;
		}
	}

	/// <summary>
	/// The built-in (streaming assets) copy of an installed file: the same path relative to the
	/// document folder, under streaming assets, as a file URL.
	/// </summary>
	public static string ToBuiltInUrl(this string installedPath)
	{
		return MakeFileUrl.Rebuild(UnityPath.ToBuiltInPath(installedPath));
	}

	public static Stream ToStream(this byte[] bytes)
	{
		return new MemoryStream(bytes, false);
	}
}
