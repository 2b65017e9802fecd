/*
 * Renders grayscale test images of a flat sky with gaussian stars.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace mivoTro.Tests
{
	/// <summary>Test images: dark sky with gaussian stars.</summary>
	internal static class Stars
	{
		internal static Bitmap Draw(int width, int height, params double[] xysigma)
		{
			Bitmap b = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					double v = 10;
					for (int i = 0; i < xysigma.Length; i += 3)
					{
						double dx = x - xysigma[i], dy = y - xysigma[i + 1], s = xysigma[i + 2];
						// Each x, y, sigma triple adds up to 240 over a sky of 10. A lone centre
						// comes out at 250 and a pixel sigma away at about 155; overlaps clip at
						// 255.
						v += 240 * Math.Exp(-(dx * dx + dy * dy) / (2 * s * s));
					}
					int c = (int)Math.Min(255, v);
					b.SetPixel(x, y, Color.FromArgb(c, c, c));
				}
			return b;
		}
	}
}
