/// <summary>Null-tolerant public access to a WWWFile.DownloadPath's parts.</summary>
public static class WWWFile_DownloadPathExternalInterface
{
	public static bool IsBuiltIn(WWWFile.DownloadPath path)
	{
		// A null path reads as not built-in, and the other accessors return null, so callers can
		// pass an unset path without checking it first.
		return path != null && path._UnsafeAccess_IsBuiltIn();
	}

	public static string Url(WWWFile.DownloadPath path)
	{
		return path != null ? path._UnsafeAccess_Url() : null;
	}

	public static string FilePath(WWWFile.DownloadPath path)
	{
		return path != null ? path._UnsafeAccess_FilePath() : null;
	}

	public static string Version(WWWFile.DownloadPath path)
	{
		return path != null ? path._UnsafeAccess_Version() : null;
	}

	public static WWWFile.Location[] Locations(WWWFile.DownloadPath path)
	{
		return path != null ? path._UnsafeAccess_Locations() : null;
	}
}
