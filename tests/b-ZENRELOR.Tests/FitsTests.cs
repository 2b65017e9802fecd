/*
 * Round-trips small FITS images through FITS_RAW.get_FITS. Write builds a 20x10 file by hand, with
 * the header and the data each padded to 2880-byte blocks. Check asserts the bitmap, the histogram
 * and two maxmin entries that come back, then deletes the file. The last test feeds the same
 * reader output into the histogram window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace mivoTro.Tests
{
	public class FitsTests
	{
		/// <summary>A FITS file of 20x10 values, all "sky" but one at (5, 3).</summary>
		private static string Write(int bitpix, string bzero, Func<double, byte[]> encode, double sky, double star)
		{
			StringBuilder h = new StringBuilder();
			// Each header card is padded to 80 characters; a null card, passed when there is no
			// BZERO, is skipped.
			foreach (string c in new[] { "SIMPLE  =                    T", "BITPIX  = " + bitpix.ToString().PadLeft(20),
				"NAXIS   =                    2", "NAXIS1  =                   20", "NAXIS2  =                   10", bzero, "END" })
				if (c != null) h.Append(c.PadRight(80));
			while (h.Length % 2880 != 0) h.Append(' ');
			MemoryStream m = new MemoryStream();
			byte[] head = Encoding.ASCII.GetBytes(h.ToString());
			m.Write(head, 0, head.Length);
			for (int y = 0; y < 10; y++)
				for (int x = 0; x < 20; x++)
				{
					// Values go out row by row, y = 0..9 and x = 0..19, so the star is value
					// number 3 * 20 + 5 = 65.
					byte[] v = encode(x == 5 && y == 3 ? star : sky);
					Array.Reverse(v);								// big-endian
					m.Write(v, 0, v.Length);
				}
			while (m.Length % 2880 != 0) m.WriteByte(0);
			string file = Path.Combine(Path.GetTempPath(), "t" + Guid.NewGuid() + ".fits");
			File.WriteAllBytes(file, m.ToArray());
			return file;
		}

		private static void Check(string file)
		{
			int[] dosuu, maxmin;
			using (Bitmap b = FITS_RAW.get_FITS(file, new PCsettings(), out dosuu, out maxmin))
			{
				Assert.Equal(new Size(20, 10), b.Size);
				Assert.Equal(255, b.GetPixel(5, 10 - 1 - 3).R);		// the first FITS row is the bottom one
				Assert.Equal(0, b.GetPixel(6, 6).R);
				// 200 is all 20 x 10 pixels, and the 199 sky pixels all land in the first bin.
				Assert.Equal(200, dosuu.Sum());
				Assert.Equal(199, dosuu[0]);
				Assert.Equal(new[] { 0, 199 }, new[] { maxmin[2], maxmin[3] });
			}
			File.Delete(file);
		}

		[Fact]
		public void Reads16BitWithBZeroAndFloatImages()
		{
			// unsigned 16-bit stored as signed with BZERO = 32768
			Check(Write(16, "BZERO   =              32768.0", v => BitConverter.GetBytes((short)(v - 32768)), 1000, 60000));
			// A negative sky must still come out black and the star white.
			Check(Write(-32, null, v => BitConverter.GetBytes((float)v), -0.5, 2.25));
		}

		[Fact]
		public void AFileThatIsNotFitsThrows()
		{
			string file = Path.Combine(Path.GetTempPath(), "text" + Guid.NewGuid() + ".fits");
			File.WriteAllText(file, "not a FITS file");
			int[] dosuu, maxmin;
			Assert.ThrowsAny<Exception>(() => FITS_RAW.get_FITS(file, new PCsettings(), out dosuu, out maxmin));
			File.Delete(file);
		}

		[Fact]
		public void DistributionDrawsTheHistogramOfAFitsTrial()
		{
			string file = Write(-32, null, v => BitConverter.GetBytes((float)v), 1.0, 9.0);
			using (Focuser f = new Focuser())
			{
				int[] dosuu, maxmin;
				using (Bitmap b = FITS_RAW.get_FITS(file, f.PCset.current, out dosuu, out maxmin))
				using (Trial t = new Trial(b, new Rectangle(0, 0, 10, 10), new Size(10, 10), file, f.PCset.current, false))
				{
					// The trial takes the histogram and the maxmin values from the reader before
					// the window draws them.
					t.dosuu = dosuu;
					maxmin.CopyTo(t.maxmin, 0);
					distribution d = new distribution(f);
					d.Show();
					d.draw_graph(t);
					Bitmap g = (Bitmap)((PictureBox)d.Controls["histogram"]).Image;
					Assert.Equal(Color.LightGreen.ToArgb(), g.GetPixel(5, 10).ToArgb());	// the tall bar of the sky
					Assert.NotEqual(Color.LightGreen.ToArgb(), g.GetPixel(150, 10).ToArgb());
					d.Dispose();
				}
			}
			File.Delete(file);
		}
	}
}
