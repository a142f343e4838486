using UnityEngine;

/// <summary>The app's storage folders.</summary>
public static class UnityPath
{
	/// <summary>Persistent documents (downloads, caches that survive restarts).</summary>
	public static string DocumentPath { get { return Application.persistentDataPath; } }

	/// <summary>Temporary files.</summary>
	public static string TempPath { get { return Application.temporaryCachePath; } }

	/// <summary>
	/// The streaming-assets path of a file: a path under DocumentPath keeps its relative part, any
	/// other path is taken as relative to streaming assets.
	/// </summary>
	public static string ToBuiltInPath(string path)
	{
		string doc = DocumentPath;
		string rel = path.StartsWith(doc) ? path.Substring(doc.Length) : path;
		return Application.streamingAssetsPath + "/" + rel.TrimStart('/', '\\');
	}
}
