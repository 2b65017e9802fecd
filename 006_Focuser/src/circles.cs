using System;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// ファインダーの中心と直径
	/// </summary>
	public class circles : System.Windows.Forms.Form
	{
		private Focuser pForm;
		private System.ComponentModel.IContainer components = null;

		public circles(Focuser F)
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

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// circles
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(300, 200);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "circles";
			this.ShowInTaskbar = false;
			this.Text = "ファインダー設定";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
