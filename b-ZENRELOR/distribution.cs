/*
 * Plots the Trial's dosuu counts as a histogram of vertical bars. The lower end is labelled with
 * maxmin[0] and the upper end with maxmin[1]. Each call draws into a new bitmap sized to the
 * picture box and disposes the previous image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// FITS 画像の輝度分布 (Trial.dosuu のヒストグラム、範囲は Trial.maxmin)
	/// </summary>
	public class distribution : System.Windows.Forms.Form
	{
		private Focuser pForm;
		private PictureBox histogram;
		private System.ComponentModel.IContainer components = null;

		public distribution(Focuser F)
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
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.histogram = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.histogram)).BeginInit();
			this.SuspendLayout();
			// 
			// histogram
			// 
			this.histogram.BackColor = System.Drawing.Color.FromArgb(0, 10, 20);
			this.histogram.Dock = System.Windows.Forms.DockStyle.Fill;
			this.histogram.Name = "histogram";
			// 
			// distribution
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(300, 200);
			this.Controls.Add(this.histogram);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "distribution";
			this.ShowInTaskbar = false;
			this.Text = "輝度分布";
			((System.ComponentModel.ISupportInitialize)(this.histogram)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// ヒストグラムを描く
		/// </summary>
		internal void draw_graph(Trial t)
		{
			int w = histogram.ClientSize.Width, h = histogram.ClientSize.Height;
			Bitmap b = new Bitmap(w, h);
			using (Graphics g = Graphics.FromImage(b))
			using (Pen pen = new Pen(Color.LightGreen))
			using (Brush brush = new SolidBrush(Color.Silver))
			using (Font font = new Font("Arial", 8))
			{
				g.Clear(histogram.BackColor);
				int top = 5, bottom = h - 20;
				// Bars are scaled to maxmin[3]; Max keeps the divisor at least 1.
				int peak = Math.Max(1, t.maxmin[3]);
				for (int i = 0; i < t.dosuu.Length; i++)
				{
					// Bins spread across the width, leaving a 5-pixel margin on each side.
					int x = 5 + i * (w - 10) / t.dosuu.Length;
					// The product is computed in long so large counts cannot overflow int.
					// Example: with 175 pixels of plot height, a count of 500 and a peak of 1000,
					// the bar rises 87 pixels.
					int y = bottom - (int)((long)(bottom - top) * t.dosuu[i] / peak);
					// Max clips any bar taller than the plot at the top margin.
					g.DrawLine(pen, x, bottom, x, Math.Max(top, y));
				}
				g.DrawString(t.maxmin[0].ToString(), font, brush, 2, bottom + 3);
				string max = t.maxmin[1].ToString();
				g.DrawString(max, font, brush, w - 5 - g.MeasureString(max, font).Width, bottom + 3);
			}
			if (histogram.Image != null) histogram.Image.Dispose();
			histogram.Image = b;
		}
	}
}
