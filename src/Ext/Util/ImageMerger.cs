using UnityEngine;

/// <summary>Pixel blits between Color32 buffers (row 0 at the bottom, as GetPixels32 gives).</summary>
public static class ImageMerger
{
	/// <summary>
	/// Copies a w x h block from src (row stride srcW) at (sx, sy) into dst (row stride dstW) at
	/// (x, y). Pixels outside either buffer are skipped.
	/// </summary>
	public static void SetPixels32_src32(Color32[] dst, int dstW, int x, int y, int w, int h, Color32[] src, int sx, int sy, int srcW)
	{
		int dstH = dstW > 0 ? dst.Length / dstW : 0;
		int srcH = srcW > 0 ? src.Length / srcW : 0;
		for (int row = 0; row < h; ++row) {
			int dy = y + row, sy2 = sy + row;
			if (dy < 0 || dy >= dstH || sy2 < 0 || sy2 >= srcH) {
				continue;
			}
			for (int col = 0; col < w; ++col) {
				int dx = x + col, sx2 = sx + col;
				if (dx < 0 || dx >= dstW || sx2 < 0 || sx2 >= srcW) {
					continue;
				}
				dst[dy * dstW + dx] = src[sy2 * srcW + sx2];
			}
		}
	}
}
