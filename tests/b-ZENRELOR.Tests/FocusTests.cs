/*
 * Exercises the measuring side: Trial on bright and dark targets, the parabola fit in
 * Dai1math.GLS, the per-file position store, the posent window that reads a position, and the
 * focus graph that estimates the sharpest position from a set of trials.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

namespace mivoTro.Tests
{
	public class FocusTests
	{
		[Fact]
		public void TrialMeasuresABlurredStarLargerAndFindsItsCentre()
		{
			PCsettings set = new PCsettings();
			using (Bitmap sharp = Stars.Draw(60, 60, 33, 27, 1.5))
			using (Bitmap blurred = Stars.Draw(60, 60, 33, 27, 4))
			using (Trial s = new Trial(sharp, new Rectangle(10, 10, 40, 40), new Size(50, 50), "", set, false))
			using (Trial b = new Trial(blurred, new Rectangle(10, 10, 40, 40), new Size(50, 50), "", set, false))
			{
				// The nine sizes shrink with index and each one grows with the blur. The centre
				// comes back in whole-image coordinates, not relative to the rectangle at (10,
				// 10).
				for (int k = 0; k < 9; k++) Assert.True(s.Tfsize[k] < b.Tfsize[k]);
				Assert.True(s.Tfsize[0] > s.Tfsize[8]);
				Assert.Equal(new Point(33, 27), s.get_center(true, 50));
				Assert.Equal(new Point(33, 27), b.get_center(false, 20));
				// HP's first dimension is the 40-pixel width of the rectangle, and with an empty
				// path the picture box is named just Trial.
				Assert.Equal(40, s.HP.GetLength(0));
				Assert.IsType<Bitmap>(s.Tpbox.Image);
				Assert.Equal("Trial", s.Tpbox.Name);
			}
		}

		[Fact]
		public void TrialOnADarkPointCountsTheDarkPixels()
		{
			PCsettings set = new PCsettings();
			set.darkpoint = true;
			using (Bitmap spot = Stars.Draw(40, 40, 20, 20, 3))
			using (Trial t = new Trial(spot, new Rectangle(0, 0, 40, 40), new Size(40, 40), "", set, false))
			{
				// the star is bright, so counted the other way it covers nearly all the scope
				Assert.True(t.Tfsize[4] > 1500);
				Assert.True(t.slice[0] > t.slice[8]);
			}
		}

		[Fact]
		public void GLSRecoversAParabolaAndFailsOnTwoPositions()
		{
			double[,] data = new double[5, 2];
			for (int j = 0; j < 5; j++)
			{
				double x = 10 + 0.5 * j;
				data[j, 0] = x;
				// The vertex is at x = 11, for example y = 40 at x = 10 and 37 at x = 11, and the
				// fit must recover 3, -66 and 400.
				data[j, 1] = 3 * x * x - 66 * x + 400;
			}
			double a, b, c;
			Dai1math.GLS(data, out a, out b, out c);
			Assert.Equal(3, a, 6);
			Assert.Equal(-66, b, 4);
			Assert.Equal(400, c, 3);
			// Two distinct x values cannot fix three coefficients, and the test expects all zeros
			// then.
			Dai1math.GLS(new double[,] { { 1, 5 }, { 2, 3 }, { 1, 6 } }, out a, out b, out c);
			Assert.True(a == 0 && b == 0 && c == 0);
		}

		[Fact]
		public void PositionIndexRemembersAPositionPerFile()
		{
			string file = Path.Combine(Path.GetTempPath(), "pi-" + Guid.NewGuid() + ".bmp");
			File.WriteAllText(file, "x");
			string pos;
			PositionIndex.read(file, out pos, Dai1math.xml_path());
			Assert.Equal("", pos);
			PositionIndex.write(file, "12.345", Dai1math.xml_path());
			PositionIndex.read(file, out pos, Dai1math.xml_path());
			Assert.Equal("12.345", pos);
			// The key starts as a dummy so the assert shows that get_File_date overwrote it with
			// the stored position. Once the file is gone, the date is DateTime.MinValue.
			string key = "?";
			Assert.NotEqual(DateTime.MinValue, PositionIndex.get_File_date(file, ref key, Dai1math.xml_path()));
			Assert.Equal("12.345", key);
			File.Delete(file);
			Assert.Equal(DateTime.MinValue, PositionIndex.get_File_date(file, ref key, Dai1math.xml_path()));
		}

		[Fact]
		public void PositionEntryAcceptsANumberRefusesTextAndCancels()
		{
			using (Focuser f = new Focuser())
			{
				posent pe = new posent(f, 1.5);
				pe.Show();
				TextBox(pe).Text = "abc";
				Button(pe, "OK").PerformClick();
				// Text that is not a number leaves the window open and PS_pos at double.MaxValue;
				// Cancel later resets it to that same value.
				Assert.True(pe.Visible);
				Assert.Equal(double.MaxValue, f.PS_pos);
				TextBox(pe).Text = "12.25";
				Button(pe, "OK").PerformClick();
				Assert.Equal(12.25, f.PS_pos);

				pe = new posent(f, 12.25);
				pe.Show();
				Button(pe, "Cancel").PerformClick();
				Assert.Equal(double.MaxValue, f.PS_pos);
			}
		}

		private static System.Windows.Forms.TextBox TextBox(posent pe)
		{
			return (System.Windows.Forms.TextBox)pe.Controls["position"];
		}

		private static System.Windows.Forms.Button Button(posent pe, string name)
		{
			return (System.Windows.Forms.Button)pe.Controls[name];
		}

		[Fact]
		public void FocusGraphEstimatesTheSharpestPosition()
		{
			using (Focuser f = new Focuser())
			{
				double[] positions = { 10.0, 10.5, 11.0, 11.5, 12.0 };
				foreach (double p in positions)
				{
					// Widths of 3.9, 2.9, 1.9, 2.1 and 3.1 at the five positions put the narrowest
					// star at 11.2, between two samples. The graph must estimate it within 0.2.
					double sigma = 1.5 + 2.0 * Math.Abs(p - 11.2);
					using (Bitmap b = Stars.Draw(60, 60, 30, 30, sigma))
					{
						Trial t = new Trial(b, new Rectangle(5, 5, 50, 50), new Size(50, 50), "", f.PCset.current, false);
						t.Tpath = "img" + p;
						t.Tposition = p;
						f.samples.Add(t.Tpath, t);
					}
				}
				graph g = new graph(f, -1);
				g.Show();
				g.draw_graph(false, -1, false);
				Assert.InRange(g.focusHere, 11.0, 11.4);
			}
		}
	}
}
