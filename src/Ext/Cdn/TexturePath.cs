using UnityEngine;

/// <summary>
/// An image source for a widget: a download path, with a default texture for when there is none
/// (or while it loads). Converts to and from WWWFile.DownloadPath.
/// </summary>
public struct TexturePath
{
	readonly WWWFile.DownloadPath path;
	readonly Texture2D defaultTexture;

	public TexturePath(WWWFile.DownloadPath path) : this(path, null)
	{
	}

	public TexturePath(WWWFile.DownloadPath path, Texture2D defaultTexture)
	{
		this.path = path;
		this.defaultTexture = defaultTexture;
	}

	public TexturePath(Texture2D defaultTexture) : this(null, defaultTexture)
	{
	}

	public bool IsUsingDownloadPath { get { return path != null; } }

	public WWWFile.DownloadPath DownloadPath { get { return path; } }

	public Texture2D DefaultTexture { get { return defaultTexture; } }

	public static implicit operator TexturePath(WWWFile.DownloadPath path)
	{
		return new TexturePath(path);
	}

	public static implicit operator WWWFile.DownloadPath(TexturePath texturePath)
	{
		return texturePath.path;
	}
}
