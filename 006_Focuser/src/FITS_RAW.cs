using System;
using System.Drawing;

namespace mivoTro
{
	/// <summary>
	/// FITS と カメラ RAW の読込み
	/// </summary>
	internal static class FITS_RAW
	{
		internal static Bitmap get_FITS(string file, PCsettings set, out int[] dosuu, out int[] maxmin)
		{
			throw new NotSupportedException(file);
		}

		internal static Bitmap get_RAW(string file)
		{
			return new Bitmap(file);
		}
	}
}
