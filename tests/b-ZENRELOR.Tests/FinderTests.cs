/*
 * Checks the star finder on synthetic fields: init picks the stars inside a ring centred on the
 * image, sampling fits each picked star over a run of focuser positions, and get_mean_focus
 * averages the fits that pass errorlimit.
 */
using System;
using System.Drawing;
using Xunit;

namespace mivoTro.Tests
{
	public class FinderTests
	{
		private static Focuser Start()
		{
			Focuser f = new Focuser();
			f.ss = 20;
			f.PCset.current.finder_center = new PointF(0.5f, 0.5f);
			f.PCset.current.finder_dia_in = 0;
			f.PCset.current.finder_dia_out = 0.5;			// radius 70 px on a 200x200 image
			f.PCset.current.errorlimit = 10;
			return f;
		}

		[Fact]
		public void InitFindsTheStarsInsideTheRingOnly()
		{
			// Measured from the centre (100, 100), the stars lie 0, about 44.7 and about 42.4 px
			// away. The last two lie about 124 and 117 px away, so only three fall inside the
			// ring.
			using (Focuser f = Start())
			using (Bitmap b = Stars.Draw(200, 200, 100, 100, 2, 140, 80, 2, 70, 130, 2, 12, 12, 2, 185, 180, 2))
			{
				Finder finder = new Finder(f);
				finder.init(b);
				Assert.Equal(3, finder.SampleScope.Length);
				Assert.Contains(finder.SampleScope, s => s.center == new Point(100, 100));
				Assert.Contains(finder.SampleScope, s => s.center == new Point(140, 80));
				Assert.Contains(finder.SampleScope, s => s.center == new Point(70, 130));
				Assert.Equal(0, finder.Selected);
				Assert.All(finder.OptimalLevel, l => Assert.Equal(-1, l));
			}
		}

		[Fact]
		public void SamplingFitsEachStarAndTheMeanLeavesOutAPoorFit()
		{
			using (Focuser f = Start())
			{
				f.finder = new Finder(f);
				using (Bitmap b = Stars.Draw(200, 200, 80, 100, 2, 130, 100, 2))
					f.finder.init(b);
				Assert.Equal(2, f.finder.SampleScope.Length);
				// Star widths are 1.2 + 2|p - c|, narrowest at p = 10.5 for the left star and at
				// 11.5 for the right. Five images times two stars gives the ten samples.
				foreach (double p in new[] { 10.0, 10.5, 11.0, 11.5, 12.0 })
					using (Bitmap b = Stars.Draw(200, 200, 80, 100, 1.2 + 2 * Math.Abs(p - 10.5), 130, 100, 1.2 + 2 * Math.Abs(p - 11.5)))
						f.finder.sampling(b, p);
				Assert.Equal(10, f.finder.Samples.Count);
				sampleScope left = Array.Find(f.finder.SampleScope, s => s.center.X == 80);
				sampleScope right = Array.Find(f.finder.SampleScope, s => s.center.X == 130);
				Assert.InRange(left.focus[f.finder.OptimalLevel[left.no]], 10.3, 10.7);
				Assert.InRange(right.focus[f.finder.OptimalLevel[right.no]], 11.3, 11.7);

				double error;
				Assert.InRange(f.get_mean_focus(out error), 10.8, 11.2);
				// With the limit at a hundred times the smaller fit error, the test expects only
				// that star to pass, so the mean equals its focus. At -1 no star passes and
				// double.MinValue comes back.
				f.PCset.current.errorlimit = Math.Min(f.finder.FitError[0], f.finder.FitError[1]) * 100;
				int kept = f.finder.FitError[0] < f.finder.FitError[1] ? 0 : 1;
				sampleScope k = f.finder.SampleScope[kept];
				Assert.Equal(k.focus[f.finder.OptimalLevel[kept]], f.get_mean_focus(out error));
				f.PCset.current.errorlimit = -1;
				Assert.Equal(double.MinValue, f.get_mean_focus(out error));
			}
		}
	}
}
