// Stand-in for NGUI's UILabel (the maker's build adds spacingX/spacingY and fontSize). No font: relativeSize is measured
// as characters x fontSize (+ spacingX) by lines x fontSize (+ spacingY), in pixels, wrapping at lineWidth when it is set;
// colour markup ([rrggbb], [-]) takes no room.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	/// <summary>Size of the stand-in font when none is set.</summary>
	public const int DefaultFontSize = 24;
	static readonly Regex Markup = new Regex(@"\[[0-9a-fA-F]{6}\]|\[-\]");

	[SerializeField] string mText = string.Empty;

	public string text { get { return mText; } set { mText = value ?? string.Empty; } }
	public int lineWidth;
	public int fontSize = DefaultFontSize;
	public int spacingX;
	public int spacingY;

	public override Vector2 relativeSize
	{
		get
		{
			if (mText.Length == 0) return new Vector2(0f, 0f);
			int step = fontSize + spacingX;
			int perLine = (lineWidth > 0) ? System.Math.Max(1, (lineWidth + spacingX) / step) : int.MaxValue;
			int lines = 0, widest = 0;
			foreach (string line in Markup.Replace(mText, string.Empty).Split('\n'))
			{
				int n = line.Length;
				lines += (n == 0) ? 1 : (n + perLine - 1) / perLine;
				widest = System.Math.Max(widest, System.Math.Min(n, perLine));
			}
			float w = (widest == 0) ? 0f : widest * step - spacingX;
			return new Vector2(w, lines * (fontSize + spacingY) - spacingY);
		}
	}
}
