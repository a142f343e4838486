using UnityEngine;

/// <summary>
/// A gauge drawn as frames of a sprite animation: Value (0..1) picks the frame, Frames[0] for
/// empty to the last frame for full.
/// </summary>
public class UIFrameAnimationGauge : com.quaretra.superstar.app.view.FrameGauge
{
	public UISprite Sprite;
	public string[] Frames = new string[0];
	float value_;

	public float Value
	{
		get { return value_; }
		set
		{
			value_ = Mathf.Clamp01(value);
			if (Sprite && 0 < Frames.Length)
			{
				Sprite.spriteName = Frames[Mathf.RoundToInt(value_ * (Frames.Length - 1))];
			}
		}
	}
}
