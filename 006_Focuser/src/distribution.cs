using System;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// FITS 画像の輝度分布
	/// </summary>
	public class distribution : System.Windows.Forms.Form
	{
		private Focuser pForm;
		private System.ComponentModel.IContainer components = null;

		public distribution(Focuser F)
		{
			InitializeComponent();
			pForm = F;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		internal void draw_graph(Trial t)
		{
		}

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// distribution
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(300, 200);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "distribution";
			this.ShowInTaskbar = false;
			this.Text = "輝度分布";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
