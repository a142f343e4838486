using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lowers the render resolution for performance. Resolutions lists reference sizes; quality n
/// scales the native screen down (aspect kept) to the height of Resolutions[n], never up, and a
/// negative quality restores the native size.
/// </summary>
public static class ScreenReducer
{
	public class ResolutionInfo
	{
		public readonly int width;
		public readonly int height;

		public ResolutionInfo(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public static readonly List<ResolutionInfo> Resolutions = new List<ResolutionInfo>();

	static int NativeWidth, NativeHeight;

	public static void ResetResolution(int quality)
	{
		if (NativeHeight == 0) {
			NativeWidth = Screen.width;
			NativeHeight = Screen.height;
		}
		int w = NativeWidth, h = NativeHeight;
		if (quality >= 0 && Resolutions.Count > 0) {
			ResolutionInfo r = Resolutions[Mathf.Min(quality, Resolutions.Count - 1)];
			int shortSide = Mathf.Min(NativeWidth, NativeHeight);
			int target = Mathf.Min(r.width, r.height);
			if (shortSide > target) {
				w = Mathf.RoundToInt(NativeWidth * (float)target / shortSide);
				h = Mathf.RoundToInt(NativeHeight * (float)target / shortSide);
			}
		}
		if (w != Screen.width || h != Screen.height) {
			Screen.SetResolution(w, h, true);
		}
	}
}
