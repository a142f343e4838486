using UnityEngine;

public static partial class WWWFile
{
	/// <summary>Where a request may get its data from.</summary>
	public sealed class Location
	{
		/// <summary>Accepts or rejects a finished network response.</summary>
		public delegate bool ValidChecker(WWW www);

		/// <summary>The checker of network locations created without their own.</summary>
		public static ValidChecker NetDefaultValidChecker;

		internal enum KIND { Net, Auto, BuiltIn }

		internal KIND Kind;
		internal string Url, FilePath, Version;
		internal ValidChecker Checker;

		public static Location CreateNet(string url)
		{
			return CreateNet(url, null);
		}

		public static Location CreateNet(string url, ValidChecker checker)
		{
			return new Location { Kind = KIND.Net, Url = url, Checker = checker };
		}

		/// <summary>The installed file when its version matches, else url, saved to the file.</summary>
		public static Location CreateAuto(string filePath, string url, string version)
		{
			return new Location { Kind = KIND.Auto, Url = url, FilePath = filePath, Version = version };
		}

		/// <summary>A copy shipped with the app (a file:// URL under streaming assets).</summary>
		public static Location CreateBuiltIn(string url)
		{
			return new Location { Kind = KIND.BuiltIn, Url = url };
		}
	}
}
