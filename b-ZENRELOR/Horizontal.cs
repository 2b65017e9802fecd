/*
 * A borderless, half-transparent 200x64 window that plots three byte channels as line graphs.
 * HorizontalPixel keeps the given array in HP and draws each column (0 blue, 1 green, 2 red)
 * across the docked picture box into a new 24-bit bitmap held in lB. It then shows that bitmap as
 * the box's image in place of the previous one; Dispose and Closing release lB.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace mivoTro
{
	/// <summary>
	/// Summary description for Horizontal.
	/// </summary>
	public class Horizontal : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox Hgraph;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private Bitmap lB;
		internal Byte [,] HP;
		public Horizontal()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//ウィンドウ初期設定
			this.BackColor = Color.White;
			HelpButton = false;
			FormBorderStyle = FormBorderStyle.None;
			ClientSize = new Size(200, 64);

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
			this.Hgraph = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.Hgraph)).BeginInit();
			this.SuspendLayout();
			// 
			// Hgraph
			// 
			this.Hgraph.BackColor = System.Drawing.Color.White;
			this.Hgraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Hgraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Hgraph.Location = new System.Drawing.Point(0, 0);
			this.Hgraph.Name = "Hgraph";
			this.Hgraph.Size = new System.Drawing.Size(200, 64);
			this.Hgraph.TabIndex = 4;
			this.Hgraph.TabStop = false;
			// 
			// Horizontal
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(200, 64);
			this.ControlBox = false;
			this.Controls.Add(this.Hgraph);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(1, 1);
			this.Name = "Horizontal";
			this.Opacity = 0.5D;
			this.ShowInTaskbar = false;
			this.Text = "Horizontal";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Horizontal_Closing);
			((System.ComponentModel.ISupportInitialize)(this.Hgraph)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// 表示
		/// 水平
		/// </summary>
		internal void HorizontalPixel(Byte [,] HP)
		{
			this.HP = HP;
			Graphics	g = null;
			Pen			p=null;
			if(lB != null){lB.Dispose();}
			lB = new Bitmap(Hgraph.Width,Hgraph.Height,System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			g = Graphics.FromImage(lB);
			g.Clear(Hgraph.BackColor);								//背景

			// Horizontal step per row; HP.Length/3 is the row count when each row holds three
			// channels, e.g. width 200 and 100 rows give 2 pixels per sample.
			double	Xb	= (double)Hgraph.Width / (HP.Length/3);
			// Scales 0..255 to the height: at 64 pixels, 255 gives 63 so y = 0 at the top, and 0
			// lands on the bottom row.
			double	Yb	= (double)Hgraph.Height / 256;

			for(int c=0; c<3;c++)									//Blue/Green/Red
			{
				switch(c)
				{
					case 0: p = new Pen(Color.Blue);	break;
					case 1: p = new Pen(Color.Green);	break;
					case 2: p = new Pen(Color.Red);	break;
				}
				// Starting at the first sample makes the first segment zero-length; HP needs at
				// least one row.
				Point	Sp = new Point(0, Hgraph.Height-1 - (int)(HP[0,c]*Yb));
				for(int i=0;i<HP.Length/3;i++)
				{
					Point 	Np = new Point((int)(Xb*i), Hgraph.Height-1 - (int)(HP[i,c]*Yb));
					g.DrawLine(p,Sp,Np);
					Sp = Np;
				}
				p.Dispose();
			}
			if(Hgraph.Image != null){Hgraph.Image.Dispose();}
			Hgraph.Image = lB;
			g.Dispose();

		}
		private void Horizontal_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(lB != null){lB.Dispose();}
		}
	}
}
