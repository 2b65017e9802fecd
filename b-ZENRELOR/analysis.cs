/*
 * Splits a reference image into an Hdev×Vdev grid and tracks focus per cell across captured
 * images. sample_init sets the grid, draws numbered cell outlines on a copy of the image and
 * clears earlier data. Each later sampling call measures every cell of the current picture with a
 * Trial, stores the results under "image-cell" keys, then redraws any open graph windows. Cells
 * are numbered from 1, left to right and then top to bottom, and clicking a cell opens or reuses
 * that cell's graph window. Until sample_init runs, the grid stays 1×1 and clicks are ignored.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// フォーカス解析 (画像を Hdev×Vdev の領域に分けて領域ごとのフォーカス)
	/// </summary>
	/// <remarks>
	/// images["n"] : n 番目の画像 (sampleImage)、samples["n-r"] : その領域 r の 9 レベルの面積。
	/// 領域 r (1..Hdev*Vdev) をクリックすると graph(pForm, r) を開く。
	/// </remarks>
	public class analysis : System.Windows.Forms.Form
	{
		private Focuser pForm;
		/// <summary>
		/// Keyed by the image index as a string ("0", "1", …), holding each image's position.
		/// </summary>
		internal Hashtable images = new Hashtable();
		/// <summary>
		/// Keyed "n-r" for image n and cell r, holding a clone of that cell's Tfsize.
		/// </summary>
		internal Hashtable samples = new Hashtable();
		/// <summary>
		/// Keyed by cell number, holding one graph window per cell.
		/// </summary>
		private Hashtable graphs = new Hashtable();
		private Bitmap reference;
		private int Hdev = 1, Vdev = 1;
		private PictureBox regions;
		private System.ComponentModel.IContainer components = null;

		public analysis(Focuser F)
		{
			InitializeComponent();
			pForm = F;
			Text = pForm.LC.get_message(Text);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (disposing && reference != null) reference.Dispose();
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.regions = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.regions)).BeginInit();
			this.SuspendLayout();
			// 
			// regions
			// 
			this.regions.BackColor = System.Drawing.Color.FromArgb(20, 10, 0);
			this.regions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.regions.Name = "regions";
			this.regions.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.regions.MouseClick += new System.Windows.Forms.MouseEventHandler(this.regions_MouseClick);
			// 
			// analysis
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(20, 10, 0);
			this.ClientSize = new System.Drawing.Size(320, 240);
			this.Controls.Add(this.regions);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "analysis";
			this.ShowInTaskbar = false;
			this.Text = "フォーカス解析";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.analysis_FormClosed);
			((System.ComponentModel.ISupportInitialize)(this.regions)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 領域 r (1 から) の矩形
		/// </summary>
		private Rectangle region(int r, Size size)
		{
			// Each edge multiplies before dividing, so neighbouring cells share borders and the
			// last column ends at the full width. Example: Hdev 3, Vdev 2, size 100×60 and r 5
			// give col 1, row 1, x0 33, y0 30 and a 33×30 cell.
			int col = (r - 1) % Hdev, row = (r - 1) / Hdev;
			int x0 = size.Width * col / Hdev, y0 = size.Height * row / Vdev;
			return new Rectangle(x0, y0, size.Width * (col + 1) / Hdev - x0, size.Height * (row + 1) / Vdev - y0);
		}

		/// <summary>
		/// 基準画像を領域に分けて表示し、測定をやり直す
		/// </summary>
		internal void sample_init(Bitmap bitmap, int Hdev, int Vdev)
		{
			// Clamped to at least 1 so the cell arithmetic never divides by zero.
			this.Hdev = Math.Max(1, Hdev);
			this.Vdev = Math.Max(1, Vdev);
			images.Clear();
			samples.Clear();
			if (reference != null) reference.Dispose();
			// Drawing goes on a copy, so the caller's bitmap stays unmarked.
			reference = new Bitmap(bitmap);
			using (Graphics g = Graphics.FromImage(reference))
			using (Pen pen = new Pen(pForm.get_defcolor2()))
			using (Brush brush = new SolidBrush(pForm.get_defcolor2()))
			using (Font font = new Font(FontFamily.GenericSansSerif, Math.Max(8, bitmap.Height / 20), FontStyle.Bold, GraphicsUnit.Pixel))
			{
				for (int r = 1; r <= this.Hdev * this.Vdev; r++)
				{
					Rectangle rc = region(r, reference.Size);
					g.DrawRectangle(pen, rc);
					g.DrawString(r.ToString(), font, brush, rc.X + 2, rc.Y + 2);
				}
			}
			regions.Image = reference;
			// Open graphs are cleared because the samples they showed were just discarded.
			foreach (DictionaryEntry de in graphs) ((graph)de.Value).clear_graph();
		}

		/// <summary>
		/// 取り込んだ画像の領域ごとの測定
		/// </summary>
		internal void sampling(Trial t)
		{
			Bitmap bitmap = (Bitmap)pForm.originalpicture.BackgroundImage;
			// Nothing is recorded without a picture or when Tposition is -90 or below.
			if (bitmap == null || t.Tposition <= -90) return;
			// The index is the count before this image is added, so images are numbered 0, 1, 2 in
			// call order. images[n] is written only after the loop, so every cell of one image
			// shares the same n.
			string n = images.Count.ToString();
			sampleImage simg = new sampleImage();
			simg.position = t.Tposition;
			for (int r = 1; r <= Hdev * Vdev; r++)
			{
				using (Trial rt = new Trial(bitmap, region(r, bitmap.Size), new Size(1, 1), "", pForm.PCset.current, true))
					samples[n + "-" + r] = rt.Tfsize.Clone();
			}
			images[n] = simg;
			foreach (DictionaryEntry de in graphs)
			{
				graph g = (graph)de.Value;
				if (!g.IsDisposed) g.draw_graph(false, g.CM_now, false);
			}
		}

		private void regions_MouseClick(object sender, MouseEventArgs e)
		{
			if (reference == null) return;
			// Uses the control size because the image is stretched to fill it. Example: width 320,
			// Hdev 3 and x 250 give 750 / 320 = 2. Min keeps the column inside the grid.
			int col = Math.Min(Hdev - 1, e.X * Hdev / Math.Max(1, regions.Width));
			int row = Math.Min(Vdev - 1, e.Y * Vdev / Math.Max(1, regions.Height));
			// Row 0, column 2 in a 3-wide grid gives cell 3.
			open_graph(row * Hdev + col + 1);
		}

		/// <summary>
		/// 領域 r のフォーカス評価グラフ
		/// </summary>
		internal graph open_graph(int r)
		{
			graph g = (graph)graphs[r];
			// A window closed by the user is disposed, so it is replaced by a new one rather than
			// shown again.
			if (g == null || g.IsDisposed)
			{
				g = new graph(pForm, r);
				// New windows are offset 10 pixels per cell number from this form's right and top
				// edges, so several windows do not stack exactly.
				pForm.MoveToScreen(g, pForm.get_screen(pForm), new Point(Right + 10 * r, Top + 10 * r), g.ClientSize);
				g.Owner = pForm;
				graphs[r] = g;
			}
			g.Show();
			g.draw_graph(false, g.CM_now, false);
			return g;
		}

		private void analysis_FormClosed(object sender, FormClosedEventArgs e)
		{
			pForm.setting_menu_control5_text(true);
		}
	}

	/// <summary>
	/// フォーカス解析の画像一枚
	/// </summary>
	internal class sampleImage
	{
		internal double position;
	}
}
