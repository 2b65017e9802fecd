using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace mivoTro
{
	/// <summary>
	/// FITS と カメラ RAW の読込み
	/// </summary>
	internal static class FITS_RAW
	{
		/// <summary>
		/// FITS files are laid out in 2880-byte blocks, i.e. 36 header cards of 80 bytes.
		/// </summary>
		private const int block = 2880;

		/// <summary>
		/// FITS の主画像を最低～最高の値で伸ばしたグレーの画像に
		/// </summary>
		/// <param name="dosuu">度数 (256 段階の輝度ごとの画素数)</param>
		/// <param name="maxmin">最低値, 最高値, 度数が最大の段階, その度数</param>
		internal static Bitmap get_FITS(string file, PCsettings set, out int[] dosuu, out int[] maxmin)
		{
			using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
			{
				int bitpix = 0, naxis1 = 0, naxis2 = 0;
				double bzero = 0, bscale = 1;
				byte[] card = new byte[80];
				bool end = false;
				// The header is read one 80-byte card at a time until END; a short read throws.
				for (int n = 0; !end; n++)
				{
					if (fs.Read(card, 0, 80) != 80) throw new InvalidDataException(file);
					string c = Encoding.ASCII.GetString(card);
					// The first card must be SIMPLE, otherwise the file is rejected.
					if (n == 0 && !c.StartsWith("SIMPLE  =")) throw new InvalidDataException(file);
					string key = c.Substring(0, 8).Trim();
					// A value exists only when column 9 holds '='; it starts at column 11 and text
					// after '/' is a comment.
					string value = c.Length > 10 && c[8] == '=' ? c.Substring(10).Split('/')[0].Trim() : "";
					switch (key)
					{
						case "BITPIX": bitpix = int.Parse(value); break;
						case "NAXIS1": naxis1 = int.Parse(value); break;
						case "NAXIS2": naxis2 = int.Parse(value); break;
						case "BZERO": bzero = double.Parse(value, CultureInfo.InvariantCulture); break;
						case "BSCALE": bscale = double.Parse(value, CultureInfo.InvariantCulture); break;
						case "END": end = true; break;
					}
				}
				// Data starts at the next block boundary; a header ending at byte 2960 gives a
				// data start of 5760.
				fs.Seek((fs.Position + block - 1) / block * block, SeekOrigin.Begin);
				// Checked after the whole header so the axis cards may appear in any order.
				if (naxis1 <= 0 || naxis2 <= 0) throw new InvalidDataException(file);

				// Bytes per pixel from BITPIX: 16 gives 2, -64 gives 8.
				int size = Math.Abs(bitpix) / 8;
				// Only the first naxis1 × naxis2 plane is read.
				byte[] raw = new byte[naxis1 * naxis2 * size];
				if (fs.Read(raw, 0, raw.Length) != raw.Length) throw new InvalidDataException(file);
				double[] v = new double[naxis1 * naxis2];
				double min = double.MaxValue, max = double.MinValue;
				for (int i = 0; i < v.Length; i++)
				{
					// Physical value = BZERO + BSCALE × stored value.
					v[i] = bzero + bscale * value_at(raw, i * size, bitpix);
					// NaN pixels are left out of min and max and are drawn black.
					if (double.IsNaN(v[i])) continue;
					if (v[i] < min) min = v[i];
					if (v[i] > max) max = v[i];
				}
				// A flat image gets range 1, so every pixel maps to level 0.
				double range = max > min ? max - min : 1;

				dosuu = new int[256];
				Bitmap bitmap = new Bitmap(naxis1, naxis2, PixelFormat.Format24bppRgb);
				BitmapData bd = bitmap.LockBits(new Rectangle(0, 0, naxis1, naxis2), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
				byte[] buf = new byte[bd.Stride * naxis2];
				for (int y = 0; y < naxis2; y++)
					for (int x = 0; x < naxis1; x++)
					{
						double d = v[y * naxis1 + x];
						// Linear stretch to 0..255; with min 100 and max 1100, a value of 600
						// gives 127.5, which rounds to 128.
						byte g = double.IsNaN(d) ? (byte)0 : (byte)Math.Round((d - min) / range * 255);
						dosuu[g]++;
						// Stride may include row padding, so rows are addressed by bd.Stride, not
						// by naxis1 × 3.
						int o = (naxis2 - 1 - y) * bd.Stride + x * 3;		// FITS の 1 行目は下
						buf[o] = buf[o + 1] = buf[o + 2] = g;
					}
				Marshal.Copy(buf, 0, bd.Scan0, buf.Length);
				bitmap.UnlockBits(bd);

				int peak = 0;
				// On a tie the lowest level is kept as the peak.
				for (int i = 1; i < 256; i++) if (dosuu[i] > dosuu[peak]) peak = i;
				maxmin = new int[] { (int)Math.Floor(min), (int)Math.Ceiling(max), peak, dosuu[peak] };
				return bitmap;
			}
		}

		private static double value_at(byte[] b, int p, int bitpix)
		{
			byte[] w = new byte[Math.Abs(bitpix) / 8];
			// FITS data is big-endian; the bytes are reversed into w for BitConverter. BITPIX 8
			// reads the byte directly.
			for (int i = 0; i < w.Length; i++) w[i] = b[p + w.Length - 1 - i];	// big-endian
			switch (bitpix)
			{
				case 8: return b[p];
				case 16: return BitConverter.ToInt16(w, 0);
				case 32: return BitConverter.ToInt32(w, 0);
				case -32: return BitConverter.ToSingle(w, 0);
				case -64: return BitConverter.ToDouble(w, 0);
				// Any BITPIX other than 8, 16, 32, -32 or -64 throws.
				default: throw new InvalidDataException("BITPIX " + bitpix);
			}
		}

		/// <summary>
		/// カメラ RAW (インストールされている画像デコーダで)
		/// </summary>
		internal static Bitmap get_RAW(string file)
		{
			// A copy is returned so the file is released when img is disposed.
			using (Image img = Image.FromFile(file))
				return new Bitmap(img);
		}
	}
}
