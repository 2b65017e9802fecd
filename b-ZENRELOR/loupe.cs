/*
 * Square magnifier window whose size comes from DEFloupe. It owns two profile windows: Horizontal
 * sits below it and Vertical to its right. The profile windows move with the magnifier and show
 * only while it is visible and the showgraph setting is on. A close by the user only hides the
 * window, so the same instance and its profile windows can be shown again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// ルーペ (スコープの拡大) と輝度グラフ
	/// </summary>
	public class loupe : System.Windows.Forms.Form
	{
		private Focuser pForm;
		internal PictureBox loupeBox;
		internal Horizontal Hgraph;
		internal Vertical Vgraph;
		internal bool firsttime = true;
		private System.ComponentModel.IContainer components = null;

		public loupe(Focuser F)
		{
			InitializeComponent();
			pForm = F;
			ClientSize = new Size(F.PCset.current.DEFloupe, F.PCset.current.DEFloupe);
			Text = pForm.LC.get_message(Text);
			Hgraph = new Horizontal();
			Vgraph = new Vertical();
			Hgraph.Owner = this;
			Vgraph.Owner = this;
			Location = new Point(F.Right + 10, F.Top);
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
			this.loupeBox = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.loupeBox)).BeginInit();
			this.SuspendLayout();
			// 
			// loupeBox
			// 
			this.loupeBox.BackColor = System.Drawing.Color.Black;
			this.loupeBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.loupeBox.Location = new System.Drawing.Point(0, 0);
			this.loupeBox.Name = "loupeBox";
			this.loupeBox.Size = new System.Drawing.Size(100, 100);
			this.loupeBox.TabStop = false;
			// 
			// loupe
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(100, 100);
			this.Controls.Add(this.loupeBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "loupe";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "ルーペ";
			this.Move += new System.EventHandler(this.loupe_Move);
			this.VisibleChanged += new System.EventHandler(this.loupe_VisibleChanged);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.loupe_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.loupeBox)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// グラフをルーペの下と右に表示
		/// </summary>
		internal void open_graph()
		{
			// While the loupe is hidden nothing is placed or shown.
			if (!Visible) return;
			// Horizontal takes the loupe's width and keeps its own height; on the next line,
			// Vertical takes the loupe's height and keeps its own width.
			Hgraph.SetBounds(Left, Bottom, Width, Hgraph.Height);
			Vgraph.SetBounds(Right, Top, Vgraph.Width, Height);
			Hgraph.Show();
			Vgraph.Show();
		}

		internal void close_graph()
		{
			Hgraph.Hide();
			Vgraph.Hide();
		}

		private void loupe_Move(object sender, EventArgs e)
		{
			// Follows moves only while the graphs are shown, so moving does not bring hidden
			// graphs back.
			if (Hgraph.Visible) open_graph();
		}

		private void loupe_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible && pForm.PCset.current.showgraph)
				open_graph();
			else
				close_graph();
		}

		private void loupe_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				// Other close reasons, such as application exit, are left to proceed.
				e.Cancel = true;
				Hide();
			}
		}
	}
}
