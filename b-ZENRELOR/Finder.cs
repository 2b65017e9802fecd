using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace mivoTro
{
	/// <summary>
	/// オートフォーカスのファインダー (リングの中の明るい星をサンプルスコープに)
	/// </summary>
	/// <remarks>
	/// Samples["画像-スコープ"] = sample_data。3 枚目からスコープごとに
	/// レベル毎の放物線を当てはめ、誤差最小のレベルを OptimalLevel、その誤差を FitError に。
	/// </remarks>
	internal class Finder : IDisposable
	{
		/// <summary>
		/// Upper limit on the number of stars turned into scopes.
		/// </summary>
		private const int maxscopes = 30;
		private Focuser pForm;
		internal Hashtable Samples = new Hashtable();
		internal sampleScope[] SampleScope = new sampleScope[0];
		internal int Selected = -1;
		internal double[] FitError = new double[0];
		internal int[] OptimalLevel = new int[0];

		internal Finder(Focuser F)
		{
			pForm = F;
		}

		/// <summary>
		/// リング (finder_center, finder_dia_in/out) の中の星を探す
		/// </summary>
		internal void init(Bitmap bitmap)
		{
			Samples.Clear();
			PCsettings cs = pForm.PCset.current;
			// half keeps candidate pixels at least half a scope from the edge, so a scope centred
			// on them fits inside the image.
			int w = bitmap.Width, h = bitmap.Height, half = Math.Max(1, pForm.ss / 2);
			// finder_center is given as fractions of width and height.
			double cx = w * cs.finder_center.X, cy = h * cs.finder_center.Y;
			double diag = Math.Sqrt((double)w * w + (double)h * h);
			// Ring radii are fractions of the image diagonal; a 1000×750 image has a diagonal of
			// 1250, so finder_dia_in 0.2 gives rin 125.
			double rin = diag * cs.finder_dia_in / 2, rout = diag * cs.finder_dia_out / 2;

			int[,] b = brightness(bitmap);
			List<Point> ring = new List<Point>();
			long sum = 0;
			int max = 0;
			for (int y = half; y < h - half; y++)
				for (int x = half; x < w - half; x++)
				{
					double r = Math.Sqrt((x - cx) * (x - cx) + (y - cy) * (y - cy));
					if (r < rin || rout < r) continue;
					ring.Add(new Point(x, y));
					sum += b[x, y];
					if (max < b[x, y]) max = b[x, y];
				}
			List<Point> stars = new List<Point>();
			if (ring.Count > 0)
			{
				double mean = (double)sum / ring.Count;
				// Threshold is halfway between the ring mean and its maximum; mean 60 and max 600
				// give 330.
				double th = mean + (max - mean) / 2;
				List<Point> bright = ring.FindAll(p => b[p.X, p.Y] > th);
				// Brightest first, so each star is represented by its brightest pixel.
				bright.Sort((p, q) => b[q.X, q.Y].CompareTo(b[p.X, p.Y]));
				foreach (Point p in bright)
				{
					if (stars.Count >= maxscopes) break;
					// A pixel becomes a new star only if it is more than 2 × half away from every
					// star already taken, which keeps scopes apart.
					if (stars.TrueForAll(s => (s.X - p.X) * (s.X - p.X) + (s.Y - p.Y) * (s.Y - p.Y) > 4 * half * half))
						stars.Add(p);
				}
			}
			SampleScope = new sampleScope[stars.Count];
			FitError = new double[stars.Count];
			OptimalLevel = new int[stars.Count];
			for (int i = 0; i < stars.Count; i++)
			{
				SampleScope[i] = new sampleScope();
				SampleScope[i].center = stars[i];
				SampleScope[i].no = i;
				// MaxValue and -1 mean no fit yet.
				FitError[i] = double.MaxValue;
				OptimalLevel[i] = -1;
			}
			// The selection is kept while still valid; otherwise it becomes the first star, or -1
			// when there are none.
			if (Selected < 0 || stars.Count <= Selected) Selected = stars.Count > 0 ? 0 : -1;
		}

		private static int[,] brightness(Bitmap bitmap)
		{
			int w = bitmap.Width, h = bitmap.Height;
			using (Bitmap work = new Bitmap(w, h, PixelFormat.Format24bppRgb))
			{
				// Redrawing into 24bpp gives every source format the same 3-byte BGR layout.
				using (Graphics g = Graphics.FromImage(work)) g.DrawImage(bitmap, 0, 0, w, h);
				BitmapData bd = work.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
				byte[] buf = new byte[bd.Stride * h];
				Marshal.Copy(bd.Scan0, buf, 0, buf.Length);
				int[,] b = new int[w, h];
				for (int y = 0; y < h; y++)
					for (int x = 0; x < w; x++)
					{
						int i = y * bd.Stride + x * 3;
						// Brightness is R+G+B, from 0 to 765.
						b[x, y] = buf[i] + buf[i + 1] + buf[i + 2];
					}
				work.UnlockBits(bd);
				return b;
			}
		}

		/// <summary>
		/// 取り込んだ画像の各スコープを測る
		/// </summary>
		internal void sampling(Bitmap bitmap, double position)
		{
			if (SampleScope.Length == 0) return;
			// Each image adds one entry per scope; with 3 scopes and 6 entries the new image index
			// is 2.
			int image = Samples.Count / SampleScope.Length;
			int ss = pForm.ss;
			foreach (sampleScope s in SampleScope)
			{
				Rectangle scope = new Rectangle(s.center.X - ss / 2, s.center.Y - ss / 2, ss, ss);
				using (Trial t = new Trial(bitmap, scope, new Size(1, 1), "", pForm.PCset.current, true))
				{
					sample_data sd = new sample_data();
					sd.position = position;
					sd.measuresize = (int[])t.Tfsize.Clone();
					Samples[image + "-" + s.no] = sd;
				}
			}
			// A parabola needs at least three images.
			if (image + 1 >= 3)
				foreach (sampleScope s in SampleScope) fit(s, image + 1);
		}

		/// <summary>
		/// レベル毎の放物線 (誤差はフォーカス評価グラフと同じ)
		/// </summary>
		private void fit(sampleScope s, int images)
		{
			FitError[s.no] = double.MaxValue;
			OptimalLevel[s.no] = -1;
			// Tries each of the nine levels in measuresize.
			for (int k = 0; k < 9; k++)
			{
				double[,] data = new double[images, 2];
				double minpos = double.MaxValue, maxpos = double.MinValue;
				int minf = int.MaxValue, maxf = int.MinValue;
				for (int j = 0; j < images; j++)
				{
					sample_data sd = (sample_data)Samples[j + "-" + s.no];
					data[j, 0] = sd.position;
					data[j, 1] = sd.measuresize[k];
					minpos = Math.Min(minpos, sd.position);
					maxpos = Math.Max(maxpos, sd.position);
					minf = Math.Min(minf, sd.measuresize[k]);
					maxf = Math.Max(maxf, sd.measuresize[k]);
				}
				// A level whose size never changes is skipped; this also keeps the error divisor
				// non-zero.
				if (minf == maxf) continue;
				double a, b, c;
				Dai1math.GLS(data, out a, out b, out c);
				// Only an upward-opening parabola has a minimum size.
				if (a <= 0) continue;
				double vertex = -b / (2 * a);
				// The vertex must lie inside the sampled positions, not be extrapolated.
				if (vertex < minpos || maxpos < vertex) continue;
				double error = 0;
				for (int j = 0; j < images; j++)
				{
					double x = data[j, 0], e = data[j, 1] - (a * x * x + b * x + c);
					error += e * e;
				}
				// Error normalised by the image count and the size spread; a squared residual sum
				// of 16 over 4 images with a spread of 10 gives 4 / 40 = 0.1.
				error = Math.Sqrt(error) / (images * (maxf - minf));
				// The vertex is stored for every acceptable level, not only the best one.
				s.focus[k] = vertex;
				if (error < FitError[s.no])
				{
					FitError[s.no] = error;
					OptimalLevel[s.no] = k;
				}
			}
		}

		public void Dispose()
		{
			Samples.Clear();
			SampleScope = new sampleScope[0];
		}
	}

	/// <summary>
	/// サンプルスコープ (星一つ)
	/// </summary>
	internal class sampleScope
	{
		internal Point center;
		internal int no;
		internal double[] focus = new double[9];
	}
}
