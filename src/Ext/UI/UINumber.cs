using UnityEngine;

/// <summary>
/// A number drawn with one digit sprite each: NumberSprites[0] is the ones digit, [1] the tens and
/// so on. Digits past the number's length are hidden unless IsZeroFill.
/// </summary>
public class UINumber : MonoBehaviour
{
	public UISprite[] NumberSprites = new UISprite[0];
	public string SpritePrefix = string.Empty;
	public bool IsZeroFill;
	uint value_;

	public uint Value
	{
		get { return value_; }
		set
		{
			value_ = value;
			uint rest = value;
			for (int i = 0; i < NumberSprites.Length; ++i)
			{
				UISprite s = NumberSprites[i];
				bool visible = 0 == i || 0 < rest || IsZeroFill;
				s.gameObject.SetActive(visible);
				if (visible) s.spriteName = SpritePrefix + (rest % 10);
				rest /= 10;
			}
		}
	}
}
