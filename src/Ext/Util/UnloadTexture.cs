using System.Collections.Generic;
using UnityEngine;

/// <summary>Releases textures loaded from Resources.</summary>
public static class UnloadTexture
{
	/// <summary>Unloads the texture and clears the reference.</summary>
	public static void Unload(ref Texture2D texture)
	{
		if (texture != null) {
			Resources.UnloadAsset(texture);
		}
		texture = null;
	}

	public static void UnloadAssetCollection<T>(IEnumerable<T> assets) where T : Object
	{
		foreach (T asset in assets) {
			if (asset != null) {
				Resources.UnloadAsset(asset);
			}
		}
	}
}
