/// <summary>Turns a local path into a file:// URL; a string that already has a scheme is kept.</summary>
public static class MakeFileUrl
{
	public static string Rebuild(string pathOrUrl)
	{
		if (pathOrUrl == null || pathOrUrl.Contains("://")) {
			return pathOrUrl;
		}
		string p = pathOrUrl.Replace('\\', '/');
		return "file://" + (p.StartsWith("/") ? p : "/" + p);
	}
}
