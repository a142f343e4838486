// Stand-in for NGUI's UIFilledSprite: a sprite drawn filled up to fillAmount (0 to 1).
using UnityEngine;

public class UIFilledSprite : UISprite
{
	[SerializeField] float mFill = 1f;

	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}
