using System;
using System.Collections.Generic;
using System.IO;

public static partial class WWWFile
{
	/// <summary>
	/// One downloadable asset: its URL, installed file and version. A built-in copy is the file at
	/// the same path relative to the document folder under streaming assets. Paths found or saved
	/// as installed are remembered (shared) until ClearShared, unless the path ignores that.
	/// </summary>
	public class DownloadPath
	{
		public enum STATUS { Requiring, Installed, Duplicated, InvalidUrl }

		static readonly Dictionary<string, string> Shared = new Dictionary<string, string>();

		readonly string url, filePath, version;
		readonly bool ignoreShared;
		bool? isBuiltIn;
		Location[] locations;

		public DownloadPath(string url, string filePath, string version) : this(url, filePath, version, false)
		{
		}

		public DownloadPath(string url, string filePath, string version, bool ignoreShared)
		{
			this.url = url;
			this.filePath = filePath;
			this.version = version;
			this.ignoreShared = ignoreShared;
		}

		public string Url { get { return url; } }

		public string _UnsafeAccess_Url() { return url; }
		public string _UnsafeAccess_FilePath() { return filePath; }
		public string _UnsafeAccess_Version() { return version; }
		public bool _UnsafeAccess_IgnoreShared() { return ignoreShared; }

		public bool _UnsafeAccess_IsBuiltIn()
		{
			if (isBuiltIn == null) {
				isBuiltIn = filePath != null && File.Exists(UnityPath.ToBuiltInPath(filePath));
			}
			return isBuiltIn.Value;
		}

		/// <summary>The built-in copy (if any), then the installed file or the URL.</summary>
		public Location[] _UnsafeAccess_Locations()
		{
			if (locations == null) {
				Location auto = Location.CreateAuto(filePath, url, version);
				locations = _UnsafeAccess_IsBuiltIn()
					? new Location[] { Location.CreateBuiltIn(MakeFileUrl.Rebuild(UnityPath.ToBuiltInPath(filePath))), auto }
					: new Location[] { auto };
			}
			return locations;
		}

		internal bool IsInstalled()
		{
			string v;
			if (!ignoreShared && filePath != null && Shared.TryGetValue(filePath, out v) && v == version) {
				return true;
			}
			if (FileExists(filePath, version)) {
				MarkInstalled(filePath, version);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Duplicated when dup already holds the file (it is added otherwise), Installed when the
		/// file is there with this version, InvalidUrl when urlChecker rejects the URL, else Requiring.
		/// </summary>
		public STATUS CheckStatus(Func<string, bool> urlChecker, HashSet<string> dup)
		{
			if (filePath != null && dup != null && !dup.Add(filePath)) {
				return STATUS.Duplicated;
			}
			if (IsInstalled()) {
				return STATUS.Installed;
			}
			if (urlChecker != null && !urlChecker(url)) {
				return STATUS.InvalidUrl;
			}
			return STATUS.Requiring;
		}

		/// <summary>
		/// file:// URL of the installed file, or of the built-in copy when the installed one is
		/// missing; null for a null path.
		/// </summary>
		public static string GetFileInstalledUri(DownloadPath path)
		{
			if (path == null) {
				return null;
			}
			if (!path.IsInstalled() && path._UnsafeAccess_IsBuiltIn()) {
				return MakeFileUrl.Rebuild(UnityPath.ToBuiltInPath(path.filePath));
			}
			return MakeFileUrl.Rebuild(path.filePath);
		}

		public static void ClearShared()
		{
			Shared.Clear();
		}

		internal static void MarkInstalled(string filePath, string version)
		{
			Shared[filePath] = version;
		}
	}
}
