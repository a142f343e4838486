// Stand-in for NGUI's UITexture: a widget showing a whole texture (uvRect picks the part, 0 to 1).
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public Rect uvRect = new Rect { x = 0f, y = 0f, width = 1f, height = 1f };

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture t = mainTexture;
		if (t != null) cachedTransform.localScale = new Vector3(Mathf.RoundToInt(t.width * uvRect.width), Mathf.RoundToInt(t.height * uvRect.height), 1f);
	}
}
