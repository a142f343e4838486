// Stand-in for NGUI's UISprite: a named sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	UIAtlas mAtlas;
	[SerializeField] string mName = string.Empty;
	UIAtlas.Sprite mSprite;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; mSprite = null; } }
	public string spriteName { get { return mName; } set { mName = value ?? string.Empty; mSprite = null; } }

	/// <summary>The atlas entry for spriteName; setting it also sets spriteName.</summary>
	public UIAtlas.Sprite sprite
	{
		get { if (mSprite == null && mAtlas != null) mSprite = mAtlas.GetSprite(mName); return mSprite; }
		set { mSprite = value; mName = (value != null) ? value.name : string.Empty; }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UIAtlas.Sprite s = sprite;
		if (s != null) cachedTransform.localScale = new Vector3(s.outer.width, s.outer.height, 1f);
	}
}
