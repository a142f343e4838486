// Stand-in for NGUI's UIAtlas: a texture and its named sprite rects (pixels, top-left origin). The host or a test fills spriteList.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = string.Empty;
		public Rect outer;
	}

	public List<Sprite> spriteList = new List<Sprite>();
	[SerializeField] Texture mTexture;

	public Texture texture { get { return mTexture; } set { mTexture = value; } }

	/// <summary>The sprite with that name, or null.</summary>
	public Sprite GetSprite(string name)
	{
		foreach (Sprite s in spriteList)
			if (s.name == name) return s;
		return null;
	}
}
