using System;
using System.Collections;
using System.Drawing;

namespace mivoTro
{
	/// <summary>
	/// オートフォーカスのファインダー (リングの中の明るい星をサンプルスコープに)
	/// </summary>
	internal class Finder : IDisposable
	{
		private Focuser pForm;
		internal Hashtable Samples = new Hashtable();	// "image-scope" -> sample_data
		internal sampleScope[] SampleScope = new sampleScope[0];
		internal int Selected = -1;
		internal double[] FitError = new double[0];
		internal int[] OptimalLevel = new int[0];

		internal Finder(Focuser F)
		{
			pForm = F;
		}

		internal void init(Bitmap bitmap)
		{
			Samples.Clear();
		}

		internal void sampling(Bitmap bitmap, double position)
		{
		}

		public void Dispose()
		{
			Samples.Clear();
		}
	}

	/// <summary>
	/// サンプルスコープ
	/// </summary>
	internal class sampleScope
	{
		internal Point center;
		internal int no;
		internal double[] focus = new double[9];
	}
}
