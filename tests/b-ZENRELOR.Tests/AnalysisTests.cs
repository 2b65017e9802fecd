/*
 * Checks that the analysis window measures each image of a 3 by 3 grid separately and that each
 * region's graph finds its own best focus. It then checks that shrinking the grid leaves the graph
 * of a region that no longer exists with no rows.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using Xunit;

namespace mivoTro.Tests
{
	public class AnalysisTests
	{
		[Fact]
		public void RegionsAreMeasuredPerImageAndEachGraphFindsItsOwnFocus()
		{
			using (Focuser f = new Focuser())
			{
				f.Analysis = new analysis(f);
				f.Analysis.Show();
				using (Bitmap reference = Stars.Draw(90, 90, 15, 15, 2, 75, 75, 2))
					f.Analysis.sample_init(reference, 3, 3);
				double[] positions = { 10.0, 10.5, 11.0, 11.5, 12.0 };
				foreach (double p in positions)
				{
					// the star of region 1 is sharpest at 10.5, the one of region 9 at 11.5
					Bitmap b = Stars.Draw(90, 90, 15, 15, 1.2 + 2 * Math.Abs(p - 10.5), 75, 75, 1.2 + 2 * Math.Abs(p - 11.5));
					f.originalpicture.BackgroundImage = b;
					using (Trial t = new Trial(b, new Rectangle(0, 0, 30, 30), new Size(30, 30), "", f.PCset.current, false))
					{
						t.Tposition = p;
						f.Analysis.sampling(t);
					}
				}
				Assert.Equal(5, f.Analysis.images.Count);
				Assert.Equal(45, f.Analysis.samples.Count);
				// Key "1" holds the second image sampled, the one taken at 10.5.
				Assert.Equal(10.5, ((sampleImage)f.Analysis.images["1"]).position);
				int[] sharp = (int[])f.Analysis.samples["1-1"], blurred = (int[])f.Analysis.samples["4-1"];
				// At 10.5 region 1's star is drawn with 1.2, and at 12.0 with 1.2 + 2 × 1.5 = 4.2,
				// so the fifth value of "1-1" must be below that of "4-1".
				Assert.True(sharp[4] < blurred[4]);
				Assert.InRange(f.Analysis.open_graph(1).focusHere, 10.3, 10.7);
				graph nine = f.Analysis.open_graph(9);
				Assert.InRange(nine.focusHere, 11.3, 11.7);

				f.Analysis.sample_init((Bitmap)f.originalpicture.BackgroundImage, 2, 2);	// region 9 is gone
				using (Trial t = new Trial((Bitmap)f.originalpicture.BackgroundImage, new Rectangle(0, 0, 30, 30), new Size(30, 30), "", f.PCset.current, false))
				{
					t.Tposition = 10.0;
					f.Analysis.sampling(t);
				}
				// graph keeps its rows in a private DATA field, which is read here through
				// reflection.
				DataTable rows = (DataTable)typeof(graph).GetField("DATA", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(nine);
				Assert.Equal(0, rows.Rows.Count);
			}
		}
	}
}
