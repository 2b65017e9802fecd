/*
 * Draws a three-channel brightness profile as vertical line plots in a borderless,
 * half-transparent 64×200 window. VerticalPixel takes a Byte[n,3] array whose columns are blue,
 * green and red. It renders the array into a new bitmap and hands that bitmap to the picture box,
 * replacing the previous image. lB holds the bitmap in use and is disposed both on closing and in
 * Dispose.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace mivoTro
{
	/// <summary>
	/// Vertical counterpart of Horizontal (profile along the centre column).
	/// </summary>
	public class Vertical : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox Vgraph;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private Bitmap lB;
		internal Byte [,] VP;
		public Vertical()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//ウィンドウ初期設定
			this.BackColor = Color.White;
			HelpButton = false;
			FormBorderStyle = FormBorderStyle.None;
			ClientSize = new Size(64, 200);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				if(lB != null){lB.Dispose();}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Vgraph = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.Vgraph)).BeginInit();
			this.SuspendLayout();
			// 
			// Vgraph
			// 
			this.Vgraph.BackColor = System.Drawing.Color.White;
			this.Vgraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Vgraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Vgraph.Location = new System.Drawing.Point(0, 0);
			this.Vgraph.Name = "Vgraph";
			this.Vgraph.Size = new System.Drawing.Size(64, 200);
			this.Vgraph.TabIndex = 4;
			this.Vgraph.TabStop = false;
			// 
			// Horizontal
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(64, 200);
			this.ControlBox = false;
			this.Controls.Add(this.Vgraph);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(1, 1);
			this.Name = "Vertical";
			this.Opacity = 0.5D;
			this.ShowInTaskbar = false;
			this.Text = "Vertical";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Vertical_Closing);
			((System.ComponentModel.ISupportInitialize)(this.Vgraph)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// 表示
		/// 垂直
		/// </summary>
		internal void VerticalPixel(Byte [,] VP)
		{
			this.VP = VP;
			Graphics	g = null;
			Pen			p=null;
			if(lB != null){lB.Dispose();}
			lB = new Bitmap(Vgraph.Width,Vgraph.Height,System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			g = Graphics.FromImage(lB);
			g.Clear(Vgraph.BackColor);								//背景

			// Length counts every element, so dividing by 3 gives the row count; 100 rows on a
			// 200-pixel box give 2 pixels per row.
			double	Yb	= (double)Vgraph.Height / (VP.Length/3);
			// Levels 0–255 span the width: 64 / 256 = 0.25 pixels per level.
			double	Xb	= (double)Vgraph.Width / 256;

			for(int c=0; c<3;c++)									//Blue/Green/Red
			{
				switch(c)
				{
					case 0: p = new Pen(Color.Blue);	break;
					case 1: p = new Pen(Color.Green);	break;
					case 2: p = new Pen(Color.Red);	break;
				}
				// X is mirrored from the right edge, so level 0 sits at x 63 and level 255 at 63 -
				// 63 = 0; brighter values reach further left.
				Point	Sp = new Point(Vgraph.Width-1 - (int)(VP[0,c]*Xb), 0);
				// Each row draws a segment from the previous point; row 0 repeats the start point,
				// so its segment has no length.
				for(int i=0;i<VP.Length/3;i++)
				{
					Point 	Np = new Point(Vgraph.Width-1 - (int)(VP[i,c]*Xb), (int)(Yb*i));
					g.DrawLine(p,Sp,Np);
					Sp = Np;
				}
				// One pen per channel, disposed before the next one is made.
				p.Dispose();
			}
			if(Vgraph.Image != null){Vgraph.Image.Dispose();}
			Vgraph.Image = lB;
			g.Dispose();

		}
		private void Vertical_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(lB != null){lB.Dispose();}
		}
	}
}
