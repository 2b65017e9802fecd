/*
 * Checks two helper windows. The EXIF viewer must list a Make tag from a JPEG built by hand. The
 * Sample window must place its numbered labels at half scale, report which label is clicked and
 * remove only the one asked for.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using forUNIVclicker;
using Xunit;

namespace mivoTro.Tests
{
	public class ExifAndSampleTests
	{
		/// <summary>A JPEG with an EXIF block holding Make (0x010F) = "ZENRELOR".</summary>
		private static byte[] JpegWithMake()
		{
			MemoryStream plain = new MemoryStream();
			using (Bitmap b = new Bitmap(8, 8)) b.Save(plain, ImageFormat.Jpeg);
			byte[] jpeg = plain.ToArray();
			List<byte> tiff = new List<byte>(Encoding.ASCII.GetBytes("II"));
			// "II" marks little-endian data; 42 is the TIFF magic number and 8 is IFD0's offset.
			tiff.AddRange(new byte[] { 42, 0, 8, 0, 0, 0, 1, 0 });					// header, IFD0 at 8, one entry
			// The string sits at offset 26: 8 header bytes, 2 for the entry count, 12 for the
			// entry and 4 for the next-IFD link.
			tiff.AddRange(new byte[] { 0x0F, 0x01, 2, 0, 9, 0, 0, 0, 26, 0, 0, 0 });	// Make, ASCII, 9 bytes at 26
			tiff.AddRange(new byte[] { 0, 0, 0, 0 });								// no next IFD
			tiff.AddRange(Encoding.ASCII.GetBytes("ZENRELOR\0"));
			List<byte> app1 = new List<byte>(Encoding.ASCII.GetBytes("Exif\0\0"));
			app1.AddRange(tiff);
			// The APP1 length is big-endian and counts its own two bytes.
			List<byte> file = new List<byte> { 0xFF, 0xD8, 0xFF, 0xE1, (byte)((app1.Count + 2) >> 8), (byte)(app1.Count + 2) };
			file.AddRange(app1);
			// Starting at 2 drops the plain JPEG's own start marker, which is already written
			// above.
			for (int i = 2; i < jpeg.Length; i++) file.Add(jpeg[i]);
			return file.ToArray();
		}

		[Fact]
		public void ExifViewerListsTheTagsOfTheLoadedImage()
		{
			using (Focuser f = new Focuser())
			{
				string file = Path.Combine(Path.GetTempPath(), "exif" + Guid.NewGuid() + ".jpg");
				File.WriteAllBytes(file, JpegWithMake());
				f.currentfile = file;						// the image on screen
				Exifviewer ex = new Exifviewer(f);
				ListView items = (ListView)ex.Controls["items"];
				bool found = false;
				foreach (ListViewItem i in items.Items)
					if (i.Text == "0x010F" && i.SubItems[1].Text == "ZENRELOR") found = true;
				Assert.True(found);
				ex.Dispose();
				File.Delete(file);
			}
		}

		[Fact]
		public void SampleReportsTheClickedLabelAndRemovesOnlyOne()
		{
			Sample s = new Sample();
			int clicked = 0;
			s.sampleClick = n => clicked = n;
			s.chage_size(new RECT { Left = 0, Top = 0, Right = 400, Bottom = 300 }, "target");
			for (int n = 1; n <= 3; n++)
				s.add_control(new RECT { Left = 20 * n, Top = 20, Right = 20 * n + 40, Bottom = 50 }, n);
			Label two = (Label)s.Controls["lc2"];
			// At half scale the rectangle from (40,20) to (80,50) becomes location (20,10) and
			// size 20 by 15.
			Assert.Equal(new Point(20, 10), two.Location);
			Assert.Equal(new Size(20, 15), two.Size);
			// OnClick is protected, so reflection is used to raise the label's Click without a
			// mouse.
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(two, new object[] { EventArgs.Empty });
			Assert.Equal(2, clicked);
			s.remove_control(2);
			Assert.Null(s.Controls["lc2"]);
			Assert.NotNull(s.Controls["lc1"]);
			Assert.NotNull(s.Controls["lc3"]);
			s.Dispose();
		}
	}
}
