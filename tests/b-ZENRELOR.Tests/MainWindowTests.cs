/*
 * Drives the main Focuser window through its private members by reflection: loading a reference
 * image, the loupe, capture of new files, emptying the target folder, and the version window. Each
 * test gets a fresh instance of this class, so the constructor makes a new temporary folder and
 * Focuser, and Dispose removes both.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace mivoTro.Tests
{
	/// <summary>The main window's jobs: load a reference image, the loupe, capture.</summary>
	public class MainWindowTests : IDisposable
	{
		private string dir = Path.Combine(Path.GetTempPath(), "capture-" + Guid.NewGuid());
		private Focuser f;

		public MainWindowTests()
		{
			Directory.CreateDirectory(dir);
			f = new Focuser();
		}

		public void Dispose()
		{
			f.Dispose();
			Directory.Delete(dir, true);
		}

		private string Image(string name, double sigma, string position)
		{
			string file = Path.Combine(dir, name);
			// Each image is a 320 x 240 dark field with one star at its centre. The position goes
			// into the shared position store, and the capture test passes an empty one.
			using (Bitmap b = Stars.Draw(320, 240, 160, 120, sigma)) b.Save(file, ImageFormat.Bmp);
			PositionIndex.write(file, position, Dai1math.xml_path());
			return file;
		}

		/// <summary>The File > Open image path that the program takes for a file it was given.</summary>
		private void Load(string file)
		{
			// The field and the handler are looked up by exact name, so renaming either fails here
			// with a null reference.
			typeof(Focuser).GetField("new_file", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, file);
			TestSetup.Call(f, "file_menu_input_Click", "AUTO", EventArgs.Empty);
		}

		[Fact]
		public void LoadingAReferenceImageShowsItAndKeepsItsFolder()
		{
			Load(Image("a000.bmp", 2, "10.000"));
			Assert.Equal(new Size(320, 240), f.mainbitmap.Size);
			Assert.NotNull(f.originalpicture.BackgroundImage);
			Assert.Equal(dir, f.PCset.current.target_folder);
			Assert.Contains("Image size = 320×240", f.Text);
			Assert.Contains("Scope Size = " + f.ss, f.Text);
		}

		[Fact]
		public void OpenImageWorksAgainAfterAFileThatCannotBeRead()
		{
			// Any message box that the missing file raises is closed with OK.
			TestSetup.Answer(DialogResult.OK);
			Load(Path.Combine(dir, "gone.bmp"));
			Assert.Null(f.mainbitmap);
			Load(Image("a000.bmp", 2, "10.000"));
			Assert.NotNull(f.mainbitmap);
		}

		[Fact]
		public void LoupeShowsTheScopeAndItsProfiles()
		{
			Load(Image("a000.bmp", 2, "10.000"));
			f.Show();
			TestSetup.Call(f, "open_loupe", null, EventArgs.Empty);
			loupe l = (loupe)typeof(Focuser).GetField("Loupe", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
			Assert.True(l.Visible);
			Bitmap shown = (Bitmap)l.loupeBox.Image;
			// The crosshair sits at the middle of the loupe image, so a pixel just past it must be
			// bright and a corner must be dark.
			Assert.True(shown.GetPixel(shown.Width / 2 + 1, shown.Height / 2 + 1).R > 150);	// the star under the crosshair
			Assert.True(shown.GetPixel(5, 5).R < 50);											// the sky
			// graph_onoff toggles showgraph and both profile graphs; the second call hides them
			// again.
			TestSetup.Call(f, "graph_onoff", null, EventArgs.Empty);
			Assert.True(f.PCset.current.showgraph);
			Assert.True(l.Hgraph.Visible && l.Vgraph.Visible);
			TestSetup.Call(f, "graph_onoff", null, EventArgs.Empty);
			Assert.False(l.Hgraph.Visible);
		}

		[Fact]
		public void CaptureMeasuresEachNewImageAtItsRememberedPosition()
		{
			Load(Image("a000.bmp", 2, ""));							// no position: asked for, and Cancel stops capture
			// capturestart asks for the missing position in a posent window while it runs, so the
			// Cancel click is queued on a timer beforehand.
			using (Timer cancel = new Timer { Interval = 100 })
			{
				cancel.Tick += delegate
				{
					foreach (Form o in Application.OpenForms)
						if (o is posent)
						{
							TestSetup.Find<Button>(o, "Cancel").PerformClick();
							break;
						}
				};
				cancel.Start();
				f.capturestart(null, EventArgs.Empty);
			}
			Assert.False(f.capture_start);
			// Rewriting the image with a position lets the next capturestart begin.
			Image("a000.bmp", 2, "10.000");
			f.capturestart(null, EventArgs.Empty);
			Assert.True(f.capture_start);
			Image("a001.bmp", 4, "10.500");
			TestSetup.Call(f, "Scan_interval_Tick", null, EventArgs.Empty);
			// Only the new file a001.bmp is sampled, keyed by its full path, and its label shows
			// the position with three decimals.
			Assert.Equal(1, f.samples.Count);
			Trial t = (Trial)f.samples[Path.Combine(dir, "a001.bmp")];
			Assert.Equal(10.5, t.Tposition);
			Assert.Equal("Trial" + t.Tpath, t.Tpbox.Name);
			Assert.Contains(t.Tpbox.Controls.Find("tryalpulse10.5", false), c => c.Text == "10.500");
			f.capturestart(null, EventArgs.Empty);
			Assert.False(f.capture_start);
		}
	
		[Fact]
		public void CaptureStartsWhenAutofocusIsTickedAfterLoading()
		{
			f.PCset.current.autofocus = false;
			Load(Image("a000.bmp", 2, "10.000"));
			// Turning autofocus on after the load must still make capturestart set up the finder's
			// star list.
			f.PCset.current.autofocus = true;				// ticked on the controller's Auto tab
			f.capturestart(null, EventArgs.Empty);
			Assert.True(f.capture_start);
			Assert.NotNull(f.finder.SampleScope);
		}

		[Fact]
		public void EmptyTheFolderAtFirstStartDeletesNothing()
		{
			string file = Path.Combine(Dai1math.xml_path(), "b-ZENRELOR.xml");
			using (new TestSetup.Keep(file))
			{
				// Without the settings file the Focuser starts with no target folder, and the test
				// passes as long as emptying the folder then throws nothing.
				File.Delete(file);
				using (Focuser first = new Focuser())
				{
					Assert.Equal("", first.PCset.current.target_folder);
					TestSetup.Answer(DialogResult.Yes);
					TestSetup.Call(first, "folder_clear_Click", null, EventArgs.Empty);
				}
			}
		}

		[Fact]
		public void EmptyTheFolderDeletesItsFilesButThumbsDb()
		{
			Load(Image("a000.bmp", 2, "10.000"));
			File.WriteAllText(Path.Combine(dir, "Thumbs.db"), "x");
			TestSetup.Answer(DialogResult.Yes);
			TestSetup.Call(f, "folder_clear_Click", null, EventArgs.Empty);
			// a000.bmp is gone and only Thumbs.db is left.
			Assert.Equal(new[] { Path.Combine(dir, "Thumbs.db") }, Directory.GetFiles(dir));
		}

		[Fact]
		public void VersionWindowFollowsTheMainWindow()
		{
			f.Show();
			TestSetup.Call(f, "version_menu_Click", null, EventArgs.Empty);
			Form v = (Form)typeof(Focuser).GetField("Verform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
			Assert.True(v.Visible);
			f.Location = new Point(f.Left + 40, f.Top + 30);
			// After the main window moves by (40, 30), the version window must again sit centred
			// on it, offset by half the difference of the two sizes.
			Assert.Equal(new Point(f.Left + (f.Width - v.Width) / 2, f.Top + (f.Height - v.Height) / 2), v.Location);
		}
	}
}
