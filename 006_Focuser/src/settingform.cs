using System;
using System.Drawing;
using System.Windows.Forms;

namespace mivoTro
{
	/// <summary>
	/// 設定画面
	/// </summary>
	public class settingform : System.Windows.Forms.Form
	{
		private Focuser pForm;
		private System.ComponentModel.IContainer components = null;

		public settingform(Focuser F)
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
			// settingform
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(300, 200);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "settingform";
			this.ShowInTaskbar = false;
			this.Text = "設定";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
