using System.IO;

/// <summary>Whole-file text IO; writing creates the folder first.</summary>
public static class FileControl
{
	public static void WriteAllText(string path, string text)
	{
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir)) {
			Directory.CreateDirectory(dir);
		}
		File.WriteAllText(path, text);
	}

	public static string ReadAllText(string path)
	{
		return File.ReadAllText(path);
	}
}
