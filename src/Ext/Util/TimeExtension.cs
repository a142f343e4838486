namespace System
{
	/// <summary>
	/// Epoch-millisecond conversions. Times are handed to the game as local DateTime values; a
	/// DateTime is read back as local unless its Kind says UTC.
	/// </summary>
	public static class TimeExtension
	{
		public static DateTime MsToDateTime(this long ms)
		{
			return DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime;
		}

		public static long DateTimeToUnixTimeMs(this DateTime time)
		{
			return new DateTimeOffset(time.ToUniversalTime()).ToUnixTimeMilliseconds();
		}
	}
}
