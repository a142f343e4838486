namespace com.quaretra.superstar.app
{
	/// <summary>
	/// Text ids ShopPopup passes to LocaleControl.GetString. Each name encodes its key:
	/// CMDGET_STRING_62503_009 is 62503009.
	/// </summary>
	public static class CommandType
	{
		/// <summary>
		/// Each value must equal the digits of its name with the underscore removed.
		/// LocaleControl.GetString looks up the value, so a mistyped digit fetches a different text
		/// even though the name still reads right.
		/// </summary>
		public const int CMDGET_STRING_40701_001 = 40701001;
		public const int CMDGET_STRING_40702_001 = 40702001;
		public const int CMDGET_STRING_40703_001 = 40703001;
		public const int CMDGET_STRING_40703_002 = 40703002;
		public const int CMDGET_STRING_40704_001 = 40704001;
		public const int CMDGET_STRING_60103_001 = 60103001;
		public const int CMDGET_STRING_60403_007 = 60403007;
		public const int CMDGET_STRING_62503_001 = 62503001;
		public const int CMDGET_STRING_62503_002 = 62503002;
		public const int CMDGET_STRING_62503_003 = 62503003;
		public const int CMDGET_STRING_62503_004 = 62503004;
		public const int CMDGET_STRING_62503_005 = 62503005;
		public const int CMDGET_STRING_62503_009 = 62503009;
		public const int CMDGET_STRING_62503_010 = 62503010;
		public const int CMDGET_STRING_62503_012 = 62503012;
		public const int CMDGET_STRING_62503_014 = 62503014;
		public const int CMDGET_STRING_62503_015 = 62503015;
		public const int CMDGET_STRING_62503_016 = 62503016;
		public const int CMDGET_STRING_62503_017 = 62503017;
		public const int CMDGET_STRING_62701_001 = 62701001;
		public const int CMDGET_STRING_62702_001 = 62702001;
		public const int CMDGET_STRING_62703_001 = 62703001;
		public const int CMDGET_STRING_62704_001 = 62704001;
		public const int CMDGET_STRING_62704_002 = 62704002;
		public const int CMDGET_STRING_63201_001 = 63201001;
		public const int CMDGET_STRING_63202_001 = 63202001;
		public const int CMDGET_STRING_63204_001 = 63204001;
		/// <summary>
		/// A six-digit group gives a nine-digit key, for example 110401001, which is still below
		/// int.MaxValue of 2147483647.
		/// </summary>
		public const int CMDGET_STRING_110401_001 = 110401001;
		public const int CMDGET_STRING_110402_001 = 110402001;
		public const int CMDGET_STRING_127103_001 = 127103001;
		public const int CMDGET_STRING_127103_002 = 127103002;
	}
}
