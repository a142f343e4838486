using UnityEngine;

/// <summary>Tints a group of sprites with one colour.</summary>
public class UISpriteColorGroup : MonoBehaviour
{
	public UISprite[] Sprites = new UISprite[0];

	public Color Color
	{
		set
		{
			foreach (UISprite s in Sprites) s.color = value;
		}
	}
}
