using System;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// コントローラの詳細設定 (デバッグ用)
	/// </summary>
	public class Setting2 : System.Windows.Forms.Form
	{
		private Controller pForm;
		private System.ComponentModel.IContainer components = null;

		public Setting2(Controller F)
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
			// Setting2
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(300, 200);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "Setting2";
			this.ShowInTaskbar = false;
			this.Text = "詳細設定";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
